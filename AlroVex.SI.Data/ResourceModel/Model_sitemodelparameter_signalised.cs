using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_sitemodelparameter_signalised record of the resource database.
    /// </summary>
    public partial class Model_sitemodelparameter_signalised : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised>
    {
        public Model_sitemodelparameter_signalised()
            : this(null)
        {
        }

        public Model_sitemodelparameter_signalised(global::AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised entity)
            : base(entity)
        {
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

        public int Def_min_green_veh
        {
            get { return Entity.Def_min_green_veh; }
            set { Set(Entity.Def_min_green_veh, value, v => Entity.Def_min_green_veh = v, nameof(Def_min_green_veh)); }
        }

        public float Def_tor_alpha
        {
            get { return Entity.Def_tor_alpha; }
            set { Set(Entity.Def_tor_alpha, value, v => Entity.Def_tor_alpha = v, nameof(Def_tor_alpha)); }
        }

        public float Def_tor_beta
        {
            get { return Entity.Def_tor_beta; }
            set { Set(Entity.Def_tor_beta, value, v => Entity.Def_tor_beta = v, nameof(Def_tor_beta)); }
        }

        public float Def_tor_endeps
        {
            get { return Entity.Def_tor_endeps; }
            set { Set(Entity.Def_tor_endeps, value, v => Entity.Def_tor_endeps = v, nameof(Def_tor_endeps)); }
        }

        public float Min_walk_time
        {
            get { return Entity.Min_walk_time; }
            set { Set(Entity.Min_walk_time, value, v => Entity.Min_walk_time = v, nameof(Min_walk_time)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_sitemodelparameter_signalised_id
        {
            get { return Entity.Model_sitemodelparameter_signalised_id; }
            set { Set(Entity.Model_sitemodelparameter_signalised_id, value, v => Entity.Model_sitemodelparameter_signalised_id = v, nameof(Model_sitemodelparameter_signalised_id)); }
        }

        public float Ped_clear_overlap
        {
            get { return Entity.Ped_clear_overlap; }
            set { Set(Entity.Ped_clear_overlap, value, v => Entity.Ped_clear_overlap = v, nameof(Ped_clear_overlap)); }
        }

        public float Ped_min_clear_time
        {
            get { return Entity.Ped_min_clear_time; }
            set { Set(Entity.Ped_min_clear_time, value, v => Entity.Ped_min_clear_time = v, nameof(Ped_min_clear_time)); }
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
                    previous.Entity.Model_sitemodelparameter_signaliseds.Remove(Entity);
                    _model = null;
                    previous.Model_sitemodelparameter_signaliseds.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_sitemodelparameter_signaliseds.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_sitemodelparameter_signaliseds.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
