using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_leg record of the resource database.
    /// </summary>
    public partial class Model_leg : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_leg>
    {
        public Model_leg()
            : this(null)
        {
        }

        public Model_leg(global::AlroVex.SI.Entities.ResourcesDB.Model_leg entity)
            : base(entity)
        {
        }

        public float Approach_distance
        {
            get { return Entity.Approach_distance; }
            set { Set(Entity.Approach_distance, value, v => Entity.Approach_distance = v, nameof(Approach_distance)); }
        }

        public float Area_type_factor
        {
            get { return Entity.Area_type_factor; }
            set { Set(Entity.Area_type_factor, value, v => Entity.Area_type_factor = v, nameof(Area_type_factor)); }
        }

        public float Driver_population_adjustment
        {
            get { return Entity.Driver_population_adjustment; }
            set { Set(Entity.Driver_population_adjustment, value, v => Entity.Driver_population_adjustment = v, nameof(Driver_population_adjustment)); }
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

        public float Extra_bunching
        {
            get { return Entity.Extra_bunching; }
            set { Set(Entity.Extra_bunching, value, v => Entity.Extra_bunching = v, nameof(Extra_bunching)); }
        }

        public float Extra_bunching_nw
        {
            get { return Entity.Extra_bunching_nw; }
            set { Set(Entity.Extra_bunching_nw, value, v => Entity.Extra_bunching_nw = v, nameof(Extra_bunching_nw)); }
        }

        public bool Extra_bunching_nw_user
        {
            get { return Entity.Extra_bunching_nw_user; }
            set { Set(Entity.Extra_bunching_nw_user, value, v => Entity.Extra_bunching_nw_user = v, nameof(Extra_bunching_nw_user)); }
        }

        public bool Extra_bunching_user
        {
            get { return Entity.Extra_bunching_user; }
            set { Set(Entity.Extra_bunching_user, value, v => Entity.Extra_bunching_user = v, nameof(Extra_bunching_user)); }
        }

        public bool Is_departure_headway_awsc_applied
        {
            get { return Entity.Is_departure_headway_awsc_applied; }
            set { Set(Entity.Is_departure_headway_awsc_applied, value, v => Entity.Is_departure_headway_awsc_applied = v, nameof(Is_departure_headway_awsc_applied)); }
        }

        public bool Is_uturn_before_intersection
        {
            get { return Entity.Is_uturn_before_intersection; }
            set { Set(Entity.Is_uturn_before_intersection, value, v => Entity.Is_uturn_before_intersection = v, nameof(Is_uturn_before_intersection)); }
        }

        public bool Is_uturn_before_intersection_excluded_from_signal_analysis
        {
            get { return Entity.Is_uturn_before_intersection_excluded_from_signal_analysis; }
            set { Set(Entity.Is_uturn_before_intersection_excluded_from_signal_analysis, value, v => Entity.Is_uturn_before_intersection_excluded_from_signal_analysis = v, nameof(Is_uturn_before_intersection_excluded_from_signal_analysis)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_leg_id
        {
            get { return Entity.Model_leg_id; }
            set { Set(Entity.Model_leg_id, value, v => Entity.Model_leg_id = v, nameof(Model_leg_id)); }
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
                    previous.Entity.Model_legs.Remove(Entity);
                    _model = null;
                    previous.Model_legs.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_legs.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_legs.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
