using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_phase record of the resource database.
    /// </summary>
    public partial class Model_phase : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_phase>
    {
        public Model_phase()
            : this(null)
        {
        }

        public Model_phase(global::AlroVex.SI.Entities.ResourcesDB.Model_phase entity)
            : base(entity)
        {
        }

        public float All_red_time
        {
            get { return Entity.All_red_time; }
            set { Set(Entity.All_red_time, value, v => Entity.All_red_time = v, nameof(All_red_time)); }
        }

        public int Dummy_maximum_green_time
        {
            get { return Entity.Dummy_maximum_green_time; }
            set { Set(Entity.Dummy_maximum_green_time, value, v => Entity.Dummy_maximum_green_time = v, nameof(Dummy_maximum_green_time)); }
        }

        public bool Dummy_maximum_green_time_user
        {
            get { return Entity.Dummy_maximum_green_time_user; }
            set { Set(Entity.Dummy_maximum_green_time_user, value, v => Entity.Dummy_maximum_green_time_user = v, nameof(Dummy_maximum_green_time_user)); }
        }

        public int Dummy_minimum_green_time
        {
            get { return Entity.Dummy_minimum_green_time; }
            set { Set(Entity.Dummy_minimum_green_time, value, v => Entity.Dummy_minimum_green_time = v, nameof(Dummy_minimum_green_time)); }
        }

        public bool Dummy_minimum_green_time_user
        {
            get { return Entity.Dummy_minimum_green_time_user; }
            set { Set(Entity.Dummy_minimum_green_time_user, value, v => Entity.Dummy_minimum_green_time_user = v, nameof(Dummy_minimum_green_time_user)); }
        }

        public bool Has_dummy
        {
            get { return Entity.Has_dummy; }
            set { Set(Entity.Has_dummy, value, v => Entity.Has_dummy = v, nameof(Has_dummy)); }
        }

        public bool Is_variable
        {
            get { return Entity.Is_variable; }
            set { Set(Entity.Is_variable, value, v => Entity.Is_variable = v, nameof(Is_variable)); }
        }

        public int Maximum_time
        {
            get { return Entity.Maximum_time; }
            set { Set(Entity.Maximum_time, value, v => Entity.Maximum_time = v, nameof(Maximum_time)); }
        }

        public float Minimum_time
        {
            get { return Entity.Minimum_time; }
            set { Set(Entity.Minimum_time, value, v => Entity.Minimum_time = v, nameof(Minimum_time)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_phase_id
        {
            get { return Entity.Model_phase_id; }
            set { Set(Entity.Model_phase_id, value, v => Entity.Model_phase_id = v, nameof(Model_phase_id)); }
        }

        public float Phase_frequency
        {
            get { return Entity.Phase_frequency; }
            set { Set(Entity.Phase_frequency, value, v => Entity.Phase_frequency = v, nameof(Phase_frequency)); }
        }

        public bool Phase_frequency_user
        {
            get { return Entity.Phase_frequency_user; }
            set { Set(Entity.Phase_frequency_user, value, v => Entity.Phase_frequency_user = v, nameof(Phase_frequency_user)); }
        }

        public int Phase_time
        {
            get { return Entity.Phase_time; }
            set { Set(Entity.Phase_time, value, v => Entity.Phase_time = v, nameof(Phase_time)); }
        }

        public int Sitetype
        {
            get { return Entity.Sitetype; }
            set { Set(Entity.Sitetype, value, v => Entity.Sitetype = v, nameof(Sitetype)); }
        }

        public float Yellow_time
        {
            get { return Entity.Yellow_time; }
            set { Set(Entity.Yellow_time, value, v => Entity.Yellow_time = v, nameof(Yellow_time)); }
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
                    previous.Entity.Model_phases.Remove(Entity);
                    _model = null;
                    previous.Model_phases.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_phases.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_phases.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
