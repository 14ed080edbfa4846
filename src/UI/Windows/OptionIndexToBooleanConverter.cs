/*
 * Converts between an integer option index and a radio button's checked state, with the button's
 * own index given as the binding parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace AlroVex.SI.UI.Windows
{
    public class OptionIndexToBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-int values give false. For example, value 1 with parameter "1" gives true and
            // value 0 gives false.
            return value is int option && option == ParseParameter(parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only checking a button writes its index back. Unchecking returns DoNothing, so
            // clearing a button never changes the value.
            if (value is bool isChecked && isChecked)
                return ParseParameter(parameter);
            return Binding.DoNothing;
        }

        private static int ParseParameter(object parameter)
        {
            // Accepts a string or numeric parameter and parses it with the invariant culture,
            // independent of locale. A null parameter gives 0, and non-numeric text throws.
            return global::System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
        }
    }
}
