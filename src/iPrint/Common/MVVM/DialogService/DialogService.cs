using System.Windows;

namespace iPrint.Common.MVVM.DialogService
{
    /// <summary>
    /// Shows a dialog view model in a modal, borderless window over the main window; the view comes
    /// from the application's DataTemplate for the view model's type.
    /// </summary>
    public class DialogService : IDialogService
    {
        public T OpenDialog<T>(DialogViewModelBase<T> viewModel)
        {
            IDialogWindow window = new DialogWindow
            {
                Owner = Application.Current.MainWindow,
                Content = viewModel,
                DataContext = viewModel,
                Title = viewModel.Title
            };
            window.ShowDialog();
            return viewModel.DialogResult;
        }
    }

    /// <summary>
    /// The dialogs' window; Window already holds every member of IDialogWindow.
    /// </summary>
    public class DialogWindow : Window, IDialogWindow
    {
        public DialogWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }
    }
}
