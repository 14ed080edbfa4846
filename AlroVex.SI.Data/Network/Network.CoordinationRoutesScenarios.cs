using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network
    {
        /// <summary>
        /// Where the offset of a signalised site is measured from (the stored OffsetDefinition: the
        /// reports read 0 as the start of the phase).
        /// </summary>
        public enum enumOffsetDefinition
        {
            StartOfPhase = 0,
            StartOfGreen = 1,
        }

        /// <summary>
        /// The unit system of the network (the stored Units).
        /// </summary>
        public enum enumUnits
        {
            Metric = 0,
            Imperial = 1,
        }

        private NetworkCCG _CurrentNetworkCCG;

        #region Common control groups and coordination

        public NetworkCCG AddNetworkCCG()
        {
            NetworkCCG networkCCG = new NetworkCCG();
            networkCCG.SetDefaultValuesFromModel(Model);
            networkCCG.Position = NetworkCCGs.Count;
            IEnumerable<string> ids = NetworkCCGs.Select(c => c.NetworkCCGID);
            networkCCG.NetworkCCGID = Project.GetNewUniqueName("CCG", ids);
            networkCCG.Name = networkCCG.NetworkCCGID;
            AddNetworkCCG(networkCCG);
            return networkCCG;
        }

        public void AddNetworkCCG(NetworkCCG networkCCG)
        {
            networkCCG.Network = this;
            NotifySortedNetworkCCGsChanged();
        }

        /// <summary>
        /// Removes the common control group; its sites stay in the network, in no group, with
        /// their own sequences (NetworkCCG.DeleteNetworkSite).
        /// </summary>
        public void DeleteNetworkCCG(NetworkCCG networkCCG)
        {
            if (networkCCG == null)
                return;
            foreach (NetworkSite networkSite in networkCCG.NetworkSites.ToList())
                networkCCG.DeleteNetworkSite(networkSite);
            if (_CurrentNetworkCCG == networkCCG)
                _CurrentNetworkCCG = null;
            networkCCG.Network = null;
            int position = 0;
            foreach (NetworkCCG other in SortedNetworkCCGs)
                other.Position = position++;
            NotifySortedNetworkCCGsChanged();
        }

        public void MoveNetworkCCG(NetworkCCG networkCCG, bool down)
        {
            MoveInOrder(SortedNetworkCCGs.ToList(), networkCCG, !down, c => c.Position, (c, p) => c.Position = p);
            NotifySortedNetworkCCGsChanged();
        }

        // MoveInOrder moves toward the end for true. The move methods of routes, control groups,
        // offset priorities and demand scenarios take the flag their Move Up commands pass as true
        // (Move Down passes false), as the project's moves do, so they hand it on negated.
        internal static void MoveInOrder<T>(List<T> items, T item, bool down, Func<T, int> position, Action<T, int> setPosition)
        {
            int index = items.IndexOf(item);
            int other = down ? index + 1 : index - 1;
            if (index < 0 || other < 0 || other >= items.Count)
                return;
            items[index] = items[other];
            items[other] = item;
            for (int i = 0; i < items.Count; i++)
                setPosition(items[i], i);
        }

        public IEnumerable<NetworkCCG> SortedNetworkCCGs
        {
            get { return NetworkCCGs.OrderBy(c => c.Position).ToList(); }
        }

        /// <summary>
        /// The common control groups that hold at least one signalised site.
        /// </summary>
        public IEnumerable<NetworkCCG> SortedValidNetworkCCGs
        {
            get { return SortedNetworkCCGs.Where(c => c.NetworkSites.Any(ns => ns.IsSignalised)).ToList(); }
        }

        public bool HasValidCCGs
        {
            get { return SortedValidNetworkCCGs.Any(); }
        }

        public NetworkCCG CurrentNetworkCCG
        {
            get
            {
                if (_CurrentNetworkCCG == null || _CurrentNetworkCCG.Network != this)
                    _CurrentNetworkCCG = SortedValidNetworkCCGs.FirstOrDefault(c => c.IsSelected) ?? SortedValidNetworkCCGs.FirstOrDefault();
                return _CurrentNetworkCCG;
            }
            set
            {
                if (_CurrentNetworkCCG == value)
                    return;
                _CurrentNetworkCCG = value;
                foreach (NetworkCCG networkCCG in NetworkCCGs)
                    networkCCG.IsSelected = networkCCG == value;
                SendPropertyChanged(nameof(CurrentNetworkCCG));
            }
        }

        /// <summary>
        /// True when no signalised site runs coordinated, alone or in a group.
        /// </summary>
        public bool HasNoCoordinatedSiteorCCG
        {
            get { return !SortedSignalNetworkSites.Any(ns => ns.IsEffectiveCoordinated); }
        }

        public void InitiateCoordinatedOption()
        {
            bool changed = false;
            InitiateCoordinatedOption(ref changed);
        }

        /// <summary>
        /// Gives each site and group the coordination option its signals allow: 0 (not applicable)
        /// for an unsignalised site or a group without a signalised site, and coordinated (1) for a
        /// signalised one that had none.
        /// </summary>
        public void InitiateCoordinatedOption(ref bool changed)
        {
            foreach (NetworkSite networkSite in NetworkSites)
            {
                int option = networkSite.IsSignalised ? (networkSite.CoordinatedOption == 0 ? 1 : networkSite.CoordinatedOption) : 0;
                if (networkSite.CoordinatedOption != option)
                {
                    networkSite.CoordinatedOption = option;
                    changed = true;
                }
            }
            foreach (NetworkCCG networkCCG in NetworkCCGs)
            {
                bool signalised = networkCCG.NetworkSites.Any(ns => ns.IsSignalised);
                int option = signalised ? (networkCCG.CoordinatedOption == 0 ? 1 : networkCCG.CoordinatedOption) : 0;
                if (networkCCG.CoordinatedOption != option)
                {
                    networkCCG.CoordinatedOption = option;
                    changed = true;
                }
            }
        }

        public void CheckReferenceSiteOrCCG()
        {
            bool changed = false;
            CheckReferenceSiteOrCCG(ref changed);
        }

        /// <summary>
        /// Keeps exactly one reference for the signal offsets among the coordinated sites and
        /// groups: the first one marked, else the first coordinated one.
        /// </summary>
        public void CheckReferenceSiteOrCCG(ref bool changed)
        {
            List<object> candidates = ReferenceCandidates();
            object reference = candidates.FirstOrDefault(IsMarkedReference) ?? candidates.FirstOrDefault();
            foreach (NetworkCCG networkCCG in NetworkCCGs)
            {
                bool isReference = networkCCG == reference;
                if (networkCCG.IsReference != isReference)
                {
                    networkCCG.IsReference = isReference;
                    changed = true;
                }
            }
            foreach (NetworkSite networkSite in NetworkSites)
            {
                bool isReference = networkSite == reference;
                if (networkSite.IsReference != isReference)
                {
                    networkSite.IsReference = isReference;
                    changed = true;
                }
            }
        }

        /// <summary>
        /// The coordinated groups, then the coordinated sites in no group, that can be the reference.
        /// </summary>
        private List<object> ReferenceCandidates()
        {
            List<object> candidates = new List<object>();
            candidates.AddRange(SortedValidNetworkCCGs.Where(c => c.CoordinatedOption == (int)enumSignalCoordination.MSignal));
            candidates.AddRange(SortedSignalNetworkSites_NotInCCG.Where(ns => ns.CoordinatedOption == (int)enumSignalCoordination.MSignal));
            return candidates;
        }

        private static bool IsMarkedReference(object item)
        {
            NetworkCCG networkCCG = item as NetworkCCG;
            if (networkCCG != null)
                return networkCCG.IsReference;
            return ((NetworkSite)item).IsReference;
        }

        /// <summary>
        /// Moves the reference for the signal offsets from the group to the first other coordinated
        /// group or site, in CheckReferenceSiteOrCCG's order (to none when there is none).
        /// </summary>
        public void ChangeReferenceSiteOrCCG(NetworkCCG networkCCG)
        {
            MoveReferenceFrom(networkCCG);
        }

        /// <summary>
        /// Moves the reference for the signal offsets from the site to the first other coordinated
        /// group or site, in CheckReferenceSiteOrCCG's order (to none when there is none).
        /// </summary>
        public void ChangeReferenceSiteOrCCG(NetworkSite networkSite)
        {
            MoveReferenceFrom(networkSite);
        }

        private void MoveReferenceFrom(object item)
        {
            object reference = ReferenceCandidates().FirstOrDefault(c => c != item);
            foreach (NetworkCCG other in NetworkCCGs)
                other.IsReference = other == reference;
            foreach (NetworkSite other in NetworkSites)
                other.IsReference = other == reference;
        }

        /// <summary>
        /// Orders the offsets of the signalised sites: the reference first (offset 0), then the
        /// others by their offsets.
        /// </summary>
        public void UpdateNetworkSiteOffsetOrder()
        {
            NetworkSite reference = NetworkSites.FirstOrDefault(ns => ns.IsReference_active);
            if (reference != null)
                reference.Offset = 0;
            NotifyNetworkOutputSignalOffsetDataChanged();
        }

        #endregion

        #region Routes and signal offsets

        public void AddRoute(Route route)
        {
            route.Network = this;
            SendPropertyChanged(nameof(SortedRoutes));
            NotifySortedSignalOffsetRoutesChanged();
        }

        public IEnumerable<Route> SortedRoutes
        {
            get { return Routes.OrderBy(r => r.Position).ToList(); }
        }

        public bool HasRoute
        {
            get { return Routes.Any(); }
        }

        /// <summary>
        /// The routes used to calculate the signal offsets, by their priority.
        /// </summary>
        public IEnumerable<Route> SortedSignalOffsetRoutes
        {
            get { return Routes.OrderBy(r => r.SignalOffsetPriority).ThenBy(r => r.Position).ToList(); }
        }

        public IEnumerable<Route> SortedRoutesForOffsetsCalc
        {
            get { return SortedSignalOffsetRoutes.Where(r => r.IsIncludedInSignalOffsetCal).ToList(); }
        }

        public bool HasSignalOffsetRoutes
        {
            get { return Routes.Any(r => r.IsIncludedInSignalOffsetCal); }
        }

        public bool HasValidSignalOffsetRoutes
        {
            get { return SortedRoutesForOffsetsCalc.Any(r => r.GetSignalOffsetCalcCode() == 0); }
        }

        public void MoveRouteSignalOffsetPriority(Route route, bool down)
        {
            MoveInOrder(SortedSignalOffsetRoutes.ToList(), route, !down, r => r.SignalOffsetPriority, (r, p) => r.SignalOffsetPriority = p);
            NotifySortedSignalOffsetRoutesChanged();
        }

        /// <summary>
        /// Numbers the signal offset priorities of the routes again from 0, the included routes
        /// first; with byPosition, in the order of the routes instead of their old priorities.
        /// </summary>
        public void ResetRouteSignalOffsetPriority(bool byPosition)
        {
            IEnumerable<Route> ordered = byPosition ? SortedRoutes : SortedSignalOffsetRoutes;
            int priority = 0;
            foreach (Route route in ordered.OrderBy(r => r.IsIncludedInSignalOffsetCal ? 0 : 1).ToList())
                route.SignalOffsetPriority = priority++;
            NotifySortedSignalOffsetRoutesChanged();
        }

        /// <summary>
        /// True when the first route for the offsets passes through the reference site or group.
        /// </summary>
        public bool ValidateSignalOffsetPrimaryRouteRefSite()
        {
            Route primary = SortedRoutesForOffsetsCalc.FirstOrDefault();
            if (primary == null)
                return true;
            return primary.RouteNwSites.Any(rns => rns.NetworkSite != null && rns.NetworkSite.IsReference_active);
        }

        /// <summary>
        /// True when each route for the offsets, after the first, shares a site with a route of
        /// higher priority, so that its offsets start from sites already set.
        /// </summary>
        public bool ValidateSignalOffsetRoutePriorityOrder()
        {
            List<Route> routes = SortedRoutesForOffsetsCalc.ToList();
            HashSet<NetworkSite> covered = new HashSet<NetworkSite>();
            for (int i = 0; i < routes.Count; i++)
            {
                List<NetworkSite> sites = routes[i].RouteNwSites.Select(r => r.NetworkSite).Where(s => s != null).ToList();
                if (i > 0 && !sites.Any(covered.Contains))
                    return false;
                covered.UnionWith(sites);
            }
            return true;
        }

        /// <summary>
        /// Removes the routes (and their outputs).
        /// </summary>
        public void DeleteRoutes(IEnumerable<Route> routes, bool removeOutput, bool notify)
        {
            List<Route> deleted = routes.ToList();
            int oldPosition = SortedRoutes.ToList().FindIndex(deleted.Contains);
            foreach (Route route in deleted)
            {
                if (removeOutput)
                    route.RemoveOutput();
                foreach (RouteNwSite routeNwSite in route.RouteNwSites.ToList())
                    routeNwSite.Route = null;
                route.Network = null;
            }
            int position = 0;
            foreach (Route route in SortedRoutes)
                route.Position = position++;
            SendPropertyChanged(nameof(SortedRoutes));
            if (notify)
            {
                NotifySortedSignalOffsetRoutesChanged();
                NotifyHasSignalOffsetRoutesChanged();
                NotifyHasValidSignalOffsetRoutesChanged();
                Project?.RaiseProjectEvent(enumSIProjectEventType.RouteDelete, deleted.FirstOrDefault()?.Name, oldPosition, this);
            }
        }

        #endregion

        #region Scenarios

        /// <summary>
        /// The network's scenarios: the set a scenario joins when its Network is set.
        /// </summary>
        public HashSet<NetworkScenario> Scenarios
        {
            get { return NetworkScenarios; }
        }

        public void AddScenario(NetworkScenario scenario)
        {
            scenario.Network = this;
            NotifySortedNetworkScenariosChanged();
        }

        public IEnumerable<NetworkScenario> SortedNetworkScenarios
        {
            get { return Scenarios.OrderBy(s => s.Position).ToList(); }
        }

        /// <summary>
        /// The scenarios the user made (all but the first, which stands for the network's own
        /// input), as the network scenario window lists them and reorders them in place.
        /// </summary>
        public ObservableCollection<NetworkScenario> SortedCustomNetworkScenariosCollection
        {
            get { return new ObservableCollection<NetworkScenario>(SortedNetworkScenarios.Where(s => s.Position > 0)); }
        }

        public NetworkScenario SelectedNetworkScenario
        {
            get { return SortedNetworkScenarios.FirstOrDefault(s => s.Analyse) ?? SortedNetworkScenarios.FirstOrDefault(); }
        }

        /// <summary>
        /// The scenario of the network's own input (Calculated: each network site with its site's
        /// selected scenario), analysed until another is chosen.
        /// </summary>
        public void CreateDefaultScenario()
        {
            if (Scenarios.Any())
                return;
            NetworkScenario scenario = CreateNetworkScenario("Default", enumSIIDSuffixOptions.Number);
            scenario.VolumeType = enumSINetworkScenarioVolumeTypes.Calculated;
            scenario.Analyse = true;
        }

        /// <summary>
        /// A new scenario with a site scenario for each network site (the site's selected one).
        /// </summary>
        public NetworkScenario CreateNetworkScenario(string name, enumSIIDSuffixOptions idSuffixOption)
        {
            NetworkScenario scenario = new NetworkScenario();
            scenario.Position = Scenarios.Count;
            scenario.ID = Project.GetNewUniqueName(string.IsNullOrEmpty(name) ? "Scenario" : name, Scenarios.Select(s => s.ID));
            scenario.Name = string.IsNullOrEmpty(name) ? scenario.ID : name;
            foreach (NetworkSite networkSite in NetworkSites)
                scenario.AddNetworkSiteScenario(new NetworkSiteScenario { NetworkSite = networkSite, SiteScenario = networkSite.Site?.SelectedSiteScenario });
            AddScenario(scenario);
            return scenario;
        }

        public NetworkScenario CloneNetworkScenario(NetworkScenario source, enumSINamingSuffixOptions namingSuffixOption, enumSIIDSuffixOptions idSuffixOption, enumSINewItemPlacementOptions placementOption, enumSIIDSeparatorOptions separatorOption)
        {
            NetworkScenario scenario = new NetworkScenario();
            scenario.Position = Scenarios.Count;
            scenario.ID = Project.GetNewUniqueName(source.ID, Scenarios.Select(s => s.ID));
            scenario.Name = Project.GetNewUniqueName(source.Name, Scenarios.Select(s => s.Name));
            scenario.VolumeType = source.VolumeType;
            foreach (NetworkSiteScenario siteScenario in source.NetworkSiteScenarios)
                scenario.AddNetworkSiteScenario(new NetworkSiteScenario { NetworkSite = siteScenario.NetworkSite, SiteScenario = siteScenario.SiteScenario });
            AddScenario(scenario);
            return scenario;
        }

        public void DeleteNetworkScenarios(List<NetworkScenario> scenarios)
        {
            foreach (NetworkScenario scenario in scenarios)
            {
                foreach (NetworkSiteScenario siteScenario in scenario.NetworkSiteScenarios.ToList())
                    siteScenario.NetworkScenario = null;
                scenario.Network = null;
            }
            int position = 0;
            foreach (NetworkScenario scenario in SortedNetworkScenarios)
                scenario.Position = position++;
            NotifySortedNetworkScenariosChanged();
        }

        #endregion
    }
}
