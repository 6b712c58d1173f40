/*
 * Serves as the base for dialog view models whose result is a DialogResult<T>. The constructor
 * creates that result, and the confirm and cancel commands stamp an action and exit code onto it
 * and then close the window passed as the command parameter. Subclasses override DoConfirmDialog
 * or DoCancelDialog to change what goes into the result. They also share the application
 * controller, the platform OS, a progress runner and a helper that opens a nested confirmation
 * dialog and returns the chosen action.
 */
using iPrint.Common.Logging;
using iPrint.Common.MVVM.DialogService;
using iPrint.Common.Net;
using iPrintManage.Common;
using System.Windows.Input;
using iPrint.Common.MVVM;

namespace iPrintManage.ViewModel
{
    public abstract class AppDialogViewModel<T> : DialogViewModelBase<iPrint.Common.MVVM.DialogService.DialogResult<T>>
    {
        /// <summary>
        /// Subclasses set this after each server call, so it holds the outcome of the most recent
        /// operation.
        /// </summary>
        public iReturnStatus LastStatus { get; protected set; }

        public ApplicationController Controller { get { return ApplicationController.Current; } }

        private IDialogService _dialogService = new DialogService();
        public IDialogService DialogService { get { return _dialogService; } }

        protected iPrint.Common.Application.PlatformOSType PlatformOS = iPrint.Common.Globals.Platform.OSType;

        protected ProgressDialogRunner ProgressDlgRunner = new ProgressDialogRunner();

        private ICommand _confirmCommand;
        public ICommand ConfirmCommand
        {
            get
            {
                // The command is built on the first get and then reused, so every binding sees the
                // same instance.
                if (_confirmCommand == null)
                {
                    _confirmCommand = new RelayCommand<IDialogWindow>(
                        o =>
                        {
                            DoConfirmDialog(o);
                        });
                }
                return _confirmCommand;
            }
        }

        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                if (_cancelCommand == null)
                {
                    _cancelCommand = new RelayCommand<IDialogWindow>(
                        o =>
                        {
                            DoCancelDialog(o);
                        });
                }
                return _cancelCommand;
            }
        }

        public AppDialogViewModel()
            : base()
        {
            // The result is created here so the confirm and cancel paths can set its fields
            // directly.
            DialogResult = new DialogResult<T>();
        }

        protected virtual void DoConfirmDialog(IDialogWindow window)
        {
            DialogResult.DialogAction = iPrint.Common.MVVM.DialogService.DialogAction.Confirm;
            DialogResult.ExitCode = ExitCodes.Success;
            CloseDialogWithResult(window, DialogResult);
        }

        protected virtual void DoCancelDialog(IDialogWindow window)
        {
            DialogResult.DialogAction = iPrint.Common.MVVM.DialogService.DialogAction.Cancel;
            DialogResult.ExitCode = ExitCodes.UserCancelled;
            CloseDialogWithResult(window, DialogResult);
        }

        public virtual void Logout()
        {
            // The controller is only logged out while it reports a session, so a second call does
            // nothing.
            if (Controller.IsLoggedIn)
                Controller.Logout();
        }

        /// <summary>
        /// Prompts a ConfirmDialog
        /// </summary>
        public DialogAction PromptConfirmDialog(string header, string description, string message, DialogButtonSet buttonSet, DialogType dialogType)
        {
            // The dialog's button set decides which actions can come back. For example,
            // Continue_Cancel yields Continue or Cancel, which callers compare against.
            var viewModel = new ConfirmDialogViewModel(header, description, message, buttonSet, dialogType);
            var result = DialogService.OpenDialog(viewModel);
            return result.DialogAction;
        }
    }
}
