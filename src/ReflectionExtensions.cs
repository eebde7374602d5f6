/*
 * Reflection helpers that read, inspect and set public properties by name, treating Nullable<T>
 * properties as their underlying type. Reads fall back to a default and writes report success as a
 * bool instead of letting exceptions escape.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace BRATAFEN.BL.Common.Extensions
{
    public static class ReflectionExtensions
    {
        /// <summary>
        /// Unwraps Nullable&lt;T&gt;, e.g. int? gives int; other types come back unchanged.
        /// </summary>
        public static Type GetUnderlyingType(this Type type) => Nullable.GetUnderlyingType(type) ?? type;

        public static object GetPropertyValue(this object obj, string propertyName, string defaultValue = "")
        {
            if (obj == null) return defaultValue;

            var property = obj.GetType().GetProperty(propertyName);
            // The default is the string defaultValue returned as object, whatever the property's
            // type.
            return property == null ? defaultValue : obj.GetPropertyValue(property, defaultValue);
        }

        public static object GetPropertyValue(this object obj, PropertyInfo property, string defaultValue = "")
        {
            try
            {
                // A null property value also becomes defaultValue, and exceptions thrown by the
                // getter are swallowed the same way.
                return property.GetValue(obj, null) ?? defaultValue;
            }
            catch
            {
                return defaultValue;
            }
        }

        public static PropertyInfo GetPropertyInfo(this object obj, string propertyName) =>
            obj.GetType().GetProperty(propertyName);

        /// <summary>
        /// Throws NullReferenceException when no property has that name, since GetPropertyInfo then
        /// returns null.
        /// </summary>
        public static Type GetPropertyType(this object obj, string propertyName) =>
            obj.GetPropertyInfo(propertyName).PropertyType.GetUnderlyingType();

        public static List<PropertyInfo> GetPropertyInfoList(this Type type) =>
            type.GetProperties().ToList();

        public static List<string> GetPropertyNameList(this Type type) =>
            type.GetPropertyInfoList().Select(p => p.Name).ToList();

        public static bool PropertyExists(this object obj, string property) => obj.GetPropertyInfo(property) != null;
        public static bool PropertyExists(this Type type, string property) => type.GetProperty(property) != null;

        public static bool TrySetPropertyValue(this object obj, string property, object Value)
        {
            var propInfo = obj.GetPropertyInfo(property);

            if (propInfo == null) return false;

            try
            {
                // A null or empty-string value on a Nullable<T> property sets it to null.
                if (Nullable.GetUnderlyingType(propInfo.PropertyType) != null && (Value == null || Value.ToString() == string.Empty))
                {
                    propInfo.SetValue(obj, null, null);
                    return true;
                }

                var conversionType = propInfo.PropertyType.GetUnderlyingType();
                // Converts with invariant culture to the underlying type, e.g. "3.5" for a double?
                // property; a failed conversion, a null value for a non-nullable property or a
                // failing setter returns false.
                propInfo.SetValue(obj, Convert.ChangeType(Value, conversionType, CultureInfo.InvariantCulture), null);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
