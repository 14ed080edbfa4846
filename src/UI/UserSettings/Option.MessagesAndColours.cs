/*
 * Holds user preferences for which confirmation and warning messages appear, for display colours
 * and for a few numbered display and naming choices, each as a public property over a private
 * backing field. Every property follows the same pattern. The getter returns the field. The setter
 * compares the new value with the stored one and, only when they differ, calls
 * SendPropertyChanging, writes the field, then calls SendPropertyChanged with the property's own
 * name. The DataMember attribute on each property marks it for data-contract serialization under
 * that name.
 */
namespace AlroVex.SI.UI.UserSettings;


public partial class Option : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
{
    /// <summary>
    /// When a different value arrives, the order is fixed: SendPropertyChanging runs while the
    /// field still holds the old value, and SendPropertyChanged runs only after the write, so
    /// anything reached through the first call sees the old value and anything reached through the
    /// second sees the new one.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public bool Show_all_ped_movementid_reset_confirmation
    {
        get
        {
            return _Show_all_ped_movementid_reset_confirmation;
        }
        
        set
        {
            // Assigning the value already stored, for example false when the field is already
            // false, skips the whole block, so a no-op set makes no notification calls.
            if (!(_Show_all_ped_movementid_reset_confirmation == value))
            {
                this.SendPropertyChanging();
                _Show_all_ped_movementid_reset_confirmation = value;
                // This literal must match the property name exactly; renaming the property without
                // changing the string would make the notification carry a name that no longer
                // matches any property.
                this.SendPropertyChanged("Show_all_ped_movementid_reset_confirmation");
            }

        }
    }

