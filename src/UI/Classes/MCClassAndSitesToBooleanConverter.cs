/*
 * A WPF multi-value converter that reports whether the sites reachable from values[0] agree on one
 * display name for the movement class number in values[1]. The sites may come from a list of
 * sites, networks, routes, network sites or CCGs, or from a single Network or Route, and each
 * shape takes its own branch. Sites that lack the class are ignored, and class numbers of 6 or
 * less return true at once. Unset inputs and unmatched shapes yield Binding.DoNothing, and
 * ConvertBack throws.
 */
using AlroVex.SI.Data;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Converter used to define wether a collection of sites has Movement Class
    /// </summary>
    public class MCClassAndSitesToBooleanConverter : IMultiValueConverter
    {
        /// <summary>
        /// The convert function is used to convert any number of parameters to
        /// other values
        /// </summary>
        /// <param name="values">List of values passed</param>
        /// <param name="targetType">Type of resulting parameter</param>
        /// <param name="parameter">User parameter passed than can be used by
        /// converter function</param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // In some cases values arrive with value of DependencyProperty.UnsetValue
            // We just don't want to handle anything there to avoid
            // exceptions and we will just return Binding.DoNothing
            if (values.Any(v => v == DependencyProperty.UnsetValue)) return Binding.DoNothing;

            char[] charsToTrim = { ' ' };
            IEnumerable<Site> sitesWithMC;
            // values[1] must be a boxed int, because a cast from any other type throws here.
            int mcClass = (int)values[1];

            // HasMC and MCName both capture mcClass and compare it with MC_class on each site's
            // IncludedMovementClassesWithAllMC.
            bool HasMC(Site s) =>
                s.IncludedMovementClassesWithAllMC.FirstOrDefault(
                    m => m.MC_class == mcClass) != null;

            // This returns null when the site lacks the class, so every caller first filters with
            // HasMC. Trailing spaces are trimmed, so "Heavy " and "Heavy" count as equal.
            string MCName(Site s) =>
                s.IncludedMovementClassesWithAllMC.FirstOrDefault(
                    m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim);

            // An empty collection skips this branch and can fall through to Binding.DoNothing at
            // the end.
            if (values[0] is IEnumerable<Site> Sites && Sites.Count() > 0)
            {
                if (mcClass <= 6) return true;

                // This is the reference site. If no site has the class, the loop skips every site
                // and returns true, so the null reference is never read.
                Site dummySite = Sites.FirstOrDefault(s => HasMC(s));

                foreach (Site site in Sites)
                {
                    if (!HasMC(site)) continue;
                    // Example: with mcClass 8, sites named "Heavy" and "Light" for class 8 give
                    // false.
                    if (!MCName(site).Equals(MCName(dummySite))) return false;
                }
                return true;
            }

            if (values[0] is IEnumerable<Network> NetworkList && NetworkList.Count() > 0)
            {
                if (mcClass <= 6) return true;

                // Distinct drops sites shared by several networks, using Site's default equality.
                sitesWithMC = (from n in NetworkList
                               from s in n.SortedNetworkSites
                               select s.Site)
                              .Distinct()
                              .Where(s => HasMC(s));
                // sitesWithMC is a deferred query, so ElementAt(0) runs it again on each call.
                // When it is empty, All returns true without calling it.
                return sitesWithMC.All(
                    s => MCName(s).Equals(MCName(sitesWithMC.ElementAt(0))));
            }

            if (values[0] is IEnumerable<Route> RouteList && RouteList.Count() > 0)
            {
                if (mcClass <= 6) return true;

                sitesWithMC = (from r in RouteList
                               from s in r.RouteNwSites
                               select s.NetworkSite.Site)
                              .Distinct()
                              .Where(s => HasMC(s));
                return sitesWithMC.All(
                    s => MCName(s).Equals(MCName(sitesWithMC.ElementAt(0))));
            }

            if (values[0] is IEnumerable<NetworkSite> NetworkSiteList && NetworkSiteList.Count() > 0)
            {
                if (mcClass <= 6) return true;

                // No Distinct is applied here, so a repeated site is simply compared again, which
                // leaves the result unchanged.
                sitesWithMC = from n in NetworkSiteList
                              select n.Site;
                sitesWithMC = from s in sitesWithMC
                              where HasMC(s)
                              select s;
                return sitesWithMC.All(
                    s => MCName(s).Equals(MCName(sitesWithMC.ElementAt(0))));
            }

            if (values[0] is IEnumerable<NetworkCCG> CCGList && CCGList.Count() > 0)
            {
                if (mcClass <= 6) return true;

                sitesWithMC = (from n in CCGList
                               from s in n.SortedNetworkSites
                               select s.Site)
                              .Distinct()
                              .Where(s => HasMC(s));
                return sitesWithMC.All(
                    s => MCName(s).Equals(MCName(sitesWithMC.ElementAt(0))));
            }

            // A single Network has no emptiness check, so a network without matching sites returns
            // true.
            if (values[0] is Network network)
            {
                if (mcClass <= 6) return true;

                sitesWithMC = (from n in network.SortedNetworkSites
                               select n.Site)
                              .Distinct()
                              .Where(s => HasMC(s));
                return sitesWithMC.All(
                    s => MCName(s).Equals(MCName(sitesWithMC.ElementAt(0))));
            }

            if (values[0] is Route route)
            {
                if (mcClass <= 6) return true;

                // The route's sites are reached through each NetworkSite.
                sitesWithMC = (from s in route.SortedRouteNwSites_Distinct
                               select s.NetworkSite.Site)
                              .Distinct()
                              .Where(s => HasMC(s));
                return sitesWithMC.All(
                    s => MCName(s).Equals(MCName(sitesWithMC.ElementAt(0))));
            }

            // This is reached by empty collections, by single objects of other types and by any
            // other value type.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Required for interface implementation, but not used
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter; a two-way binding would throw here on
            // write-back.
            throw new System.NotSupportedException();
        }
    }
}
