using System;
using System.Globalization;
using System.Windows.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A percentage as a factor and back: a zoom of 150 is a slider value of 1.5.
    /// </summary>
    public class DivideBy100Converter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture) / 100.0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Convert.ToDouble(value, culture) * 100.0;
        }
    }
}
