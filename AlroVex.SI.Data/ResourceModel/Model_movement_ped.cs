using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_ped record of the resource database.
    /// </summary>
    public partial class Model_movement_ped : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_ped>
    {
        public Model_movement_ped()
            : this(null)
        {
        }

        public Model_movement_ped(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_ped entity)
            : base(entity)
        {
        }

        public int Actuation_option
        {
            get { return Entity.Actuation_option; }
            set { Set(Entity.Actuation_option, value, v => Entity.Actuation_option = v, nameof(Actuation_option)); }
        }

        public float Actuation_percent
        {
            get { return Entity.Actuation_percent; }
            set { Set(Entity.Actuation_percent, value, v => Entity.Actuation_percent = v, nameof(Actuation_percent)); }
        }

        public float Approach_distance
        {
            get { return Entity.Approach_distance; }
            set { Set(Entity.Approach_distance, value, v => Entity.Approach_distance = v, nameof(Approach_distance)); }
        }

        public float Clearance1_time
        {
            get { return Entity.Clearance1_time; }
            set { Set(Entity.Clearance1_time, value, v => Entity.Clearance1_time = v, nameof(Clearance1_time)); }
        }

        public bool Clearance1_time_user
        {
            get { return Entity.Clearance1_time_user; }
            set { Set(Entity.Clearance1_time_user, value, v => Entity.Clearance1_time_user = v, nameof(Clearance1_time_user)); }
        }

        public float Clearance2_time
        {
            get { return Entity.Clearance2_time; }
            set { Set(Entity.Clearance2_time, value, v => Entity.Clearance2_time = v, nameof(Clearance2_time)); }
        }

        public int Clearance2_time_option
        {
            get { return Entity.Clearance2_time_option; }
            set { Set(Entity.Clearance2_time_option, value, v => Entity.Clearance2_time_option = v, nameof(Clearance2_time_option)); }
        }

        public float Conflict_zone_length
        {
            get { return Entity.Conflict_zone_length; }
            set { Set(Entity.Conflict_zone_length, value, v => Entity.Conflict_zone_length = v, nameof(Conflict_zone_length)); }
        }

        public bool Conflict_zone_length_user
        {
            get { return Entity.Conflict_zone_length_user; }
            set { Set(Entity.Conflict_zone_length_user, value, v => Entity.Conflict_zone_length_user = v, nameof(Conflict_zone_length_user)); }
        }

        public float Crossing_distance
        {
            get { return Entity.Crossing_distance; }
            set { Set(Entity.Crossing_distance, value, v => Entity.Crossing_distance = v, nameof(Crossing_distance)); }
        }

        public bool Crossing_distance_user
        {
            get { return Entity.Crossing_distance_user; }
            set { Set(Entity.Crossing_distance_user, value, v => Entity.Crossing_distance_user = v, nameof(Crossing_distance_user)); }
        }

        public float Crossing_setback_distance
        {
            get { return Entity.Crossing_setback_distance; }
            set { Set(Entity.Crossing_setback_distance, value, v => Entity.Crossing_setback_distance = v, nameof(Crossing_setback_distance)); }
        }

        public float Crossing_speed
        {
            get { return Entity.Crossing_speed; }
            set { Set(Entity.Crossing_speed, value, v => Entity.Crossing_speed = v, nameof(Crossing_speed)); }
        }

        public float Crosswalk_space
        {
            get { return Entity.Crosswalk_space; }
            set { Set(Entity.Crosswalk_space, value, v => Entity.Crosswalk_space = v, nameof(Crosswalk_space)); }
        }

        public float End_gain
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

        public bool Is_high_priority
        {
            get { return Entity.Is_high_priority; }
            set { Set(Entity.Is_high_priority, value, v => Entity.Is_high_priority = v, nameof(Is_high_priority)); }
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

        public float Minimum_clearance_time
        {
            get { return Entity.Minimum_clearance_time; }
            set { Set(Entity.Minimum_clearance_time, value, v => Entity.Minimum_clearance_time = v, nameof(Minimum_clearance_time)); }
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

        public float Minimum_walk_time
        {
            get { return Entity.Minimum_walk_time; }
            set { Set(Entity.Minimum_walk_time, value, v => Entity.Minimum_walk_time = v, nameof(Minimum_walk_time)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_movement_ped_id
        {
            get { return Entity.Model_movement_ped_id; }
            set { Set(Entity.Model_movement_ped_id, value, v => Entity.Model_movement_ped_id = v, nameof(Model_movement_ped_id)); }
        }

        public float Opposing_ped_factor
        {
            get { return Entity.Opposing_ped_factor; }
            set { Set(Entity.Opposing_ped_factor, value, v => Entity.Opposing_ped_factor = v, nameof(Opposing_ped_factor)); }
        }

        public float Peak_flow_factor
        {
            get { return Entity.Peak_flow_factor; }
            set { Set(Entity.Peak_flow_factor, value, v => Entity.Peak_flow_factor = v, nameof(Peak_flow_factor)); }
        }

        public float Practical_degree_of_saturation
        {
            get { return Entity.Practical_degree_of_saturation; }
            set { Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        }

        public bool Practical_degree_of_saturation_user
        {
            get { return Entity.Practical_degree_of_saturation_user; }
            set { Set(Entity.Practical_degree_of_saturation_user, value, v => Entity.Practical_degree_of_saturation_user = v, nameof(Practical_degree_of_saturation_user)); }
        }

        public float Queue_space
        {
            get { return Entity.Queue_space; }
            set { Set(Entity.Queue_space, value, v => Entity.Queue_space = v, nameof(Queue_space)); }
        }

        public int Saturation_flow_rate
        {
            get { return Entity.Saturation_flow_rate; }
            set { Set(Entity.Saturation_flow_rate, value, v => Entity.Saturation_flow_rate = v, nameof(Saturation_flow_rate)); }
        }

        public float Start_loss
        {
            get { return Entity.Start_loss; }
            set { Set(Entity.Start_loss, value, v => Entity.Start_loss = v, nameof(Start_loss)); }
        }

        public float Volume
        {
            get { return Entity.Volume; }
            set { Set(Entity.Volume, value, v => Entity.Volume = v, nameof(Volume)); }
        }

        public float Walking_speed
        {
            get { return Entity.Walking_speed; }
            set { Set(Entity.Walking_speed, value, v => Entity.Walking_speed = v, nameof(Walking_speed)); }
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
                    previous.Entity.Model_movement_peds.Remove(Entity);
                    _model = null;
                    previous.Model_movement_peds.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_peds.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_peds.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
