using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_designlife record of the resource database.
    /// </summary>
    public partial class Model_designlife : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_designlife>
    {
        public Model_designlife()
            : this(null)
        {
        }

        public Model_designlife(global::AlroVex.SI.Entities.ResourcesDB.Model_designlife entity)
            : base(entity)
        {
        }

        public int Constant_num_years
        {
            get { return Entity.Constant_num_years; }
            set { Set(Entity.Constant_num_years, value, v => Entity.Constant_num_years = v, nameof(Constant_num_years)); }
        }

        public int Growth_model
        {
            get { return Entity.Growth_model; }
            set { Set(Entity.Growth_model, value, v => Entity.Growth_model = v, nameof(Growth_model)); }
        }

        public float Growth_rate_increment
        {
            get { return Entity.Growth_rate_increment; }
            set { Set(Entity.Growth_rate_increment, value, v => Entity.Growth_rate_increment = v, nameof(Growth_rate_increment)); }
        }

        public float Growth_rate_lower
        {
            get { return Entity.Growth_rate_lower; }
            set { Set(Entity.Growth_rate_lower, value, v => Entity.Growth_rate_lower = v, nameof(Growth_rate_lower)); }
        }

        public float Growth_rate_upper
        {
            get { return Entity.Growth_rate_upper; }
            set { Set(Entity.Growth_rate_upper, value, v => Entity.Growth_rate_upper = v, nameof(Growth_rate_upper)); }
        }

        public bool Is_constant_num_years_applied
        {
            get { return Entity.Is_constant_num_years_applied; }
            set { Set(Entity.Is_constant_num_years_applied, value, v => Entity.Is_constant_num_years_applied = v, nameof(Is_constant_num_years_applied)); }
        }

        public bool Is_growth_rate_by_calculation
        {
            get { return Entity.Is_growth_rate_by_calculation; }
            set { Set(Entity.Is_growth_rate_by_calculation, value, v => Entity.Is_growth_rate_by_calculation = v, nameof(Is_growth_rate_by_calculation)); }
        }

        public int Model_designlife_id
        {
            get { return Entity.Model_designlife_id; }
            set { Set(Entity.Model_designlife_id, value, v => Entity.Model_designlife_id = v, nameof(Model_designlife_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Owner_type
        {
            get { return Entity.Owner_type; }
            set { Set(Entity.Owner_type, value, v => Entity.Owner_type = v, nameof(Owner_type)); }
        }

        public int Target
        {
            get { return Entity.Target; }
            set { Set(Entity.Target, value, v => Entity.Target = v, nameof(Target)); }
        }

        public int Years
        {
            get { return Entity.Years; }
            set { Set(Entity.Years, value, v => Entity.Years = v, nameof(Years)); }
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
                    previous.Entity.Model_designlifes.Remove(Entity);
                    _model = null;
                    previous.Model_designlifes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_designlifes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_designlifes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
