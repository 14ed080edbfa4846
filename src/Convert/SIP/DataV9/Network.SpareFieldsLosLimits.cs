/*
 * Exposes a set of integer, single-precision and nullable integer values of a Network as
 * properties that read and write straight through to the wrapped Entity object, so the values live
 * there and not in this partial class. Each setter first compares the incoming value with the one
 * Entity holds and returns without doing anything when they are equal. Otherwise it calls
 * SendPropertyChanging, stores the value, then calls SendPropertyChanged with the property's own
 * name. Every property carries DataMember, so it takes part in data contract serialization
 * alongside the class's other members.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Network : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Marks the property for data contract serialization; deserializing assigns through the
        /// setter below, so it also raises change notifications when the incoming value differs
        /// from the current one.
        /// </summary>
        [DataMember]
        public System.Int32 Modified_by_source_app_type
        {
            // Reads from Entity on each access, so a change made directly on Entity is seen here
            // without any notification being raised.
            get { return Entity.Modified_by_source_app_type; }
            set
            {
                // Equal values end the setter early, so assigning the current value, for example 3
                // over 3, raises neither the changing nor the changed notification.
                if (Entity.Modified_by_source_app_type != value)
                {
                    // Changing is sent before the write, so listeners that read the property at
                    // that point still see the old value; Changed follows the write and sees the
                    // new one.
                    SendPropertyChanging();
                    Entity.Modified_by_source_app_type = value;
                    // The string must match the property's name exactly; renaming the property
                    // without updating this literal would leave listeners watching a name that no
                    // longer exists.
                    SendPropertyChanged("Modified_by_source_app_type");
                }
            }
        }

        [DataMember]
        public System.Int32 Spare_int_1
        {
            get { return Entity.Spare_int_1; }
            set
            {
                if (Entity.Spare_int_1 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_int_1 = value;
                    SendPropertyChanged("Spare_int_1");
                }
            }
        }

        [DataMember]
        public System.Int32 Spare_int_2
        {
            get { return Entity.Spare_int_2; }
            set
            {
                if (Entity.Spare_int_2 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_int_2 = value;
                    SendPropertyChanged("Spare_int_2");
                }
            }
        }

        [DataMember]
        public System.Int32 Spare_int_3
        {
            get { return Entity.Spare_int_3; }
            set
            {
                if (Entity.Spare_int_3 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_int_3 = value;
                    SendPropertyChanged("Spare_int_3");
                }
            }
        }

        [DataMember]
        public System.Int32 Spare_int_4
        {
            get { return Entity.Spare_int_4; }
            set
            {
                if (Entity.Spare_int_4 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_int_4 = value;
                    SendPropertyChanged("Spare_int_4");
                }
            }
        }

        [DataMember]
        public System.Int32 Spare_int_5
        {
            get { return Entity.Spare_int_5; }
            set
            {
                if (Entity.Spare_int_5 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_int_5 = value;
                    SendPropertyChanged("Spare_int_5");
                }
            }
        }

        [DataMember]
        public System.Single Spare_real_1
        {
            get { return Entity.Spare_real_1; }
            set
            {
                // For Single, != follows IEEE rules. If both the old and the new value are NaN,
                // the test is true and both notifications fire on every assignment. Assigning -0.0
                // over 0.0 counts as equal, so nothing is stored or raised.
                if (Entity.Spare_real_1 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_1 = value;
                    SendPropertyChanged("Spare_real_1");
                }
            }
        }

        [DataMember]
        public System.Single Spare_real_2
        {
            get { return Entity.Spare_real_2; }
            set
            {
                if (Entity.Spare_real_2 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_2 = value;
                    SendPropertyChanged("Spare_real_2");
                }
            }
        }

        [DataMember]
        public System.Single Spare_real_3
        {
            get { return Entity.Spare_real_3; }
            set
            {
                if (Entity.Spare_real_3 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_3 = value;
                    SendPropertyChanged("Spare_real_3");
                }
            }
        }

        [DataMember]
        public System.Single Spare_real_4
        {
            get { return Entity.Spare_real_4; }
            set
            {
                if (Entity.Spare_real_4 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_4 = value;
                    SendPropertyChanged("Spare_real_4");
                }
            }
        }

        [DataMember]
        public System.Single Spare_real_5
        {
            get { return Entity.Spare_real_5; }
            set
            {
                if (Entity.Spare_real_5 != value)
                {
                    SendPropertyChanging();
                    Entity.Spare_real_5 = value;
                    SendPropertyChanged("Spare_real_5");
                }
            }
        }

        [DataMember]
        public System.Nullable<System.Int32> NetworkFolder_id
        {
            get { return Entity.NetworkFolder_id; }
            set
            {
                // Nullable uses lifted comparison: null against null is equal and skips the
                // update, while null against 7 differs. So clearing a set value to null, or
                // setting one from null, raises both notifications.
                if (Entity.NetworkFolder_id != value)
                {
                    SendPropertyChanging();
                    Entity.NetworkFolder_id = value;
                    SendPropertyChanged("NetworkFolder_id");
                }
            }
        }

        /// <summary>
        /// The four upper limits B to E are independent properties; no setter checks that they rise
        /// or fall in order, so any ordering rule between them must be kept by callers.
        /// </summary>
        [DataMember]
        public System.Single SpeedEfficiencyLOSUpperLimit_B
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_B; }
            set
            {
                if (Entity.SpeedEfficiencyLOSUpperLimit_B != value)
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiencyLOSUpperLimit_B = value;
                    SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_B");
                }
            }
        }

        [DataMember]
        public System.Single SpeedEfficiencyLOSUpperLimit_C
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_C; }
            set
            {
                if (Entity.SpeedEfficiencyLOSUpperLimit_C != value)
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiencyLOSUpperLimit_C = value;
                    SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_C");
                }
            }
        }

        [DataMember]
        public System.Single SpeedEfficiencyLOSUpperLimit_D
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_D; }
            set
            {
                if (Entity.SpeedEfficiencyLOSUpperLimit_D != value)
                {
                    SendPropertyChanging();
                    Entity.SpeedEfficiencyLOSUpperLimit_D = value;
                    SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_D");
                }
            }
        }

        [DataMember]
        public System.Single SpeedEfficiencyLOSUpperLimit_E
        {
            get { return Entity.SpeedEfficiencyLOSUpperLimit_E; }
            set
            {
                if (Entity.SpeedEfficiencyLOSUpperLimit_E != value)
                {
                    // As in every setter here, the value is stored as given, with no range or sign
                    // check.
                    SendPropertyChanging();
                    Entity.SpeedEfficiencyLOSUpperLimit_E = value;
                    SendPropertyChanged("SpeedEfficiencyLOSUpperLimit_E");
                }
            }
        }
    }
}
