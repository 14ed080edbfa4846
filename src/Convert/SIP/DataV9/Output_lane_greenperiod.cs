/*
 * Wraps one project-database lane green-period record and adds change notification to it. Every
 * scalar property reads and writes the wrapped entity directly. A write raises PropertyChanging
 * before the store and PropertyChanged after it, and only when the new value differs. The
 * Output_lane property keeps four links in step: this wrapper's field, the lane wrapper's
 * collection, the entity's parent reference and the parent entity's collection. The constructors
 * and the deserialization hook both call Initialize, so the entity exists before any property is
 * used.
 */
#pragma warning disable CS8981, IDE1006
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System.Threading;

using Ent = AlroVex.SI.Entities.ProjectDB;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// IsReference makes the data-contract serializer write an instance that is reachable twice
    /// only once, with a reference id, instead of duplicating it.
    /// </summary>
    [DataContract(IsReference = true)]
    public class Output_lane_greenperiod : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// A single shared instance with an empty property name is reused for every
        /// PropertyChanging raise, so listeners are not told which property is about to change and
        /// no allocation happens per write.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        /// <summary>
        /// Holds every scalar value; the wrapper keeps no copy of its own, so reads always reflect
        /// the current state of this entity instance.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Ent.Output_lane_greenperiod _entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// Starts with a new, default-valued entity.
        /// </summary>
        public Output_lane_greenperiod()
        {
            Initialize();
        }

        /// <summary>
        /// Wraps the given entity as-is, so writes through this wrapper change that same instance;
        /// passing null falls back to a fresh entity through Initialize.
        /// </summary>
        public Output_lane_greenperiod(Ent.Output_lane_greenperiod entity)
        {
            Initialize(entity);
        }

        /// <summary>
        /// The setter swaps the backing entity without raising events and without touching the
        /// Output_lane link, so the two can disagree afterwards.
        /// </summary>
        internal Ent.Output_lane_greenperiod Entity
        {
            get => _entity;
            set => _entity = value;
        }
        public event PropertyChangingEventHandler? PropertyChanging
        {
            // Lock-free subscribe: read the list, build a combined list, and store it only if the
            // field still holds what was read. CompareExchange returns the value it actually
            // found, so if another thread subscribed in between, the loop retries on that newer
            // list rather than losing its handler.
            add
            {
                PropertyChangingEventHandler? current = _propertyChanging;
                PropertyChangingEventHandler? expected;
                do
                {
                    expected = current;
                    PropertyChangingEventHandler? combined = (PropertyChangingEventHandler?)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref _propertyChanging, combined, expected);
                }
                while (!ReferenceEquals(current, expected));
            }
            // Same compare-and-swap retry as add. Removing a handler that is not subscribed leaves
            // the list unchanged, so the exchange succeeds at once and the loop exits.
            remove
            {
                PropertyChangingEventHandler? current = _propertyChanging;
                PropertyChangingEventHandler? expected;
                do
                {
                    expected = current;
                    PropertyChangingEventHandler? removed = (PropertyChangingEventHandler?)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref _propertyChanging, removed, expected);
                }
                while (!ReferenceEquals(current, expected));
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler? current = _propertyChanged;
                PropertyChangedEventHandler? expected;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler? combined = (PropertyChangedEventHandler?)Delegate.Combine(expected, value);
                    current = Interlocked.CompareExchange(ref _propertyChanged, combined, expected);
                }
                while (!ReferenceEquals(current, expected));
            }
            remove
            {
                PropertyChangedEventHandler? current = _propertyChanged;
                PropertyChangedEventHandler? expected;
                do
                {
                    expected = current;
                    PropertyChangedEventHandler? removed = (PropertyChangedEventHandler?)Delegate.Remove(expected, value);
                    current = Interlocked.CompareExchange(ref _propertyChanged, removed, expected);
                }
                while (!ReferenceEquals(current, expected));
            }
        }
        /// <summary>
        /// Called by every setter before the entity is written, so listeners can still read the old
        /// value.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (_propertyChanging != null)
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <summary>
        /// Allocates fresh event args per call carrying the exact property name; the literal names
        /// passed by the setters must match the property names for bindings to react.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (_propertyChanged != null)
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Marks this as the key for data-annotation-aware consumers. As in every setter below, an
        /// equal value is a no-op with no events, and otherwise the order is changing, write,
        /// changed.
        /// </summary>
        [DataMember]
        [Key]
        public int Output_lane_greenperiod_id
        {
            get => Entity.Output_lane_greenperiod_id;
            set
            {
                if (Entity.Output_lane_greenperiod_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_lane_greenperiod_id = value;
                    SendPropertyChanged("Output_lane_greenperiod_id");
                }
            }
        }
        [DataMember]
        public int Output_lane_id
        {
            get => Entity.Output_lane_id;
            set
            {
                if (Entity.Output_lane_id != value)
                {
                    SendPropertyChanging();
                    Entity.Output_lane_id = value;
                    SendPropertyChanged("Output_lane_id");
                }
            }
        }
        [DataMember]
        public int Greenperiod
        {
            get => Entity.Greenperiod;
            set
            {
                if (Entity.Greenperiod != value)
                {
                    SendPropertyChanging();
                    Entity.Greenperiod = value;
                    SendPropertyChanged("Greenperiod");
                }
            }
        }
        [DataMember]
        public float Capacity
        {
            get => Entity.Capacity;
            set
            {
                // Floats are compared with ==, so a stored NaN never equals an incoming NaN.
                // Setting NaN over NaN therefore raises both events and rewrites the value each
                // time, while 0f over -0f compares equal and does nothing.
                if (!(Entity.Capacity == value))
                {
                    SendPropertyChanging();
                    Entity.Capacity = value;
                    SendPropertyChanged("Capacity");
                }
            }
        }
        [DataMember]
        public int Green_start_time
        {
            get => Entity.Green_start_time;
            set
            {
                if (!(Entity.Green_start_time == value))
                {
                    SendPropertyChanging();
                    Entity.Green_start_time = value;
                    SendPropertyChanged("Green_start_time");
                }
            }
        }
        [DataMember]
        public int Green_end_time
        {
            get => Entity.Green_end_time;
            set
            {
                if (!(Entity.Green_end_time == value))
                {
                    SendPropertyChanging();
                    Entity.Green_end_time = value;
                    SendPropertyChanged("Green_end_time");
                }
            }
        }
        [DataMember]
        public float Satflow_full
        {
            get => Entity.Satflow_full;
            set
            {
                if (!(Entity.Satflow_full == value))
                {
                    SendPropertyChanging();
                    Entity.Satflow_full = value;
                    SendPropertyChanged("Satflow_full");
                }
            }
        }
        [DataMember]
        public float Satflow_reduced
        {
            get => Entity.Satflow_reduced;
            set
            {
                if (!(Entity.Satflow_reduced == value))
                {
                    SendPropertyChanging();
                    Entity.Satflow_reduced = value;
                    SendPropertyChanged("Satflow_reduced");
                }
            }
        }
        [DataMember]
        public float Satflow_laneblock_adj
        {
            get => Entity.Satflow_laneblock_adj;
            set
            {
                if (!(Entity.Satflow_laneblock_adj == value))
                {
                    SendPropertyChanging();
                    Entity.Satflow_laneblock_adj = value;
                    SendPropertyChanged("Satflow_laneblock_adj");
                }
            }
        }
        [DataMember]
        public float Satflow_queuecleartime_adj
        {
            get => Entity.Satflow_queuecleartime_adj;
            set
            {
                if (!(Entity.Satflow_queuecleartime_adj == value))
                {
                    SendPropertyChanging();
                    Entity.Satflow_queuecleartime_adj = value;
                    SendPropertyChanged("Satflow_queuecleartime_adj");
                }
            }
        }
        /// <summary>
        /// The boolean flag follows the same compare-then-notify pattern; only a true/false flip
        /// raises events.
        /// </summary>
        [DataMember]
        public bool Shortlane_effect
        {
            get => Entity.Shortlane_effect;
            set
            {
                if (Entity.Shortlane_effect != value)
                {
                    SendPropertyChanging();
                    Entity.Shortlane_effect = value;
                    SendPropertyChanged("Shortlane_effect");
                }
            }
        }
        [DataMember]
        public int Eff_green_start
        {
            get => Entity.Eff_green_start;
            set
            {
                if (!(Entity.Eff_green_start == value))
                {
                    SendPropertyChanging();
                    Entity.Eff_green_start = value;
                    SendPropertyChanged("Eff_green_start");
                }
            }
        }
        [DataMember]
        public int End_sat_green
        {
            get => Entity.End_sat_green;
            set
            {
                if (!(Entity.End_sat_green == value))
                {
                    SendPropertyChanging();
                    Entity.End_sat_green = value;
                    SendPropertyChanged("End_sat_green");
                }
            }
        }
        [DataMember]
        public int Eff_green_end
        {
            get => Entity.Eff_green_end;
            set
            {
                if (!(Entity.Eff_green_end == value))
                {
                    SendPropertyChanging();
                    Entity.Eff_green_end = value;
                    SendPropertyChanged("Eff_green_end");
                }
            }
        }
        [DataMember]
        public float Green_satn_time
        {
            get => Entity.Green_satn_time;
            set
            {
                if (!(Entity.Green_satn_time == value))
                {
                    SendPropertyChanging();
                    Entity.Green_satn_time = value;
                    SendPropertyChanged("Green_satn_time");
                }
            }
        }
        [DataMember]
        public float Queclearance_time
        {
            get => Entity.Queclearance_time;
            set
            {
                if (!(Entity.Queclearance_time == value))
                {
                    SendPropertyChanging();
                    Entity.Queclearance_time = value;
                    SendPropertyChanged("Queclearance_time");
                }
            }
        }
        [DataMember]
        public float Residual_queue
        {
            get => Entity.Residual_queue;
            set
            {
                if (!(Entity.Residual_queue == value))
                {
                    SendPropertyChanging();
                    Entity.Residual_queue = value;
                    SendPropertyChanged("Residual_queue");
                }
            }
        }
        [DataMember]
        public float Flow_ratio
        {
            get => Entity.Flow_ratio;
            set
            {
                if (!(Entity.Flow_ratio == value))
                {
                    SendPropertyChanging();
                    Entity.Flow_ratio = value;
                    SendPropertyChanged("Flow_ratio");
                }
            }
        }
        [DataMember]
        public float Green_ratio
        {
            get => Entity.Green_ratio;
            set
            {
                if (!(Entity.Green_ratio == value))
                {
                    SendPropertyChanging();
                    Entity.Green_ratio = value;
                    SendPropertyChanged("Green_ratio");
                }
            }
        }
        [DataMember]
        public int Subcycle
        {
            get => Entity.Subcycle;
            set
            {
                if (Entity.Subcycle != value)
                {
                    SendPropertyChanging();
                    Entity.Subcycle = value;
                    SendPropertyChanged("Subcycle");
                }
            }
        }
        [DataMember]
        public float Queue_discharge_rate
        {
            get => Entity.Queue_discharge_rate;
            set
            {
                if (!(Entity.Queue_discharge_rate == value))
                {
                    SendPropertyChanging();
                    Entity.Queue_discharge_rate = value;
                    SendPropertyChanged("Queue_discharge_rate");
                }
            }
        }
        [DataMember]
        public int Depflow_gt_adjsatn
        {
            get => Entity.Depflow_gt_adjsatn;
            set
            {
                if (Entity.Depflow_gt_adjsatn != value)
                {
                    SendPropertyChanging();
                    Entity.Depflow_gt_adjsatn = value;
                    SendPropertyChanged("Depflow_gt_adjsatn");
                }
            }
        }

        /// <summary>
        /// The lane wrapper this period belongs to. It has no DataMember, so it is not serialized.
        /// The constructors do not fill it either, so it stays null even when the wrapped entity
        /// already points to a lane.
        /// </summary>
        private Output_lane _Output_lane = null;
        public Output_lane Output_lane
        {
            get => _Output_lane;
            set
            {
                // Leaving the lane unchanged is a no-op and raises no events.
                if (_Output_lane != value)
                {
                    SendPropertyChanging();
                    Output_lane? previousValue = _Output_lane;
                    // The first flag records whether there is an old lane to detach from, the
                    // second whether there is a new lane to attach to. Because the guard above
                    // ruled out equal values, at least one of them is set.
                    bool anyChange = previousValue != null;
                    bool otherChange = value != null;

                    if (anyChange || otherChange)
                    {
                        if (anyChange)
                        {
                            // Detaches from the old lane on both layers. The entity link is
                            // cleared and removed from the old parent entity's collection, then
                            // the wrapper link is cleared and removed from the old lane wrapper's
                            // collection.
                            Entity.Output_lane = null;
                            previousValue!.Entity.Output_lane_greenperiods.Remove(Entity);
                            // The field is cleared before the collection removal, so any code that
                            // runs during that Remove already sees this period as unlinked.
                            _Output_lane = null;
                            previousValue.Output_lane_greenperiods.Remove(this);
                        }

                        _Output_lane = value;

                        if (otherChange)
                        {
                            // Drops any other wrapper around the same entity from the new lane's
                            // collection before adding this one. As a result, re-wrapping an
                            // entity and assigning the lane leaves one wrapper per entity there,
                            // not two.
                            value!.Output_lane_greenperiods.RemoveWhere(o => o.Entity == Entity);
                            value!.Output_lane_greenperiods.Add(this);
                            // The entity side is updated only when it is not already linked. For
                            // example, a wrapper built around an entity whose parent is already
                            // lane entity L, then assigned the wrapper of L, leaves L's entity
                            // collection alone instead of adding the entity again.
                            if (Entity.Output_lane != value.Entity)
                            {
                                Entity.Output_lane = value.Entity;
                                value.Entity.Output_lane_greenperiods.Add(Entity);
                            }
                        }

                        // Raised once, after both layers point to the new lane (or to none when
                        // the value is null).
                        SendPropertyChanged("Output_lane");
                    }
                }
            }
        }

        /// <summary>
        /// Null yields a new entity with whatever defaults its type gives; otherwise the supplied
        /// instance is kept.
        /// </summary>
        private void Initialize(Ent.Output_lane_greenperiod? entity = null)
        {
            _entity = entity ?? new Ent.Output_lane_greenperiod();
        }

        /// <summary>
        /// The data-contract serializer creates instances without running constructors or field
        /// initializers. This hook creates the entity before the DataMember setters run, because
        /// those setters read Entity and would throw on a null one.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [OnDeserializing]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
