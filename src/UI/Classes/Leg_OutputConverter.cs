using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    //Converter to find the Output_leg, given a Leg
    public class Leg_OutputConverter : IValueConverter
    {

        /// <summary>
        /// Finds the most recent output row whose orientation matches the leg.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Leg leg;

            // Don't do anything until we have a leg
            if (value is Leg == false)
                return null;

            //Cast the leg
            leg = value as Leg;

            // If there's no leg, there can't be an Output_leg to match it
            if (leg == null)
                return null;

            // Without a most recent output set there is nothing to match.
            if (leg.Site.Outputset_Mostrecent != null)
                return leg.Site.Outputset_Mostrecent.Output_legs.SingleOrDefault(ol => ol.Orientation == leg.Orientation);

            // SingleOrDefault above throws if two output legs share the orientation.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

    }

}
