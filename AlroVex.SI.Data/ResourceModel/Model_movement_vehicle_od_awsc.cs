using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_vehicle_od_awsc record of the resource database.
    /// </summary>
    public partial class Model_movement_vehicle_od_awsc : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_awsc>
    {
        public Model_movement_vehicle_od_awsc()
            : this(null)
        {
        }

        public Model_movement_vehicle_od_awsc(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_awsc entity)
            : base(entity)
        {
        }

        public int Local_dest
        {
            get { return Entity.Local_dest; }
            set { Set(Entity.Local_dest, value, v => Entity.Local_dest = v, nameof(Local_dest)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_movement_vehicle_od_awsc_id
        {
            get { return Entity.Model_movement_vehicle_od_awsc_id; }
            set { Set(Entity.Model_movement_vehicle_od_awsc_id, value, v => Entity.Model_movement_vehicle_od_awsc_id = v, nameof(Model_movement_vehicle_od_awsc_id)); }
        }

        public float Practical_degree_of_saturation
        {
            get { return Entity.Practical_degree_of_saturation; }
            set { Set(Entity.Practical_degree_of_saturation, value, v => Entity.Practical_degree_of_saturation = v, nameof(Practical_degree_of_saturation)); }
        }

        public bool Practical_degree_of_saturation_user
        {
            get { return Entity.Practical_degree_of_saturation_user; }
            set { Set(Entity.Practical_degree_of_saturation_user, value, v => Entity.Practical_degree_of_saturation_user = v, nameof(Practical_degree_of_saturation_user)); }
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
                    previous.Entity.Model_movement_vehicle_od_awscs.Remove(Entity);
                    _model = null;
                    previous.Model_movement_vehicle_od_awscs.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_vehicle_od_awscs.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_vehicle_od_awscs.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
