using iPrint.Common.MVVM.ViewModel;

namespace iPrint.Common.MVVM.DialogService
{
    /// <summary>
    /// Base of dialog view models; the dialog service returns DialogResult once the window closes.
    /// </summary>
    public abstract class DialogViewModelBase<T> : BaseViewModel
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public T DialogResult { get; set; }

        /// <summary>
        /// Stores the result, then closes the modal window.
        /// </summary>
        public void CloseDialogWithResult(IDialogWindow window, T result)
        {
            DialogResult = result;
            if (window != null)
            {
                window.DialogResult = true;
            }
        }
    }
}
