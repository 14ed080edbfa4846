using System;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The Arrow orientation that starts a movement's arrow at its approach and points it into the
    /// site, from the movement's origin. The Arrow turns its upward base 45 degrees counter-clockwise
    /// a step, so the origin's compass steps (clockwise from north) are counted back from south:
    /// North gives South (an arrow pointing down), East gives East (pointing west).
    /// </summary>
    public class ApproachArrowOrientationConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (enumSILegOrientations)((12 - (int)(enumSILegOrientations)value) % 8);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
