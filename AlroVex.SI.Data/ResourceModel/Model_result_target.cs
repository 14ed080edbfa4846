using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_result_target record of the resource database.
    /// </summary>
    public partial class Model_result_target : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_result_target>
    {
        public Model_result_target()
            : this(null)
        {
        }

        public Model_result_target(global::AlroVex.SI.Entities.ResourcesDB.Model_result_target entity)
            : base(entity)
        {
        }

        public int Analysis_level
        {
            get { return Entity.Analysis_level; }
            set { Set(Entity.Analysis_level, value, v => Entity.Analysis_level = v, nameof(Analysis_level)); }
        }

        public int Lane_origin
        {
            get { return Entity.Lane_origin; }
            set { Set(Entity.Lane_origin, value, v => Entity.Lane_origin = v, nameof(Lane_origin)); }
        }

        public int Laneno
        {
            get { return Entity.Laneno; }
            set { Set(Entity.Laneno, value, v => Entity.Laneno = v, nameof(Laneno)); }
        }

        public int Leg_origin
        {
            get { return Entity.Leg_origin; }
            set { Set(Entity.Leg_origin, value, v => Entity.Leg_origin = v, nameof(Leg_origin)); }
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

        public int Model_result_target_id
        {
            get { return Entity.Model_result_target_id; }
            set { Set(Entity.Model_result_target_id, value, v => Entity.Model_result_target_id = v, nameof(Model_result_target_id)); }
        }

        public int Option
        {
            get { return Entity.Option; }
            set { Set(Entity.Option, value, v => Entity.Option = v, nameof(Option)); }
        }

        public int Pedmov_option
        {
            get { return Entity.Pedmov_option; }
            set { Set(Entity.Pedmov_option, value, v => Entity.Pedmov_option = v, nameof(Pedmov_option)); }
        }

        public int Pedmov_origin
        {
            get { return Entity.Pedmov_origin; }
            set { Set(Entity.Pedmov_origin, value, v => Entity.Pedmov_origin = v, nameof(Pedmov_origin)); }
        }

        public int Pedmov_stage_no
        {
            get { return Entity.Pedmov_stage_no; }
            set { Set(Entity.Pedmov_stage_no, value, v => Entity.Pedmov_stage_no = v, nameof(Pedmov_stage_no)); }
        }

        public int Pedmov_type
        {
            get { return Entity.Pedmov_type; }
            set { Set(Entity.Pedmov_type, value, v => Entity.Pedmov_type = v, nameof(Pedmov_type)); }
        }

        public int Vehmov_dest
        {
            get { return Entity.Vehmov_dest; }
            set { Set(Entity.Vehmov_dest, value, v => Entity.Vehmov_dest = v, nameof(Vehmov_dest)); }
        }

        public int Vehmov_origin
        {
            get { return Entity.Vehmov_origin; }
            set { Set(Entity.Vehmov_origin, value, v => Entity.Vehmov_origin = v, nameof(Vehmov_origin)); }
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
                    previous.Entity.Model_result_targets.Remove(Entity);
                    _model = null;
                    previous.Model_result_targets.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_result_targets.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_result_targets.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
