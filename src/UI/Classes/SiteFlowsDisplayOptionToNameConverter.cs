/*
 * Turns a site flows display option number into its dialog label by looking up the resource keyed
 * by that number.
 */
using AlroVex.SI.Graphics.Layout;
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class SiteFlowsDisplayOptionToNameConverter : IValueConverter
{
    #region code

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // The as string cast gives null both when no resource exists and when it is not a string.
        return (Application.Current.TryFindResource($"dialogSiteFlowsOption_{(int)value}")) as string;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
