/*
 * Shows, as text, the one-based number of the lane attached to a Leg_item.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public class LaneNoConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Leg_item l = null;

            // Null and any value that is not a Leg_item return Binding.DoNothing, so the target
            // keeps its current content.
            switch (value)
            {
                case not null:
                    if(value is Leg_item)
                    {
                        l = value as Leg_item;
                        // A Leg_item with no lane gives an empty string rather than a number.
                        switch (l.Lane)
                        {
                            case not null:
                                // One is added because Laneno counts from zero: Laneno 0 is shown
                                // as "1".
                                int laneNo = l.Lane.Laneno + 1;
                                return laneNo.ToString();
                            default:
                                return "";
                        }
                    }
                    else
                        return Binding.DoNothing;
                default:
                    return Binding.DoNothing;
            }
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
