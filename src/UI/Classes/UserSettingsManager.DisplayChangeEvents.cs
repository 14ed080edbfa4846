/*
 * Declares static events on the shared user settings class, one for each group of display, route,
 * island colour and report options, so that code can attach handlers and react when those options
 * change.
 */
using System;
using System.Buffers.Text;


namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {

        //These define events that occur when the user settings options are changed. 
        public static event EventHandler Options_GA_Trips_Display_Changed;
        /// <summary>
        /// Because these events are static, the class keeps every subscriber referenced until its
        /// handler is removed, so short-lived views should unsubscribe when they close.
        /// </summary>
        public static event EventHandler StandardReportFragmentSettings_Changed;
        public static event EventHandler StandardReportSettings_Changed;
        public static event EventHandler Options_LegOrder_Changed;
        public static event EventHandler Options_AssignDisplayRouteOptions_Changed;
        public static event EventHandler CirculatingLaneLinesChanged;
        public static event EventHandler CirculatingLaneArrowsChanged;
        public static event EventHandler NonRouStripIslandColourChanged;
        public static event EventHandler CentreIslandColourChanged;
        public static event EventHandler SplitterIslandColourChanged;
        public static event EventHandler IslandAndOtherAreasColourChanged;

    }
}
