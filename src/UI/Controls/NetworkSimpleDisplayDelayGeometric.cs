/*
 * Supplies a network display of geometric delay in which only movement-level values carry numbers.
 * Every in-route link control, internal or external, shows "N/A" whatever outputs are passed. The
 * movement text getters format Delay_geometric to one decimal, and arrows get an uncoloured brush.
 * The popup title is fixed, button icons are on, and pedestrian movements are never shown.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Controls
{

    /// <summary>
    /// An instance of an NetworkDisplay class that...</summary>

    internal class NetworkSimpleDisplayDelayGeometric : NetworkDisplay
    {
        #region Constructors


        /// <summary>
        /// Default constructor.
        /// </summary>

        public NetworkSimpleDisplayDelayGeometric()

        {
        }

        #endregion Constructors

        #region Inherited methods

        /// <summary>
        /// No link value is computed here: the movement, leg, connection and multi-class arguments
        /// are ignored, and any control not flagged NotInRoute is set to "N/A".
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";

            if (!exitLinkControl.NotInRoute)
                exitLinkControl.Text = "N/A";
        }

        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";
        }

        public override void DisplayMC(FlowDocument doc)
        {

            // This uses the same ordering as the average-delay display: an assignment display with
            // a scheme gives 3, either route form gives 2, and otherwise 1.
            if (AssignScheme != null && IsAssignDisplay)
                AddMCTextBlock(3, doc);
            else if (Route != null)
                AddMCTextBlock(2, doc);
            else if (Routes != null)
                AddMCTextBlock(2, doc);
            else
                AddMCTextBlock(1, doc);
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
            // The value has one decimal in the current culture, and the multi-class getter below
            // uses the same field and format.
            return movementOutput.Delay_geometric.ToString("0.0");
        }
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Delay_geometric.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // NoColorCode is returned for both plain and multi-class outputs, so geometric delay
            // never colours the arrows.
            return movementOutput.NoColorCode;
        }
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleDelayGeometric");
        }

        
        #endregion Inherited methods

        public override bool UseButtonIcons
        {
            get
            {

                return true;

            }
        }
        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian movements stay hidden for every site, whether or not it has signals.
                return false;
            }
        }
    }
}
