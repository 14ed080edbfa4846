using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_leg_label record of the resource database.
    /// </summary>
    public partial class Model_leg_label : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_leg_label>
    {
        public Model_leg_label()
            : this(null)
        {
        }

        public Model_leg_label(global::AlroVex.SI.Entities.ResourcesDB.Model_leg_label entity)
            : base(entity)
        {
        }

        public string Leg_name_resource
        {
            get { return Entity.Leg_name_resource; }
            set { Set(Entity.Leg_name_resource, value, v => Entity.Leg_name_resource = v, nameof(Leg_name_resource)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_leg_label_id
        {
            get { return Entity.Model_leg_label_id; }
            set { Set(Entity.Model_leg_label_id, value, v => Entity.Model_leg_label_id = v, nameof(Model_leg_label_id)); }
        }

        public string Movement_ped_diagonal
        {
            get { return Entity.Movement_ped_diagonal; }
            set { Set(Entity.Movement_ped_diagonal, value, v => Entity.Movement_ped_diagonal = v, nameof(Movement_ped_diagonal)); }
        }

        public string Movement_ped_full
        {
            get { return Entity.Movement_ped_full; }
            set { Set(Entity.Movement_ped_full, value, v => Entity.Movement_ped_full = v, nameof(Movement_ped_full)); }
        }

        public string Movement_ped_slip
        {
            get { return Entity.Movement_ped_slip; }
            set { Set(Entity.Movement_ped_slip, value, v => Entity.Movement_ped_slip = v, nameof(Movement_ped_slip)); }
        }

        public string Movement_ped_stage_1
        {
            get { return Entity.Movement_ped_stage_1; }
            set { Set(Entity.Movement_ped_stage_1, value, v => Entity.Movement_ped_stage_1 = v, nameof(Movement_ped_stage_1)); }
        }

        public string Movement_ped_stage_2
        {
            get { return Entity.Movement_ped_stage_2; }
            set { Set(Entity.Movement_ped_stage_2, value, v => Entity.Movement_ped_stage_2 = v, nameof(Movement_ped_stage_2)); }
        }

        public string Movementid_vehicle_L1
        {
            get { return Entity.Movementid_vehicle_L1; }
            set { Set(Entity.Movementid_vehicle_L1, value, v => Entity.Movementid_vehicle_L1 = v, nameof(Movementid_vehicle_L1)); }
        }

        public string Movementid_vehicle_L2
        {
            get { return Entity.Movementid_vehicle_L2; }
            set { Set(Entity.Movementid_vehicle_L2, value, v => Entity.Movementid_vehicle_L2 = v, nameof(Movementid_vehicle_L2)); }
        }

        public string Movementid_vehicle_L3
        {
            get { return Entity.Movementid_vehicle_L3; }
            set { Set(Entity.Movementid_vehicle_L3, value, v => Entity.Movementid_vehicle_L3 = v, nameof(Movementid_vehicle_L3)); }
        }

        public string Movementid_vehicle_R1
        {
            get { return Entity.Movementid_vehicle_R1; }
            set { Set(Entity.Movementid_vehicle_R1, value, v => Entity.Movementid_vehicle_R1 = v, nameof(Movementid_vehicle_R1)); }
        }

        public string Movementid_vehicle_R2
        {
            get { return Entity.Movementid_vehicle_R2; }
            set { Set(Entity.Movementid_vehicle_R2, value, v => Entity.Movementid_vehicle_R2 = v, nameof(Movementid_vehicle_R2)); }
        }

        public string Movementid_vehicle_R3
        {
            get { return Entity.Movementid_vehicle_R3; }
            set { Set(Entity.Movementid_vehicle_R3, value, v => Entity.Movementid_vehicle_R3 = v, nameof(Movementid_vehicle_R3)); }
        }

        public string Movementid_vehicle_T1
        {
            get { return Entity.Movementid_vehicle_T1; }
            set { Set(Entity.Movementid_vehicle_T1, value, v => Entity.Movementid_vehicle_T1 = v, nameof(Movementid_vehicle_T1)); }
        }

        public string Movementid_vehicle_U
        {
            get { return Entity.Movementid_vehicle_U; }
            set { Set(Entity.Movementid_vehicle_U, value, v => Entity.Movementid_vehicle_U = v, nameof(Movementid_vehicle_U)); }
        }

        public string Movementid_vehicle_left
        {
            get { return Entity.Movementid_vehicle_left; }
            set { Set(Entity.Movementid_vehicle_left, value, v => Entity.Movementid_vehicle_left = v, nameof(Movementid_vehicle_left)); }
        }

        public string Movementid_vehicle_right
        {
            get { return Entity.Movementid_vehicle_right; }
            set { Set(Entity.Movementid_vehicle_right, value, v => Entity.Movementid_vehicle_right = v, nameof(Movementid_vehicle_right)); }
        }

        public string Movementid_vehicle_through
        {
            get { return Entity.Movementid_vehicle_through; }
            set { Set(Entity.Movementid_vehicle_through, value, v => Entity.Movementid_vehicle_through = v, nameof(Movementid_vehicle_through)); }
        }

        public int Orientation
        {
            get { return Entity.Orientation; }
            set { Set(Entity.Orientation, value, v => Entity.Orientation = v, nameof(Orientation)); }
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
                    previous.Entity.Model_leg_labels.Remove(Entity);
                    _model = null;
                    previous.Model_leg_labels.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_leg_labels.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_leg_labels.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
