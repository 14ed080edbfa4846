using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_vehicle_od_mc record of the resource database.
    /// </summary>
    public partial class Model_movement_vehicle_od_mc : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_mc>
    {
        public Model_movement_vehicle_od_mc()
            : this(null)
        {
        }

        public Model_movement_vehicle_od_mc(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_mc entity)
            : base(entity)
        {
        }

        public int Local_dest
        {
            get { return Entity.Local_dest; }
            set { Set(Entity.Local_dest, value, v => Entity.Local_dest = v, nameof(Local_dest)); }
        }

        public int MC_class
        {
            get { return Entity.MC_class; }
            set { Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_movement_vehicle_od_mc_id
        {
            get { return Entity.Model_movement_vehicle_od_mc_id; }
            set { Set(Entity.Model_movement_vehicle_od_mc_id, value, v => Entity.Model_movement_vehicle_od_mc_id = v, nameof(Model_movement_vehicle_od_mc_id)); }
        }

        public float Turning_veh_factor
        {
            get { return Entity.Turning_veh_factor; }
            set { Set(Entity.Turning_veh_factor, value, v => Entity.Turning_veh_factor = v, nameof(Turning_veh_factor)); }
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
                    previous.Entity.Model_movement_vehicle_od_mcs.Remove(Entity);
                    _model = null;
                    previous.Model_movement_vehicle_od_mcs.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_vehicle_od_mcs.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_vehicle_od_mcs.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
