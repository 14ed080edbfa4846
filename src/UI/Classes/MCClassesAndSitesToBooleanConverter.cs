/*
 * Decides, for a WPF multi-binding, whether every site involved in a selection gives each selected
 * MC class above 6 the same display name. The first bound value supplies the sites, either
 * directly or through networks, routes, network sites or CCG groupings. The second supplies the
 * class numbers to check, as report option rows, network or route class rows, or plain integers.
 * One branch is chosen by the runtime types of the two values. That branch collects the sites
 * holding each class and compares their display names, with trailing spaces trimmed, against the
 * first such site. A boxed true means all names agree, false means one differs, and
 * Binding.DoNothing leaves the target unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Holds no state that changes between calls, since the trim set is never modified, so one
    /// instance can serve many bindings.
    /// </summary>
    public class MCClassesAndSitesToBooleanConverter : IMultiValueConverter
    {
        /// <summary>
        /// Only trailing space characters are removed before comparing, so "Cars " and "Cars"
        /// match, while leading spaces or trailing tabs still make two names differ.
        /// </summary>
        private char[] charsToTrim = new char[] { ' ' };

        /// <summary>
        /// The branches test fixed pairs of runtime types in order, and the first pair whose casts
        /// succeed, with a non-empty collection where that is checked, returns the result; any
        /// other pair falls through to Binding.DoNothing at the end.
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            // A multi-binding passes DependencyProperty.UnsetValue while a source is not yet
            // available; returning Binding.DoNothing keeps the target's current value instead of
            // forcing a false result.
            if (values.Any(v => v == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // Each as-cast gives null on a type mismatch instead of throwing, so every cast is
            // tried and only those matching the runtime type of values[0] are non-null.
            IEnumerable<Site> sites = values[0] as IEnumerable<Site>;
            IEnumerable<Network> networks = values[0] as IEnumerable<Network>;
            IEnumerable<Route> routes = values[0] as IEnumerable<Route>;
            IEnumerable<NetworkSite> networkSites = values[0] as IEnumerable<NetworkSite>;
            IEnumerable<NetworkCCG> networkCCGs = values[0] as IEnumerable<NetworkCCG>;
            Network network = values[0] as Network;
            Route route = values[0] as Route;
            NetworkCCG networkCCG = values[0] as NetworkCCG;

            // The two report option types must arrive as ObservableCollection, while network and
            // route class rows and plain integers are accepted as any IEnumerable; a plain List of
            // report options matches none of these casts.
            ObservableCollection<Options_StandardReportMC> standardReportMCs = values[1] as ObservableCollection<Options_StandardReportMC>;
            ObservableCollection<Options_UserReportMC> userReportMCs = values[1] as ObservableCollection<Options_UserReportMC>;
            IEnumerable<Network_mc> networkMCs = values[1] as IEnumerable<Network_mc>;
            IEnumerable<Route_mc> routeMCs = values[1] as IEnumerable<Route_mc>;
            IEnumerable<int> mcs = values[1] as IEnumerable<int>;

            // Sites supplied directly; an empty site list fails this check and, since no later
            // branch can match a site list, ends in Binding.DoNothing rather than true.
            if (sites != null && sites.Count() > 0 && standardReportMCs != null)
            {
                foreach (Options_StandardReportMC standardReportMC in standardReportMCs)
                {
                    // Class numbers of 6 and below are skipped entirely, so they can never produce
                    // a false result.
                    if (standardReportMC.MC_class > 6)
                    {
                        // The reference is the first site that holds this class; when no site
                        // holds it, this stays null, but the comparison below is never reached
                        // because the same condition guards it.
                        Site site = sites.FirstOrDefault(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class) != null);

                        foreach (Site s in sites)
                        {
                            if (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class) != null)
                            {
                                string strMcSiteMCClass = s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim);

                                // Example: class 7 named "Bus  " on the reference site and "Bus"
                                // on another trims to equal strings and the loop goes on; "Coach"
                                // on a third site returns false at once, without checking any
                                // further classes.
                                if (!strMcSiteMCClass.Equals(site.IncludedMovementClassesWithAllMC.FirstOrDefault(mc => mc.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim)))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                // Reached only when every class above 6 had a single name across the sites holding
                // it; an empty option collection, or one with no class above 6, also gives true.
                return true;
            }
            else if (sites != null && sites.Count() > 0 && userReportMCs != null)
            {
                // Same comparison as the branch above, driven by the user-report option rows
                // instead of the standard-report ones.
                foreach (Options_UserReportMC userReportMC in userReportMCs)
                {
                    if (userReportMC.MC_class > 6)
                    {
                        Site site = sites.FirstOrDefault(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class) != null);

                        foreach (Site s in sites)
                        {
                            if (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class) != null)
                            {
                                string strMcSiteMCClass = s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim);

                                if (!strMcSiteMCClass.Equals(site.IncludedMovementClassesWithAllMC.FirstOrDefault(mc => mc.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim)))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                return true;
            }
            else if (networks != null && networks.Count() > 0 && userReportMCs != null)
            {
                // Networks: sites are gathered from each network's sorted network sites, so a
                // network without sites adds nothing to the comparison.
                foreach (Options_UserReportMC userReportMC in userReportMCs)
                {
                    if (userReportMC.MC_class > 6)
                    {
                        // Distinct drops repeated Site values from sites shared by several
                        // networks; the query is deferred and runs again each time it is
                        // enumerated below.
                        IEnumerable<Site> sitesHasMC = networks.SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct().
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class) != null));

                        // The reference is ElementAt(0) of the same filtered query, evaluated
                        // inside the lambda, so when no site holds the class All returns true on
                        // the empty sequence and ElementAt(0) is never called. Example: three
                        // sites holding class 8 as "Taxi", "Taxi " and "Taxi" all trim to "Taxi"
                        // and pass.
                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                // True here means every option row above 6 passed the name check across all sites
                // reachable from the networks.
                return true;
            }
            else if (networks != null && networks.Count() > 0 && standardReportMCs != null)
            {
                // Same comparison as the previous branch, keyed by standard-report option rows.
                foreach (Options_StandardReportMC standardReportMC in standardReportMCs)
                {
                    if (standardReportMC.MC_class > 6)
                    {
                        IEnumerable<Site> sitesHasMC = networks.SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct().
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (routes != null && routes.Count() > 0 && userReportMCs != null)
            {
                // Routes: sites are reached through each route's RouteNwSites and then their
                // NetworkSite, one step further than the network path.
                foreach (Options_UserReportMC userReportMC in userReportMCs)
                {
                    if (userReportMC.MC_class > 6)
                    {
                        // Distinct merges a site reached from several routes, or several times on
                        // one route, so it is compared only once.
                        IEnumerable<Site> sitesHasMC = routes.SelectMany(r => r.RouteNwSites).Select(r => r.NetworkSite.Site).Distinct().
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (routes != null && routes.Count() > 0 && standardReportMCs != null)
            {
                foreach (Options_StandardReportMC standardReportMC in standardReportMCs)
                {
                    if (standardReportMC.MC_class > 6)
                    {
                        // Same route-based site gathering as above, keyed by standard-report
                        // option rows.
                        IEnumerable<Site> sitesHasMC = routes.SelectMany(r => r.RouteNwSites).Select(r => r.NetworkSite.Site).Distinct().
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (networkSites != null && networkSites.Count() > 0 && userReportMCs != null)
            {
                foreach (Options_UserReportMC userReportMC in userReportMCs)
                {
                    if (userReportMC.MC_class > 6)
                    {
                        // Network sites map straight to their Site with no Distinct, so a repeated
                        // site is compared again; equal names stay equal, so the outcome is the
                        // same.
                        IEnumerable<Site> sitesHasMC = networkSites.Select(r => r.Site).
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (networkSites != null && networkSites.Count() > 0 && standardReportMCs != null)
            {
                foreach (Options_StandardReportMC standardReportMC in standardReportMCs)
                {
                    if (standardReportMC.MC_class > 6)
                    {
                        // Same direct network-site mapping as above, keyed by standard-report
                        // option rows.
                        IEnumerable<Site> sitesHasMC = networkSites.Select(r => r.Site).
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (networkCCGs != null && networkCCGs.Count() > 0 && userReportMCs != null)
            {
                foreach (Options_UserReportMC userReportMC in userReportMCs)
                {
                    if (userReportMC.MC_class > 6)
                    {
                        // CCG groupings use the same SortedNetworkSites path as networks, with
                        // Distinct across groupings.
                        IEnumerable<Site> sitesHasMC = networkCCGs.SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct().
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == userReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (networkCCGs != null && networkCCGs.Count() > 0 && standardReportMCs != null)
            {
                foreach (Options_StandardReportMC standardReportMC in standardReportMCs)
                {
                    if (standardReportMC.MC_class > 6)
                    {
                        // Same CCG-based site gathering as above, keyed by standard-report option
                        // rows.
                        IEnumerable<Site> sitesHasMC = networkCCGs.SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct().
                                                      Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == standardReportMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (network != null && networkMCs != null)
            {
                // A single network paired with network class rows; unlike the collection branches
                // there is no emptiness check, so a network with no sites gives true.
                foreach (Network_mc networkMC in networkMCs)
                {
                    if (networkMC.MC_class > 6)
                    {
                        IEnumerable<Site> sitesHasMC = network.SortedNetworkSites.Select(n => n.Site).Distinct().
                                                             Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == networkMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == networkMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == networkMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (route != null && routeMCs != null)
            {
                // A single route paired with route class rows; Distinct on the resulting sites
                // also merges different route entries that reach the same Site.
                foreach (Route_mc routeMC in routeMCs)
                {
                    if (routeMC.MC_class > 6)
                    {
                        IEnumerable<Site> sitesHasMC = route.SortedRouteNwSites_Distinct.Select(n => n.NetworkSite.Site).Distinct().
                                                             Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == routeMC.MC_class) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == routeMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == routeMC.MC_class).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            else if (networkCCG != null && mcs != null)
            {
                // Plain integer class numbers are used directly, so the threshold of 6 applies to
                // the integer itself.
                foreach (int mc in mcs)
                {
                    if (mc > 6)
                    {
                        // NetworkSites is used unsorted; order only decides which site is the
                        // reference, and since string equality is transitive, all names agree
                        // under any choice of reference.
                        IEnumerable<Site> sitesHasMC = networkCCG.NetworkSites.Select(r => r.Site).
                                                                Where(s => (s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mc) != null));

                        if (!sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mc).Name_ForDisplay.TrimEnd(charsToTrim).
                                                 Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mc).Name_ForDisplay.TrimEnd(charsToTrim))))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }

            // Reached when no type pair matches, for example a non-empty site list paired with
            // network class rows, or an empty collection in values[0].
            return Binding.DoNothing;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // The result is a derived check with no inverse, so the binding must be one-way; any
            // attempt to write back throws NotSupportedException.
            throw new NotSupportedException();
        }
    }
}
