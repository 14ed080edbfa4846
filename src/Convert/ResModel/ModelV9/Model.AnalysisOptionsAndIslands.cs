/*
 * Exposes the model's design-life, flow-scale, gap-acceptance, island and lane child collections
 * as lazily built sets of ModelV9 wrapper objects. Each getter creates its set on first read and
 * then calls a loader that wraps the matching child records of Entity. The four Load methods and
 * the Add methods here never insert into a set directly. They only assign the child's Model
 * property to this instance, so set membership depends on that property's setter. When Entity is
 * null, the loaders leave the sets empty.
 */
using System.Linq;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    public partial class Model : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Stays null until the first read of Model_designlifes. A null value here is what marks
        /// the collection as not yet loaded.
        /// </summary>
        private System.Collections.Generic.HashSet<Model_designlife> _Model_designlifes;

        /// <summary>
        /// With EmitDefaultValue=false, a null value would be omitted from serialized output. This
        /// getter never returns null, though, so reading it during serialization runs the lazy
        /// load.
        /// </summary>
        [System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Model_designlife> Model_designlifes
        {
            get
            {
                if ((_Model_designlifes == null))
                {
                    // The empty set is assigned before the load runs for two reasons. The loader's
                    // Select needs a non-null set to read. Also, if any code reached during
                    // loading reads this property again, the field is already set, so the load is
                    // not started a second time.
                    _Model_designlifes = new System.Collections.Generic.HashSet<Model_designlife>();
                    LoadModel_designlifes();
                }
                return _Model_designlifes;
            }
        }

        /// <summary>
        /// Wraps only the Entity children that have no wrapper in the set yet, which avoids
        /// duplicate wrappers. For example, if the set already holds a wrapper for entity A and
        /// Entity lists A and B, only B gets a new wrapper. On the first load the set is empty, so
        /// every child is wrapped.
        /// </summary>
        private void LoadModel_designlifes()
        {
            if ((Entity != null))
            {
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_designlife> currentEntities = _Model_designlifes.Select(o => o.Entity).ToList();
                // List.Contains compares entities with their Equals method. ToList takes a
                // snapshot of the new entities before the loop attaches anything.
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_designlife> newEntities = Entity.Model_designlifes.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (AlroVex.SI.Entities.ResourcesDB.Model_designlife entity in newEntities)
                {
                    ModelV9.Model_designlife fkInstance = new ModelV9.Model_designlife(entity);
                    // The new wrapper is not added to _Model_designlifes here. Assigning Model is
                    // the only link this method makes between the wrapper and this instance.
                    fkInstance.Model = this;
                }
            }
        }

        /// <summary>
        /// Attaches obj through the same Model assignment the loader uses, so added and loaded
        /// children take one path.
        /// </summary>
        public void AddModel_designlife(Model_designlife obj)
        {
            obj.Model = this;
        }

        private System.Collections.Generic.HashSet<Model_flowscale> _Model_flowscales;

        [System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Model_flowscale> Model_flowscales
        {
            get
            {
                if ((_Model_flowscales == null))
                {
                    // Same order as the design-life getter: the set exists before loading, so the
                    // load runs once.
                    _Model_flowscales = new System.Collections.Generic.HashSet<Model_flowscale>();
                    LoadModel_flowscales();
                }
                return _Model_flowscales;
            }
        }

        /// <summary>
        /// Same diff-and-wrap steps as LoadModel_designlifes, applied to the flow-scale children.
        /// </summary>
        private void LoadModel_flowscales()
        {
            if ((Entity != null))
            {
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_flowscale> currentEntities = _Model_flowscales.Select(o => o.Entity).ToList();
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_flowscale> newEntities = Entity.Model_flowscales.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (AlroVex.SI.Entities.ResourcesDB.Model_flowscale entity in newEntities)
                {
                    ModelV9.Model_flowscale fkInstance = new ModelV9.Model_flowscale(entity);
                    fkInstance.Model = this;
                }
            }
        }

        /// <summary>
        /// Attaches the flow-scale wrapper only by setting its Model property.
        /// </summary>
        public void AddModel_flowscale(Model_flowscale obj)
        {
            obj.Model = this;
        }

        private System.Collections.Generic.HashSet<Model_gapacceptance_specific_app> _Model_gapacceptance_specific_apps;

        [System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Model_gapacceptance_specific_app> Model_gapacceptance_specific_apps
        {
            get
            {
                if ((_Model_gapacceptance_specific_apps == null))
                {
                    // Assigned before the loader runs, because the loader reads this field to find
                    // existing wrappers.
                    _Model_gapacceptance_specific_apps = new System.Collections.Generic.HashSet<Model_gapacceptance_specific_app>();
                    LoadModel_gapacceptance_specific_apps();
                }
                return _Model_gapacceptance_specific_apps;
            }
        }

        /// <summary>
        /// Skips gap-acceptance entities that are already wrapped, and wraps and attaches the rest.
        /// </summary>
        private void LoadModel_gapacceptance_specific_apps()
        {
            if ((Entity != null))
            {
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app> currentEntities = _Model_gapacceptance_specific_apps.Select(o => o.Entity).ToList();
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app> newEntities = Entity.Model_gapacceptance_specific_apps.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app entity in newEntities)
                {
                    ModelV9.Model_gapacceptance_specific_app fkInstance = new ModelV9.Model_gapacceptance_specific_app(entity);
                    fkInstance.Model = this;
                }
            }
        }

        /// <summary>
        /// Attaches obj only through Model, the same way the loader attaches new wrappers.
        /// </summary>
        public void AddModel_gapacceptance_specific_app(Model_gapacceptance_specific_app obj)
        {
            obj.Model = this;
        }

        private System.Collections.Generic.HashSet<Model_island> _Model_islands;

        [System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Model_island> Model_islands
        {
            get
            {
                if ((_Model_islands == null))
                {
                    // Created empty first, so a null Entity still yields an empty set rather than
                    // null.
                    _Model_islands = new System.Collections.Generic.HashSet<Model_island>();
                    LoadModel_islands();
                }
                return _Model_islands;
            }
        }

        /// <summary>
        /// Builds island wrappers only for entities not yet represented by wrappers in
        /// _Model_islands.
        /// </summary>
        private void LoadModel_islands()
        {
            if ((Entity != null))
            {
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_island> currentEntities = _Model_islands.Select(o => o.Entity).ToList();
                System.Collections.Generic.List<AlroVex.SI.Entities.ResourcesDB.Model_island> newEntities = Entity.Model_islands.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (AlroVex.SI.Entities.ResourcesDB.Model_island entity in newEntities)
                {
                    ModelV9.Model_island fkInstance = new ModelV9.Model_island(entity);
                    fkInstance.Model = this;
                }
            }
        }

        /// <summary>
        /// Attaches the island wrapper by setting its Model property to this instance.
        /// </summary>
        public void AddModel_island(Model_island obj)
        {
            obj.Model = this;
        }

        private System.Collections.Generic.HashSet<Model_lane> _Model_lanes;

        [System.Runtime.Serialization.DataMember(EmitDefaultValue=false)]
        public System.Collections.Generic.HashSet<Model_lane> Model_lanes
        {
            get
            {
                if ((_Model_lanes == null))
                {
                    // The set is created before LoadModel_lanes is called, the same order the
                    // other getters use.
                    _Model_lanes = new System.Collections.Generic.HashSet<Model_lane>();
                    LoadModel_lanes();
                }
                return _Model_lanes;
            }
        }
    }
}
