using iPrint.Common.MVVM.DialogService;
using iPrint.Common.MVVM.ViewModel;
using iPrint.Common.Net;
using iPrintManage.Common;
using iPrintManage.Model;
using iPrintManage.View;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// Base view model for usercontrols
    /// </summary>
    public abstract class UCBaseViewModel : BaseViewModel
    {
        /// <summary>
        /// Each view model gets its own dialog service instance.
        /// </summary>
        private IDialogService _dialogService = new DialogService();

        /// <summary>
        /// Application controller
        /// </summary>
        public ApplicationController Controller => ApplicationController.Current;

        protected ProgressDialogRunner ProgressDlgRunner = new ProgressDialogRunner();

        public iReturnStatus LastStatus { get; protected set; }

        public IDialogService DialogService
        {
            get { return _dialogService; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public UCBaseViewModel()
        {
        }

        /// <summary>
        /// Logs out of the controller when logged in
        /// </summary>
        public virtual void Logout()
        {
            // check logged in
            if (Controller.IsLoggedIn)
            {
                Controller.Logout();
            }
        }

        public DialogAction PromptConfirmDialog(string header, string description, string message, DialogButtonSet buttonSet, DialogType dialogType)
        {
            ConfirmDialogViewModel confirmDialogViewModel = new ConfirmDialogViewModel(header, description, message, buttonSet, dialogType);
            // Blocks until the dialog closes and returns the button the user chose.
            return DialogService.OpenDialog<iPrint.Common.MVVM.DialogService.DialogResult<iPrint.Common.MVVM.DialogService.DialogResult<iPrint.Common.MVVM.DialogService.DialogAction>>>(confirmDialogViewModel).DialogAction;
        }

        /// <summary>
        /// Show quick messge on main screen.
        /// </summary>
        public void ShowStatusPopup(bool isSuccess, string message)
        {
            // Needs a main window; the popup is placed relative to its top-left corner.
            Window mainWindow = App.Current.MainWindow;
            Popup popup = new Popup();
            popup.PlacementTarget = mainWindow;
            popup.Placement = System.Windows.Controls.Primitives.PlacementMode.RelativePoint;
            // Right-aligns with a 20-unit margin: for example a 1000-wide window and 300-wide
            // popup give an offset of 680.
            popup.Width = 300;
            popup.HorizontalOffset = mainWindow.Width - popup.Width - 20;
            popup.VerticalOffset = 100;
            popup.DataContext = new PopupStatus(isSuccess, message);
            // Shown through the PopupStatus DataTemplate of App.xaml; closes when the status does.
            popup.Child = new ContentControl { Content = popup.DataContext };
            popup.SetBinding(Popup.IsOpenProperty, new System.Windows.Data.Binding("IsOpen"));
        }
    }
}
