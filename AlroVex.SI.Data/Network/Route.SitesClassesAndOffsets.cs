using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A route through a network: the network sites it passes, in order, each with the leg the
    /// route enters by (Origin) and the leg it leaves by (Destination).
    /// </summary>
    public partial class Route
    {
        public event EventHandler RouteOutputChanged;
        public event EventHandler SiteListChanged;
        public event EventHandler ChangesSubmitted;
        public event EventHandler ChangesRejected;

        public bool IsModified { get; set; }

        public bool IsSelected { get; set; }

        public int ID
        {
            get { return Route_id; }
        }

        #region Sites of the route

        public void AddRouteNwSite(RouteNwSite routeNwSite)
        {
            routeNwSite.Route = this;
            NotifySiteListChanged();
        }

        public void RemoveRouteNwSites(List<RouteNwSite> routeNwSites)
        {
            foreach (RouteNwSite routeNwSite in routeNwSites)
                routeNwSite.Route = null;
            int position = 0;
            foreach (RouteNwSite routeNwSite in SortedRouteNwSites)
                routeNwSite.Position = position++;
            NotifySiteListChanged();
        }

        /// <summary>
        /// The sites of the route in the order the route passes them.
        /// </summary>
        public IEnumerable<RouteNwSite> SortedRouteNwSites
        {
            get { return RouteNwSites.OrderBy(r => r.Position).ToList(); }
        }

        /// <summary>
        /// The route's sites in order, each once (a route that comes back to a site counts it at
        /// its first pass).
        /// </summary>
        public IEnumerable<RouteNwSite> SortedRouteNwSites_Distinct
        {
            get
            {
                HashSet<NetworkSite> seen = new HashSet<NetworkSite>();
                return SortedRouteNwSites.Where(r => r.NetworkSite != null && seen.Add(r.NetworkSite)).ToList();
            }
        }

        public IEnumerable<NetworkSite> SortedNwSites_Distinct
        {
            get { return SortedRouteNwSites_Distinct.Select(r => r.NetworkSite).ToList(); }
        }

        public IEnumerable<NetworkSite> SortedSignalNetworkSites_NotInCCG
        {
            get { return SortedNwSites_Distinct.Where(ns => ns.IsSignalised && ns.NetworkCCG == null).ToList(); }
        }

        /// <summary>
        /// True when the route passes the site at the given rank entering by the origin leg and
        /// leaving by the destination leg.
        /// </summary>
        public bool GetIsPartOfAnyRouteForLegODRoute(enumSILegOrientations origin, enumSILegOrientations destination, int rank, Site site)
        {
            return RouteNwSites.Any(r => r.Rank == rank && r.site == site && r.Origin == origin && r.Destination == destination);
        }

        /// <summary>
        /// True when the remainder of the route, from the given rank on, passes the site entering
        /// by the origin leg and leaving by the destination leg.
        /// </summary>
        public bool GetIsPartOfAnyRouteForLegODRemainderRoute(enumSILegOrientations origin, enumSILegOrientations destination, int rank, Site site)
        {
            return RouteNwSites.Any(r => r.Rank >= rank && r.site == site && r.Origin == origin && r.Destination == destination);
        }

        /// <summary>
        /// The common control groups the route passes, in the order it meets them.
        /// </summary>
        public IEnumerable<NetworkCCG> SortedCCG_Distinct
        {
            get { return SortedNwSites_Distinct.Where(ns => ns.NetworkCCG != null).Select(ns => ns.NetworkCCG).Distinct().ToList(); }
        }

        /// <summary>
        /// True when each site of the route is left by a leg joined to the leg by which the
        /// route enters the next site.
        /// </summary>
        internal bool IsContinuous
        {
            get
            {
                List<RouteNwSite> sites = SortedRouteNwSites.ToList();
                for (int i = 0; i + 1 < sites.Count; i++)
                {
                    NetworkLeg exit = sites[i].Exit;
                    NetworkLeg nextApproach = sites[i + 1].Approach;
                    if (exit == null || nextApproach == null || !exit.ConnectedLegs.Contains(nextApproach))
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// True when the route can carry assigned trips: it has sites, runs on joined legs from
        /// one site to the next and passes each movement it uses.
        /// </summary>
        public bool IsValidAssignRoute
        {
            get { return RouteNwSites.Any() && IsContinuous && SortedRouteNwSites.All(r => r.Approach != null && r.Exit != null); }
        }

        /// <summary>
        /// True when the route enters or leaves the network by a leg joined to no other site.
        /// </summary>
        public bool HasExternalApproaches()
        {
            RouteNwSite first = SortedRouteNwSites.FirstOrDefault();
            RouteNwSite last = SortedRouteNwSites.LastOrDefault();
            return (first?.Approach != null && !first.Approach.ConnectedLegs.Any())
                || (last?.Exit != null && !last.Exit.ConnectedLegs.Any());
        }

        /// <summary>
        /// The scheme zone joined to the leg by which the route enters the network.
        /// </summary>
        public AssignSchemeZone OriginSchemeZone
        {
            get
            {
                NetworkLeg leg = SortedRouteNwSites.FirstOrDefault()?.Approach;
                return Network?.AssignScheme?.SchemeZones.FirstOrDefault(z => leg != null && z.ZoneConnections.Any(c => c.NetworkLeg == leg));
            }
        }

        /// <summary>
        /// The scheme zone joined to the leg by which the route leaves the network.
        /// </summary>
        public AssignSchemeZone DestinationSchemeZone
        {
            get
            {
                NetworkLeg leg = SortedRouteNwSites.LastOrDefault()?.Exit;
                return Network?.AssignScheme?.SchemeZones.FirstOrDefault(z => leg != null && z.ZoneConnections.Any(c => c.NetworkLeg == leg));
            }
        }

        /// <summary>
        /// A route back along this one: the same sites in reverse order, each entered by the leg
        /// this route leaves by. It is added to the network.
        /// </summary>
        public Route CloneReverse()
        {
            Route reverse = new Route(RecordCopier.CloneRoute(Entity, s => s));
            reverse.Name = Project.GetNewUniqueName(Name + " (reverse)", Network.Routes.Select(r => r.Name));
            reverse.RouteID = Project.GetNewUniqueName(RouteID + "R", Network.Routes.Select(r => r.RouteID));
            reverse.Position = Network.Routes.Count;
            Network.AddRoute(reverse);
            reverse.ReverseSites();
            return reverse;
        }

        /// <summary>
        /// Turns the route back along itself: its sites in reverse order, each entered by the leg
        /// it was left by.
        /// </summary>
        internal void ReverseSites()
        {
            int count = RouteNwSites.Count;
            foreach (RouteNwSite routeNwSite in RouteNwSites)
            {
                int origin = routeNwSite.Entity.Origin;
                routeNwSite.Entity.Origin = routeNwSite.Entity.Destination;
                routeNwSite.Entity.Destination = origin;
                routeNwSite.Position = count - 1 - routeNwSite.Position;
            }
        }

        public void NotifySiteListChanged()
        {
            SendPropertyChanged(nameof(SortedRouteNwSites));
            SiteListChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Movement classes

        /// <summary>
        /// The movement classes included at any site of the route.
        /// </summary>
        public IEnumerable<int> IncludedMCClasses
        {
            get { return ClassesAtSites(SortedNwSites_Distinct, false); }
        }

        public IEnumerable<int> IncludedMCClassesWithAllMC
        {
            get { return ClassesAtSites(SortedNwSites_Distinct, true); }
        }

        private static IEnumerable<int> ClassesAtSites(IEnumerable<NetworkSite> sites, bool withAllMC)
        {
            return sites.Where(ns => ns.Site != null)
                .SelectMany(ns => (withAllMC ? ns.Site.IncludedMovementClassesWithAllMC : ns.Site.IncludedMovementClasses).Select(m => m.MC_class))
                .Distinct().OrderBy(c => c).ToList();
        }

        public IEnumerable<int> IncludedMCClasses_Signalised
        {
            get { return ClassesAtSites(SortedNwSites_Distinct.Where(ns => ns.IsSignalised), false); }
        }

        public IEnumerable<int> IncludedMCClasses_Unsignalised
        {
            get { return ClassesAtSites(SortedNwSites_Distinct.Where(ns => !ns.IsSignalised), false); }
        }

        public IEnumerable<int> IncludedMCClasses_OutputOptionApproach
        {
            get { return AlroVex.SI.Data.Network.MultiRoutesClasses(RouteDisplayOption, RouteDisplayMCClass, IncludedMCClasses); }
        }

        public IEnumerable<int> IncludedMCClasses_OutputOptionSite
        {
            get { return AlroVex.SI.Data.Network.MultiRoutesClasses(RouteSummaryOption, RouteSummaryMCClass, IncludedMCClasses); }
        }

        public IEnumerable<int> IncludedMCClassesWithAllMC_OutputOptionApproach
        {
            get { return AlroVex.SI.Data.Network.MultiRoutesClasses(RouteDisplayOption, RouteDisplayMCClass, IncludedMCClassesWithAllMC); }
        }

        public IEnumerable<int> IncludedMCClassesWithAllMC_OutputOptionSite
        {
            get { return AlroVex.SI.Data.Network.MultiRoutesClasses(RouteSummaryOption, RouteSummaryMCClass, IncludedMCClassesWithAllMC); }
        }

        public IEnumerable<int> IncludedMCClasses_OutputOptionApproach_Signalised
        {
            get { return IncludedMCClasses_OutputOptionApproach.Intersect(IncludedMCClasses_Signalised).ToList(); }
        }

        public IEnumerable<int> IncludedMCClasses_OutputOptionApproach_Unsignalised
        {
            get { return IncludedMCClasses_OutputOptionApproach.Intersect(IncludedMCClasses_Unsignalised).ToList(); }
        }

        public IEnumerable<int> IncludedMCClasses_OutputOptionSite_Signalised
        {
            get { return IncludedMCClasses_OutputOptionSite.Intersect(IncludedMCClasses_Signalised).ToList(); }
        }

        public IEnumerable<int> IncludedMCClasses_OutputOptionSite_Unsignalised
        {
            get { return IncludedMCClasses_OutputOptionSite.Intersect(IncludedMCClasses_Unsignalised).ToList(); }
        }

        /// <summary>
        /// The classes whose movement along the route exists at every site of the route.
        /// </summary>
        public IEnumerable<int> MCClasses_ExistInAllPath
        {
            get { return IncludedMCClasses.Where(c => SortedRouteNwSites.All(r => r.MovementClassExists(c, false))).ToList(); }
        }

        /// <summary>
        /// The classes whose movement along the route exists, with a volume, at every site of
        /// the route.
        /// </summary>
        public IEnumerable<int> MCClasses_ExistWithVolumeInAllPath
        {
            get { return IncludedMCClasses.Where(c => SortedRouteNwSites.All(r => r.MovementClassExists(c, true))).ToList(); }
        }

        public IEnumerable<int> MCClassesWithAllMC_ExistInAllPath
        {
            get { return IncludedMCClassesWithAllMC.Except(IncludedMCClasses).Concat(MCClasses_ExistInAllPath).OrderBy(c => c).ToList(); }
        }

        /// <summary>
        /// The route settings of the route's classes (those missing are made from the model).
        /// </summary>
        public IEnumerable<Route_mc> CurrentVersionRouteMCs
        {
            get
            {
                foreach (int mcClass in IncludedMCClassesWithAllMC.Where(c => !Route_mcs.Any(m => m.MC_class == c)))
                {
                    Route_mc routeMC = new Route_mc { MC_class = mcClass };
                    routeMC.Route = this;
                }
                return Route_mcs.OrderBy(m => m.MC_class).ToList();
            }
        }

        public IEnumerable<Route_mc> IncludedRouteMCs
        {
            get { return CurrentVersionRouteMCs.Where(m => IncludedMCClasses.Contains(m.MC_class)).ToList(); }
        }

        public IEnumerable<Route_mc> IncludedRouteMCs_OutputOptionApproach
        {
            get { return CurrentVersionRouteMCs.Where(m => IncludedMCClassesWithAllMC_OutputOptionApproach.Contains(m.MC_class)).ToList(); }
        }

        public IEnumerable<Route_mc> IncludedRouteMCs_OutputOptionSite
        {
            get { return CurrentVersionRouteMCs.Where(m => IncludedMCClassesWithAllMC_OutputOptionSite.Contains(m.MC_class)).ToList(); }
        }

        public IEnumerable<Route_mc> IncludedRouteMCs_ExistInAllPath
        {
            get { return CurrentVersionRouteMCs.Where(m => MCClasses_ExistInAllPath.Contains(m.MC_class)).ToList(); }
        }

        #endregion

        #region Signal offsets

        /// <summary>
        /// The result of the last check of the route for the offset calculation.
        /// </summary>
        public enumSIRouteSignalOffsetCalcCode SignalOffsetCalcCode { get; private set; }

        /// <summary>
        /// Whether the route can set signal offsets: default when it can, else the reason why
        /// not (too few signalised sites, none coordinated, all in one group, broken route, or an
        /// unsignalised site at either end).
        /// </summary>
        public enumSIRouteSignalOffsetCalcCode GetSignalOffsetCalcCode()
        {
            List<NetworkSite> sites = SortedNwSites_Distinct.ToList();
            List<NetworkSite> signalSites = sites.Where(ns => ns.IsSignalised).ToList();
            if (signalSites.Count < 2)
                return enumSIRouteSignalOffsetCalcCode.NA;
            if (!signalSites.Any(ns => ns.IsEffectiveCoordinated))
                return enumSIRouteSignalOffsetCalcCode.Uncoord;
            if (signalSites.All(ns => ns.NetworkCCG != null && ns.NetworkCCG == signalSites[0].NetworkCCG))
                return enumSIRouteSignalOffsetCalcCode.AllInCCG;
            if (!IsContinuous)
                return enumSIRouteSignalOffsetCalcCode.Interrupted;
            if (!sites.First().IsSignalised || !sites.Last().IsSignalised)
                return enumSIRouteSignalOffsetCalcCode.InvalidFirstLast;
            return default(enumSIRouteSignalOffsetCalcCode);
        }

        public static string SignalOffsetCalcCodeToString(enumSIRouteSignalOffsetCalcCode code)
        {
            return SIResourceManager.GetStringResource("enumSIRouteSignalOffsetCalcCode_" + code);
        }

        /// <summary>
        /// Checks the route for the offset calculation; a route that cannot set offsets leaves it.
        /// </summary>
        public void CheckIsValidForSignalOffsetCalc()
        {
            SignalOffsetCalcCode = GetSignalOffsetCalcCode();
            if (SignalOffsetCalcCode != default(enumSIRouteSignalOffsetCalcCode))
                IsIncludedInSignalOffsetCal = false;
        }

        /// <summary>
        /// Keeps the class for the offset calculation among the route's classes (else the first).
        /// </summary>
        public void CheckSignalOffsetCalMCClass(ref bool changed)
        {
            List<int> classes = IncludedMCClasses.ToList();
            if (classes.Any() && !classes.Contains(SignalOffsetCalMCClass))
            {
                SignalOffsetCalMCClass = classes.First();
                changed = true;
            }
        }

        /// <summary>
        /// Marks each site of the route coordinated (1) when its signals run coordinated, else 0.
        /// </summary>
        public void CalculateCoordinatedMovOutputData()
        {
            foreach (RouteNwSite routeNwSite in RouteNwSites)
                routeNwSite.CoordinatedOption = routeNwSite.NetworkSite != null && routeNwSite.NetworkSite.IsEffectiveCoordinated ? 1 : 0;
        }

        #endregion

        #region Outputs

        /// <summary>
        /// The output of the route's own last processing (not of a scheme).
        /// </summary>
        public NetworkOutput RouteOutput
        {
            get { return Network?.NetworkOutputs.FirstOrDefault(o => o.Entity.DBRoute == Entity && o.AssignScheme == null); }
        }

        public bool HasRouteOutput
        {
            get { return RouteOutput != null; }
        }

        /// <summary>
        /// The totals of a trip along the route's path, from its last processing (0 when it has
        /// none): the average distance, travel time and stops per vehicle.
        /// </summary>
        public float PathDistance
        {
            get { return (float)Math.Round(RouteOutput?.OutputRouteMovementBasedVehicle?.TravelDistanceAverage ?? 0f, 1); }
        }

        public float PathTravelTime
        {
            get { return (float)Math.Round(RouteOutput?.OutputRouteMovementBasedVehicle?.TravelTimeAverage ?? 0f, 1); }
        }

        public float PathStops
        {
            get { return (float)Math.Round(RouteOutput?.OutputRouteMovementBasedVehicle?.RouteStopRate ?? 0f, 2); }
        }

        public void RemoveOutput()
        {
            NetworkOutput output = RouteOutput;
            if (output != null)
                Network.RemoveNetworkOutput(output);
            foreach (AlroVex.SI.Entities.ProjectDB.SIDiagnostic diagnostic in Entity.SIDiagnostics.ToList())
                Entity.SIDiagnostics.Remove(diagnostic);
        }

        public void NotifyRouteOutputChanged()
        {
            SendPropertyChanged(nameof(RouteOutput));
            SendPropertyChanged(nameof(HasRouteOutput));
            RouteOutputChanged?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Identity and notifications

        public bool IsIDUnique
        {
            get { return Network == null || !Network.Routes.Any(r => r != this && string.Equals(r.RouteID, RouteID, StringComparison.OrdinalIgnoreCase)); }
        }

        public void ValidateRouteid()
        {
            if (!IsIDUnique || string.IsNullOrWhiteSpace(RouteID))
                RouteID = Project.GetNewUniqueName(string.IsNullOrWhiteSpace(RouteID) ? "R" : RouteID, Network.Routes.Where(r => r != this).Select(r => r.RouteID));
        }

        public string stringOrganisationName
        {
            get { return string.IsNullOrEmpty(Modified_by_company) ? Created_by_company : Modified_by_company; }
        }

        public void InitialiseCreatedModifiedInfo()
        {
            string now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
            string version = typeof(Route).Assembly.GetName().Version.ToString();
            Created_date_string = now;
            Created_version = version;
            Modified_date_string = now;
            Modified_version = version;
        }

        /// <summary>
        /// Takes the route settings of the model.
        /// </summary>
        public void SetDefaultValuesFromModel(Model model)
        {
            var modelRoute = model?.ModelRoute;
            if (modelRoute == null)
                return;
            ObjectReflector.CopySIDataClassToClass(modelRoute, this, false, new string[] { "Route_id", "Network_id", "RouteFolder_id", "Name", "RouteID", "Title", "Position" });
        }

        public void NotifyChangesSubmitted()
        {
            ChangesSubmitted?.Invoke(this, EventArgs.Empty);
        }

        public void NotifyChangesRejected()
        {
            ChangesRejected?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        /// <summary>
        /// The network sites the route passes through, in route order, each once.
        /// </summary>
        public IEnumerable<NetworkSite> SortedSites
        {
            get { return SortedNwSites_Distinct.Where(ns => ns != null).Distinct().ToList(); }
        }

        /// <summary>
        /// True when the route can be a fixed path of an assignment: a valid assignment route
        /// from a zone to a zone.
        /// </summary>
        public bool IsPossbleFixedRoute
        {
            get { return IsValidAssignRoute && OriginSchemeZone != null && DestinationSchemeZone != null; }
        }
    }
}
