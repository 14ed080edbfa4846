/*
 * Builds a display label for one MC class from a WPF multi-binding: the first bound value is a
 * site, network, route, network-site, CCG or assign-scheme object or collection, and the second is
 * the class number. Convert tests the first value against each shape in a fixed order and handles
 * only the first match that is non-null and, for collections, non-empty. Each branch gathers the
 * sites behind that value and returns either the name those sites share for the class or a generic
 * name from application resources. A non-null parameter picks a compact label cut to fit two short
 * lines, and ConvertBack is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace AlroVex.SI.UI.Classes
{
  /// <summary>
  /// Keeps no per-call state, only the fixed trim set, so one instance can serve many bindings.
  /// </summary>
  public class MCClassAndSitesToNameConverter : IMultiValueConverter
  {
    /// <summary>
    /// Only trailing spaces are removed, and only for comparing names. Leading spaces or tabs still
    /// make two names differ, and a returned name keeps its trailing spaces.
    /// </summary>
    private char[] charsToTrim = { ' ' };

    /// <summary>
    /// values[0] is the source object and values[1] must be a boxed int. The parameter, when
    /// present, must be a boxed bool.
    /// </summary>
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
      // While any part of the multi-binding is unresolved, DependencyProperty.UnsetValue appears
      // among the values. Returning Binding.DoNothing then keeps the target's current value
      // instead of showing a partly computed label.
      if (values.Any(v => v == DependencyProperty.UnsetValue)) return Binding.DoNothing;

      var showMCAcronyms = false;
      // A null parameter means full names. A non-null parameter that is not a bool throws
      // InvalidCastException at this unboxing cast.
      if (parameter != null) showMCAcronyms = (bool)parameter;

      // Every shape is tried up front, and each cast gives null when values[0] is not that shape.
      // The if-chain below takes the first usable match, so the order of the branches decides
      // which one handles an object that fits more than one shape.
      var sites = values[0] as IEnumerable<Site>;
      var networks = values[0] as IEnumerable<Network>;
      var routes = values[0] as IEnumerable<Route>;
      var networkSites = values[0] as IEnumerable<NetworkSite>;
      var networkCCGs = values[0] as IEnumerable<NetworkCCG>;
      var assignSchemes = values[0] as IEnumerable<AssignScheme>;
      var network = values[0] as Network;
      var route = values[0] as Route;
      var assignScheme = values[0] as AssignScheme;
      // This is an unboxing cast, so it throws if values[1] is null or not an int.
      var mcClass = (int)values[1];

      // An empty site collection skips this branch and falls through the later checks, so it ends
      // at Binding.DoNothing unless another shape matches.
      if (sites != null && sites.Count() > 0)
      {
        // Classes numbered 6 or lower skip the site lookup and read their label straight from
        // resources. For example, class 4 uses the key "mc_name_4", or "mc_name_4_report" in
        // compact mode. TryFindResource gives null when the key is absent.
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Keeps only the sites whose IncludedMovementClassesWithAllMC holds an entry with this
        // class number, so sites without the class take no part in the agreement test. This branch
        // uses the sites as given, with no Distinct.
        var sitesHasMC = sites.Where(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass) != null).Cast<Site>();

        // The name counts as shared when each kept site's first matching entry has a
        // Name_ForDisplay equal, after trailing spaces are trimmed, to that of the first kept
        // site. The comparison is ordinal and case-sensitive: "Cargo " matches "Cargo", but
        // "cargo" does not. If no site has the class, the result is false and the resource
        // fallback is used. sitesHasMC is a lazy query, so it is re-run on each enumeration.
        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          // The first kept site's name is returned untrimmed, so in full mode any trailing spaces
          // it has are kept.
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          // Compact cut: a name of 6 characters or fewer is unchanged. A name of 7 to 9 characters
          // becomes its first 6, a line break, then the rest. A longer name becomes its first 6, a
          // line break, "..." and its last 3. For example, "ABCDEFGH" (8) gives "ABCDEF" then
          // "GH", and "ABCDEFGHIJK" (11) gives "ABCDEF" then "...IJK".
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          // The sites disagree, or none has the class, so the generic name for the class number is
          // used instead of any per-site name.
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          // The compact resource text gets the same six-character cut as a per-site name, so both
          // kinds of label take the same two-line space.
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }
      // A network collection is handled like a site collection once its sites are gathered.
      if (networks != null && networks.Count() > 0)
      {
        // The same resource shortcut applies to classes numbered 6 or lower.
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Collects the sites of every network's SortedNetworkSites. Distinct, using Site's
        // equality, counts a site listed under several networks only once.
        var sitesHasMC = networks.SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct()
        .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        // This is the same trimmed, case-sensitive agreement test as in the site branch.
        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          // This is the same 6, 9 and 3 character cut described in the site branch.
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }
      // A route collection reaches its sites through each route's RouteNwSites and their
      // NetworkSite.Site.
      if (routes != null && routes.Count() > 0)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Sites shared by several routes are merged by Distinct before the class filter.
        var sitesHasMC = routes.SelectMany(r => r.RouteNwSites).Select(r => r.NetworkSite.Site).Distinct()
          .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInRoute = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInRoute;
          // In compact mode, a shared route name is cut the same way, for example "ABCDEFGHI" (9)
          // becomes "ABCDEF" then "GHI".
          string result = nameInRoute.Length <= 6 ? nameInRoute : nameInRoute.Length > 9 ? nameInRoute.Substring(0, 6) + "\n..." + nameInRoute.Substring(nameInRoute.Length - 3) : nameInRoute.Substring(0, 6) + "\n" + nameInRoute.Substring(6, nameInRoute.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInRouteReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInRouteReport.Length <= 6 ? nameInRouteReport : nameInRouteReport.Length > 9 ? nameInRouteReport.Substring(0, 6) + "\n..." + nameInRouteReport.Substring(nameInRouteReport.Length - 3) : nameInRouteReport.Substring(0, 6) + "\n" + nameInRouteReport.Substring(6, nameInRouteReport.Length - 6);
          return result;
        }
      }
      // A network-site collection gives its sites directly.
      if (networkSites != null && networkSites.Count() > 0)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // There is no Distinct here. A site listed twice is checked twice, which cannot change the
        // result because the test only compares names for equality.
        var sitesHasMC = networkSites.Select(r => r.Site)
          .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }
      // A CCG collection gathers sites through each item's SortedNetworkSites, the same way as the
      // network collection branch.
      if (networkCCGs != null && networkCCGs.Count() > 0)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Distinct counts a site listed under several CCG items only once.
        var sitesHasMC = networkCCGs.SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct()
         .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }
      // A single network has no emptiness check. A network without sites leaves sitesHasMC empty,
      // so classes above 6 fall back to the resource name.
      if (network != null)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Sites come from this one network's SortedNetworkSites, with duplicates merged by
        // Distinct.
        var sitesHasMC = network.SortedNetworkSites.Select(n => n.Site).Distinct()
         .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }
      // A single route is handled like a route collection, using the route's
      // SortedRouteNwSites_Distinct.
      if (route != null)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Distinct is applied again to the Site values, so two network-site entries pointing at
        // one site count once.
        var sitesHasMC = route.SortedRouteNwSites_Distinct.Select(r => r.NetworkSite.Site).Distinct()
          .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInRoute = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInRoute;
          string result = nameInRoute.Length <= 6 ? nameInRoute : nameInRoute.Length > 9 ? nameInRoute.Substring(0, 6) + "\n..." + nameInRoute.Substring(nameInRoute.Length - 3) : nameInRoute.Substring(0, 6) + "\n" + nameInRoute.Substring(6, nameInRoute.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInRouteReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInRouteReport.Length <= 6 ? nameInRouteReport : nameInRouteReport.Length > 9 ? nameInRouteReport.Substring(0, 6) + "\n..." + nameInRouteReport.Substring(nameInRouteReport.Length - 3) : nameInRouteReport.Substring(0, 6) + "\n" + nameInRouteReport.Substring(6, nameInRouteReport.Length - 6);
          return result;
        }
      }
      // An assign-scheme collection is reduced to each scheme's Network, and then to that
      // network's sites.
      if (assignSchemes != null && assignSchemes.Count() > 0)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Schemes that share a network, or networks that share sites, give each site once after
        // Distinct.
        var sitesHasMC = assignSchemes.Select(n => n.Network).SelectMany(n => n.SortedNetworkSites).Select(n => n.Site).Distinct()
         .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }
      // A single assign scheme reads its sites from its one Network.
      if (assignScheme != null)
      {
        if (mcClass <= 6)
        {
          if (showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass));
          return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
        }

        // Like the single-network branch, a network without sites ends in the resource fallback
        // for classes above 6.
        var sitesHasMC = assignScheme.Network.SortedNetworkSites.Select(n => n.Site).Distinct()
         .Where(s => s.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == mcClass) != null);

        var allSitesHaveSameMC = !sitesHasMC.IsNullOrEmpty() && sitesHasMC.All(s => s.IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim).
        Equals(sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
        FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay.TrimEnd(charsToTrim)));

        if (allSitesHaveSameMC)
        {
          var nameInNetwork = sitesHasMC.ElementAt(0).IncludedMovementClassesWithAllMC.
          FirstOrDefault(m => m.MC_class == mcClass).Name_ForDisplay;
          if (!showMCAcronyms) return nameInNetwork;
          string result = nameInNetwork.Length <= 6 ? nameInNetwork : nameInNetwork.Length > 9 ? nameInNetwork.Substring(0, 6) + "\n..." + nameInNetwork.Substring(nameInNetwork.Length - 3) : nameInNetwork.Substring(0, 6) + "\n" + nameInNetwork.Substring(6, nameInNetwork.Length - 6);
          return result;
        }
        else
        {
          if (!showMCAcronyms) return Application.Current.TryFindResource(string.Format("mc_name_{0}", mcClass));
          string nameInNetworkReport = Application.Current.TryFindResource(string.Format("mc_name_{0}_report", mcClass)) as string;
          string result = nameInNetworkReport.Length <= 6 ? nameInNetworkReport : nameInNetworkReport.Length > 9 ? nameInNetworkReport.Substring(0, 6) + "\n..." + nameInNetworkReport.Substring(nameInNetworkReport.Length - 3) : nameInNetworkReport.Substring(0, 6) + "\n" + nameInNetworkReport.Substring(6, nameInNetworkReport.Length - 6);
          return result;
        }
      }

      // Reached when values[0] is null, is of another type, or is an empty collection.
      // Binding.DoNothing then leaves the target value unchanged.
      return Binding.DoNothing;
    }

    /// <summary>
    /// Only one-way conversion exists: turning a label back into its source values always throws
    /// NotSupportedException.
    /// </summary>
    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }
}
