/*
 * Wraps a ResourcesDB Model_island entity as a data-contract object that raises change
 * notifications, passing each scalar property straight through to the wrapped entity. Each setter
 * compares the new value with the entity's current one. When they differ, it raises
 * PropertyChanging, writes the value into the entity, then raises PropertyChanged with the
 * property's name. The Model property also keeps the parent link in step on both sides: the
 * wrapper collections and the entity collections. An entity always exists after construction or
 * deserialization, because both routes go through Initialize.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;
    using System.ComponentModel.DataAnnotations;

    
    [DataContract(IsReference=true)]
    public class Model_island : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// Shared by every instance and created once in the static constructor. PropertyChanging is
        /// therefore always raised with an empty property name, so listeners cannot tell which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_island _Entity;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _PropertyChanging;

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _PropertyChanged;

        /// <summary>
        /// Not a DataMember, so it is not serialized and is null after deserialization until Model
        /// is assigned again.
        /// </summary>
        private Model _Model;

        public Model_island() {
            this.Initialize();
        }

        /// <summary>
        /// A null entity is accepted; Initialize then substitutes a fresh entity.
        /// </summary>
        public Model_island(AlroVex.SI.Entities.ResourcesDB.Model_island entity) {
            this.Initialize(entity);
        }

        internal AlroVex.SI.Entities.ResourcesDB.Model_island Entity {
            get {
                return this._Entity;
            }
            // Replaces the backing entity without raising any notification. Assigning null makes
            // every scalar property throw NullReferenceException afterwards.
            set {
                this._Entity = value;
            }
        }

        public event PropertyChangingEventHandler PropertyChanging {
            // Lock-free subscribe: combines the handler with the snapshot and publishes it only if
            // the field still holds that snapshot. Otherwise it retries with the value another
            // thread stored, so concurrent subscriptions are not lost.
            add {
                PropertyChangingEventHandler expected;
                PropertyChangingEventHandler current = this._PropertyChanging;
                do {
                    expected = current;
                    PropertyChangingEventHandler combined = ((PropertyChangingEventHandler)(System.Delegate.Combine(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, combined, expected);
                }
                while ((current != expected));
            }
            // Same compare-and-swap retry as add. Removing a handler that is not subscribed leaves
            // the list unchanged.
            remove {
                PropertyChangingEventHandler expected;
                PropertyChangingEventHandler current = this._PropertyChanging;
                do {
                    expected = current;
                    PropertyChangingEventHandler combined = ((PropertyChangingEventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanging, combined, expected);
                }
                while ((current != expected));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged {
            // Same compare-and-swap loop as PropertyChanging, applied to the PropertyChanged
            // handler list.
            add {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this._PropertyChanged;
                do {
                    expected = current;
                    PropertyChangedEventHandler combined = ((PropertyChangedEventHandler)(System.Delegate.Combine(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, combined, expected);
                }
                while ((current != expected));
            }
            remove {
                PropertyChangedEventHandler expected;
                PropertyChangedEventHandler current = this._PropertyChanged;
                do {
                    expected = current;
                    PropertyChangedEventHandler combined = ((PropertyChangedEventHandler)(System.Delegate.Remove(expected, value)));
                    current = System.Threading.Interlocked.CompareExchange(ref this._PropertyChanged, combined, expected);
                }
                while ((current != expected));
            }
        }

        protected virtual void SendPropertyChanging() {
            // Reads the field twice, once to test and once to invoke. A concurrent removal of the
            // last handler between the two reads could therefore see null.
            if ((this._PropertyChanging != null)) {
                this._PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName) {
            if ((this._PropertyChanged != null)) {
                this._PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Marked as the key, and notifications fire only on a real change. For example, setting 5
        /// when the entity already holds 5 raises nothing.
        /// </summary>
        [Key()]
        [DataMember]
        public int Model_island_id {
            get {
                return this.Entity.Model_island_id;
            }
            set {
                if ((this.Entity.Model_island_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_island_id = value;
                    this.SendPropertyChanged("Model_island_id");
                }
            }
        }

        [DataMember]
        public int Model_id {
            get {
                return this.Entity.Model_id;
            }
            set {
                if ((this.Entity.Model_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [DataMember]
        public bool Is_rou_splitter {
            get {
                return this.Entity.Is_rou_splitter;
            }
            set {
                if ((this.Entity.Is_rou_splitter != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_rou_splitter = value;
                    this.SendPropertyChanged("Is_rou_splitter");
                }
            }
        }

        [DataMember]
        public int Type {
            get {
                return this.Entity.Type;
            }
            set {
                if ((this.Entity.Type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Type = value;
                    this.SendPropertyChanged("Type");
                }
            }
        }

        [DataMember]
        public bool Length_user {
            get {
                return this.Entity.Length_user;
            }
            set {
                if ((this.Entity.Length_user != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Length_user = value;
                    this.SendPropertyChanged("Length_user");
                }
            }
        }

        [DataMember]
        public float Length {
            get {
                return this.Entity.Length;
            }
            set {
                // For float values, a NaN compares unequal to itself, so assigning NaN raises both
                // events on every call even when the entity already holds NaN.
                if ((this.Entity.Length != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Length = value;
                    this.SendPropertyChanged("Length");
                }
            }
        }

        [DataMember]
        public float Width {
            get {
                return this.Entity.Width;
            }
            set {
                if ((this.Entity.Width != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Width = value;
                    this.SendPropertyChanged("Width");
                }
            }
        }

        [DataMember]
        public float Width_back {
            get {
                return this.Entity.Width_back;
            }
            set {
                if ((this.Entity.Width_back != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Width_back = value;
                    this.SendPropertyChanged("Width_back");
                }
            }
        }

        [DataMember]
        public int Fill_style {
            get {
                return this.Entity.Fill_style;
            }
            set {
                if ((this.Entity.Fill_style != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Fill_style = value;
                    this.SendPropertyChanged("Fill_style");
                }
            }
        }

        [DataMember]
        public int Colour {
            get {
                return this.Entity.Colour;
            }
            set {
                if ((this.Entity.Colour != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Colour = value;
                    this.SendPropertyChanged("Colour");
                }
            }
        }

        [DataMember]
        public bool Is_short {
            get {
                return this.Entity.Is_short;
            }
            set {
                if ((this.Entity.Is_short != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_short = value;
                    this.SendPropertyChanged("Is_short");
                }
            }
        }

        [DataMember]
        public bool Is_for_freeway {
            get {
                return this.Entity.Is_for_freeway;
            }
            set {
                if ((this.Entity.Is_for_freeway != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Is_for_freeway = value;
                    this.SendPropertyChanged("Is_for_freeway");
                }
            }
        }

        public Model Model {
            get {
                return this._Model;
            }
            set {
                // Reassigning the same parent, including null to null, is a no-op with no events.
                if ((this._Model != value)) {
                    this.SendPropertyChanging();
                    Model previousModel = this._Model;
                    // Detaches from the old parent first, on the entity side and then on the
                    // wrapper side. Moving an island from model A to model B removes it from both
                    // of A's lists before adding it to B's.
                    if ((previousModel != null)) {
                        this.Entity.Model = null;
                        previousModel.Entity.Model_islands.Remove(this.Entity);
                        // Cleared before removing this wrapper from the old parent's list, so
                        // Model already reads null during that Remove call.
                        this._Model = null;
                        previousModel.Model_islands.Remove(this);
                    }
                    this._Model = value;
                    if ((value != null)) {
                        // The wrapper is added unconditionally. The entity link and entity
                        // collection are touched only when the entity is not already pointing at
                        // the new parent's entity, which avoids adding the entity to that
                        // collection twice.
                        value.Model_islands.Add(this);
                        if ((this.Entity.Model != value.Entity)) {
                            this.Entity.Model = value.Entity;
                            value.Entity.Model_islands.Add(this.Entity);
                        }
                    }
                    // Raised once for the whole move, after both detach and attach, with a single
                    // PropertyChanging before them.
                    this.SendPropertyChanged("Model");
                }
            }
        }

        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_island entity = default(AlroVex.SI.Entities.ResourcesDB.Model_island)) {
            // The null-coalescing fallback guarantees a non-null Entity, so property access is
            // safe right after construction.
            this.Entity = entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_island();
        }

        [OnDeserializing()]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }

        static Model_island() {
            // String.Empty is the name used for every PropertyChanging notification raised by all
            // instances.
            emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        }
    }
}
