using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_leg_rou_hcm record of the resource database.
    /// </summary>
    public partial class Model_leg_rou_hcm : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm>
    {
        public Model_leg_rou_hcm()
            : this(null)
        {
        }

        public Model_leg_rou_hcm(global::AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm entity)
            : base(entity)
        {
        }

        public int Entry_circ_adj
        {
            get { return Entity.Entry_circ_adj; }
            set { Set(Entity.Entry_circ_adj, value, v => Entity.Entry_circ_adj = v, nameof(Entry_circ_adj)); }
        }

        public int Hcm_model
        {
            get { return Entity.Hcm_model; }
            set { Set(Entity.Hcm_model, value, v => Entity.Hcm_model = v, nameof(Hcm_model)); }
        }

        public float Model_calib_factor
        {
            get { return Entity.Model_calib_factor; }
            set { Set(Entity.Model_calib_factor, value, v => Entity.Model_calib_factor = v, nameof(Model_calib_factor)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_leg_rou_hcm_id
        {
            get { return Entity.Model_leg_rou_hcm_id; }
            set { Set(Entity.Model_leg_rou_hcm_id, value, v => Entity.Model_leg_rou_hcm_id = v, nameof(Model_leg_rou_hcm_id)); }
        }

        public float Multi_circ_multi_entry_dominant_param_a
        {
            get { return Entity.Multi_circ_multi_entry_dominant_param_a; }
            set { Set(Entity.Multi_circ_multi_entry_dominant_param_a, value, v => Entity.Multi_circ_multi_entry_dominant_param_a = v, nameof(Multi_circ_multi_entry_dominant_param_a)); }
        }

        public float Multi_circ_multi_entry_dominant_param_b
        {
            get { return Entity.Multi_circ_multi_entry_dominant_param_b; }
            set { Set(Entity.Multi_circ_multi_entry_dominant_param_b, value, v => Entity.Multi_circ_multi_entry_dominant_param_b = v, nameof(Multi_circ_multi_entry_dominant_param_b)); }
        }

        public float Multi_circ_multi_entry_subdominant_param_a
        {
            get { return Entity.Multi_circ_multi_entry_subdominant_param_a; }
            set { Set(Entity.Multi_circ_multi_entry_subdominant_param_a, value, v => Entity.Multi_circ_multi_entry_subdominant_param_a = v, nameof(Multi_circ_multi_entry_subdominant_param_a)); }
        }

        public float Multi_circ_multi_entry_subdominant_param_b
        {
            get { return Entity.Multi_circ_multi_entry_subdominant_param_b; }
            set { Set(Entity.Multi_circ_multi_entry_subdominant_param_b, value, v => Entity.Multi_circ_multi_entry_subdominant_param_b = v, nameof(Multi_circ_multi_entry_subdominant_param_b)); }
        }

        public float Multi_circ_single_entry_param_a
        {
            get { return Entity.Multi_circ_single_entry_param_a; }
            set { Set(Entity.Multi_circ_single_entry_param_a, value, v => Entity.Multi_circ_single_entry_param_a = v, nameof(Multi_circ_single_entry_param_a)); }
        }

        public float Multi_circ_single_entry_param_b
        {
            get { return Entity.Multi_circ_single_entry_param_b; }
            set { Set(Entity.Multi_circ_single_entry_param_b, value, v => Entity.Multi_circ_single_entry_param_b = v, nameof(Multi_circ_single_entry_param_b)); }
        }

        public float Single_circ_multi_entry_param_a
        {
            get { return Entity.Single_circ_multi_entry_param_a; }
            set { Set(Entity.Single_circ_multi_entry_param_a, value, v => Entity.Single_circ_multi_entry_param_a = v, nameof(Single_circ_multi_entry_param_a)); }
        }

        public float Single_circ_multi_entry_param_b
        {
            get { return Entity.Single_circ_multi_entry_param_b; }
            set { Set(Entity.Single_circ_multi_entry_param_b, value, v => Entity.Single_circ_multi_entry_param_b = v, nameof(Single_circ_multi_entry_param_b)); }
        }

        public float Single_circ_single_entry_param_a
        {
            get { return Entity.Single_circ_single_entry_param_a; }
            set { Set(Entity.Single_circ_single_entry_param_a, value, v => Entity.Single_circ_single_entry_param_a = v, nameof(Single_circ_single_entry_param_a)); }
        }

        public float Single_circ_single_entry_param_b
        {
            get { return Entity.Single_circ_single_entry_param_b; }
            set { Set(Entity.Single_circ_single_entry_param_b, value, v => Entity.Single_circ_single_entry_param_b = v, nameof(Single_circ_single_entry_param_b)); }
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
                    previous.Entity.Model_leg_rou_hcms.Remove(Entity);
                    _model = null;
                    previous.Model_leg_rou_hcms.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_leg_rou_hcms.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_leg_rou_hcms.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
