/*
 * Builds a one-way caption naming the direction a movement comes from, in the form "From
 * <orientation> to Exit:".
 */
using System;
using System.Windows.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public class ApproachToExitCompassConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast expects a boxed orientation value; no other input is checked
            // first.
            enumSILegOrientations orientation = (enumSILegOrientations)value;
            return "From " + orientation.ToString() + " to Exit:";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
