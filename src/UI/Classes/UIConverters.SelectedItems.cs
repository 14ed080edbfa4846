/*
 * WPF binding converters that turn selected items into display values: distinct counts of
 * networks, volume bins or assign schemes, the one network ID of a selection, a folder name for a
 * single item, and a site list for a folder with one site left out. The collection converters take
 * their branch from the type of the first selected item and count only items of that type, so a
 * mixed selection is judged by whichever item comes first. Each one is one-way, and ConvertBack
 * always throws.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Expects values[0] to be a sequence of sites and values[1] the site to leave out; a missing
    /// or mistyped second value just means nothing is excluded.
    /// </summary>
    public class SiteFolderSitesWithScenariosExcludeOneSiteConverter : System.Windows.Data.IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Convert and cast
            IEnumerable<Site> ss = values[0] as IEnumerable<Site>;
            Site s1 = values[1] as Site;

            // If the source is null, exit with do nothing
            if (ss == null)
            {
                // DoNothing leaves the binding target's current value in place instead of clearing
                // it.
                return System.Windows.Data.Binding.DoNothing;
            }

            // If there is no site to exclude, return only the sites with custom scenarios
            if (s1 == null)
            {
                // With no site to exclude nothing is removed, but sites without custom
                // scenarios are still filtered out.
                return ss.Where(s => !s.SortedCustomSiteScenarios.IsNullOrEmpty());
            }

            // Create list of groups to return
            return ss
                .Where(s => !s.SortedCustomSiteScenarios.IsNullOrEmpty())
                .Except(new List<Site>() { s1 });
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The binding is one-way; writing back from the target is not supported.
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// The selection arrives as an ObservableCollection of object, so the element type is tested at
    /// run time.
    /// </summary>
    public class SelectedItemsToNetworkCountConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for null values
            if (!(value is ObservableCollection<object> ss))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // Check for any items in collection
            if (!ss.Any())
            {
                // An empty selection gives null rather than 0.
                return null;
            }
            
            // Condition for Network
            Object o = ss.FirstOrDefault();
            if (o is Network)
            {
                // Distinct removes repeated selections by the type's equality before counting.
                return ss.OfType<Network>().Distinct().Count();
            }
            else if(o is Route)
            {
                // Anonymous method
                return ss.OfType<Route>().Select(r => r.Network).Distinct().Count();
            }

            // Reached when the first item is neither a Network nor a Route; any Networks or Routes
            // later in the list are ignored.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Gives a network ID only when the whole selection resolves to exactly one network, so the
    /// bound field is blank for several networks.
    /// </summary>
    public class SelectedItemsToNetworkIDConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for null values
            if (!(value is ObservableCollection<object> ss))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // Check for any items in collection
            if (!ss.Any())
            {
                return null;
            }

            // Get distinct networks based on whether the list contains networks or routes
            IEnumerable<Network> ns = ss.OfType<Network>().Distinct();
            // Both queries are deferred, so only the one used by the chosen branch is ever
            // enumerated.
            IEnumerable<Network> nn = ss.OfType<Route>().Select(r => r.Network).Distinct();

            // Condition for Network
            Object o = ss.FirstOrDefault();
            // The first item picks the branch: if it is a Network, any selected routes are not
            // considered, and the other way round.
            if (o is Network)
            {
                // Only a single network gives an ID
                if (ns.Count() == 1)
                {
                    return ns.FirstOrDefault().NetworkID;
                }

                return null;
            }
            else if (o is Route)
            {
                // Only a single network gives an ID
                if (nn.Count() == 1)
                {
                    // For example, two routes on the same network reduce to one network and return
                    // its NetworkID.
                    return nn.FirstOrDefault().NetworkID;
                }

                return null;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Assign bins and site bins are separate types; a selection counts only the type of its first
    /// item.
    /// </summary>
    public class SelectedItemsToBinCountConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for null values
            if (!(value is ObservableCollection<object> ss))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // Check for any items in collection
            if (!ss.Any())
            {
                return null;
            }

            // Execution depends on whether the collection contains site bins or assign bins
            Object o = ss.FirstOrDefault();
            if (o is AssignVolumeBin)
            {
                // Distinct drops repeated selections by the bin type's equality before counting.
                return ss.OfType<AssignVolumeBin>().Distinct().Count();
            }
            else if (o is SiteVolumeBin)
            {
                return ss.OfType<SiteVolumeBin>().Distinct().Count();
            }

            // Any other first item yields null, as does an empty selection above.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Counts distinct assign schemes only when the first selected item is one; otherwise null.
    /// </summary>
    public class SelectedItemsToAssignSchemeCountConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Check for null values
            if (!(value is ObservableCollection<object> ss))
            {
                return System.Windows.Data.Binding.DoNothing;
            }

            // Check for any items in collection
            if (!ss.Any())
            {
                return null;
            }

            // Condition for AssignScheme
            Object o = ss.FirstOrDefault();
            if (o is AssignScheme)
            {
                return ss.OfType<AssignScheme>().Distinct().Count();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Maps a single selected item to the name of the folder it belongs to, with an empty name
    /// shown as "NA".
    /// </summary>
    public class SelectedItemEnhancedToFolderNameConverter : System.Windows.Data.IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Site s)
            {
                return s.SiteFolder.Name == "" ? "NA" : s.SiteFolder.Name;
            }
            else if (value is Network n)
            {
                return n.NetworkFolder.Name == "" ? "NA" : n.NetworkFolder.Name;
            }
            else if (value is Route r)
            {
                // A route has no folder of its own here, so the name comes from its network's
                // folder.
                return r.Network.NetworkFolder.Name == "" ? "NA" : r.Network.NetworkFolder.Name;
            }
            else if (value is AssignVolumeBin v)
            {
                return v.VolumeBinFolder.Name == "" ? "NA" : v.VolumeBinFolder.Name;
            }
            else if (value is SiteVolumeBin sb)
            {
                return sb.VolumeBinFolder.Name == "" ? "NA" : sb.VolumeBinFolder.Name;
            }
            else if (value is AssignScheme sc)
            {
                return sc.SchemeFolder.Name == "" ? "NA" : sc.SchemeFolder.Name;
            }

            // Unrecognised types, including null, leave the target value unchanged.
            return System.Windows.Data.Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
