/*
 * Shows cruise speed on a network display by overriding the NetworkDisplay hooks. Cruise speed
 * appears only on movements, read from Cruise_speed and printed with one decimal. Every link that
 * is in the route is labelled "N/A", whatever outputs are passed. Arrows keep the NoColorCode
 * brush, popups and button icons are on, and highlights and pedestrian movements are off.
 */
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using AlroVex.SI.Data;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplayCruiseSpeed : NetworkDisplay
    {
        public NetworkSimpleDisplayCruiseSpeed() : base() { }

        #region ---------- Methods -------------------------------------------------------------------------

        /// <summary>
        /// All outputs and the connection are ignored. Only links not flagged NotInRoute get "N/A";
        /// the others keep their current text.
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
            // Same NotInRoute guard as for internal links, written as an early return.
            if (approachLinkControl.NotInRoute) return;
            approachLinkControl.Text = "N/A";
        }

        /// <summary>
        /// Same 3/2/1 choice as the carbon monoxide display: an assignment display with a scheme
        /// wins over a route or route set, and 1 is the fallback.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (IsAssignDisplay && AssignScheme != null)
                AddMCTextBlock(3, doc);
            else if (Route != null || Routes != null)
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
            // One decimal in the current culture, so 48.26 becomes "48.3".
            return movementOutput.Cruise_speed.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Cruise_speed.ToString("0.0");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // Returns null when the resource key is not found.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleCruiseSpeed");
        }

        public override bool UseButtonIcons => true;

        public override bool ShowPedMovements => false;

        #endregion
    }
}
