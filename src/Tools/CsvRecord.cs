using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace AlroVex.Tools
{
    /// <summary>
    /// One record of a comma-separated table, its fields known by column name.
    /// </summary>
    public class CsvRecord
    {
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>(StringComparer.Ordinal);

        public CsvRecord(string[] columns, string[] values)
        {
            for (int i = 0; i < columns.Length; i++)
                _fields[columns[i]] = i < values.Length ? values[i] : string.Empty;
        }

        /// <summary>
        /// The text of the field in the named column; null when the table has no such column.
        /// </summary>
        public string GetField(string column)
        {
            return _fields.TryGetValue(column, out string value) ? value : null;
        }

        /// <summary>
        /// Gives each writable property of the target the value of the column of the same name,
        /// read in the invariant culture (numbers, true/false, enum names or numbers, text; an
        /// empty field of a text or nullable property gives null). Columns without such a property,
        /// columns whose property type no text converts to, and the excluded columns are skipped.
        /// </summary>
        public void CopyToMIMEVIAData(object target, IEnumerable<string> excludedColumns = null)
        {
            var excluded = new HashSet<string>(excludedColumns ?? Enumerable.Empty<string>());
            foreach (KeyValuePair<string, string> field in _fields)
            {
                if (excluded.Contains(field.Key))
                    continue;
                PropertyInfo property = target.GetType().GetProperty(field.Key, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (property == null || !property.CanWrite || property.GetIndexParameters().Length > 0)
                    continue;
                if (TryConvert(field.Value, property.PropertyType, out object value))
                    property.SetValue(target, value);
            }
        }

        private static bool TryConvert(string text, Type type, out object value)
        {
            value = null;
            Type underlying = Nullable.GetUnderlyingType(type);
            if (underlying != null || !type.IsValueType)
            {
                if (string.IsNullOrEmpty(text) && (underlying != null || type == typeof(string)))
                    return true;
                type = underlying ?? type;
            }
            try
            {
                if (type == typeof(string))
                    value = text;
                else if (type.IsEnum)
                    value = Enum.Parse(type, text, true);
                else if (type == typeof(bool) && int.TryParse(text, out int number))
                    value = number != 0;
                else if (typeof(IConvertible).IsAssignableFrom(type))
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                else
                    return false;
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }
        }
    }
}
