using System;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// User settings manager.
    /// Wrapper class to simplify access to user settings and allow use of events.
    /// </summary>
    public static partial class UserSettingsManager
    {
        #region Event definitions

        /// <summary>
        /// Event handler when column order changed.
        /// </summary>
        public static event EventHandler? MovementDisplayColumnOrderChanged;

        /// <summary>
        /// Event handler when layout options changed.
        /// </summary>
        public static event EventHandler? LayoutOptionsChanged;

        /// <summary>
        /// Event handler for confirmation for showing the "Capacity model" project check.
        /// </summary>
        public static event EventHandler? ShowCapacityModelConfirmationChanged;

        /// <summary>
        /// Event handler for confirmation for showing the "All lanes type normal" project check.
        /// </summary>
        public static event EventHandler? ShowAllLaneTypesNormalConfirmationChanged;

        /// <summary>
        /// Event handler for confirmation for showing the "All parking manoeuvered zero" project check.
        /// </summary>
        public static event EventHandler? ShowAllParkingManoeuvresZeroConfirmationChanged;

        /// <summary>
    /// Event handler for confirmation for showing the "Open project process all" project check.
    /// </summary>
    public static event EventHandler? ShowProjectOpenProcessAllConfirmationChanged;

        /// <summary>
        /// Event handler for confirmation for showing the "All free queues zero" project check.
        /// </summary>
        public static event EventHandler? ShowAllFreeQueuesZeroConfirmationChanged;

        /// <summary>
        /// Event handler for confirmation for showing the "All busses stopping zero" project check.
        /// </summary>
        public static event EventHandler? ShowAllBussesStoppingZeroConfirmationChanged;

        /// <summary>
        /// Event handler for confirmation for showing the "All utilisation ratios 100" project check.
        /// </summary>
        public static event EventHandler? ShowAllUtilisationRatios100ConfirmationChanged;

        /// <summary>
        /// Event handler for confirmation for showing the 'All short lanes to full' project check.
        /// </summary>
        public static event EventHandler? ShowAllShortLanesToFullConfirmationChanged;

        #endregion
    }
}
