using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// A layout angle in degrees (as AngleVector takes it, pointing from the centre to the leg) as
    /// the margin that puts a marker of radius MarkerRadius with its centre on the leg's side of a
    /// circle of Radius about the point (Centre, Centre) of its panel. The values are the leg's
    /// layout angle and its angle: a layout angle of 0 is not set (the layout draws the leg by its
    /// orientation), so the leg's angle turned half way round is taken, as the Intersection
    /// dialog's rotate sets it.
    /// </summary>
    public class AngleToCircleMarginConverter : IMultiValueConverter
    {
        public double Centre { get; set; }

        public double Radius { get; set; }

        public double MarkerRadius { get; set; }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A marker whose leg is not (or no longer) bound, as when the legs are replaced, has no margin.
            if (values[0] is not double layoutAngle || values[1] is not double angle)
                return DependencyProperty.UnsetValue;
            Vector offset = new AngleVector(layoutAngle == 0.0 ? angle + 180.0 : layoutAngle, Radius);
            return new Thickness(Centre + offset.X - MarkerRadius, Centre + offset.Y - MarkerRadius, 0, 0);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
