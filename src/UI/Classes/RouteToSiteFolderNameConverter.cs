using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Converts a route to the name of its first route site's Site Folder, or "(Empty)" if the route has no sites.
/// </summary>
public class RouteToSiteFolderNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // Unlike the network converter, the folder name is returned as is, including "Site
        // Folder".
        if (value is Route route)
        {

            if (route.SortedRouteNwSites.Any())
            {
                // Any() has just succeeded, so FirstOrDefault cannot return null here.
                return route.SortedRouteNwSites.FirstOrDefault()!.NetworkSite.Site.SiteFolder.Name;
            }
            else
            {
                return "(Empty)";
            }

        }
        // Non-Route values leave the target property unchanged.
        return Binding.DoNothing;
    }


    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
