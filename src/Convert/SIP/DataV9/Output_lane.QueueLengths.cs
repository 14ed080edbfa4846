/*
 * Exposes a lane's queue output values as float properties that read and write matching fields on
 * the Entity object, so this class adds change notification on top of stored data. Every setter
 * follows the same guarded pattern: compare with the stored value, and only on a difference raise
 * the class's changing notice, write the field, then raise the changed notice with the property's
 * name. The Dist-prefixed properties repeat the plain family field for field. The DataMember
 * attributes include each value in data-contract serialization of the class.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
    {

        #region Properties

        /// <summary>

        /// 
        /// *Output value: cycle length average

        /// </summary>
        [DataMember]
        public float Queue_cycav_mean
        {
            // The getter keeps no copy and reads Entity each time, so a write made straight to
            // Entity.Queue_cycav_mean shows here at once but raises no notification.
            get { return Entity.Queue_cycav_mean; }
            set
            {
                // The inequality guard suppresses notifications for no-op writes: with 12.5
                // stored, assigning 12.5 raises nothing, while assigning 13 runs all three steps.
                // Float equality also means -0 over a stored 0 is ignored, and NaN over a stored
                // NaN always counts as a change because NaN != NaN is true.
                if (Entity.Queue_cycav_mean != value)
                {
                    // The changing notice is raised before the write so its listeners still see
                    // the old value on Entity.
                    SendPropertyChanging();
                    Entity.Queue_cycav_mean = value;
                    // The changed notice comes after the write so handlers reading the property
                    // get the new value. The string literal has to match the property name
                    // exactly, since name-based listeners compare it; renaming the property
                    // without updating the literal silently breaks those listeners.
                    SendPropertyChanged("Queue_cycav_mean");
                }
            }
        } // Output_lane_Queue_cycav_mean

        /// <summary>

        /// 
        /// *Output value: cycle length average

        /// </summary>
        [DataMember]
        public float Queue_cycav_percentile
        {
            // Reads Entity.Queue_cycav_percentile directly, the same pass-through as the other
            // getters.
            get { return Entity.Queue_cycav_percentile; }
            set
            {
                // Same guard as Queue_cycav_mean: an equal value leaves Entity untouched and
                // raises no event.
                if (Entity.Queue_cycav_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_cycav_percentile = value;
                    SendPropertyChanged("Queue_cycav_percentile");
                }
            }
        } // Output_lane_Queue_cycav_percentile

        /// <summary>

        /// 
        /// *Output value: move-up time (green start)

        /// </summary>
        [DataMember]
        public float Queue_greenstart_mean
        {
            get { return Entity.Queue_greenstart_mean; }
            set
            {
                // Writes that match the stored move-up time are dropped here, before any
                // notification is sent.
                if (Entity.Queue_greenstart_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_greenstart_mean = value;
                    // Notifies under "Queue_greenstart_mean", matching the property rather than
                    // the field on Entity.
                    SendPropertyChanged("Queue_greenstart_mean");
                }
            }
        } // Output_lane_Queue_greenstart_mean

        /// <summary>

        /// 
        /// *Output value: move-up time (green start)

        /// </summary>
        [DataMember]
        public float Queue_greenstart_percentile
        {
            get { return Entity.Queue_greenstart_percentile; }
            set
            {
                // Only a value that differs from Entity.Queue_greenstart_percentile triggers
                // notify, write and notify.
                if (Entity.Queue_greenstart_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_greenstart_percentile = value;
                    SendPropertyChanged("Queue_greenstart_percentile");
                }
            }
        } // Output_lane_Queue_greenstart_percentile

        /// <summary>

        /// 
        /// *Output value: maximum backward wave

        /// </summary>
        [DataMember]
        public float Queue_maxback_1
        {
            get { return Entity.Queue_maxback_1; }
            set
            {
                // Queue_maxback_1 and Queue_maxback_2 are separate fields on Entity, each guarded
                // and notified on its own, so changing one never raises an event for the other.
                if (Entity.Queue_maxback_1 != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_maxback_1 = value;
                    SendPropertyChanged("Queue_maxback_1");
                }
            }
        } // Output_lane_Queue_maxback_1

        /// <summary>

        /// 
        /// *Output value: maximum backward wave

        /// </summary>
        [DataMember]
        public float Queue_maxback_2
        {
            get { return Entity.Queue_maxback_2; }
            set
            {
                if (Entity.Queue_maxback_2 != value)
                {
                    // Changing is raised first, then the field is stored, then changed is raised;
                    // reordering these steps would hand listeners the wrong before or after value.
                    SendPropertyChanging();
                    Entity.Queue_maxback_2 = value;
                    SendPropertyChanged("Queue_maxback_2");
                }
            }
        } // Output_lane_Queue_maxback_2

        /// <summary>

        /// 
        /// *Output value: maximum backward wave

        /// </summary>
        [DataMember]
        public float Queue_maxback_mean
        {
            get { return Entity.Queue_maxback_mean; }
            set
            {
                // Setting the mean does not recompute or notify the percentile or the numbered
                // values; each stored figure changes only through its own setter.
                if (Entity.Queue_maxback_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_maxback_mean = value;
                    SendPropertyChanged("Queue_maxback_mean");
                }
            }
        } // Output_lane_Queue_maxback_mean

        /// <summary>

        /// 
        /// *Output value: maximum backward wave

        /// </summary>
        [DataMember]
        public float Queue_maxback_percentile
        {
            get { return Entity.Queue_maxback_percentile; }
            set
            {
                if (Entity.Queue_maxback_percentile != value)
                {
                    // The same changing, write, changed sequence as the other setters, for the
                    // percentile field.
                    SendPropertyChanging();
                    Entity.Queue_maxback_percentile = value;
                    SendPropertyChanged("Queue_maxback_percentile");
                }
            }
        } // Output_lane_Queue_maxback_percentile

        /// <summary>

        /// 
        /// *Output value: overflow queue

        /// </summary>
        [DataMember]
        public float Queue_overflow
        {
            get { return Entity.Queue_overflow; }
            set
            {
                // A repeated assignment of the current overflow value raises neither notification.
                if (Entity.Queue_overflow != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_overflow = value;
                    SendPropertyChanged("Queue_overflow");
                }
            }
        } // Output_lane_Queue_overflow

        /// <summary>

        /// 
        /// *Output value: cycle length average

        /// </summary>
        [DataMember]
        public float Queue_dist_cycav_mean
        {
            // The Dist family reads its own Entity fields; a getter here never falls back to the
            // plain Queue_cycav_mean value.
            get { return Entity.Queue_dist_cycav_mean; }
            set
            {
                // Writes to the Dist values are guarded the same way, so setting a plain property
                // and its Dist counterpart to one number still stores and notifies each
                // separately.
                if (Entity.Queue_dist_cycav_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_cycav_mean = value;
                    SendPropertyChanged("Queue_dist_cycav_mean");
                }
            }
        } // Output_lane_Queue_dist_cycav_mean

        /// <summary>

        /// 
        /// *Output value: cycle length average

        /// </summary>
        [DataMember]
        public float Queue_dist_cycav_percentile
        {
            get { return Entity.Queue_dist_cycav_percentile; }
            set
            {
                if (Entity.Queue_dist_cycav_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_cycav_percentile = value;
                    // The notified name carries the Dist_ prefix, so listeners for
                    // Queue_cycav_percentile are not told about this change.
                    SendPropertyChanged("Queue_dist_cycav_percentile");
                }
            }
        } // Output_lane_Queue_dist_cycav_percentile

        /// <summary>

        /// 
        /// *Output value: move-up time (green start)

        /// </summary>
        [DataMember]
        public float Queue_dist_greenstart_mean
        {
            get { return Entity.Queue_dist_greenstart_mean; }
            set
            {
                // An equal value returns without touching Entity.Queue_dist_greenstart_mean.
                if (Entity.Queue_dist_greenstart_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_greenstart_mean = value;
                    SendPropertyChanged("Queue_dist_greenstart_mean");
                }
            }
        } // Output_lane_Queue_dist_greenstart_mean

        /// <summary>

        /// 
        /// *Output value: move-up time (green start)

        /// </summary>
        [DataMember]
        public float Queue_dist_greenstart_percentile
        {
            get { return Entity.Queue_dist_greenstart_percentile; }
            set
            {
                // Only a differing value goes on to the changing notice, the write and the changed
                // notice.
                if (Entity.Queue_dist_greenstart_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_greenstart_percentile = value;
                    SendPropertyChanged("Queue_dist_greenstart_percentile");
                }
            }
        } // Output_lane_Queue_dist_greenstart_percentile

        /// <summary>

        /// 
        /// *Output value: maximum backward wave

        /// </summary>
        [DataMember]
        public float Queue_dist_maxback_mean
        {
            get { return Entity.Queue_dist_maxback_mean; }
            set
            {
                // The Dist family has mean and percentile for the backward wave but no numbered
                // variants; each field is guarded independently.
                if (Entity.Queue_dist_maxback_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_mean = value;
                    SendPropertyChanged("Queue_dist_maxback_mean");
                }
            }
        } // Output_lane_Queue_dist_maxback_mean

        /// <summary>

        /// 
        /// *Output value: maximum backward wave

        /// </summary>
        [DataMember]
        public float Queue_dist_maxback_percentile
        {
            get { return Entity.Queue_dist_maxback_percentile; }
            set
            {
                if (Entity.Queue_dist_maxback_percentile != value)
                {
                    // Changing precedes the write so listeners can still read the old percentile.
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_percentile = value;
                    SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        } // Output_lane_Queue_dist_maxback_percentile

        /// <summary>

        /// 
        /// *Output value: overflow queue

        /// </summary>
        [DataMember]
        public float Queue_dist_overflow
        {
            get { return Entity.Queue_dist_overflow; }
            set
            {
                // The last setter keeps the same guard: a changed overflow value is notified,
                // stored and notified again, and an equal one is ignored.
                if (Entity.Queue_dist_overflow != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_overflow = value;
                    // The name passed here must stay "Queue_dist_overflow" for listeners keyed on
                    // this property to react.
                    SendPropertyChanged("Queue_dist_overflow");
                }
            }
        } // Output_lane_Queue_dist_overflow

        #endregion Properties

    } // class Output_lane

} // namespace
