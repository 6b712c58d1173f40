/*
 * Shows a modal progress dialog over the main window with the localized wait message. It hands the
 * work delegate, which takes an IProgress<object>, to the dialog's DoWorkWithModal; the runner
 * keeps no state between calls.
 */
using iPrintManage.View;
using iPrintManage.ViewModel;
using System;
using System.Windows;
using iPrintManage.Localization;

namespace iPrintManage.Common
{
    public class ProgressDialogRunner
    {
        public ProgressDialogRunner()
        {
        }
        public void DoWorkWithModal(Action<IProgress<object>> work)
        {
            // This cast throws if the main window is of another type.
            Window owner = (MainWindow)Application.Current.MainWindow;

            ProgressDialogViewModel progressDialogVM = new ProgressDialogViewModel
            {
                ProgressMessage = Resources.STR_POPUP_STATUS_WAIT,
            };

            ProgressDialogView progressDialog = new ProgressDialogView
            {
                Owner = owner,
                ViewModel = progressDialogVM
            };

            progressDialog.DoWorkWithModal(work);
        }
    }
}
