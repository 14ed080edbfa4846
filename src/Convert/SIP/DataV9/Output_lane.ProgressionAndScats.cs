/*
 * Exposes a set of per-lane float and int values as properties that read and write straight
 * through to the matching members of Entity, so this part of Output_lane keeps no state of its
 * own. Each setter compares the new value with the one Entity holds and returns without doing
 * anything when they are equal. Otherwise it calls SendPropertyChanging, writes the value to
 * Entity, then calls SendPropertyChanged with the property's name, in that order. Every property
 * carries [DataMember], so it takes part in the class's data-contract serialization.
 */
using System;
using System.Runtime.Serialization;

namespace AlroVex.SI.Convert.SIP.DataV9 {
    public partial class Output_lane: System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged {
        /// <summary>
        /// [DataMember] only works on a type the serializer treats as a data contract, so these
        /// properties are serialized through their getters and setters rather than through Entity
        /// directly.
        /// </summary>
        [DataMember]
        public float Initial_demand_vol_clear_time {
            // The value lives only in Entity, so a write made to Entity directly is seen here but
            // raises no notifications.
            get { return Entity.Initial_demand_vol_clear_time; }
            // Changing is raised before the write and Changed after it, so listeners see the old
            // value first and then the new one; an equal value skips both events.
            set { if (Entity.Initial_demand_vol_clear_time != value) { SendPropertyChanging(); Entity.Initial_demand_vol_clear_time = value; SendPropertyChanged("Initial_demand_vol_clear_time"); }}
        }

        [DataMember]
        public float Residual_demand_vol_clear_time {
            get { return Entity.Residual_demand_vol_clear_time; }
            set { if (Entity.Residual_demand_vol_clear_time != value) { SendPropertyChanging(); Entity.Residual_demand_vol_clear_time = value; SendPropertyChanged("Residual_demand_vol_clear_time"); }}
        }

        [DataMember]
        public float Oversatn_duration {
            get { return Entity.Oversatn_duration; }
            // Float equality here is exact, so a value that differs only in the last bit still
            // counts as a change and raises both events.
            set { if (Entity.Oversatn_duration != value) { SendPropertyChanging(); Entity.Oversatn_duration = value; SendPropertyChanged("Oversatn_duration"); }}
        }

        [DataMember]
        public float Stop_rate {
            get { return Entity.Stop_rate; }
            set { if (Entity.Stop_rate != value) { SendPropertyChanging(); Entity.Stop_rate = value; SendPropertyChanged("Stop_rate"); }}
        }

        [DataMember]
        public float Perc_arriving_during_green {
            get { return Entity.Perc_arriving_during_green; }
            // Because NaN never equals itself, assigning NaN when Entity already holds NaN still
            // passes the check and raises both events again.
            set { if (Entity.Perc_arriving_during_green != value) { SendPropertyChanging(); Entity.Perc_arriving_during_green = value; SendPropertyChanged("Perc_arriving_during_green"); }}
        }

        [DataMember]
        public float Platoon_ratio {
            get { return Entity.Platoon_ratio; }
            set { if (Entity.Platoon_ratio != value) { SendPropertyChanging(); Entity.Platoon_ratio = value; SendPropertyChanged("Platoon_ratio"); }}
        }

        [DataMember]
        public float Progression_factor_delay {
            get { return Entity.Progression_factor_delay; }
            // The name given to SendPropertyChanged is a plain string literal, so renaming the
            // property without also changing the literal leaves listeners bound to the old name.
            set { if (Entity.Progression_factor_delay != value) { SendPropertyChanging(); Entity.Progression_factor_delay = value; SendPropertyChanged("Progression_factor_delay"); }}
        }

        [DataMember]
        public float Progression_factor_queue {
            get { return Entity.Progression_factor_queue; }
            set { if (Entity.Progression_factor_queue != value) { SendPropertyChanging(); Entity.Progression_factor_queue = value; SendPropertyChanged("Progression_factor_queue"); }}
        }

        [DataMember]
        public float Headway_scats_mf {
            get { return Entity.Headway_scats_mf; }
            set { if (Entity.Headway_scats_mf != value) { SendPropertyChanging(); Entity.Headway_scats_mf = value; SendPropertyChanged("Headway_scats_mf"); }}
        }

        [DataMember]
        public float Occupancy_scats_mf {
            get { return Entity.Occupancy_scats_mf; }
            set { if (Entity.Occupancy_scats_mf != value) { SendPropertyChanging(); Entity.Occupancy_scats_mf = value; SendPropertyChanged("Occupancy_scats_mf"); }}
        }

        [DataMember]
        public float Space_scats_mf {
            get { return Entity.Space_scats_mf; }
            set { if (Entity.Space_scats_mf != value) { SendPropertyChanging(); Entity.Space_scats_mf = value; SendPropertyChanged("Space_scats_mf"); }}
        }

        [DataMember]
        public int Calc_mf_flag {
            get { return Entity.Calc_mf_flag; }
            // For the int properties the equality check is exact, so setting the same number again
            // raises no events.
            set { if (Entity.Calc_mf_flag != value) { SendPropertyChanging(); Entity.Calc_mf_flag = value; SendPropertyChanged("Calc_mf_flag"); }}
        }

        [DataMember]
        public int Queue_constraint_flag {
            get { return Entity.Queue_constraint_flag; }
            set { if (Entity.Queue_constraint_flag != value) { SendPropertyChanging(); Entity.Queue_constraint_flag = value; SendPropertyChanged("Queue_constraint_flag"); }}
        }

        [DataMember]
        public int Green_periods {
            get { return Entity.Green_periods; }
            // Follows the same check, Changing, write, Changed sequence as the float properties
            // above.
            set { if (Entity.Green_periods != value) { SendPropertyChanging(); Entity.Green_periods = value; SendPropertyChanged("Green_periods"); }}
        }

        [DataMember]
        public float Avg_num_of_cycles_to_depart {
            get { return Entity.Avg_num_of_cycles_to_depart; }
            set { if (Entity.Avg_num_of_cycles_to_depart != value) { SendPropertyChanging(); Entity.Avg_num_of_cycles_to_depart = value; SendPropertyChanged("Avg_num_of_cycles_to_depart"); }}
        }

        [DataMember]
        public float Prob_shortlane_overflow {
            get { return Entity.Prob_shortlane_overflow; }
            set { if (Entity.Prob_shortlane_overflow != value) { SendPropertyChanging(); Entity.Prob_shortlane_overflow = value; SendPropertyChanged("Prob_shortlane_overflow"); }}
        }

        [DataMember]
        public float Satflow_basic_adj {
            get { return Entity.Satflow_basic_adj; }
            // Same pass-through pattern; the string passed to SendPropertyChanged must stay
            // identical to the property name for name-based listeners to match it.
            set { if (Entity.Satflow_basic_adj != value) { SendPropertyChanging(); Entity.Satflow_basic_adj = value; SendPropertyChanged("Satflow_basic_adj"); }}
        }
    }
}
