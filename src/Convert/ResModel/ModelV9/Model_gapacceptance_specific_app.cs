/*
 * Wraps a ResourcesDB entity of the same name in a data-contract object that raises change
 * notifications. Each scalar property reads and writes straight through to the wrapped entity, and
 * raises PropertyChanging before and PropertyChanged after a write, but only when the new value
 * differs. The Model property keeps two parent links in step: the wrapper's parent Model and its
 * collection, and the entity's parent entity and its collection. Both constructors and
 * deserialization go through Initialize, which creates a fresh entity whenever none is supplied.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference makes the serializer keep object identity, so an instance reached twice in one
    /// graph is written once and later uses refer back to it.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_gapacceptance_specific_app : INotifyPropertyChanging
      , INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// event, so handlers cannot tell from these args which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app _entity;

        /// <summary>
        /// Wrapper-side parent. It is not a DataMember, so it is not serialized, and it changes
        /// only through the Model setter or stays null.
        /// </summary>
        private Model _Model;

        public Model_gapacceptance_specific_app()
        {
            this.Initialize(null);
        }

        public Model_gapacceptance_specific_app(AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app entity)
        {
            this.Initialize(entity);
        }

        /// <summary>
        /// Assigning here swaps the backing entity without raising any events and without touching
        /// _Model or either parent collection.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app Entity
        {
            get
            {
                return this._entity;
            }
            set
            {
                this._entity = value;
            }
        }

        [field: System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PropertyChangingEventHandler PropertyChanging;

        [field: System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Handlers receive the shared empty-name args rather than the name of the property being
        /// set.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        [DataMember]
        [Key]
        public int Model_gapacceptance_specific_app_id
        {
            get
            {
                return this.Entity.Model_gapacceptance_specific_app_id;
            }
            set
            {
                // Assigning the value already held raises no events; for example, setting 5 when
                // the entity holds 5 does nothing.
                if ((this.Entity.Model_gapacceptance_specific_app_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_gapacceptance_specific_app_id = value;
                    this.SendPropertyChanged("Model_gapacceptance_specific_app_id");
                }
            }
        }

        [DataMember]
        public int Model_id
        {
            get
            {
                return this.Entity.Model_id;
            }
            set
            {
                if ((this.Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public int Type
        {
            get
            {
                return this.Entity.Type;
            }
            set
            {
                if ((this.Entity.Type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }

        [DataMember]
        public float Critical_gap
        {
            get
            {
                return this.Entity.Critical_gap;
            }
            set
            {
                // This is an exact float comparison, so 0.1f and 0.10000001f count as different.
                // Because NaN never equals NaN, assigning NaN raises both events on every
                // assignment.
                if ((this.Entity.Critical_gap != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Critical_gap = value;
                    this.SendPropertyChanged("Critical_gap");
                }
            }
        }

        [DataMember]
        public float Followup_headway
        {
            get
            {
                return this.Entity.Followup_headway;
            }
            set
            {
                if ((this.Entity.Followup_headway != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Followup_headway = value;
                    this.SendPropertyChanged("Followup_headway");
                }
            }
        }

        [DataMember]
        public float Minimum_departures
        {
            get
            {
                return this.Entity.Minimum_departures;
            }
            set
            {
                if ((this.Entity.Minimum_departures != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_departures = value;
                    this.SendPropertyChanged("Minimum_departures");
                }
            }
        }

        [DataMember]
        public float End_departures
        {
            get
            {
                return this.Entity.End_departures;
            }
            set
            {
                if ((this.Entity.End_departures != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.End_departures = value;
                    this.SendPropertyChanged("End_departures");
                }
            }
        }

        [DataMember]
        public float Exit_flow_effect
        {
            get
            {
                return this.Entity.Exit_flow_effect;
            }
            set
            {
                if ((this.Entity.Exit_flow_effect != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Exit_flow_effect = value;
                    this.SendPropertyChanged("Exit_flow_effect");
                }
            }
        }

        [DataMember]
        public float Percent_opposed_by_nearest
        {
            get
            {
                return this.Entity.Percent_opposed_by_nearest;
            }
            set
            {
                if ((this.Entity.Percent_opposed_by_nearest != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Percent_opposed_by_nearest = value;
                    this.SendPropertyChanged("Percent_opposed_by_nearest");
                }
            }
        }

        /// <summary>
        /// Moving from parent A to parent B clears the entity's parent, removes the entity from A's
        /// entity list and this wrapper from A's list, then adds the wrapper to B's list and links
        /// the entity into B's entity list, with one Changing and one Changed event overall.
        /// </summary>
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                if ((this._Model != value))
                {
                    this.SendPropertyChanging();
                    Model previousModel;
                    previousModel = this._Model;
                    if ((previousModel != null))
                    {
                        this.Entity.Model = null;
                        previousModel.Entity.Model_gapacceptance_specific_apps.Remove(this.Entity);
                        // _Model is cleared before this wrapper is removed from the old parent's
                        // collection. If that removal re-enters this setter with null, the
                        // equality check at the top finds nothing to do.
                        this._Model = null;
                        previousModel.Model_gapacceptance_specific_apps.Remove(this);
                    }
                    this._Model = value;
                    if ((value != null))
                    {
                        // The wrapper-side add runs every time, while the entity-side add is
                        // guarded below.
                        value.Model_gapacceptance_specific_apps.Add(this);
                        // The check skips the link when the entity already points at the new
                        // parent's entity, for example when the wrapper was built around an entity
                        // that came with its relation set, so that entity is not added to the
                        // entity list a second time.
                        if ((this.Entity.Model != value.Entity))
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_gapacceptance_specific_apps.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// A null argument gives a new empty entity, so the property getters and setters have an
        /// entity to work on after either constructor.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app entity = null)
        {
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_gapacceptance_specific_app();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors and calls this before it assigns data
        /// members, so without it the property setters would dereference a null Entity.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize(null);
        }
    }
}
