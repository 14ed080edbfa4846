/*
 * Turns a bound network, or a bound route's network, into a label: its first sorted site's folder
 * name, "NA" if that folder is the default "Site Folder", or "(Empty)" with no sites; other values
 * leave the target unchanged.
 */
using System;
using System.Linq;
using System.Globalization;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Converts a network (or a route's network) to the name of its first site's Site Folder, or warns if the Network is empty or its first site has no folder.
/// </summary>
public class NetworkToSiteFolderNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        Network? network = value as Network;

        if (network is null)
        {
            {
                // A route is resolved through its Network and gets the same three outcomes as a
                // network below.
                if (value is Route route)
                {

                    if (route.Network.SortedNetworkSites.Any())
                    {
                        if (route.Network.SortedNetworkSites.FirstOrDefault()!.Site.SiteFolder.Name != "Site Folder")
                        {
                            return route.Network.SortedNetworkSites.FirstOrDefault()!.Site.SiteFolder.Name;
                        }

                        else
                        {
                            return "NA";
                        }

                    }

                    else
                    {
                        return "(Empty)";
                    }

                }
            }
            // Reached for null and for values that are neither Network nor Route.
            return Binding.DoNothing;
        }
        // Example: a first site in folder "North" gives "North"; if it is in "Site Folder", this
        // test fails and the Any check below yields "NA".
        if (network.SortedNetworkSites.Any() && network.SortedNetworkSites.FirstOrDefault()!.Site.SiteFolder.Name != "Site Folder")
        {
            return network.SortedNetworkSites.FirstOrDefault()!.Site.SiteFolder.Name;
        }

        if (network.SortedNetworkSites.Any())
        {
            return "NA";
        }

        return "(Empty)";
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
