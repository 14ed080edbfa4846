/*
 * Produces a display name for a Lane: its leg orientation if there is one, then the localised
 * approach-lane or exit-lane text from application resources, then the one-based lane number.
 * Input that is not a Lane leaves the binding target unchanged through Binding.DoNothing.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class LaneApproachExitNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string lane = "";

            if(value is Lane)
            {
                Lane l = (Lane)value;
                // Laneno counts from zero, so Laneno 2 is shown as 3.
                int lNumber = l.Laneno + 1;

                // Cast to a nullable enum so the switch below can split on whether an orientation
                // is present.
                var l_orient = (enumSILegOrientations?)l.Leg.Orientation;

                switch (l_orient)
                {
                    case not null:
                        // The text is looked up by resource key; if the key is missing, the
                        // as-cast gives null and concatenation treats it as empty, leaving the
                        // orientation and number.
                        if (l.IsApproachLane)
                            lane += l_orient.ToString() + " " + (Application.Current.TryFindResource(string.Format("dialogtextGeometryApproachLane")) as string) + lNumber.ToString();
                        else
                            lane += l_orient.ToString() + " " + (Application.Current.TryFindResource(string.Format("dialogtextGeometryExitLane")) as string) + lNumber.ToString();
                        break;
                    default:
                        if (l.IsApproachLane)
                            lane += (Application.Current.TryFindResource(string.Format("dialogtextGeometryApproachLane")) as string) + lNumber.ToString();
                        else
                            lane += (Application.Current.TryFindResource(string.Format("dialogtextGeometryExitLane")) as string) + lNumber.ToString();
                        break;
                }
            }

            else return Binding.DoNothing;

            return lane;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
