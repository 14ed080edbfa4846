using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_sitemodelparameter_roundabout record of the resource database.
    /// </summary>
    public partial class Model_sitemodelparameter_roundabout : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout>
    {
        public Model_sitemodelparameter_roundabout()
            : this(null)
        {
        }

        public Model_sitemodelparameter_roundabout(global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_roundabout entity)
            : base(entity)
        {
        }

        public float ABMAX
        {
            get { return Entity.ABMAX; }
            set { Set(Entity.ABMAX, value, v => Entity.ABMAX = v, nameof(ABMAX)); }
        }

        public float ABMIN
        {
            get { return Entity.ABMIN; }
            set { Set(Entity.ABMIN, value, v => Entity.ABMIN = v, nameof(ABMIN)); }
        }

        public float ALPMAX
        {
            get { return Entity.ALPMAX; }
            set { Set(Entity.ALPMAX, value, v => Entity.ALPMAX = v, nameof(ALPMAX)); }
        }

        public float ALPMIN
        {
            get { return Entity.ALPMIN; }
            set { Set(Entity.ALPMIN, value, v => Entity.ALPMIN = v, nameof(ALPMIN)); }
        }

        public float ALPMIN_multi_lane
        {
            get { return Entity.ALPMIN_multi_lane; }
            set { Set(Entity.ALPMIN_multi_lane, value, v => Entity.ALPMIN_multi_lane = v, nameof(ALPMIN_multi_lane)); }
        }

        public float ALPMIN_single_lane
        {
            get { return Entity.ALPMIN_single_lane; }
            set { Set(Entity.ALPMIN_single_lane, value, v => Entity.ALPMIN_single_lane = v, nameof(ALPMIN_single_lane)); }
        }

        public float BETMAX
        {
            get { return Entity.BETMAX; }
            set { Set(Entity.BETMAX, value, v => Entity.BETMAX = v, nameof(BETMAX)); }
        }

        public float BETMIN
        {
            get { return Entity.BETMIN; }
            set { Set(Entity.BETMIN, value, v => Entity.BETMIN = v, nameof(BETMIN)); }
        }

        public float Def_lane_width
        {
            get { return Entity.Def_lane_width; }
            set { Set(Entity.Def_lane_width, value, v => Entity.Def_lane_width = v, nameof(Def_lane_width)); }
        }

        public float Def_lane_width_midblock
        {
            get { return Entity.Def_lane_width_midblock; }
            set { Set(Entity.Def_lane_width_midblock, value, v => Entity.Def_lane_width_midblock = v, nameof(Def_lane_width_midblock)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_sitemodelparameter_roundabout_id
        {
            get { return Entity.Model_sitemodelparameter_roundabout_id; }
            set { Set(Entity.Model_sitemodelparameter_roundabout_id, value, v => Entity.Model_sitemodelparameter_roundabout_id = v, nameof(Model_sitemodelparameter_roundabout_id)); }
        }

        public float Rou_max_neg_spd
        {
            get { return Entity.Rou_max_neg_spd; }
            set { Set(Entity.Rou_max_neg_spd, value, v => Entity.Rou_max_neg_spd = v, nameof(Rou_max_neg_spd)); }
        }

        public float Xp
        {
            get { return Entity.Xp; }
            set { Set(Entity.Xp, value, v => Entity.Xp = v, nameof(Xp)); }
        }

        public float Xp_uninterrupted
        {
            get { return Entity.Xp_uninterrupted; }
            set { Set(Entity.Xp_uninterrupted, value, v => Entity.Xp_uninterrupted = v, nameof(Xp_uninterrupted)); }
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
                    previous.Entity.Model_sitemodelparameter_roundabouts.Remove(Entity);
                    _model = null;
                    previous.Model_sitemodelparameter_roundabouts.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sitemodelparameter_roundabouts.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sitemodelparameter_roundabouts.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
