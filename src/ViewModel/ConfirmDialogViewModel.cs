/*
 * Describes a confirmation or alert dialog using a header, description, message, button set and
 * dialog type. Init turns the button set into button labels and the action each button reports.
 * Confirm and cancel write those actions into the dialog result with exit code Success or
 * UserCancelled and close the window. IsAlert and IsError let the view style the dialog according
 * to its type.
 */
using iPrintManage.Common;
using iPrintManage.Localization;

namespace iPrintManage.ViewModel
{
    public class ConfirmDialogViewModel : AppDialogViewModel<iPrint.Common.MVVM.DialogService.DialogResult<iPrint.Common.MVVM.DialogService.DialogAction>>
    {
        public string Description { get; set; }

        private DialogButtonSet _dialogButtonSet;

        private DialogType _dialogType;

        public bool IsAlert { get { return _dialogType == DialogType.Alert; } }

        public bool IsError { get { return _dialogType == DialogType.Error; } }

        private string _confirmButtonName;
        public string ConfirmButtonName { get { return _confirmButtonName; } }

        private iPrint.Common.MVVM.DialogService.DialogAction _confirmButtonAction;
        public iPrint.Common.MVVM.DialogService.DialogAction ConfirmButtonAction { get { return _confirmButtonAction; } }

        private string _cancelButtonName;
        public string CancelButtonName { get { return _cancelButtonName; } }

        private iPrint.Common.MVVM.DialogService.DialogAction _cancelButtonAction;
        public iPrint.Common.MVVM.DialogService.DialogAction CancelButtonAction { get { return _cancelButtonAction; } }

        /// <summary>
        /// This is false only for the single-button OK set.
        /// </summary>
        private bool _showCancelButton;
        public bool ShowCancelButton { get { return _showCancelButton; } }

        public ConfirmDialogViewModel(string header, string description, string message, DialogButtonSet dialogButtonSet, DialogType dialogType)
            : base()
        {
            // Title and Message belong to the base dialog view model.
            Title = header;
            Description = description;
            Message = message;
            _dialogButtonSet = dialogButtonSet;
            _dialogType = dialogType;
            // Init runs last because it reads the button set stored just above.
            Init();
        }

        public ConfirmDialogViewModel(string header, string description)
            : this(header, description,
                   null , DialogButtonSet.Confirm_Cancel, DialogType.Error)
        {
            // The chained constructor has already run with a null message, so this line replaces
            // it with the standard confirm-action text.
            Message = Resources.STR_CONFIRM_ACTION_MESSAGE;
        }

        private void Init()
        {
            // The cancel button defaults to shown, and only the OK case hides it.
            _showCancelButton = true;
            switch (_dialogButtonSet)
            {
                case DialogButtonSet.OK:
                    _confirmButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.OK;
                    _confirmButtonName = Resources.STR_BUTTON_OK;
                    // The cancel fields are still filled in for the OK set, so the cancel path
                    // reports Cancel rather than an unset action.
                    _cancelButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Cancel;
                    _cancelButtonName = Resources.STR_BUTTON_CANCEL;
                    _showCancelButton = false;
                    return;
                case DialogButtonSet.Confirm_Cancel:
                    _confirmButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Confirm;
                    _confirmButtonName = Resources.STR_BUTTON_CONFIRM;
                    _cancelButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Cancel;
                    _cancelButtonName = Resources.STR_BUTTON_CANCEL;
                   // Return and break behave the same here, because nothing follows the switch.
                   return;
                case DialogButtonSet.Continue_Cancel:
                    _confirmButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Continue;
                    _confirmButtonName = Resources.STR_BUTTON_CONTINUE;
                    _cancelButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Cancel;
                    _cancelButtonName = Resources.STR_BUTTON_CANCEL;
                    break;
                case DialogButtonSet.OK_Cancel:
                    _confirmButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.OK;
                    _confirmButtonName = Resources.STR_BUTTON_OK;
                    _cancelButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Cancel;
                    _cancelButtonName = Resources.STR_BUTTON_CANCEL;
                    break;
                // In the Yes_No set, the cancel-side button reports No instead of Cancel.
                case DialogButtonSet.Yes_No:
                    _confirmButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.Yes;
                    _confirmButtonName = Resources.STR_BUTTON_YES;
                    _cancelButtonAction = iPrint.Common.MVVM.DialogService.DialogAction.No;
                    _cancelButtonName = Resources.STR_BUTTON_NO;
                    break;
                // Any other button set leaves both names null and both actions at the enum's
                // default value.
                default:
                    break;
            }
        }

        protected override void DoConfirmDialog(iPrint.Common.MVVM.DialogService.IDialogWindow window)
        {
            // The result reports the button set's own confirm action rather than always Confirm as
            // the base does. For example, Yes_No returns Yes and OK returns OK.
            DialogResult.DialogAction = ConfirmButtonAction;
            DialogResult.ExitCode = iPrint.Common.MVVM.DialogService.ExitCodes.Success;
            base.CloseDialogWithResult(window, DialogResult);

        }

        protected override void DoCancelDialog(iPrint.Common.MVVM.DialogService.IDialogWindow window)
        {
            // Even when the action is No, the exit code is UserCancelled.
            DialogResult.DialogAction = CancelButtonAction;
            DialogResult.ExitCode = iPrint.Common.MVVM.DialogService.ExitCodes.UserCancelled;
            base.CloseDialogWithResult(window, DialogResult);
        }
    }
}
