using System;
using System.Globalization;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Packs the first two bound values into a value tuple so a single command parameter can carry
    /// both.
    /// </summary>
    public class ParametersToTupleConverter : IMultiValueConverter
    {
        // Converts two parameters to a single UI control parameter
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Needs at least two bindings; with fewer, the index throws. Any extra values are
            // ignored.
            return (values[0], values[1]);
        }

        // Converts from UI control to bound parameters
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Passes the selected item through only when its runtime type exactly matches the target type;
    /// a derived type counts as a mismatch.
    /// </summary>
    public class TreeviewSelectedItemConverter : IValueConverter
    {
        // Converts from bound parameter to UI control
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return Binding.DoNothing;

            if (value.GetType() == targetType)
            {
                return value;
            }

            // A mismatch sets the target to null, while a null value leaves the target untouched.
            return null;
        }

        // Converts from UI control to bound parameter
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
