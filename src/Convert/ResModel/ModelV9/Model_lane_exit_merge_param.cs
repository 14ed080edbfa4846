/*
 * Wraps a ResourcesDB entity of the same type and exposes its fields as data-contract properties
 * that raise change notifications. Each scalar property reads and writes straight through to the
 * wrapped entity, so the wrapper keeps no copy of those values. A setter compares the new value
 * first and does nothing if it matches. When it differs, the setter raises PropertyChanging with
 * an empty name, writes the entity, then raises PropertyChanged with the property name. The Model
 * property keeps two parent links in step: the wrapper link with its collection, and the entity
 * link with its collection. Construction and deserialization both go through Initialize, so an
 * entity exists before any property is read or set.
 */
namespace AlroVex.SI.Convert.ResModel.ModelV9 {
    using System;
    using System.ComponentModel;
    using System.Collections.Generic;
    using System.ComponentModel.DataAnnotations;
    using System.Threading;
    using System.Runtime.Serialization;
    using AlroVex.SI.Entities;
    using AlroVex.SI.Entities.ResourcesDB;
    
    /// <summary>
    /// IsReference=true makes the data contract serializer keep object identity, so a shared
    /// instance is written once and referenced after that rather than duplicated.
    /// </summary>
    [DataContractAttribute(IsReference=true)]
    public class Model_lane_exit_merge_param : INotifyPropertyChanging, INotifyPropertyChanged {
        
        /// <summary>
        /// One args instance with an empty property name is shared by every SendPropertyChanging
        /// call, so listeners learn that some property is about to change but not which one.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param _entity;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangingEventHandler _propertyChanging;
        
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.ComponentModel.PropertyChangedEventHandler _propertyChanged;
        
        /// <summary>
        /// Wrapper-level parent link; it carries no DataMember attribute and is kept in step with
        /// Entity.Model by the Model setter.
        /// </summary>
        private Model _Model;
        
        /// <summary>
        /// Starts with a blank entity so the pass-through properties have something to read and
        /// write.
        /// </summary>
        public Model_lane_exit_merge_param() {
            this.Initialize();
        }
        
        /// <summary>
        /// A null argument falls back to a new entity through Initialize.
        /// </summary>
        public Model_lane_exit_merge_param(AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param entity) {
            this.Initialize(entity);
        }
        
        /// <summary>
        /// Replacing the entity here raises no change notification, and the wrapper's Model link is
        /// left as it was.
        /// </summary>
        internal AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param Entity {
            get {
                return this._entity;
            }
            set {
                this._entity = value;
            }
        }
        
        /// <summary>
        /// Lock-free subscribe: the loop snapshots the delegate, builds the combined one, and
        /// installs it only if the field still holds the snapshot. For example, if two threads add
        /// handlers at once, the losing thread's CompareExchange returns the winner's delegate, and
        /// that thread loops and combines onto it, so neither handler is dropped.
        /// </summary>
        public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging {
            add {
                System.ComponentModel.PropertyChangingEventHandler current;
                System.ComponentModel.PropertyChangingEventHandler expected;
                current = this._propertyChanging;
                do {
                    expected = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = (System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Combine(expected, value));
                    current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, combined, expected);
                }
                while ((current != expected));
            }
            // Same retry loop for unsubscribing; removing a handler that was never added leaves
            // the delegate unchanged, so the exchange succeeds and the loop ends at once.
            remove {
                System.ComponentModel.PropertyChangingEventHandler current;
                System.ComponentModel.PropertyChangingEventHandler expected;
                current = this._propertyChanging;
                do {
                    expected = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = (System.ComponentModel.PropertyChangingEventHandler)(System.Delegate.Remove(expected, value));
                    current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangingEventHandler>(ref this._propertyChanging, combined, expected);
                }
                while ((current != expected));
            }
        }
        
