using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The outputs of one processing of a network (or of a route, or of a network by its routes,
    /// alone or under an assignment scheme): the network-wide results; the results of the sites
    /// are in the network's outputsets.
    /// </summary>
    public partial class NetworkOutput
    {
        private Route _DBRoute;

        public Network Network
        {
            get { return DBNetwork; }
        }

        /// <summary>
        /// The route whose processing made the output (none for a network output).
        /// </summary>
        public Route DBRoute
        {
            get
            {
                if (_DBRoute == null && Entity.DBRoute != null)
                    _DBRoute = DBNetwork?.Routes.FirstOrDefault(r => r.Entity == Entity.DBRoute);
                return _DBRoute;
            }
            set
            {
                _DBRoute = value;
                Entity.DBRoute = value?.Entity;
            }
        }

        public Route Route
        {
            get { return DBRoute; }
        }

        public AssignScheme AssignScheme
        {
            get
            {
                if (Entity.AssignScheme == null || DBNetwork == null)
                    return null;
                return DBNetwork.AssignSchemeFolders.SelectMany(f => f.AssignSchemes).FirstOrDefault(s => s.Entity == Entity.AssignScheme);
            }
        }

        #region Single outputs

        public Output_network_vehicle OutputNetworkVehicle
        {
            get { return Output_network_vehicles.FirstOrDefault(); }
        }

        public Output_network_person OutputNetworkPerson
        {
            get { return Output_network_persons.FirstOrDefault(); }
        }

        public Output_network_pedestrian OutputNetworkPedestrian
        {
            get { return Output_network_pedestrians.FirstOrDefault(); }
        }

        public Output_route_movement_based_vehicle OutputRouteMovementBasedVehicle
        {
            get { return Output_route_movement_based_vehicles.FirstOrDefault(); }
        }

        public Output_route_movement_based_person OutputRouteMovementBasedPerson
        {
            get { return Output_route_movement_based_persons.FirstOrDefault(); }
        }

        public bool HasNetworkGraphOutput
        {
            get { return Output_network_graph_tuples.Any(); }
        }

        /// <summary>
        /// True when the network iterations stopped before reaching the network's limit.
        /// </summary>
        public bool IsConverged
        {
            get { return DBNetwork == null || IterationsCount < Math.Max(1, DBNetwork.MaxIterations); }
        }

        #endregion

        #region Version

        internal static string ShortVersion(string version)
        {
            if (string.IsNullOrEmpty(version))
                return string.Empty;
            string[] parts = version.Split('.');
            return parts.Length <= 2 ? version : parts[0] + "." + parts[1];
        }

        internal static string Timestamp(string generatedTime)
        {
            DateTime time;
            if (DateTime.TryParse(generatedTime, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out time))
                return time.ToLocalTime().ToString("g", CultureInfo.CurrentCulture);
            return generatedTime ?? string.Empty;
        }

        public string GetShortGeneratedByVersion()
        {
            return ShortVersion(GeneratedByVersion);
        }

        public string ProcessingTimestampString
        {
            get { return Timestamp(GeneratedTime_string); }
        }

        #endregion

        #region Network totals

        /// <summary>
        /// The site outputs that belong with this output: those of the same network, scheme and
        /// (for a route output) of the route's sites.
        /// </summary>
        private IEnumerable<Outputset> SiteOutputsets
        {
            get
            {
                if (DBNetwork == null)
                    return Enumerable.Empty<Outputset>();
                IEnumerable<Outputset> outputsets = DBNetwork.Outputsets.Where(o => o.Entity.AssignScheme == Entity.AssignScheme);
                if (DBRoute != null)
                {
                    HashSet<AlroVex.SI.Entities.ProjectDB.Site> sites = new HashSet<AlroVex.SI.Entities.ProjectDB.Site>(
                        DBRoute.SortedNwSites_Distinct.Where(ns => ns.Site != null).Select(ns => ns.Site.Entity));
                    outputsets = outputsets.Where(o => sites.Contains(o.Entity.DBSite));
                }
                return outputsets.ToList();
            }
        }

        /// <summary>
        /// The legs by which traffic enters the network: legs of its sites joined to no other site.
        /// </summary>
        private IEnumerable<Output_leg> EntryLegs
        {
            get
            {
                foreach (Outputset outputset in SiteOutputsets)
                {
                    NetworkSite networkSite = DBNetwork.NetworkSites.FirstOrDefault(ns => ns.Site != null && ns.Site.Entity == outputset.Entity.DBSite);
                    foreach (Output_leg outputLeg in outputset.Output_legs)
                    {
                        NetworkLeg networkLeg = networkSite?.NetworkLegs.FirstOrDefault(l => l.Leg != null && (int)l.Orientation == outputLeg.Entity.Orientation);
                        if (networkLeg == null || !networkLeg.ConnectedLegs.Any())
                            yield return outputLeg;
                    }
                }
            }
        }

        /// <summary>
        /// The demand flow (veh/h) entering the network by its entry legs.
        /// </summary>
        public float CalculateDemandFlowEntryTotal_Veh()
        {
            return EntryLegs.Sum(l => l.Flow_total);
        }

        public float CalculateDemandFlowEntryTotal_VehMC(int mcClass)
        {
            return EntryLegs.SelectMany(l => l.Output_leg_mcs).Where(m => m.MC_class == mcClass).Sum(m => m.Flow);
        }

        /// <summary>
        /// The net flow (veh/h) entering the midblocks of the network (between its sites): each
        /// connected approach's arrivals less the flow its upstream site sends into the link.
        /// </summary>
        public float CalculateMidblockInflowTotal_Veh()
        {
            return SiteOutputsets.SelectMany(o => o.Output_legs).Sum(l => l.Net_inflow);
        }

        public float CalculateMidblockInflowTotal_VehMC(int mcClass)
        {
            return SiteOutputsets.SelectMany(o => o.Output_legs).SelectMany(l => l.Output_leg_mcs).Where(m => m.MC_class == mcClass).Sum(m => m.Net_inflow);
        }

        /// <summary>
        /// The flow (veh/h) leaving the midblocks of the network.
        /// </summary>
        public float CalculateMidblockOutflowTotal_Veh()
        {
            return SiteOutputsets.SelectMany(o => o.Output_legs).Sum(l => l.Net_outflow);
        }

        public float CalculateMidblockOutflowTotal_VehMC(int mcClass)
        {
            return SiteOutputsets.SelectMany(o => o.Output_legs).SelectMany(l => l.Output_leg_mcs).Where(m => m.MC_class == mcClass).Sum(m => m.Net_outflow);
        }

        public float CalculateDemandFlowEntryTotalByRoutes_Veh()
        {
            return CalculateDemandFlowEntryTotal_Veh();
        }

        public float CalculateDemandFlowEntryTotalByRoutes_VehMC(int mcClass)
        {
            return CalculateDemandFlowEntryTotal_VehMC(mcClass);
        }

        /// <summary>
        /// The person flow (pers/h) entering the network by its entry legs.
        /// </summary>
        public float CalculateDemandFlowEntryTotalByRoutes_Pers()
        {
            HashSet<int> entryOrientations = new HashSet<int>(EntryLegs.Select(l => l.Entity.Orientation));
            return SiteOutputsets.SelectMany(o => o.Entity.Output_leg_persons).Where(p => entryOrientations.Contains(p.Orientation)).Sum(p => p.Demand_flow_total);
        }

        public float CalculateMidblockInflowTotalByRoutes_Veh()
        {
            return CalculateMidblockInflowTotal_Veh();
        }

        public float CalculateMidblockInflowTotalByRoutes_VehMC(int mcClass)
        {
            return CalculateMidblockInflowTotal_VehMC(mcClass);
        }

        public float CalculateMidblockOutflowTotalByRoutes_Veh()
        {
            return CalculateMidblockOutflowTotal_Veh();
        }

        public float CalculateMidblockOutflowTotalByRoutes_VehMC(int mcClass)
        {
            return CalculateMidblockOutflowTotal_VehMC(mcClass);
        }

        #endregion
    }
}
