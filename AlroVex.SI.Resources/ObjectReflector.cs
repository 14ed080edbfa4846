using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Copies the values of one data object onto another, property by property and by name: the
    /// importers copy old file records onto new ones, and the model defaults dialog restores a
    /// model from its backup.
    /// </summary>
    public static class ObjectReflector
    {
        /// <summary>
        /// Copies every public readable value property of source (numbers, enums, strings, dates
        /// and their nullable forms) onto the writable target property of the same name, except
        /// the names in excludedProperties. Enum and integer values convert into each other, so
        /// an old integer field fills a new enum property and the other way round. Navigation and
        /// collection properties are left alone.
        /// </summary>
        public static void CopySIDataClassToClass(object source, object target, bool ignoreCase, params string[] excludedProperties)
        {
            if (source == null || target == null) return;

            var excluded = new HashSet<string>(excludedProperties ?? Array.Empty<string>(), ignoreCase ? StringComparer.OrdinalIgnoreCase : StringComparer.Ordinal);
            var flags = BindingFlags.Public | BindingFlags.Instance | (ignoreCase ? BindingFlags.IgnoreCase : 0);

            foreach (PropertyInfo sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0 || excluded.Contains(sourceProperty.Name) || !IsValueType(sourceProperty.PropertyType))
                    continue;

                PropertyInfo targetProperty = target.GetType().GetProperty(sourceProperty.Name, flags);
                if (targetProperty == null || !targetProperty.CanWrite || targetProperty.GetSetMethod() == null || !IsValueType(targetProperty.PropertyType))
                    continue;

                targetProperty.SetValue(target, Convert(sourceProperty.GetValue(source), targetProperty.PropertyType));
            }
        }

        /// <summary>
        /// As CopySIDataClassToClass, and then the same for the items of every collection property
        /// the two objects share, item by item in their order, down through the items' own
        /// collections.
        /// </summary>
        public static void CopySIDataClassToClassWithCollections(object source, object target, bool ignoreCase, params string[] excludedProperties)
        {
            CopySIDataClassToClass(source, target, ignoreCase, excludedProperties);
            if (source == null || target == null) return;

            var flags = BindingFlags.Public | BindingFlags.Instance | (ignoreCase ? BindingFlags.IgnoreCase : 0);
            foreach (PropertyInfo sourceProperty in source.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!sourceProperty.CanRead || sourceProperty.GetIndexParameters().Length > 0 || sourceProperty.PropertyType == typeof(string) || !typeof(IEnumerable).IsAssignableFrom(sourceProperty.PropertyType))
                    continue;
                if (excludedProperties != null && excludedProperties.Contains(sourceProperty.Name))
                    continue;

                PropertyInfo targetProperty = target.GetType().GetProperty(sourceProperty.Name, flags);
                if (targetProperty == null || !targetProperty.CanRead || !typeof(IEnumerable).IsAssignableFrom(targetProperty.PropertyType))
                    continue;

                if (sourceProperty.GetValue(source) is IEnumerable sourceItems && targetProperty.GetValue(target) is IEnumerable targetItems)
                {
                    foreach (var pair in sourceItems.Cast<object>().Zip(targetItems.Cast<object>(), (s, t) => (s, t)))
                        CopySIDataClassToClassWithCollections(pair.s, pair.t, ignoreCase, excludedProperties);
                }
            }
        }

        private static bool IsValueType(Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) || t == typeof(TimeSpan) || t == typeof(Guid) || t == typeof(byte[]);
        }

        private static object Convert(object value, Type targetType)
        {
            if (value == null) return null;

            Type t = Nullable.GetUnderlyingType(targetType) ?? targetType;
            if (t.IsInstanceOfType(value)) return value;
            if (t.IsEnum) return Enum.ToObject(t, System.Convert.ChangeType(value is Enum ? System.Convert.ToInt64(value) : value, Enum.GetUnderlyingType(t)));
            if (value is Enum) value = System.Convert.ToInt64(value);
            return System.Convert.ChangeType(value, t);
        }
    }
}
