using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_phasemovement_vehicle record of the resource database.
    /// </summary>
    public partial class Model_phasemovement_vehicle : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle>
    {
        public Model_phasemovement_vehicle()
            : this(null)
        {
        }

        public Model_phasemovement_vehicle(global::AlroVex.SI.Entities.ResourcesDB.Model_phasemovement_vehicle entity)
            : base(entity)
        {
        }

        public float Early_cutoff
        {
            get { return Entity.Early_cutoff; }
            set { Set(Entity.Early_cutoff, value, v => Entity.Early_cutoff = v, nameof(Early_cutoff)); }
        }

        public bool Is_red_arrow_drop_off_enabled
        {
            get { return Entity.Is_red_arrow_drop_off_enabled; }
            set { Set(Entity.Is_red_arrow_drop_off_enabled, value, v => Entity.Is_red_arrow_drop_off_enabled = v, nameof(Is_red_arrow_drop_off_enabled)); }
        }

        public float Late_start
        {
            get { return Entity.Late_start; }
            set { Set(Entity.Late_start, value, v => Entity.Late_start = v, nameof(Late_start)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_phasemovement_vehicle_id
        {
            get { return Entity.Model_phasemovement_vehicle_id; }
            set { Set(Entity.Model_phasemovement_vehicle_id, value, v => Entity.Model_phasemovement_vehicle_id = v, nameof(Model_phasemovement_vehicle_id)); }
        }

        public int Red_arrow_drop_off
        {
            get { return Entity.Red_arrow_drop_off; }
            set { Set(Entity.Red_arrow_drop_off, value, v => Entity.Red_arrow_drop_off = v, nameof(Red_arrow_drop_off)); }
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
                    previous.Entity.Model_phasemovement_vehicles.Remove(Entity);
                    _model = null;
                    previous.Model_phasemovement_vehicles.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_phasemovement_vehicles.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_phasemovement_vehicles.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
