/*
 * Wraps a ResourcesDB Model_flowscale entity in a data-contract object that stores nothing itself
 * except the parent Model link; every scalar property reads and writes straight through to the
 * inner entity. Each setter acts only when the new value differs from the entity's value. It then
 * calls the partial Changing hook, raises PropertyChanging, writes the entity, raises
 * PropertyChanged with the property name, and calls the partial Changed hook. The Model property
 * keeps two parallel links in step: this wrapper in the parent wrapper's Model_flowscales
 * collection, and the inner entity in the parent entity's collection.
 */
using System;
using System.Collections.Generic;
using AlroVex.SI.Entities.ResourcesDB;
using System.Runtime.Serialization;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    #region partial class

    [DataContract(IsReference = true)]
    public partial class Model_flowscale : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance with an empty property name is reused for every PropertyChanging
        /// event, so listeners are not told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Backing store for every data-member property; the getters dereference it without a null
        /// check, so a constructor or OnDeserializing must have set it before any property is read.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_flowscale _entity;


        /// <summary>
        /// Runs the OnCreated hook first, then gives the wrapper a new, empty entity.
        /// </summary>
        public Model_flowscale()
        {
            OnCreated();
            Initialize();
        }

        /// <summary>
        /// Passing null here behaves like the parameterless constructor, because Initialize
        /// substitutes a new entity.
        /// </summary>
        public Model_flowscale(AlroVex.SI.Entities.ResourcesDB.Model_flowscale entity)
        {
            OnCreated();
            Initialize(entity);
        }

        /// <summary>
        /// The setter swaps the backing entity without raising any change notification or hook.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_flowscale Entity
        {
            get { return this._entity; }
            set { this._entity = value; }
        }

        // 2. NOTIFY EVENTS
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;

        public event PropertyChangingEventHandler PropertyChanging
        {
            // Lock-free subscribe: combine the handler into the last-seen list, then store it only
            // if the field still holds that list. If another thread changed the field meanwhile,
            // CompareExchange returns the newer list and the loop retries from it.
            add
            {
                PropertyChangingEventHandler previous;
                var current = this._propertyChanging;
                do
                {
                    previous = current;
                    var combined = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                } while ((object)previous != (object)current);
            }

            // Same compare-and-swap retry loop as add, using Delegate.Remove; removing a handler
            // that is not subscribed leaves the list as it was.
            remove
            {
                PropertyChangingEventHandler previous;
                var current = this._propertyChanging;
                do
                {
                    previous = current;
                    var combined = (PropertyChangingEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                } while ((object)previous != (object)current);
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Uses the same compare-and-swap subscription pattern as PropertyChanging, on its own
        /// delegate field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler previous;
                var current = this._propertyChanged;
                do
                {
                    previous = current;
                    var combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                } while ((object)previous != (object)current);
            }

            remove
            {
                PropertyChangedEventHandler previous;
                var current = this._propertyChanged;
                do
                {
                    previous = current;
                    var combined = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                } while ((object)previous != (object)current);
            }
        }

        /// <summary>
        /// Called by every setter just before the entity is written, always with the shared
        /// empty-name arguments.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if ((this._propertyChanging != null))
            {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike SendPropertyChanging, this creates fresh arguments on each call so the changed
        /// property's name reaches listeners.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this._propertyChanged != null))
            {
                this._propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        // 3. PROPERTIES

        [Key]
        [DataMember]
        public int Model_flowscale_id
        {
            get
            {
                return this.Entity.Model_flowscale_id;
            }

            set
            {
                // Because of this inequality check, assigning the current value again (for example
                // 5 when the id is already 5) raises no events and calls no hooks.
                if ((this.Entity.Model_flowscale_id != value))
                {
                    this.OnModel_flowscale_idChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Model_flowscale_id = value;
                    this.SendPropertyChanged("Model_flowscale_id");
                    this.OnModel_flowscale_idChanged();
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
                    this.OnModel_idChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                    this.OnModel_idChanged();
                }
            }
        }

        [DataMember]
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
                    this.OnOwner_typeChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Owner_type = value;
                    this.SendPropertyChanged("Owner_type");
                    this.OnOwner_typeChanged();
                }
            }
        }

        [DataMember]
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
                    this.OnTargetChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Target = value;
                    this.SendPropertyChanged("Target");
                    this.OnTargetChanged();
                }
            }
        }

        [DataMember]
        public float Lower
        {
            get
            {
                return this.Entity.Lower;
            }

            set
            {
                // Float comparison: if Lower is NaN, assigning NaN still passes this check, since
                // NaN != NaN is true, so events fire on every such assignment.
                if ((this.Entity.Lower != value))
                {
                    this.OnLowerChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Lower = value;
                    this.SendPropertyChanged("Lower");
                    this.OnLowerChanged();
                }
            }
        }

        [DataMember]
        public float Upper
        {
            get
            {
                return this.Entity.Upper;
            }

            set
            {
                if ((this.Entity.Upper != value))
                {
                    this.OnUpperChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Upper = value;
                    this.SendPropertyChanged("Upper");
                    this.OnUpperChanged();
                }
            }
        }

        [DataMember]
        public bool Is_constant_factor_applied
        {
            get
            {
                return this.Entity.Is_constant_factor_applied;
            }

            set
            {
                if ((this.Entity.Is_constant_factor_applied != value))
                {
                    this.OnIs_constant_factor_appliedChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Is_constant_factor_applied = value;
                    this.SendPropertyChanged("Is_constant_factor_applied");
                    this.OnIs_constant_factor_appliedChanged();
                }
            }
        }

        [DataMember]
        public float Constant_factor
        {
            get
            {
                return this.Entity.Constant_factor;
            }

            set
            {
                if ((this.Entity.Constant_factor != value))
                {
                    this.OnConstant_factorChanging(value);
                    this.SendPropertyChanging();
                    this.Entity.Constant_factor = value;
                    this.SendPropertyChanged("Constant_factor");
                    this.OnConstant_factorChanged();
                }
            }
        }

        /// <summary>
        /// Navigation property held in _Model rather than in the entity; the entity gets only its
        /// parent entity link.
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
                    this.OnModelChanging(value);
                    this.SendPropertyChanging();
                    Model previousModel = this._Model;
                    // Detaching from the old parent touches four links: the entity's parent link,
                    // the old parent entity's collection, _Model, and the old parent wrapper's
                    // collection.
                    if ((previousModel != null))
                    {
                        this.Entity.Model = null;
                        previousModel.Entity.Model_flowscales.Remove(this.Entity);
                        this._Model = null;
                        previousModel.Model_flowscales.Remove(this);
                    }

                    this._Model = value;
                    // With a null value the wrapper is left detached, and both change events still
                    // fire.
                    if ((value != null))
                    {
                        // The wrapper is always added to the new parent's wrapper collection.
                        value.Model_flowscales.Add(this);
                        // The entity side is written only when it does not already point at the
                        // new parent's entity. For example, if an entity already has its parent
                        // set, it is not added a second time to that parent's entity collection.
                        if ((Entity.Model != value.Entity))
                        {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_flowscales.Add(this.Entity);
                        }
                    }

                    this.SendPropertyChanged("Model");
                    this.OnModelChanged();
                }
            }
        }

        // 4. METHODS
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_flowscale entity = null)
        {
            // Guarantees Entity is never left null after construction or deserialization.
            this.Entity = entity != null ? entity : new AlroVex.SI.Entities.ResourcesDB.Model_flowscale();
        }

        /// <summary>
        /// DataContractSerializer does not run constructors, so without this _entity would be null
        /// when the serializer assigns data members through the setters. OnCreated is not called on
        /// this path.
        /// </summary>
        [OnDeserializing]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context)
        {
            this.Initialize();
        }

        /// <summary>
        /// Optional partial hooks; any that no other part of the class implements are removed by
        /// the compiler along with their calls.
        /// </summary>
        partial void OnCreated();
        partial void OnModel_flowscale_idChanging(int value);
        partial void OnModel_flowscale_idChanged();
        partial void OnModel_idChanging(int value);
        partial void OnModel_idChanged();
        partial void OnOwner_typeChanging(int value);
        partial void OnOwner_typeChanged();
        partial void OnTargetChanging(int value);
        partial void OnTargetChanged();
        partial void OnLowerChanging(float value);
        partial void OnLowerChanged();
        partial void OnUpperChanging(float value);
        partial void OnUpperChanged();
        partial void OnIs_constant_factor_appliedChanging(bool value);
        partial void OnIs_constant_factor_appliedChanged();
        partial void OnConstant_factorChanging(float value);
        partial void OnConstant_factorChanged();
        partial void OnModelChanging(Model value);
        partial void OnModelChanged();
        /// <summary>
        /// Has no DataMember attribute, so the parent link is not serialized and is null after
        /// deserialization until Model is set again.
        /// </summary>
        private Model _Model;
    }

    #endregion
}
