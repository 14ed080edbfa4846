/*
 * Wraps a ResourcesDB entity of the same name and exposes its columns as data-contract properties
 * that raise change notifications. Each scalar property reads and writes straight through to the
 * wrapped entity. Setters fire PropertyChanging before the write and PropertyChanged after it, and
 * only when the value actually differs. The Model property keeps the wrapper-level link to a Model
 * and the entity-level relation in step, on both the old owner and the new one. The constructors
 * and the deserialization hook each supply the entity before any property is touched.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

using Model = AlroVex.SI.Convert.ResModel.ModelV9.Model;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    /// <summary>
    /// IsReference makes the data-contract serializer preserve object identity, so an instance
    /// reached twice, such as through a Model's collection and again directly, is written once and
    /// shared on read.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Model_MC_fuel_emission : INotifyPropertyChanging, INotifyPropertyChanged
    {
        // Fields.
        private static PropertyChangingEventArgs emptyChangingEventArgs =
            new PropertyChangingEventArgs(String.Empty);

        /// <summary>
        /// Every scalar property reads and writes this entity. Initialize never leaves it null, but
        /// the internal Entity setter can replace it with any value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission __Entity;

        /// <summary>
        /// Handlers are kept in explicit fields so the custom add/remove accessors can swap them
        /// atomically.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChanged;


        /// <summary>
        /// Wrapper-side owner link. It has no DataMember, so serialization does not carry it and it
        /// is null after deserialization.
        /// </summary>
        private Model _Model;

        // Methods
        public Model_MC_fuel_emission()
        {
            Initialize();
        }

        public Model_MC_fuel_emission(AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission entity)
        {
            // The given entity is stored as is rather than copied, so writes through this wrapper
            // land on the caller's instance. A null argument falls back to a fresh entity.
            Initialize(entity);
        }

        /// <summary>
        /// Lets other wrappers in the assembly reach the entity, as the Model setter does with
        /// value.Entity.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission Entity
        {
            get
            {
                return this.__Entity;
            }
            set
            {
                this.__Entity = value;
            }
        }

        // Events.
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler handler2;
                // Lock-free add: read the list, combine, then publish with CompareExchange only if
                // the field still holds what was read. For example, if A reads H and B installs
                // H+b first, A's exchange returns H+b, which is not H, so A loops and combines
                // into H+b+a.
                PropertyChangingEventHandler propertyChanging = this._PropertyChanging;
                do
                {
                    handler2 = propertyChanging;
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Combine(handler2, value);
                    propertyChanging = Interlocked.CompareExchange<PropertyChangingEventHandler>(
                            ref this._PropertyChanging,
                            handler3,
                            handler2);

                }
                while (propertyChanging != handler2);
            }
            remove
            {
                PropertyChangingEventHandler handler2;
                PropertyChangingEventHandler propertyChanging = this._PropertyChanging;
                do
                {
                    handler2 = propertyChanging;
                    // Removing a handler that is not in the list leaves it unchanged. Removing the
                    // last one yields null.
                    PropertyChangingEventHandler handler3 = (PropertyChangingEventHandler)Delegate.Remove(handler2, value);
                    propertyChanging = Interlocked.CompareExchange<PropertyChangingEventHandler>(
                            ref this._PropertyChanging,
                            handler3,
                            handler2);

                }
                while (propertyChanging != handler2);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler2;
                // Same compare-and-retry pattern as PropertyChanging, applied to the
                // PropertyChanged field.
                PropertyChangedEventHandler propertyChanged = this._PropertyChanged;
                do
                {
                    handler2 = propertyChanged;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Combine(handler2, value);
                    propertyChanged = Interlocked.CompareExchange<PropertyChangedEventHandler>(
                            ref this._PropertyChanged,
                            handler3,
                            handler2);

                }
                while (propertyChanged != handler2);
            }
            remove
            {
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler propertyChanged = this._PropertyChanged;
                do
                {
                    handler2 = propertyChanged;
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler)Delegate.Remove(handler2, value);
                    propertyChanged = Interlocked.CompareExchange<PropertyChangedEventHandler>(
                            ref this._PropertyChanged,
                            handler3,
                            handler2);

                }
                while (propertyChanged != handler2);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            if (this._PropertyChanging != null)
            {
                // Reuses one static argument with an empty name, so nothing is allocated per call
                // and listeners are not told which property is about to change.
                this._PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (this._PropertyChanged != null)
            {
                // Unlike the changing event, a new argument is built each time so that it carries
                // the property name.
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // Properties.
        [DataMember, Key]
        public int Model_MC_fuel_emission_id
        {
            get
            {
                return this.__Entity.Model_MC_fuel_emission_id;
            }
            set
            {
                // Equal values raise no events. Otherwise the order is changing, write, changed.
                if (this.__Entity.Model_MC_fuel_emission_id != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.Model_MC_fuel_emission_id = value;
                    this.SendPropertyChanged("Model_MC_fuel_emission_id");
                }
            }
        }


        [DataMember]
        public int Model_id
        {
            get
            {
                return this.__Entity.Model_id;
            }
            set
            {
                // Model_id is written on the entity without touching the Model link. Setting
                // either one does not update the other here.
                if (this.__Entity.Model_id != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }


        [DataMember]
        public int MC_class
        {
            get
            {
                return this.__Entity.MC_class;
            }
            set
            {
                if (this.__Entity.MC_class != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.MC_class = value;
                    this.SendPropertyChanged("MC_class");
                }
            }
        }


        [DataMember]
        public int Emission_class
        {
            get
            {
                return this.__Entity.Emission_class;
            }
            set
            {
                if (this.__Entity.Emission_class != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.Emission_class = value;
                    this.SendPropertyChanged("Emission_class");
                }
            }
        }


        [DataMember]
        public float Idle
        {
            get
            {
                return this.__Entity.Idle;
            }
            set
            {
                // For float properties, NaN is never equal to itself, so assigning NaN always
                // raises both events, even when the stored value is already NaN.
                if (this.__Entity.Idle != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.Idle = value;
                    this.SendPropertyChanged("Idle");
                }
            }
        }


        [DataMember]
        public float A
        {
            get
            {
                return this.__Entity.A;
            }
            set
            {
                if (this.__Entity.A != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.A = value;
                    this.SendPropertyChanged("A");
                }
            }
        }


        [DataMember]
        public float B
        {
            get
            {
                return this.__Entity.B;
            }
            set
            {
                if (this.__Entity.B != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.B = value;
                    this.SendPropertyChanged("B");
                }
            }
        }


        [DataMember]
        public float Beta1
        {
            get
            {
                return this.__Entity.Beta1;
            }
            set
            {
                if (this.__Entity.Beta1 != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.Beta1 = value;
                    this.SendPropertyChanged("Beta1");
                }
            }
        }


        [DataMember]
        public float Beta2
        {
            get
            {
                return this.__Entity.Beta2;
            }
            set
            {
                if (this.__Entity.Beta2 != value)
                {
                    this.SendPropertyChanging();
                    this.__Entity.Beta2 = value;
                    this.SendPropertyChanged("Beta2");
                }
            }
        }


        // Properties - linking (collection, mapping)
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // Assigning the current owner again does nothing and raises no events.
                if (this._Model != value)
                {
                    this.SendPropertyChanging();
                    Model current = this._Model;
                    if (current != null)
                    {
                        // Detaches from the old owner at both levels: the entity's back-reference
                        // and its entry in the old owner's entity collection, then the wrapper
                        // entry. _Model is cleared before the wrapper removal, so code reached
                        // during that removal reads no owner.
                        this.__Entity.Model = null;
                        current.Entity.Model_MC_fuel_emissions.Remove(this.__Entity);
                        this._Model = null;
                        current.Model_MC_fuel_emissions.Remove(this);
                    }
                    this._Model = value;
                    if (value != null)
                    {
                        // The entity relation is changed only when the entity does not already
                        // point at the new owner's entity. This avoids adding the entity a second
                        // time when the link already exists at entity level, for example when the
                        // wrapper was built around an entity that was loaded with its relation.
                        value.Model_MC_fuel_emissions.Add(this);
                        if (this.__Entity.Model != value.Entity)
                        {
                            this.__Entity.Model = value.Entity;
                            value.Entity.Model_MC_fuel_emissions.Add(this.__Entity);
                        }

                        // Both branches raise the same notification once the link is updated.
                        this.SendPropertyChanged("Model");
                    }
                    else
                    {
                        this.SendPropertyChanged("Model");
                    }
                }
            }
        }


        #region Serialization

        /// <summary>
        /// Serializers do not run constructors, so without this hook __Entity would be null and the
        /// first DataMember setter would fail. Hidden from editors because only the serializer
        /// should call it.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            // A fresh entity receives the deserialized values as the serializer calls each
            // DataMember setter afterwards.
            Initialize();
        }

        #endregion


        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission entity = null)
        {
            // A null argument, which is also the default, creates a new empty entity, so __Entity
            // is set here on every path.
            this.__Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_MC_fuel_emission();
        }
    }
}
