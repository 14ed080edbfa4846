/*
 * Wraps a ProjectDB Output_lane_mc entity in an object that raises change notifications, and each
 * data property reads and writes the wrapped entity directly. A setter first raises
 * PropertyChanging, then stores the value, then raises PropertyChanged, and it does this only when
 * the value actually differs. Both constructors and the deserialization callback create or attach
 * the entity through Initialize, so properties always have an object to forward to. The
 * Output_lane property keeps two layers in step: the wrapper's parent and collection, and the
 * entity's parent and collection. Event subscriptions use compare-and-swap loops, so concurrent
 * add and remove calls do not lose handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using System.Diagnostics;
using System.Threading;
using AlroVex.SI.Entities;
using AlroVex.SI.Entities.ProjectDB;
namespace AlroVex.SI.Convert.SIP.DataV9
{
    /// <summary>
    /// With IsReference set, the data contract serializer preserves object identity, so one
    /// instance reached through several references is written once and restored as a single object.
    /// </summary>
    [DataContract(IsReference=true)]
    public class Output_lane_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is allocated once and passed to every PropertyChanging call, so
        /// listeners never learn from it which property is about to change. Only PropertyChanged
        /// carries the name.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        AlroVex.SI.Entities.ProjectDB.Output_lane_mc _data;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler PropertyChangingHandlers;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler PropertyChangedHandlers;
        /// <summary>
        /// Wrapper-side parent link. It has no DataMember attribute, so it is not serialized and
        /// starts as null after deserialization.
        /// </summary>
        private Output_lane _Output_lane;
        public Output_lane_mc()
        {
            Initialize();
        }
        public Output_lane_mc(AlroVex.SI.Entities.ProjectDB.Output_lane_mc entity)
        {
            Initialize(entity);
        }
        /// <summary>
        /// Swaps the backing entity without raising any events and without touching the Output_lane
        /// link.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_lane_mc Entity
        {
            get => _data;
            set => _data = value;
        }
        public event PropertyChangingEventHandler PropertyChanging
        {
            add
            {
                // Delegates are immutable, so current + value builds a new list. The exchange
                // succeeds only if the field still holds the list that was read. Example: the
                // field holds A and B is added; the exchange returns A, which matches, and the
                // loop ends. If another thread stored A+C in the meantime, the exchange returns
                // A+C, the loop retries, and the result is A+C+B.
                PropertyChangingEventHandler current, init = null;
                do
                {
                    current = PropertyChangingHandlers;
                    init = Interlocked.CompareExchange(ref PropertyChangingHandlers, current + value, current);
                } while (!ReferenceEquals(current, init));
            }
            remove
            {
                // Same retry loop as add. Removing a handler that is not in the list leaves it
                // unchanged, and removing the last handler sets the field to null.
                PropertyChangingEventHandler current, init = null;
                do
                {
                    current = PropertyChangingHandlers;
                    init = Interlocked.CompareExchange(ref PropertyChangingHandlers, current - value, current);
                } while (!ReferenceEquals(current, init));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Identical lock-free pattern to PropertyChanging, applied to the PropertyChanged
                // delegate list.
                PropertyChangedEventHandler current, init = null;
                do
                {
                    current = PropertyChangedHandlers;
                    init = Interlocked.CompareExchange(ref PropertyChangedHandlers, current + value, current);
                } while (!ReferenceEquals(current, init));
            }
            remove
            {
                PropertyChangedEventHandler current, init = null;
                do
                {
                    current = PropertyChangedHandlers;
                    init = Interlocked.CompareExchange(ref PropertyChangedHandlers, current - value, current);
                } while (!ReferenceEquals(current, init));
            }
        }

        protected virtual void SendPropertyChanging()
        {
            // The event is raised only when at least one subscriber exists. Every subscriber
            // receives the same shared empty-name arguments.
            if ((PropertyChangingHandlers != null))
            {
                PropertyChangingHandlers(this, emptyChangingEventArgs);
            }
        }
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((PropertyChangedHandlers != null))
            {
                // Unlike the changing event, a new arguments object is built per call so that it
                // carries the property name.
                PropertyChangedHandlers(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Marked as the key member for data annotations. Like the other data properties, assigning
        /// the current value raises no events.
        /// </summary>
        [DataMember]
        [Key]
        public int Output_lane_mc_id
        {
            get => Entity.Output_lane_mc_id;
            set
            {
                // The comparison keeps reassignment of an equal value silent, so listeners see
                // only real changes.
                if ((Entity.Output_lane_mc_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_lane_mc_id = value;
                    SendPropertyChanged("Output_lane_mc_id");
                }
            }
        }

        [DataMember]
        public int Output_lane_id
        {
            get => Entity.Output_lane_id;
            set
            {
                if ((Entity.Output_lane_id != value))
                {
                    SendPropertyChanging();
                    Entity.Output_lane_id = value;
                    SendPropertyChanged("Output_lane_id");
                }
            }
        }

        [DataMember]
        public int MC_class
        {
            get => Entity.MC_class;
            set
            {
                if ((Entity.MC_class != value))
                {
                    SendPropertyChanging();
                    Entity.MC_class = value;
                    SendPropertyChanged("MC_class");
                }
            }
        }

        [DataMember]
        public bool Calc_exists
        {
            get => Entity.Calc_exists;
            set
            {
                if ((Entity.Calc_exists != value))
                {
                    SendPropertyChanging();
                    Entity.Calc_exists = value;
                    SendPropertyChanged("Calc_exists");
                }
            }
        }

        [DataMember]
        public float Flow_total
        {
            get => Entity.Flow_total;
            set
            {
                // For float properties, NaN compares unequal to itself, so assigning NaN when the
                // value is already NaN raises both events every time.
                if ((Entity.Flow_total != value))
                {
                    SendPropertyChanging();
                    Entity.Flow_total = value;
                    SendPropertyChanged("Flow_total");
                }
            }
        }

        [DataMember]
        public float Flow_total_capconstr
        {
            get => Entity.Flow_total_capconstr;
            set
            {
                if ((Entity.Flow_total_capconstr != value))
                {
                    SendPropertyChanging();
                    Entity.Flow_total_capconstr = value;
                    SendPropertyChanged("Flow_total_capconstr");
                }
            }
        }

        [DataMember]
        public int Arrival_flow_flag
        {
            get => Entity.Arrival_flow_flag;
            set
            {
                if ((Entity.Arrival_flow_flag != value))
                {
                    SendPropertyChanging();
                    Entity.Arrival_flow_flag = value;
                    SendPropertyChanged("Arrival_flow_flag");
                }
            }
        }

        [DataMember]
        public float Upstr_flow_after_exit_sl
        {
            get => Entity.Upstr_flow_after_exit_sl;
            set
            {
                if ((Entity.Upstr_flow_after_exit_sl != value))
                {
                    SendPropertyChanging();
                    Entity.Upstr_flow_after_exit_sl = value;
                    SendPropertyChanged("Upstr_flow_after_exit_sl");
                }
            }
        }

        [DataMember]
        public float Lane_change_from_left
        {
            get => Entity.Lane_change_from_left;
            set
            {
                if ((Entity.Lane_change_from_left != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_change_from_left = value;
                    SendPropertyChanged("Lane_change_from_left");
                }
            }
        }

        [DataMember]
        public float Lane_change_to_left
        {
            get => Entity.Lane_change_to_left;
            set
            {
                if ((Entity.Lane_change_to_left != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_change_to_left = value;
                    SendPropertyChanged("Lane_change_to_left");
                }
            }
        }

        [DataMember]
        public float Lane_change_from_right
        {
            get => Entity.Lane_change_from_right;
            set
            {
                if ((Entity.Lane_change_from_right != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_change_from_right = value;
                    SendPropertyChanged("Lane_change_from_right");
                }
            }
        }

        [DataMember]
        public float Lane_change_to_right
        {
            get => Entity.Lane_change_to_right;
            set
            {
                if ((Entity.Lane_change_to_right != value))
                {
                    SendPropertyChanging();
                    Entity.Lane_change_to_right = value;
                    SendPropertyChanged("Lane_change_to_right");
                }
            }
        }

        [DataMember]
        public bool Exist_in_nw_upstream_only
        {
            get => Entity.Exist_in_nw_upstream_only;
            set
            {
                if ((Entity.Exist_in_nw_upstream_only != value))
                {
                    SendPropertyChanging();
                    Entity.Exist_in_nw_upstream_only = value;
                    SendPropertyChanged("Exist_in_nw_upstream_only");
                }
            }
        }

        [DataMember]
        public float Net_inflow
        {
            get => Entity.Net_inflow;
            set
            {
                if ((Entity.Net_inflow != value))
                {
                    SendPropertyChanging();
                    Entity.Net_inflow = value;
                    SendPropertyChanged("Net_inflow");
                }
            }
        }

        [DataMember]
        public float Net_inflow_capconstr
        {
            get => Entity.Net_inflow_capconstr;
            set
            {
                if ((Entity.Net_inflow_capconstr != value))
                {
                    SendPropertyChanging();
                    Entity.Net_inflow_capconstr = value;
                    SendPropertyChanged("Net_inflow_capconstr");
                }
            }
        }

        /// <summary>
        /// Parent navigation on the wrapper side. The setter detaches from the old parent and
        /// attaches to the new one at both the wrapper and the entity level, then raises
        /// PropertyChanged once.
        /// </summary>
        public Output_lane Output_lane
        {
            get => _Output_lane;
            set
            {
                // Assigning the wrapper that is already linked does nothing; no events are raised
                // and no collections are touched.
                if ((_Output_lane != value))
                {
                    SendPropertyChanging();
                    Output_lane previousValue = _Output_lane;
                    bool hasPreviousValue = (previousValue != null);
                    // Detaching clears the entity's parent, removes the entity from the old parent
                    // entity's collection, clears the field, and then removes this wrapper from
                    // the old parent's wrapper collection.
                    if (hasPreviousValue)
                    {
                        Entity.Output_lane = null;
                        previousValue.Entity.Output_lane_mcs.Remove(Entity);
                        // The field is cleared before the collection removal. If that removal sets
                        // Output_lane back to null, the setter sees no change and returns at once
                        // instead of detaching a second time.
                        _Output_lane = null;
                        previousValue.Output_lane_mcs.Remove(this);
                    }
                    _Output_lane = value;
                    bool entitySet = (value != null);
                    if (entitySet)
                    {
                        // Any wrapper already in the set for the same entity is removed before
                        // this one is added, so the parent never holds two wrappers of one entity.
                        value.Output_lane_mcs.RemoveWhere(o => o.Entity == Entity);
                        value.Output_lane_mcs.Add(this);
                        // The entity-side link is made only when it is not already in place, which
                        // avoids adding the entity to its parent's collection twice.
                        if ((Entity.Output_lane != value.Entity))
                        {
                            Entity.Output_lane = value.Entity;
                            value.Entity.Output_lane_mcs.Add(Entity);
                        }
                    }
                    // Raised after both layers are updated, so listeners observe a consistent
                    // link.
                    SendPropertyChanged("Output_lane");
                }
            }
        }

        /// <summary>
        /// A null argument, as the parameterless constructor and deserialization pass, yields a
        /// fresh empty entity. Otherwise the given entity is wrapped as is.
        /// </summary>
        private void Initialize(AlroVex.SI.Entities.ProjectDB.Output_lane_mc entity = null)
        {
            Entity = (entity ?? new AlroVex.SI.Entities.ProjectDB.Output_lane_mc());
        }
        /// <summary>
        /// The data contract serializer does not run constructors. Creating the entity here, before
        /// members are filled in, gives the property setters an entity to compare against and write
        /// to.
        /// </summary>
        [EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        [OnDeserializing()]
        public void OnDeserializing(StreamingContext context)
        {
            Initialize();
        }
    }
}
