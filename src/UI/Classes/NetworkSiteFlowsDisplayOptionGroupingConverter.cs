/*
 * Sorts numeric site flows display options into two group headings with fixed English text, not
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class NetworkSiteFlowsDisplayOptionGroupingConverter : IValueConverter
{
    #region code

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Values of 1 and below, including 0 and negatives, group under demand; 2 and above, e.g.
        // 5, under arrival.
        if ((int)value <= 1)
        {
            return "Demand Flows";
        }
        else
        {
            return "Arrival Flows";
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
