/*
 * Wraps a ResourcesDB entity record for a sign-controlled vehicle movement and exposes its fields
 * as data-contract properties that raise change notifications. Each scalar property reads and
 * writes straight through to the entity held in _entity, so the wrapper keeps no copy of those
 * values. A setter acts only when the new value differs: it raises PropertyChanging, writes the
 * entity, then raises PropertyChanged with the property name. The Model property keeps two parent
 * links in step, one between the wrappers and their collection and one between the entities and
 * theirs. Both constructors and the deserialization hook go through Initialize, so an entity
 * exists before any property is used.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Windows;
using System.Xml.Linq;
using System.Diagnostics.Contracts;

using AlroVex.SI.Entities.ResourcesDB;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference = true makes the data contract serializer keep object identity, so an instance
    /// reached more than once in a graph is written once and then referenced rather than
    /// duplicated.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_movement_vehicle_od_signcontrolled : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is reused for every changing notification, so PropertyChanging
        /// handlers always receive String.Empty as the name and cannot tell which property is about
        /// to change; only PropertyChanged carries the name.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Every scalar property dereferences this field, so it must be non-null before any getter
        /// or setter runs; Initialize sets it on every construction path.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signcontrolled _entity;

        public Model_movement_vehicle_od_signcontrolled()
        {
            this.Initialize();
        }

        /// <summary>
        /// Passing null here gives the same result as the parameterless constructor, because
        /// Initialize falls back to a new entity.
        /// </summary>
        public Model_movement_vehicle_od_signcontrolled(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signcontrolled entity)
        {
            this.Initialize(entity);
        }

        /// <summary>
        /// Replacing the entity through this setter raises no notifications and leaves _Model
        /// untouched, so the wrapper-level parent can stop matching the new entity's parent.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signcontrolled Entity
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

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Handlers are added without a lock: the loop builds a combined delegate from the value it
        /// last read, and CompareExchange installs it only if the field still holds that value. If
        /// another thread changed the field first, CompareExchange returns the newer list and the
        /// loop retries from it. So two concurrent adds both survive and neither overwrites the
        /// other.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                System.ComponentModel.PropertyChangingEventHandler expected;
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangingEventHandler updated = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, expected);
                }
                while ((current != expected));
            }
            // Removal uses the same retry loop with Delegate.Remove; removing a handler that was
            // never added leaves the list unchanged and the loop ends on its first pass.
            remove
            {
                System.ComponentModel.PropertyChangingEventHandler expected;
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangingEventHandler updated = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, updated, expected);
                }
                while ((current != expected));
            }
        }

        /// <summary>
        /// Same compare-and-swap pattern as PropertyChanging, applied to the PropertyChanged list.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                System.ComponentModel.PropertyChangedEventHandler expected;
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangedEventHandler updated = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, expected);
                }
                while ((current != expected));
            }
            remove
            {
                System.ComponentModel.PropertyChangedEventHandler expected;
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                do
                {
                    expected = current;
                    System.ComponentModel.PropertyChangedEventHandler updated = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(expected, value);

                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, updated, expected);
                }
                while ((current != expected));
            }
        }

        /// <summary>
        /// Called before the entity is written, so handlers still see the old value when they read
        /// the property.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Each call allocates its own event args carrying the name. The setters pass literal
        /// strings, so renaming a property means updating its string too, or listeners will watch
        /// the wrong name.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this as the record's identifier; changing it on a live object changes only the
        /// wrapped entity's field.
        /// </summary>
        [DataMember(), Key()]
        public int Model_movement_vehicle_od_signcontrolled_id
        {
            get
            {
                return this.Entity.Model_movement_vehicle_od_signcontrolled_id;
            }

            set
            {
                // The inequality guard means assigning the current value raises no events.
                // Example: 5 to 5 does nothing; 5 to 7 raises PropertyChanging, stores 7, then
                // raises PropertyChanged.
                if ((this.Entity.Model_movement_vehicle_od_signcontrolled_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_movement_vehicle_od_signcontrolled_id = value;
                    this.SendPropertyChanged("Model_movement_vehicle_od_signcontrolled_id");
                }
            }
        }

        [DataMember()]
        public int Model_id
        {
            get
            {
                return this.Entity.Model_id;
            }

            set
            {
                if ((Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember()]
        public int Mov_type
        {
            get
            {
                return this.Entity.Mov_type;
            }

            set
            {
                if ((this.Entity.Mov_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Mov_type = value;
                    this.SendPropertyChanged("Mov_type");
                }
            }
        }

        [DataMember()]
        public int Local_dest
        {
            get
            {
                return this.Entity.Local_dest;
            }

            set
            {
                if ((this.Entity.Local_dest != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Local_dest = value;
                    this.SendPropertyChanged("Local_dest");
                }
            }
        }

        [DataMember()]
        public bool Practical_degree_of_saturation_user
        {
            get
            {
                return this.Entity.Practical_degree_of_saturation_user;
            }

            set
            {
                if ((this.Entity.Practical_degree_of_saturation_user != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Practical_degree_of_saturation_user = value;
                    this.SendPropertyChanged("Practical_degree_of_saturation_user");
                }
            }
        }

        [DataMember()]
        public float Practical_degree_of_saturation
        {
            get
            {
                return this.Entity.Practical_degree_of_saturation;
            }

            set
            {
                // Float equality is exact here, so a value differing only in the last bit still
                // raises events, and because NaN never equals itself, assigning NaN over NaN
                // raises them every time.
                if ((this.Entity.Practical_degree_of_saturation != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Practical_degree_of_saturation = value;
                    this.SendPropertyChanged("Practical_degree_of_saturation");
                }
            }
        }

        [DataMember()]
        public bool Is_TWSC_adj_applied
        {
            get
            {
                return this.Entity.Is_TWSC_adj_applied;
            }

            set
            {
                if ((this.Entity.Is_TWSC_adj_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_TWSC_adj_applied = value;
                    this.SendPropertyChanged("Is_TWSC_adj_applied");
                }
            }
        }

        [DataMember()]
        public float Critical_gap
        {
            get
            {
                return this.Entity.Critical_gap;
            }

            set
            {
                if ((this.Entity.Critical_gap != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Critical_gap = value;
                    this.SendPropertyChanged("Critical_gap");
                }
            }
        }

        [DataMember()]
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

        [DataMember()]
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

        [DataMember()]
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

        [DataMember()]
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

        [DataMember()]
        public int Staged_crossing_type
        {
            get
            {
                return this.Entity.Staged_crossing_type;
            }

            set
            {
                if ((this.Entity.Staged_crossing_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Staged_crossing_type = value;
                    this.SendPropertyChanged("Staged_crossing_type");
                }
            }
        }

        /// <summary>
        /// Wrapper-level parent, kept separately from Entity.Model; it carries no DataMember
        /// attribute, so it is not serialized and is null after deserialization until set again.
        /// </summary>
        private Model _Model;

        public Model Model
        {
            get
            {
                return this._Model;
            }

            // Reassigning the parent is one change: PropertyChanging fires before the old links
            // are undone and PropertyChanged after the new ones are made. Assigning null detaches
            // only.
            set
            {
                if ((this._Model != value))
                {
                    this.SendPropertyChanging();
                    Model previousValue = this._Model;
                    if (((previousValue == null) == false))
                    {
                        // Both entity-side links to the old parent are cleared first: the entity's
                        // reference and its entry in the old parent entity's collection.
                        this.Entity.Model = null;
                        previousValue.Entity.Model_movement_vehicle_od_signcontrolleds.Remove(this.Entity);
                        // _Model is cleared before this wrapper leaves the old parent's wrapper
                        // collection, so anything that reads this.Model during that removal
                        // already sees it detached.
                        this._Model = null;
                        previousValue.Model_movement_vehicle_od_signcontrolleds.Remove(this);
                    }
                    this._Model = value;
                    if ((value != null))
                    {
                        // The wrapper is always added to the new parent's wrapper collection,
                        // whatever the entity link already is.
                        value.Model_movement_vehicle_od_signcontrolleds.Add(this);
                        // The entity link is rewritten only when it does not already point at the
                        // new parent's entity. Example: a wrapper built around an entity already
                        // attached to that parent gets added to the wrapper collection, but its
                        // entity is not added a second time to the entity collection.
                        if (!(this.Entity.Model == value.Entity))
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_movement_vehicle_od_signcontrolleds.Add(this.Entity);
                        }
                    }
                    this.SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// The optional parameter lets the parameterless paths share this method; a null argument
        /// yields a new empty entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signcontrolled entity = null)
        {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_movement_vehicle_od_signcontrolled());
        }

        /// <summary>
        /// The data contract serializer does not run constructors, so without this hook _entity
        /// would be null and the first data member written during deserialization would throw a
        /// NullReferenceException. It runs before members are assigned, giving them a new entity to
        /// fill; EditorBrowsable hides it from code completion.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }
    }
}
