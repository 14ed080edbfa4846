/*
 * Holds a group of user display and import settings as properties of the Option class. Each
 * property is serialisable and raises change notifications. Every setter follows one pattern: it
 * compares the new value with its private field, and only when they differ does it call
 * SendPropertyChanging, store the value, then call SendPropertyChanged with the property's name.
 * Because of this order, listeners see the old value during the changing event and the new one
 * after it. Assigning an equal value does nothing and raises no events.
 */
using System.Runtime.Serialization;
using System.ComponentModel;
using System.Xml.Serialization;

using AlroVex.SI.UI;

namespace AlroVex.SI.UI.UserSettings {
  public partial class Option: INotifyPropertyChanging, INotifyPropertyChanged {

    /// <summary>
    /// The DataMember attribute marks this value as a serialised member, so it is written and read
    /// back along with the class's other marked properties.
    /// </summary>
    [DataMember]
    public int Time_distance_direction {
      get { return _Time_distance_direction; }
      set {
        // The equality check stops repeated assignments, such as a binding writing back the same
        // value, from raising events. For example, setting 3 when the field already holds 3 leaves
        // everything untouched.
        if (_Time_distance_direction != value) {
          // SendPropertyChanging is raised before the field changes so that subscribers can still
          // read the old value.
          SendPropertyChanging();
          _Time_distance_direction = value;
          // The name passed here is a literal string that must match the property name exactly. If
          // the property is renamed without updating this string, listeners that filter by name
          // will miss the change.
          SendPropertyChanged("Time_distance_direction");
        }
      }
    }

    [DataMember]
    public int Movement_signal_timing_display_option {
      get { return _Movement_signal_timing_display_option; }
      set {
        if (_Movement_signal_timing_display_option != value) {
          SendPropertyChanging();
          _Movement_signal_timing_display_option = value;
          SendPropertyChanged("Movement_signal_timing_display_option");
        }
      }
    }

    /// <summary>
    /// The pedestrian style and colour settings from here on are plain integers, and their setters
    /// do no range check. Any int, including a negative one, is stored and announced.
    /// </summary>
    [DataMember]
    public int Pedestrian_signalised_line_style {
      get { return _Pedestrian_signalised_line_style; }
      set {
        if (_Pedestrian_signalised_line_style != value) {
          SendPropertyChanging();
          _Pedestrian_signalised_line_style = value;
          SendPropertyChanged("Pedestrian_signalised_line_style");
        }
      }
    }

    [DataMember]
    public int Pedestrian_signalised_line_colour {
      get { return _Pedestrian_signalised_line_colour; }
      set {
        if (_Pedestrian_signalised_line_colour != value) {
          SendPropertyChanging();
          _Pedestrian_signalised_line_colour = value;
          SendPropertyChanged("Pedestrian_signalised_line_colour");
        }
      }
    }

    [DataMember]
    public int Pedestrian_signalised_fill_style {
      get { return _Pedestrian_signalised_fill_style; }
      set {
        if (_Pedestrian_signalised_fill_style != value) {
          SendPropertyChanging();
          _Pedestrian_signalised_fill_style = value;
          SendPropertyChanged("Pedestrian_signalised_fill_style");
        }
      }
    }

    [DataMember]
    public int Pedestrian_signalised_fill_colour {
      get { return _Pedestrian_signalised_fill_colour; }
      set {
        if (_Pedestrian_signalised_fill_colour != value) {
          SendPropertyChanging();
          _Pedestrian_signalised_fill_colour = value;
          SendPropertyChanged("Pedestrian_signalised_fill_colour");
        }
      }
    }

    [DataMember]
    public int Pedestrian_signalised_zebra_colour {
      get { return _Pedestrian_signalised_zebra_colour; }
      set {
        if (_Pedestrian_signalised_zebra_colour != value) {
          SendPropertyChanging();
          _Pedestrian_signalised_zebra_colour = value;
          SendPropertyChanged("Pedestrian_signalised_zebra_colour");
        }
      }
    }

    [DataMember]
    public int Pedestrian_sign_line_style {
      get { return _Pedestrian_sign_line_style; }
      set {
        if (_Pedestrian_sign_line_style != value) {
          SendPropertyChanging();
          _Pedestrian_sign_line_style = value;
          SendPropertyChanged("Pedestrian_sign_line_style");
        }
      }
    }

