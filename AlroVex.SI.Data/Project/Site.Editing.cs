using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Site
    {
        #region Scope of "apply to"

        /// <summary>
        /// The sites an "apply to" command reaches from this site.
        /// </summary>
        internal enum SiteScope
        {
            All,
            CurrentFolder,
            AllSelectedNetworks,
            AllNetworks
        }

        /// <summary>
        /// The other sites of the scope: all sites of the project, those of this site's folder, or
        /// those of the networks (selected in the project pane, or all) this site is in.
        /// </summary>
        internal IEnumerable<Site> ScopeSites(SiteScope scope)
        {
            if (Project == null)
                return Enumerable.Empty<Site>();
            switch (scope)
            {
                case SiteScope.CurrentFolder:
                    return SiteFolder?.Sites.ToList() ?? new List<Site>();
                case SiteScope.AllSelectedNetworks:
                    return (Project.CurrentSelectedNetworks ?? new List<Network>()).SelectMany(n => n.NetworkSites).Select(ns => ns.Site).Where(s => s != null).Distinct().ToList();
                case SiteScope.AllNetworks:
                    return Project.AllNetworks.SelectMany(n => n.NetworkSites).Select(ns => ns.Site).Where(s => s != null).Distinct().ToList();
                default:
                    return Project.AllSites;
            }
        }

        #endregion

        #region What the dialogs show

        /// <summary>
        /// True while a diagonal pedestrian crossing is the one picked in a dialog.
        /// </summary>
        public bool IsDiagonalCrossingSelected { get; set; }

        /// <summary>
        /// True when no other site of the project has the same site ID.
        /// </summary>
        public bool IsIDUnique
        {
            get { return Project == null || !Project.AllSites.Any(s => s != this && string.Equals(s.Intersectionid, Intersectionid, StringComparison.OrdinalIgnoreCase)); }
        }

        private Leg _CurrentLeg;

        /// <summary>
        /// The leg the input dialogs show (the first leg with lanes until one is chosen).
        /// </summary>
        public Leg CurrentLeg
        {
            get { return _CurrentLeg ?? (_CurrentLeg = SortedExistingLegs.FirstOrDefault()); }
            set { _CurrentLeg = value; SendPropertyChanged(nameof(CurrentLeg)); }
        }

        private object _CurrentLegForPed;

        /// <summary>
        /// The leg whose pedestrian movements the volume dialogs show, or the diagonal crossing.
        /// </summary>
        public object CurrentLegForPed
        {
            get { return _CurrentLegForPed ?? CurrentLeg; }
            set { _CurrentLegForPed = value; SendPropertyChanged(nameof(CurrentLegForPed)); SendPropertyChanged(nameof(IsCurrentLegForPedDiagonal)); }
        }

        public bool IsCurrentLegForPedDiagonal
        {
            get { return CurrentLegForPed is Movement_ped; }
        }

        private Movement_class _CurrentMC;

        /// <summary>
        /// The movement class the dialogs show (all classes until one is chosen).
        /// </summary>
        public Movement_class CurrentMC
        {
            get { return _CurrentMC ?? Movement_class.All; }
            set { _CurrentMC = value; SendPropertyChanged(nameof(CurrentMC)); }
        }

        private Movement_class _CurrentMC_forSequence;

        public Movement_class CurrentMC_forSequence
        {
            get { return _CurrentMC_forSequence ?? Movement_class.All; }
            set { _CurrentMC_forSequence = value; SendPropertyChanged(nameof(CurrentMC_forSequence)); }
        }

        private Movement_class _CurrentMC_forVolInput;

        public Movement_class CurrentMC_forVolInput
        {
            get { return _CurrentMC_forVolInput ?? Movement_class.All; }
            set { _CurrentMC_forVolInput = value; SendPropertyChanged(nameof(CurrentMC_forVolInput)); }
        }

        private Leg _CurrentLeg_ForHighlight;

        public Leg CurrentLeg_ForHighlight
        {
            get { return _CurrentLeg_ForHighlight; }
            set { _CurrentLeg_ForHighlight = value; SendPropertyChanged(nameof(CurrentLeg_ForHighlight)); }
        }

        private Leg_item[] _CurrentLegItems_ForHighlight;

        public Leg_item[] CurrentLegItems_ForHighlight
        {
            get { return _CurrentLegItems_ForHighlight; }
            set { _CurrentLegItems_ForHighlight = value; SendPropertyChanged(nameof(CurrentLegItems_ForHighlight)); }
        }

        private Lane_movement[] _CurrentLaneMovements_ForHighlight;

        public Lane_movement[] CurrentLaneMovements_ForHighlight
        {
            get { return _CurrentLaneMovements_ForHighlight; }
            set { _CurrentLaneMovements_ForHighlight = value; SendPropertyChanged(nameof(CurrentLaneMovements_ForHighlight)); }
        }

        private Movement_ped _CurrentPedStage_ForHighlight;

        public Movement_ped CurrentPedStage_ForHighlight
        {
            get { return _CurrentPedStage_ForHighlight; }
            set { _CurrentPedStage_ForHighlight = value; SendPropertyChanged(nameof(CurrentPedStage_ForHighlight)); }
        }

        /// <summary>
        /// The movement class whose signal timings the analysis reports (set from the user's option
        /// before each run).
        /// </summary>
        public int SignalTimingOutput_MC_class { get; set; }

        #endregion

        #region Location

        private MapCoordinate _MapCoordinate;

        /// <summary>
        /// The site's location; a site without one gets an empty location (not defined) the first
        /// time it is asked for.
        /// </summary>
        public MapCoordinate MapCoordinate
        {
            get
            {
                Entity.MapCoordinate ??= new AlroVex.SI.Entities.ProjectDB.MapCoordinate();
                if (_MapCoordinate == null || _MapCoordinate.Entity != Entity.MapCoordinate)
                    _MapCoordinate = new MapCoordinate(Entity.MapCoordinate);
                return _MapCoordinate;
            }
            set
            {
                SendPropertyChanging();
                _MapCoordinate = value;
                Entity.MapCoordinate = value?.Entity;
                SendPropertyChanged(nameof(MapCoordinate));
            }
        }

        /// <summary>
        /// Selects the site for the map view.
        /// </summary>
        public void ShowSiteOnMap()
        {
            IsSelectedInMapView = true;
            SendPropertyChanged(nameof(IsSelectedInMapView));
        }

        /// <summary>
        /// Refuses an empty site ID and an ID another site of the project has (ignoring case).
        /// </summary>
        public void ValidateIntersectionid()
        {
            if (string.IsNullOrWhiteSpace(Intersectionid))
                throw new InvalidOperationException(SIResourceManager.GetStringResource("msgboxtextSiteIDEmpty") ?? "The Site ID must not be empty.");
            if (Project != null && Project.AllSites.Any(s => s != this && string.Equals(s.Intersectionid, Intersectionid, StringComparison.OrdinalIgnoreCase)))
                throw new InvalidOperationException(string.Format(SIResourceManager.GetStringResource("msgboxtextSiteIDDuplicate") ?? "The Site ID \"{0}\" is used by another site of the project.", Intersectionid));
        }

        #endregion

        #region Checks after geometry changes

        /// <summary>
        /// A metered roundabout has one metered and one controlling leg, and they differ.
        /// </summary>
        public void CheckMeteredRoundaboutLeg()
        {
            List<Leg> legs = SortedLegsWithApproachLanes.ToList();
            if (legs.Count == 0)
                return;
            if (!legs.Any(l => l.LegRoundabout.Is_metered))
                legs[0].LegRoundabout.Is_metered = true;
            Leg metered = legs.First(l => l.LegRoundabout.Is_metered);
            foreach (Leg other in legs.Where(l => l != metered))
                other.LegRoundabout.Is_metered = false;
            if (!Legs.Any(l => l.LegRoundabout.Is_controlling) || metered.LegRoundabout.Is_controlling)
                ResetControllingLeg(metered);
        }

        /// <summary>
        /// Each approach of a turbo roundabout has its turbo (lane divider) island.
        /// </summary>
        public void CheckTurboRoundaboutLegs()
        {
            foreach (Leg leg in SortedLegsWithApproachLanes)
                leg.LegRoundabout.Is_turbo_island = leg.NumApproachLanes > 1;
        }

        public void RemoveIslandConnection(IslandConnection connection)
        {
            connection.Island1?.RemoveIslandConnection(connection);
        }

        /// <summary>
        /// Lane disciplines of a freeway site follow its lanes: each approach lane serves the exit
        /// lanes of the through leg and the ramps, and the lane movements are made again.
        /// </summary>
        public void RecreateFreewayLaneDisciplines()
        {
            foreach (Lane lane in Legs.SelectMany(l => l.ApproachLanes).ToList())
            {
                foreach (Lane_movement movement in lane.Lane_movements_as_SourceLane.ToList())
                    lane.RemoveLane_movement(movement);
            }
            ResetLaneMovementFlowProportions(IncludedMovementClasses, true, true);
        }

        #endregion

        #region Priorities

        /// <summary>
        /// The control data of each movement, by origin and destination.
        /// </summary>
        public StructMovVehODControlDataForPriorities[,] GetMovVehODControlDataForPriorities()
        {
            var data = new StructMovVehODControlDataForPriorities[8, 8];
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                int origin = (int)od.Origin, destination = (int)od.Destination;
                if (origin < 0 || origin > 7 || destination < 0 || destination > 7)
                    continue;
                data[origin, destination] = new StructMovVehODControlDataForPriorities
                {
                    Exists = od.IsPossibleAndExisting,
                    EffectiveControl = od.EffectiveControl,
                    PcuVolume = od.ExistingMovVehODMCs.Sum(m => m.VolumeForSeparate * (m.Movement_class?.Pc_equivalent ?? 1))
                };
            }
            return data;
        }

        /// <summary>
        /// True when the control data differ from the kept data in whether a movement exists or how
        /// it is controlled.
        /// </summary>
        public bool CheckPriorityRelatedDataChanged(StructMovVehODControlDataForPriorities[,] oldData)
        {
            StructMovVehODControlDataForPriorities[,] current = GetMovVehODControlDataForPriorities();
            for (int o = 0; o < 8; o++)
            {
                for (int d = 0; d < 8; d++)
                {
                    if (current[o, d].Exists != oldData[o, d].Exists || current[o, d].EffectiveControl != oldData[o, d].EffectiveControl)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when every existing movement has its opposing movement data.
        /// </summary>
        public bool IsMovControlDataInitiated
        {
            get
            {
                List<Movement_vehicle_od> existing = SortedExistingMovVehODs.ToList();
                return existing.All(od => existing.Where(o => o != od).All(o => od.OpposingMovementVehs.Any(v => v.Opposingmovement_vehicle_origin == o.Origin && v.Opposingmovement_vehicle_destination == o.Destination)));
            }
        }

        /// <summary>
        /// Makes the opposing movement data of each pair of existing movements from the geometry: a
        /// movement is opposed by the movements whose paths cross or merge into it and have priority
        /// over it, and a turn by the pedestrians crossing the leg it turns into. A pair that has its
        /// data keeps it (the priorities the user set) unless anew is set; the data of pairs gone is
        /// dropped.
        /// </summary>
        public void ResetMovControlData(bool anew = false)
        {
            List<Movement_vehicle_od> existing = SortedExistingMovVehODs.ToList();
            List<Movement_ped> peds = SortedExistingMovementPeds.Where(p => p.Type != Movement_ped.TypeDiagonal).ToList();
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                bool keep = !anew && existing.Contains(od);
                foreach (Opposingmovement_vehicle old in od.OpposingMovementVehs.Where(v => !keep || !existing.Any(o => o != od && o.Origin == v.Opposingmovement_vehicle_origin && o.Destination == v.Opposingmovement_vehicle_destination)).ToList())
                    RemoveChild(od.OpposingMovementVehs, od.Entity.Opposingmovement_vehicles, old, old.Entity);
                foreach (Opposingmovement_ped old in od.Opposingmovement_peds.Where(v => !keep || !peds.Any(p => p.Origin == v.Opposingmovement_ped_origin && p.Type == v.Opposingmovement_ped_type && p.Stage_no == v.Opposingmovement_ped_stage_no)).ToList())
                    RemoveChild(od.Opposingmovement_peds, od.Entity.Opposingmovement_peds, old, old.Entity);
                if (!existing.Contains(od))
                    continue;
                foreach (Movement_vehicle_od other in existing.Where(o => o != od && !od.OpposingMovementVehs.Any(v => v.Opposingmovement_vehicle_origin == o.Origin && v.Opposingmovement_vehicle_destination == o.Destination)))
                {
                    var opposing = new Opposingmovement_vehicle
                    {
                        Opposingmovement_vehicle_origin = other.Origin,
                        Opposingmovement_vehicle_destination = other.Destination,
                        Opposing = Opposes(other, od),
                        Proportionopposing = 100
                    };
                    od.AddOpposingmovement_vehicle(opposing);
                }
                foreach (Movement_ped ped in peds.Where(p => !od.Opposingmovement_peds.Any(v => v.Opposingmovement_ped_origin == p.Origin && v.Opposingmovement_ped_type == p.Type && v.Opposingmovement_ped_stage_no == p.Stage_no)))
                {
                    var opposing = new Opposingmovement_ped
                    {
                        Opposingmovement_ped_origin = ped.Origin,
                        Opposingmovement_ped_type = ped.Type,
                        Opposingmovement_ped_stage_no = ped.Stage_no,
                        Opposing = ped.Origin == od.Destination && od.LocalDestination != enumSILocalTurns.Through,
                        Proportionopposing = 100
                    };
                    od.AddOpposingmovement_ped(opposing);
                }
            }
        }

        /// <summary>
        /// Whether movement b has priority over movement a where their paths cross or merge: paths
        /// are chords between the leg directions; at a sign-controlled site the movements of a leg
        /// under give-way or stop control yield to those of the other legs; then through movements
        /// have priority over turns, and then the movement of the leg with more approach lanes.
        /// </summary>
        private bool Opposes(Movement_vehicle_od b, Movement_vehicle_od a)
        {
            if (a.Origin == b.Origin)
                return false;
            bool merge = a.Destination == b.Destination;
            if (!merge && !ChordsCross(Leg.OrientationAngle(a.Origin), Leg.OrientationAngle(a.Destination), Leg.OrientationAngle(b.Origin), Leg.OrientationAngle(b.Destination)))
                return false;
            bool aSigned = HasSigns(a), bSigned = HasSigns(b);
            if (IsSignControlled && aSigned != bSigned)
                return aSigned;
            bool aThrough = a.LocalDestination == enumSILocalTurns.Through, bThrough = b.LocalDestination == enumSILocalTurns.Through;
            if (aThrough != bThrough)
                return bThrough;
            return MajorRank(b) > MajorRank(a);
        }

        /// <summary>
        /// The rank of a movement's origin leg: the number of approach lanes, so the major road
        /// (the wider approach) has priority between movements of equal kind.
        /// </summary>
        private static int MajorRank(Movement_vehicle_od od)
        {
            return od.OriginLeg?.NumApproachLanes ?? 0;
        }

        /// <summary>
        /// True when the movement's origin leg has give-way or stop signs.
        /// </summary>
        private static bool HasSigns(Movement_vehicle_od od)
        {
            return od.OriginLeg?.Approach_control is (int)enumSIApproachControl.GiveWay or (int)enumSIApproachControl.Stop;
        }

        private static bool ChordsCross(double a1, double a2, double b1, double b2)
        {
            bool Between(double x, double from, double to)
            {
                double span = ((to - from) % 360 + 360) % 360;
                double offset = ((x - from) % 360 + 360) % 360;
                return offset > 0 && offset < span;
            }
            return Between(b1, a1, a2) != Between(b2, a1, a2);
        }

        /// <summary>
        /// Makes the priorities anew after the geometry or the site's settings changed.
        /// </summary>
        public void ResetSitePrioritiesData()
        {
            ResetMovControlData(true);
            SetUTurnPriorities();
        }

        /// <summary>
        /// Makes the vehicle priorities anew; with keepPedestrianData the pedestrian opposing data
        /// stays as it was.
        /// </summary>
        public void ResetVehPriorityData(bool keepPedestrianData)
        {
            var pedData = keepPedestrianData ? Movement_vehicle_ods.ToDictionary(od => od, od => od.Opposingmovement_peds.Select(p => new { p.Opposingmovement_ped_origin, p.Opposingmovement_ped_type, p.Opposingmovement_ped_stage_no, p.Opposing }).ToList()) : null;
            ResetMovControlData(true);
            if (pedData == null)
                return;
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                foreach (Opposingmovement_ped ped in od.Opposingmovement_peds)
                {
                    var kept = pedData[od].FirstOrDefault(p => p.Opposingmovement_ped_origin == ped.Opposingmovement_ped_origin && p.Opposingmovement_ped_type == ped.Opposingmovement_ped_type && p.Opposingmovement_ped_stage_no == ped.Opposingmovement_ped_stage_no);
                    if (kept != null)
                        ped.Opposing = kept.Opposing;
                }
            }
        }

        /// <summary>
        /// A U-turn gives way to every movement whose path it crosses or merges with.
        /// </summary>
        public void SetUTurnPriorities()
        {
            foreach (Movement_vehicle_od uturn in Movement_vehicle_ods.Where(m => m.LocalDestination == enumSILocalTurns.U_Turn))
            {
                foreach (Opposingmovement_vehicle opposing in uturn.OpposingMovementVehs)
                    opposing.Opposing = opposing.Opposingmovement_vehicle_destination == uturn.Destination || opposing.OpposingMovementVehOD?.Destination == uturn.Destination || opposing.Opposing;
            }
        }

        /// <summary>
        /// At a zebra crossing the vehicles give way to the pedestrians on the crossing.
        /// </summary>
        public void CheckZebraCrossingPriorityData()
        {
            foreach (Movement_vehicle_od od in Movement_vehicle_ods)
            {
                foreach (Opposingmovement_ped ped in od.Opposingmovement_peds)
                    ped.Opposing = true;
            }
        }

        #endregion
    }
}
