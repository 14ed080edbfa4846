using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_Route_mc record of the resource database.
    /// </summary>
    public partial class Model_Route_mc : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_Route_mc>
    {
        public Model_Route_mc()
            : this(null)
        {
        }

        public Model_Route_mc(global::AlroVex.SI.Entities.ResourcesDB.Model_Route_mc entity)
            : base(entity)
        {
        }

        public float DesiredSpeed
        {
            get { return Entity.DesiredSpeed; }
            set { Set(Entity.DesiredSpeed, value, v => Entity.DesiredSpeed = v, nameof(DesiredSpeed)); }
        }

        public int DesiredSpeedMethod
        {
            get { return Entity.DesiredSpeedMethod; }
            set { Set(Entity.DesiredSpeedMethod, value, v => Entity.DesiredSpeedMethod = v, nameof(DesiredSpeedMethod)); }
        }

        public float LowerLimitOfSpeedEfficiency
        {
            get { return Entity.LowerLimitOfSpeedEfficiency; }
            set { Set(Entity.LowerLimitOfSpeedEfficiency, value, v => Entity.LowerLimitOfSpeedEfficiency = v, nameof(LowerLimitOfSpeedEfficiency)); }
        }

        public int MC_class
        {
            get { return Entity.MC_class; }
            set { Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        }

        public int Model_Route_mc_id
        {
            get { return Entity.Model_Route_mc_id; }
            set { Set(Entity.Model_Route_mc_id, value, v => Entity.Model_Route_mc_id = v, nameof(Model_Route_mc_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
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
                    previous.Entity.Model_Route_mcs.Remove(Entity);
                    _model = null;
                    previous.Model_Route_mcs.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_Route_mcs.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_Route_mcs.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
