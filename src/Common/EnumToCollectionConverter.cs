using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace iPrintManage.Common
{
    /// <summary>
    /// Converter will return a collection of enum values & descriptions, so that options can be populated with
    /// descriptions that are bound to the enum value.
    /// <ComboBox
    ///   ItemsSource="{Binding ActiveConfigOptions.OrientationSettingSupported, Converter={common:EnumToCollectionConverter}}"
    ///   SelectedValuePath="Value"
    ///   DisplayMemberPath="Description"
    ///   SelectedValue="{Binding ActiveConfigurations.Orientation}"
    /// </summary>
    [ValueConversion(typeof(Enum), typeof(IEnumerable<EnumValueDescription>))]
    public class EnumToCollectionConverter : MarkupExtension, IValueConverter
    {
        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value produced by the binding source.</param>
        /// <param name="targetType">The type of the binding target property.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the value's type is used, so the list always holds every member of that enum,
            // whichever one is selected. value must not be null.
            return EnumHelper.GetAllValuesAndDescriptions(value.GetType());
        }

        /// <summary>
        /// Converts a value. 
        /// </summary>
        /// <param name="value">The value that is produced by the binding target.</param>
        /// <param name="targetType">The type to convert to.</param>
        /// <param name="parameter">The converter parameter to use.</param>
        /// <param name="culture">The culture to use in the converter.</param>
        /// <returns>
        /// A converted value. If the method returns null, the valid null value is used.
        /// </returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // One-way only. The ComboBox writes the selection through SelectedValue, so nothing is
            // ever converted back from the list.
            return null;
        }

        /// <summary>
        /// When implemented in a derived class, returns an object that is provided as the value of the target property for this markup extension.
        /// </summary>
        /// <param name="serviceProvider">A service provider helper that can provide services for the markup extension.</param>
        /// <returns>
        /// The object value to set on the property where the extension is applied.
        /// </returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Returning itself lets XAML use the converter inline as a markup extension, with no
            // resource declaration.
            return this;
        }
    }
}
