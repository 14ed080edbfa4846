/*
 * Holds user preference values as a serializable object that reports changes to bound listeners.
 * Each property setter compares the incoming value with its backing field and, only when they
 * differ, raises PropertyChanging, stores the value, then raises PropertyChanged with the
 * property's name. Model_signature goes one step further and persists itself through
 * UserSettingsManager after the change notification. The constructor assigns a default combined
 * PDF filename, then calls Initialize.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Ink;
using Application = System.Windows.Application;

namespace AlroVex.SI.UI.UserSettings
{
	[DataContract]
	public partial class Option : INotifyPropertyChanging, INotifyPropertyChanged
	{
		#region Fields

		/// <summary>
		/// Static, so this single args instance is shared by every Option object rather than
		/// created per change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs;
		/// <summary>
		/// Writing this field directly skips both notifications and the save done in
		/// OnModel_signatureChanged, so change it through the property.
		/// </summary>
		private string _Model_signature;
		private int _Volume_entry_method;
		private bool _Open_last_project_at_startup;
		private bool _Auto_import_custom_models;
		private int _Circulating_lane_lines;
		private bool _Show_capacity_model_confirmation;
		private bool _Show_all_lane_types_normal_confirmation;
		private bool _Show_all_short_lanes_to_full_confirmation;
		private bool _Show_all_utilisation_ratios_100_confirmation;
		private bool _Show_all_busses_stopping_zero_confirmation;
		private bool _Show_all_parking_manoeuvres_zero_confirmation;
		private bool _Show_all_free_queues_zero_confirmation;
		private bool _Show_project_open_process_all_confirmation;
		private bool _Show_all_arrival_types_three_confirmation;
		private bool _Show_all_veh_movementid_reset_confirmation;
		private bool _Show_all_ped_movementid_reset_confirmation;
		private bool _Show_do_you_want_to_save_confirmation;
		private bool _Show_unit_conflict_message;
		private bool _Show_all_input_dialog_tooltips;
		private int _Centre_island_colour;
		private int _Splitter_island_colour;
		private int _Island_and_other_area_colour;
		private int _Zone_fill_colour;
		private int _Zone_connector_colour;
		private int _Circulating_lane_arrows;
		private bool _Show_outputdata_diff_version_message;
		private bool _Show_route_movements;
		private bool _Show_duplicated_siteID_message;
		private int _Movement_display_column_order;
		private bool _Show_diagnostic_popup_message;
		private int _Naming_suffix_option;
		private int _ID_suffix_option;
		/// <summary>
		/// Held as an enum rather than an int like most other option fields here.
		/// </summary>
		private enumSIIDSeparatorOptions _ID_separator_option;
		private enumSIDuplicateIDSuffix _Duplicate_suffix_option;
		private int _New_item_placement_option;
		private bool _Show_network_road_level_message;
		private bool _Show_site_export_message;
		private bool _Show_network_export_message;
		private bool _Show_interactive_offsets_warning;
		private bool _Is_movement_display_in_classic_format;
		private bool _Is_in_dialog_displays_auto_opened;
		private bool _Is_site_output_pane_visible;
		private bool _Is_site_display_popup_opened;
		private bool _Is_network_display_popup_opened;
		private bool _Is_assign_network_display_popup_opened;
		private bool _Combine_output_pdf;
		private int _Output_pdf_select_reports_option;
		private int _Output_pdf_page_size_option;
		private int _Output_pdf_page_orientation_option;
		private bool _Time_distance_include_reverse;
		private int _Time_distance_direction;
		private int _Movement_signal_timing_display_option;
		private int _Pedestrian_signalised_line_style;
		private int _Pedestrian_signalised_line_colour;
		private int _Pedestrian_signalised_fill_style;
		private int _Pedestrian_signalised_fill_colour;
		private int _Pedestrian_signalised_zebra_colour;
		private int _Pedestrian_sign_line_style;
		private int _Pedestrian_sign_line_colour;
		private int _Pedestrian_sign_fill_style;
		private int _Pedestrian_sign_fill_colour;
		private int _Pedestrian_sign_zebra_colour;
		private bool _Show_central_island_diameter;
		private string _Most_recent_map_file;
		private int _Import_network_option;
		private int _Import_site_option;
		private int _Import_site_volume_bin_option;
		private int _Import_assign_volume_bin_option;
		private bool _Show_lane_lengths;
		private bool _Show_road_names;
		private bool _Show_site_id;
		private bool _Show_north_arrow;
		private bool _Show_tooltips;
		private bool _Show_quick_access_toolbar;
		private bool _Draw_elliptical_rou_as_circular;
		private bool _Use_break_lines;
		/// <summary>
		/// Site and network template modes are stored separately, so changing one leaves the other
		/// unchanged.
		/// </summary>
		private enumSITemplateDisplayMode _site_Template_Display_Mode;
		private enumSITemplateDisplayMode _network_Template_Display_Mode;
		private bool _IsAssignVolumeMode;
		private int _MaxNumberRoutesTripPerformance;
		private bool _Show_peds_default_volume_message;
		private bool _Show_all_output_reports_opening_message;
		private bool _Show_scenario_changed_in_volumes_message;
		private bool _Show_new_assign_volume_bin_created_message;
		private bool _Show_save_before_process_assign_network_warning;
		private bool _Show_select_new_volume_bin_warning_message;
		private bool _Force_Software_Rendering;
		private int _New_volume_bin_zone_count;
		private PropertyChangingEventHandler propertyChangingHandler;
		private PropertyChangedEventHandler propertyChangedHandler;
		private int _Output_pdf_destination_folder_option;
		/// <summary>
		/// Unlike the combined filename below, this path is given no value in the constructor.
		/// </summary>
		private string _OutputPdfDestinationPath;
		/// <summary>
		/// Starts as "NewReport", assigned in the constructor.
		/// </summary>
		private string _OutputPdfCombinedFilename;

		#endregion

		#region Constructor

		/// <summary>
		/// Because the filename default is assigned before Initialize runs, any value Initialize
		/// gives the same field replaces it.
		/// </summary>
		public Option()
		{
			// Assigned to the field directly, so no change events are raised during construction.
			_OutputPdfCombinedFilename = "NewReport";
			Initialize();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Because the class carries DataContract, only members marked DataMember take part in
		/// serialization; this property's value is written and read by name.
		/// </summary>
		[DataMember]
		public string Model_signature
		{
			get { return _Model_signature; }
			set
			{
				// String != compares values, not references: null to null is no change, but null
				// to "" counts as a change and raises both events.
				if (_Model_signature != value)
				{
					// Raised before the assignment, so a Changing listener can still read the old
					// value through the getter.
					SendPropertyChanging();
					_Model_signature = value;
					// The literal must match the property name exactly or bindings listening for
					// this property will not refresh.
					SendPropertyChanged("Model_signature");
					// Runs after PropertyChanged, so the save happens once per real change.
					// Setting the same signature again fires no events and does no save.
					OnModel_signatureChanged();
				}
			}
		}

		/// <summary>
		/// An int option using the same guard. Example: setting 2 when the field already holds 2
		/// raises nothing; setting 3 raises Changing, stores 3, then raises Changed.
		/// </summary>
		[DataMember]
		public int Volume_entry_method
		{
			get { return _Volume_entry_method; }
			set
			{
				if (_Volume_entry_method != value)
				{
					SendPropertyChanging();
					_Volume_entry_method = value;
					SendPropertyChanged("Volume_entry_method");
				}
			}
		}

		/// <summary>
		/// Assigning the current bool again is a no-op; only an actual toggle notifies.
		/// </summary>
		[DataMember]
		public bool Open_last_project_at_startup
		{
			get { return _Open_last_project_at_startup; }
			set
			{
				if (_Open_last_project_at_startup != value)
				{
					SendPropertyChanging();
					_Open_last_project_at_startup = value;
					SendPropertyChanged("Open_last_project_at_startup");
				}
			}
		}

		[DataMember]
		public bool Auto_import_custom_models
		{
			get { return _Auto_import_custom_models; }
			set
			{
				if (_Auto_import_custom_models != value)
				{
					SendPropertyChanging();
					_Auto_import_custom_models = value;
					SendPropertyChanged("Auto_import_custom_models");
				}
			}
		}

		/// <summary>
		/// Stored as a plain int with no range check, so any value reaches the field and is
		/// serialized as given.
		/// </summary>
		[DataMember]
		public int Circulating_lane_lines
		{
			get { return _Circulating_lane_lines; }
			set
			{
				if (_Circulating_lane_lines != value)
				{
					SendPropertyChanging();
					_Circulating_lane_lines = value;
					SendPropertyChanged("Circulating_lane_lines");
				}
			}
		}

		/// <summary>
		/// From here on, each bool setting uses the same guard, so a data binding that writes back
		/// an unchanged value stays silent.
		/// </summary>
		[DataMember]
		public bool Show_capacity_model_confirmation
		{
			get { return _Show_capacity_model_confirmation; }
			set
			{
				if (_Show_capacity_model_confirmation != value)
				{
					SendPropertyChanging();
					_Show_capacity_model_confirmation = value;
					SendPropertyChanged("Show_capacity_model_confirmation");
				}
			}
		}

		/// <summary>
		/// No property depends on another: each setter touches only its own field and raises only
		/// its own name.
		/// </summary>
		[DataMember]
		public bool Show_all_lane_types_normal_confirmation
		{
			get { return _Show_all_lane_types_normal_confirmation; }
			set
			{
				if (_Show_all_lane_types_normal_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_lane_types_normal_confirmation = value;
					SendPropertyChanged("Show_all_lane_types_normal_confirmation");
				}
			}
		}

		[DataMember]
		public bool Show_all_short_lanes_to_full_confirmation
		{
			get { return _Show_all_short_lanes_to_full_confirmation; }
			set
			{
				if (_Show_all_short_lanes_to_full_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_short_lanes_to_full_confirmation = value;
					SendPropertyChanged("Show_all_short_lanes_to_full_confirmation");
				}
			}
		}

		/// <summary>
		/// Only the property name string and the field differ from the setters above; a mismatched
		/// name here would notify for the wrong property.
		/// </summary>
		[DataMember]
		public bool Show_all_utilisation_ratios_100_confirmation
		{
			get { return _Show_all_utilisation_ratios_100_confirmation; }
			set
			{
				if (_Show_all_utilisation_ratios_100_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_utilisation_ratios_100_confirmation = value;
					SendPropertyChanged("Show_all_utilisation_ratios_100_confirmation");
				}
			}
		}

		[DataMember]
		public bool Show_all_busses_stopping_zero_confirmation
		{
			get { return _Show_all_busses_stopping_zero_confirmation; }
			set
			{
				if (_Show_all_busses_stopping_zero_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_busses_stopping_zero_confirmation = value;
					SendPropertyChanged("Show_all_busses_stopping_zero_confirmation");
				}
			}
		}

		/// <summary>
		/// Serialized under the property name, so renaming the property changes the stored name
		/// too.
		/// </summary>
		[DataMember]
		public bool Show_all_parking_manoeuvres_zero_confirmation
		{
			get { return _Show_all_parking_manoeuvres_zero_confirmation; }
			set
			{
				if (_Show_all_parking_manoeuvres_zero_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_parking_manoeuvres_zero_confirmation = value;
					SendPropertyChanged("Show_all_parking_manoeuvres_zero_confirmation");
				}
			}
		}

		[DataMember]
		public bool Show_all_free_queues_zero_confirmation
		{
			get { return _Show_all_free_queues_zero_confirmation; }
			set
			{
				if (_Show_all_free_queues_zero_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_free_queues_zero_confirmation = value;
					SendPropertyChanged("Show_all_free_queues_zero_confirmation");
				}
			}
		}

		/// <summary>
		/// Same compare, notify, assign, notify order as the other bool settings.
		/// </summary>
		[DataMember]
		public bool Show_project_open_process_all_confirmation
		{
			get { return _Show_project_open_process_all_confirmation; }
			set
			{
				if (_Show_project_open_process_all_confirmation != value)
				{
					SendPropertyChanging();
					_Show_project_open_process_all_confirmation = value;
					SendPropertyChanged("Show_project_open_process_all_confirmation");
				}
			}
		}

		[DataMember]
		public bool Show_all_arrival_types_three_confirmation
		{
			get { return _Show_all_arrival_types_three_confirmation; }
			set
			{
				if (_Show_all_arrival_types_three_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_arrival_types_three_confirmation = value;
					SendPropertyChanged("Show_all_arrival_types_three_confirmation");
				}
			}
		}

		/// <summary>
		/// Like every setter shown except Model_signature, no action runs after the Changed
		/// notification.
		/// </summary>
		[DataMember]
		public bool Show_all_veh_movementid_reset_confirmation
		{
			get { return _Show_all_veh_movementid_reset_confirmation; }
			set
			{
				if (_Show_all_veh_movementid_reset_confirmation != value)
				{
					SendPropertyChanging();
					_Show_all_veh_movementid_reset_confirmation = value;
					SendPropertyChanged("Show_all_veh_movementid_reset_confirmation");
				}
			}
		}

		#endregion

		#region Support Methods

		/// <summary>
		/// Called only from the Model_signature setter, once the field already holds the new value
		/// and PropertyChanged has been raised.
		/// </summary>
		private void OnModel_signatureChanged()
		{

			// Reads through the getter, which now returns the new value. If this call throws, the
			// exception leaves the setter after the field is already updated and listeners have
			// already been told.
			UserSettingsManager.SaveModelSignature(Model_signature);
		}

		#endregion
	}
}
