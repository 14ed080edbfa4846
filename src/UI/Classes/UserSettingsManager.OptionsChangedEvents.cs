/*
 * Declares static events on the shared settings class that other code can subscribe to so it hears
 * when a group of settings changes; nothing here raises them.
 */
using System;

namespace AlroVex.SI.UI.Classes;

public static partial class UserSettingsManager
{
    // Notification events that signal to apply new setting changes.

    public static event EventHandler Options_Variable_Runs_Changed;
    /// <summary>
    /// These are field-like static events, so each stays null until a handler subscribes and must
    /// be null-checked before raising; a subscriber stays referenced for the program's lifetime
    /// unless it unsubscribes.
    /// </summary>
    public static event EventHandler Options_Assign_Performance_ODs_Changed;
    public static event EventHandler Options_Assign_OD_Trip_Displays_Changed;
    public static event EventHandler Options_Volume_Display_Changed;
    public static event EventHandler Options_Signal_Timing_Output_Changed;
    public static event EventHandler Options_Pedestrian_Person_Output_Changed;
    public static event EventHandler Options_Highlight_Special_Results_Changed;
    public static event EventHandler Options_Route_Output_Changed;
    public static event EventHandler Options_Intersection_Layout_Changed;
    public static event EventHandler Options_StandardReportMCs_Changed;
    public static event EventHandler Options_Desire_Lines_Display_Changed;
    public static event EventHandler draw_elliptical_rou_as_circular_Changed;
}
