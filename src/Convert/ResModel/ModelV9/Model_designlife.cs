/*
 * Wraps a ResourcesDB Model_designlife entity in a data-contract object that raises change
 * notifications. Every scalar property reads and writes straight through to the wrapped entity,
 * raising PropertyChanging before and PropertyChanged after a real change. The Model property
 * keeps two links in step: this wrapper in the parent wrapper's Model_designlifes, and the wrapped
 * entity in the parent entity's Model_designlifes. Entity must be non-null before any property is
 * used, and both constructors and the deserialization hook set it through Initialize.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.ComponentModel;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;
    using System.Xml.Serialization;

    /// <summary>
    /// IsReference=true makes the data contract serializer write a shared instance once and refer
    /// to it afterwards, instead of copying it at every place it appears.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(IsReference=true)]
    public class Model_designlife : INotifyPropertyChanging, INotifyPropertyChanged
    {

        /// <summary>
        /// One shared args object with an empty property name is reused for every PropertyChanging
        /// raise, so no allocation happens per call, but listeners cannot tell from it which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_designlife _entity;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Parent wrapper, held apart from Entity.Model, which holds the parent's entity; the Model
        /// setter keeps the two consistent.
        /// </summary>
        private Model _Model;

        public Model_designlife()
        {
            // Starts with a fresh, empty entity.
            this.Initialize();
        }

        public Model_designlife(AlroVex.SI.Entities.ResourcesDB.Model_designlife entity)
        {
            // A null argument also ends up with a fresh entity through Initialize.
            this.Initialize(entity);
        }

        /// <summary>
        /// The setter raises no notifications and accepts null, after which every scalar property
        /// accessor would throw NullReferenceException.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_designlife Entity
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

        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                PropertyChangingEventHandler expected;
                // Lock-free subscribe: read the current delegate, build the combined one, and
                // store it only if the field still holds what was read; otherwise retry with the
                // newer value, so concurrent subscriptions are not lost.
                PropertyChangingEventHandler current = this._propertyChanging;
                do
                {
                    expected = current;
                    PropertyChangingEventHandler combined = (PropertyChangingEventHandler)global::System.Delegate.Combine(expected, value);
                    // CompareExchange returns the field's prior value, so equality with expected
                    // means the swap took effect.
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, expected);
                }
                while ((object)current != (object)expected);
            }

            remove
            {
                PropertyChangingEventHandler expected;
                PropertyChangingEventHandler current = this._propertyChanging;
                do
                {
                    expected = current;
                    // Delegate.Remove yields null once the last handler is gone, leaving the field
                    // null, which SendPropertyChanging checks.
                    PropertyChangingEventHandler reduced = (PropertyChangingEventHandler)global::System.Delegate.Remove(expected, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, reduced, expected);
                }
                while ((object)current != (object)expected);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler expected;
                // Same compare-and-swap loop as PropertyChanging, for the changed event.
                PropertyChangedEventHandler current = this._propertyChanged;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler)global::System.Delegate.Combine(expected, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, expected);
                }
                while ((object)current != (object)expected);
            }

            remove
            {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this._propertyChanged;
                do
                {
                    expected = current;
                    // Removing a handler that was never added leaves the delegate unchanged, and
                    // the loop still ends after one successful swap.
                    PropertyChangedEventHandler reduced = (PropertyChangedEventHandler)global::System.Delegate.Remove(expected, value);
                    current = global::System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, reduced, expected);
                }
                while ((object)current != (object)expected);
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // With no subscribers nothing is raised.
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                // A new args object per call carries the name of the property that changed.
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this id as the identity for data-annotation consumers.
        /// </summary>
        [Key()]
        [DataMember()]
        public int Model_designlife_id
        {
            get
            {
                return this.Entity.Model_designlife_id;
            }
            set
            {
                // The equality guard means assigning the current value raises nothing; with
                // Model_designlife_id at 5, setting 5 is silent, while setting 7 raises Changing,
                // stores 7, then raises Changed("Model_designlife_id").
                if ((this.Entity.Model_designlife_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_designlife_id = value;
                    this.SendPropertyChanged("Model_designlife_id");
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
                if ((this.Entity.Model_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember()]
        public int Owner_type
        {
            get
            {
                return this.Entity.Owner_type;
            }
            set
            {
                if ((this.Entity.Owner_type != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Owner_type = value;
                    this.SendPropertyChanged("Owner_type");
                }
            }
        }

        [DataMember()]
        public int Target
        {
            get
            {
                return this.Entity.Target;
            }
            set
            {
                if ((this.Entity.Target != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Target = value;
                    this.SendPropertyChanged("Target");
                }
            }
        }

        [DataMember()]
        public int Growth_model
        {
            get
            {
                return this.Entity.Growth_model;
            }
            set
            {
                if ((this.Entity.Growth_model != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Growth_model = value;
                    this.SendPropertyChanged("Growth_model");
                }
            }
        }

        [DataMember()]
        public int Years
        {
            get
            {
                return this.Entity.Years;
            }
            set
            {
                // Example: Years at 10, setting 12 raises Changing, stores 12 on the entity, then
                // Changed("Years").
                if ((this.Entity.Years != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Years = value;
                    this.SendPropertyChanged("Years");
                }
            }
        }

        [DataMember()]
        public bool Is_growth_rate_by_calculation
        {
            get
            {
                return this.Entity.Is_growth_rate_by_calculation;
            }
            set
            {
                if ((this.Entity.Is_growth_rate_by_calculation != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_growth_rate_by_calculation = value;
                    this.SendPropertyChanged("Is_growth_rate_by_calculation");
                }
            }
        }

        [DataMember()]
        public float Growth_rate_lower
        {
            get
            {
                return this.Entity.Growth_rate_lower;
            }
            set
            {
                // For floats, NaN never equals itself, so assigning NaN when the value is already
                // NaN still passes the guard and raises both events.
                if ((this.Entity.Growth_rate_lower != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Growth_rate_lower = value;
                    this.SendPropertyChanged("Growth_rate_lower");
                }
            }
        }

        [DataMember()]
        public float Growth_rate_upper
        {
            get
            {
                return this.Entity.Growth_rate_upper;
            }
            set
            {
                if ((this.Entity.Growth_rate_upper != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Growth_rate_upper = value;
                    this.SendPropertyChanged("Growth_rate_upper");
                }
            }
        }

        [DataMember()]
        public float Growth_rate_increment
        {
            get
            {
                return this.Entity.Growth_rate_increment;
            }
            set
            {
                if ((this.Entity.Growth_rate_increment != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Growth_rate_increment = value;
                    this.SendPropertyChanged("Growth_rate_increment");
                }
            }
        }

        [DataMember()]
        public bool Is_constant_num_years_applied
        {
            get
            {
                return this.Entity.Is_constant_num_years_applied;
            }
            set
            {
                if ((this.Entity.Is_constant_num_years_applied != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Is_constant_num_years_applied = value;
                    this.SendPropertyChanged("Is_constant_num_years_applied");
                }
            }
        }

        [DataMember()]
        public int Constant_num_years
        {
            get
            {
                return this.Entity.Constant_num_years;
            }
            set
            {
                if ((this.Entity.Constant_num_years != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Constant_num_years = value;
                    this.SendPropertyChanged("Constant_num_years");
                }
            }
        }

        /// <summary>
        /// Unlike the scalar properties, this one has no DataMember, so the parent link is not
        /// serialized and is null after deserialization.
        /// </summary>
        public Model Model
        {
            get
            {
                return this._Model;
            }
            set
            {
                // Assigning the current parent is a no-op with no events.
                if ((_Model != value))
                {
                    // Changing is raised once, before the old parent is detached.
                    this.SendPropertyChanging();
                    Model previousValue = this._Model;
                    if ((previousValue != null))
                    {
                        // Detaching clears the entity link and removes the entity from the old
                        // parent entity's collection before touching the wrapper side.
                        this.Entity.Model = null;
                        previousValue.Entity.Model_designlifes.Remove(this.Entity);
						// _Model is cleared before removing from the old parent's collection, so
						// any code that reacts to that removal by assigning null here meets the
						// guard and does not re-enter.
						_Model = null;
                        previousValue.Model_designlifes.Remove(this);
                    }
                    // The new parent is stored before the Add, so a reaction that assigns the same
                    // parent back is stopped by the guard.
                    this._Model = value;
                    if ((value != null))
                    {
                        value.Model_designlifes.Add(this);
                        // The entity side is updated only when it differs, so an entity already
                        // attached to the parent's entity is not added to its collection a second
                        // time; a wrapper built over such an entity joins the parent wrapper's
                        // list but skips the entity Add.
                        if (Entity.Model != value.Entity)
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_designlifes.Add(this.Entity);
                        }
                    }
                    // One Changed("Model") follows after both wrapper and entity links are
                    // updated.
                    this.SendPropertyChanged("Model");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_designlife entity = null)
        {
            // Null means create an empty entity; otherwise the given entity is wrapped as is, not
            // copied.
            this.Entity = entity != null ? entity : new AlroVex.SI.Entities.ResourcesDB.Model_designlife();
        }

        #region [ Serialization ]

        /// <summary>
        /// The data contract serializer does not run constructors, so this hook supplies the entity
        /// before DataMember values are written into it; without it the first property setter would
        /// throw.
        /// </summary>
        [OnDeserializing()]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        #endregion
    }
}
