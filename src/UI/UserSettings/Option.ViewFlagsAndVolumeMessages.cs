/*
 * Holds a group of user-option values for the Option class: display toggles, two template display
 * modes, volume-assignment switches, per-message show flags and two integer counts. Each public
 * property reads a private field. Its setter writes that field only when the new value differs,
 * and wraps the write between SendPropertyChanging and SendPropertyChanged so listeners hear about
 * real changes only. Every property carries DataMember, so its value is marked for data contract
 * serialization along with the rest of the class.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.UserSettings
{
    public partial class Option: INotifyPropertyChanged, INotifyPropertyChanging
    {
        #region Public properties implementation
        /// <summary>
        /// The getter returns the field directly and only the setter adds logic. The same sequence
        /// of compare, notify, assign and notify repeats for every property below, so a new option
        /// should copy it exactly.
        /// </summary>
        [DataMember]
        public Boolean Show_lane_lengths
        {
            get
            {
                return _Show_lane_lengths;
            }
            set
            {
                // Assigning the value already held does nothing and no events fire; setting true
                // twice in a row raises the pair of events only once.
                if (_Show_lane_lengths != value)
                {
                    // Called with no argument and before the assignment, so while it runs the
                    // getter still returns the old value.
                    SendPropertyChanging();
                    _Show_lane_lengths = value;
                    // The string must equal the property name exactly, or listeners that filter by
                    // name will miss the change. By the time this runs, the getter already returns
                    // the new value.
                    SendPropertyChanged("Show_lane_lengths");
                }
            }
        }

        [DataMember]
        public Boolean Show_road_names
        {
            get
            {
                return _Show_road_names;
            }
            set
            {
                if (_Show_road_names != value)
                {
                    SendPropertyChanging();
                    _Show_road_names = value;
                    SendPropertyChanged("Show_road_names");
                }
            }
        }

        [DataMember]
        public Boolean Show_site_id
        {
            get
            {
                return _Show_site_id;
            }
            set
            {
                if (_Show_site_id != value)
                {
                    SendPropertyChanging();
                    _Show_site_id = value;
                    SendPropertyChanged("Show_site_id");
                }
            }
        }

        [DataMember]
        public Boolean Show_north_arrow
        {
            get
            {
                return _Show_north_arrow;
            }
            set
            {
                if (_Show_north_arrow != value)
                {
                    SendPropertyChanging();
                    _Show_north_arrow = value;
                    SendPropertyChanged("Show_north_arrow");
                }
            }
        }

        [DataMember]
        public Boolean Show_tooltips
        {
            get
            {
                return _Show_tooltips;
            }
            set
            {
                if (_Show_tooltips != value)
                {
                    SendPropertyChanging();
                    _Show_tooltips = value;
                    SendPropertyChanged("Show_tooltips");
                }
            }
        }

        [DataMember]
        public Boolean Show_quick_access_toolbar
        {
            get
            {
                return _Show_quick_access_toolbar;
            }
            set
            {
                if (_Show_quick_access_toolbar != value)
                {
                    SendPropertyChanging();
                    _Show_quick_access_toolbar = value;
                    SendPropertyChanged("Show_quick_access_toolbar");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern as the Show flags. The value is only stored here and changing
        /// it touches no other option.
        /// </summary>
        [DataMember]
        public Boolean Draw_elliptical_rou_as_circular
        {
            get
            {
                return _Draw_elliptical_rou_as_circular;
            }
            set
            {
                if (_Draw_elliptical_rou_as_circular != value)
                {
                    SendPropertyChanging();
                    _Draw_elliptical_rou_as_circular = value;
                    SendPropertyChanged("Draw_elliptical_rou_as_circular");
                }
            }
        }

        /// <summary>
        /// Enum values are compared with !=, so only a switch to a different mode raises the
        /// events.
        /// </summary>
        [DataMember]
        public enumSITemplateDisplayMode Site_Template_Display_Mode
        {
            get
            {
                return _site_Template_Display_Mode;
            }
            set
            {
                if (_site_Template_Display_Mode != value)
                {
                    SendPropertyChanging();
                    _site_Template_Display_Mode = value;
                    SendPropertyChanged("Site_Template_Display_Mode");
                }
            }
        }

        /// <summary>
        /// Uses the same enum type as Site_Template_Display_Mode but its own field, so changing one
        /// mode never raises events for the other.
        /// </summary>
        [DataMember]
        public enumSITemplateDisplayMode Network_Template_Display_Mode
        {
            get
            {
                return _network_Template_Display_Mode;
            }
            set
            {
                if (_network_Template_Display_Mode != value)
                {
                    SendPropertyChanging();
                    _network_Template_Display_Mode = value;
                    SendPropertyChanged("Network_Template_Display_Mode");
                }
            }
        }

        /// <summary>
        /// The field name differs in form from the property (_IsAssignVolumeMode). The name sent on
        /// change is still the property's, Is_Assign_Volume_Mode, which is what name-matching
        /// listeners compare against.
        /// </summary>
        [DataMember]
        public Boolean Is_Assign_Volume_Mode
        {
            get
            {
                return _IsAssignVolumeMode;
            }
            set
            {
                if (_IsAssignVolumeMode != value)
                {
                    SendPropertyChanging();
                    _IsAssignVolumeMode = value;
                    SendPropertyChanged("Is_Assign_Volume_Mode");
                }
            }
        }

        /// <summary>
        /// The setter accepts any int, including zero and negatives, and only checks that the value
        /// changed. For example, setting 5 and then 5 raises the events once, while 5 and then 0
        /// raises them again.
        /// </summary>
        [DataMember]
        public int Max_Number_Routes_Trip_Performance
        {
            get
            {
                return _MaxNumberRoutesTripPerformance;
            }
            set
            {
                if (_MaxNumberRoutesTripPerformance != value)
                {
                    SendPropertyChanging();
                    _MaxNumberRoutesTripPerformance = value;
                    SendPropertyChanged("Max_Number_Routes_Trip_Performance");
                }
            }
        }

        /// <summary>
        /// This and the following show-message flags each gate their own message. Clearing one
        /// leaves the others as they are and notifies only under its own name.
        /// </summary>
        [DataMember]
        public Boolean Show_peds_default_volume_message
        {
            get
            {
                return _Show_peds_default_volume_message;
            }
            set
            {
                if (_Show_peds_default_volume_message != value)
                {
                    SendPropertyChanging();
                    _Show_peds_default_volume_message = value;
                    SendPropertyChanged("Show_peds_default_volume_message");
                }
            }
        }

        [DataMember]
        public Boolean Show_all_output_reports_opening_message
        {
            get
            {
                return _Show_all_output_reports_opening_message;
            }
            set
            {
                if (_Show_all_output_reports_opening_message != value)
                {
                    SendPropertyChanging();
                    _Show_all_output_reports_opening_message = value;
                    SendPropertyChanged("Show_all_output_reports_opening_message");
                }
            }
        }

        [DataMember]
        public Boolean Show_scenario_changed_in_volumes_message
        {
            get
            {
                return _Show_scenario_changed_in_volumes_message;
            }
            set
            {
                if (_Show_scenario_changed_in_volumes_message != value)
                {
                    SendPropertyChanging();
                    _Show_scenario_changed_in_volumes_message = value;
                    SendPropertyChanged("Show_scenario_changed_in_volumes_message");
                }
            }
        }

        [DataMember]
        public Boolean Show_new_assign_volume_bin_created_message
        {
            get
            {
                return _Show_new_assign_volume_bin_created_message;
            }
            set
            {
                if (_Show_new_assign_volume_bin_created_message != value)
                {
                    SendPropertyChanging();
                    _Show_new_assign_volume_bin_created_message = value;
                    SendPropertyChanged("Show_new_assign_volume_bin_created_message");
                }
            }
        }

        [DataMember]
        public Boolean Show_save_before_process_assign_network_warning
        {
            get
            {
                return _Show_save_before_process_assign_network_warning;
            }
            set
            {
                if (_Show_save_before_process_assign_network_warning != value)
                {
                    SendPropertyChanging();
                    _Show_save_before_process_assign_network_warning = value;
                    SendPropertyChanged("Show_save_before_process_assign_network_warning");
                }
            }
        }

        [DataMember]
        public Boolean Show_select_new_volume_bin_warning_message
        {
            get
            {
                return _Show_select_new_volume_bin_warning_message;
            }
            set
            {
                if (_Show_select_new_volume_bin_warning_message != value)
                {
                    SendPropertyChanging();
                    _Show_select_new_volume_bin_warning_message = value;
                    SendPropertyChanged("Show_select_new_volume_bin_warning_message");
                }
            }
        }

        /// <summary>
        /// Like Max_Number_Routes_Trip_Performance, the value is stored as given with no bounds. A
        /// caller that needs a positive count must check it before assigning.
        /// </summary>
        [DataMember]
        public int New_volume_bin_zone_count
        {
            get
            {
                return _New_volume_bin_zone_count;
            }
            set
            {
                if (_New_volume_bin_zone_count != value)
                {
                    SendPropertyChanging();
                    _New_volume_bin_zone_count = value;
                    SendPropertyChanged("New_volume_bin_zone_count");
                }
            }
        }
        #endregion
    }
}
