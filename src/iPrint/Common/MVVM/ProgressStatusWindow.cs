using System;
using System.Threading.Tasks;

namespace iPrint.Common.MVVM
{
    /// <summary>
    /// A modal, borderless window that stays open while a piece of work runs on a worker thread.
    /// </summary>
    public class ProgressStatusWindow : DialogService.DialogWindow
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
