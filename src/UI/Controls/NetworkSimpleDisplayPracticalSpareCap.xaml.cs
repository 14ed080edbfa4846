/*
 * Supplies a network display for practical spare capacity. Every link label on the route is set to
 * "N/A", and only movements show values. Movement text has one decimal and arrows use each
 * output's NoColorCode brush. Popups are on, highlights are off, button icons are on and
 * pedestrian movements are hidden. The mode given to AddMCTextBlock is chosen the same way as in
 * the NOx total display.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using static AlroVex.SI.UI.Controls.SimpleDisplayLinkCanvas;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Identify the subcontrol class NetworkSimpleDisplayPracticalSpareCap
    /// </summary>
    class NetworkSimpleDisplayPracticalSpareCap : NetworkDisplay
    {
        #region Constructor
        public NetworkSimpleDisplayPracticalSpareCap()
        {
        }
        #endregion
        #region Override base class methods

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // No link value is shown for this measure. The movement and leg outputs passed in are
            // ignored, links on the route always read N/A, and links off the route keep their
            // text.
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
            if (!exitLinkControl.NotInRoute)
            {
                exitLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// External links follow the same rule, and only NotInRoute is read.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
        }
        #endregion
        #region Reporting
        public override void DisplayMC(FlowDocument doc)
        {
            // The mode is 3 for an assignment display with a scheme, 2 when Route or Routes is
            // set, and 1 when neither is.
            AddMCTextBlock(AssignScheme != null && IsAssignDisplay ? 3 :
                                                                      Route != null ? 2 : Routes == null ? 1 : 2, doc);
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // One decimal in the current culture, so 12.34 becomes 12.3.
            return movementOutput.Practical_spare_capacity.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Practical_spare_capacity.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // The title is null when the resource key is not found.
            return (string)TryFindResource("reportSimpleDisplayPopupTitlePracticalSpareCap");
        }

        /// <summary>
        /// Unlike the NOx total display, this one turns button icons on.
        /// </summary>
        public override bool UseButtonIcons => true;

        public override bool ShowPedMovements => false;
        #endregion
    }
}
