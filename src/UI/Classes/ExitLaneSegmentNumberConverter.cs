/*
 * Formats a zero-based exit lane index as a one-based caption whose prefix the converter parameter
 * chooses: short lane or merge lane.
 */
using System;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    public class ExitLaneSegmentNumberConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string lane = "";
            int lNumber = 0;

            // A null value yields null rather than an empty string.
            if(value == null) return null;
            else
            {
                // The parameter only matches the strings "0" and "1"; any other parameter,
                // including a number, falls to the empty default.
                switch (parameter)
                {
                    case "0":
                        lNumber = (int) value + 1;
                        lane = "Short Lane: Exit Lane " + lNumber.ToString();
                        break;
                    case "1":
                        // For example, value 0 with parameter "1" gives "Merge Lane: Exit Lane 1".
                        lNumber = (int) value + 1;
                        lane = "Merge Lane: Exit Lane " + lNumber.ToString();
                        break;
                    default:
                        lane = "";
                        break;
                }
            }

            return lane;
        }
        
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
