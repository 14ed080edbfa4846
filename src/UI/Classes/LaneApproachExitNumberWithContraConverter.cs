/*
 * Builds a display name for a Lane from its leg orientation when present, the localised
 * approach-lane or exit-lane text and its one-based number, adding a bracketed contraflow label
 * for contraflow lanes.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public class LaneApproachExitNumberWithContraConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string lane = "";

            if(value is Lane)
            {
                Lane l = (Lane)value;
                int lNumber = l.Laneno + 1;

                var l_orient = l.Leg.Orientation;

                // The trailing space separates the orientation from the lane text that follows.
                if (l_orient != null)
                    lane += l_orient.ToString() + " ";

                if (l.IsApproachLane)
                    lane += (Application.Current.TryFindResource(string.Format("dialogtextGeometryApproachLane")) as string) + lNumber.ToString();
                else
                    lane += (Application.Current.TryFindResource(string.Format("dialogtextGeometryExitLane")) as string) + lNumber.ToString();

                // The suffix comes after the number, so a contraflow lane with Laneno 2 ends in "3
                // (<contraflow text>)".
                if (l.IsContraflowLane)
                    lane += " (" + (Application.Current.TryFindResource(string.Format("dialogtextGeometryContraflowLane")) as string) + ")";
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
