/*
 * Exposes a model's child collections (network CCGs, result targets, sites, phases and
 * result_targets) as sets of wrapper objects built lazily from the backing Entity. Each getter
 * creates its empty HashSet on first access and then calls its load method. The load method wraps
 * each child entity that has no wrapper yet and links it by assigning its Model to this instance.
 * The Add methods link a caller-built wrapper the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private void LoadModel_NetworkCCGs()
        {
            // With no backing Entity there is nothing to load, so the set is left as it is.
            if (Entity == null) return;
            // Reads _Model_NetworkCCGs without a null check, so the field must already hold a set
            // before this runs.
            var currentEntities = _Model_NetworkCCGs.Select(o => o.Entity).ToList();
            // Skips entities that already have a wrapper, so repeated loads make no duplicate
            // wrappers; e.g. with three child entities of which one is wrapped, two new wrappers
            // are built. ToList fixes the list before the loop runs.
            var newEntities = Entity.Model_NetworkCCGs.Where(a => !currentEntities.Contains(a)).ToList();
            foreach (var entity in newEntities)
            {
                var model = new Model_NetworkCCG(entity);
                // The wrapper is never added to a set here; assigning Model is the only step that
                // ties it to this model.
                model.Model = this;
            }
        }

        public void AddModel_NetworkCCG(Model_NetworkCCG obj)
        {
            // Same linking step the load methods use, applied to a wrapper the caller built.
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_NetworkResultTarget> Model_NetworkResultTargets
        {
            get
            {
                if (_Model_NetworkResultTargets == null)
                {
                    // The set must exist before the load call, because the load reads this field
                    // and would fail on null.
                    _Model_NetworkResultTargets = new HashSet<Model_NetworkResultTarget>();
                    LoadModel_NetworkResultTargets();
                }
                return _Model_NetworkResultTargets;
            }
        }

        private void LoadModel_NetworkResultTargets()
        {
            if (Entity == null) return;
            var currentEntities = _Model_NetworkResultTargets.Select(o => o.Entity).ToList();
            var newEntities = Entity.Model_NetworkResultTargets.Where(a => !currentEntities.Contains(a)).ToList();
            foreach (var entity in newEntities)
            {
                var model = new Model_NetworkResultTarget(entity);
                model.Model = this;
            }
        }

        public void AddModel_NetworkResultTarget(Model_NetworkResultTarget obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_NetworkSite> Model_NetworkSites
        {
            get
            {
                if (_Model_NetworkSites == null)
                {
                    // After this first build, later reads return the same set without reloading,
                    // so entities added to Entity afterward are not wrapped by this getter.
                    _Model_NetworkSites = new HashSet<Model_NetworkSite>();
                    LoadModel_NetworkSites();
                }
                return _Model_NetworkSites;
            }
        }

        private void LoadModel_NetworkSites()
        {
            if (Entity == null) return;
            var currentEntities = _Model_NetworkSites.Select(o => o.Entity).ToList();
            var newEntities = Entity.Model_NetworkSites.Where(a => !currentEntities.Contains(a)).ToList();
            foreach (var entity in newEntities)
            {
                var model = new Model_NetworkSite(entity);
                model.Model = this;
            }
        }

        public void AddModel_NetworkSite(Model_NetworkSite obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_phase> Model_phases
        {
            get
            {
                if (_Model_phases == null)
                {
                    _Model_phases = new HashSet<Model_phase>();
                    LoadModel_phases();
                }
                return _Model_phases;
            }
        }

        private void LoadModel_phases()
        {
            if (Entity == null) return;
            var currentEntities = _Model_phases.Select(o => o.Entity).ToList();
            // Same rule as the other loads: only phase entities with no wrapper yet get one.
            var newEntities = Entity.Model_phases.Where(a => !currentEntities.Contains(a)).ToList();
            foreach (var entity in newEntities)
            {
                var model = new Model_phase(entity);
                model.Model = this;
            }
        }

        public void AddModel_phase(Model_phase obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_result_target> Model_result_targets
        {
            get
            {
                if (_Model_result_targets == null)
                {
                    // Created before loading for the same reason as the other getters.
                    _Model_result_targets = new HashSet<Model_result_target>();
                    LoadModel_result_targets();
                }
                return _Model_result_targets;
            }
        }
    }
}
