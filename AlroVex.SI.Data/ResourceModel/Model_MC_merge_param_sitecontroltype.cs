using AlroVex.SI.Data;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// Model defaults: wraps the stored Model_MC_merge_param_sitecontroltype record of the resource database.
    /// </summary>
    public partial class Model_MC_merge_param_sitecontroltype : EntityWrapper<global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype>
    {
        public Model_MC_merge_param_sitecontroltype()
            : this(null)
        {
        }

        public Model_MC_merge_param_sitecontroltype(global::AlroVex.SI.Entities.ResourcesDB.Model_MC_merge_param_sitecontroltype entity)
            : base(entity)
        {
        }

        public float Contlane_cap_mergelane
        {
            get { return Entity.Contlane_cap_mergelane; }
            set { Set(Entity.Contlane_cap_mergelane, value, v => Entity.Contlane_cap_mergelane = v, nameof(Contlane_cap_mergelane)); }
        }

        public float Contlane_cap_shortlane
        {
            get { return Entity.Contlane_cap_shortlane; }
            set { Set(Entity.Contlane_cap_shortlane, value, v => Entity.Contlane_cap_shortlane = v, nameof(Contlane_cap_shortlane)); }
        }

        public float Gap_acceptance_factor_mergelane
        {
            get { return Entity.Gap_acceptance_factor_mergelane; }
            set { Set(Entity.Gap_acceptance_factor_mergelane, value, v => Entity.Gap_acceptance_factor_mergelane = v, nameof(Gap_acceptance_factor_mergelane)); }
        }

        public float Gap_acceptance_factor_shortlane
        {
            get { return Entity.Gap_acceptance_factor_shortlane; }
            set { Set(Entity.Gap_acceptance_factor_shortlane, value, v => Entity.Gap_acceptance_factor_shortlane = v, nameof(Gap_acceptance_factor_shortlane)); }
        }

        public int MC_class
        {
            get { return Entity.MC_class; }
            set { Set(Entity.MC_class, value, v => Entity.MC_class = v, nameof(MC_class)); }
        }

        public int Merge_type
        {
            get { return Entity.Merge_type; }
            set { Set(Entity.Merge_type, value, v => Entity.Merge_type = v, nameof(Merge_type)); }
        }

        public int Model_MC_merge_param_sitecontroltype_id
        {
            get { return Entity.Model_MC_merge_param_sitecontroltype_id; }
            set { Set(Entity.Model_MC_merge_param_sitecontroltype_id, value, v => Entity.Model_MC_merge_param_sitecontroltype_id = v, nameof(Model_MC_merge_param_sitecontroltype_id)); }
        }

        public int Model_id
        {
            get { return Entity.Model_id; }
            set { Set(Entity.Model_id, value, v => Entity.Model_id = v, nameof(Model_id)); }
        }

        public float Opposing_veh_factor_mergelane
        {
            get { return Entity.Opposing_veh_factor_mergelane; }
            set { Set(Entity.Opposing_veh_factor_mergelane, value, v => Entity.Opposing_veh_factor_mergelane = v, nameof(Opposing_veh_factor_mergelane)); }
        }

        public float Opposing_veh_factor_shortlane
        {
            get { return Entity.Opposing_veh_factor_shortlane; }
            set { Set(Entity.Opposing_veh_factor_shortlane, value, v => Entity.Opposing_veh_factor_shortlane = v, nameof(Opposing_veh_factor_shortlane)); }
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
                    previous.Entity.Model_MC_merge_param_sitecontroltypes.Remove(Entity);
                    _model = null;
                    previous.Model_MC_merge_param_sitecontroltypes.Remove(this);
                }
                _model = value;
                if (value != null)
                {
                    value.Model_MC_merge_param_sitecontroltypes.Add(this);
                    if (!ReferenceEquals(Entity.Model, value.Entity))
                    {
                        Entity.Model = value.Entity;
                        value.Entity.Model_MC_merge_param_sitecontroltypes.Add(Entity);
                    }
                }
                SendPropertyChanged(nameof(Model));
            }
        }
        private Model _model;
    }
}
