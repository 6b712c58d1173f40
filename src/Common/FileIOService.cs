using Microsoft.Win32;
using System.Windows;

namespace iPrintManage.Common
{
    public class FileIOService
    {
        /// <summary>
        /// Can be called from a worker thread. It blocks until the dialog closes and returns null
        /// when the user cancels.
        /// </summary>
        public string SelectFileDialog(string filter = null)
        {
            string selectedFilePath = null;
            // invoke the dialog on the UI Thread, not on the other thread other caller is
            Application.Current.Dispatcher.Invoke(() =>
            {
                selectedFilePath = LaunchOpenFileDialog(filter);
            });

            return selectedFilePath;
        }
        private string LaunchOpenFileDialog(string filter = null)
        {
            string selectedFilePath = null;
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = filter;

            // A hidden, borderless, topmost host window owned by the main window keeps the dialog
            // modal and centred over the application. The host is 200 units smaller in each
            // dimension than the main window.
            Window dlgWindow = new Window();
            dlgWindow.ResizeMode = ResizeMode.NoResize;
            dlgWindow.WindowStyle = WindowStyle.None;
            dlgWindow.Topmost = true;
            dlgWindow.Visibility = Visibility.Hidden;
            Window MainWin = Application.Current.MainWindow;
            dlgWindow.Height = MainWin.Height - 200;
            dlgWindow.Width = MainWin.Width - 200;
            dlgWindow.Owner = MainWin;
            dlgWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            dlgWindow.Content = openFileDialog;
            // The file dialog opens only after the host has loaded, so the host can serve as its
            // owner; the host closes once the file dialog has, which ends its ShowDialog.
            dlgWindow.Loaded += (s, e) =>
            {
                var result = openFileDialog.ShowDialog(dlgWindow);
                if (result.GetValueOrDefault() == true && result.HasValue)
                {
                    selectedFilePath = openFileDialog.FileName;
                }
                dlgWindow.Close();
            };
            dlgWindow.ShowDialog();
            return selectedFilePath;
        }

    }
}
