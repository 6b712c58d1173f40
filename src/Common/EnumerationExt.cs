/*
 * Turns enum values into display text taken from their DescriptionAttribute, including
 * LocalizableDescriptionAttribute, and falls back to the value's name. EnumHelper pairs every
 * value of an enum type with that text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace iPrintManage.Common
{
    public static class EnumerationExt
    {
        /// <summary>
        /// Looks up the field named by source.ToString(); a value with no single named field, such
        /// as combined flags, makes GetField return null and the call throw.
        /// </summary>
        public static string DescriptionAttr<T>(this T source)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return source.ToString();
        }
    }

    public static class EnumHelper
    {
        public static IEnumerable<EnumValueDescription> GetAllValuesAndDescriptions(Type t)
        {
            if (!t.IsEnum)
                throw new ArgumentException("It must be an enum type");
            IEnumerable<EnumValueDescription> valuesWithDescriptions =
                   from Enum e in Enum.GetValues(t)
                   select new EnumValueDescription {
                       Value = e,
                       Description = e.DescriptionAttr()
                   };

            // ToList runs the query once, giving callers a fixed list.
            return valuesWithDescriptions.ToList();
        }
    }
}
