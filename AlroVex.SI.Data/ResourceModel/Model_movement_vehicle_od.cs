using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_vehicle_od record of the resource database.
    /// </summary>
    public partial class Model_movement_vehicle_od : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od>
    {
        public Model_movement_vehicle_od()
            : this(null)
        {
        }

        public Model_movement_vehicle_od(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od entity)
            : base(entity)
        {
        }

        public float Approach_distance
        {
            get { return Entity.Approach_distance; }
            set { Set(Entity.Approach_distance, value, v => Entity.Approach_distance = v, nameof(Approach_distance)); }
        }

        public bool Approach_distance_user
        {
            get { return Entity.Approach_distance_user; }
            set { Set(Entity.Approach_distance_user, value, v => Entity.Approach_distance_user = v, nameof(Approach_distance_user)); }
        }

        public float Arrival_percentage
        {
            get { return Entity.Arrival_percentage; }
            set { Set(Entity.Arrival_percentage, value, v => Entity.Arrival_percentage = v, nameof(Arrival_percentage)); }
        }

        public int Arrival_type
        {
            get { return Entity.Arrival_type; }
            set { Set(Entity.Arrival_type, value, v => Entity.Arrival_type = v, nameof(Arrival_type)); }
        }

        public int Coordination_type
        {
            get { return Entity.Coordination_type; }
            set { Set(Entity.Coordination_type, value, v => Entity.Coordination_type = v, nameof(Coordination_type)); }
        }

        public float Early_cutoff
        {
            get { return Entity.Early_cutoff; }
            set { Set(Entity.Early_cutoff, value, v => Entity.Early_cutoff = v, nameof(Early_cutoff)); }
        }

        public int End_gain
        {
            get { return Entity.End_gain; }
            set { Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        }

        public float Exit_distance
        {
            get { return Entity.Exit_distance; }
            set { Set(Entity.Exit_distance, value, v => Entity.Exit_distance = v, nameof(Exit_distance)); }
        }

        public bool Exit_distance_user
        {
            get { return Entity.Exit_distance_user; }
            set { Set(Entity.Exit_distance_user, value, v => Entity.Exit_distance_user = v, nameof(Exit_distance_user)); }
        }

        public float Extra_midblock_delay
        {
            get { return Entity.Extra_midblock_delay; }
            set { Set(Entity.Extra_midblock_delay, value, v => Entity.Extra_midblock_delay = v, nameof(Extra_midblock_delay)); }
        }

        public float Flow_scale
        {
            get { return Entity.Flow_scale; }
            set { Set(Entity.Flow_scale, value, v => Entity.Flow_scale = v, nameof(Flow_scale)); }
        }

        public float Growth_rate
        {
            get { return Entity.Growth_rate; }
            set { Set(Entity.Growth_rate, value, v => Entity.Growth_rate = v, nameof(Growth_rate)); }
        }

        public bool Has_extra_midblock_delay
        {
            get { return Entity.Has_extra_midblock_delay; }
            set { Set(Entity.Has_extra_midblock_delay, value, v => Entity.Has_extra_midblock_delay = v, nameof(Has_extra_midblock_delay)); }
        }

        public bool Hook_turn
        {
            get { return Entity.Hook_turn; }
            set { Set(Entity.Hook_turn, value, v => Entity.Hook_turn = v, nameof(Hook_turn)); }
        }

        public bool Is_early_cutoff
        {
            get { return Entity.Is_early_cutoff; }
            set { Set(Entity.Is_early_cutoff, value, v => Entity.Is_early_cutoff = v, nameof(Is_early_cutoff)); }
        }

        public bool Is_high_priority
        {
            get { return Entity.Is_high_priority; }
            set { Set(Entity.Is_high_priority, value, v => Entity.Is_high_priority = v, nameof(Is_high_priority)); }
        }

        public bool Is_late_release
        {
            get { return Entity.Is_late_release; }
            set { Set(Entity.Is_late_release, value, v => Entity.Is_late_release = v, nameof(Is_late_release)); }
        }

        public float Late_release
        {
            get { return Entity.Late_release; }
            set { Set(Entity.Late_release, value, v => Entity.Late_release = v, nameof(Late_release)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_movement_vehicle_od_id
        {
            get { return Entity.Model_movement_vehicle_od_id; }
            set { Set(Entity.Model_movement_vehicle_od_id, value, v => Entity.Model_movement_vehicle_od_id = v, nameof(Model_movement_vehicle_od_id)); }
        }

        public float Negotiation_distance
        {
            get { return Entity.Negotiation_distance; }
            set { Set(Entity.Negotiation_distance, value, v => Entity.Negotiation_distance = v, nameof(Negotiation_distance)); }
        }

        public bool Negotiation_distance_user
        {
            get { return Entity.Negotiation_distance_user; }
            set { Set(Entity.Negotiation_distance_user, value, v => Entity.Negotiation_distance_user = v, nameof(Negotiation_distance_user)); }
        }

        public float Negotiation_radius
        {
            get { return Entity.Negotiation_radius; }
            set { Set(Entity.Negotiation_radius, value, v => Entity.Negotiation_radius = v, nameof(Negotiation_radius)); }
        }

        public int Negotiation_radius_option
        {
            get { return Entity.Negotiation_radius_option; }
            set { Set(Entity.Negotiation_radius_option, value, v => Entity.Negotiation_radius_option = v, nameof(Negotiation_radius_option)); }
        }

        public bool Non_actuated
        {
            get { return Entity.Non_actuated; }
            set { Set(Entity.Non_actuated, value, v => Entity.Non_actuated = v, nameof(Non_actuated)); }
        }

        public float Opposing_ped_effect_critical_gap
        {
            get { return Entity.Opposing_ped_effect_critical_gap; }
            set { Set(Entity.Opposing_ped_effect_critical_gap, value, v => Entity.Opposing_ped_effect_critical_gap = v, nameof(Opposing_ped_effect_critical_gap)); }
        }

        public float Opposing_ped_effect_followup_headway
        {
            get { return Entity.Opposing_ped_effect_followup_headway; }
            set { Set(Entity.Opposing_ped_effect_followup_headway, value, v => Entity.Opposing_ped_effect_followup_headway = v, nameof(Opposing_ped_effect_followup_headway)); }
        }

        public int Opposing_ped_effect_option
        {
            get { return Entity.Opposing_ped_effect_option; }
            set { Set(Entity.Opposing_ped_effect_option, value, v => Entity.Opposing_ped_effect_option = v, nameof(Opposing_ped_effect_option)); }
        }

        public int Opposing_ped_effect_option_signals
        {
            get { return Entity.Opposing_ped_effect_option_signals; }
            set { Set(Entity.Opposing_ped_effect_option_signals, value, v => Entity.Opposing_ped_effect_option_signals = v, nameof(Opposing_ped_effect_option_signals)); }
        }

        public float Opposing_ped_effect_start_loss
        {
            get { return Entity.Opposing_ped_effect_start_loss; }
            set { Set(Entity.Opposing_ped_effect_start_loss, value, v => Entity.Opposing_ped_effect_start_loss = v, nameof(Opposing_ped_effect_start_loss)); }
        }

        public float Peak_flow_factor
        {
            get { return Entity.Peak_flow_factor; }
            set { Set(Entity.Peak_flow_factor, value, v => Entity.Peak_flow_factor = v, nameof(Peak_flow_factor)); }
        }

        public int Phase_actuation_option
        {
            get { return Entity.Phase_actuation_option; }
            set { Set(Entity.Phase_actuation_option, value, v => Entity.Phase_actuation_option = v, nameof(Phase_actuation_option)); }
        }

        public float Phase_actuation_percent
        {
            get { return Entity.Phase_actuation_percent; }
            set { Set(Entity.Phase_actuation_percent, value, v => Entity.Phase_actuation_percent = v, nameof(Phase_actuation_percent)); }
        }

        public int Start_loss
        {
            get { return Entity.Start_loss; }
            set { Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        }

        public int Stopline_travel_time
        {
            get { return Entity.Stopline_travel_time; }
            set { Set(Entity.Stopline_travel_time, value, v => Entity.Stopline_travel_time = v, nameof(Stopline_travel_time)); }
        }

        public bool Stopline_travel_time_user
        {
            get { return Entity.Stopline_travel_time_user; }
            set { Set(Entity.Stopline_travel_time_user, value, v => Entity.Stopline_travel_time_user = v, nameof(Stopline_travel_time_user)); }
        }

        public float Turn_radius
        {
            get { return Entity.Turn_radius; }
            set { Set(Entity.Turn_radius, value, v => Entity.Turn_radius = v, nameof(Turn_radius)); }
        }

        public int Turn_veh_effect_option
        {
            get { return Entity.Turn_veh_effect_option; }
            set { Set(Entity.Turn_veh_effect_option, value, v => Entity.Turn_veh_effect_option = v, nameof(Turn_veh_effect_option)); }
        }

        public float Zebra_ped_critical_gap
        {
            get { return Entity.Zebra_ped_critical_gap; }
            set { Set(Entity.Zebra_ped_critical_gap, value, v => Entity.Zebra_ped_critical_gap = v, nameof(Zebra_ped_critical_gap)); }
        }

        public float Zebra_ped_followup_headway
        {
            get { return Entity.Zebra_ped_followup_headway; }
            set { Set(Entity.Zebra_ped_followup_headway, value, v => Entity.Zebra_ped_followup_headway = v, nameof(Zebra_ped_followup_headway)); }
        }

        public int Zebra_ped_gap_acceptance_option
        {
            get { return Entity.Zebra_ped_gap_acceptance_option; }
            set { Set(Entity.Zebra_ped_gap_acceptance_option, value, v => Entity.Zebra_ped_gap_acceptance_option = v, nameof(Zebra_ped_gap_acceptance_option)); }
        }

        public float Zebra_ped_minimum_departures
        {
            get { return Entity.Zebra_ped_minimum_departures; }
            set { Set(Entity.Zebra_ped_minimum_departures, value, v => Entity.Zebra_ped_minimum_departures = v, nameof(Zebra_ped_minimum_departures)); }
        }

        /// <summary>
        /// The model this record belongs to; setting it moves the record (and its stored record)
        /// from the old model's set to the new one's.
        /// </summary>
        public Model Model
        {
            get { return _model; }
            set
            {
                if (ReferenceEquals(_model, value)) return;
                SendPropertyChanging();
                var previous = _model;
                if (previous != null)
                {
                    Entity.Model = null;
                    previous.Entity.Model_movement_vehicle_ods.Remove(Entity);
                    _model = null;
                    previous.Model_movement_vehicle_ods.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_vehicle_ods.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_vehicle_ods.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
