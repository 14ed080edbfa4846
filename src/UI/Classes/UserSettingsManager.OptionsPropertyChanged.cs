/*
 * Turns changes to the user options object and to the MRU list into static notifications and
 * context updates. UserOptions_PropertyChanged maps each known property name to one raise method.
 * Each raise method fires its static event with a null sender and a new EventArgs, so subscribers
 * learn what kind of option changed but must read the new value themselves.
 * _mrulist_CollectionChanged copies single-item adds and removes from the observable list into
 * _context.Mrulists. The public On_Options_* raisers are not reached from the switch and fire only
 * when other code calls them.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using System.Text.Json.Nodes;

using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        #region On User Value Changed Events

        /// <summary>
        /// Handles PropertyChanged from the options object by picking a raise method from the
        /// property name. Matching is exact and case-sensitive, so "volume_entry_method" or any
        /// name not listed raises nothing. A null PropertyName matches no case, which also covers a
        /// notification that means "all properties changed".
        /// </summary>
        static void UserOptions_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // Every case builds a fresh EventArgs, and no case falls through to another raise
                // method, so one property change fires at most one event.
                case "Max_Number_Routes_Trip_Performance":
                    OnMax_Number_Routes_Trip_Performance_Changed(new EventArgs());
                    break;

                case "Is_Assign_Volume_Mode":
                    OnIs_Assign_Volume_Mode_Changed(new EventArgs());
                    break;
                case "Volume_entry_method":
                    OnVolumeEntryMethodChanged(new EventArgs());
                    break;
                case "Circulating_lane_lines":
                    OnCirculating_Lane_LinesChanged(new EventArgs());
                    break;
                case "Circulating_lane_arrows":
                    On_Circulating_Lane_ArrowsChanged(new EventArgs());
                    break;
                case "Model_signature":
                    OnModelSignatureChanged(new EventArgs());
                    break;
                case "Show_unit_conflict_message":
                    OnShow_Unit_Conflict_MessageChanged(new EventArgs());
                    break;
                case "Show_all_short_lanes_to_full_confirmation":
                    OnShow_All_Short_Lanes_To_Full_ConfirmationChanged(new EventArgs());
                    break;
                // Three property names share one raise method, so a change to any of them raises
                // the island and other areas colour event, and subscribers cannot tell which
                // colour changed.
                case "Island_and_other_area_colour":
                case "Zone_fill_colour":
                case "Zone_connector_colour":
                    OnIslandAndOtherAreasColourChanged(new EventArgs());
                    break;
                case "Centre_island_colour":
                    OnCentreIslandColourChanged(new EventArgs());
                    break;
                case "Splitter_island_colour":
                    OnSplitterIslandColourChanged(new EventArgs());
                    break;
                case "NonRouStripIslandColour":
                    OnNonRouStripIslandColourChanged(new EventArgs());
                    break;
                case "Movement_display_column_order":
                    OnMovementDisplayColumnOrderChanged(new EventArgs());
                    break;
                case "Show_road_names":
                    OnShow_Road_Names_Changed(new EventArgs());
                    break;
                case "Show_route_movements":
                    OnShow_Route_Movements_Changed(new EventArgs());
                    break;
                case "Draw_elliptical_rou_as_circular":
                    OnDraw_elliptical_rou_as_circular_Changed(new EventArgs());
                    break;
                case "Show_all_arrival_types_three_confirmation":
                    OnShow_All_Arrival_Types_Three_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_free_queues_zero_confirmation":
                    OnShow_All_Free_Queues_Zero_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_parking_manoeuvres_zero_confirmation":
                    OnShow_All_Parking_Manoeuvres_Zero_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_busses_stopping_zero_confirmation":
                    OnShow_All_Busses_Stopping_Zero_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_utilisation_ratios_100_confirmation":
                    OnShow_All_Utilisation_Ratios_100_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_capacity_model_confirmation":
                    OnShow_Capacity_Model_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_lane_types_normal_confirmation":
                    OnShow_All_Lane_Types_Normal_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_do_you_want_to_save_confirmation":
                    OnShow_Do_You_Want_To_Save_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_veh_movementid_reset_confirmation":
                    OnShow_All_Veh_MovementId_Reset_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_all_ped_movementid_reset_confirmation":
                    OnShow_All_Ped_MovementId_Reset_ConfirmationChanged(new EventArgs());
                    break;
                case "Show_project_open_process_all_confirmation":
                    OnShow_Project_Open_Process_All_ConfirmationChanged(new EventArgs());
                    break;
            }
        }

        /// <summary>
        /// Mirrors the MRU observable list into _context.Mrulists so that list edits reach the data
        /// context. Only the first element of NewItems or OldItems is used. A notification carrying
        /// several items therefore records just its first one. The "as Mrulist" cast gives null for
        /// an item of another type, and that null is what gets passed on.
        /// </summary>
        static void _mrulist_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            //Mrulist
            switch (e.Action)
            {
                // For Add, NewItems holds the inserted entries, and element 0 is the one that was
                // added.
                case NotifyCollectionChangedAction.Add:
                    _context.Mrulists.Add(e.NewItems[0] as Mrulist);
                    break;

                // For Remove, OldItems holds the removed entries, and element 0 is the one taken
                // out.
                case NotifyCollectionChangedAction.Remove:
                    _context.Mrulists.Remove(e.OldItems[0] as Mrulist);
                    break;

                // Replace, Move and Reset leave _context.Mrulists as it was. For example, clearing
                // the observable list raises Reset, and the context keeps all of its entries.
                case NotifyCollectionChangedAction.Replace:
                case NotifyCollectionChangedAction.Move:
                case NotifyCollectionChangedAction.Reset:
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks for subscribers first, because invoking an event that has none would throw a
        /// NullReferenceException. The sender is null because the class is static and has no
        /// instance to pass.
        /// </summary>
        private static void OnVolumeEntryMethodChanged(EventArgs e)
        {
            if (VolumeEntryMethodChanged != null) { VolumeEntryMethodChanged(null, e); }
        }

        //Model Signature Changed
        static void OnModelSignatureChanged(EventArgs e)
        {
            // Raised when the "Model_signature" property changes, and only through the switch
            // above.
            if (ModelSignatureChanged != null) { ModelSignatureChanged(null, e); }
        }

        /// <summary>
        /// Follows the same pattern as the other raisers, but no case in the switch calls it.
        /// </summary>
        private static void OnDetailedTableOptionsChanged(EventArgs e)
        {
            if (DetailedTableOptionsChanged != null) { DetailedTableOptionsChanged(null, e); }
        }

        /// <summary>
        /// Lets code outside this class raise the output reports event directly, with a null sender
        /// like every other raiser here.
        /// </summary>
        public static void On_Options_Output_Reports_Changed(EventArgs e)
        {
            if (Options_Output_Reports_Changed != null) { Options_Output_Reports_Changed(null, e); }
        }

        /// <summary>
        /// Called directly by other code, because no property name in the switch leads here.
        /// </summary>
        public static void On_Options_Movement_Displays_Changed(EventArgs e)
        {
            if (Options_Movement_Displays_Changed != null) { Options_Movement_Displays_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Lane_Displays_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Lane_Displays_Changed(EventArgs e)
        {
            if (Options_Lane_Displays_Changed != null) { Options_Lane_Displays_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Approach_Displays_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Approach_Displays_Changed(EventArgs e)
        {
            if (Options_Approach_Displays_Changed != null) { Options_Approach_Displays_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Graph_Displays_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Graph_Displays_Changed(EventArgs e)
        {
            if (Options_Graph_Displays_Changed != null) { Options_Graph_Displays_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Variable_Runs_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Variable_Runs_Changed(EventArgs e)
        {
            if (Options_Variable_Runs_Changed != null) { Options_Variable_Runs_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Assign_Performance_ODs_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Assign_Performance_ODs_Changed(EventArgs e)
        {
            if (Options_Assign_Performance_ODs_Changed != null) { Options_Assign_Performance_ODs_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Assign_OD_Trip_Displays_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Assign_OD_Trip_Displays_Changed(EventArgs e)
        {
            if (Options_Assign_OD_Trip_Displays_Changed != null) { Options_Assign_OD_Trip_Displays_Changed(null, e); }
        }

        /// <summary>
        /// Despite the plural in the method name, this raises Options_Volume_Display_Changed, which
        /// is the name subscribers must attach to.
        /// </summary>
        public static void On_Options_Volume_Displays_Changed(EventArgs e)
        {
            if (Options_Volume_Display_Changed != null) { Options_Volume_Display_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Desire_Lines_Display_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Desire_Lines_Display_Changed(EventArgs e)
        {
            if (Options_Desire_Lines_Display_Changed != null) { Options_Desire_Lines_Display_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_GA_Trips_Display_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_GA_Trips_Display_Changed(EventArgs e)
        {
            if (Options_GA_Trips_Display_Changed != null) { Options_GA_Trips_Display_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Signal_Timing_Output_Changed only when it has subscribers.
        /// </summary>
        public static void On_Options_Signal_Timing_Output_Changed(EventArgs e)
        {
            if (Options_Signal_Timing_Output_Changed != null) { Options_Signal_Timing_Output_Changed(null, e); }
        }

        /// <summary>
        /// Fires Options_Pedestrian_Person_Output_Changed only when it has subscribers, again with
        /// a null sender.
        /// </summary>
        public static void On_Options_Pedestrian_Person_Output_Changed(EventArgs e)
        {
            if (Options_Pedestrian_Person_Output_Changed != null) { Options_Pedestrian_Person_Output_Changed(null, e); }
        }
        #endregion
    }
}
