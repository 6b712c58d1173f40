using System;

namespace iPrintManage.Common
{
    /// <summary>
    /// Link Enum values to descriptions. Bind to the value in the view, and then convert to the description
    /// </summary>
    public class EnumValueDescription
    {
        /// <summary>
        /// The enum value bound in the view; Description holds its display text.
        /// </summary>
        public Enum Value { get; set; }
        public string Description { get; set; }
    }
}
