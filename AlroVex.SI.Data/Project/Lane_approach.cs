using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The approach data of an approach lane: saturation flow, utilisation, short lane and slip lane
    /// settings, and the movements (by destination) the lane serves.
    /// </summary>
    public partial class Lane_approach : EntityWrapper<AlroVex.SI.Entities.ProjectDB.Lane_approach>
    {
        public Lane_approach()
            : this(null)
        {
        }

        public Lane_approach(AlroVex.SI.Entities.ProjectDB.Lane_approach entity)
            : base(entity)
        {
        }

        /// <summary>
        /// The values of Slip_control_type.
        /// </summary>
        public static class SignalControlType
        {
            public const int SignalControlled = 0;
            public const int GiveWay = 1;
            public const int Continuous = 2;
        }

        public int Slip_control_type { get => Entity.Slip_control_type; set => Set(Entity.Slip_control_type, value, v => Entity.Slip_control_type = v, nameof(Slip_control_type)); }
        public int Shortlane_capacity_option { get => Entity.Shortlane_capacity_option; set => Set(Entity.Shortlane_capacity_option, value, v => Entity.Shortlane_capacity_option = v, nameof(Shortlane_capacity_option)); }
        public bool Buses_stopping_user { get => Entity.Buses_stopping_user; set => Set(Entity.Buses_stopping_user, value, v => Entity.Buses_stopping_user = v, nameof(Buses_stopping_user)); }
        public bool Delay_model_param_user { get => Entity.Delay_model_param_user; set => Set(Entity.Delay_model_param_user, value, v => Entity.Delay_model_param_user = v, nameof(Delay_model_param_user)); }
        public bool Is_satn_flow_estimation_applied { get => Entity.Is_satn_flow_estimation_applied; set => Set(Entity.Is_satn_flow_estimation_applied, value, v => Entity.Is_satn_flow_estimation_applied = v, nameof(Is_satn_flow_estimation_applied)); }
        public bool Parking_manoeuvres_user { get => Entity.Parking_manoeuvres_user; set => Set(Entity.Parking_manoeuvres_user, value, v => Entity.Parking_manoeuvres_user = v, nameof(Parking_manoeuvres_user)); }
        public bool Saturation_speed_user { get => Entity.Saturation_speed_user; set => Set(Entity.Saturation_speed_user, value, v => Entity.Saturation_speed_user = v, nameof(Saturation_speed_user)); }
        public bool Utilisation_user { get => Entity.Utilisation_user; set => Set(Entity.Utilisation_user, value, v => Entity.Utilisation_user = v, nameof(Utilisation_user)); }
        public int Basic_saturation_flow { get => Entity.Basic_saturation_flow; set => Set(Entity.Basic_saturation_flow, value, v => Entity.Basic_saturation_flow = v, nameof(Basic_saturation_flow)); }
        public float Saturation_flow_rate { get => Entity.Saturation_flow_rate; set => Set(Entity.Saturation_flow_rate, value, v => Entity.Saturation_flow_rate = v, nameof(Saturation_flow_rate)); }
        public float Utilisation { get => Entity.Utilisation; set => Set(Entity.Utilisation, value, v => Entity.Utilisation = v, nameof(Utilisation)); }

        internal Lane _Lane;

        public Lane Lane
        {
            get { return _Lane; }
        }

        private HashSet<Lane_approach_movement> _Lane_approach_movements;

        public HashSet<Lane_approach_movement> Lane_approach_movements
        {
            get { return LoadChildren(ref _Lane_approach_movements, Entity.Lane_approach_movements, e => new Lane_approach_movement(e) { _Lane_approach = this }); }
        }

        internal void AddLane_approach_movement(Lane_approach_movement movement)
        {
            movement._Lane_approach = this;
            AddChild(Lane_approach_movements, Entity.Lane_approach_movements, movement, movement.Entity);
        }

        /// <summary>
        /// New approach data with the model's lane approach defaults.
        /// </summary>
        internal static Lane_approach FromModel(Model model)
        {
            var approach = new Lane_approach();
            object modelApproach = model?.ModelLaneApproach;
            if (modelApproach != null)
                ObjectReflector.CopySIDataClassToClass(modelApproach, approach, false, new string[] { "Lane_approach_id", "Lane_id" });
            return approach;
        }

        /// <summary>
        /// A lane is shared when it serves more than one possible movement.
        /// </summary>
        public bool IsShared
        {
            get { return Lane_approach_movements.Count(m => m.IsPossible && m.HasMovMC) > 1; }
        }

        public bool IsSlipLane
        {
            get { return Lane != null && Lane.IsSlipLane; }
        }

        public bool IsExclusiveSlipLane
        {
            get { return IsSlipLane && !IsShared; }
        }

        public bool IsSharedSlipLane
        {
            get { return IsSlipLane && IsShared; }
        }

        /// <summary>
        /// The turn of the slip lane: the local turn of the first movement it serves, on the kerb
        /// side of the drive rule.
        /// </summary>
        private int SlipTurn
        {
            get { return SortedPossibleLaneApproachMovements_AllMC.Select(m => m.LocalDestination).DefaultIfEmpty(0).First(); }
        }

        /// <summary>
        /// A slip lane for left turns (local turns 5 to 7, to the left of straight ahead at 4).
        /// </summary>
        public bool IsLeftSlip
        {
            get { return IsSlipLane && SlipTurn > 4; }
        }

        public bool IsRightSlip
        {
            get { return IsSlipLane && SlipTurn > 0 && SlipTurn < 4; }
        }

        /// <summary>
        /// The destination of a low-angle slip lane; null for any other lane.
        /// </summary>
        public enumSILegOrientations? LowAngleSlipDestination
        {
            get
            {
                if (Lane == null || Lane.Type != Lane.TypeLowAngleSlip)
                    return null;
                Lane_approach_movement movement = SortedPossibleLaneApproachMovements_AllMC.FirstOrDefault();
                return movement?.Destination;
            }
        }

        public IEnumerable<Lane_approach_movement> SortedPossibleLaneApproachMovements
        {
            get { return Lane_approach_movements.Where(m => m.IsPossible).OrderBy(m => m.LocalDestinationForSorting).ToList(); }
        }

        public IEnumerable<Lane_approach_movement> SortedPossibleLaneApproachMovements_AllMC
        {
            get { return SortedPossibleLaneApproachMovements.Where(m => m.HasMovMC).ToList(); }
        }

        /// <summary>
        /// The possible movements of the lane that the movement class selected in the site's
        /// dialogs uses (as SortedPossibleLaneApproachMovements_AllMC gives those of any included
        /// class); the lane movements dialog lists their flow proportions.
        /// </summary>
        public IEnumerable<Lane_approach_movement> SortedPossibleLaneApproachMovements_CurrentMC
        {
            get { return SortedPossibleLaneApproachMovements.Where(m => m.HasCurrentMCMov).ToList(); }
        }

        /// <summary>
        /// The movements of the lane that some class uses.
        /// </summary>
        public IEnumerable<Lane_approach_movement> SortedExistingLaneApproachMovements
        {
            get { return SortedPossibleLaneApproachMovements.Where(m => m.HasMovMC).ToList(); }
        }

        /// <summary>
        /// The movements of the lane that the class uses.
        /// </summary>
        public IEnumerable<Lane_approach_movement> GetSortedLaneApproachMovbyMC(Movement_class mc)
        {
            return SortedPossibleLaneApproachMovements.Where(m => m.Lane_approach_movement_mcs.Any(x => x.Exists && x.Movement_class == mc)).ToList();
        }

        /// <summary>
        /// True for a slip lane under sign control (give way).
        /// </summary>
        public bool HasSignControlledSlipLane
        {
            get { return IsSlipLane && Slip_control_type == SignalControlType.GiveWay; }
        }

        /// <summary>
        /// True for a slip lane whose movements all have no free queue.
        /// </summary>
        public bool SlipLaneHasAllEmptyFreeQueueMovements
        {
            get { return IsSlipLane && SortedExistingLaneApproachMovements.Any() && SortedExistingLaneApproachMovements.All(m => m.Free_queue == 0); }
        }

        /// <summary>
        /// True for a shared lane of a leg with the U-turn before the intersection whose U-turn has
        /// no free queue.
        /// </summary>
        public bool SharedLanesUTurnBeforeIntersectionHaveAllEmptyFreeQueueMovements
        {
            get
            {
                Leg leg = Lane?.Leg;
                if (leg == null || IsSlipLane || !IsShared || !leg.Is_uturn_before_intersection)
                    return false;
                List<Lane_approach_movement> uTurns = SortedExistingLaneApproachMovements.Where(m => m.Destination == leg.Orientation).ToList();
                return uTurns.Any() && uTurns.All(m => m.Free_queue == 0);
            }
        }

        /// <summary>
        /// Tells the displays that the movements the lane serves changed.
        /// </summary>
        public void NotifyLaneDisciplineChanged()
        {
            SendPropertyChanged(nameof(SortedExistingLaneApproachMovements));
            SendPropertyChanged(nameof(SortedPossibleLaneApproachMovements_CurrentMC));
            SendPropertyChanged(nameof(SortedPossibleLaneApproachMovements_AllMC));
        }

        private IEnumerable<Lane_approach_movement_mc> ForClass(int mcClass)
        {
            return SortedPossibleLaneApproachMovements.SelectMany(m => m.Lane_approach_movement_mcs).Where(mc => mc.MC_class == mcClass).ToList();
        }

        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_LV => ForClass(Movement_class.LV);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_HV => ForClass(Movement_class.HV);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_B => ForClass(Movement_class.B);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_C => ForClass(Movement_class.C);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_T => ForClass(Movement_class.T);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_TR => ForClass(Movement_class.TR);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_U1 => ForClass(Movement_class.U1);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_U2 => ForClass(Movement_class.U1 + 1);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_U3 => ForClass(Movement_class.U1 + 2);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_U4 => ForClass(Movement_class.U1 + 3);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_U5 => ForClass(Movement_class.U1 + 4);
        public IEnumerable<Lane_approach_movement_mc> SortedPossibleLaneApproachMovements_U6 => ForClass(Movement_class.U1 + 5);
        public int Buses_stopping { get => Entity.Buses_stopping; set => Set(Entity.Buses_stopping, value, v => Entity.Buses_stopping = v, nameof(Buses_stopping)); }
        public float Capacity_adjustment { get => Entity.Capacity_adjustment; set => Set(Entity.Capacity_adjustment, value, v => Entity.Capacity_adjustment = v, nameof(Capacity_adjustment)); }
        public float Delay_model_param { get => Entity.Delay_model_param; set => Set(Entity.Delay_model_param, value, v => Entity.Delay_model_param = v, nameof(Delay_model_param)); }
        public float Departure_headway_awsc { get => Entity.Departure_headway_awsc; set => Set(Entity.Departure_headway_awsc, value, v => Entity.Departure_headway_awsc = v, nameof(Departure_headway_awsc)); }
        public float Initial_demand_vol { get => Entity.Initial_demand_vol; set => Set(Entity.Initial_demand_vol, value, v => Entity.Initial_demand_vol = v, nameof(Initial_demand_vol)); }
        public bool Is_capacity_adj_for_network { get => Entity.Is_capacity_adj_for_network; set => Set(Entity.Is_capacity_adj_for_network, value, v => Entity.Is_capacity_adj_for_network = v, nameof(Is_capacity_adj_for_network)); }
        public bool Is_dominant_lane { get => Entity.Is_dominant_lane; set => Set(Entity.Is_dominant_lane, value, v => Entity.Is_dominant_lane = v, nameof(Is_dominant_lane)); }
        public bool Is_sliplane_excluded_from_signal_analysis { get => Entity.Is_sliplane_excluded_from_signal_analysis; set => Set(Entity.Is_sliplane_excluded_from_signal_analysis, value, v => Entity.Is_sliplane_excluded_from_signal_analysis = v, nameof(Is_sliplane_excluded_from_signal_analysis)); }
        public bool Is_sliplane_included_in_entry_lane_count { get => Entity.Is_sliplane_included_in_entry_lane_count; set => Set(Entity.Is_sliplane_included_in_entry_lane_count, value, v => Entity.Is_sliplane_included_in_entry_lane_count = v, nameof(Is_sliplane_included_in_entry_lane_count)); }
        public int Parking_manoeuvres { get => Entity.Parking_manoeuvres; set => Set(Entity.Parking_manoeuvres, value, v => Entity.Parking_manoeuvres = v, nameof(Parking_manoeuvres)); }
        public float Saturation_speed { get => Entity.Saturation_speed; set => Set(Entity.Saturation_speed, value, v => Entity.Saturation_speed = v, nameof(Saturation_speed)); }
        public float Shortlane_capacity_factor { get => Entity.Shortlane_capacity_factor; set => Set(Entity.Shortlane_capacity_factor, value, v => Entity.Shortlane_capacity_factor = v, nameof(Shortlane_capacity_factor)); }
    }
}
