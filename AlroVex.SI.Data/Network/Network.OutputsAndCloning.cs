using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network
    {
        private HashSet<NetworkOutput> _NetworkOutputs;
        private HashSet<Outputset> _Outputsets;

        #region Outputs

        /// <summary>
        /// Every output of the network: its own, by routes, of its routes and of its schemes.
        /// </summary>
        internal HashSet<NetworkOutput> NetworkOutputs
        {
            get
            {
                if (_NetworkOutputs == null)
                    _NetworkOutputs = new HashSet<NetworkOutput>(Entity.NetworkOutputs.ToList().Select(e => new NetworkOutput(e) { _DBNetwork = this }));
                return _NetworkOutputs;
            }
        }

        /// <summary>
        /// The site outputs of the network sites: those of the network's own processing and
        /// those of its schemes.
        /// </summary>
        internal HashSet<Outputset> Outputsets
        {
            get
            {
                if (_Outputsets == null)
                    _Outputsets = new HashSet<Outputset>(Entity.Outputsets.ToList().Select(e => new Outputset(e) { _DBNetwork = this }));
                return _Outputsets;
            }
        }

        internal void AddNetworkOutput(NetworkOutput networkOutput)
        {
            networkOutput._DBNetwork = this;
            networkOutput.Entity.DBNetwork = Entity;
            Entity.NetworkOutputs.Add(networkOutput.Entity);
            NetworkOutputs.Add(networkOutput);
        }

        internal void AddOutputset(Outputset outputset)
        {
            outputset._DBNetwork = this;
            outputset.Entity.DBNetwork = Entity;
            Entity.Outputsets.Add(outputset.Entity);
            Outputsets.Add(outputset);
        }

        internal void RemoveNetworkOutput(NetworkOutput networkOutput)
        {
            NetworkOutputs.Remove(networkOutput);
            Entity.NetworkOutputs.Remove(networkOutput.Entity);
            networkOutput.Entity.DBRoute?.NetworkOutputs.Remove(networkOutput.Entity);
        }

        internal void RemoveOutputset(Outputset outputset)
        {
            Outputsets.Remove(outputset);
            Entity.Outputsets.Remove(outputset.Entity);
            // Out of its site's list too (which wraps it apart), or the site takes it for its own run.
            Site site = outputset.Site;
            site?.Outputsets.RemoveWhere(o => o.Entity == outputset.Entity);
            site?.Entity.Outputsets.Remove(outputset.Entity);
            // An outputset need not belong to a network (a site's own outputs), so leaving the
            // network does not delete it: it is deleted from the database here.
            SIProjectDB db = Project?.SIProjectDB;
            if (db != null && db.Entry(outputset.Entity).State != Microsoft.EntityFrameworkCore.EntityState.Detached)
                db.Remove(outputset.Entity);
        }

        /// <summary>
        /// The output of the last processing of the whole network.
        /// </summary>
        public NetworkOutput NetworkOutput
        {
            get { return NetworkOutputs.FirstOrDefault(o => o.Entity.DBRoute == null && o.AssignScheme == null && !o.IsMultiRoutes); }
        }

        /// <summary>
        /// The output of the last processing of the network by its routes.
        /// </summary>
        public NetworkOutput NetworkMultiRoutesOutput
        {
            get { return NetworkOutputs.FirstOrDefault(o => o.Entity.DBRoute == null && o.AssignScheme == null && o.IsMultiRoutes); }
        }

        public bool HasNetworkOutput
        {
            get { return NetworkOutput != null; }
        }

        public bool HasNetworkMultiRoutesOutput
        {
            get { return NetworkMultiRoutesOutput != null; }
        }

        /// <summary>
        /// The totals of a trip along the paths of the network's routes, weighted over the routes
        /// by the last processing of the network by routes (0 when it has none): the average
        /// distance, travel time and stops per vehicle.
        /// </summary>
        public float PathDistance
        {
            get { return (float)Math.Round(NetworkMultiRoutesOutput?.OutputRouteMovementBasedVehicle?.TravelDistanceAverage ?? 0f, 1); }
        }

        public float PathTravelTime
        {
            get { return (float)Math.Round(NetworkMultiRoutesOutput?.OutputRouteMovementBasedVehicle?.TravelTimeAverage ?? 0f, 1); }
        }

        public float PathStops
        {
            get { return (float)Math.Round(NetworkMultiRoutesOutput?.OutputRouteMovementBasedVehicle?.RouteStopRate ?? 0f, 2); }
        }

        /// <summary>
        /// Removes the output of the network and of its sites (with includeRoutes, the outputs of
        /// its routes and by routes too). The outputs of its schemes stay.
        /// </summary>
        public void RemoveOutput(bool includeRoutes, bool verifyWithUser)
        {
            bool removed = false;
            foreach (NetworkOutput networkOutput in NetworkOutputs.Where(o => o.AssignScheme == null && (includeRoutes || (o.Entity.DBRoute == null && !o.IsMultiRoutes))).ToList())
            {
                RemoveNetworkOutput(networkOutput);
                removed = true;
            }
            foreach (Outputset outputset in Outputsets.Where(o => o.AssignScheme == null).ToList())
            {
                RemoveOutputset(outputset);
                removed = true;
            }
            foreach (AlroVex.SI.Entities.ProjectDB.SIDiagnostic diagnostic in Entity.SIDiagnostics.Where(d => d.Route == null).ToList())
                Entity.SIDiagnostics.Remove(diagnostic);
            DiagnosticStatus = enumSIDiagnosticStatus.SETUP;
            if (removed)
            {
                NotifyNetworkOutputChanged();
                if (includeRoutes)
                {
                    foreach (Route route in Routes)
                        route.NotifyRouteOutputChanged();
                    NotifyNetworkMultiRoutesOutputChanged();
                }
            }
        }

        /// <summary>
        /// Removes the output of the network by its routes; with OutputMode, tells the listeners.
        /// </summary>
        public void RemoveMultiRoutesOutput(bool OutputMode)
        {
            NetworkOutput multiRoutesOutput = NetworkMultiRoutesOutput;
            if (multiRoutesOutput == null)
                return;
            RemoveNetworkOutput(multiRoutesOutput);
            if (OutputMode)
                NotifyNetworkMultiRoutesOutputChanged();
        }

        /// <summary>
        /// The messages of the last processing of the network, most serious first.
        /// </summary>
        public IEnumerable<SIDiagnostic> SortedSIDiagnostics
        {
            get
            {
                return Entity.SIDiagnostics.Where(d => d.Route == null).ToList()
                    .Select(d => new SIDiagnostic(d))
                    .OrderByDescending(d => d.Entity.Message_type).ThenBy(d => d.Entity.SIDiagnostic_id)
                    .ToList();
            }
        }

        #endregion

        #region Cloning

        /// <summary>
        /// A copy of the network with the same sites (no outputs), of the same project but in no
        /// folder until it is placed. With includeAssignSchemes, the network's schemes are copied
        /// too.
        /// </summary>
        public Network Clone(bool includeAssignSchemes = false)
        {
            Network clone = new Network(RecordCopier.CloneNetwork(Entity, null, includeAssignSchemes, null));
            CloneGroupSequences(clone, null);
            clone.NetworkID = Project.GetNewUniqueName(NetworkID, Project == null ? Enumerable.Empty<string>() : Project.AllNetworks.Select(n => n.NetworkID));
            clone.Project = Project;
            return clone;
        }

        /// <summary>
        /// A copy of the network on the copies of its sites (siteMap maps each site to its copy).
        /// With includeAssignScheme, the network's schemes are copied too, on volumeBin when given.
        /// </summary>
        public Network CloneWithSites(Dictionary<Site, Site> siteMap, bool includeOutput, bool includeAssignScheme, bool keepIDs, AssignVolumeBin volumeBin)
        {
            Dictionary<AlroVex.SI.Entities.ProjectDB.Site, AlroVex.SI.Entities.ProjectDB.Site> recordMap =
                siteMap.ToDictionary(p => p.Key.Entity, p => p.Value.Entity);
            Network clone = new Network(RecordCopier.CloneNetwork(Entity, recordMap, includeAssignScheme, volumeBin?.Entity));
            CloneGroupSequences(clone, siteMap);
            if (!keepIDs && Project != null)
                clone.NetworkID = Project.GetNewUniqueName(NetworkID, Project.AllNetworks.Select(n => n.NetworkID));
            return clone;
        }

        /// <summary>
        /// Gives the copy's common control groups the sequences their sites have for the groups
        /// copied: a site's copy (siteMap) holds copies of them, which join the group's copy; a
        /// site the copy shares gets copies of them for it, which leave it when the copy is
        /// deleted (Project.DeleteNetwork).
        /// </summary>
        private void CloneGroupSequences(Network clone, Dictionary<Site, Site> siteMap)
        {
            foreach (NetworkSite networkSite in NetworkSites.Where(ns => ns.NetworkCCG != null && ns.Site != null).ToList())
            {
                Site site = siteMap == null ? networkSite.Site : siteMap.First(p => p.Key.Entity == networkSite.Site.Entity).Value;
                NetworkCCG ccg = clone.NetworkSites.First(ns => ns.Entity.Site == site.Entity).NetworkCCG;
                foreach (Sequence sequence in site.Sequences.Where(s => s.Entity.NetworkCCG == networkSite.NetworkCCG.Entity).ToList())
                {
                    Sequence groupSequence = sequence;
                    if (site == networkSite.Site)
                    {
                        groupSequence = new Sequence(RecordCloner.Clone(sequence.Entity, new[] { nameof(sequence.Entity.NetworkCCG) }));
                        site.AddSequence(groupSequence);
                    }
                    groupSequence.NetworkCCG = ccg;
                }
            }
            // A site's copy keeps no copy of another network's group sequences (it would take
            // them as its own).
            foreach (Site copy in siteMap == null ? Enumerable.Empty<Site>() : siteMap.Values)
                copy.DeleteSequences(copy.Sequences.Where(s => s.Entity.NetworkCCG != null && s.Entity.NetworkCCG.Network != clone.Entity).ToList());
        }

        /// <summary>
        /// Copies the routes into this network, named and placed by the user's options; returns
        /// the copies.
        /// </summary>
        public List<Route> CloneRoutes(IEnumerable<Route> routes, int namingSuffixOption, int placementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            List<Route> clones = CopyRoutes(routes, namingSuffixOption, placementOption, idSuffixOption, separatorOption);
            foreach (Route clone in clones)
                Project.RaiseProjectEvent(enumSIProjectEventType.RouteCopy, clone.Name, clone.Position, clone);
            return clones;
        }

        internal List<Route> CopyRoutes(IEnumerable<Route> routes, int namingSuffixOption, int placementOption, int idSuffixOption, enumSIIDSeparatorOptions separatorOption)
        {
            List<Route> clones = new List<Route>();
            foreach (Route route in routes.ToList())
            {
                Route clone = new Route(RecordCopier.CloneRoute(route.Entity, e => e));
                clone.Name = Project.GetCopyName(route.Name, Routes.Select(r => r.Name), Math.Max(1, namingSuffixOption));
                clone.RouteID = Project.GetCopyID(route.RouteID, Routes.Select(r => r.RouteID), idSuffixOption, separatorOption);
                if (placementOption == 0)
                {
                    foreach (Route other in Routes.Where(r => r.Position > route.Position))
                        other.Position++;
                    clone.Position = route.Position + 1;
                }
                else
                {
                    clone.Position = Routes.Count;
                }
                AddRoute(clone);
                clones.Add(clone);
            }
            return clones;
        }

        #endregion
    }
}
