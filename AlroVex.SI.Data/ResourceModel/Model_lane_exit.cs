using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_lane_exit record of the resource database.
    /// </summary>
    public partial class Model_lane_exit : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_lane_exit>
    {
        public Model_lane_exit()
            : this(null)
        {
        }

        public Model_lane_exit(global::AlroVex.SI.Entities.ResourcesDB.Model_lane_exit entity)
            : base(entity)
        {
        }

        public bool Is_merge_applied
        {
            get { return Entity.Is_merge_applied; }
            set { Set(Entity.Is_merge_applied, value, v => Entity.Is_merge_applied = v, nameof(Is_merge_applied)); }
        }

        public int Merge_type
        {
            get { return Entity.Merge_type; }
            set { Set(Entity.Merge_type, value, v => Entity.Merge_type = v, nameof(Merge_type)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_lane_exit_id
        {
            get { return Entity.Model_lane_exit_id; }
            set { Set(Entity.Model_lane_exit_id, value, v => Entity.Model_lane_exit_id = v, nameof(Model_lane_exit_id)); }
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
                    previous.Entity.Model_lane_exits.Remove(Entity);
                    _model = null;
                    previous.Model_lane_exits.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_lane_exits.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_lane_exits.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
