/*
 * Supplies yes/no checks for the gap acceptance dialog. One check tells whether a lane's approach
 * carries a given vehicle movement. The IsUserSpecifiedDataValid overloads accept a proposed row
 * only when the model's matching collection holds no row with the same key fields, so they reject
 * duplicates.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>Gap acceptance form.</summary>
    public partial class GapAcceptanceDialog : MasterSiteBasedDialog
    {
        /// <summary>
        /// True only if some movement on the lane's approach has MovementVehOD equal (by ==) to
        /// mvod and its AnyMCExists flag set. An approach with no movements gives false.
        /// </summary>
        private bool IsCurrentPriorityLane(Lane lane, Movement_vehicle_od mvod)
                => lane.LaneApproach.Lane_approach_movements.Any(l => l.MovementVehOD == mvod && l.AnyMCExists);

        // check whether proposed data is valid
        private bool IsUserSpecifiedDataValid(Siteconfiguration site, Twoway_signcontrol_adj_major_num_lane siteData) => !model.twoway_signcontrol_adj_major_num_laneCollection.Any(i => (i.Movement_type == siteData.Movement_type) && (i.Major_num_lane == siteData.Major_num_lane));

        // check whether proposed data is valid
        private bool IsUserSpecifiedDataValid(Siteconfiguration site, Twoway_signcontrol_adj_geometry_control siteData) => !model.twoway_signcontrol_adj_geometry_controlCollection.Any(i => (i.Type == siteData.Type));

        // check whether proposed data is valid
        private bool IsUserSpecifiedDataValid(Siteconfiguration site, Gapacceptance_specific_app siteData) => !model.gapacceptance_specific_appCollection.Any(i => (i.Type == siteData.Type));
    }
}
