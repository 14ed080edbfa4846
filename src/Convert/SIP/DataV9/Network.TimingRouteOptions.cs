/*
 * Exposes a group of timing, optimisation, route summary, diagnostic and authorship settings of a
 * network as serializable properties. Each property keeps no value of its own: the getter reads
 * the matching member of Entity, and the setter writes to it. When a setter receives a value that
 * differs from the current one, it calls SendPropertyChanging, then writes the value, then calls
 * SendPropertyChanged with the property's name. Assigning the value that is already held does
 * nothing and raises no notification.
 */
using System;
using System.Data.Common;


namespace AlroVex.SI.Convert.SIP.DataV9
{
    #region Data contracts for network and road network
    #region Network
    public partial class Network : object, System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
    {


        /// <summary>
        /// The DataMember attribute puts this property in the serialized contract, so serializing
        /// calls the getter and deserializing calls the setter. Deserialized values therefore reach
        /// Entity through the same compare-and-notify path as ordinary assignments.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_percent_lower
        {
            get
            {
                return Entity.Optimum_max_green_percent_lower;
            }
            set
            {
                // Only equality with the stored value is checked, and any int is accepted. For
                // example, if 40 is held, assigning 40 raises nothing, while assigning 45 raises
                // both notifications. Nothing here relates this value to the upper bound.
                if ((Entity.Optimum_max_green_percent_lower != value))
                {
                    // SendPropertyChanging runs before the write, so a handler that reads the
                    // property at that point still gets the old value.
                    this.SendPropertyChanging();
                    Entity.Optimum_max_green_percent_lower = value;
                    // The name is a string literal that the compiler does not tie to the property,
                    // so renaming the property leaves this text unchanged.
                    this.SendPropertyChanged("Optimum_max_green_percent_lower");
                }
            }
        }

        /// <summary>
        /// Any int is accepted here, and nothing checks it against Optimum_max_green_percent_lower
        /// or Optimum_max_green_percent_increment. A value below the lower bound is stored as
        /// given.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_percent_upper
        {
            get
            {
                return Entity.Optimum_max_green_percent_upper;
            }
            set
            {
                if ((Entity.Optimum_max_green_percent_upper != value))
                {
                    this.SendPropertyChanging();
                    Entity.Optimum_max_green_percent_upper = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_upper");
                }
            }
        }

        /// <summary>
        /// Stored without a range check, so zero and negative values are kept as assigned.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_percent_increment
        {
            get
            {
                return Entity.Optimum_max_green_percent_increment;
            }
            set
            {
                if ((Entity.Optimum_max_green_percent_increment != value))
                {
                    this.SendPropertyChanging();
                    Entity.Optimum_max_green_percent_increment = value;
                    this.SendPropertyChanged("Optimum_max_green_percent_increment");
                }
            }
        }

        /// <summary>
        /// Forwards an int code to Entity and raises notifications only when the code actually
        /// changes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_perf_measure
        {
            get
            {
                return Entity.Optimum_max_green_perf_measure;
            }
            set
            {
                if ((Entity.Optimum_max_green_perf_measure != value))
                {
                    this.SendPropertyChanging();
                    Entity.Optimum_max_green_perf_measure = value;
                    this.SendPropertyChanged("Optimum_max_green_perf_measure");
                }
            }
        }

