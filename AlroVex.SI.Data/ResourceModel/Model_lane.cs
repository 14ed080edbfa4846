using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_lane record of the resource database.
    /// </summary>
    public partial class Model_lane : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_lane>
    {
        public Model_lane()
            : this(null)
        {
        }

        public Model_lane(global::AlroVex.SI.Entities.ResourcesDB.Model_lane entity)
            : base(entity)
        {
        }

        public int Curved_lane_type
        {
            get { return Entity.Curved_lane_type; }
            set { Set(Entity.Curved_lane_type, value, v => Entity.Curved_lane_type = v, nameof(Curved_lane_type)); }
        }

        public float Grade
        {
            get { return Entity.Grade; }
            set { Set(Entity.Grade, value, v => Entity.Grade = v, nameof(Grade)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_lane_id
        {
            get { return Entity.Model_lane_id; }
            set { Set(Entity.Model_lane_id, value, v => Entity.Model_lane_id = v, nameof(Model_lane_id)); }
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
                    previous.Entity.Model_lanes.Remove(Entity);
                    _model = null;
                    previous.Model_lanes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_lanes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_lanes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
