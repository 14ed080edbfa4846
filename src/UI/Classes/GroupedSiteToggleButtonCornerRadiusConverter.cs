using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace AlroVex.SI.UI.Classes;
public class GroupedSiteToggleButtonCornerRadiusConverter : IMultiValueConverter
{
    /// <summary>
    /// Converter to set the corner radius of a single site toggle button based on its height and its position within a group.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        double height = 0;
        bool isFirstOrLastSite = false;

        // The defaults leave the corners square when either value is missing or has another type.
        if (values[0] is double)
        {
            height = (double)values[0];
            if (values[1] is bool)
                isFirstOrLastSite = (bool)values[1];
        }
        // Only the first or last site is rounded. Half the height gives a full semicircular end,
        // so a height of 30 gives a radius of 15. The bottom-right corner stays square.
        if (isFirstOrLastSite == true) 
            return new CornerRadius(height / 2, height / 2, 0, height / 2);
        else
            return 0;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
