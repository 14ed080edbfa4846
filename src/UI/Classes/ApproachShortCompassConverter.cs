/*
 * Turns an integer-backed value into its short orientation label by fetching the application
 * resource whose key ends with that number, for one-way WPF bindings.
 */
using AlroVex.SI.Graphics.Layout;
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class ApproachShortCompassConverter : IValueConverter
{
    #region code
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // The cast needs a boxed int or int-backed enum, or it throws; e.g. 3 looks up
        // enumLegOrientationsShort_3, and a missing key gives null.
        return Application.Current.TryFindResource($"enumLegOrientationsShort_{(int)value}");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
