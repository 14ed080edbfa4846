using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A vehicle movement of a site from an origin leg to a destination leg, with its volume and
    /// data per movement class and its gap acceptance.
    /// </summary>
    public partial class Movement_vehicle_od : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od>
    {
        /// <summary>
        /// The values of Movement_vehicle_od_mc.Coordination_type.
        /// </summary>
        public static class StoplineCoordMethod
        {
            public const int SCM_Program = 0;
            public const int SCM_Manual = 1;
            public const int SCM_Uncoordinated = 2;
        }

        public Movement_vehicle_od()
            : this((AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od)null)
        {
        }

        public Movement_vehicle_od(AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od entity)
            : base(entity)
        {
        }

        /// <summary>
        /// A new movement of the site from one leg to another, with the model's movement defaults
        /// and one class record for each movement class of the site.
        /// </summary>
        public Movement_vehicle_od(Site site, Leg originLeg, Leg destinationLeg)
            : this((AlroVex.SI.Entities.ProjectDB.Movement_vehicle_od)null)
        {
            object model = site?.Model?.ModelMovementVehicleOD;
            if (model != null)
                ObjectReflector.CopySIDataClassToClass(model, this, false, new string[] { "Movement_vehicle_od_id", "Site_id", "Origin", "Destination", "Exists", "Total_volume", "Display_od_id", "Display_ltr_id" });
            Origin = originLeg.Orientation;
            Destination = destinationLeg.Orientation;
            _Site = site;
            if (site != null)
            {
                foreach (Movement_class mc in site.Movement_classes)
                    AddMovement_vehicle_od_mc(new Movement_vehicle_od_mc(this, mc));
            }
        }

        public enumSILegOrientations Origin { get => (enumSILegOrientations)Entity.Origin; set => Set(Entity.Origin, (int)value, v => Entity.Origin = v, nameof(Origin)); }
        public enumSILegOrientations Destination { get => (enumSILegOrientations)Entity.Destination; set => Set(Entity.Destination, (int)value, v => Entity.Destination = v, nameof(Destination)); }
        public bool Exists { get => Entity.Exists; set => Set(Entity.Exists, value, v => Entity.Exists = v, nameof(Exists)); }
        public double Total_volume { get => Entity.Total_volume; set => Set(Entity.Total_volume, value, v => Entity.Total_volume = v, nameof(Total_volume)); }
        public string Display_od_id { get => Entity.Display_od_id; set => Set(Entity.Display_od_id, value, v => Entity.Display_od_id = v, nameof(Display_od_id)); }
        public bool Is_TWSC_adj_applied { get => Entity.Is_TWSC_adj_applied; set => Set(Entity.Is_TWSC_adj_applied, value, v => Entity.Is_TWSC_adj_applied = v, nameof(Is_TWSC_adj_applied)); }
        public float Critical_gap { get => Entity.Critical_gap; set => Set(Entity.Critical_gap, value, v => Entity.Critical_gap = v, nameof(Critical_gap)); }
        public float Followup_headway { get => Entity.Followup_headway; set => Set(Entity.Followup_headway, value, v => Entity.Followup_headway = v, nameof(Followup_headway)); }
        public float End_departures { get => Entity.End_departures; set => Set(Entity.End_departures, value, v => Entity.End_departures = v, nameof(End_departures)); }
        public float Exit_flow_effect { get => Entity.Exit_flow_effect; set => Set(Entity.Exit_flow_effect, value, v => Entity.Exit_flow_effect = v, nameof(Exit_flow_effect)); }
        public float Percent_opposed_by_nearest { get => Entity.Percent_opposed_by_nearest; set => Set(Entity.Percent_opposed_by_nearest, value, v => Entity.Percent_opposed_by_nearest = v, nameof(Percent_opposed_by_nearest)); }
        public int Opposing_ped_effect_option { get => Entity.Opposing_ped_effect_option; set => Set(Entity.Opposing_ped_effect_option, value, v => Entity.Opposing_ped_effect_option = v, nameof(Opposing_ped_effect_option)); }
        public int Opposing_ped_effect_option_signals { get => Entity.Opposing_ped_effect_option_signals; set => Set(Entity.Opposing_ped_effect_option_signals, value, v => Entity.Opposing_ped_effect_option_signals = v, nameof(Opposing_ped_effect_option_signals)); }
        public int Opposing_ped_effect_start_loss { get => Entity.Opposing_ped_effect_start_loss; set => Set(Entity.Opposing_ped_effect_start_loss, value, v => Entity.Opposing_ped_effect_start_loss = v, nameof(Opposing_ped_effect_start_loss)); }

        internal Site _Site;

        public Site Site
        {
            get { return _Site; }
        }

        public int ID
        {
            get { return Entity.Movement_vehicle_od_id; }
        }

        public int Orig_leg
        {
            get { return (int)Origin; }
        }

        public int Dest_leg
        {
            get { return (int)Destination; }
        }

        /// <summary>
        /// The ID of the origin leg as the outputs match movements to legs.
        /// </summary>
        public string Origin_leg_UUID
        {
            get { return OriginLeg?.Leg_UUID; }
        }

        #region Class records

        private HashSet<Movement_vehicle_od_mc> _Movement_vehicle_od_mcs;

        public HashSet<Movement_vehicle_od_mc> Movement_vehicle_od_mcs
        {
            get { return LoadChildren(ref _Movement_vehicle_od_mcs, Entity.Movement_vehicle_od_mcs, e => new Movement_vehicle_od_mc(e) { _Movement_vehicle_od = this }); }
        }

        public void AddMovement_vehicle_od_mc(Movement_vehicle_od_mc mc)
        {
            mc._Movement_vehicle_od = this;
            AddChild(Movement_vehicle_od_mcs, Entity.Movement_vehicle_od_mcs, mc, mc.Entity);
        }

        internal void RemoveMovement_vehicle_od_mc(Movement_vehicle_od_mc mc)
        {
            RemoveChild(Movement_vehicle_od_mcs, Entity.Movement_vehicle_od_mcs, mc, mc.Entity);
        }

        public IEnumerable<Movement_vehicle_od_mc> CurrentVersionMovementVehicleODMCs
        {
            get { return Movement_vehicle_od_mcs.Where(m => m.Movement_class != null && SIProjectDB.IsCurrentVersionMC(m.MC_class)).OrderBy(m => m.MC_class).ToList(); }
        }

        /// <summary>
        /// The class records of the movement that exist for an included movement class.
        /// </summary>
        public IEnumerable<Movement_vehicle_od_mc> ExistingMovVehODMCs
        {
            get { return CurrentVersionMovementVehicleODMCs.Where(m => m.Exists && m.Movement_class.Is_included).ToList(); }
        }

        public bool HasMovMC
        {
            get { return Movement_vehicle_od_mcs.Any(m => m.Exists && m.Movement_class != null && m.Movement_class.Is_included); }
        }

        /// <summary>
        /// The total volume: the sum of the volumes of the existing classes.
        /// </summary>
        public void CalculateTotalVolume()
        {
            Total_volume = ExistingMovVehODMCs.Sum(m => m.Volume);
        }

        /// <summary>
        /// 0 when the volume input of the movement is valid; 1 when the total is below zero, 2 when
        /// class percentages do not add up to 100, 3 when a class volume is negative.
        /// </summary>
        public int VolumeInputErrorCode
        {
            get
            {
                List<Movement_vehicle_od_mc> classes = ExistingMovVehODMCs.ToList();
                if (classes.Any(m => m.Volume < 0))
                    return 3;
                if (Site != null && Site.Volume_data_method != default(enumSIVolumeDataMethods))
                {
                    if (Total_volume < 0)
                        return 1;
                    if (Total_volume > 0 && Math.Abs(classes.Sum(m => m.Volume) - 100.0) > 0.01)
                        return 2;
                }
                return 0;
            }
        }

        public double Flow_scale => ExistingMovVehODMCs.Select(m => (double)m.Flow_scale).DefaultIfEmpty(100).Average();
        public double Growth_rate => ExistingMovVehODMCs.Select(m => (double)m.Growth_rate).DefaultIfEmpty(0).Average();
        public double Peak_flow_factor => ExistingMovVehODMCs.Select(m => (double)m.Peak_flow_factor).DefaultIfEmpty(100).Average();
        public double Occupancy => ExistingMovVehODMCs.Select(m => (double)m.Occupancy).DefaultIfEmpty(0).Average();

        public void NotifyVolumeDialogDataChanged()
        {
            SendPropertyChanged(nameof(Total_volume));
            SendPropertyChanged(nameof(ExistingMovVehODMCs));
            SendPropertyChanged(nameof(VolumeInputErrorCode));
        }

        #endregion

        #region Legs and turns

        public Leg OriginLeg
        {
            get { return Site?.Legs.FirstOrDefault(l => l.Orientation == Origin); }
        }

        public Leg DestinationLeg
        {
            get { return Site?.Legs.FirstOrDefault(l => l.Orientation == Destination); }
        }

        public string OriginName
        {
            get { return OriginLeg?.Name ?? Leg.OrientationFullName(Origin); }
        }

        /// <summary>
        /// The turn from origin to destination in 45 degree steps, counted round from the origin
        /// (0 a U-turn, 4 straight ahead).
        /// </summary>
        public static int CovertODToLocalTurn(int origin, int destination)
        {
            int turn = (origin - destination) % 8;
            return turn < 0 ? turn + 8 : turn;
        }

        public int LocalDestination
        {
            get { return CovertODToLocalTurn((int)Origin, (int)Destination); }
        }

        /// <summary>
        /// LocalDestination, with the U-turn last under the drive-on-left rule.
        /// </summary>
        public int LocalDestinationForSorting
        {
            get { int turn = LocalDestination; return turn == 0 && Site != null && Site.Driveonleft ? 8 : turn; }
        }

        /// <summary>
        /// The name of the turn ("Left", "Through", "U-Turn", ...).
        /// </summary>
        public string ODMovName
        {
            get { return SIResourceManager.GetStringResource("enumSILocalTurnName_" + LocalDestination) ?? LocalDestination.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }

        public bool IsOriginLegPossible
        {
            get { return OriginLeg != null && OriginLeg.HasApproachLane; }
        }

        public bool IsDestinationLegPossible
        {
            get { return DestinationLeg != null && DestinationLeg.HasExitLane; }
        }

        /// <summary>
        /// Whether the geometry allows the movement: an approach lane at the origin and an exit lane
        /// at the destination (and no U-turn along the freeway of an interchange).
        /// </summary>
        public bool IsPossible
        {
            get
            {
                if (Site == null)
                    return false;
                if (Site.IsSPUI)
                {
                    enumSILegOrientations freeway = Site.Freeway_orientation;
                    enumSILegOrientations reverse = Leg.OrientationAt(Leg.OrientationAngle(freeway) + 180);
                    if ((Origin == freeway && Destination == reverse) || (Origin == reverse && Destination == freeway))
                        return false;
                }
                return IsOriginLegPossible && IsDestinationLegPossible;
            }
        }

        public bool IsPossibleAndExisting
        {
            get { return IsPossible && Exists; }
        }

        /// <summary>
        /// The approach lanes whose lane movements serve this movement.
        /// </summary>
        private IEnumerable<Lane> ServingLanes
        {
            get
            {
                Leg origin = OriginLeg;
                return origin == null ? Enumerable.Empty<Lane>()
                    : origin.ApproachLanes.Where(l => l.LaneApproach != null && l.LaneApproach.Lane_approach_movements.Any(m => m.Destination == Destination && m.HasMovMC)).ToList();
            }
        }

        public bool HasLowAngleSlip
        {
            get { return ServingLanes.Any(l => l.Type == Lane.TypeLowAngleSlip); }
        }

        public bool HasHighAngleSlip
        {
            get { return ServingLanes.Any(l => l.Type == Lane.TypeSlip); }
        }

        public bool HasContinuousControl
        {
            get { return ServingLanes.Any(l => l.Control_type == Lane.ContinuousControlType); }
        }

        public bool HasNonContinuousControl
        {
            get { return ServingLanes.Any(l => l.Control_type != Lane.ContinuousControlType); }
        }

        /// <summary>
        /// The control the movement meets: continuous where a continuous lane serves it, else that of
        /// the site.
        /// </summary>
        public enumSIMovementControlTypes EffectiveControl
        {
            get
            {
                if (HasContinuousControl && !HasNonContinuousControl)
                    return enumSIMovementControlTypes.Continuous;
                if (Site == null)
                    return enumSIMovementControlTypes.Unsignalised;
                if (Site.IsSignals)
                    return enumSIMovementControlTypes.Signalised;
                if (Site.isTwoWayStop || Site.IsAWS)
                    return enumSIMovementControlTypes.Stop;
                return enumSIMovementControlTypes.GiveWay;
            }
        }

        public bool IsFreewayApproachRamp
        {
            get { return Site != null && Site.IsFreewayWithRamps && !OriginLeg_IsFreeway && DestinationLeg_IsFreeway; }
        }

        public bool IsFreewayExitRamp
        {
            get { return Site != null && Site.IsFreewayWithRamps && OriginLeg_IsFreeway && !DestinationLeg_IsFreeway; }
        }

        public bool IsApproachFromFreeway
        {
            get { return OriginLeg_IsFreeway; }
        }

        public bool IsExitToFreeway
        {
            get { return DestinationLeg_IsFreeway; }
        }

        private bool OriginLeg_IsFreeway => Site != null && Site.CheckFreewayAligned(Origin);

        private bool DestinationLeg_IsFreeway => Site != null && Site.CheckFreewayAligned(Destination);

        /// <summary>
        /// A right turn under the drive-on-right rule (a left turn under drive-on-left) can turn on
        /// red at signals.
        /// </summary>
        public bool IsTurnOnRedPossible
        {
            get
            {
                if (Site == null || !Site.IsSignals)
                    return false;
                int turn = LocalDestination;
                return Site.Driveonleft ? turn > 4 : turn > 0 && turn < 4;
            }
        }

        #endregion

        #region Opposing movements

        private HashSet<Opposingmovement_vehicle> _Opposingmovement_vehicles;

        public HashSet<Opposingmovement_vehicle> OpposingMovementVehs
        {
            get { return LoadChildren(ref _Opposingmovement_vehicles, Entity.Opposingmovement_vehicles, e => new Opposingmovement_vehicle(e) { _Movement_vehicle_od = this }); }
        }

        private HashSet<Opposingmovement_ped> _Opposingmovement_peds;

        internal HashSet<Opposingmovement_ped> Opposingmovement_peds
        {
            get { return LoadChildren(ref _Opposingmovement_peds, Entity.Opposingmovement_peds, e => new Opposingmovement_ped(e) { _Movement_vehicle_od = this }); }
        }

        public IEnumerable<Opposingmovement_ped> CurrentVersionOpposingMovementPeds
        {
            get { return Opposingmovement_peds.ToList(); }
        }

        /// <summary>
        /// A movement is opposed when some other movement opposes it.
        /// </summary>
        public bool IsOpposed
        {
            get { return OpposingMovementVehs.Any(o => o.Opposing) || Opposingmovement_peds.Any(o => o.Opposing); }
        }

        #endregion

        /// <summary>
        /// Takes the model's gap acceptance values again.
        /// </summary>
        internal void ResetGapAcceptanceData()
        {
            Entity.Is_gap_acceptance_usergiven = false;
            object model = Site?.Model?.ModelMovementVehicleOD;
            ParameterCopier.Copy(model, this, nameof(Critical_gap), nameof(Followup_headway), nameof(End_departures), nameof(Exit_flow_effect));
        }
        public bool Is_gap_acceptance_usergiven { get => Entity.Is_gap_acceptance_usergiven; set => Set(Entity.Is_gap_acceptance_usergiven, value, v => Entity.Is_gap_acceptance_usergiven = v, nameof(Is_gap_acceptance_usergiven)); }
        public float Minimum_departures { get => Entity.Minimum_departures; set => Set(Entity.Minimum_departures, value, v => Entity.Minimum_departures = v, nameof(Minimum_departures)); }
        public int Staged_crossing_type { get => Entity.Staged_crossing_type; set => Set(Entity.Staged_crossing_type, value, v => Entity.Staged_crossing_type = v, nameof(Staged_crossing_type)); }
    }
}
