/*
 * Exposes this model's site and two-way sign-control child records as hash sets of wrapper objects
 * that are built on first read. Each collection getter creates an empty set once and then fills it
 * from the matching collection on the underlying Entity, skipping records that already have a
 * wrapper. Each Add method only points the child's Model at this instance. The load helpers read
 * the backing field, so they must run only after their getter has assigned it.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// No Metadata Documentation available.
    /// </summary>
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public void AddModel_site(Model_site obj)
        {
            // Only the back-reference is set here; this method does not itself put the child into
            // any of this instance's sets.
            obj.Model = this;
        }
    	
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Model_site_bytype> Model_site_bytypes
        {
          // Loading happens once per instance: after the first read the field is non-null, so
          // later reads return the same set even if Entity gains records.
          get {
            if(_Model_site_bytypes == null)
            {
              // The field is assigned before loading because the load helper reads it to find
              // already-wrapped records; with a null field that Select would throw.
              _Model_site_bytypes = new HashSet<Model_site_bytype>();
              LoadModel_site_bytypes();
            }
            return _Model_site_bytypes;
          }
        }
    	
        private void LoadModel_site_bytypes()
        {
          // Without an Entity there is nothing to load, and the set stays empty for good, since
          // the getter will not call this again.
          bool loadFlag = Entity != null;
          if(!loadFlag)
          {
            return;
          }
          // These are the records already wrapped in the set, used to avoid a second wrapper for
          // the same record; for example, with wrappers for A and B and entity records A, B and C,
          // only C gets a new one.
          List<AlroVex.SI.Entities.ResourcesDB.Model_site_bytype> currentEntities = _Model_site_bytypes.Select(o => o.Entity).ToList();
          // The filter is materialized with ToList before the loop, so the source collection is
          // not enumerated lazily while wrappers are being created.
          foreach(AlroVex.SI.Entities.ResourcesDB.Model_site_bytype entity in Entity.Model_site_bytypes.Where(e => !currentEntities.Contains(e)).ToList())
          {
            // The wrapper is not added to the set here; it is linked only by setting its Model to
            // this instance.
            Model_site_bytype rel = new Model_site_bytype(entity)
            {
              Model = this
            };
          }
        	
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public void AddModel_site_bytype(Model_site_bytype obj)
        {
            // As with AddModel_site, only the child's Model reference is set.
            obj.Model = this;
        }
    	
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Model_site_modelsetting> Model_site_modelsettings
        {
          get {
            if(_Model_site_modelsettings == null)
            {
              // This follows the same pattern as Model_site_bytypes: an empty set is assigned
              // first, then loaded once from Entity.
              _Model_site_modelsettings = new HashSet<Model_site_modelsetting>();
              LoadModel_site_modelsettings();
            }
            return _Model_site_modelsettings;
          }
        }
    	
        private void LoadModel_site_modelsettings()
        {
          bool loadFlag = Entity != null;
          if(!loadFlag)
          {
            return;
          }
          // Existing wrappers are compared by their Entity, so a record loaded earlier is not
          // wrapped twice.
          List<AlroVex.SI.Entities.ResourcesDB.Model_site_modelsetting> currentEntities = _Model_site_modelsettings.Select(o => o.Entity).ToList();
          foreach(AlroVex.SI.Entities.ResourcesDB.Model_site_modelsetting entity in Entity.Model_site_modelsettings.Where(e => !currentEntities.Contains(e)).ToList())
          {
            // A wrapper is created for each Entity record not yet wrapped, and its Model is set to
            // this instance.
            Model_site_modelsetting rel = new Model_site_modelsetting(entity)
            {
              Model = this
            };
          }
        	
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public void AddModel_site_modelsetting(Model_site_modelsetting obj)
        {
            // The child is linked to this model only through its Model property.
            obj.Model = this;
        }
    	
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Model_twoway_signcontrol_adj_geometry_control> Model_twoway_signcontrol_adj_geometry_controls
        {
          get {
            if(_Model_twoway_signcontrol_adj_geometry_controls == null)
            {
              // Assigning the field first keeps the helper's Select on it from seeing null.
              _Model_twoway_signcontrol_adj_geometry_controls = new HashSet<Model_twoway_signcontrol_adj_geometry_control>();
              LoadModel_twoway_signcontrol_adj_geometry_controls();
            }
            return _Model_twoway_signcontrol_adj_geometry_controls;
          }
        }
    	
        private void LoadModel_twoway_signcontrol_adj_geometry_controls()
        {
          bool loadFlag = Entity != null;
          if(!loadFlag)
          {
            return;
          }
          // Records already present through existing wrappers are excluded before new wrappers are
          // made.
          List<AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control> currentEntities = _Model_twoway_signcontrol_adj_geometry_controls.Select(o => o.Entity).ToList();
          foreach(AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_geometry_control entity in Entity.Model_twoway_signcontrol_adj_geometry_controls.Where(e => !currentEntities.Contains(e)).ToList())
          {
            Model_twoway_signcontrol_adj_geometry_control rel = new Model_twoway_signcontrol_adj_geometry_control(entity)
            {
              Model = this
            };
          }
        	
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public void AddModel_twoway_signcontrol_adj_geometry_control(Model_twoway_signcontrol_adj_geometry_control obj)
        {
            // Only the child's Model reference changes here.
            obj.Model = this;
        }
    	
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Model_twoway_signcontrol_adj_major_num_lane> Model_twoway_signcontrol_adj_major_num_lanes
        {
          get {
            if(_Model_twoway_signcontrol_adj_major_num_lanes == null)
            {
              // The set is created once; LoadModel_twoway_signcontrol_adj_major_num_lanes fills it
              // on this first read only.
              _Model_twoway_signcontrol_adj_major_num_lanes = new HashSet<Model_twoway_signcontrol_adj_major_num_lane>();
              LoadModel_twoway_signcontrol_adj_major_num_lanes();
            }
            return _Model_twoway_signcontrol_adj_major_num_lanes;
          }
        }
    	
        private void LoadModel_twoway_signcontrol_adj_major_num_lanes()
        {
          bool loadFlag = Entity != null;
          if(!loadFlag)
          {
            return;
          }
          List<AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane> currentEntities = _Model_twoway_signcontrol_adj_major_num_lanes.Select(o => o.Entity).ToList();
          // With no new records on Entity, the loop body never runs and the set keeps its existing
          // contents.
          foreach(AlroVex.SI.Entities.ResourcesDB.Model_twoway_signcontrol_adj_major_num_lane entity in Entity.Model_twoway_signcontrol_adj_major_num_lanes.Where(e => !currentEntities.Contains(e)).ToList())
          {
            Model_twoway_signcontrol_adj_major_num_lane rel = new Model_twoway_signcontrol_adj_major_num_lane(entity)
            {
              Model = this
            };
          }
        	
        }
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        public void AddModel_twoway_signcontrol_adj_major_num_lane(Model_twoway_signcontrol_adj_major_num_lane obj)
        {
            // This sets the back-reference alone, like the other Add methods.
            obj.Model = this;
        }
    	
        /// <summary>
        /// No Metadata Documentation available.
        /// </summary>
        [DataMember(EmitDefaultValue=false)]
        public HashSet<Model_Network_mc> Model_Network_mcs
        {
          get {
            if(_Model_Network_mcs == null)
            {
              // This set is built lazily like the others: LoadModel_Network_mcs runs only on the
              // first read, after the field is assigned.
              _Model_Network_mcs = new HashSet<Model_Network_mc>();
              LoadModel_Network_mcs();
            }
            return _Model_Network_mcs;
          }
        }
    }
}