    /// <summary>
    /// The attribute sets no Name, so the serialized name is the property name itself; renaming the
    /// property changes that name, and data saved under the old name would no longer map onto it.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public bool Show_do_you_want_to_save_confirmation
    {
        get
        {
            return _Show_do_you_want_to_save_confirmation;
        }
        
        set
        {
            // As with every setter here, only the field is compared, so this flag and the other
            // message flags change and notify independently of one another.
            if (!(_Show_do_you_want_to_save_confirmation == value))
            {
                this.SendPropertyChanging();
                _Show_do_you_want_to_save_confirmation = value;
                this.SendPropertyChanged("Show_do_you_want_to_save_confirmation");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Show_unit_conflict_message
    {
        get
        {
            return _Show_unit_conflict_message;
        }
        
        set
        {
            if (!(_Show_unit_conflict_message == value))
            {
                this.SendPropertyChanging();
                _Show_unit_conflict_message = value;
                this.SendPropertyChanged("Show_unit_conflict_message");
            }

        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Show_all_input_dialog_tooltips
    {
        get
        {
            return _Show_all_input_dialog_tooltips;
        }
        
        set
        {
            if (!(_Show_all_input_dialog_tooltips == value))
            {
                this.SendPropertyChanging();
                _Show_all_input_dialog_tooltips = value;
                this.SendPropertyChanged("Show_all_input_dialog_tooltips");
            }

        }
    }

    /// <summary>
    /// Colours are stored as plain ints; the setter accepts any int, including negative values, and
    /// does no conversion, so whatever encoding the caller uses is kept unchanged.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public int Centre_island_colour
    {
        get
        {
            return _Centre_island_colour;
        }
        
        set
        {
            // Equality here is plain int comparison, so values that differ in any single bit count
            // as a change and trigger both notification calls.
            if (!(_Centre_island_colour == value))
            {
                this.SendPropertyChanging();
                _Centre_island_colour = value;
                this.SendPropertyChanged("Centre_island_colour");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public int Splitter_island_colour
    {
        get
        {
            return _Splitter_island_colour;
        }
        
        set
        {
            if (!(_Splitter_island_colour == value))
            {
                this.SendPropertyChanging();
                _Splitter_island_colour = value;
                this.SendPropertyChanged("Splitter_island_colour");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public int Island_and_other_area_colour
    {
        get
        {
            return _Island_and_other_area_colour;
        }
        
        set
        {
            if (!(_Island_and_other_area_colour == value))
            {
                this.SendPropertyChanging();
                _Island_and_other_area_colour = value;
                this.SendPropertyChanged("Island_and_other_area_colour");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public int Zone_fill_colour
    {
        get
        {
            return _Zone_fill_colour;
        }
        
        set
        {
            if (!(_Zone_fill_colour == value))
            {
                this.SendPropertyChanging();
                _Zone_fill_colour = value;
                this.SendPropertyChanged("Zone_fill_colour");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public int Zone_connector_colour
    {
        get
        {
            return _Zone_connector_colour;
        }

        set
        {
            if (!(_Zone_connector_colour == value))
            {
                this.SendPropertyChanging();
                _Zone_connector_colour = value;
                this.SendPropertyChanged("Zone_connector_colour");
            }
        }
    }

    /// <summary>
    /// Stored as an int rather than a bool, so it can hold more than on or off; the setter does not
    /// limit it to any range.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public int Circulating_lane_arrows
    {
        get
        {
            return _Circulating_lane_arrows;
        }
        
        set
        {
            if (!(_Circulating_lane_arrows == value))
            {
                this.SendPropertyChanging();
                _Circulating_lane_arrows = value;
                this.SendPropertyChanged("Circulating_lane_arrows");
            }

        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Show_outputdata_diff_version_message
    {
        get
        {
            return _Show_outputdata_diff_version_message;
        }

        set
        {
            // Like the other flags, a repeated assignment of the same bool is ignored, so toggling
            // true to true sends nothing.
            if (!(_Show_outputdata_diff_version_message == value))
            {
                this.SendPropertyChanging();
                _Show_outputdata_diff_version_message = value;
                this.SendPropertyChanged("Show_outputdata_diff_version_message");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Show_route_movements
    {
        get
        {
            return _Show_route_movements;
        }

        set
        {
            if (!(_Show_route_movements == value))
            {
                this.SendPropertyChanging();
                _Show_route_movements = value;
                this.SendPropertyChanged("Show_route_movements");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Use_break_lines
    {
        get 
        {
            return _Use_break_lines;
        }

        set
        {
            // Changing this flag only updates the stored bool and sends the two notifications; the
            // setter itself touches no other setting.
            if (!(_Use_break_lines == value))
            {
                this.SendPropertyChanging();
                _Use_break_lines = value;
                this.SendPropertyChanged("Use_break_lines");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Show_duplicated_siteID_message
    {
        get
        {
            return _Show_duplicated_siteID_message;
        }

        set
        {
            if (!(_Show_duplicated_siteID_message == value))
            {
                this.SendPropertyChanging();
                _Show_duplicated_siteID_message = value;
                this.SendPropertyChanged("Show_duplicated_siteID_message");
            }
        }
    }

    /// <summary>
    /// Stored as a single int; the setter places no bounds on it and does not check it against any
    /// list of column orders.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public int Movement_display_column_order
    {
        get
        {
            return _Movement_display_column_order;
        }
        set
        {
            if (!(_Movement_display_column_order == value))
            {
                this.SendPropertyChanging();
                _Movement_display_column_order = value;
                this.SendPropertyChanged("Movement_display_column_order");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public bool Show_diagnostic_popup_message
    {
        get 
        {
            return _Show_diagnostic_popup_message;
        }
        
        set
        {
            // The changing call happens before the write, so the old value of this flag is still
            // in place while SendPropertyChanging runs.
            if (!(_Show_diagnostic_popup_message == value))
            {
                this.SendPropertyChanging();
                _Show_diagnostic_popup_message = value;
                this.SendPropertyChanged("Show_diagnostic_popup_message");
            }

        }

    }

    /// <summary>
    /// Naming_suffix_option and ID_suffix_option are separate ints with separate fields; setting
    /// one never changes or notifies the other.
    /// </summary>
    [System.Runtime.Serialization.DataMember]
    public int Naming_suffix_option
    {
        get 
        {
            return _Naming_suffix_option;
        }

        set
        {
            if (!(_Naming_suffix_option == value))
            {
                this.SendPropertyChanging();
                _Naming_suffix_option = value;
                this.SendPropertyChanged("Naming_suffix_option");
            }
        }
    }

    [System.Runtime.Serialization.DataMember]
    public int ID_suffix_option
    {
        get
        {
            return _ID_suffix_option;
        }

        set
        {
            // For example, setting 2 when the field holds 2 does nothing, while setting 3 calls
            // SendPropertyChanging, stores 3, then calls SendPropertyChanged with
            // "ID_suffix_option".
            if (!(_ID_suffix_option == value))
            {
                this.SendPropertyChanging();
                _ID_suffix_option = value;
                this.SendPropertyChanged("ID_suffix_option");
            }
        }
    }

}
