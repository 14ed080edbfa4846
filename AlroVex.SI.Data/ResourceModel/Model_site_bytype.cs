using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_site_bytype record of the resource database.
    /// </summary>
    public partial class Model_site_bytype : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_site_bytype>
    {
        public Model_site_bytype()
            : this(null)
        {
        }

        public Model_site_bytype(global::AlroVex.SI.Entities.ResourcesDB.Model_site_bytype entity)
            : base(entity)
        {
        }

        public bool Is_ped_in_volume_display
        {
            get { return Entity.Is_ped_in_volume_display; }
            set { Set(Entity.Is_ped_in_volume_display, value, v => Entity.Is_ped_in_volume_display = v, nameof(Is_ped_in_volume_display)); }
        }

        public bool Is_walk_time_extended
        {
            get { return Entity.Is_walk_time_extended; }
            set { Set(Entity.Is_walk_time_extended, value, v => Entity.Is_walk_time_extended = v, nameof(Is_walk_time_extended)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public int Model_site_bytype_id
        {
            get { return Entity.Model_site_bytype_id; }
            set { Set(Entity.Model_site_bytype_id, value, v => Entity.Model_site_bytype_id = v, nameof(Model_site_bytype_id)); }
        }

        public string Resource_description
        {
            get { return Entity.Resource_description; }
            set { Set(Entity.Resource_description, value, v => Entity.Resource_description = v, nameof(Resource_description)); }
        }

        public string Resource_name
        {
            get { return Entity.Resource_name; }
            set { Set(Entity.Resource_name, value, v => Entity.Resource_name = v, nameof(Resource_name)); }
        }

        public string Resource_title
        {
            get { return Entity.Resource_title; }
            set { Set(Entity.Resource_title, value, v => Entity.Resource_title = v, nameof(Resource_title)); }
        }

        public int Sitecontroltype
        {
            get { return Entity.Sitecontroltype; }
            set { Set(Entity.Sitecontroltype, value, v => Entity.Sitecontroltype = v, nameof(Sitecontroltype)); }
        }

        public enumSIIntersectionTypes Sitetype
        {
            get { return (enumSIIntersectionTypes)Entity.Sitetype; }
            set { Set((enumSIIntersectionTypes)Entity.Sitetype, value, v => Entity.Sitetype = (int)v, nameof(Sitetype)); }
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
                    previous.Entity.Model_site_bytypes.Remove(Entity);
                    _model = null;
                    previous.Model_site_bytypes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_site_bytypes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_site_bytypes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
