/*
 * Exposes sixteen float measures as properties that read and write straight through to the object
 * held in Entity, so the wrapper keeps no value of its own. Each setter compares the incoming
 * value with the stored one and, only when they differ, calls SendPropertyChanging, writes into
 * Entity, then calls SendPropertyChanged with that property's own name. Every accessor repeats
 * this order, so listeners hear of a change before the write and after it. Assigning a value equal
 * to the stored one leaves Entity untouched and raises nothing.
 */
namespace AlroVex.SI.Convert.SIP.DataV9
{
    using System;
    using System.ComponentModel;
    using System.Data.Common;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using AlroVex.SI.Entities.ProjectDB;
    using AlroVex.SI.Resources;

    public partial class Output_movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// The property is marked DataMember, but its getter and setter only forward to Entity, so
        /// its value is whatever Entity holds when the property is read or assigned.
        /// </summary>
        [DataMember]
        public float Queue_dist_greenstart_mean
        {
            // DebuggerNonUserCode lets the debugger treat this accessor as non-user code and step
            // over it.
            [DebuggerNonUserCode]
            get
            {
                return Entity.Queue_dist_greenstart_mean;
            }
            [DebuggerNonUserCode]
            set
            {
                // The check uses float !=, so assigning NaN passes every time, because NaN never
                // equals itself, and raises both notifications again. Assigning -0 over a stored 0
                // fails the check, because the two compare equal, so the stored sign is kept and
                // nothing is raised.
                if (Entity.Queue_dist_greenstart_mean != value)
                {
                    // The changing call comes before the write, so it runs while Entity still
                    // holds the old value.
                    SendPropertyChanging();
                    Entity.Queue_dist_greenstart_mean = value;
                    // This string must match the property name exactly; if the property is renamed
                    // and the string is not, listeners are notified under the old name.
                    SendPropertyChanged("Queue_dist_greenstart_mean");
                }
            }
        }
        [DataMember]
        public float Queue_dist_greenstart_percentile
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Queue_dist_greenstart_percentile;
            }
            [DebuggerNonUserCode]
            set
            {
                // Example: if 85.0 is stored, assigning 85.0 does nothing. Assigning 90.0 calls
                // SendPropertyChanging, stores 90.0, then calls
                // SendPropertyChanged("Queue_dist_greenstart_percentile").
                if (Entity.Queue_dist_greenstart_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_greenstart_percentile = value;
                    SendPropertyChanged("Queue_dist_greenstart_percentile");
                }
            }
        }
        [DataMember]
        public float Queue_dist_maxback_mean
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Queue_dist_maxback_mean;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Queue_dist_maxback_mean != value)
                {
                    // The changing call, the write and the changed call must stay in this order;
                    // moving the write ahead of SendPropertyChanging would put the new value in
                    // Entity before the changing call is made.
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_mean = value;
                    SendPropertyChanged("Queue_dist_maxback_mean");
                }
            }
        }
        [DataMember]
        public float Queue_dist_maxback_percentile
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Queue_dist_maxback_percentile;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Queue_dist_maxback_percentile != value)
                {
                    // The value goes only into Entity, so the getter above returns it at once with
                    // no cached copy to refresh.
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_percentile = value;
                    SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        }
        [DataMember]
        public float Queue_storage_ratio_avg
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Queue_storage_ratio_avg;
            }
            [DebuggerNonUserCode]
            set
            {
                // The getter and setter read the same Entity member, so a value written directly
                // to Entity is seen here without any notification being raised.
                if (Entity.Queue_storage_ratio_avg != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_storage_ratio_avg = value;
                    SendPropertyChanged("Queue_storage_ratio_avg");
                }
            }
        }
        [DataMember]
        public float Queue_storage_ratio_percentile
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Queue_storage_ratio_percentile;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Queue_storage_ratio_percentile != value)
                {
                    // Only this property's name is passed, so a listener filtering on
                    // Queue_storage_ratio_avg is not told about this change.
                    SendPropertyChanging();
                    Entity.Queue_storage_ratio_percentile = value;
                    SendPropertyChanged("Queue_storage_ratio_percentile");
                }
            }
        }
        [DataMember]
        public float Stop_rate
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Stop_rate;
            }
            [DebuggerNonUserCode]
            set
            {
                // Example: with 0.5 stored, assigning 0.75 raises changing, stores 0.75, then
                // raises changed("Stop_rate"); assigning 0.75 again stops at this check.
                if (Entity.Stop_rate != value)
                {
                    SendPropertyChanging();
                    Entity.Stop_rate = value;
                    SendPropertyChanged("Stop_rate");
                }
            }
        }
        [DataMember]
        public float Stops_total
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Stops_total;
            }
            [DebuggerNonUserCode]
            set
            {
                // The value is a float, so above 16,777,216 not every whole number can be held
                // exactly. For example 16,777,217 becomes 16,777,216, so it compares equal to a
                // stored 16,777,216 and the setter does nothing.
                if (Entity.Stops_total != value)
                {
                    SendPropertyChanging();
                    Entity.Stops_total = value;
                    SendPropertyChanged("Stops_total");
                }
            }
        }
        [DataMember]
        public float Proportion_queued
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Proportion_queued;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Proportion_queued != value)
                {
                    // Nothing limits the range here; any float, including values outside 0 to 1,
                    // is written to Entity as given.
                    SendPropertyChanging();
                    Entity.Proportion_queued = value;
                    SendPropertyChanged("Proportion_queued");
                }
            }
        }
        [DataMember]
        public float Performance_index
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Performance_index;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Performance_index != value)
                {
                    // No check or rounding is applied, so the stored value is exactly the float
                    // that was assigned.
                    SendPropertyChanging();
                    Entity.Performance_index = value;
                    SendPropertyChanged("Performance_index");
                }
            }
        }
        [DataMember]
        public float Travel_distance_total
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Travel_distance_total;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Travel_distance_total != value)
                {
                    // The write goes straight to Entity, so any handler on the changing call that
                    // reads this property still sees the old value.
                    SendPropertyChanging();
                    Entity.Travel_distance_total = value;
                    SendPropertyChanged("Travel_distance_total");
                }
            }
        }
        [DataMember]
        public float Travel_distance_average
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Travel_distance_average;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Travel_distance_average != value)
                {
                    // The setter does not recompute this value from Travel_distance_total or
                    // anything else; each property is stored on its own.
                    SendPropertyChanging();
                    Entity.Travel_distance_average = value;
                    SendPropertyChanged("Travel_distance_average");
                }
            }
        }
        [DataMember]
        public float Travel_distance_stopline_total
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Travel_distance_stopline_total;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Travel_distance_stopline_total != value)
                {
                    // The changed call runs only after Entity holds the new value, so a handler
                    // that reads the property back gets the value just assigned.
                    SendPropertyChanging();
                    Entity.Travel_distance_stopline_total = value;
                    SendPropertyChanged("Travel_distance_stopline_total");
                }
            }
        }
        [DataMember]
        public float Travel_distance_stopline_average
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Travel_distance_stopline_average;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Travel_distance_stopline_average != value)
                {
                    SendPropertyChanging();
                    Entity.Travel_distance_stopline_average = value;
                    SendPropertyChanged("Travel_distance_stopline_average");
                }
            }
        }
        [DataMember]
        public float Travel_time_total
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Travel_time_total;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Travel_time_total != value)
                {
                    // Like every setter here, this writes at most once per assignment and raises
                    // the changing and changed calls once each, or not at all when the value is
                    // unchanged.
                    SendPropertyChanging();
                    Entity.Travel_time_total = value;
                    SendPropertyChanged("Travel_time_total");
                }
            }
        }
        [DataMember]
        public float Travel_time_average
        {
            [DebuggerNonUserCode]
            get
            {
                return Entity.Travel_time_average;
            }
            [DebuggerNonUserCode]
            set
            {
                if (Entity.Travel_time_average != value)
                {
                    // This is the last of the sixteen forwarding setters; a new measure added to
                    // this class needs the same guard, the same call order and its own name in the
                    // changed call.
                    SendPropertyChanging();
                    Entity.Travel_time_average = value;
                    SendPropertyChanged("Travel_time_average");
                }
            }
        }
    }
}
