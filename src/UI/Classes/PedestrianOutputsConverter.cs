using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// The outputs of the running pedestrian movements a movement display draws: a leg's own
    /// crossings, or a site's diagonal crossing. The first value is the leg or site; the output
    /// set is the first of the other values that is one (the scheme's, the network's, the site's).
    /// </summary>
    public class PedestrianOutputsConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Outputset outputset = values.Skip(1).OfType<Outputset>().FirstOrDefault();
            if (outputset == null)
                return null;

            var diagonal = enumSIMovementPedestrianMovementTypeClassification.Diagonal;
            return outputset.CurrentVersionOutputMovementPeds
                .Where(o => o.Calc_exists && (values[0] is Leg leg ? o.Origin == leg.Orientation && o.Type != diagonal : o.Type == diagonal)).ToList();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
