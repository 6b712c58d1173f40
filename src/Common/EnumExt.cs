using System;

namespace iPrintManage.Common
{
    public static class EnumExt
    {
        /// <summary>   A T extension method that convert enum to T type. </summary>
        /// <param name="value">    The value to act on. </param>
        /// <returns>   Value of T type. </returns>
        public static T Convert<T>(this Enum value)
        {
            T enumVal;
            try
            {
                enumVal = (T)Enum.Parse(typeof(T), value.ToString());
            }
            catch
            {
                enumVal = default(T);
            }
            return enumVal;
        }
    }

}
