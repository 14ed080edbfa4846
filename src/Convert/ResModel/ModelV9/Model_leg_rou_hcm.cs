/*
 * Wraps a ResourcesDB Model_leg_rou_hcm entity in a serializable object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped Entity, so
 * the wrapper keeps no copy of those values. A setter that gets a different value raises
 * PropertyChanging, stores the value on the entity, then raises PropertyChanged with the property
 * name. Besides Entity, the only state is _Model, whose setter keeps the parent links and child
 * collections in step on both the wrapper side and the entity side. Entity must exist before any
 * property is touched, which the constructors and the deserialization hook ensure through
 * Initialize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using AlroVex.SI.Entities;
using AlroVex.SI.Entities.ResourcesDB;
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference makes DataContractSerializer keep object identity, so a wrapper reached twice in
    /// one graph is written once and read back as a single instance; Model has no DataMember, so
    /// the serializer does not write the association.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_leg_rou_hcm : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single args instance with an empty property name is reused for every changing
        /// notification, so listeners learn that a change is coming but not which property.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        static Model_leg_rou_hcm()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }

        /// <summary>
        /// Starts with a new, empty entity that Initialize creates.
        /// </summary>
        public Model_leg_rou_hcm()
        {
            
            Initialize();
        }

        /// <summary>
        /// A null argument does not throw: Initialize sees the default value and creates a new
        /// entity, so the wrapper never holds a null Entity from construction.
        /// </summary>
        public Model_leg_rou_hcm(AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm entity)
        {
            
            Initialize(entity);
        }

        #region Entity

        /// <summary>
        /// Every property getter and setter dereferences Entity, so assigning null here makes the
        /// next property access throw NullReferenceException.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm Entity
        {
            get;
            set;
        }
        #endregion

        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler? PropertyChanging;
        
        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler? PropertyChanged;
        #endregion

        #region Send Property Changing

        /// <summary>
        /// Called before the entity field is written, so handlers can still read the old value
        /// through the getter.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((PropertyChanging != null))
            {
                PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        #endregion

        #region Property Changed

        /// <summary>
        /// Called only after the entity field is written; unlike the changing event, each call
        /// allocates new args that carry the property name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChanged != null))
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// The setter compares against the entity's current value and does nothing on an equal
        /// assignment, so writing 5 over 5 raises no events; every property below uses the same
        /// pattern.
        /// </summary>
        [DataMember]
        [Key]
        public int Model_leg_rou_hcm_id
        {
            get
            {
                return Entity.Model_leg_rou_hcm_id;
            }
            set
            {
                if ((Entity.Model_leg_rou_hcm_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_leg_rou_hcm_id = value;
                    SendPropertyChanged("Model_leg_rou_hcm_id");
                }
            }
        }

        [DataMember]
        public int Model_id
        {
            get
            {
                return Entity.Model_id;
            }
            set
            {
                if ((Entity.Model_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public int Hcm_model
        {
            get
            {
                return Entity.Hcm_model;
            }
            set
            {
                if ((Entity.Hcm_model != value))
                {
                    SendPropertyChanging();
                    Entity.Hcm_model = value;
                    SendPropertyChanged("Hcm_model");
                }
            }
        }

        /// <summary>
        /// Because != is used on floats, a stored NaN never equals a new NaN, so assigning NaN over
        /// NaN writes the value again and raises both events each time.
        /// </summary>
        [DataMember]
        public float Model_calib_factor
        {
            get
            {
                return Entity.Model_calib_factor;
            }
            set
            {
                if ((Entity.Model_calib_factor != value))
                {
                    SendPropertyChanging();
                    Entity.Model_calib_factor = value;
                    SendPropertyChanged("Model_calib_factor");
                }
            }
        }

        [DataMember]
        public int Entry_circ_adj
        {
            get
            {
                return Entity.Entry_circ_adj;
            }
            set
            {
                if ((Entity.Entry_circ_adj != value))
                {
                    SendPropertyChanging();
                    Entity.Entry_circ_adj = value;
                    SendPropertyChanged("Entry_circ_adj");
                }
            }
        }

        [DataMember]
        public float Single_circ_single_entry_param_a
        {
            get
            {
                return Entity.Single_circ_single_entry_param_a;
            }
            set
            {
                if ((Entity.Single_circ_single_entry_param_a != value))
                {
                    SendPropertyChanging();
                    Entity.Single_circ_single_entry_param_a = value;
                    SendPropertyChanged("Single_circ_single_entry_param_a");
                }
            }
        }

        [DataMember]
        public float Single_circ_single_entry_param_b
        {
            get
            {
                return Entity.Single_circ_single_entry_param_b;
            }
            set
            {
                if ((Entity.Single_circ_single_entry_param_b != value))
                {
                    SendPropertyChanging();
                    Entity.Single_circ_single_entry_param_b = value;
                    SendPropertyChanged("Single_circ_single_entry_param_b");
                }
            }
        }

        [DataMember]
        public float Single_circ_multi_entry_param_a
        {
            get
            {
                return Entity.Single_circ_multi_entry_param_a;
            }
            set
            {
                if ((Entity.Single_circ_multi_entry_param_a != value))
                {
                    SendPropertyChanging();
                    Entity.Single_circ_multi_entry_param_a = value;
                    SendPropertyChanged("Single_circ_multi_entry_param_a");
                }
            }
        }

        [DataMember]
        public float Single_circ_multi_entry_param_b
        {
            get
            {
                return Entity.Single_circ_multi_entry_param_b;
            }
            set
            {
                if ((Entity.Single_circ_multi_entry_param_b != value))
                {
                    SendPropertyChanging();
                    Entity.Single_circ_multi_entry_param_b = value;
                    SendPropertyChanged("Single_circ_multi_entry_param_b");
                }
            }
        }

        [DataMember]
        public float Multi_circ_single_entry_param_a
        {
            get
            {
                return Entity.Multi_circ_single_entry_param_a;
            }
            set
            {
                if ((Entity.Multi_circ_single_entry_param_a != value))
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_single_entry_param_a = value;
                    SendPropertyChanged("Multi_circ_single_entry_param_a");
                }
            }
        }

        [DataMember]
        public float Multi_circ_single_entry_param_b
        {
            get
            {
                return Entity.Multi_circ_single_entry_param_b;
            }
            set
            {
                if ((Entity.Multi_circ_single_entry_param_b != value))
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_single_entry_param_b = value;
                    SendPropertyChanged("Multi_circ_single_entry_param_b");
                }
            }
        }

        [DataMember]
        public float Multi_circ_multi_entry_dominant_param_a
        {
            get
            {
                return Entity.Multi_circ_multi_entry_dominant_param_a;
            }
            set
            {
                if ((Entity.Multi_circ_multi_entry_dominant_param_a != value))
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_dominant_param_a = value;
                    SendPropertyChanged("Multi_circ_multi_entry_dominant_param_a");
                }
            }
        }

        [DataMember]
        public float Multi_circ_multi_entry_dominant_param_b
        {
            get
            {
                return Entity.Multi_circ_multi_entry_dominant_param_b;
            }
            set
            {
                if ((Entity.Multi_circ_multi_entry_dominant_param_b != value))
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_dominant_param_b = value;
                    SendPropertyChanged("Multi_circ_multi_entry_dominant_param_b");
                }
            }
        }

        [DataMember]
        public float Multi_circ_multi_entry_subdominant_param_a
        {
            get
            {
                return Entity.Multi_circ_multi_entry_subdominant_param_a;
            }
            set
            {
                if ((Entity.Multi_circ_multi_entry_subdominant_param_a != value))
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_subdominant_param_a = value;
                    SendPropertyChanged("Multi_circ_multi_entry_subdominant_param_a");
                }
            }
        }

        [DataMember]
        public float Multi_circ_multi_entry_subdominant_param_b
        {
            get
            {
                return Entity.Multi_circ_multi_entry_subdominant_param_b;
            }
            set
            {
                if ((Entity.Multi_circ_multi_entry_subdominant_param_b != value))
                {
                    SendPropertyChanging();
                    Entity.Multi_circ_multi_entry_subdominant_param_b = value;
                    SendPropertyChanged("Multi_circ_multi_entry_subdominant_param_b");
                }
            }
        }

        #endregion

        #region Associations
        
        /// <summary>
        /// The setter moves this row between parents in two layers. For a move from parent A to
        /// parent B, it first unlinks from A on the entity side (Entity.Model and A.Entity's
        /// collection) and on the wrapper side, then links to B on both sides. Assigning null only
        /// unlinks. Assigning the current parent is a no-op that raises no events.
        /// </summary>
        public Model Model
        {
            get
            {
                return _Model;
            }
            set
            {
                if ((_Model != value))
                {
                    // Only one changing notification is sent for the whole move, even though
                    // several fields change before PropertyChanged.
                    SendPropertyChanging();
                    Model previousValue = _Model;
                    if ((previousValue != null))
                    {
                        Entity.Model = null;
                        previousValue.Entity.Model_leg_rou_hcms.Remove(Entity);
                        // _Model is cleared before this wrapper is removed from A's collection, so
                        // anything that reads Model during that removal already sees no parent.
                        _Model = null;
                        previousValue.Model_leg_rou_hcms.Remove(this);
                    }
                    // The new parent is stored before the collections are updated, so code that
                    // reacts to the Add below sees Model already pointing at value.
                    _Model = value;
                    if ((value != null))
                    {
                        value.Model_leg_rou_hcms.Add(this);
                        // When the entity already references value.Entity, for example when it was
                        // wrapped while already linked, the entity is neither reassigned nor added
                        // again, which avoids a duplicate in value.Entity's collection.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_leg_rou_hcms.Add(Entity);
                        }
                    }
                    // PropertyChanged is raised for both attach and detach, after both layers are
                    // consistent.
                    SendPropertyChanged("Model");
                }
            }
        }
        private Model _Model;

        #endregion

        /// <summary>
        /// DataContractSerializer creates objects without running a constructor, so without this
        /// hook Entity would be null when the DataMember setters run during deserialization and the
        /// first one would throw. EditorBrowsable hides the method from code completion, but it
        /// stays public for the serializer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }

        /// <summary>
        /// For this reference type, default(...) is null, so the test is a null check. Passing null
        /// or nothing allocates a new entity, and any other instance is used as given. On
        /// deserialization this replaces whatever Entity held before.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm entity = default(AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm))
        {
            this.Entity = ((entity == default(AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm)) 
                        ? new AlroVex.SI.Entities.ResourcesDB.Model_leg_rou_hcm()
                        : entity);
        }
    }
}
