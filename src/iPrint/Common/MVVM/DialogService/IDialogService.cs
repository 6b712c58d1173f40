/*
 * Contracts for opening a dialog whose view model is typed by its result, and for the window that
 * shows it.
 */
namespace iPrint.Common.MVVM.DialogService
{
    public interface IDialogService
    {
        T OpenDialog<T>(DialogViewModelBase<T> viewModel);
    }
    public interface IDialogWindow
    {
        bool? DialogResult { get; set; }
        object DataContext { get; set; }
        bool? ShowDialog();
    }

}
