using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_movement_class_sitecontroltype record of the resource database.
    /// </summary>
    public partial class Model_movement_class_sitecontroltype : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype>
    {
        public Model_movement_class_sitecontroltype()
            : this(null)
        {
        }

        public Model_movement_class_sitecontroltype(global::AlroVex.SI.Entities.ResourcesDB.Model_movement_class_sitecontroltype entity)
            : base(entity)
        {
        }

        public float Gap_acceptance_factor
        {
            get { return Entity.Gap_acceptance_factor; }
            set { Set(Entity.Gap_acceptance_factor, value, v => Entity.Gap_acceptance_factor = v, nameof(Gap_acceptance_factor)); }
        }

        public float Gap_acceptance_factor_midblock_zebra
        {
            get { return Entity.Gap_acceptance_factor_midblock_zebra; }
            set { Set(Entity.Gap_acceptance_factor_midblock_zebra, value, v => Entity.Gap_acceptance_factor_midblock_zebra = v, nameof(Gap_acceptance_factor_midblock_zebra)); }
        }

        public float Gap_acceptance_factor_sliplane_zebra
        {
            get { return Entity.Gap_acceptance_factor_sliplane_zebra; }
            set { Set(Entity.Gap_acceptance_factor_sliplane_zebra, value, v => Entity.Gap_acceptance_factor_sliplane_zebra = v, nameof(Gap_acceptance_factor_sliplane_zebra)); }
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

        public int Model_movement_class_sitecontroltype_id
        {
            get { return Entity.Model_movement_class_sitecontroltype_id; }
            set { Set(Entity.Model_movement_class_sitecontroltype_id, value, v => Entity.Model_movement_class_sitecontroltype_id = v, nameof(Model_movement_class_sitecontroltype_id)); }
        }

        public float Opposing_veh_factor
        {
            get { return Entity.Opposing_veh_factor; }
            set { Set(Entity.Opposing_veh_factor, value, v => Entity.Opposing_veh_factor = v, nameof(Opposing_veh_factor)); }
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

        public enumSISiteControlTypes Sitecontroltype
        {
            get { return (enumSISiteControlTypes)Entity.Sitecontroltype; }
            set { Set((enumSISiteControlTypes)Entity.Sitecontroltype, value, v => Entity.Sitecontroltype = (int)v, nameof(Sitecontroltype)); }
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
                    previous.Entity.Model_movement_class_sitecontroltypes.Remove(Entity);
                    _model = null;
                    previous.Model_movement_class_sitecontroltypes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_movement_class_sitecontroltypes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_movement_class_sitecontroltypes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