        /// <summary>
        /// Mirrors the PropertyChanging accessors for the changed event.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged {
            add {
                System.ComponentModel.PropertyChangedEventHandler current;
                System.ComponentModel.PropertyChangedEventHandler expected;
                current = this._propertyChanged;
                do {
                    expected = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Combine(expected, value));
                    current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, combined, expected);
                }
                while ((current != expected));
            }
            remove {
                System.ComponentModel.PropertyChangedEventHandler current;
                System.ComponentModel.PropertyChangedEventHandler expected;
                current = this._propertyChanged;
                do {
                    expected = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)(System.Delegate.Remove(expected, value));
                    current = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this._propertyChanged, combined, expected);
                }
                while ((current != expected));
            }
        }
        
        protected virtual void SendPropertyChanging() {
            if ((this._propertyChanging != null)) {
                this._propertyChanging(this, emptyChangingEventArgs);
            }
        }
        
        /// <summary>
        /// Unlike the changing event, a new args object carries the specific property name each
        /// time.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName) {
            if ((this._propertyChanged != null)) {
                this._propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this id as the record's identity for consumers of data annotations.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.KeyAttribute()]
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_lane_exit_merge_param_id {
            get {
                return this.Entity.Model_lane_exit_merge_param_id;
            }
            set {
                // Setting the same value is a no-op; for example, assigning 5 when the id is
                // already 5 raises neither event.
                if ((Entity.Model_lane_exit_merge_param_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_lane_exit_merge_param_id = value;
                    this.SendPropertyChanged("Model_lane_exit_merge_param_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Model_id {
            get {
                return this.Entity.Model_id;
            }
            set {
                if ((Entity.Model_id != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Model_id = value;
                    this.SendPropertyChanged("Model_id");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Merge_type {
            get {
                return this.Entity.Merge_type;
            }
            set {
                if ((Entity.Merge_type != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Merge_type = value;
                    this.SendPropertyChanged("Merge_type");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_opposing_shortlane {
            get {
                return this.Entity.Percent_opposing_shortlane;
            }
            set {
                // Float comparison is exact, and NaN never equals itself, so assigning NaN over
                // NaN still raises both events.
                if ((Entity.Percent_opposing_shortlane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Percent_opposing_shortlane = value;
                    this.SendPropertyChanged("Percent_opposing_shortlane");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Percent_opposing_mergelane {
            get {
                return this.Entity.Percent_opposing_mergelane;
            }
            set {
                if ((Entity.Percent_opposing_mergelane != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Percent_opposing_mergelane = value;
                    this.SendPropertyChanged("Percent_opposing_mergelane");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Critical_gap {
            get {
                return this.Entity.Critical_gap;
            }
            set {
                if ((Entity.Critical_gap != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Critical_gap = value;
                    this.SendPropertyChanged("Critical_gap");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Followup_headway {
            get {
                return this.Entity.Followup_headway;
            }
            set {
                if ((Entity.Followup_headway != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Followup_headway = value;
                    this.SendPropertyChanged("Followup_headway");
                }
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public float Minimum_departures {
            get {
                return this.Entity.Minimum_departures;
            }
            set {
                if ((Entity.Minimum_departures != value)) {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_departures = value;
                    this.SendPropertyChanged("Minimum_departures");
                }
            }
        }
        
        public Model Model {
            get {
                return this._Model;
            }
            set {
                // Reassigning the current parent returns without any notification or collection
                // changes.
                if ((this._Model != value)) {
                    this.SendPropertyChanging();
                    Model previousValue = this._Model;
                    // Detach from the old parent at both levels: clear the entity link and drop
                    // the entity from the old parent entity's collection, then clear _Model before
                    // removing this wrapper from the old wrapper collection, so this property
                    // already reads null during that removal.
                    if ((previousValue != null)) {
                        Entity.Model = null;
                        previousValue.Entity.Model_lane_exit_merge_params.Remove(Entity);
                        this._Model = null;
                        previousValue.Model_lane_exit_merge_params.Remove(this);
                    }
                    // Setting null stops here after detaching, leaving both links empty.
                    this._Model = value;
                    bool shouldProceed = (value != null);
                    if (shouldProceed) {
                        // The wrapper is added to the new parent's collection before the entity
                        // link is checked.
                        value.Model_lane_exit_merge_params.Add(this);
                        // Skips the entity-level link when the entity already points at the new
                        // parent's entity, for example a wrapper built around an entity that was
                        // loaded with its Model set. This avoids adding the entity to that
                        // collection a second time.
                        shouldProceed = !(Entity.Model == value.Entity);
                        if (shouldProceed) {
                            Entity.Model = value.Entity;
                            value.Entity.Model_lane_exit_merge_params.Add(Entity);
                        }
                    }
                    // PropertyChanged fires only after both levels are consistent.
                    this.SendPropertyChanged("Model");
                }
            }
        }

        /// <summary>
        /// The data contract serializer does not run constructors, so this hook creates the entity
        /// before member setters run. Without it, the first deserialized setter would dereference a
        /// null Entity.
        /// </summary>
        [global::System.Runtime.Serialization.OnDeserializing()]
        [global::System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        public void OnDeserializing(StreamingContext context) {
            this.Initialize();
        }

        /// <summary>
        /// The optional parameter lets both constructors and the deserialization hook share one
        /// path; null or omitted yields a fresh entity.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param entity = null) {
            this.Entity = (entity ?? new AlroVex.SI.Entities.ResourcesDB.Model_lane_exit_merge_param());
        }
    }
}
