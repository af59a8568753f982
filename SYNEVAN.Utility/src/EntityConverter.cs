using System;
using System.Reflection;

namespace SYNEVAN.Utility
{
    /// <summary>
    /// Builds one entity type from another.
    /// </summary>
    public static class EntityConverter<TFrom, TTo> where TTo : new()
    {
        /// <summary>
        /// Creates a TTo and copies into it every public property of the same name whose value
        /// fits the target property's type.
        /// </summary>
        public static TTo Convert(TFrom source)
        {
            TTo target = new TTo();
            foreach (PropertyInfo to in typeof(TTo).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                PropertyInfo from = typeof(TFrom).GetProperty(to.Name, BindingFlags.Public | BindingFlags.Instance);
                if (from == null || !from.CanRead || !to.CanWrite || from.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                object value = from.GetValue(source, null);
                Type toType = Nullable.GetUnderlyingType(to.PropertyType) ?? to.PropertyType;
                if (value == null ? !to.PropertyType.IsValueType || toType != to.PropertyType : toType.IsInstanceOfType(value))
                {
                    to.SetValue(target, value, null);
                }
            }
            return target;
        }
    }
}
