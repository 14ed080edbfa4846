/*
 * Turns a bound leg orientation, supplied as an int, into the name of its enumSILegOrientations
 * member for one-way display.
 */
using System;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class ApproachCompassConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any value that is not a boxed int, including null, gives an empty string.
            if (value is int)
            {
                enumSILegOrientations orientation = (enumSILegOrientations)value;
                return orientation.ToString();
            }
            return "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
