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
            : this(null)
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
            : this(null)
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
        // The LTR movement ID the movement definitions window edits (its stored column).
        public string DisplayLTRId_forUI { get => Entity.Display_ltr_id; set => Set(Entity.Display_ltr_id, value, v => Entity.Display_ltr_id = v, nameof(DisplayLTRId_forUI)); }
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

        /// <summary>
        /// The class outputs of this movement in the site's most recent output set (its existing
        /// classes, by class); none without outputs.
        /// </summary>
        public IEnumerable<Output_movement_vehicle_od_mc> SortedExistingOutputMovVehODMCs
        {
            get
            {
                return Site?.Outputset_Mostrecent?.Output_movement_vehicle_ods
                    .FirstOrDefault(o => o.Origin == Origin && o.Destination == Destination)?
                    .SortedExistingOutputMovVehODMCs ?? Enumerable.Empty<Output_movement_vehicle_od_mc>();
            }
        }

        /// <summary>
        /// The volume of the movement in vehicles: the sum of its classes' volumes in vehicles
        /// (under every volume data method). Given (as the quick input gives it), the light
        /// vehicles take the remainder, as under the total and vehicles form.
        /// </summary>
        public double VolumeTotalForSeparate
        {
            get { return ExistingMovVehODMCs.Sum(m => m.VolumeForSeparate); }
            set { VolumeTotalForTotalVeh = value; }
        }

        /// <summary>
        /// The movement's total in vehicles as the total and vehicles form enters it: the light
        /// vehicles take the remainder after the other classes.
        /// </summary>
        public double VolumeTotalForTotalVeh
        {
            get { return Total_volume; }
            set { Total_volume = value; CalculateLightVehicles(); }
        }

        /// <summary>
        /// The movement's total in vehicles as the percentage form enters it: the other classes
        /// keep their shares of it, and the light vehicles take the remainder.
        /// </summary>
        public double VolumeTotalForPercentage
        {
            get { return Total_volume; }
            set
            {
                double previous = Total_volume;
                foreach (Movement_vehicle_od_mc mc in ExistingMovVehODMCs.Where(m => m.MC_class != Movement_class.LV))
                    mc.Volume = previous == 0 ? 0 : mc.Volume * value / previous;
                VolumeTotalForTotalVeh = value;
            }
        }

        /// <summary>
        /// The light vehicles are the remainder of the total after the other classes (the
        /// percentage and total and vehicles forms).
        /// </summary>
        public void CalculateLightVehicles()
        {
            Movement_vehicle_od_mc lightVehicles = ExistingMovVehODMCs.FirstOrDefault(m => m.MC_class == Movement_class.LV);
            if (lightVehicles != null)
                lightVehicles.Volume = Total_volume - ExistingMovVehODMCs.Where(m => m != lightVehicles).Sum(m => m.Volume);
        }

        public bool HasMovMC
        {
            get { return Movement_vehicle_od_mcs.Any(m => m.Exists && m.Movement_class != null && m.Movement_class.Is_included); }
        }

        /// <summary>
        /// Raised when the total volume of the movement changes.
        /// </summary>
        public event EventHandler eventVolumeUpdated;

        /// <summary>
        /// A total change shows in the total's forms and in the classes' shares of it.
        /// </summary>
        protected override void SendPropertyChanged(string propertyName)
        {
            base.SendPropertyChanged(propertyName);
            if (propertyName == nameof(Total_volume))
            {
                base.SendPropertyChanged(nameof(VolumeTotalForSeparate));
                base.SendPropertyChanged(nameof(VolumeTotalForTotalVeh));
                base.SendPropertyChanged(nameof(VolumeTotalForPercentage));
                foreach (Movement_vehicle_od_mc mc in Movement_vehicle_od_mcs)
                    mc.NotifyVolumeFormsChanged();
                eventVolumeUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public void CalculateTotalVolume()
        {
            Total_volume = ExistingMovVehODMCs.Sum(m => m.Volume);
        }

        /// <summary>
        /// 0 when the volume input of the movement is valid; 1 when the total is below zero, 2 when
        /// the class volumes do not add up to the total (under the percentage and total and
        /// vehicles methods), 3 when a class volume is negative.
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
                    if (Total_volume > 0 && Math.Abs(classes.Sum(m => m.Volume) - Total_volume) > 0.01)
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

        public enumSILocalTurns LocalDestination
        {
            get { return (enumSILocalTurns)CovertODToLocalTurn((int)Origin, (int)Destination); }
        }

        /// <summary>
        /// LocalDestination, with the U-turn last under the drive-on-left rule.
        /// </summary>
        public int LocalDestinationForSorting
        {
            get { int turn = (int)LocalDestination; return turn == 0 && Site != null && Site.Driveonleft ? 8 : turn; }
        }

        /// <summary>
        /// The name of the turn ("Left", "Through", "U-Turn", ...).
        /// </summary>
        public string ODMovName
        {
            get { return SIResourceManager.GetStringResource("enumSILocalTurnName_" + (int)LocalDestination) ?? ((int)LocalDestination).ToString(System.Globalization.CultureInfo.InvariantCulture); }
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
        /// The control the movement meets: continuous where a continuous lane serves it; at signals,
        /// give way where only give-way slip lanes serve it, else permitted by the signals; else that
        /// of the site.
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
                    return ServingLanes.Any() && ServingLanes.All(l => l.IsSlipLane && l.LaneApproach != null && l.LaneApproach.Slip_control_type == Lane_approach.SignalControlType.GiveWay)
                        ? enumSIMovementControlTypes.GiveWay : enumSIMovementControlTypes.Permitted;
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
                int turn = (int)LocalDestination;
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

        public void AddOpposingmovement_vehicle(Opposingmovement_vehicle opposing)
        {
            opposing._Movement_vehicle_od = this;
            AddChild(OpposingMovementVehs, Entity.Opposingmovement_vehicles, opposing, opposing.Entity);
        }

        private HashSet<Opposingmovement_ped> _Opposingmovement_peds;

        internal HashSet<Opposingmovement_ped> Opposingmovement_peds
        {
            get { return LoadChildren(ref _Opposingmovement_peds, Entity.Opposingmovement_peds, e => new Opposingmovement_ped(e) { _Movement_vehicle_od = this }); }
        }

        public void AddOpposingmovement_ped(Opposingmovement_ped opposing)
        {
            opposing._Movement_vehicle_od = this;
            AddChild(Opposingmovement_peds, Entity.Opposingmovement_peds, opposing, opposing.Entity);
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
        /// Gives the movement a new movement's gap acceptance values again: 0, as the model's
        /// movement record holds none of them.
        /// </summary>
        internal void ResetGapAcceptanceData()
        {
            Entity.Is_gap_acceptance_usergiven = false;
            Critical_gap = Followup_headway = End_departures = Exit_flow_effect = Minimum_departures = 0;
        }

        /// <summary>
        /// Gives the movement the model's gap-acceptance values for a zebra crossing again.
        /// </summary>
        public void ResetGapAcceptanceZebraData()
        {
            ParameterCopier.Copy(Site?.Model?.ModelMovementVehicleOD, Entity, nameof(Entity.Zebra_ped_critical_gap), nameof(Entity.Zebra_ped_followup_headway), nameof(Entity.Zebra_ped_gap_acceptance_option), nameof(Entity.Zebra_ped_minimum_departures));
        }
        public bool Is_gap_acceptance_usergiven { get => Entity.Is_gap_acceptance_usergiven; set => Set(Entity.Is_gap_acceptance_usergiven, value, v => Entity.Is_gap_acceptance_usergiven = v, nameof(Is_gap_acceptance_usergiven)); }
        public float Minimum_departures { get => Entity.Minimum_departures; set => Set(Entity.Minimum_departures, value, v => Entity.Minimum_departures = v, nameof(Minimum_departures)); }
        public int Staged_crossing_type { get => Entity.Staged_crossing_type; set => Set(Entity.Staged_crossing_type, value, v => Entity.Staged_crossing_type = v, nameof(Staged_crossing_type)); }
        public float Approach_speed { get => Entity.Approach_speed; set => Set(Entity.Approach_speed, value, v => Entity.Approach_speed = v, nameof(Approach_speed)); }
        public float Exit_speed { get => Entity.Exit_speed; set => Set(Entity.Exit_speed, value, v => Entity.Exit_speed = v, nameof(Exit_speed)); }
        public float Negotiation_speed { get => Entity.Negotiation_speed; set => Set(Entity.Negotiation_speed, value, v => Entity.Negotiation_speed = v, nameof(Negotiation_speed)); }
        public bool Negotiation_speed_user { get => Entity.Negotiation_speed_user; set => Set(Entity.Negotiation_speed_user, value, v => Entity.Negotiation_speed_user = v, nameof(Negotiation_speed_user)); }
        public float Negotiation_distance { get => Entity.Negotiation_distance; set => Set(Entity.Negotiation_distance, value, v => Entity.Negotiation_distance = v, nameof(Negotiation_distance)); }
        public bool Negotiation_distance_user { get => Entity.Negotiation_distance_user; set => Set(Entity.Negotiation_distance_user, value, v => Entity.Negotiation_distance_user = v, nameof(Negotiation_distance_user)); }
        public int Negotiation_radius_option { get => Entity.Negotiation_radius_option; set => Set(Entity.Negotiation_radius_option, value, v => Entity.Negotiation_radius_option = v, nameof(Negotiation_radius_option)); }
        public float Negotiation_radius { get => Entity.Negotiation_radius; set => Set(Entity.Negotiation_radius, value, v => Entity.Negotiation_radius = v, nameof(Negotiation_radius)); }
        public float Exit_distance { get => Entity.Exit_distance; set => Set(Entity.Exit_distance, value, v => Entity.Exit_distance = v, nameof(Exit_distance)); }
        public bool Exit_distance_user { get => Entity.Exit_distance_user; set => Set(Entity.Exit_distance_user, value, v => Entity.Exit_distance_user = v, nameof(Exit_distance_user)); }
        public int Coordination_type { get => Entity.Coordination_type; set => Set(Entity.Coordination_type, value, v => Entity.Coordination_type = v, nameof(Coordination_type)); }
        public int Arrival_type { get => Entity.Arrival_type; set => Set(Entity.Arrival_type, value, v => Entity.Arrival_type = v, nameof(Arrival_type)); }
        public float Arrival_percentage { get => Entity.Arrival_percentage; set => Set(Entity.Arrival_percentage, value, v => Entity.Arrival_percentage = v, nameof(Arrival_percentage)); }
        public int Stopline_travel_time { get => Entity.Stopline_travel_time; set => Set(Entity.Stopline_travel_time, value, v => Entity.Stopline_travel_time = v, nameof(Stopline_travel_time)); }
        public bool Stopline_travel_time_user { get => Entity.Stopline_travel_time_user; set => Set(Entity.Stopline_travel_time_user, value, v => Entity.Stopline_travel_time_user = v, nameof(Stopline_travel_time_user)); }
        public bool Turn_on_red { get => Entity.Turn_on_red; set => Set(Entity.Turn_on_red, value, v => Entity.Turn_on_red = v, nameof(Turn_on_red)); }
        public bool Is_high_priority { get => Entity.Is_high_priority; set => Set(Entity.Is_high_priority, value, v => Entity.Is_high_priority = v, nameof(Is_high_priority)); }
        public int Start_loss { get => Entity.Start_loss; set => Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        public int End_gain { get => Entity.End_gain; set => Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        public int Minimum_green_time { get => Entity.Minimum_green_time; set => Set(Entity.Minimum_green_time, value, v => Entity.Minimum_green_time = v, nameof(Minimum_green_time)); }
        public bool Minimum_green_time_user { get => Entity.Minimum_green_time_user; set => Set(Entity.Minimum_green_time_user, value, v => Entity.Minimum_green_time_user = v, nameof(Minimum_green_time_user)); }
        public int Maximum_green_time { get => Entity.Maximum_green_time; set => Set(Entity.Maximum_green_time, value, v => Entity.Maximum_green_time = v, nameof(Maximum_green_time)); }
        public bool Maximum_green_time_user { get => Entity.Maximum_green_time_user; set => Set(Entity.Maximum_green_time_user, value, v => Entity.Maximum_green_time_user = v, nameof(Maximum_green_time_user)); }
        public int Phase_actuation_option { get => Entity.Phase_actuation_option; set => Set(Entity.Phase_actuation_option, value, v => Entity.Phase_actuation_option = v, nameof(Phase_actuation_option)); }
        public float Phase_actuation_percent { get => Entity.Phase_actuation_percent; set => Set(Entity.Phase_actuation_percent, value, v => Entity.Phase_actuation_percent = v, nameof(Phase_actuation_percent)); }
        public float Zebra_ped_critical_gap { get => Entity.Zebra_ped_critical_gap; set => Set(Entity.Zebra_ped_critical_gap, value, v => Entity.Zebra_ped_critical_gap = v, nameof(Zebra_ped_critical_gap)); }
        public float Zebra_ped_followup_headway { get => Entity.Zebra_ped_followup_headway; set => Set(Entity.Zebra_ped_followup_headway, value, v => Entity.Zebra_ped_followup_headway = v, nameof(Zebra_ped_followup_headway)); }
        public int Zebra_ped_gap_acceptance_option { get => Entity.Zebra_ped_gap_acceptance_option; set => Set(Entity.Zebra_ped_gap_acceptance_option, value, v => Entity.Zebra_ped_gap_acceptance_option = v, nameof(Zebra_ped_gap_acceptance_option)); }
        public float Zebra_ped_minimum_departures { get => Entity.Zebra_ped_minimum_departures; set => Set(Entity.Zebra_ped_minimum_departures, value, v => Entity.Zebra_ped_minimum_departures = v, nameof(Zebra_ped_minimum_departures)); }

        /// <summary>
        /// The cell of the volume grids: the row of the origin leg and the column of the
        /// destination.
        /// </summary>
        public int EditRow
        {
            get { return (int)Origin; }
        }

        public int EditCol
        {
            get { return (int)Destination; }
        }
    }
}
