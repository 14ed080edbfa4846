/*
 * Exposes the model's child collections as sets of wrapper objects that are built lazily from the
 * matching collections on the underlying entity. Each getter creates an empty set on first access
 * and then calls its loader. The loader wraps every entity that no existing wrapper holds,
 * assigning this model to each new wrapper. The Add methods only set the wrapper's owner to this
 * model.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
	#region Using directives

using System;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Entity = AlroVex.SI.Entities.ResourcesDB;
#endregion
 
 
    public partial class Model :  INotifyPropertyChanging, INotifyPropertyChanged{
        #region "Navigation Properties"
        /// <summary>
        /// Fills the network collection. No getter for it appears here, so the caller must have
        /// already created _Model_Network_mcs, or the Select below throws on null.
        /// </summary>
        private void LoadModel_Network_mcs() {
            if (Entity == null) return;
            // Gathers the entities already wrapped, so entities are compared by Equals on the
            // entity objects.
            var currentEntities = _Model_Network_mcs.Select(o => o.Entity).ToList();
            // ToList takes a snapshot, so the loop does not run the live query while wrappers are
            // being created. For example, three entities with one already wrapped gives two new
            // wrappers.
            var curEntities = Entity.Model_Network_mcs.Where(p => !currentEntities.Contains(p)).ToList();
            foreach(var curEntity in curEntities) {
                var childEntity = new Model_Network_mc(curEntity){Model = this};
            }
        }
                           
        /// <summary>
        /// Only assigns the owner; nothing in this method touches the set directly.
        /// </summary>
        public void AddModel_Network_mc(Model_Network_mc obj) {
            obj.Model = this;
        }

        /// <summary>
        /// Because the getter never returns null, EmitDefaultValue never suppresses this member,
        /// and serializing it triggers the lazy load.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_Route_mc> Model_Route_mcs{
            get {
                // The set is assigned before the loader runs because the loader reads the field; a
                // null field would make its Select throw.
                if (_Model_Route_mcs == null) {
                    _Model_Route_mcs = new HashSet<Model_Route_mc>();
                    LoadModel_Route_mcs();
                }
                return _Model_Route_mcs;
            }
        }
        private void LoadModel_Route_mcs() {
            // With no entity, the set stays empty, and because the field is now non-null, later
            // reads do not retry the load.
            if (Entity == null) return;
            var currentEntities = _Model_Route_mcs.Select(o => o.Entity).ToList();
            var curEntities = Entity.Model_Route_mcs.Where(p => !currentEntities.Contains(p)).ToList();
            foreach(var curEntity in curEntities) {
                // Setting Model in the initializer is the only step taken for each new entity.
                var childEntity = new Model_Route_mc(curEntity){Model = this};
            }
        }
                           
        public void AddModel_Route_mc(Model_Route_mc obj) {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sitemodelparameter> Model_sitemodelparameters{
            get {
                if (_Model_sitemodelparameters == null) {
                    _Model_sitemodelparameters = new HashSet<Model_sitemodelparameter>();
                    LoadModel_sitemodelparameters();
                }
                return _Model_sitemodelparameters;
            }
        }
        private void LoadModel_sitemodelparameters() {
            // Same pattern as the route loader, applied to the site parameter entities.
            if (Entity == null) return;
            var currentEntities = _Model_sitemodelparameters.Select(o => o.Entity).ToList();
            var curEntities = Entity.Model_sitemodelparameters.Where(p => !currentEntities.Contains(p)).ToList();
            foreach(var curEntity in curEntities) {
                var childEntity = new Model_sitemodelparameter(curEntity){Model = this};
            }
        }
                           
        public void AddModel_sitemodelparameter(Model_sitemodelparameter obj) {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sitemodelparameter_awsc> Model_sitemodelparameter_awscs{
            get {
                if (_Model_sitemodelparameter_awscs == null) {
                    _Model_sitemodelparameter_awscs = new HashSet<Model_sitemodelparameter_awsc>();
                    LoadModel_sitemodelparameter_awscs();
                }
                return _Model_sitemodelparameter_awscs;
            }
        }
        private void LoadModel_sitemodelparameter_awscs() {
            if (Entity == null) return;
            var currentEntities = _Model_sitemodelparameter_awscs.Select(o => o.Entity).ToList();
            var curEntities = Entity.Model_sitemodelparameter_awscs.Where(p => !currentEntities.Contains(p)).ToList();
            foreach(var curEntity in curEntities) {
                var childEntity = new Model_sitemodelparameter_awsc(curEntity){Model = this};
            }
        }
                           
        /// <summary>
        /// Same owner-only assignment as the other Add methods.
        /// </summary>
        public void AddModel_sitemodelparameter_awsc(Model_sitemodelparameter_awsc obj) {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sitemodelparameter_roundabout> Model_sitemodelparameter_roundabouts{
            get {
                // Same lazy pattern: create the empty set first, then load into it.
                if (_Model_sitemodelparameter_roundabouts == null) {
                    _Model_sitemodelparameter_roundabouts = new HashSet<Model_sitemodelparameter_roundabout>();
                    LoadModel_sitemodelparameter_roundabouts();
                }
                return _Model_sitemodelparameter_roundabouts;
            }
        }
                           
        #endregion
    }
}