    [DataMember]
    public int Pedestrian_sign_line_colour {
      get { return _Pedestrian_sign_line_colour; }
      set {
        if (_Pedestrian_sign_line_colour != value) {
          SendPropertyChanging();
          _Pedestrian_sign_line_colour = value;
          SendPropertyChanged("Pedestrian_sign_line_colour");
        }
      }
    }

    [DataMember]
    public int Pedestrian_sign_fill_style {
      get { return _Pedestrian_sign_fill_style; }
      set {
        if (_Pedestrian_sign_fill_style != value) {
          SendPropertyChanging();
          _Pedestrian_sign_fill_style = value;
          SendPropertyChanged("Pedestrian_sign_fill_style");
        }
      }
    }

    [DataMember]
    public int Pedestrian_sign_fill_colour {
      get { return _Pedestrian_sign_fill_colour; }
      set {
        if (_Pedestrian_sign_fill_colour != value) {
          SendPropertyChanging();
          _Pedestrian_sign_fill_colour = value;
          SendPropertyChanged("Pedestrian_sign_fill_colour");
        }
      }
    }

    /// <summary>
    /// Each setter announces only its own property name, so listeners that filter by name see just
    /// the setting that actually changed, even when several related settings are edited together.
    /// </summary>
    [DataMember]
    public int Pedestrian_sign_zebra_colour {
      get { return _Pedestrian_sign_zebra_colour; }
      set {
        if (_Pedestrian_sign_zebra_colour != value) {
          SendPropertyChanging();
          _Pedestrian_sign_zebra_colour = value;
          SendPropertyChanged("Pedestrian_sign_zebra_colour");
        }
      }
    }

    /// <summary>
    /// As a bool, this setting raises events only when it flips between true and false.
    /// </summary>
    [DataMember]
    public bool Show_central_island_diameter {
      get { return _Show_central_island_diameter; }
      set {
        if (_Show_central_island_diameter != value) {
          SendPropertyChanging();
          _Show_central_island_diameter = value;
          SendPropertyChanged("Show_central_island_diameter");
        }
      }
    }

    [DataMember]
    public string Most_recent_map_file {
      get { return _Most_recent_map_file; }
      set {
        // For this string, the inequality test compares contents rather than references, so
        // assigning an equal string raises no events. Null is accepted and differs from an empty
        // string, so switching between the two does raise events.
        if (_Most_recent_map_file != value) {
          SendPropertyChanging();
          _Most_recent_map_file = value;
          SendPropertyChanged("Most_recent_map_file");
        }
      }
    }

    /// <summary>
    /// Like the other import settings that follow, this integer is stored without validation, and
    /// its meaning is left to the code that reads it.
    /// </summary>
    [DataMember]
    public int Import_network_option {
      get { return _Import_network_option; }
      set {
        if (_Import_network_option != value) {
          SendPropertyChanging();
          _Import_network_option = value;
          SendPropertyChanged("Import_network_option");
        }
      }
    }

    [DataMember]
    public int Import_site_option {
      get { return _Import_site_option; }
      set {
        if (_Import_site_option != value) {
          SendPropertyChanging();
          _Import_site_option = value;
          SendPropertyChanged("Import_site_option");
        }
      }
    }

    [DataMember]
    public int Import_site_volume_bin_option {
      get { return _Import_site_volume_bin_option; }
      set {
        if (_Import_site_volume_bin_option != value) {
          SendPropertyChanging();
          _Import_site_volume_bin_option = value;
          SendPropertyChanged("Import_site_volume_bin_option");
        }
      }
    }

    /// <summary>
    /// This is the last setting in the group and keeps the same compare, notify, store, notify
    /// order as the others.
    /// </summary>
    [DataMember]
    public int Import_assign_volume_bin_option {
      get { return _Import_assign_volume_bin_option; }
      set {
        if (_Import_assign_volume_bin_option != value) {
          SendPropertyChanging();
          _Import_assign_volume_bin_option = value;
          SendPropertyChanged("Import_assign_volume_bin_option");
        }
      }
    }

  }

}
