using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_sensitivity_group record of the resource database.
    /// </summary>
    public partial class Model_sensitivity_group : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_sensitivity_group>
    {
        public Model_sensitivity_group()
            : this(null)
        {
        }

        public Model_sensitivity_group(global::AlroVex.SI.Entities.ResourcesDB.Model_sensitivity_group entity)
            : base(entity)
        {
        }

        public float Constant_factor
        {
            get { return Entity.Constant_factor; }
            set { Set(Entity.Constant_factor, value, v => Entity.Constant_factor = v, nameof(Constant_factor)); }
        }

        public int Groupno
        {
            get { return Entity.Groupno; }
            set { Set(Entity.Groupno, value, v => Entity.Groupno = v, nameof(Groupno)); }
        }

        public float Increment
        {
            get { return Entity.Increment; }
            set { Set(Entity.Increment, value, v => Entity.Increment = v, nameof(Increment)); }
        }

        public bool Is_constant_factor_applied
        {
            get { return Entity.Is_constant_factor_applied; }
            set { Set(Entity.Is_constant_factor_applied, value, v => Entity.Is_constant_factor_applied = v, nameof(Is_constant_factor_applied)); }
        }

        public float Lower
        {
            get { return Entity.Lower; }
            set { Set(Entity.Lower, value, v => Entity.Lower = v, nameof(Lower)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_sensitivity_group_id
        {
            get { return Entity.Model_sensitivity_group_id; }
            set { Set(Entity.Model_sensitivity_group_id, value, v => Entity.Model_sensitivity_group_id = v, nameof(Model_sensitivity_group_id)); }
        }

        public int Owner_type
        {
            get { return Entity.Owner_type; }
            set { Set(Entity.Owner_type, value, v => Entity.Owner_type = v, nameof(Owner_type)); }
        }

        public int Selected_parameter
        {
            get { return Entity.Selected_parameter; }
            set { Set(Entity.Selected_parameter, value, v => Entity.Selected_parameter = v, nameof(Selected_parameter)); }
        }

        public float Upper
        {
            get { return Entity.Upper; }
            set { Set(Entity.Upper, value, v => Entity.Upper = v, nameof(Upper)); }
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
                    previous.Entity.Model_sensitivity_groups.Remove(Entity);
                    _model = null;
                    previous.Model_sensitivity_groups.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sensitivity_groups.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sensitivity_groups.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
