/*
 * Raises the change notifications for user options, intersection layout colours and lane markings,
 * standard report settings, and a set of confirmation and display toggles. Each raiser passes the
 * caller's EventArgs unchanged to the handlers attached to one matching static event, and does
 * nothing when no handlers are attached. Because the class is static, every event is raised with a
 * null sender, so handlers can tell sources apart only by which event they are attached to. The
 * layout raisers then call UpdateLayoutOptions, after all subscribers have returned and even when
 * there are none. The public raisers can be called from outside the class, and the private ones
 * only from within UserSettingsManager.
 */
using System;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// class provides centralized location for all general user setting changes happening
    /// and provides central handles and triggers for specific settings changes
    /// </summary>
    public static partial class UserSettingsManager
    {

        #region IMPORTANT USER CHANGES CENTRAL HANDLES, TRIGGERS ...         
        
        #region GENERAL OPTIONS HANDLERS and EVENTS
        // ========Options================
        public static void On_Options_Highlight_Special_Results_Changed(EventArgs e)
        {
            // Invoking an event with no subscribers would throw a NullReferenceException, so every
            // raiser here checks for null before invoking.
            if(Options_Highlight_Special_Results_Changed!=null)
            {
                // The sender is null because a static class has no instance to pass.
                Options_Highlight_Special_Results_Changed(null, e);
            }
        }

        /// <summary>
        /// The method name says LegOrder_Settings, but the event it raises is
        /// Options_LegOrder_Changed.
        /// </summary>
        public static void On_Options_LegOrder_Settings_Changed(EventArgs e)
        {
            if(Options_LegOrder_Changed!=null)
            {
                Options_LegOrder_Changed(null, e);
            }
        }
        #endregion
        /// <summary>
        /// This raiser follows the same raise-if-subscribed pattern as the ones above it, with a
        /// null sender and the caller's EventArgs.
        /// </summary>
        public static void On_Options_AssignDisplayRouteOptions_Changed(EventArgs e)
        {
            if(Options_AssignDisplayRouteOptions_Changed != null) 
            {
                Options_AssignDisplayRouteOptions_Changed(null, e);
            }
        }

        /// <summary>
        /// Handlers of Options_Route_Output_Changed receive only the EventArgs, so any new route
        /// output values must be read from elsewhere.
        /// </summary>
        public static void On_Options_Route_Output_Changed(EventArgs e)
        {
            if(Options_Route_Output_Changed != null)
            {
                Options_Route_Output_Changed(null, e);
            }    
        }
        #region OPTIONS - INTERSECTION LAYOUT SETTINGS - CHANGE HANDLE, ETC
        /// <summary>
        /// This raiser is public and does not call UpdateLayoutOptions, unlike the private colour
        /// and lane raisers that follow.
        /// </summary>
        public static void On_Options_Intersection_Layout_Changed(EventArgs e)
        {
            if (Options_Intersection_Layout_Changed!= null)
            {
                Options_Intersection_Layout_Changed(null, e);
            }            
        }
        #region WHEN CIRCULATING LANE LINE SETTINGS CHANGED
        /// <summary>
        /// Being private, this raiser can only be reached from inside UserSettingsManager.
        /// </summary>
        private static void OnCirculating_Lane_LinesChanged(EventArgs e)
        {
            if (CirculatingLaneLinesChanged != null)
            {
                CirculatingLaneLinesChanged(null, e);
            }
            // This call sits outside the null check, so the layout refresh happens on every
            // lane-line change even with no subscribers, and only after every handler has
            // returned.
            UpdateLayoutOptions();
        }
        #endregion
        #region WHEN CIRCULATING LANE ARROWS OPTIONS CHANGED
        private static void On_Circulating_Lane_ArrowsChanged(EventArgs e)
        {
            if(CirculatingLaneArrowsChanged!=null)
            {
                CirculatingLaneArrowsChanged(null, e);
            }
            // Subscribers run first and the refresh follows, in the same order as for lane lines.
            UpdateLayoutOptions();
        }
        #endregion
        #region WHEN NON ROU STRIP ISLAND COLOUR CHANGED
        private static void OnNonRouStripIslandColourChanged(EventArgs e)
        {
            if(NonRouStripIslandColourChanged !=null)
            {
                NonRouStripIslandColourChanged(null, e);
            }
            // The refresh runs whether or not a handler is attached to
            // NonRouStripIslandColourChanged.
            UpdateLayoutOptions();
        }
        #endregion
        #region WHEN CENTRE ISLAND ISLAND COLOUR CHANGED
        private static void OnCentreIslandColourChanged(EventArgs e)
        {
            if(CentreIslandColourChanged != null)
            {
                CentreIslandColourChanged(null, e);
            }
            // This call keeps the same order: the event is raised first, then UpdateLayoutOptions
            // runs.
            UpdateLayoutOptions();
        }
        #endregion
        #region WHENS SPLITTER ISLAND COLOUR CHANGED
        /// <summary>
        /// The event raised is SplitterIslandColourChanged, whose name differs
        /// from this method's. Keep the two in step when renaming. The layout is refreshed
        /// afterwards.
        /// </summary>
        private static void OnSplitterIslandColourChanged(EventArgs e)
        {
            if(SplitterIslandColourChanged != null)
            {
                SplitterIslandColourChanged(null, e);
            }
            UpdateLayoutOptions();
        }
        #endregion
        #region WHEN ISLAND AND OTHER AREAS COLOUR CHANGED
        private static void OnIslandAndOtherAreasColourChanged(EventArgs e)
        {
            if(IslandAndOtherAreasColourChanged!=null)
            {
                IslandAndOtherAreasColourChanged(null, e);
            }
            // The refresh runs last here too, so reordering these two steps would change when
            // handlers run relative to the refresh.
            UpdateLayoutOptions();
        }
        #endregion
        #endregion

        #region OPTIONS - REPORTING - WHEN USER CHANGES THE REPORTING SETTINGS (STANDARD REPORTS)
        /// <summary>
        /// This raiser covers the standard report settings as a whole, while fragment settings and
        /// movement columns each have their own event below.
        /// </summary>
        public static void On_StandardReportSettings_Changed(EventArgs e)
        {
            if(StandardReportSettings_Changed!=null)
            {
                StandardReportSettings_Changed(null, e);
            }
        }
        #endregion

        #region ON MOVEMENT DISPLAY COLUMN ORDER CHANGED
        /// <summary>
        /// This private raiser has no layout refresh after it, so handlers are the only response to
        /// a column order change.
        /// </summary>
        private static void  OnMovementDisplayColumnOrderChanged(EventArgs e)
        {
            if(MovementDisplayColumnOrderChanged!=null)
            {
                MovementDisplayColumnOrderChanged(null, e);
            }
        }
        #endregion


        #region ON STANDARD REPORT FRAGMENT SETTINGS CHANGED
        /// <summary>
        /// Subscribers to StandardReportSettings_Changed are not notified by this raiser; they must
        /// also attach to StandardReportFragmentSettings_Changed to hear about fragment changes.
        /// </summary>
        public static void On_StandardReportFragmentSettings_Changed(EventArgs e)
        {
            if(StandardReportFragmentSettings_Changed!=null)
            {
                StandardReportFragmentSettings_Changed(null, e);
            }
        }
        #endregion

        #region WHEN MOVEMENT COLUMNS CHANGED
        /// <summary>
        /// Raised separately from StandardReportSettings_Changed. A subscriber that needs both must
        /// attach to both events.
        /// </summary>
        public static void On_Options_StandardReportMCs_Changed(EventArgs e)
        {
            if(Options_StandardReportMCs_Changed !=null)
            {
                Options_StandardReportMCs_Changed(null, e);

            }
        }
        #endregion

        #region SHOW MODEL CONFIRMATIONS
        /// <summary>
        /// From here on, each private raiser reports a change to one show-confirmation or
        /// show-message toggle, and no layout refresh follows any of them.
        /// </summary>
        private static void OnShow_Capacity_Model_ConfirmationChanged(EventArgs e)
        {
            if(ShowCapacityModelConfirmationChanged != null)
            {
                ShowCapacityModelConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL LANE TYPE NORMAL
        /// <summary>
        /// Nothing runs after the raise, so an unsubscribed event leaves this call with no effect.
        /// </summary>
        private static void OnShow_All_Lane_Types_Normal_ConfirmationChanged(EventArgs e)
        {
            if(ShowAllLaneTypesNormalConfirmationChanged !=null)
            {
                ShowAllLaneTypesNormalConfirmationChanged(null, e);
            }
            
        }
        #endregion

        #region SHOW ALL PARKING MANOUVERES CONFIRMATION CHANGED
        /// <summary>
        /// The event name ShowAllParkingManoeuvresZeroConfirmationChanged is spelt differently from the method name.
        /// Search for it by this exact name.
        /// </summary>
        private static void OnShow_All_Parking_Manoeuvres_Zero_ConfirmationChanged(EventArgs e)
        {
            if(ShowAllParkingManoeuvresZeroConfirmationChanged != null)
            {
                ShowAllParkingManoeuvresZeroConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW  PROJECT OPEN PROCES ALL CONFIRMATION CHANGED
        /// <summary>
        /// The event name drops the underscores of the method name, as
        /// ShowProjectOpenProcessAllConfirmationChanged.
        /// </summary>
        private static void OnShow_Project_Open_Process_All_ConfirmationChanged(EventArgs e)
        {
            if(ShowProjectOpenProcessAllConfirmationChanged!=null)
            {
                ShowProjectOpenProcessAllConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL ARRIVAL TYPES THREE CONFIRMATION CHANGED
        /// <summary>
        /// The event raised here, OnShowAllArrivalTypesThreeConfirmationChanged, carries an On
        /// prefix like a raiser method, so a search by the naming pattern of the other events will
        /// miss it.
        /// </summary>
        private static void OnShow_All_Arrival_Types_Three_ConfirmationChanged(EventArgs e)
        {
            if(OnShowAllArrivalTypesThreeConfirmationChanged != null)
            {
                OnShowAllArrivalTypesThreeConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL FREE QUEUES ZERO 
        /// <summary>
        /// The event raised is ShowAllFreeQueuesZeroConfirmationChanged.
        /// </summary>
        private static void OnShow_All_Free_Queues_Zero_ConfirmationChanged(EventArgs e)
        {
            if(ShowAllFreeQueuesZeroConfirmationChanged!=null)
            {
                ShowAllFreeQueuesZeroConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL BUSSES STOPPING ZERO
        /// <summary>
        /// The event keeps the spelling Busses from the method name.
        /// </summary>
        private static void OnShow_All_Busses_Stopping_Zero_ConfirmationChanged(EventArgs e)
        {
            if(ShowAllBussesStoppingZeroConfirmationChanged != null)
            {
                ShowAllBussesStoppingZeroConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL UTILISATION RATIOS 100
        /// <summary>
        /// The digits 100 are part of both the method and the event name, as
        /// ShowAllUtilisationRatios100ConfirmationChanged.
        /// </summary>
        private static void OnShow_All_Utilisation_Ratios_100_ConfirmationChanged(EventArgs e)
        {
            if(ShowAllUtilisationRatios100ConfirmationChanged!=null)
            {
                ShowAllUtilisationRatios100ConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL SHORT LANES TO FULL
        /// <summary>
        /// The event raised is ShowAllShortLanesToFullConfirmationChanged, with the same words as
        /// the method.
        /// </summary>
        private static void OnShow_All_Short_Lanes_To_Full_ConfirmationChanged(EventArgs e)
        {
            if(ShowAllShortLanesToFullConfirmationChanged != null)
            {
                ShowAllShortLanesToFullConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL VEH MOVEMENT ID RESET
        private static void OnShow_All_Veh_MovementId_Reset_ConfirmationChanged(EventArgs e)
        {
            // In the event name the id is lower case, as
            // ShowAllVehMovementidResetConfirmationChanged, unlike MovementId in the method name.
            if(ShowAllVehMovementidResetConfirmationChanged != null)
            {
                ShowAllVehMovementidResetConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW ALL PED MOVEMENT ID RESET
        private static void OnShow_All_Ped_MovementId_Reset_ConfirmationChanged(EventArgs e)
        {
            // The pedestrian event uses the same lower-case id spelling, as
            // ShowAllPedMovementidResetConfirmationChanged.
            if (ShowAllPedMovementidResetConfirmationChanged != null)
            {
                ShowAllPedMovementidResetConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW DO YOU WANT TO SAVE
        /// <summary>
        /// The event raised is ShowDoYouWantToSaveConfirmationChanged.
        /// </summary>
        private static void OnShow_Do_You_Want_To_Save_ConfirmationChanged(EventArgs e)
        {
            if(ShowDoYouWantToSaveConfirmationChanged != null)
            {
                ShowDoYouWantToSaveConfirmationChanged(null, e);
            }
        }
        #endregion

        #region SHOW UNIT CONFLICT MESSAGE
        /// <summary>
        /// This event ends in MessageChanged rather than ConfirmationChanged, as
        /// ShowUnitConflictMessageChanged.
        /// </summary>
        private static void OnShow_Unit_Conflict_MessageChanged(EventArgs e)
        {
            if(ShowUnitConflictMessageChanged != null)
            {
                ShowUnitConflictMessageChanged(null, e);
            }
        }
        #endregion

        #region SHOW ROAD NAMES
        /// <summary>
        /// Road name display has its own event, ShowRoadNamesChanged, and does not trigger a layout
        /// refresh.
        /// </summary>
        private static void OnShow_Road_Names_Changed(EventArgs e)
        {
            if(ShowRoadNamesChanged!=null)
            {
                ShowRoadNamesChanged(null, e);
            }
        }
        #endregion
        #endregion
    }
}
