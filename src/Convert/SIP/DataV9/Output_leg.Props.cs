/*
 * Exposes queue, stop, capacity and performance figures for an output leg as properties that read
 * and write straight through to the Entity object, so these properties hold no value of their own.
 * Each setter compares the incoming value with the one Entity holds, and only on a difference
 * raises the changing notice, writes the value to Entity, then raises the changed notice with the
 * property's name. That order lets listeners see the old value during the changing notice and the
 * new one afterwards. Assigning an equal value raises no notices at all.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    #region Output_leg --------------------------------------------------------

    public partial class Output_leg : INotifyPropertyChanging, INotifyPropertyChanged
    {
        // ------------------
        // Exposed properties
        // ------------------


        /// <summary>
        /// Queue, greenstart percentile
        /// </summary>
        [DataMember]
        public float Queue_greenstart_percentile
        {
            // The getter returns whatever Entity currently holds, so a change made to Entity
            // directly shows up here but raises no notices from this class.
            get { return Entity.Queue_greenstart_percentile; }
            set
            {
                // This guard keeps repeated assignments of the same number silent, for example
                // setting 0.95 twice fires events only the first time. A float NaN is never equal
                // to itself, so assigning NaN passes this check and raises both notices every
                // time.
                if (Entity.Queue_greenstart_percentile != value)
                {
                    // The changing notice goes out before the write so that handlers still read
                    // the previous value through the getter.
                    SendPropertyChanging();
                    // The cast is a no-op, since value is already a float.
                    Entity.Queue_greenstart_percentile = (float)value;
                    // The name string must match the property name exactly, because it is what
                    // listeners use to tell which property changed; renaming the property without
                    // this string would leave listeners watching a stale name.
                    SendPropertyChanged("Queue_greenstart_percentile");
                }
            }
        }

        /// <summary>
        /// Queue, max back mean
        /// </summary>
        [DataMember]
        public float Queue_maxback_mean
        {
            get { return Entity.Queue_maxback_mean; }
            set
            {
                // Same compare, notify, write, notify sequence as above; keeping the steps in this
                // order matters for every property in this class.
                if (Entity.Queue_maxback_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_maxback_mean = (float)value;
                    SendPropertyChanged("Queue_maxback_mean");
                }
            }
        }

        /// <summary>
        /// Queue, max back percentile
        /// </summary>
        [DataMember]
        public float Queue_maxback_percentile
        {
            get { return Entity.Queue_maxback_percentile; }
            set
            {
                // An exact float comparison decides change here, so values differing only in the
                // last bit still count as a change and raise both notices.
                if (Entity.Queue_maxback_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_maxback_percentile = (float)value;
                    SendPropertyChanged("Queue_maxback_percentile");
                }
            }
        }

        /// <summary>
        /// Queue, dist cycle average, mean
        /// </summary>
        [DataMember]
        public float Queue_dist_cycav_mean
        {
            get { return Entity.Queue_dist_cycav_mean; }
            set
            {
                // Only a real difference from the stored value triggers the changing and changed
                // notices below.
                if (Entity.Queue_dist_cycav_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_cycav_mean = (float)value;
                    SendPropertyChanged("Queue_dist_cycav_mean");
                }
            }
        }

        /// <summary>
        /// Queue, dist cycle average, percentile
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
                    // The value goes to Entity before the changed notice, so handlers reading the
                    // property inside that notice get the new value.
                    Entity.Queue_dist_cycav_percentile = (float)value;
                    SendPropertyChanged("Queue_dist_cycav_percentile");
                }
            }
        }

        /// <summary>
        /// Queue, dist, greenstart, mean
        /// </summary>
        [DataMember]
        public float Queue_dist_greenstart_mean
        {
            get { return Entity.Queue_dist_greenstart_mean; }
            set
            {
                // Same guard as the other setters: an unchanged value leaves Entity untouched and
                // raises nothing.
                if (Entity.Queue_dist_greenstart_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_greenstart_mean = (float)value;
                    SendPropertyChanged("Queue_dist_greenstart_mean");
                }
            }
        }

        /// <summary>
        /// Queue, dist, greenstart, percentile
        /// </summary>
        [DataMember]
        public float Queue_dist_greenstart_percentile
        {
            get { return Entity.Queue_dist_greenstart_percentile; }
            set
            {
                if (Entity.Queue_dist_greenstart_percentile != value)
                {
                    SendPropertyChanging();
                    // The write goes only to Entity; nothing else in this class records the value.
                    Entity.Queue_dist_greenstart_percentile = (float)value;
                    SendPropertyChanged("Queue_dist_greenstart_percentile");
                }
            }
        }

        /// <summary>
        /// Queue, dist, max back, mean
        /// </summary>
        [DataMember]
        public float Queue_dist_maxback_mean
        {
            get { return Entity.Queue_dist_maxback_mean; }
            set
            {
                // An equal incoming value skips the whole block, including both notices.
                if (Entity.Queue_dist_maxback_mean != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_mean = (float)value;
                    SendPropertyChanged("Queue_dist_maxback_mean");
                }
            }
        }

        /// <summary>
        /// Queue, dist, max back, percentile
        /// </summary>
        [DataMember]
        public float Queue_dist_maxback_percentile
        {
            get { return Entity.Queue_dist_maxback_percentile; }
            set
            {
                if (Entity.Queue_dist_maxback_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_dist_maxback_percentile = (float)value;
                    SendPropertyChanged("Queue_dist_maxback_percentile");
                }
            }
        }

        /// <summary>
        /// Queue, storage ratio, mean
        /// </summary>
        [DataMember]
        public float Queue_storage_ratio_avg
        {
            get { return Entity.Queue_storage_ratio_avg; }
            set
            {
                // The property name says avg while the notice below uses the same avg spelling, so
                // listeners must watch this exact name.
                if (Entity.Queue_storage_ratio_avg != value)
                {
                    SendPropertyChanging();
                        // The value is written to the Entity field of the same name, keeping
                        // getter and setter on one backing field.
                        Entity.Queue_storage_ratio_avg = (float)value;
                    SendPropertyChanged("Queue_storage_ratio_avg");
                }
            }
        }

        /// <summary>
        /// Queue, storage ratio, percentile
        /// </summary>
        [DataMember]
        public float Queue_storage_ratio_percentile
        {
            get { return Entity.Queue_storage_ratio_percentile; }
            set
            {
                // The changing notice carries no property name; only the changed notice after the
                // write names the property.
                if (Entity.Queue_storage_ratio_percentile != value)
                {
                    SendPropertyChanging();
                    Entity.Queue_storage_ratio_percentile = (float)value;
                    SendPropertyChanged("Queue_storage_ratio_percentile");
                }
            }
        }

        /// <summary>
        /// Queue, stop rate, mean
        /// </summary>
        [DataMember]
        public float Stop_rate
        {
            get { return Entity.Stop_rate; }
            set
            {
                // The property is named Stop_rate even though its summary groups it with the queue
                // figures, and the notice uses the bare name Stop_rate.
                if (Entity.Stop_rate != value)
                {
                    SendPropertyChanging();
                        Entity.Stop_rate = (float)value;
                    SendPropertyChanged("Stop_rate");
                }
            }
        }

        /// <summary>
        /// Queue, proportion queued, 
        /// </summary>
        [DataMember]
        public float Proportion_queued
        {
            get { return Entity.Proportion_queued; }
            set
            {
                if (Entity.Proportion_queued != value)
                {
                    SendPropertyChanging();
                    // The value is stored unchanged, with no range check.
                    Entity.Proportion_queued = (float)value;
                    SendPropertyChanged("Proportion_queued");
                }
            }
        }

        /// <summary>
        /// Capacity, adjusted, for worst lane
        /// </summary>
        [DataMember]
        public float Capacity_adj_worstlane
        {
            get { return Entity.Capacity_adj_worstlane; }
            set
            {
                // The worst lane capacity passes through as given, with no adjustment in this
                // setter.
                if (Entity.Capacity_adj_worstlane != value)
                {
                    SendPropertyChanging();
                    Entity.Capacity_adj_worstlane = (float)value;
                    SendPropertyChanged("Capacity_adj_worstlane");
                }
            }
        }

        /// <summary>
        /// Capacity, adjusted, flag for worst lane
        /// </summary>
        [DataMember]
        public int Capacity_adj_flag_worstlane
        {
            get { return Entity.Capacity_adj_flag_worstlane; }
            set
            {
                // This property is an int, so the comparison is exact integer equality and NaN
                // cannot occur.
                if (Entity.Capacity_adj_flag_worstlane != value)
                {
                    SendPropertyChanging();
                    // No cast is needed here because both sides are int.
                    Entity.Capacity_adj_flag_worstlane = value;
                    SendPropertyChanged("Capacity_adj_flag_worstlane");
                }
            }
        }

        /// <summary>
        /// Performance, index
        /// </summary>
        [DataMember]
        public float Performance_index
        {
            get { return Entity.Performance_index; }
            set
            {
                // The same guard as the float setters above: assigning the value already held
                // raises no notices.
                if (Entity.Performance_index != value)
                {
                    SendPropertyChanging();
                        // The value is written to Entity before the changed notice, so handlers of
                        // that notice read the new value.
                        Entity.Performance_index = (float)value;
                    SendPropertyChanged("Performance_index");
                }
            }
        }
    }

    #endregion
}
