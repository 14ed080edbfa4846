/*
 * Exposes several of the Model's child collections as lazily built hash sets. On the first read of
 * a property, its getter creates the backing field, and the matching Load method fills it. Load
 * wraps each non-null item from the Entity's collection of the same name and points each wrapper's
 * Model back at this instance. The getter must create the set before calling Load, because Load
 * adds straight into the field. Each Add method sets the given object's Model to this model.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private void LoadModel_sitemodelparameter_roundabouts()
        {
            // Without an Entity the set stays empty, and because the field has already been
            // assigned, later reads will not try to load again.
            if (Entity == null)
                return;

            // Null entries are skipped; each remaining item is wrapped in a new roundabout object
            // whose Model is set in the initializer, then added to the backing set, which must
            // already exist.
            Entity.Model_sitemodelparameter_roundabouts.Where(x => x != null).ToList().ForEach(x => _Model_sitemodelparameter_roundabouts.Add(new Model_sitemodelparameter_roundabout(x) { Model = this }));
        }
        public void AddModel_sitemodelparameter_roundabout(Model_sitemodelparameter_roundabout obj)
        {
            // Passing null throws a NullReferenceException on this assignment.
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sitemodelparameter_signalised> Model_sitemodelparameter_signaliseds
        {
            get
            {
                // The null check makes loading run once: the first read, including one made by a
                // serializer, both creates and fills the set, and later reads return the same
                // instance.
                if (_Model_sitemodelparameter_signaliseds == null)
                {
                    _Model_sitemodelparameter_signaliseds = new HashSet<Model_sitemodelparameter_signalised>();
                    LoadModel_sitemodelparameter_signaliseds();
                }
                return _Model_sitemodelparameter_signaliseds;
            }
        }
        private void LoadModel_sitemodelparameter_signaliseds()
        {
            if (Entity == null)
                return;

            // Same pattern as the roundabouts: null entity items are dropped and every wrapper
            // gets this model as its owner.
            Entity.Model_sitemodelparameter_signaliseds.Where(x => x != null).ToList().ForEach(x => _Model_sitemodelparameter_signaliseds.Add(new Model_sitemodelparameter_signalised(x) { Model = this }));
        }
        public void AddModel_sitemodelparameter_signalised(Model_sitemodelparameter_signalised obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_sitemodelparameter_signcontrolled> Model_sitemodelparameter_signcontrolleds
        {
            get
            {
                if (_Model_sitemodelparameter_signcontrolleds == null)
                {
                    // Assigned before the load call so the loader has a set to add into.
                    _Model_sitemodelparameter_signcontrolleds = new HashSet<Model_sitemodelparameter_signcontrolled>();
                    LoadModel_sitemodelparameter_signcontrolleds();
                }
                return _Model_sitemodelparameter_signcontrolleds;
            }
        }
        private void LoadModel_sitemodelparameter_signcontrolleds()
        {
            if (Entity == null)
                return;

            // Items are copied into a list first, so the source sequence is fully read before any
            // wrapper is added.
            Entity.Model_sitemodelparameter_signcontrolleds.Where(x => x != null).ToList().ForEach(x => _Model_sitemodelparameter_signcontrolleds.Add(new Model_sitemodelparameter_signcontrolled(x) { Model = this }));
        }
        public void AddModel_sitemodelparameter_signcontrolled(Model_sitemodelparameter_signcontrolled obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_phasemovement_vehicle> Model_phasemovement_vehicles
        {
            get
            {
                if (_Model_phasemovement_vehicles == null)
                {
                    _Model_phasemovement_vehicles = new HashSet<Model_phasemovement_vehicle>();
                    LoadModel_phasemovement_vehicles();
                }
                return _Model_phasemovement_vehicles;
            }
        }
        private void LoadModel_phasemovement_vehicles()
        {
            if (Entity == null)
                return;

            // Each vehicle phase movement wrapper is built from its entity item and tied back to
            // this model.
            Entity.Model_phasemovement_vehicles.Where(x => x != null).ToList().ForEach(x => _Model_phasemovement_vehicles.Add(new Model_phasemovement_vehicle(x) { Model = this }));
        }
        public void AddModel_phasemovement_vehicle(Model_phasemovement_vehicle obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_lane_exit> Model_lane_exits
        {
            get
            {
                if (_Model_lane_exits == null)
                {
                    // As with the other collections, the set must exist before the load call fills
                    // it.
                    _Model_lane_exits = new HashSet<Model_lane_exit>();
                    LoadModel_lane_exits();
                }
                return _Model_lane_exits;
            }
        }

    }
}
