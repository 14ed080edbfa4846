/*
 * Formats a one-based lane caption from either a Lane or a Lane_segment, taking a segment's number
 * and approach or exit kind from its parent Lane and the kind text from application resources.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public class LaneSegmentNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string lane = "";
            Lane l = null;
            Lane_segment ls = null;
            int lNumber = 0;

            switch (value)
            {
                // Null input returns null, not an empty string.
                case null:
                    return null;
                default:
                    if (value is Lane)
                        l = value as Lane;
                    else if (value is Lane_segment)
                        ls = value as Lane_segment;

                    // A direct Lane takes precedence; otherwise the data comes through the
                    // segment's Lane.
                    lNumber = l != null ? l.Laneno + 1 : ls.Lane.Laneno + 1;
                    bool isApproachLane = l != null ? l.IsApproachLane : ls.Lane.IsApproachLane;

                    // For example, an exit lane with Laneno 0 gives the exit-lane resource text
                    // followed by 1.
                    if (!isApproachLane)
                        lane += (Application.Current.TryFindResource(string.Format("dialogtextGeometryExitLane")) as string) + lNumber.ToString();
                    else
                        lane += (Application.Current.TryFindResource(string.Format("dialogtextGeometryApproachLane")) as string) + lNumber.ToString();
                    break;
            }

            return lane;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
