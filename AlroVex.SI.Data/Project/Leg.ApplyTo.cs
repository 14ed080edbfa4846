using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    // The leg scopes of the "apply to" commands of the site input windows: the leg, lane, lane
    // movement, pedestrian and vehicle movement record a control is bound to gives the named
    // property to the records of the same kind of its leg, of all legs of its site, or of all
    // legs of the sites of the project, of its folder, of the selected networks or of all
    // networks; a class record to the same class, or to every class, of those movements.

    public partial class Leg : IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        private void ApplyToLegsOf(string parameterName, Site.SiteScope? scope) => Site?.ApplyToSites(this, parameterName, scope, s => s.Legs);

        public void ApplyToIntersection(string parameterName) => ApplyToLegsOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Leg_roundabout : IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        private void ApplyToLegsOf(string parameterName, Site.SiteScope? scope) => Leg?.Site?.ApplyToSites(this, parameterName, scope, s => s.Legs.Select(l => l.LegRoundabout));

        public void ApplyToIntersection(string parameterName) => ApplyToLegsOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToLegsOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Lane : IApplyToLeg, IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        /// <summary>
        /// The lanes of the same side as this one (approach lanes, or exit lanes for a lane with
        /// no approach) of the given legs.
        /// </summary>
        private IEnumerable<object> SameSideOf(IEnumerable<Leg> legs)
        {
            return legs.SelectMany(l => LaneApproach != null ? l.ApproachLanes : l.ExitLanes);
        }

        private void ApplyToLanesOf(string parameterName, Site.SiteScope? scope) => Leg?.Site?.ApplyToSites(this, parameterName, scope, s => SameSideOf(s.Legs));

        public void ApplyToLeg(string parameterName) => Leg?.Site?.ApplyToSites(this, parameterName, null, s => SameSideOf(new[] { Leg }));
        public void ApplyToIntersection(string parameterName) => ApplyToLanesOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToLanesOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToLanesOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToLanesOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToLanesOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Lane_approach : IApplyToLeg, IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        private static IEnumerable<object> ApproachesOf(IEnumerable<Leg> legs) => legs.SelectMany(l => l.ApproachLanes).Select(l => l.LaneApproach);

        private void ApplyToApproachesOf(string parameterName, Site.SiteScope? scope) => Lane?.Leg?.Site?.ApplyToSites(this, parameterName, scope, s => ApproachesOf(s.Legs));

        public void ApplyToLeg(string parameterName) => Lane?.Leg?.Site?.ApplyToSites(this, parameterName, null, s => ApproachesOf(new[] { Lane.Leg }));
        public void ApplyToIntersection(string parameterName) => ApplyToApproachesOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToApproachesOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToApproachesOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToApproachesOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToApproachesOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Lane_exit : IApplyToLeg, IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        private static IEnumerable<object> ExitsOf(IEnumerable<Leg> legs) => legs.SelectMany(l => l.ExitLanes).Select(l => l.LaneExit);

        private void ApplyToExitsOf(string parameterName, Site.SiteScope? scope) => Lane?.Leg?.Site?.ApplyToSites(this, parameterName, scope, s => ExitsOf(s.Legs));

        public void ApplyToLeg(string parameterName) => Lane?.Leg?.Site?.ApplyToSites(this, parameterName, null, s => ExitsOf(new[] { Lane.Leg }));
        public void ApplyToIntersection(string parameterName) => ApplyToExitsOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToExitsOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToExitsOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToExitsOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToExitsOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Lane_movement : IApplyToCurrentApproachLane, IApplyToLeg, IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder,
        IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        private static IEnumerable<object> LaneMovementsOf(IEnumerable<Leg> legs)
        {
            return legs.SelectMany(l => l.ApproachLanes).SelectMany(l => l.Lane_movements_as_SourceLane);
        }

        private Site SourceSite
        {
            get { return SourceLane?.Leg?.Site; }
        }

        private void ApplyToLaneMovementsOf(string parameterName, Site.SiteScope? scope) => SourceSite?.ApplyToSites(this, parameterName, scope, s => LaneMovementsOf(s.Legs));

        public void ApplyToCurrentApproachLane(string parameterName) => SourceSite?.ApplyToSites(this, parameterName, null, s => SourceLane.Lane_movements_as_SourceLane);
        public void ApplyToLeg(string parameterName) => SourceSite?.ApplyToSites(this, parameterName, null, s => LaneMovementsOf(new[] { SourceLane.Leg }));
        public void ApplyToIntersection(string parameterName) => ApplyToLaneMovementsOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToLaneMovementsOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToLaneMovementsOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToLaneMovementsOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToLaneMovementsOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Movement_ped : IApplyToLeg, IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs, IAllSitesAllLegsAllNetworks
    {
        /// <summary>
        /// The crossings of the same kind (and stage) of the sites of the scope. The movement ID
        /// is not copied: the pedestrian movements dialog resets the IDs of every crossing of the
        /// scope to the default, each site's crossings numbered again as the Geometry dialog's OK
        /// numbers them (P1, P1S, P1A, P1B, PD).
        /// </summary>
        private void ApplyToSameKindOf(string parameterName, Site.SiteScope? scope)
        {
            if (parameterName == nameof(Display_id))
                Site?.ApplyToSites(new Movement_ped(), parameterName, scope, s => s.Movement_peds, s => s.NumberCrossings());
            else
                Site?.ApplyToSites(this, parameterName, scope, s => s.Movement_peds.Where(m => m.Type == Type && m.Stage_no == Stage_no));
        }

        // The diagonal crossing has no leg (its origin 0 would find the first leg): its current
        // leg scope is the diagonal alone.
        public void ApplyToLeg(string parameterName) => Site?.ApplyToSites(this, parameterName, null, s => (Type == TypeDiagonal ? SortedPedMovs : OriginLeg?.SortedPedMovs) ?? Enumerable.Empty<Movement_ped>());
        public void ApplyToIntersection(string parameterName) => ApplyToSameKindOf(parameterName, null);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToSameKindOf(parameterName, Site.SiteScope.All);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToSameKindOf(parameterName, Site.SiteScope.CurrentFolder);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToSameKindOf(parameterName, Site.SiteScope.AllSelectedNetworks);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToSameKindOf(parameterName, Site.SiteScope.AllNetworks);
    }

    public partial class Movement_vehicle_od : IApplyToLeg, IApplyToIntersection, IApplyToAllSitesAllLegs, IApplyToAllSitesAllLegsCurrentFolder, IApplyToAllNetworkSitesAllLegs,
        IAllSitesAllLegsAllNetworks, IApplyToLegAllMCs, IApplyToIntersectionAllMCs, IApplyToAllSitesAllLegsAllMCs, IApplyToAllSitesAllLegsCurrentFolderAllMCs,
        IApplyToAllNetworkSitesAllLegsAllMCs, IApplyToAllSitesAllLegsAllNetworksAllMCs
    {
        /// <summary>
        /// The movements of the sites of the scope, or of this movement's origin leg.
        /// </summary>
        internal IEnumerable<Movement_vehicle_od> ScopeMovements(Site site, bool originLegOnly)
        {
            return site.Movement_vehicle_ods.Where(od => !originLegOnly || od.OriginLeg == OriginLeg);
        }

        private void ApplyToMovementsOf(string parameterName, Site.SiteScope? scope, bool originLegOnly)
        {
            Site?.ApplyToSites(this, parameterName, scope, s => ScopeMovements(s, originLegOnly));
        }

        /// <summary>
        /// Shown with all classes together, a movement gives each of its classes' values to the
        /// same class of the movements of the scope.
        /// </summary>
        private void ApplyToClassesOf(string parameterName, Site.SiteScope? scope, bool originLegOnly)
        {
            foreach (Movement_vehicle_od_mc mc in CurrentVersionMovementVehicleODMCs)
                Site?.ApplyToSites(mc, parameterName, scope, s => ScopeMovements(s, originLegOnly).SelectMany(od => od.CurrentVersionMovementVehicleODMCs).Where(m => m.MC_class == mc.MC_class));
        }

        public void ApplyToLeg(string parameterName) => ApplyToMovementsOf(parameterName, null, true);
        public void ApplyToIntersection(string parameterName) => ApplyToMovementsOf(parameterName, null, false);
        public void ApplyToAllSitesAllLegs(string parameterName) => ApplyToMovementsOf(parameterName, Site.SiteScope.All, false);
        public void ApplyToAllSitesAllLegsCurrentFolder(string parameterName) => ApplyToMovementsOf(parameterName, Site.SiteScope.CurrentFolder, false);
        public void ApplyToAllNetworkSitesAllLegs(string parameterName) => ApplyToMovementsOf(parameterName, Site.SiteScope.AllSelectedNetworks, false);
        public void ApplyToAllSitesAllLegsAllNetworks(string parameterName) => ApplyToMovementsOf(parameterName, Site.SiteScope.AllNetworks, false);

        public void ApplyToLegAllMCs(string parameterName) => ApplyToClassesOf(parameterName, null, true);
        public void ApplyToIntersectionAllMCs(string parameterName) => ApplyToClassesOf(parameterName, null, false);
        public void ApplyToAllSitesAllLegsAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.All, false);
        public void ApplyToAllSitesAllLegsCurrentFolderAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.CurrentFolder, false);
        public void ApplyToAllNetworkSitesAllLegsAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.AllSelectedNetworks, false);
        public void ApplyToAllSitesAllLegsAllNetworksAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.AllNetworks, false);
    }

    public partial class Movement_vehicle_od_mc : IApplyToLegCurrentMC, IApplyToLegAllMCs, IApplyToIntersectionCurrentMC, IApplyToIntersectionAllMCs,
        IApplyToAllSitesAllLegsCurrentMC, IApplyToAllSitesAllLegsAllMCs, IApplyToAllSitesAllLegsCurrentFolderCurrentMC, IApplyToAllSitesAllLegsCurrentFolderAllMCs,
        IApplyToAllNetworkSitesAllLegsCurrentMC, IApplyToAllNetworkSitesAllLegsAllMCs, IApplyToAllSitesAllLegsAllNetworksCurrentMC, IApplyToAllSitesAllLegsAllNetworksAllMCs
    {
        /// <summary>
        /// The same class (or every class) of the movements of the sites of the scope, or of this
        /// movement's origin leg.
        /// </summary>
        private void ApplyToClassesOf(string parameterName, Site.SiteScope? scope, bool originLegOnly, bool allClasses)
        {
            Movement_vehicle_od od = Movement_vehicle_od;
            od?.Site?.ApplyToSites(this, parameterName, scope, s => od.ScopeMovements(s, originLegOnly)
                .SelectMany(m => m.CurrentVersionMovementVehicleODMCs).Where(m => allClasses || m.MC_class == MC_class));
        }

        public void ApplyToLegCurrentMC(string parameterName) => ApplyToClassesOf(parameterName, null, true, false);
        public void ApplyToLegAllMCs(string parameterName) => ApplyToClassesOf(parameterName, null, true, true);
        public void ApplyToIntersectionCurrentMC(string parameterName) => ApplyToClassesOf(parameterName, null, false, false);
        public void ApplyToIntersectionAllMCs(string parameterName) => ApplyToClassesOf(parameterName, null, false, true);
        public void ApplyToAllSitesAllLegsCurrentMC(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.All, false, false);
        public void ApplyToAllSitesAllLegsAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.All, false, true);
        public void ApplyToAllSitesAllLegsCurrentFolderCurrentMC(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.CurrentFolder, false, false);
        public void ApplyToAllSitesAllLegsCurrentFolderAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.CurrentFolder, false, true);
        public void ApplyToAllNetworkSitesAllLegsCurrentMC(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.AllSelectedNetworks, false, false);
        public void ApplyToAllNetworkSitesAllLegsAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.AllSelectedNetworks, false, true);
        public void ApplyToAllSitesAllLegsAllNetworksCurrentMC(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.AllNetworks, false, false);
        public void ApplyToAllSitesAllLegsAllNetworksAllMCs(string parameterName) => ApplyToClassesOf(parameterName, Site.SiteScope.AllNetworks, false, true);
    }
}
