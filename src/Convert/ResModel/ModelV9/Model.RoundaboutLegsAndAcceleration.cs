/*
 * Exposes child collections of the model that wrap records from the underlying Entity, for
 * roundabout leg labels, leg HCM data, leg roundabout data, and acceleration and deceleration
 * parameters. Each collection getter creates its set on first read and then calls a loader. The
 * loader builds a wrapper for each Entity record not yet wrapped and points it back at this model.
 * The Add methods link a wrapper to this model in the same way.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// The top-level object in the hierarchy that holds the main description of the intersection
    /// </summary>
    public partial class Model : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Compares by underlying record, so running this again skips records already wrapped. For
        /// example, if the set wraps record A and Entity holds A and B, only B gets a new wrapper.
        /// With no Entity, nothing is loaded.
        /// </summary>
        void LoadModel_leg_labels()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_leg_labels.Select(o => o.Entity).ToList();
                // ToList fixes the list of new records before the loop starts creating wrappers
                // and assigning their Model.
                var newEntities = Entity.Model_leg_labels.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (var e in newEntities)
                {
                    var m = new Model_leg_label(e);
                    // The wrapper is not put into the set here; the only link made is this Model
                    // assignment.
                    m.Model = this;
                }
            }
        }

        /// <summary>
        /// Only assigns Model; the object is not inserted into any set in this method.
        /// </summary>
        public void AddModel_leg_label(Model_leg_label obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_leg_rou_hcm> Model_leg_rou_hcms
        {
            get
            {
                // The first read allocates the set and fills it, and later reads return the same
                // instance. Records added to Entity afterwards are not picked up by this getter,
                // and it never returns null.
                if (_Model_leg_rou_hcms == null)
                {
                    _Model_leg_rou_hcms = new HashSet<Model_leg_rou_hcm>();
                    LoadModel_leg_rou_hcms();
                }
                return _Model_leg_rou_hcms;
            }
        }
        void LoadModel_leg_rou_hcms()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_leg_rou_hcms.Select(o => o.Entity).ToList();
                var newEntities = Entity.Model_leg_rou_hcms.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (var e in newEntities)
                {
                    var m = new Model_leg_rou_hcm(e);
                    m.Model = this;
                }
            }
        }

        public void AddModel_leg_rou_hcm(Model_leg_rou_hcm obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_leg_roundabout> Model_leg_roundabouts
        {
            get
            {
                if (_Model_leg_roundabouts == null)
                {
                    _Model_leg_roundabouts = new HashSet<Model_leg_roundabout>();
                    LoadModel_leg_roundabouts();
                }
                return _Model_leg_roundabouts;
            }
        }
        /// <summary>
        /// Follows the same skip-already-wrapped pattern as the leg label loader, using the
        /// wrappers' Entity to tell old records from new.
        /// </summary>
        void LoadModel_leg_roundabouts()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_leg_roundabouts.Select(o => o.Entity).ToList();
                var newEntities = Entity.Model_leg_roundabouts.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (var e in newEntities)
                {
                    var m = new Model_leg_roundabout(e);
                    m.Model = this;
                }
            }
        }

        public void AddModel_leg_roundabout(Model_leg_roundabout obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_MC_accel_param> Model_MC_accel_params
        {
            get
            {
                if (_Model_MC_accel_params == null)
                {
                    _Model_MC_accel_params = new HashSet<Model_MC_accel_param>();
                    LoadModel_MC_accel_params();
                }
                return _Model_MC_accel_params;
            }
        }
        /// <summary>
        /// A null Entity leaves the set empty, and the getter still returns it.
        /// </summary>
        void LoadModel_MC_accel_params()
        {
            if (Entity != null)
            {
                var currentEntities = _Model_MC_accel_params.Select(o => o.Entity).ToList();
                var newEntities = Entity.Model_MC_accel_params.Where(o => !currentEntities.Contains(o)).ToList();
                foreach (var e in newEntities)
                {
                    var m = new Model_MC_accel_param(e);
                    m.Model = this;
                }
            }
        }

        public void AddModel_MC_accel_param(Model_MC_accel_param obj)
        {
            obj.Model = this;
        }

        [DataMember(EmitDefaultValue = false)]
        public HashSet<Model_MC_decel_param> Model_MC_decel_params
        {
            get
            {
                // As with the other collections, a second read does not reload, because the set is
                // no longer null.
                if (_Model_MC_decel_params == null)
                {
                    _Model_MC_decel_params = new HashSet<Model_MC_decel_param>();
                    LoadModel_MC_decel_params();
                }
                return _Model_MC_decel_params;
            }
        }
    }
}
