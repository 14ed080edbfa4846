/*
 * Copies a settings object's public properties that carry DataMemberAttribute to and from child
 * elements of an XElement, using reflection. Export writes one child element per marked string or
 * value-type property, named after the property. Import walks the target's marked properties,
 * takes the first child element with the same name, and parses its text by the property's type
 * (bool, float, double, GridLength, int, string or any enum) before setting it. Properties that
 * are listed in skipPropertyNames, have no element, or fail to parse keep their current value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Linq;

namespace AlroVex.SI.UI.UserSettings
{
    public partial class UserSettingModel
    {
        /// <summary>
        /// Flag to indicate that unsaved modifications to user settings exist.
        /// </summary>
        public bool IsModified
        {
            get { return _IsModified; }
            set { _IsModified = value; }
        }

        /// <summary>
        /// Non-string reference properties such as nested objects or collections are passed over,
        /// so nothing is written for them. The value goes to the XElement constructor, which turns
        /// it into text. For example, a double property Width of 1.5 becomes
        /// &lt;Width&gt;1.5&lt;/Width&gt;, and a null string becomes an empty element.
        /// </summary>
        private void ExportDataToXML(object sourceObject, XElement element, string[] skipPropertyNames = null)
        {
            foreach (var pi in
                sourceObject.GetType().GetProperties())
            {
                var attributes = pi.GetCustomAttributes(typeof(DataMemberAttribute), false);
                if (attributes == null) continue;
                if (attributes.Length == 0) continue;
                // Skip names are matched with exact, case-sensitive string equality against the
                // property name.
                if (skipPropertyNames != null && skipPropertyNames.Contains(pi.Name)) continue;
                // Enums and GridLength are value types too, so they are written as text from the
                // value itself. An enum is written as its name, such as "Left", which the enum
                // reader on import parses back.
                if (pi.PropertyType == typeof(string) || pi.PropertyType.IsValueType)
                {
                    element.Add(new XElement(pi.Name, pi.GetValue(sourceObject)));
                    continue;
                }
            }
        }

        /// <summary>
        /// Only the first child with a matching name is used, and later duplicates are ignored. The
        /// name is compared as an XName with no namespace.
        /// </summary>
        private bool TryReadBooleanFromXML(IEnumerable<XElement> propertyElements, string propertyName, out bool value)
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                // Parsing uses the current culture for numbers in the Int32 reader, so text
                // written under another culture may fail to parse and be skipped.
                return Boolean.TryParse(item.Value, out value);
            }
            value = false;
            return false;
        }

        /// <summary>
        /// This overload parses with the current culture and integer style, so text such as "1,000"
        /// is rejected and the property is left unchanged.
        /// </summary>
        private bool TryReadInt32FromXML(IEnumerable<XElement> propertyElements, string propertyName, out int value)
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                return Int32.TryParse(item.Value, out value);
            }
            value = 0;
            return false;
        }

        /// <summary>
        /// Once the element exists this always succeeds. An empty element gives an empty string,
        /// not null.
        /// </summary>
        private bool TryReadStringFromXML(IEnumerable<XElement> propertyElements, string propertyName, out string value)
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                value = item.Value;
                return true;
            }
            value = null;
            return false;
        }

        private bool TryReadSingleFromXML(IEnumerable<XElement> propertyElements, string propertyName, out float value)
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                // Invariant culture with thousands separators allowed means "1,234.5" parses to
                // 1234.5, whatever the machine's culture.
                return Single.TryParse(item.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }
            value = 0;
            return false;
        }

        private bool TryReadDoubleFromXML(IEnumerable<XElement> propertyElements, string propertyName, out double value)
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                // Parsed the same way as the float reader: invariant culture, so a decimal point
                // is expected and commas are only taken as thousands separators.
                return Double.TryParse(item.Value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value);
            }
            value = 0;
            return false;
        }

        private bool TryReadGridLengthFromXML(IEnumerable<XElement> propertyElements, string propertyName, out GridLength value)
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                // Text such as "Auto", "2*" or "120" becomes an auto, a star or a pixel length.
                // Unlike the other readers, unparsable text makes the converter throw, and the
                // exception leaves ImportDataFromXML.
                var gridLengthConverter = new GridLengthConverter();
                value = (GridLength)gridLengthConverter.ConvertFromInvariantString(item.Value);
                return true;
            }
            value = new GridLength();
            return false;
        }

        /// <summary>
        /// Enum.TryParse here is case-sensitive and also accepts numeric text, so "3" yields the
        /// value 3 even if no member defines it.
        /// </summary>
        private bool TryReadEnumFromXML<T>(IEnumerable<XElement> propertyElements, string propertyName, out T value) where T : struct, Enum
        {
            XElement item = propertyElements.FirstOrDefault(
                e => e.Name == propertyName);
            if (item != null)
            {
                return Enum.TryParse(item.Value,out value);
            }
            value = default(T);
            return false;
        }

        /// <summary>
        /// Properties are matched to elements by name. Elements that match no property are ignored,
        /// as are properties whose type has no branch below.
        /// </summary>
        private void ImportDataFromXML(XElement element, object targetObject, string[] skipPropertyNames = null)
        {
            // The children are gathered once, so each property lookup scans this list instead of
            // enumerating the XML again.
            List<XElement> propertyElements = element.Elements().ToList();

            foreach (var pi in
                targetObject.GetType().GetProperties())
            {
                var attributes = pi.GetCustomAttributes(typeof(DataMemberAttribute), false);
                if (attributes == null) continue;
                if (attributes.Length == 0) continue;
                if (skipPropertyNames != null && skipPropertyNames.Contains(pi.Name)) continue;

                Boolean booleanValue = false;
                Single singleValue = 0;
                Double doubleValue = 0;
                GridLength gridLength;
                int intValue = 0;
                String stringValue = null;
                Type targetType = pi.PropertyType;
                // Types are dispatched by exact match. A nullable type such as bool? matches no
                // branch and is not an enum, so it is skipped on import even though export writes
                // it.
                if (targetType == typeof(Boolean))
                {
                    if (TryReadBooleanFromXML(propertyElements, pi.Name, out booleanValue))
                    {
                        pi.SetValue(targetObject, booleanValue);
                        continue;
                    }
                    continue;
                }
                if (targetType == typeof(Single))
                {
                    if (TryReadSingleFromXML(propertyElements, pi.Name, out singleValue))
                    {
                        pi.SetValue(targetObject, singleValue);
                        continue;
                    }
                    continue;
                }
                if (targetType == typeof(Double))
                {
                    if (TryReadDoubleFromXML(propertyElements, pi.Name, out doubleValue))
                    {
                        pi.SetValue(targetObject, doubleValue);
                        continue;
                    }
                    continue;
                }
                if (targetType == typeof(GridLength))
                {
                    if (TryReadGridLengthFromXML(propertyElements, pi.Name, out gridLength))
                    {
                        pi.SetValue(targetObject, gridLength);
                        continue;
                    }
                    continue;
                }
                if (targetType == typeof(Int32))
                {
                    if (TryReadInt32FromXML(propertyElements, pi.Name, out intValue))
                    {
                        pi.SetValue(targetObject, intValue);
                        continue;
                    }
                    continue;
                }
                if (targetType == typeof(String))
                {
                    if (TryReadStringFromXML(propertyElements, pi.Name, out stringValue))
                    {
                        pi.SetValue(targetObject, stringValue);
                        continue;
                    }
                    continue;
                }
                if (targetType.IsEnum)
                {
                    // The generic reader needs a compile-time enum type, so reflection finds the
                    // private instance method and closes it over the property's runtime type.
                    var method = GetType().GetMethod("TryReadEnumFromXML", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    var generic = method.MakeGenericMethod(targetType);
                    // The null third slot stands for the out parameter. Invoke writes the parsed,
                    // boxed enum back into this slot of the array.
                    object[] parametersArray = new object[] { propertyElements, pi.Name, null };
                    bool success = (bool)generic.Invoke(this, parametersArray);
                    if (!success) continue;
                    // The value is read back from the array, because reflection cannot bind the
                    // out argument to a local.
                    Enum enumValue = (Enum)parametersArray[2];
                    pi.SetValue(targetObject, enumValue);
                    continue;
                }
            }
        }
    }
}
