using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_lane_segment record of the resource database.
    /// </summary>
    public partial class Model_lane_segment : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment>
    {
        public Model_lane_segment()
            : this(null)
        {
        }

        public Model_lane_segment(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_segment entity)
            : base(entity)
        {
        }

        public bool Is_approach_lane
        {
            get { return Entity.Is_approach_lane; }
            set { Set(Entity.Is_approach_lane, value, v => Entity.Is_approach_lane = v, nameof(Is_approach_lane)); }
        }

        public float Length
        {
            get { return Entity.Length; }
            set { Set(Entity.Length, value, v => Entity.Length = v, nameof(Length)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_lane_segment_id
        {
            get { return Entity.Model_lane_segment_id; }
            set { Set(Entity.Model_lane_segment_id, value, v => Entity.Model_lane_segment_id = v, nameof(Model_lane_segment_id)); }
        }

        public int Segment_no
        {
            get { return Entity.Segment_no; }
            set { Set(Entity.Segment_no, value, v => Entity.Segment_no = v, nameof(Segment_no)); }
        }

        public int Type
        {
            get { return Entity.Type; }
            set { Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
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
                    previous.Entity.Model_lane_segments.Remove(Entity);
                    _model = null;
                    previous.Model_lane_segments.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_lane_segments.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_lane_segments.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
