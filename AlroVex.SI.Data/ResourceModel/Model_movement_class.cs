using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_class record of the resource database.
    /// </summary>
    public partial class Model_movement_class : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_class>
    {
        public Model_movement_class()
            : this(null)
        {
        }

        public Model_movement_class(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_class entity)
            : base(entity)
        {
        }

        public float Accel_rate_factor
        {
            get { return Entity.Accel_rate_factor; }
            set { Set(Entity.Accel_rate_factor, value, v => Entity.Accel_rate_factor = v, nameof(Accel_rate_factor)); }
        }

        public int Applicable_AFE_model
        {
            get { return Entity.Applicable_AFE_model; }
            set { Set(Entity.Applicable_AFE_model, value, v => Entity.Applicable_AFE_model = v, nameof(Applicable_AFE_model)); }
        }

        public float Approach_speed
        {
            get { return Entity.Approach_speed; }
            set { Set(Entity.Approach_speed, value, v => Entity.Approach_speed = v, nameof(Approach_speed)); }
        }

        public float Approach_speed_freeway
        {
            get { return Entity.Approach_speed_freeway; }
            set { Set(Entity.Approach_speed_freeway, value, v => Entity.Approach_speed_freeway = v, nameof(Approach_speed_freeway)); }
        }

        public float Approach_speed_ramp
        {
            get { return Entity.Approach_speed_ramp; }
            set { Set(Entity.Approach_speed_ramp, value, v => Entity.Approach_speed_ramp = v, nameof(Approach_speed_ramp)); }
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

        public float Average_income
        {
            get { return Entity.Average_income; }
            set { Set(Entity.Average_income, value, v => Entity.Average_income = v, nameof(Average_income)); }
        }

        public int Base_class
        {
            get { return Entity.Base_class; }
            set { Set(Entity.Base_class, value, v => Entity.Base_class = v, nameof(Base_class)); }
        }

        public float Co2_to_fuel_ratio
        {
            get { return Entity.Co2_to_fuel_ratio; }
            set { Set(Entity.Co2_to_fuel_ratio, value, v => Entity.Co2_to_fuel_ratio = v, nameof(Co2_to_fuel_ratio)); }
        }

        public int Coordination_type
        {
            get { return Entity.Coordination_type; }
            set { Set(Entity.Coordination_type, value, v => Entity.Coordination_type = v, nameof(Coordination_type)); }
        }

        public int Cost_method
        {
            get { return Entity.Cost_method; }
            set { Set(Entity.Cost_method, value, v => Entity.Cost_method = v, nameof(Cost_method)); }
        }

        public float Decel_rate_factor
        {
            get { return Entity.Decel_rate_factor; }
            set { Set(Entity.Decel_rate_factor, value, v => Entity.Decel_rate_factor = v, nameof(Decel_rate_factor)); }
        }

        public string Description
        {
            get { return Entity.Description; }
            set { Set(Entity.Description, value, v => Entity.Description = v, nameof(Description)); }
        }

        public string Description_resourcekey
        {
            get { return Entity.Description_resourcekey; }
            set { Set(Entity.Description_resourcekey, value, v => Entity.Description_resourcekey = v, nameof(Description_resourcekey)); }
        }

        public float DesiredSpeed
        {
            get { return Entity.DesiredSpeed; }
            set { Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        }

        public int DesiredSpeedMethod
        {
            get { return Entity.DesiredSpeedMethod; }
            set { Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        }

        public string Display_id
        {
            get { return Entity.Display_id; }
            set { Set(Entity.Display_id, value, v => Entity.Display_id = v, nameof(Display_id)); }
        }

        public string Display_id_resourcekey
        {
            get { return Entity.Display_id_resourcekey; }
            set { Set(Entity.Display_id_resourcekey, value, v => Entity.Display_id_resourcekey = v, nameof(Display_id_resourcekey)); }
        }

        public float End_gain
        {
            get { return Entity.End_gain; }
            set { Set(Entity.End_gain, value, v => Entity.End_gain = v, nameof(End_gain)); }
        }

        public float Exit_speed
        {
            get { return Entity.Exit_speed; }
            set { Set(Entity.Exit_speed, value, v => Entity.Exit_speed = v, nameof(Exit_speed)); }
        }

        public float Exit_speed_freeway
        {
            get { return Entity.Exit_speed_freeway; }
            set { Set(Entity.Exit_speed_freeway, value, v => Entity.Exit_speed_freeway = v, nameof(Exit_speed_freeway)); }
        }

        public float Exit_speed_ramp
        {
            get { return Entity.Exit_speed_ramp; }
            set { Set(Entity.Exit_speed_ramp, value, v => Entity.Exit_speed_ramp = v, nameof(Exit_speed_ramp)); }
        }

        public float Extra_midblock_delay
        {
            get { return Entity.Extra_midblock_delay; }
            set { Set(Entity.Extra_midblock_delay, value, v => Entity.Extra_midblock_delay = v, nameof(Extra_midblock_delay)); }
        }

        public float Fuel_pump_price
        {
            get { return Entity.Fuel_pump_price; }
            set { Set(Entity.Fuel_pump_price, value, v => Entity.Fuel_pump_price = v, nameof(Fuel_pump_price)); }
        }

        public bool Has_extra_midblock_delay
        {
            get { return Entity.Has_extra_midblock_delay; }
            set { Set(Entity.Has_extra_midblock_delay, value, v => Entity.Has_extra_midblock_delay = v, nameof(Has_extra_midblock_delay)); }
        }

        public bool Is_autoimported
        {
            get { return Entity.Is_autoimported; }
            set { Set(Entity.Is_autoimported, value, v => Entity.Is_autoimported = v, nameof(Is_autoimported)); }
        }

        public bool Is_autoimported_editable
        {
            get { return Entity.Is_autoimported_editable; }
            set { Set(Entity.Is_autoimported_editable, value, v => Entity.Is_autoimported_editable = v, nameof(Is_autoimported_editable)); }
        }

        public bool Is_cost_included
        {
            get { return Entity.Is_cost_included; }
            set { Set(Entity.Is_cost_included, value, v => Entity.Is_cost_included = v, nameof(Is_cost_included)); }
        }

        public bool Is_emissions_included
        {
            get { return Entity.Is_emissions_included; }
            set { Set(Entity.Is_emissions_included, value, v => Entity.Is_emissions_included = v, nameof(Is_emissions_included)); }
        }

        public bool Is_fuel_consumption_included
        {
            get { return Entity.Is_fuel_consumption_included; }
            set { Set(Entity.Is_fuel_consumption_included, value, v => Entity.Is_fuel_consumption_included = v, nameof(Is_fuel_consumption_included)); }
        }

        public bool Is_high_priority
        {
            get { return Entity.Is_high_priority; }
            set { Set(Entity.Is_high_priority, value, v => Entity.Is_high_priority = v, nameof(Is_high_priority)); }
        }

        public bool Is_included
        {
            get { return Entity.Is_included; }
            set { Set(Entity.Is_included, value, v => Entity.Is_included = v, nameof(Is_included)); }
        }

        public bool Is_included_editable
        {
            get { return Entity.Is_included_editable; }
            set { Set(Entity.Is_included_editable, value, v => Entity.Is_included_editable = v, nameof(Is_included_editable)); }
        }

        public bool Is_userclass
        {
            get { return Entity.Is_userclass; }
            set { Set(Entity.Is_userclass, value, v => Entity.Is_userclass = v, nameof(Is_userclass)); }
        }

        public float LowerLimitOfSpeedEfficiency
        {
            get { return Entity.LowerLimitOfSpeedEfficiency; }
            set { Set(Entity.LowerLimitOfSpeedEfficiency, value, v => Entity.LowerLimitOfSpeedEfficiency = v, nameof(LowerLimitOfSpeedEfficiency)); }
        }

        public int MC_class
        {
            get { return Entity.MC_class; }
            set { Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        }

        public float Mass
        {
            get { return Entity.Mass; }
            set { Set(Entity.Mass, value, v => Entity.Mass = v, nameof(Mass)); }
        }

        public float Max_accel_rate
        {
            get { return Entity.Max_accel_rate; }
            set { Set(Entity.Max_accel_rate, value, v => Entity.Max_accel_rate = v, nameof(Max_accel_rate)); }
        }

        public float Max_decel_rate
        {
            get { return Entity.Max_decel_rate; }
            set { Set(Entity.Max_decel_rate, value, v => Entity.Max_decel_rate = v, nameof(Max_decel_rate)); }
        }

        public float Max_grade
        {
            get { return Entity.Max_grade; }
            set { Set(Entity.Max_grade, value, v => Entity.Max_grade = v, nameof(Max_grade)); }
        }

        public float Max_power
        {
            get { return Entity.Max_power; }
            set { Set(Entity.Max_power, value, v => Entity.Max_power = v, nameof(Max_power)); }
        }

        public float Max_speed
        {
            get { return Entity.Max_speed; }
            set { Set(Entity.Max_speed, value, v => Entity.Max_speed = v, nameof(Max_speed)); }
        }

        public float Maximum_green_time
        {
            get { return Entity.Maximum_green_time; }
            set { Set(Entity.Maximum_green_time, value, v => Entity.Maximum_green_time = v, nameof(Maximum_green_time)); }
        }

        public bool Maximum_green_time_user
        {
            get { return Entity.Maximum_green_time_user; }
            set { Set(Entity.Maximum_green_time_user, value, v => Entity.Maximum_green_time_user = v, nameof(Maximum_green_time_user)); }
        }

        public float Minimum_green_time
        {
            get { return Entity.Minimum_green_time; }
            set { Set(Entity.Minimum_green_time, value, v => Entity.Minimum_green_time = v, nameof(Minimum_green_time)); }
        }

        public bool Minimum_green_time_user
        {
            get { return Entity.Minimum_green_time_user; }
            set { Set(Entity.Minimum_green_time_user, value, v => Entity.Minimum_green_time_user = v, nameof(Minimum_green_time_user)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_movement_class_id
        {
            get { return Entity.Model_movement_class_id; }
            set { Set(Entity.Model_movement_class_id, value, v => Entity.Model_movement_class_id = v, nameof(Model_movement_class_id)); }
        }

        public string Name
        {
            get { return Entity.Name; }
            set { Set(Entity.Name, value, v => Entity.Name = v, nameof(Name)); }
        }

        public string Name_resourcekey
        {
            get { return Entity.Name_resourcekey; }
            set { Set(Entity.Name_resourcekey, value, v => Entity.Name_resourcekey = v, nameof(Name_resourcekey)); }
        }

        public float Negotiation_speed
        {
            get { return Entity.Negotiation_speed; }
            set { Set(Entity.Negotiation_speed, value, v => Entity.Negotiation_speed = v, nameof(Negotiation_speed)); }
        }

        public bool Negotiation_speed_user
        {
            get { return Entity.Negotiation_speed_user; }
            set { Set(Entity.Negotiation_speed_user, value, v => Entity.Negotiation_speed_user = v, nameof(Negotiation_speed_user)); }
        }

        public float Occupancy
        {
            get { return Entity.Occupancy; }
            set { Set(Entity.Occupancy, value, v => Entity.Occupancy = v, nameof(Occupancy)); }
        }

        public float Pc_equivalent
        {
            get { return Entity.Pc_equivalent; }
            set { Set(Entity.Pc_equivalent, value, v => Entity.Pc_equivalent = v, nameof(Pc_equivalent)); }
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

        public int Position_in_separate_volumesummary
        {
            get { return Entity.Position_in_separate_volumesummary; }
            set { Set(Entity.Position_in_separate_volumesummary, value, v => Entity.Position_in_separate_volumesummary = v, nameof(Position_in_separate_volumesummary)); }
        }

        public int Position_in_total_volumesummary
        {
            get { return Entity.Position_in_total_volumesummary; }
            set { Set(Entity.Position_in_total_volumesummary, value, v => Entity.Position_in_total_volumesummary = v, nameof(Position_in_total_volumesummary)); }
        }

        public float Queue_space
        {
            get { return Entity.Queue_space; }
            set { Set(Entity.Queue_space, value, v => Entity.Queue_space = v, nameof(Queue_space)); }
        }

        public float Resource_cost_factor
        {
            get { return Entity.Resource_cost_factor; }
            set { Set(Entity.Resource_cost_factor, value, v => Entity.Resource_cost_factor = v, nameof(Resource_cost_factor)); }
        }

        public float Restricted_turn_factor
        {
            get { return Entity.Restricted_turn_factor; }
            set { Set(Entity.Restricted_turn_factor, value, v => Entity.Restricted_turn_factor = v, nameof(Restricted_turn_factor)); }
        }

        public float Run_cost_fuel_ratio
        {
            get { return Entity.Run_cost_fuel_ratio; }
            set { Set(Entity.Run_cost_fuel_ratio, value, v => Entity.Run_cost_fuel_ratio = v, nameof(Run_cost_fuel_ratio)); }
        }

        public float Start_loss
        {
            get { return Entity.Start_loss; }
            set { Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        }

        public float Stopline_travel_time
        {
            get { return Entity.Stopline_travel_time; }
            set { Set(Entity.Stopline_travel_time, value, v => Entity.Stopline_travel_time = v, nameof(Stopline_travel_time)); }
        }

        public bool Stopline_travel_time_user
        {
            get { return Entity.Stopline_travel_time_user; }
            set { Set(Entity.Stopline_travel_time_user, value, v => Entity.Stopline_travel_time_user = v, nameof(Stopline_travel_time_user)); }
        }

        public float Time_value_factor
        {
            get { return Entity.Time_value_factor; }
            set { Set(Entity.Time_value_factor, value, v => Entity.Time_value_factor = v, nameof(Time_value_factor)); }
        }

        public float Vehicle_length
        {
            get { return Entity.Vehicle_length; }
            set { Set(Entity.Vehicle_length, value, v => Entity.Vehicle_length = v, nameof(Vehicle_length)); }
        }

        public float Volume
        {
            get { return Entity.Volume; }
            set { Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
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
                    previous.Entity.Model_movement_classes.Remove(Entity);
                    _model = null;
                    previous.Model_movement_classes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_classes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_classes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
