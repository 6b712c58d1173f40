using System.ComponentModel;
using System.Threading.Tasks;

namespace iPrint.Common.MVVM.ViewModel
{
    /// <summary>
    /// Base of every view model: change notification and the refresh that subclasses extend.
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// An empty name tells the bindings that every property changed.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual async Task RefreshViewModel()
        {
            await DoRefreshData();
        }

        /// <summary>
        /// Subclasses rebuild their data, then call this so the view re-reads every property.
        /// </summary>
        protected virtual Task DoRefreshData()
        {
            OnPropertyChanged(string.Empty);
            return Task.CompletedTask;
        }
    }
}
