using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_twoway_signcontrol_adj_major_num_lane record of the resource database.
    /// </summary>
    public partial class Model_twoway_signcontrol_adj_major_num_lane : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane>
    {
        public Model_twoway_signcontrol_adj_major_num_lane()
            : this(null)
        {
        }

        public Model_twoway_signcontrol_adj_major_num_lane(global::AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane entity)
            : base(entity)
        {
        }

        public float Critical_gap_adj
        {
            get { return Entity.Critical_gap_adj; }
            set { Set(Entity.Critical_gap_adj, value, v => Entity.Critical_gap_adj = v, nameof(Critical_gap_adj)); }
        }

        public float Followup_headway_adj
        {
            get { return Entity.Followup_headway_adj; }
            set { Set(Entity.Followup_headway_adj, value, v => Entity.Followup_headway_adj = v, nameof(Followup_headway_adj)); }
        }

        public int Major_num_lane
        {
            get { return Entity.Major_num_lane; }
            set { Set(Entity.Major_num_lane, value, v => Entity.Major_num_lane = v, nameof(Major_num_lane)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_twoway_signcontrol_adj_major_num_lane_id
        {
            get { return Entity.Model_twoway_signcontrol_adj_major_num_lane_id; }
            set { Set(Entity.Model_twoway_signcontrol_adj_major_num_lane_id, value, v => Entity.Model_twoway_signcontrol_adj_major_num_lane_id = v, nameof(Model_twoway_signcontrol_adj_major_num_lane_id)); }
        }

        public int Movement_type
        {
            get { return Entity.Movement_type; }
            set { Set(Entity.Movement_type, value, v => Entity.Movement_type = v, nameof(Movement_type)); }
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
                    previous.Entity.Model_twoway_signcontrol_adj_major_num_lanes.Remove(Entity);
                    _model = null;
                    previous.Model_twoway_signcontrol_adj_major_num_lanes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_twoway_signcontrol_adj_major_num_lanes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_twoway_signcontrol_adj_major_num_lanes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
