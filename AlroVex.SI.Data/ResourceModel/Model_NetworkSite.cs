using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_NetworkSite record of the resource database.
    /// </summary>
    public partial class Model_NetworkSite : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite>
    {
        public Model_NetworkSite()
            : this(null)
        {
        }

        public Model_NetworkSite(global::AlroVex.SI.Entities.ResourcesDB.Model_NetworkSite entity)
            : base(entity)
        {
        }

        public int CoordinatedOption
        {
            get { return Entity.CoordinatedOption; }
            set { Set(Entity.CoordinatedOption, value, v => Entity.CoordinatedOption = v, nameof(CoordinatedOption)); }
        }

        public int Model_NetworkSite_id
        {
            get { return Entity.Model_NetworkSite_id; }
            set { Set(Entity.Model_NetworkSite_id, value, v => Entity.Model_NetworkSite_id = v, nameof(Model_NetworkSite_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Offset
        {
            get { return Entity.Offset; }
            set { Set(Entity.Offset, value, v => Entity.Offset = v, nameof(Offset)); }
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
                    previous.Entity.Model_NetworkSites.Remove(Entity);
                    _model = null;
                    previous.Model_NetworkSites.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_NetworkSites.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_NetworkSites.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
