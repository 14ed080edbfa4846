/*
 * WPF binding converters that turn the tree view's selected item (a Route, a Network, a
 * NetworkSite or a CollectionViewGroup of sites) into values for bound controls: site lists, a CCG
 * flag, network output, a diagnostic status, and whether a given site belongs to the selected
 * network. The remaining converters build tooltip text or a true flag from bound ids, names or bin
 * objects. Every converter is one-way, and each ConvertBack throws. Unmatched input yields null,
 * false or Binding.DoNothing; DoNothing tells the binding engine to leave the target's current
 * value unchanged.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    //    From tree view selected:
    //        A network
    //        A route's sorted network sites
    public class TreeviewSelectedItemEnhancedNetworkSortedSites : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A Route maps to its own distinct sorted sites, not its network's full list; any
            // other selection gives the target null.
            switch (value)
            {
                case Route r:
                    return r.SortedNwSites_Distinct;
                case Network n:
                    return n.SortedNetworkSites;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }


    //    From tree view selected:
    //        A network
    //        A route's network
    public class TreeviewSelectedItemEnhancedOnlyNetworkSortedSites : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unlike the converter above, a Route here maps to the full site list of the network
            // it belongs to, so route and network selections show the same list.
            switch (value)
            {
                case Route r:
                    return r.Network.SortedNetworkSites;
                case Network n:
                    return n.SortedNetworkSites;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    //    From tree view selected:
    //        A network
    //        A route
    public class TreeviewSelectedItemEnhancedNetworkHasCCGs : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A Route counts as having CCGs when its distinct CCG list has at least one entry.
            // Other selections return null rather than false.
            switch (value)
            {
                case Route r:
                    return r.SortedCCG_Distinct.Any();
                case Network n:
                    return n.HasValidCCGs;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
    public class TreeviewSelectedItemEnhancedNetworkOutput : IValueConverter
    {
        /// <summary>
        /// Only a Network selection has output here; a selected Route yields null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case Network n:
                    return n.NetworkOutput;
                default:
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }


    //    From tree view selected:
    //        A network site
    //        A group of network sites
    //        A group of a route's network sites
    public class TreeviewSelectedItemEnhancedNetworkSiteDiagnosticStatus : IValueConverter
    {
        /// <summary>
        /// For a group, the highest DiagnosticStatus among its items stands for the whole group; a
        /// single NetworkSite gives its own status.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            switch (value)
            {
                case CollectionViewGroup g:

                    var items = g.Items;

                    // An empty group passes this check, because All is true on an empty sequence,
                    // so it is handled by the RouteNwSite branch.
                    if (items.All(n => n is RouteNwSite))
                        return items.Cast<RouteNwSite>().Max(n => n.NetworkSite.DiagnosticStatus);

                    if (items.All(n => n is NetworkSite))
                        return items.Cast<NetworkSite>().Max(n => n.DiagnosticStatus);

                    // A group that mixes item types, or holds other types, matches neither check
                    // and falls through to return null.
                    break;

                case NetworkSite ns:
                    return ns.DiagnosticStatus;

                default:
                    break;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    //    From a site and the tree view selected:
    //        A network
    //        A route's network
    public class SiteInSelectedNetwork : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var site = values[0] as Site;
            // The cast covers a Network; the switch below also resolves a selected Route to its
            // network, and any other value leaves network null.
            var network = values[1] as Network;

            switch (values[1])
            {
                case Network n:
                    network = n;
                    break;

                case Route r:
                    network = r.Network;
                    break;

                default:
                    break;
            }

            // The checks run in order and any failure gives false: no site, no resolved network, a
            // site whose input data is not compatible, or a site absent from the network's sites.
            if (site == null)
                return false;

            if (network == null)
                return false;

            if (!site.IsInputDataCompatible)
                return false;

            if (!network.NetworkSites.Any(s => s.Site == site))
                return false;

            return true;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class SiteTooltip : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-string bound values become null. An empty id returns DoNothing, so the tooltip
            // is not updated, while a null id still reaches the default branch.
            var id = values[0] as string;
            var name = values[1] as string;

            switch (id)
            {
                case "":
                    return Binding.DoNothing;
                default:
                    // Example: id "17" with name "" gives "Site: NA [ID: 17]". A null name is not
                    // replaced by NA; it concatenates as empty, giving "Site:  [ID: 17]".
                    return "Site: " + (name == "" ? "NA" : name) + " [ID: " + id + "]";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class SiteVolumeBinTooltip : IValueConverter
    {
        /// <summary>
        /// Yields true only when the bound value is a SiteVolumeBin; for anything else the target
        /// keeps its current value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value switch
            {
                SiteVolumeBin svb => true,
                _ => Binding.DoNothing
            };
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class SiteVolumeBinNameTooltip : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var id = values[0] as string;
            var name = values[1] as string;

            // Same rules as the site tooltip: an empty id skips the update, and an empty name
            // shows as NA.
            switch (id)
            {
                case "":
                    return Binding.DoNothing;
                default:
                    return "Site Volume Bin: " + (name == "" ? "NA" : name) + " [ID: " + id + "]";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class AssignVolumeBinTooltip : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Yields true only for an AssignVolumeBin; any other value leaves the target
            // unchanged.
            return value switch
            {
                AssignVolumeBin svb => true,
                _ => Binding.DoNothing
            };
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }

    public class AssignVolumeBinNameTooltip : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var id = values[0] as string;
            var name = values[1] as string;

            // Follows the site tooltip's rules with an "Assign Volume Bin" prefix; for example, id
            // "4" with name "East" gives "Assign Volume Bin: East [ID: 4]".
            switch (id)
            {
                case "":
                    return Binding.DoNothing;
                default:
                    return "Assign Volume Bin: " + (name == "" ? "NA" : name) + " [ID: " + id + "]";
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) => throw new NotImplementedException();
    }
}
