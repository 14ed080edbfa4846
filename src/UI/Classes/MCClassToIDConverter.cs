/*
 * Builds the display ID text for a movement class number in a WPF multi-binding, where values[0]
 * is the owning network, route or site volume bin and values[1] is the class number. For networks
 * and routes it gathers the sites that include that class and returns their shared display ID.
 * When no site has the class, or the sites disagree, it falls back to a generic localized label
 * keyed by the number.
 */
using AlroVex.SI;
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes;

public class MCClassToIDConverter : IMultiValueConverter
{
    #region code

    public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        int mc = 0;
        string mcID = string.Empty;
        // An unset class number means the binding has no value yet, so the target is left
        // untouched.
        if(values[1] == DependencyProperty.UnsetValue)
        {
            return Binding.DoNothing;
        }
        mc = (int)values[1];
        // Network
        if (values[0] is Network)
        {
            Network network = values[0] as Network;
            IEnumerable<Site> siteIDs = network.SortedNetworkSites.Select(n => n.Site).Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mc) != null);
            if(!siteIDs.Any())
            {
                return Application.Current.TryFindResource($"dialogtextNetworkMCID_{mc}");
            }
            mcID = siteIDs.FirstOrDefault().IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc).Display_id_ForDisplay;
            // Example: if two sites show "A" and one shows "B", the IDs disagree and the generic
            // label replaces "A".
            if(!siteIDs.All(s => s.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc).Display_id_ForDisplay == mcID))
            {
                return Application.Current.TryFindResource($"dialogtextNetworkMCID_{mc}");
            }
        }
        else if(values[0] is Route)
        {
            Route route = values[0] as Route;
            // Routes use each distinct network site once, then apply the same checks as networks.
            IEnumerable<Site> siteIDs = route.SortedRouteNwSites_Distinct.Select(n => n.NetworkSite.Site).Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mc) != null);
            if(!siteIDs.Any())
            {
                return Application.Current.TryFindResource($"dialogtextNetworkMCID_{mc}");
            }
            mcID = siteIDs.FirstOrDefault().IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc).Display_id_ForDisplay;
            if(!siteIDs.All(s => s.IncludedMovementClasses.FirstOrDefault(m => m.MC_class == mc).Display_id_ForDisplay == mcID))
            {
                return Application.Current.TryFindResource($"dialogtextNetworkMCID_{mc}");
            }
        }
        else if (values[0] is SiteVolumeBin)
        {
            SiteVolumeBin s = values[0] as SiteVolumeBin;
            // Bins read the ID straight from their own sorted class list, with no generic
            // fallback.
            return s.SortedVolumeMCs.FirstOrDefault(vmc => vmc.MCClass == mc).Display_id_ForDisplay;
        }
        else
        {
            // Any other owner type, null included, gets the generic label for the number.
            return Application.Current.TryFindResource($"dialogtextNetworkMCID_{mc}");
        }

        return mcID;

    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
    {
        throw new NotImplementedException();
    }
    #endregion code
}
