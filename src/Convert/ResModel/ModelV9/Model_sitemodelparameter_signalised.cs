/*
 * Wraps a ResourcesDB entity of the same name. Each scalar property reads and writes straight
 * through to that entity, and raises PropertyChanging before and PropertyChanged after the stored
 * value actually changes. The wrapper also keeps its own Model reference. The Model setter keeps
 * that reference, the entity's Model link and both sets of Model_sitemodelparameter_signaliseds
 * collections on the old and new Model in step. Both constructors and the deserialization hook go
 * through Initialize, so an entity exists before any property is touched.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9
{
    using System;
    using System.Runtime.Serialization;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Diagnostics;
    using System.Threading;
    using System.Runtime.CompilerServices;
    using AlroVex.SI.Entities.ResourcesDB;

    /// <summary>
    /// IsReference=true makes the data contract serializer preserve object identity, so one
    /// instance reachable twice is written once and reference cycles can be serialized.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Model_sitemodelparameter_signalised : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One args object is created once and passed on every changing notification, so no
        /// allocation happens per change, but handlers cannot tell from it which property is about
        /// to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised _entity;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Wrapper-level link to the owning Model, separate from the entity's own Model link; only
        /// the Model setter keeps the two consistent.
        /// </summary>
        private Model _Model;

        #region ------ PUBLIC ------
        /// <summary>
        /// Starts with a fresh, empty entity.
        /// </summary>
        public Model_sitemodelparameter_signalised() { Initialize(); }

        /// <summary>
        /// Wraps the given entity, or a fresh one when null is passed. _Model stays null even if
        /// the entity is already linked to a model entity.
        /// </summary>
        public Model_sitemodelparameter_signalised(AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised entity) { Initialize(entity); }

        /// <summary>
        /// Swapping the entity here raises no notifications and leaves _Model unchanged.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised Entity
        {
            get => _entity;
            set => _entity = value;
        }

        #endregion

        #region ------ EVENTS ------

        /// <summary>
        /// Lock-free subscribe: combine the handler with the current delegate and publish only if
        /// the field still holds what was read. If another thread changed it meanwhile,
        /// CompareExchange returns that newer delegate, which differs from previous, so the loop
        /// retries on top of it instead of losing either subscription.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging {
            add {
                var current = _propertyChanging;
                var previous = default(PropertyChangingEventHandler);
                do
                {
                    previous = current;
                    var combined = (PropertyChangingEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref _propertyChanging, combined, previous);
                }
                while (current != previous);
            }
            // Same retry loop for unsubscribing. Delegate.Remove yields null once the last handler
            // is gone, which leaves the field null so SendPropertyChanging does nothing.
            remove {
                var current = _propertyChanging;
                var previous = default(PropertyChangingEventHandler);
                do {
                    previous = current;
                    var combined = (PropertyChangingEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _propertyChanging, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Same compare-and-swap subscribe and unsubscribe pattern as PropertyChanging, applied to
        /// the changed-event field.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add {
                var current = _propertyChanged;
                var previous = default(PropertyChangedEventHandler);
                do {
                    previous = current;
                    var combined = (PropertyChangedEventHandler)Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref _propertyChanged, combined, previous);
                }
                while (current != previous);
            }
            remove {
                var current = _propertyChanged;
                var previous = default(PropertyChangedEventHandler);
                do {
                    previous = current;
                    var combined = (PropertyChangedEventHandler)Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref _propertyChanged, combined, previous);
                }
                while (current != previous);
            }
        }

        /// <summary>
        /// Every setter calls this before writing the new value. It is virtual, so a derived class
        /// can intercept the notification.
        /// </summary>
        protected virtual void SendPropertyChanging() {
            if ((_propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }

        /// <summary>
        /// Unlike the changing notification, this builds new args carrying the property name on
        /// every call.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName) {
            if ((_propertyChanged != null))
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Simple Public Properties

        /// <summary>
        /// The Key attribute marks this id as the identity of the record. The setter follows the
        /// same guard-and-notify pattern as every scalar property below.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember, global::System.ComponentModel.DataAnnotations.Key]
        public int Model_sitemodelparameter_signalised_id
        {
            get => Entity.Model_sitemodelparameter_signalised_id;
            set {
                // Assigning the value already stored raises no events and leaves the entity
                // untouched.
                if ((Entity.Model_sitemodelparameter_signalised_id != value))
                {
                    // The order is changing, then write, then changed. Listeners of the first
                    // event still see the old value through the entity.
                    SendPropertyChanging();
                    Entity.Model_sitemodelparameter_signalised_id = value;
                    SendPropertyChanged("Model_sitemodelparameter_signalised_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public int Model_id
        {
            get => Entity.Model_id;
            set {
                if ((Entity.Model_id != value))
                {
                    SendPropertyChanging();
                    Entity.Model_id = value;
                    SendPropertyChanged("Model_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float ALPMIN
        {
            get => Entity.ALPMIN;
            set {
                // With float properties, != is true whenever either side is NaN. So assigning NaN
                // over a stored NaN still counts as a change and raises both events.
                if ((Entity.ALPMIN != value))
                {
                    SendPropertyChanging();
                    Entity.ALPMIN = value;
                    SendPropertyChanged("ALPMIN");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float ALPMAX
        {
            get => Entity.ALPMAX;
            set {
                if ((Entity.ALPMAX != value))
                {
                    SendPropertyChanging();
                    Entity.ALPMAX = value;
                    SendPropertyChanged("ALPMAX");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float BETMIN
        {
            get => Entity.BETMIN;
            set {
                if ((Entity.BETMIN != value))
                {
                    SendPropertyChanging();
                    Entity.BETMIN = value;
                    SendPropertyChanged("BETMIN");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float BETMAX
        {
            get => Entity.BETMAX;
            set {
                if ((Entity.BETMAX != value))
                {
                    SendPropertyChanging();
                    Entity.BETMAX = value;
                    SendPropertyChanged("BETMAX");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Def_lane_width
        {
            get => Entity.Def_lane_width;
            set {
                if ((Entity.Def_lane_width != value))
                {
                    SendPropertyChanging();
                    Entity.Def_lane_width = value;
                    SendPropertyChanged("Def_lane_width");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Xp
        {
            get => Entity.Xp;
            set {
                if ((Entity.Xp != value))
                {
                    SendPropertyChanging();
                    Entity.Xp = value;
                    SendPropertyChanged("Xp");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Xp_uninterrupted
        {
            get => Entity.Xp_uninterrupted;
            set {
                if ((Entity.Xp_uninterrupted != value))
                {
                    SendPropertyChanging();
                    Entity.Xp_uninterrupted = value;
                    SendPropertyChanged("Xp_uninterrupted");
                }
            }
        }

        /// <summary>
        /// One of the two int-valued parameters. Unlike the float properties, equality here is
        /// exact, so any different integer raises both events.
        /// </summary>
        [global::System.Runtime.Serialization.DataMember()]
        public int Def_min_green_veh
        {
            get => Entity.Def_min_green_veh;
            set {
                if ((Entity.Def_min_green_veh != value))
                {
                    SendPropertyChanging();
                    Entity.Def_min_green_veh = value;
                    SendPropertyChanged("Def_min_green_veh");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Def_tor_alpha
        {
            get => Entity.Def_tor_alpha;
            set {
                if ((Entity.Def_tor_alpha != value))
                {
                    SendPropertyChanging();
                    Entity.Def_tor_alpha = value;
                    SendPropertyChanged("Def_tor_alpha");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Def_tor_beta
        {
            get => Entity.Def_tor_beta;
            set {
                if ((Entity.Def_tor_beta != value))
                {
                    SendPropertyChanging();
                    Entity.Def_tor_beta = value;
                    SendPropertyChanged("Def_tor_beta");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Def_tor_endeps
        {
            get => Entity.Def_tor_endeps;
            set {
                if ((Entity.Def_tor_endeps != value))
                {
                    SendPropertyChanging();
                    Entity.Def_tor_endeps = value;
                    SendPropertyChanged("Def_tor_endeps");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Min_walk_time
        {
            get => Entity.Min_walk_time;
            set {
                if ((Entity.Min_walk_time != value))
                {
                    SendPropertyChanging();
                    Entity.Min_walk_time = value;
                    SendPropertyChanged("Min_walk_time");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Ped_clear_overlap
        {
            get => Entity.Ped_clear_overlap;
            set {
                if ((Entity.Ped_clear_overlap != value))
                {
                    SendPropertyChanging();
                    Entity.Ped_clear_overlap = value;
                    SendPropertyChanged("Ped_clear_overlap");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMember()]
        public float Ped_min_clear_time
        {
            get => Entity.Ped_min_clear_time;
            set {
                if ((Entity.Ped_min_clear_time != value))
                {
                    SendPropertyChanging();
                    Entity.Ped_min_clear_time = value;
                    SendPropertyChanged("Ped_min_clear_time");
                }
            }
        }

        #endregion

        #region Public Properties
    
        /// <summary>
        /// Not a DataMember, so the model link is never serialized and stays null after
        /// deserialization until assigned.
        /// </summary>
        public Model Model
        {
            get => _Model;
            set {
                // Reassigning the current Model does nothing and raises no events.
                if ((_Model != value))
                {
                    SendPropertyChanging();
                    // The old Model is copied to a local because _Model is cleared below, yet the
                    // old Model is still needed to remove this object from its collections.
                    Model _Model_ = _Model;
                    bool hasOldUsage = _Model_ != null;
                    if (hasOldUsage)
                    {
                        // The entity level is detached first: the entity's Model link is cleared
                        // and the entity leaves the old model entity's collection.
                        Entity.Model = null;
                        _Model_.Entity.Model_sitemodelparameter_signaliseds.Remove(Entity);
                        // _Model is already null when this wrapper is removed from the old Model's
                        // wrapper collection.
                        _Model = null;
                        _Model_.Model_sitemodelparameter_signaliseds.Remove(this);
                    }
                    // Assigning null stops after the detach step, leaving the wrapper and entity
                    // unlinked.
                    _Model = value;
                    if ((value != null))
                    {
                        // This wrapper joins the new Model's wrapper collection before the entity
                        // link is checked.
                        value.Model_sitemodelparameter_signaliseds.Add(this);
                        // The entity link is set only if it differs. Example: a wrapper built
                        // around an entity already pointing at value.Entity has _Model null, so
                        // the detach step is skipped and this check stops the entity being added
                        // twice to value.Entity's collection. After a detach, Entity.Model is
                        // null, so a move between models always reaches the inner branch.
                        if ((Entity.Model != value.Entity))
                        {
                            Entity.Model = value.Entity;
                            value.Entity.Model_sitemodelparameter_signaliseds.Add(Entity);
                        }
                    }
                    // A single changed notification follows the whole detach-and-attach sequence.
                    SendPropertyChanged("Model");
                }
            }
        }

        #endregion

        #region ------ INITIALISATION ------

        /// <summary>
        /// A null argument, which is also the default, gets a newly constructed entity, so Entity
        /// is never left null.
        /// </summary>
        void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised entity = null) {
            Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_sitemodelparameter_signalised();
        }


        /// <summary>
        /// The data contract serializer does not run constructors. Without this hook, _entity would
        /// still be null when the DataMember setters run and they would fail on dereference.
        /// Creating an empty entity first lets the deserialized values be written into it.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [global::System.Runtime.Serialization.OnDeserializing()]
        public void OnDeserializing(global::System.Runtime.Serialization.StreamingContext context)
        {
            Initialize();
        }

        #endregion
    }
}
