/*
 * Wraps a driver profile identifier for display, adding a selection flag that raises its own
 * PropertyChanged event when set.
 */
using iPrint.Common.Print;
using System.ComponentModel;

namespace iPrintManage.Model
{
    public class UIDriverProfileItem : DriverProfileId
    {
        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Raises the notification on every assignment, even when the value is unchanged.
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Hands the given profile to the DriverProfileId base constructor.
        /// </summary>
        public UIDriverProfileItem(DriverProfileId driverProfile) : base(driverProfile)
        {
        }

        private void DoSelectionChanged()
        {
        }


        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
