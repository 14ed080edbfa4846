/*
 * Holds a set of user options (ID suffix and separator choices, item placement, message and popup
 * flags, PDF output choices and a time-distance flag) as serializable properties on the partial
 * Option class. Each property follows the same pattern: the getter returns a backing field, and
 * the setter does nothing unless the new value differs. When it differs, the setter calls
 * SendPropertyChanging, stores the value, then calls SendPropertyChanged with the property's own
 * name. Callers bind to or set these properties in any order, since no property reads or depends
 * on another.
 */
using AlroVex.SI.Resources;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    public partial class Option : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// DataMember marks this property for data contract serialization, so a serializer that
        /// honours it reads the getter when saving. It assigns through the setter when loading,
        /// which can trigger the change calls.
        /// </summary>
        [DataMember]
        public enumSIDuplicateIDSuffix Duplicate_suffix_option
        {
            get { return _Duplicate_suffix_option; }
            set
            {
                // Equality guard: assigning the current value, for example setting the same enum
                // member twice, skips both change calls and leaves the field untouched.
                if (_Duplicate_suffix_option != value)
                {
                    // Called before the assignment, so whatever SendPropertyChanging does runs
                    // while the field still holds the old value. Moving it below the assignment
                    // would hide the old value from that step.
                    SendPropertyChanging();
                    _Duplicate_suffix_option = value;
                    // nameof keeps the reported name in step with the property if it is renamed. A
                    // mismatched name would report a change on the wrong property.
                    SendPropertyChanged(nameof(Duplicate_suffix_option));
                }
            }
        }

        [DataMember]
        public enumSIIDSeparatorOptions ID_separator_option
        {
            get { return _ID_separator_option; }
            set
            {
                // Enum values compare by their underlying numbers here, so two differently named
                // members with the same number count as equal and raise nothing.
                if (_ID_separator_option != value)
                {
                    SendPropertyChanging();
                    _ID_separator_option = value;
                    SendPropertyChanged(nameof(ID_separator_option));
                }
            }
        }

        [DataMember]
        public int New_item_placement_option
        {
            get { return _New_item_placement_option; }
            set
            {
                // No range check: any int is stored. Going from 0 to 5 raises both calls even if 5
                // matches no placement the rest of the program handles.
                if (_New_item_placement_option != value)
                {
                    SendPropertyChanging();
                    _New_item_placement_option = value;
                    SendPropertyChanged(nameof(New_item_placement_option));
                }
            }
        }

        [DataMember]
        public bool Show_network_road_level_message
        {
            get { return _Show_network_road_level_message; }
            set
            {
                // Flag toggles: only a real flip, such as true to false, raises the change calls.
                // Re-assigning false to a false field does not.
                if (_Show_network_road_level_message != value)
                {
                    SendPropertyChanging();
                    _Show_network_road_level_message = value;
                    SendPropertyChanged(nameof(Show_network_road_level_message));
                }
            }
        }

        [DataMember]
        public bool Show_site_export_message
        {
            get { return _Show_site_export_message; }
            set
            {
                if (_Show_site_export_message != value)
                {
                    SendPropertyChanging();
                    _Show_site_export_message = value;
                    SendPropertyChanged(nameof(Show_site_export_message));
                }
            }
        }

        [DataMember]
        public bool Show_network_export_message
        {
            get { return _Show_network_export_message; }
            set
            {
                if (_Show_network_export_message != value)
                {
                    SendPropertyChanging();
                    _Show_network_export_message = value;
                    SendPropertyChanged(nameof(Show_network_export_message));
                }
            }
        }

        [DataMember]
        public bool Show_interactive_offsets_warning
        {
            get { return _Show_interactive_offsets_warning; }
            set
            {
                // Same guard and call order as the other flags. Flipping this one has no effect on
                // any other property in this class.
                if (_Show_interactive_offsets_warning != value)
                {
                    SendPropertyChanging();
                    _Show_interactive_offsets_warning = value;
                    SendPropertyChanged(nameof(Show_interactive_offsets_warning));
                }
            }
        }

        [DataMember]
        public bool Is_movement_display_in_classic_format
        {
            get { return _Is_movement_display_in_classic_format; }
            set
            {
                if (_Is_movement_display_in_classic_format != value)
                {
                    SendPropertyChanging();
                    _Is_movement_display_in_classic_format = value;
                    SendPropertyChanged(nameof(Is_movement_display_in_classic_format));
                }
            }
        }

        [DataMember]
        public bool Is_in_dialog_displays_auto_opened
        {
            get { return _Is_in_dialog_displays_auto_opened; }
            set
            {
                // A flip of this flag alone raises change calls naming only
                // Is_in_dialog_displays_auto_opened.
                if (_Is_in_dialog_displays_auto_opened != value)
                {
                    SendPropertyChanging();
                    _Is_in_dialog_displays_auto_opened = value;
                    SendPropertyChanged(nameof(Is_in_dialog_displays_auto_opened));
                }
            }
        }

        [DataMember]
        public bool Is_site_output_pane_visible
        {
            get { return _Is_site_output_pane_visible; }
            set
            {
                if (_Is_site_output_pane_visible != value)
                {
                    SendPropertyChanging();
                    _Is_site_output_pane_visible = value;
                    SendPropertyChanged(nameof(Is_site_output_pane_visible));
                }
            }
        }

        [DataMember]
        public bool Is_site_display_popup_opened
        {
            get { return _Is_site_display_popup_opened; }
            set
            {
                // Each popup flag is independent. Setting the site display flag does not touch the
                // network or assign-network display flags below.
                if (_Is_site_display_popup_opened != value)
                {
                    SendPropertyChanging();
                    _Is_site_display_popup_opened = value;
                    SendPropertyChanged(nameof(Is_site_display_popup_opened));
                }
            }
        }

        [DataMember]
        public bool Is_network_display_popup_opened
        {
            get { return _Is_network_display_popup_opened; }
            set
            {
                if (_Is_network_display_popup_opened != value)
                {
                    SendPropertyChanging();
                    _Is_network_display_popup_opened = value;
                    SendPropertyChanged(nameof(Is_network_display_popup_opened));
                }
            }
        }

        [DataMember]
        public bool Is_assign_network_display_popup_opened
        {
            get { return _Is_assign_network_display_popup_opened; }
            set
            {
                if (_Is_assign_network_display_popup_opened != value)
                {
                    SendPropertyChanging();
                    _Is_assign_network_display_popup_opened = value;
                    SendPropertyChanged(nameof(Is_assign_network_display_popup_opened));
                }
            }
        }

        [DataMember]
        public bool Combine_output_pdf
        {
            get { return _Combine_output_pdf; }
            set
            {
                // Only a change in the stored value raises notifications, so repeated saves of the
                // same setting stay silent.
                if (_Combine_output_pdf != value)
                {
                    SendPropertyChanging();
                    _Combine_output_pdf = value;
                    SendPropertyChanged(nameof(Combine_output_pdf));
                }
            }
        }

        [DataMember]
        public int Output_pdf_select_reports_option
        {
            get { return _Output_pdf_select_reports_option; }
            set
            {
                // Stored as a plain int with no validation. A caller that treats it as an index
                // must check the range itself.
                if (_Output_pdf_select_reports_option != value)
                {
                    SendPropertyChanging();
                    _Output_pdf_select_reports_option = value;
                    SendPropertyChanged(nameof(Output_pdf_select_reports_option));
                }
            }
        }

        [DataMember]
        public int Output_pdf_page_size_option
        {
            get { return _Output_pdf_page_size_option; }
            set
            {
                // Page size is an unchecked int. Setting 2 when 2 is already stored raises
                // nothing, while setting 3 raises both calls once.
                if (_Output_pdf_page_size_option != value)
                {
                    SendPropertyChanging();
                    _Output_pdf_page_size_option = value;
                    SendPropertyChanged(nameof(Output_pdf_page_size_option));
                }
            }
        }

        [DataMember]
        public int Output_pdf_page_orientation_option
        {
            get { return _Output_pdf_page_orientation_option; }
            set
            {
                // Orientation is independent of page size. Changing one never raises a change
                // notification for the other.
                if (_Output_pdf_page_orientation_option != value)
                {
                    SendPropertyChanging();
                    _Output_pdf_page_orientation_option = value;
                    SendPropertyChanged(nameof(Output_pdf_page_orientation_option));
                }
            }
        }

        [DataMember]
        public bool Time_distance_include_reverse
        {
            get { return _Time_distance_include_reverse; }
            set
            {
                // Follows the same compare, notify, assign, notify sequence as every other
                // property here.
                if (_Time_distance_include_reverse != value)
                {
                    SendPropertyChanging();
                    _Time_distance_include_reverse = value;
                    SendPropertyChanged(nameof(Time_distance_include_reverse));
                }
            }
        }

        #region Private variables

        #endregion
    }
}
