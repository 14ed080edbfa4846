/*
 * Exposes ten Single and six Boolean values as serializable properties that read from and write
 * straight through to the shared Entity object, so none of them keeps a backing field of its own.
 * Reads are plain pass-throughs. Every setter follows the same order: compare with the value
 * already in Entity, call SendPropertyChanging, assign, then call SendPropertyChanged with the
 * property's name. Writes that do not change the stored value therefore raise no notifications at
 * all.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

using AlroVex.SI.Entities.ProjectDB;


namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_movement_vehicle_od_mc : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// DataMember lists the property for data-contract serialization, and a serializer that
        /// assigns it goes through the setter below, so it raises the same change notifications as
        /// any other write.
        /// </summary>
        [DataMember]
        public Single Avg_num_of_cycles_to_depart
        {
            // The getter reads Entity on every access, so a value written to Entity directly shows
            // here on the next read, but no change event is raised for it.
            get => Entity.Avg_num_of_cycles_to_depart;
            set
            {
                // The inequality check makes repeated writes no-ops: if Entity already holds 12.5,
                // setting 12.5 again stores nothing and raises neither event. Because Single
                // follows IEEE rules, NaN never equals NaN, so assigning NaN over NaN still passes
                // the check. Also, 0.0 and -0.0 compare equal, so switching the sign of zero
                // stores nothing.
                if (Entity.Avg_num_of_cycles_to_depart != value)
                {
                    // Changing is sent before the assignment, so a listener still sees the old
                    // value in Entity. Unlike the changed call, it carries no property name.
                    SendPropertyChanging();
                    Entity.Avg_num_of_cycles_to_depart = value;
                    // nameof keeps the reported name tied to the property itself, so renaming the
                    // property cannot leave listeners watching a stale string.
                    SendPropertyChanged(nameof(Avg_num_of_cycles_to_depart));
                }
            }
        }

        [DataMember]
        public Single Initial_demand_vol
        {
            get => Entity.Initial_demand_vol;
            set
            {
                if (Entity.Initial_demand_vol != value)
                {
                    SendPropertyChanging();
                    Entity.Initial_demand_vol = value;
                    SendPropertyChanged(nameof(Initial_demand_vol));
                }
            }
        }

        [DataMember]
        public Single Residual_demand_vol
        {
            get => Entity.Residual_demand_vol;
            set
            {
                // The setter never derives this value from Initial_demand_vol. Each of the two is
                // stored exactly as given.
                if (Entity.Residual_demand_vol != value)
                {
                    SendPropertyChanging();
                    Entity.Residual_demand_vol = value;
                    SendPropertyChanged(nameof(Residual_demand_vol));
                }
            }
        }

        [DataMember]
        public Single Residual_demand_vol_clear_time
        {
            get => Entity.Residual_demand_vol_clear_time;
            set
            {
                if (Entity.Residual_demand_vol_clear_time != value)
                {
                    SendPropertyChanging();
                    Entity.Residual_demand_vol_clear_time = value;
                    SendPropertyChanged(nameof(Residual_demand_vol_clear_time));
                }
            }
        }

        [DataMember]
        public Single Oversatn_duration
        {
            get => Entity.Oversatn_duration;
            set
            {
                if (Entity.Oversatn_duration != value)
                {
                    SendPropertyChanging();
                    Entity.Oversatn_duration = value;
                    SendPropertyChanged(nameof(Oversatn_duration));
                }
            }
        }

        [DataMember]
        public Single Unblocked_time_ratio
        {
            get => Entity.Unblocked_time_ratio;
            set
            {
                // Any Single is passed to Entity as given, with no clamping or range check,
                // including negative values and values above one.
                if (Entity.Unblocked_time_ratio != value)
                {
                    SendPropertyChanging();
                    Entity.Unblocked_time_ratio = value;
                    SendPropertyChanged(nameof(Unblocked_time_ratio));
                }
            }
        }

        [DataMember]
        public Single Gap_accept_cycle_time
        {
            get => Entity.Gap_accept_cycle_time;
            set
            {
                // Gap_accept_cycle_time, Gap_accept_blocked_time and Gap_accept_unblocked_time are
                // stored independently. No setter here checks one against the others, so keeping
                // them consistent rests with whoever writes them.
                if (Entity.Gap_accept_cycle_time != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_accept_cycle_time = value;
                    SendPropertyChanged(nameof(Gap_accept_cycle_time));
                }
            }
        }

        [DataMember]
        public Single Gap_accept_blocked_time
        {
            get => Entity.Gap_accept_blocked_time;
            set
            {
                if (Entity.Gap_accept_blocked_time != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_accept_blocked_time = value;
                    SendPropertyChanged(nameof(Gap_accept_blocked_time));
                }
            }
        }

        [DataMember]
        public Single Gap_accept_unblocked_time
        {
            get => Entity.Gap_accept_unblocked_time;
            set
            {
                if (Entity.Gap_accept_unblocked_time != value)
                {
                    SendPropertyChanging();
                    Entity.Gap_accept_unblocked_time = value;
                    SendPropertyChanged(nameof(Gap_accept_unblocked_time));
                }
            }
        }

        [DataMember]
        public Single Minimum_delay
        {
            get => Entity.Minimum_delay;
            set
            {
                if (Entity.Minimum_delay != value)
                {
                    SendPropertyChanging();
                    Entity.Minimum_delay = value;
                    SendPropertyChanged(nameof(Minimum_delay));
                }
            }
        }

        [DataMember]
        public Boolean Has_highangle_slip
        {
            get => Entity.Has_highangle_slip;
            set
            {
                // Boolean equality has no NaN case, so the events fire only on a real flip between
                // true and false.
                if (Entity.Has_highangle_slip != value)
                {
                    SendPropertyChanging();
                    Entity.Has_highangle_slip = value;
                    SendPropertyChanged(nameof(Has_highangle_slip));
                }
            }
        }

        [DataMember]
        public Boolean Has_lowangle_slip
        {
            get => Entity.Has_lowangle_slip;
            set
            {
                if (Entity.Has_lowangle_slip != value)
                {
                    SendPropertyChanging();
                    Entity.Has_lowangle_slip = value;
                    SendPropertyChanged(nameof(Has_lowangle_slip));
                }
            }
        }

        [DataMember]
        public Boolean Has_signals_control
        {
            get => Entity.Has_signals_control;
            set
            {
                // Setting one control flag does not clear the others. For example, setting
                // Has_stop_control to true leaves Has_signals_control, Has_giveway_control and
                // Has_continuous_control as they were, so several flags can be true at once.
                if (Entity.Has_signals_control != value)
                {
                    SendPropertyChanging();
                    Entity.Has_signals_control = value;
                    SendPropertyChanged(nameof(Has_signals_control));
                }
            }
        }

        [DataMember]
        public Boolean Has_stop_control
        {
            get => Entity.Has_stop_control;
            set
            {
                if (Entity.Has_stop_control != value)
                {
                    SendPropertyChanging();
                    Entity.Has_stop_control = value;
                    SendPropertyChanged(nameof(Has_stop_control));
                }
            }
        }

        [DataMember]
        public Boolean Has_giveway_control
        {
            get => Entity.Has_giveway_control;
            set
            {
                if (Entity.Has_giveway_control != value)
                {
                    SendPropertyChanging();
                    Entity.Has_giveway_control = value;
                    SendPropertyChanged(nameof(Has_giveway_control));
                }
            }
        }

        [DataMember]
        public Boolean Has_continuous_control
        {
            get => Entity.Has_continuous_control;
            set
            {
                // Each write raises its own pair of notifications. Changing several flags
                // therefore sends one changing and one changed call per property that actually
                // changed, in the order the setters run.
                if (Entity.Has_continuous_control != value)
                {
                    SendPropertyChanging();
                    Entity.Has_continuous_control = value;
                    SendPropertyChanged(nameof(Has_continuous_control));
                }
            }
        }
    }
}
