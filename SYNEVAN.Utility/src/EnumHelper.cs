using System;
using System.ComponentModel;
using System.Reflection;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// Enum helpers.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// Returns the value's [Description] text, or its name when it has none.
        /// </summary>
        public static string GetDescription(Enum value)
        {
            FieldInfo field = value.GetType().GetField(value.ToString());
            DescriptionAttribute attribute = field == null ? null : (DescriptionAttribute)Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
            return attribute != null ? attribute.Description : value.ToString();
        }
    }
}
