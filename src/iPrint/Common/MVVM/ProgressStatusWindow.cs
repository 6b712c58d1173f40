using System;
using System.Threading.Tasks;
using System.Windows;

namespace iPrint.Common.MVVM
{
    /// <summary>
    /// A modal window that stays open while a piece of work runs on a worker thread.
    /// </summary>
    public class ProgressStatusWindow : Window
    {
        private ProgressStatusViewModel _viewModel;

        public ProgressStatusViewModel ViewModel
        {
            get { return _viewModel; }
            set
            {
                _viewModel = value;
                DataContext = value;
            }
        }

        public ProgressStatusWindow()
        {
            WindowStyle = WindowStyle.None;
            ResizeMode = ResizeMode.NoResize;
            SizeToContent = SizeToContent.WidthAndHeight;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            ShowInTaskbar = false;
        }

        /// <summary>
        /// Shows the window modally, runs the work on a worker thread and returns once the work has
        /// ended and the window has closed.
        /// </summary>
        public void DoWorkWithModal(Action<IProgress<object>> work)
        {
            // Created on the UI thread, so each report is posted back to it.
            IProgress<object> progress = new Progress<object>(data => ViewModel.ProgressUpdate(data));
            Loaded += async (sender, e) =>
            {
                try
                {
                    await Task.Run(() => work(progress));
                }
                finally
                {
                    Close();
                }
            };
            ShowDialog();
        }
    }
}
