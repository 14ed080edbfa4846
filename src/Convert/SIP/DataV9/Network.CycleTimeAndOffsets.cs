/*
 * Exposes the network's cycle-time, offset and lane-blockage settings as serializable properties.
 * Each property reads and writes straight through to the backing Entity object, and the class
 * holds no state of its own. Every setter follows one pattern: it compares the incoming value with
 * what Entity already holds. Only when they differ does it call SendPropertyChanging, write the
 * new value into Entity, then call SendPropertyChanged with the property's name. Assigning an
 * equal value does nothing and raises no notification.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// DataMember marks the property for DataContract serialization. Because the getter goes
        /// through Entity, serializing this property reads whatever value Entity currently holds.
        /// </summary>
        [DataMember]
        public float LBWeightPrevious
        {
            get { return Entity.LBWeightPrevious; }
            set
            {
                // This is exact float equality. A value that differs only in its last bit counts
                // as a change and fires both notifications, while setting 0.5f over an existing
                // 0.5f is skipped.
                if (Entity.LBWeightPrevious != value)
                {
                    // SendPropertyChanging runs while Entity still holds the old value. Moving it
                    // below the assignment would let listeners see the new value before being told
                    // it is about to change.
                    SendPropertyChanging();
                    Entity.LBWeightPrevious = value;
                    // The string must match the property name exactly, since it is the only link
                    // between this notification and the property. Renaming the property without
                    // updating this literal leaves listeners watching the old name.
                    SendPropertyChanged("LBWeightPrevious");
                }
            }
        }

        [DataMember]
        public float LBWeightFn1
        {
            get { return Entity.LBWeightFn1; }
            set
            {
                if (Entity.LBWeightFn1 != value)
                {
                    SendPropertyChanging();
                    Entity.LBWeightFn1 = value;
                    SendPropertyChanged("LBWeightFn1");
                }
            }
        }

        /// <summary>
        /// Integer settings like this one use plain inequality and no range check, so any differing
        /// int, including zero or a negative number, is written through to Entity.
        /// </summary>
        [DataMember]
        public int OffsetDefinition
        {
            get { return Entity.OffsetDefinition; }
            set
            {
                if (Entity.OffsetDefinition != value)
                {
                    SendPropertyChanging();
                    Entity.OffsetDefinition = value;
                    SendPropertyChanged("OffsetDefinition");
                }
            }
        }

        [DataMember]
        public int SignalOffsetOption
        {
            get { return Entity.SignalOffsetOption; }
            set
            {
                if (Entity.SignalOffsetOption != value)
                {
                    SendPropertyChanging();
                    Entity.SignalOffsetOption = value;
                    SendPropertyChanged("SignalOffsetOption");
                }
            }
        }

        /// <summary>
        /// The notification string keeps the underscored name Cycle_time_option exactly as the
        /// property spells it, not a reformatted form.
        /// </summary>
        [DataMember]
        public int Cycle_time_option
        {
            get { return Entity.Cycle_time_option; }
            set
            {
                if (Entity.Cycle_time_option != value)
                {
                    SendPropertyChanging();
                    Entity.Cycle_time_option = value;
                    SendPropertyChanged("Cycle_time_option");
                }
            }
        }

        [DataMember]
        public int NetworkCycleTime
        {
            get { return Entity.NetworkCycleTime; }
            set
            {
                if (Entity.NetworkCycleTime != value)
                {
                    SendPropertyChanging();
                    Entity.NetworkCycleTime = value;
                    SendPropertyChanged("NetworkCycleTime");
                }
            }
        }

        [DataMember]
        public int SitePhaseTimeOption
        {
            get { return Entity.SitePhaseTimeOption; }
            set
            {
                if (Entity.SitePhaseTimeOption != value)
                {
                    SendPropertyChanging();
                    Entity.SitePhaseTimeOption = value;
                    SendPropertyChanged("SitePhaseTimeOption");
                }
            }
        }

        [DataMember]
        public int Practical_max_cycle_time
        {
            get { return Entity.Practical_max_cycle_time; }
            set
            {
                if (Entity.Practical_max_cycle_time != value)
                {
                    SendPropertyChanging();
                    Entity.Practical_max_cycle_time = value;
                    SendPropertyChanged("Practical_max_cycle_time");
                }
            }
        }

        [DataMember]
        public int Practical_cycle_rounding
        {
            get { return Entity.Practical_cycle_rounding; }
            set
            {
                if (Entity.Practical_cycle_rounding != value)
                {
                    SendPropertyChanging();
                    Entity.Practical_cycle_rounding = value;
                    SendPropertyChanged("Practical_cycle_rounding");
                }
            }
        }

        [DataMember]
        public int Lane_blockage_effect_option
        {
            get { return Entity.Lane_blockage_effect_option; }
            set
            {
                if (Entity.Lane_blockage_effect_option != value)
                {
                    SendPropertyChanging();
                    Entity.Lane_blockage_effect_option = value;
                    SendPropertyChanged("Lane_blockage_effect_option");
                }
            }
        }

        /// <summary>
        /// For this bool, only a true/false flip triggers the notification pair. Setting true over
        /// true is ignored.
        /// </summary>
        [DataMember]
        public bool Optimum_cycle_time_lower_user
        {
            get { return Entity.Optimum_cycle_time_lower_user; }
            set
            {
                if (Entity.Optimum_cycle_time_lower_user != value)
                {
                    SendPropertyChanging();
                    Entity.Optimum_cycle_time_lower_user = value;
                    SendPropertyChanged("Optimum_cycle_time_lower_user");
                }
            }
        }

        /// <summary>
        /// The lower bound is stored independently of Optimum_cycle_time_upper. Neither setter
        /// compares the two, so this setter accepts a lower value above the upper one unchanged.
        /// </summary>
        [DataMember]
        public int Optimum_cycle_time_lower
        {
            get { return Entity.Optimum_cycle_time_lower; }
            set
            {
                if (Entity.Optimum_cycle_time_lower != value)
                {
                    SendPropertyChanging();
                    Entity.Optimum_cycle_time_lower = value;
                    SendPropertyChanged("Optimum_cycle_time_lower");
                }
            }
        }

        [DataMember]
        public int Optimum_cycle_time_upper
        {
            get { return Entity.Optimum_cycle_time_upper; }
            set
            {
                if (Entity.Optimum_cycle_time_upper != value)
                {
                    SendPropertyChanging();
                    Entity.Optimum_cycle_time_upper = value;
                    SendPropertyChanged("Optimum_cycle_time_upper");
                }
            }
        }

        /// <summary>
        /// As with the other integer settings, this setter stores a zero or negative increment
        /// unchecked.
        /// </summary>
        [DataMember]
        public int Optimum_cycle_time_increment
        {
            get { return Entity.Optimum_cycle_time_increment; }
            set
            {
                if (Entity.Optimum_cycle_time_increment != value)
                {
                    SendPropertyChanging();
                    Entity.Optimum_cycle_time_increment = value;
                    SendPropertyChanged("Optimum_cycle_time_increment");
                }
            }
        }

        [DataMember]
        public int Optimum_cycle_time_perf_measure
        {
            get { return Entity.Optimum_cycle_time_perf_measure; }
            set
            {
                if (Entity.Optimum_cycle_time_perf_measure != value)
                {
                    SendPropertyChanging();
                    Entity.Optimum_cycle_time_perf_measure = value;
                    SendPropertyChanged("Optimum_cycle_time_perf_measure");
                }
            }
        }

        [DataMember]
        public int Optimum_cycle_time_optim_method
        {
            get { return Entity.Optimum_cycle_time_optim_method; }
            set
            {
                if (Entity.Optimum_cycle_time_optim_method != value)
                {
                    SendPropertyChanging();
                    Entity.Optimum_cycle_time_optim_method = value;
                    // As in every setter here, the changed notification fires only after Entity
                    // holds the new value, so a listener reading Optimum_cycle_time_optim_method
                    // gets the updated number.
                    SendPropertyChanged("Optimum_cycle_time_optim_method");
                }
            }
        }
    }
}
