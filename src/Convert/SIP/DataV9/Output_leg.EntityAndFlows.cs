/*
 * Wraps a ProjectDB Output_leg entity and exposes its columns as change-notifying properties for
 * binding and data-contract serialization. Each property getter reads straight from the wrapped
 * entity, and each setter writes through to it only when the value differs, raising
 * PropertyChanging before the write and PropertyChanged after it. Both constructors hand the
 * entity, or null, to Initialize, and every property access dereferences Entity, so an entity must
 * be in place by then. The event accessors use compare-and-swap loops so handlers can be added or
 * removed from several threads without a lock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Newtonsoft.Json;
using AlroVex.GUIResources;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_leg : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared instance is reused for every PropertyChanging notification, so listeners of
        /// that event are never told which property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AlroVex.SI.Entities.ProjectDB.Output_leg _entity;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangingEventHandler _propertyChanging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PropertyChangedEventHandler _propertyChanged;

        // Collection references

        private HashSet<Output_circulating_lane> _Output_circulating_lanes;
        private HashSet<Output_lane> _Output_lanes;
        private HashSet<Output_lane_exit> _Output_lane_exits;

        // Single references

        private Outputset _Outputset;
        private HashSet<Output_leg_mc> _Output_leg_mcs;
        /// <summary>
        /// Passes null, so any entity setup for a new object is left to Initialize.
        /// </summary>
        public Output_leg() 
        {
            
            Initialize(null);
        }
        public Output_leg(AlroVex.SI.Entities.ProjectDB.Output_leg entity)
        {
            
            Initialize(entity);
        }
        /// <summary>
        /// Replacing the entity through this setter raises no change events, so bound views keep
        /// showing the old values until something else notifies them.
        /// </summary>
        internal AlroVex.SI.Entities.ProjectDB.Output_leg Entity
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
                // Reads the current list, builds a new combined list, and installs it only if the
                // field still holds the list that was read; if another thread changed it
                // meanwhile, CompareExchange returns that newer list and the loop retries with it.
                // For example, if two threads add at once, one swap fails, reruns on the updated
                // list, and both handlers end up subscribed.
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove
            {
                // Same retry loop as add; removing a handler that is not subscribed leaves the
                // list as it was, so the swap succeeds on the first pass and nothing changes.
                System.ComponentModel.PropertyChangingEventHandler current = this._propertyChanging;
                System.ComponentModel.PropertyChangingEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangingEventHandler combined = (System.ComponentModel.PropertyChangingEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanging, combined, previous);
                } while ((object)current != (object)previous);
            }
        }
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Same lock-free combine-and-retry pattern as PropertyChanging.add, applied to the
                // PropertyChanged list.
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Combine(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                } while ((object)current != (object)previous);
            }
            remove
            {
                // Mirrors PropertyChanging.remove for the PropertyChanged list.
                System.ComponentModel.PropertyChangedEventHandler current = this._propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler previous;
                do
                {
                    previous = current;
                    System.ComponentModel.PropertyChangedEventHandler combined = (System.ComponentModel.PropertyChangedEventHandler)System.Delegate.Remove(previous, value);
                    current = System.Threading.Interlocked.CompareExchange(ref this._propertyChanged, combined, previous);
                } while ((object)current != (object)previous);
            }
        }
        
        protected virtual void SendPropertyChanging()
        {
            // The field is null when nothing is subscribed, so the check skips the call entirely
            // in that case.
            if ((this._propertyChanging != null))
            {
                _propertyChanging(this, emptyChangingEventArgs);
            }
        }
        /// <summary>
        /// A new args object is built per call from the literal name each setter passes, so those
        /// strings must match the property names exactly for bindings to refresh.
        /// </summary>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this._propertyChanged != null))
            {
                _propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Key marks this as the primary key for data annotations, and DataMember includes it in
        /// data-contract serialization like the other columns.
        /// </summary>
        [global::System.ComponentModel.DataAnnotations.Key]
        [DataMember]
        public int Output_leg_id
        {
            get
            {
                return Entity.Output_leg_id;
            }
            set
            {
                // Assigning the value already stored is a no-op and raises neither event, which
                // keeps bindings from looping on echoed values.
                if ((Entity.Output_leg_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Output_leg_id = value;
                    this.SendPropertyChanged("Output_leg_id");
                }
            }
        }
        [DataMember]
        public int Outputset_id
        {
            get
            {
                return Entity.Outputset_id;
            }
            set
            {
                // Changing this id does not update the _Outputset reference in this code, so the
                // two can disagree until something reloads the relation.
                if ((Entity.Outputset_id != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Outputset_id = value;
                    this.SendPropertyChanged("Outputset_id");
                }
            }
        }
        [DataMember]
        public int Orientation
        {
            get
            {
                return Entity.Orientation;
            }
            set
            {
                if ((Entity.Orientation != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Orientation = value;
                    this.SendPropertyChanged("Orientation");
                }
            }
        }
        [DataMember]
        public float Flow_total
        {
            get
            {
                return Entity.Flow_total;
            }
            set
            {
                // Float fields use exact comparison, so any tiny difference counts as a change;
                // NaN never equals itself, so assigning NaN over NaN still raises both events.
                if ((Entity.Flow_total != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total = value;
                    this.SendPropertyChanged("Flow_total");
                }
            }
        }
        [DataMember]
        public float Flow_LV
        {
            get
            {
                return Entity.Flow_LV;
            }
            set
            {
                // Each flow column is stored independently: setting Flow_LV or Flow_HV does not
                // recompute Flow_total here.
                if ((Entity.Flow_LV != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_LV = value;
                    this.SendPropertyChanged("Flow_LV");
                }
            }
        }
        [DataMember]
        public float Flow_HV
        {
            get
            {
                return Entity.Flow_HV;
            }
            set
            {
                if ((Entity.Flow_HV != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV = value;
                    this.SendPropertyChanged("Flow_HV");
                }
            }
        }
        [DataMember]
        public float Flow_HV_pct
        {
            get
            {
                return Entity.Flow_HV_pct;
            }
            set
            {
                // The percentage is its own stored column and is not derived from Flow_HV and
                // Flow_total by this setter, so callers must keep it consistent themselves.
                if ((Entity.Flow_HV_pct != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV_pct = value;
                    this.SendPropertyChanged("Flow_HV_pct");
                }
            }
        }
        [DataMember]
        public float Flow_total_capconstr
        {
            get
            {
                return Entity.Flow_total_capconstr;
            }
            set
            {
                // The capconstr columns follow the same write-through pattern as the unconstrained
                // flows and are likewise not linked to them or to each other.
                if ((Entity.Flow_total_capconstr != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_total_capconstr = value;
                    this.SendPropertyChanged("Flow_total_capconstr");
                }
            }
        }
        [DataMember]
        public float Flow_LV_capconstr
        {
            get
            {
                return Entity.Flow_LV_capconstr;
            }
            set
            {
                if ((Entity.Flow_LV_capconstr != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_LV_capconstr = value;
                    this.SendPropertyChanged("Flow_LV_capconstr");
                }
            }
        }
        [DataMember]
        public float Flow_HV_capconstr
        {
            get
            {
                return Entity.Flow_HV_capconstr;
            }
            set
            {
                // Last of the flow columns; like all the others, the check, the PropertyChanging
                // event, the write and the PropertyChanged event happen in that order, so handlers
                // of PropertyChanging still see the old value.
                if ((Entity.Flow_HV_capconstr != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Flow_HV_capconstr = value;
                    this.SendPropertyChanged("Flow_HV_capconstr");
                }
            }
        }
    }
}
