using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converts a stored colour (an int holding red, green and blue as 0xRRGGBB) to an opaque
    /// Color and back.
    /// </summary>
    public class IntToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int rgb = System.Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is Color color))
                return 0;
            return (color.R << 16) | (color.G << 8) | color.B;
        }
    }
}
