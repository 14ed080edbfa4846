/*
 * Exposes a group of float measures of a lane output record as change-notifying properties that
 * read and write straight through to the wrapped Entity object, so this part of the class stores
 * no values of its own. Every setter follows the same sequence. It compares the incoming value
 * with the one on Entity, and only when they differ it calls SendPropertyChanging, writes the
 * value into Entity, then calls SendPropertyChanged with the property's name. No accessor checks
 * Entity before using it.
 */
using AlroVex.SI.Entities.ProjectDB;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Output_lane : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// DataMember exposes the property to data contract serialization. The getter reads Entity,
        /// so the serialized value is whatever Entity holds at that moment. Deserialization assigns
        /// through the setter and its change check.
        /// </summary>
        [DataMember]
        public float Lane_change_to_left
        {
            get
            {
                return this.Entity.Lane_change_to_left;
            }
            set
            {
                // This is float inequality. Assigning NaN over a stored NaN still counts as a
                // change and runs both notifications. Assigning -0.0 over 0.0 compares equal, so
                // nothing is written and the stored sign stays as it was.
                if ((this.Entity.Lane_change_to_left != value))
                {
                    // Called before the write, so anything it triggers still reads the old value
                    // through the getter.
                    this.SendPropertyChanging();
                    this.Entity.Lane_change_to_left = value;
                    // The name is a plain string literal that the compiler does not tie to the
                    // property. Renaming the property means editing this text too, or listeners
                    // matching by name stop seeing the change.
                    this.SendPropertyChanged("Lane_change_to_left");
                }
            }
        }


        [DataMember]
        public float Lane_change_from_right
        {
            get
            {
                return this.Entity.Lane_change_from_right;
            }
            set
            {
                // An equal value skips all three steps, so assigning the same value repeatedly
                // produces no notifications.
                if ((this.Entity.Lane_change_from_right != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_change_from_right = value;
                    this.SendPropertyChanged("Lane_change_from_right");
                }
            }
        }


        [DataMember]
        public float Lane_change_to_right
        {
            get
            {
                return this.Entity.Lane_change_to_right;
            }
            set
            {
                // Each property guards only its own field. Changing to-right and to-left counts
                // together raises one changing/changed pair per property actually altered.
                if ((this.Entity.Lane_change_to_right != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Lane_change_to_right = value;
                    this.SendPropertyChanged("Lane_change_to_right");
                }
            }
        }


        [DataMember]
        public float Unblocked_time_ratio
        {
            get
            {
                return this.Entity.Unblocked_time_ratio;
            }
            set
            {
                // Worked case: with Entity holding 0.5, assigning 0.5 does nothing. Assigning 0.75
                // calls SendPropertyChanging, stores 0.75, then calls SendPropertyChanged with
                // "Unblocked_time_ratio".
                if ((this.Entity.Unblocked_time_ratio != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Unblocked_time_ratio = value;
                    this.SendPropertyChanged("Unblocked_time_ratio");
                }
            }
        }


        [DataMember]
        public float Gap_accept_cycle_time
        {
            get
            {
                return this.Entity.Gap_accept_cycle_time;
            }
            set
            {
                // No range is enforced here. Any float, including negative values or infinities,
                // is stored exactly as given.
                if ((this.Entity.Gap_accept_cycle_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gap_accept_cycle_time = value;
                    this.SendPropertyChanged("Gap_accept_cycle_time");
                }
            }
        }


        [DataMember]
        public float Gap_accept_blocked_time
        {
            get
            {
                return this.Entity.Gap_accept_blocked_time;
            }
            set
            {
                if ((this.Entity.Gap_accept_blocked_time != value))
                {
                    // The three calls must stay in this order. Moving the write before
                    // SendPropertyChanging would let listeners see the new value during the
                    // pre-change notification.
                    this.SendPropertyChanging();
                    this.Entity.Gap_accept_blocked_time = value;
                    this.SendPropertyChanged("Gap_accept_blocked_time");
                }
            }
        }


        [DataMember]
        public float Gap_accept_unblocked_time
        {
            get
            {
                return this.Entity.Gap_accept_unblocked_time;
            }
            set
            {
                if ((this.Entity.Gap_accept_unblocked_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Gap_accept_unblocked_time = value;
                    this.SendPropertyChanged("Gap_accept_unblocked_time");
                }
            }
        }


        [DataMember]
        public float Minimum_delay
        {
            get
            {
                return this.Entity.Minimum_delay;
            }
            set
            {
                // Only the value on Entity changes. A write made directly to Entity elsewhere is
                // visible through this getter but raises no notification.
                if ((this.Entity.Minimum_delay != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Minimum_delay = value;
                    this.SendPropertyChanged("Minimum_delay");
                }
            }
        }


        [DataMember]
        public float Uninterrupted_speed
        {
            get
            {
                return this.Entity.Uninterrupted_speed;
            }
            set
            {
                // The comparison is exact, so even a tiny difference such as 13.9999 against 14.0
                // counts as a change and is written and announced.
                if ((this.Entity.Uninterrupted_speed != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Uninterrupted_speed = value;
                    this.SendPropertyChanged("Uninterrupted_speed");
                }
            }
        }


        [DataMember]
        public float Density
        {
            get
            {
                return this.Entity.Density;
            }
            set
            {
                // No other property is recomputed when this one changes. Related measures on
                // Entity keep their values until they are set separately.
                if ((this.Entity.Density != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Density = value;
                    this.SendPropertyChanged("Density");
                }
            }
        }


        [DataMember]
        public float Spacing
        {
            get
            {
                return this.Entity.Spacing;
            }
            set
            {
                // The same guard applies: the write and both notifications happen only when the
                // stored value differs.
                if ((this.Entity.Spacing != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Spacing = value;
                    this.SendPropertyChanged("Spacing");
                }
            }
        }


        [DataMember]
        public float Headway
        {
            get
            {
                return this.Entity.Headway;
            }
            set
            {
                // SendPropertyChanged is called only after the new value is in Entity, so a
                // handler reading Headway receives the updated figure.
                if ((this.Entity.Headway != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Headway = value;
                    this.SendPropertyChanged("Headway");
                }
            }
        }


        [DataMember]
        public float Occupancy_time
        {
            get
            {
                return this.Entity.Occupancy_time;
            }
            set
            {
                // Any exception thrown by SendPropertyChanging leaves Entity holding the old
                // value, because the write comes after that call.
                if ((this.Entity.Occupancy_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Occupancy_time = value;
                    this.SendPropertyChanged("Occupancy_time");
                }
            }
        }


        [DataMember]
        public float Space_time
        {
            get
            {
                return this.Entity.Space_time;
            }
            set
            {
                // Same pattern: compare, announce the pending change, store on Entity, then
                // announce the completed change under "Space_time".
                if ((this.Entity.Space_time != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Space_time = value;
                    this.SendPropertyChanged("Space_time");
                }
            }
        }


        [DataMember]
        public float Avg_veh_length
        {
            get
            {
                return this.Entity.Avg_veh_length;
            }
            set
            {
                // The value passes through unchanged. No unit conversion or rounding happens
                // between the setter argument and Entity.
                if ((this.Entity.Avg_veh_length != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Avg_veh_length = value;
                    this.SendPropertyChanged("Avg_veh_length");
                }
            }
        }


        [DataMember]
        public float Space_occupancy_ratio
        {
            get
            {
                return this.Entity.Space_occupancy_ratio;
            }
            set
            {
                // This ratio is not clamped. A value such as 1.2 or -0.1 is stored and announced
                // like any other.
                if ((this.Entity.Space_occupancy_ratio != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Space_occupancy_ratio = value;
                    this.SendPropertyChanged("Space_occupancy_ratio");
                }
            }
        }


        [DataMember]
        public float Time_occupancy_ratio
        {
            get
            {
                return this.Entity.Time_occupancy_ratio;
            }
            set
            {
                // Like every property above, repeated identical assignments raise nothing. Only a
                // differing float triggers the changing, write and changed sequence.
                if ((this.Entity.Time_occupancy_ratio != value))
                {
                    this.SendPropertyChanging();
                    this.Entity.Time_occupancy_ratio = value;
                    this.SendPropertyChanged("Time_occupancy_ratio");
                }
            }
        }
    }
}
