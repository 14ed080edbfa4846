using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// A layout angle in degrees (0 along +X, counter-clockwise on screen, as AngleVector takes it,
    /// pointing from the leg to the centre) as the margin that puts a marker of radius MarkerRadius
    /// with its centre on the leg's side of a circle of Radius about the point (Centre, Centre) of
    /// its panel.
    /// </summary>
    public class AngleToCircleMarginConverter : IValueConverter
    {
        public double Centre { get; set; }

        public double Radius { get; set; }

        public double MarkerRadius { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Vector offset = new AngleVector(System.Convert.ToDouble(value, culture), Radius);
            return new Thickness(Centre - offset.X - MarkerRadius, Centre - offset.Y - MarkerRadius, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
