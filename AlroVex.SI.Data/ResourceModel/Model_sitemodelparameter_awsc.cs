using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_sitemodelparameter_awsc record of the resource database.
    /// </summary>
    public partial class Model_sitemodelparameter_awsc : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_awsc>
    {
        public Model_sitemodelparameter_awsc()
            : this(null)
        {
        }

        public Model_sitemodelparameter_awsc(global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_awsc entity)
            : base(entity)
        {
        }

        public float Def_lane_width
        {
            get { return Entity.Def_lane_width; }
            set { Set(Entity.Def_lane_width, value, v => Entity.Def_lane_width = v, nameof(Def_lane_width)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_sitemodelparameter_awsc_id
        {
            get { return Entity.Model_sitemodelparameter_awsc_id; }
            set { Set(Entity.Model_sitemodelparameter_awsc_id, value, v => Entity.Model_sitemodelparameter_awsc_id = v, nameof(Model_sitemodelparameter_awsc_id)); }
        }

        public float Xp
        {
            get { return Entity.Xp; }
            set { Set(Entity.Xp, value, v => Entity.Xp = v, nameof(Xp)); }
        }

        public float Xp_uninterrupted
        {
            get { return Entity.Xp_uninterrupted; }
            set { Set(Entity.Xp_uninterrupted, value, v => Entity.Xp_uninterrupted = v, nameof(Xp_uninterrupted)); }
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
                    previous.Entity.Model_sitemodelparameter_awscs.Remove(Entity);
                    _model = null;
                    previous.Model_sitemodelparameter_awscs.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sitemodelparameter_awscs.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sitemodelparameter_awscs.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
