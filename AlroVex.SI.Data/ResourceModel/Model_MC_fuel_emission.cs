using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_MC_fuel_emission record of the resource database.
    /// </summary>
    public partial class Model_MC_fuel_emission : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission>
    {
        public Model_MC_fuel_emission()
            : this(null)
        {
        }

        public Model_MC_fuel_emission(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission entity)
            : base(entity)
        {
        }

        public float A
        {
            get { return Entity.A; }
            set { Set(Entity.A, value, v => Entity.A = v, nameof(A)); }
        }

        public float B
        {
            get { return Entity.B; }
            set { Set(Entity.B, value, v => Entity.B = v, nameof(B)); }
        }

        public float Beta1
        {
            get { return Entity.Beta1; }
            set { Set(Entity.Beta1, value, v => Entity.Beta1 = v, nameof(Beta1)); }
        }

        public float Beta2
        {
            get { return Entity.Beta2; }
            set { Set(Entity.Beta2, value, v => Entity.Beta2 = v, nameof(Beta2)); }
        }

        public int Emission_class
        {
            get { return Entity.Emission_class; }
            set { Set(Entity.Emission_class, value, v => Entity.Emission_class = v, nameof(Emission_class)); }
        }

        public float Idle
        {
            get { return Entity.Idle; }
            set { Set(Entity.Idle, value, v => Entity.Idle = v, nameof(Idle)); }
        }

        public int MC_class
        {
            get { return Entity.MC_class; }
            set { Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        }

        public int Model_MC_fuel_emission_id
        {
            get { return Entity.Model_MC_fuel_emission_id; }
            set { Set(Entity.Model_MC_fuel_emission_id, value, v => Entity.Model_MC_fuel_emission_id = v, nameof(Model_MC_fuel_emission_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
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
                    previous.Entity.Model_MC_fuel_emissions.Remove(Entity);
                    _model = null;
                    previous.Model_MC_fuel_emissions.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_MC_fuel_emissions.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_MC_fuel_emissions.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
