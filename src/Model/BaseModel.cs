/*
 * Base for models that notify bindings of property changes; subclasses call OnPropertyChanged with
 * the changed property's name.
 */
using System.ComponentModel;

namespace iPrintManage.Model
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
