using iPrint.Common.MVVM;
using iPrintManage.Localization;
using System;

namespace iPrintManage.ViewModel
{
    /// <summary>
    /// ViewModel for onboarding Progress dialog
    /// </summary>
    public class ProgressDialogViewModel : ProgressStatusViewModel
    {
        string _progressMessage;
        /// <summary>
        /// Progress message
        /// </summary>
        public string ProgressMessage
        {
            get
            {
                return _progressMessage;
            }

            set
            {
                // Raises no notification itself; ProgressUpdate raises one for all properties
                // instead.
                this._progressMessage = value;
            }
        }

        /// <summary>
        /// Progress update
        /// </summary>
        internal override void ProgressUpdate<T>(T data_in)
        {
            try
            {
                // Only string data changes the message; other types just trigger the refresh
                // below.
                if (data_in is string)
                {
                    this.ProgressMessage = data_in as string;
                }

                // An empty property name tells WPF bindings that every property on this object
                // changed.
                OnPropertyChanged("");
            }
            catch (Exception)
            {
                // Needed to ignore the tail debug messageds after the opertion ends (after the login)
            }
        }
    }
}
