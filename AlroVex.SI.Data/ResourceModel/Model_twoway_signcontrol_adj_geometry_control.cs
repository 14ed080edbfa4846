using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_twoway_signcontrol_adj_geometry_control record of the resource database.
    /// </summary>
    public partial class Model_twoway_signcontrol_adj_geometry_control : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control>
    {
        public Model_twoway_signcontrol_adj_geometry_control()
            : this(null)
        {
        }

        public Model_twoway_signcontrol_adj_geometry_control(global::AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control entity)
            : base(entity)
        {
        }

        public float Critical_gap_adj
        {
            get { return Entity.Critical_gap_adj; }
            set { Set(Entity.Critical_gap_adj, value, v => Entity.Critical_gap_adj = v, nameof(Critical_gap_adj)); }
        }

        public float Followup_headway_adj
        {
            get { return Entity.Followup_headway_adj; }
            set { Set(Entity.Followup_headway_adj, value, v => Entity.Followup_headway_adj = v, nameof(Followup_headway_adj)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_twoway_signcontrol_adj_geometry_control_id
        {
            get { return Entity.Model_twoway_signcontrol_adj_geometry_control_id; }
            set { Set(Entity.Model_twoway_signcontrol_adj_geometry_control_id, value, v => Entity.Model_twoway_signcontrol_adj_geometry_control_id = v, nameof(Model_twoway_signcontrol_adj_geometry_control_id)); }
        }

        public int Type
        {
            get { return Entity.Type; }
            set { Set(Entity.Type, value, v => Entity.Type = v, nameof(Type)); }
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
                    previous.Entity.Model_twoway_signcontrol_adj_geometry_controls.Remove(Entity);
                    _model = null;
                    previous.Model_twoway_signcontrol_adj_geometry_controls.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_twoway_signcontrol_adj_geometry_controls.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_twoway_signcontrol_adj_geometry_controls.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
