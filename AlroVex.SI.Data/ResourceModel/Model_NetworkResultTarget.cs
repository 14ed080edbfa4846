using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_NetworkResultTarget record of the resource database.
    /// </summary>
    public partial class Model_NetworkResultTarget : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget>
    {
        public Model_NetworkResultTarget()
            : this(null)
        {
        }

        public Model_NetworkResultTarget(global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkResultTarget entity)
            : base(entity)
        {
        }

        public int Analysis_level
        {
            get { return Entity.Analysis_level; }
            set { Set(Entity.Analysis_level, value, v => Entity.Analysis_level = v, nameof(Analysis_level)); }
        }

        public int Model_NetworkResultTarget_id
        {
            get { return Entity.Model_NetworkResultTarget_id; }
            set { Set(Entity.Model_NetworkResultTarget_id, value, v => Entity.Model_NetworkResultTarget_id = v, nameof(Model_NetworkResultTarget_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Option
        {
            get { return Entity.Option; }
            set { Set(Entity.Option, value, v => Entity.Option = v, nameof(Option)); }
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
                    previous.Entity.Model_NetworkResultTargets.Remove(Entity);
                    _model = null;
                    previous.Model_NetworkResultTargets.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_NetworkResultTargets.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_NetworkResultTargets.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