        /// <summary>
        /// The int is passed through unchanged. No mapping to named choices happens here.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Optimum_max_green_optim_method
        {
            get
            {
                return Entity.Optimum_max_green_optim_method;
            }
            set
            {
                if ((Entity.Optimum_max_green_optim_method != value))
                {
                    this.SendPropertyChanging();
                    Entity.Optimum_max_green_optim_method = value;
                    this.SendPropertyChanged("Optimum_max_green_optim_method");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the properties above: compare with Entity, notify before the
        /// write, write, then notify with the property name.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Variable_phasing_perf_measure
        {
            get
            {
                return Entity.Variable_phasing_perf_measure;
            }
            set
            {
                if ((Entity.Variable_phasing_perf_measure != value))
                {
                    this.SendPropertyChanging();
                    Entity.Variable_phasing_perf_measure = value;
                    this.SendPropertyChanged("Variable_phasing_perf_measure");
                }
            }
        }

        /// <summary>
        /// Any int is accepted and forwarded to Entity, with notifications only on a real change.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int Green_split_priority_option
        {
            get
            {
                return Entity.Green_split_priority_option;
            }
            set
            {
                if ((Entity.Green_split_priority_option != value))
                {
                    this.SendPropertyChanging();
                    Entity.Green_split_priority_option = value;
                    this.SendPropertyChanged("Green_split_priority_option");
                }
            }
        }

        /// <summary>
        /// Because of the equality check, flipping the flag from false to true raises both
        /// notifications, while setting true again raises none.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool Is_timing_optimised_for_selected_result
        {
            get
            {
                return Entity.Is_timing_optimised_for_selected_result;
            }
            set
            {
                if ((Entity.Is_timing_optimised_for_selected_result != value))
                {
                    this.SendPropertyChanging();
                    Entity.Is_timing_optimised_for_selected_result = value;
                    this.SendPropertyChanged("Is_timing_optimised_for_selected_result");
                }
            }
        }

        /// <summary>
        /// The int value is stored in Entity as given, and the setter raises no notification when
        /// the new value matches the current one.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MultiRoutesSummaryOption
        {
            get
            {
                return Entity.MultiRoutesSummaryOption;
            }
            set
            {
                if ((Entity.MultiRoutesSummaryOption != value))
                {
                    this.SendPropertyChanging();
                    Entity.MultiRoutesSummaryOption = value;
                    this.SendPropertyChanged("MultiRoutesSummaryOption");
                }
            }
        }

        /// <summary>
        /// Works the same way as MultiRoutesSummaryOption: an int is kept in Entity, and the
        /// notifications fire only on change.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MultiRoutesSummaryMCClass
        {
            get
            {
                return Entity.MultiRoutesSummaryMCClass;
            }
            set
            {
                if ((Entity.MultiRoutesSummaryMCClass != value))
                {
                    this.SendPropertyChanging();
                    Entity.MultiRoutesSummaryMCClass = value;
                    this.SendPropertyChanged("MultiRoutesSummaryMCClass");
                }
            }
        }

        /// <summary>
        /// Passes the int through to Entity. The value is not checked against the summary option
        /// properties.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MultiRoutesDisplayOption
        {
            get
            {
                return Entity.MultiRoutesDisplayOption;
            }
            set
            {
                if ((Entity.MultiRoutesDisplayOption != value))
                {
                    this.SendPropertyChanging();
                    Entity.MultiRoutesDisplayOption = value;
                    this.SendPropertyChanged("MultiRoutesDisplayOption");
                }
            }
        }

        /// <summary>
        /// This is the display counterpart of MultiRoutesSummaryMCClass. The two values are stored
        /// separately, so setting one does not change the other.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MultiRoutesDisplayMCClass
        {
            get
            {
                return Entity.MultiRoutesDisplayMCClass;
            }
            set
            {
                if ((Entity.MultiRoutesDisplayMCClass != value))
                {
                    this.SendPropertyChanging();
                    Entity.MultiRoutesDisplayMCClass = value;
                    this.SendPropertyChanged("MultiRoutesDisplayMCClass");
                }
            }
        }

        /// <summary>
        /// Forwards an int status to Entity. Callers that watch PropertyChanged are told whenever
        /// the stored status changes.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int DiagnosticStatus
        {
            get
            {
                return Entity.DiagnosticStatus;
            }
            set
            {
                if ((Entity.DiagnosticStatus != value))
                {
                    this.SendPropertyChanging();
                    Entity.DiagnosticStatus = value;
                    this.SendPropertyChanged("DiagnosticStatus");
                }
            }
        }

        /// <summary>
        /// Assigning the same boolean twice raises notifications only the first time, and only if
        /// that first value differed from the stored one.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsIncludedInProjectSummary
        {
            get
            {
                return Entity.IsIncludedInProjectSummary;
            }
            set
            {
                if ((Entity.IsIncludedInProjectSummary != value))
                {
                    this.SendPropertyChanging();
                    Entity.IsIncludedInProjectSummary = value;
                    this.SendPropertyChanged("IsIncludedInProjectSummary");
                }
            }
        }

        /// <summary>
        /// The date is kept as text and is not parsed here. The C# != operator compares string
        /// contents, so assigning an equal string that is a different instance raises nothing,
        /// while replacing null with an empty string counts as a change.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Created_date_string
        {
            get
            {
                return Entity.Created_date_string;
            }
            set
            {
                if ((Entity.Created_date_string != value))
                {
                    this.SendPropertyChanging();
                    Entity.Created_date_string = value;
                    this.SendPropertyChanged("Created_date_string");
                }
            }
        }

        /// <summary>
        /// String comparison follows the same rules as Created_date_string: it compares contents,
        /// it is case-sensitive, and it treats null and empty as different.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Created_by
        {
            get
            {
                return Entity.Created_by;
            }
            set
            {
                if ((Entity.Created_by != value))
                {
                    this.SendPropertyChanging();
                    Entity.Created_by = value;
                    this.SendPropertyChanged("Created_by");
                }
            }
        }
    }
    #endregion
    #endregion

}
