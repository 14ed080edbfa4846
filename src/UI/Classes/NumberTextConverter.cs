/*
 * Two WPF value converters that move numbers between a bound source and text. In both, Convert
 * formats the source value as a string. ConvertBack parses the text into the source property's
 * type. Input that cannot be used returns Binding.DoNothing, which leaves the source value
 * unchanged rather than raising an error.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// This converter converts data that has been entered into a textbox into a numerical 
    /// field that can be linked to a data field in the main program.
    /// </summary>
    public class NumberTextConverter : IValueConverter
    {
        /// <summary>
        /// Any non-null value is turned into text with ToString, and null passes through unchanged.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value != null) return value.ToString();
            else return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string teststring = value as string;
            // Returns DoNothing when the incoming value is not a string, so the source is left as
            // it was.
            if (teststring == null) return System.Windows.Data.Binding.DoNothing;
            double testparse = 0;
            // Text such as "-0" or "-0.00" parses to zero. Skipping it keeps the source unchanged
            // while a negative number is still being typed, instead of committing 0.
            if (teststring.StartsWith("-0") && double.TryParse(teststring, out testparse) && testparse == 0)
                return System.Windows.Data.Binding.DoNothing;

            try
            {
                // The target types handled are float, double, short and int, plus their nullable
                // forms. Any other type returns DoNothing.
                if (targetType.Equals(typeof(float)))
                    return float.Parse(teststring);
                else if (targetType.Equals(typeof(double)) || targetType.Equals(typeof(System.Nullable<double>)))
                    return double.Parse(teststring);

                else if (targetType.Equals(typeof(short)) || targetType.Equals(typeof(System.Nullable<short>)))
                    return short.Parse(teststring);

                else if (targetType.Equals(typeof(int)) || targetType.Equals(typeof(System.Nullable<int>)))
                    return int.Parse(teststring);

                else if (targetType.Equals(typeof(System.Nullable<float>)))
                    return float.Parse(teststring);

                else return System.Windows.Data.Binding.DoNothing;

            }
            catch (Exception)
            {
                // Bad text such as "abc", "70000" for a short, or an empty string for int? makes
                // Parse throw. The exception is caught here, so the source keeps its old value and
                // is not set to null.
                return System.Windows.Data.Binding.DoNothing;
            }
        }
    }


    public class EfficiencyParametersConverter : IValueConverter
    {
        /// <summary>
        /// Only int, float and short values are formatted as text. Null passes through, and any
        /// other type, such as double, returns DoNothing.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is int || value is float || value is short ||
                value is Nullable<int> || value is Nullable<float> || value is Nullable<short>)
                return value.ToString();
            else if (value == null)
                return value;
            else
                return Binding.DoNothing;
        }

		/// <summary>
		/// Converts text of the target element to the value of the source element
		/// </summary>
		/// <param name="value">Text of the target element</param>
		/// <param name="targetType">Expected type of the source element</param>
		/// <param name="parameter">A converter parameter to use</param>
		/// <param name="culture">The culture to use during conversion</param>
		/// <returns>Converted value</returns>
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string teststring = value as string;
            if (teststring == null) return System.Windows.Data.Binding.DoNothing;
            double testparse = 0;
            // Applies the same "-0" rule as NumberTextConverter.
            if (teststring.StartsWith("-0") && double.TryParse(teststring, out testparse) && testparse == 0)
                return System.Windows.Data.Binding.DoNothing;

            try
            {
                // Unlike NumberTextConverter, this has no branch for double, so a double or
                // double? target returns DoNothing.
                if (targetType.Equals(typeof(float)))
					return float.Parse(teststring);

                else if (targetType.Equals(typeof(short)) || targetType.Equals(typeof(System.Nullable<short>)))
					return short.Parse(teststring);

                else if (targetType.Equals(typeof(int)) || targetType.Equals(typeof(System.Nullable<int>)))
					return int.Parse(teststring);

                else if (targetType.Equals(typeof(System.Nullable<float>)))
					return float.Parse(teststring);

                else return System.Windows.Data.Binding.DoNothing;


            }
            catch (Exception)
            {
                // Parse failures and overflow are caught here, so the source value stays
                // unchanged.
                return System.Windows.Data.Binding.DoNothing;
            }
        }
    }
}
