/*
 * Bindable status popup that opens on construction with a success flag and message, then closes
 * itself after three seconds through a DispatcherTimer or earlier through CloseCommand; both paths
 * set IsOpen false, which raises change notification.
 */
using iPrint.Common.MVVM;
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace iPrintManage.Model
{
    public class PopupStatus : BaseModel
    {
        private bool _isSuccess;
        private string _message;
        private bool _isOpen;

        private ICommand _closeCommand;
        private DispatcherTimer _dispatcherTimer;

        public bool IsSuccess => _isSuccess;
        /// <summary>
        /// Derived from the same flag, so exactly one of IsSuccess and IsError is true.
        /// </summary>
        public bool IsError => !_isSuccess;
        public string Message => _message;

        public bool IsOpen 
        {
            get => _isOpen;
            set
            {
                _isOpen = value;
                OnPropertyChanged("IsOpen");
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                // Created lazily once and reused on every later get.
                if(_closeCommand == null)
                {
                    _closeCommand = new RelayCommand(
                        () =>
                        {
                            DoClose();
                        });
                }

                return _closeCommand;
            }
        }

        public PopupStatus(bool isSuccess, string message)
        {
            _isSuccess = isSuccess;
            _message = message;
            // Set via the field, so no change notification fires at construction.
            _isOpen = true;
            
            _dispatcherTimer = new DispatcherTimer();
            _dispatcherTimer.Tick += dispatcherTimer_Tick;
            _dispatcherTimer.Interval = new TimeSpan(0, 0, 3);
            _dispatcherTimer.Start(); 
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            DoClose();
            // Stopped after the first tick so the timer closes the popup only once; CloseCommand
            // leaves the timer running.
            _dispatcherTimer.Stop();
        }

        private void DoClose()
        {
            IsOpen = false;
        }
    }
}
