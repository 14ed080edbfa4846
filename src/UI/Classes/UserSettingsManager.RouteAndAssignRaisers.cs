/*
 * Raises static change events for several display and assignment settings, passing a null sender
 * because the owning class is static. Each raiser does nothing when no handler is attached, and
 * one also refreshes layout options after notifying listeners.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Resources;
using System.Windows;
using System.Windows.Resources;
using System.Xml.Serialization;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        #region << For drawing the routes and intersections >>
        private static void OnShow_Route_Movements_Changed(EventArgs e)
        {
            ShowRouteMovementsChanged?.Invoke(null, e);
        }

        private static void OnDraw_elliptical_rou_as_circular_Changed(EventArgs e)
        {
            draw_elliptical_rou_as_circular_Changed?.Invoke(null, e);
            // Runs after the handlers, so they see the new setting before layout options are
            // rebuilt.
            UpdateLayoutOptions();
        }
        #endregion


        #region << to force SI to re-load the table >>
        // to force SI to re-load the predifined table
        private static void OnIs_Assign_Volume_Mode_Changed(EventArgs e)
        {
            // With no subscribers the change is silently ignored.
            if (IsAssignVolumeModeChanged is not null)
            {
                IsAssignVolumeModeChanged(null, e);
            }
        }
        #endregion

        #region << to increase the ram of the trip performance mrulist item >>
        private static void OnMax_Number_Routes_Trip_Performance_Changed(EventArgs e)
        {
            MaxNumberRoutesTripPerformanceChanged?.Invoke(null, e);
        }
        #endregion
    }
}
