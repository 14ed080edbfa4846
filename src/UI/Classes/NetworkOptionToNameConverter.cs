/*
 * Chooses the label for a network flows option, taking both possible texts from application
 * resources.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class NetworkOptionToNameConverter : IValueConverter
{
    #region code

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        // Only 3 shows the plain network label; every other number, e.g. 0 or 4, falls to the
        // by-routes label.
        if ((int)value == 3)
        {
            return Application.Current.TryFindResource("dialogMovementFlowsNetworkOption");
        }
        else
        {
            return Application.Current.TryFindResource("dialogMovementFlowsNetworkByRoutesOption");
        }
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
