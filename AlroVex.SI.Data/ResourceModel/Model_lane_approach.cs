using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_lane_approach record of the resource database.
    /// </summary>
    public partial class Model_lane_approach : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach>
    {
        public Model_lane_approach()
            : this(null)
        {
        }

        public Model_lane_approach(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_approach entity)
            : base(entity)
        {
        }

        public float Arrival_flow_rate
        {
            get { return Entity.Arrival_flow_rate; }
            set { Set(Entity.Arrival_flow_rate, value, v => Entity.Arrival_flow_rate = v, nameof(Arrival_flow_rate)); }
        }

        public bool Arrival_flow_rate_user
        {
            get { return Entity.Arrival_flow_rate_user; }
            set { Set(Entity.Arrival_flow_rate_user, value, v => Entity.Arrival_flow_rate_user = v, nameof(Arrival_flow_rate_user)); }
        }

        public int Basic_saturation_flow
        {
            get { return Entity.Basic_saturation_flow; }
            set { Set(Entity.Basic_saturation_flow, value, v => Entity.Basic_saturation_flow = v, nameof(Basic_saturation_flow)); }
        }

        public float Bike_box_length
        {
            get { return Entity.Bike_box_length; }
            set { Set(Entity.Bike_box_length, value, v => Entity.Bike_box_length = v, nameof(Bike_box_length)); }
        }

        public int Buses_stopping
        {
            get { return Entity.Buses_stopping; }
            set { Set(Entity.Buses_stopping, value, v => Entity.Buses_stopping = v, nameof(Buses_stopping)); }
        }

        public bool Buses_stopping_user
        {
            get { return Entity.Buses_stopping_user; }
            set { Set(Entity.Buses_stopping_user, value, v => Entity.Buses_stopping_user = v, nameof(Buses_stopping_user)); }
        }

        public float Capacity_adjustment
        {
            get { return Entity.Capacity_adjustment; }
            set { Set(Entity.Capacity_adjustment, value, v => Entity.Capacity_adjustment = v, nameof(Capacity_adjustment)); }
        }

        public float Delay_model_param
        {
            get { return Entity.Delay_model_param; }
            set { Set(Entity.Delay_model_param, value, v => Entity.Delay_model_param = v, nameof(Delay_model_param)); }
        }

        public bool Delay_model_param_user
        {
            get { return Entity.Delay_model_param_user; }
            set { Set(Entity.Delay_model_param_user, value, v => Entity.Delay_model_param_user = v, nameof(Delay_model_param_user)); }
        }

        public float Departure_headway_awsc
        {
            get { return Entity.Departure_headway_awsc; }
            set { Set(Entity.Departure_headway_awsc, value, v => Entity.Departure_headway_awsc = v, nameof(Departure_headway_awsc)); }
        }

        public bool Has_bike_box
        {
            get { return Entity.Has_bike_box; }
            set { Set(Entity.Has_bike_box, value, v => Entity.Has_bike_box = v, nameof(Has_bike_box)); }
        }

        public float Initial_demand_flow_rate
        {
            get { return Entity.Initial_demand_flow_rate; }
            set { Set(Entity.Initial_demand_flow_rate, value, v => Entity.Initial_demand_flow_rate = v, nameof(Initial_demand_flow_rate)); }
        }

        public bool Initial_demand_flow_rate_user
        {
            get { return Entity.Initial_demand_flow_rate_user; }
            set { Set(Entity.Initial_demand_flow_rate_user, value, v => Entity.Initial_demand_flow_rate_user = v, nameof(Initial_demand_flow_rate_user)); }
        }

        public float Initial_demand_vol
        {
            get { return Entity.Initial_demand_vol; }
            set { Set(Entity.Initial_demand_vol, value, v => Entity.Initial_demand_vol = v, nameof(Initial_demand_vol)); }
        }

        public bool Initial_demand_vol_user
        {
            get { return Entity.Initial_demand_vol_user; }
            set { Set(Entity.Initial_demand_vol_user, value, v => Entity.Initial_demand_vol_user = v, nameof(Initial_demand_vol_user)); }
        }

        public bool Is_capacity_adj_for_network
        {
            get { return Entity.Is_capacity_adj_for_network; }
            set { Set(Entity.Is_capacity_adj_for_network, value, v => Entity.Is_capacity_adj_for_network = v, nameof(Is_capacity_adj_for_network)); }
        }

        public bool Is_dominant_lane
        {
            get { return Entity.Is_dominant_lane; }
            set { Set(Entity.Is_dominant_lane, value, v => Entity.Is_dominant_lane = v, nameof(Is_dominant_lane)); }
        }

        public bool Is_satn_flow_estimation_applied
        {
            get { return Entity.Is_satn_flow_estimation_applied; }
            set { Set(Entity.Is_satn_flow_estimation_applied, value, v => Entity.Is_satn_flow_estimation_applied = v, nameof(Is_satn_flow_estimation_applied)); }
        }

        public bool Is_sliplane_excluded_from_signal_analysis
        {
            get { return Entity.Is_sliplane_excluded_from_signal_analysis; }
            set { Set(Entity.Is_sliplane_excluded_from_signal_analysis, value, v => Entity.Is_sliplane_excluded_from_signal_analysis = v, nameof(Is_sliplane_excluded_from_signal_analysis)); }
        }

        public bool Is_sliplane_included_in_entry_lane_count
        {
            get { return Entity.Is_sliplane_included_in_entry_lane_count; }
            set { Set(Entity.Is_sliplane_included_in_entry_lane_count, value, v => Entity.Is_sliplane_included_in_entry_lane_count = v, nameof(Is_sliplane_included_in_entry_lane_count)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_lane_approach_id
        {
            get { return Entity.Model_lane_approach_id; }
            set { Set(Entity.Model_lane_approach_id, value, v => Entity.Model_lane_approach_id = v, nameof(Model_lane_approach_id)); }
        }

        public int Parking_manoeuvres
        {
            get { return Entity.Parking_manoeuvres; }
            set { Set(Entity.Parking_manoeuvres, value, v => Entity.Parking_manoeuvres = v, nameof(Parking_manoeuvres)); }
        }

        public bool Parking_manoeuvres_user
        {
            get { return Entity.Parking_manoeuvres_user; }
            set { Set(Entity.Parking_manoeuvres_user, value, v => Entity.Parking_manoeuvres_user = v, nameof(Parking_manoeuvres_user)); }
        }

        public float Satn_flow_factor_gp1
        {
            get { return Entity.Satn_flow_factor_gp1; }
            set { Set(Entity.Satn_flow_factor_gp1, value, v => Entity.Satn_flow_factor_gp1 = v, nameof(Satn_flow_factor_gp1)); }
        }

        public float Satn_flow_factor_gp2
        {
            get { return Entity.Satn_flow_factor_gp2; }
            set { Set(Entity.Satn_flow_factor_gp2, value, v => Entity.Satn_flow_factor_gp2 = v, nameof(Satn_flow_factor_gp2)); }
        }

        public float Saturation_flow_rate
        {
            get { return Entity.Saturation_flow_rate; }
            set { Set(Entity.Saturation_flow_rate, value, v => Entity.Saturation_flow_rate = v, nameof(Saturation_flow_rate)); }
        }

        public bool Saturation_flow_rate_user
        {
            get { return Entity.Saturation_flow_rate_user; }
            set { Set(Entity.Saturation_flow_rate_user, value, v => Entity.Saturation_flow_rate_user = v, nameof(Saturation_flow_rate_user)); }
        }

        public float Saturation_speed
        {
            get { return Entity.Saturation_speed; }
            set { Set(Entity.Saturation_speed, value, v => Entity.Saturation_speed = v, nameof(Saturation_speed)); }
        }

        public bool Saturation_speed_user
        {
            get { return Entity.Saturation_speed_user; }
            set { Set(Entity.Saturation_speed_user, value, v => Entity.Saturation_speed_user = v, nameof(Saturation_speed_user)); }
        }

        public float Shortlane_capacity_factor
        {
            get { return Entity.Shortlane_capacity_factor; }
            set { Set(Entity.Shortlane_capacity_factor, value, v => Entity.Shortlane_capacity_factor = v, nameof(Shortlane_capacity_factor)); }
        }

        public int Shortlane_capacity_option
        {
            get { return Entity.Shortlane_capacity_option; }
            set { Set(Entity.Shortlane_capacity_option, value, v => Entity.Shortlane_capacity_option = v, nameof(Shortlane_capacity_option)); }
        }

        public bool Shortlane_green_constraint
        {
            get { return Entity.Shortlane_green_constraint; }
            set { Set(Entity.Shortlane_green_constraint, value, v => Entity.Shortlane_green_constraint = v, nameof(Shortlane_green_constraint)); }
        }

        public int Slip_control_type
        {
            get { return Entity.Slip_control_type; }
            set { Set(Entity.Slip_control_type, value, v => Entity.Slip_control_type = v, nameof(Slip_control_type)); }
        }

        public float Slip_min_departure_per_cycle
        {
            get { return Entity.Slip_min_departure_per_cycle; }
            set { Set(Entity.Slip_min_departure_per_cycle, value, v => Entity.Slip_min_departure_per_cycle = v, nameof(Slip_min_departure_per_cycle)); }
        }

        public float Utilisation
        {
            get { return Entity.Utilisation; }
            set { Set(Entity.Utilisation, value, v => Entity.Utilisation = v, nameof(Utilisation)); }
        }

        public bool Utilisation_user
        {
            get { return Entity.Utilisation_user; }
            set { Set(Entity.Utilisation_user, value, v => Entity.Utilisation_user = v, nameof(Utilisation_user)); }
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
                    previous.Entity.Model_lane_approaches.Remove(Entity);
                    _model = null;
                    previous.Model_lane_approaches.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_lane_approaches.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_lane_approaches.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
