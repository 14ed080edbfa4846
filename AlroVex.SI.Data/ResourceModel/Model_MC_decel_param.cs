using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_MC_decel_param record of the resource database.
    /// </summary>
    public partial class Model_MC_decel_param : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param>
    {
        public Model_MC_decel_param()
            : this(null)
        {
        }

        public Model_MC_decel_param(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_decel_param entity)
            : base(entity)
        {
        }

        public float Distance
        {
            get { return Entity.Distance; }
            set { Set(Entity.Distance, value, v => Entity.Distance = v, nameof(Distance)); }
        }

        public int MC_class
        {
            get { return Entity.MC_class; }
            set { Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        }

        public int Model_MC_decel_param_id
        {
            get { return Entity.Model_MC_decel_param_id; }
            set { Set(Entity.Model_MC_decel_param_id, value, v => Entity.Model_MC_decel_param_id = v, nameof(Model_MC_decel_param_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Parameter
        {
            get { return Entity.Parameter; }
            set { Set(Entity.Parameter, value, v => Entity.Parameter = v, nameof(Parameter)); }
        }

        public float Rate
        {
            get { return Entity.Rate; }
            set { Set(Entity.Rate, value, v => Entity.Rate = v, nameof(Rate)); }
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
                    previous.Entity.Model_MC_decel_params.Remove(Entity);
                    _model = null;
                    previous.Model_MC_decel_params.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_MC_decel_params.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_MC_decel_params.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
