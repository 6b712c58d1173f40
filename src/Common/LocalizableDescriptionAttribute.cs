using iPrintManage.Localization;
using System;
using System.ComponentModel;

namespace iPrintManage.Common
{
    /// <summary>
    /// Localizable enum description attribute, 
    /// instead of directly returning string from Description property it will do 
    /// a lookup of the given key in the application's localized resources.
    /// </summary>
    [Serializable]
    public class LocalizableDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The lookup runs once, when the attribute is constructed, using the UI culture at that
        /// moment. An unknown key gives a null description.
        /// </summary>
        public LocalizableDescriptionAttribute(string resourceKey) :
            base(Resources.ResourceManager.GetString(resourceKey))
        {
        }
    }
}
