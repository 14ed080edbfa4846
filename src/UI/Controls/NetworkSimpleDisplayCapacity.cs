/*
 * Shows a road network in capacity mode by overriding the hooks of its NetworkDisplay base.
 * Vehicle, OD multi-class and pedestrian movement labels show each movement's Capacity_mov to one
 * decimal place. Arrows use each output's NoColorCode brush. On-route link labels read "N/A".
 * DisplayMC chooses which explanatory text block goes into the flow document, popups are on,
 * highlights and pedestrian movements are off, and popup buttons use icons.
 */
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplayCapacity : NetworkDisplay
    {
        // GENERAL METHODS

        #region Constructor
        public NetworkSimpleDisplayCapacity()
        {

        }
        #endregion

        // DISPLAY METHODS

        #region Link text methods

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
                                                            Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // Links flagged NotInRoute keep whatever text they already have. The movement, leg and
            // connection arguments are not read.
            if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";

            if (!exitLinkControl.NotInRoute)
                exitLinkControl.Text = "N/A";
        }

        /// <summary>
        /// External links follow the same rule as internal links: only on-route links are set to
        /// "N/A".
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";
        }

        #endregion

        #region Movement output/ modelling display methods

        public override void DisplayMC(FlowDocument doc)
        {
            // The assignment check runs first, so block 3 wins even when a route is set. Block 1
            // is chosen only when both Route and Routes are null, and every other case gives block
            // 2.
            if (AssignScheme != null && IsAssignDisplay)
                AddMCTextBlock(3, doc);
            else if (Route == null)
            {
                if (Routes == null)
                    AddMCTextBlock(1, doc);
                else AddMCTextBlock(2, doc);
            }
            else AddMCTextBlock(2, doc);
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
            // Format "0.0" rounds to one decimal, e.g. a capacity of 1234.56 shows as "1234.6".
            // The current culture decides the decimal separator.
            return movementOutput.Capacity_mov.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Capacity_mov.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Returning NoColorCode means arrows are not coloured by any output value in this
            // mode.
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        #endregion

        #region Popup window methods

        public override string GetPopupTitle()
        {
            // TryFindResource returns null for a missing key, so the title would then be null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleCapacity");
        }

        public override bool UseButtonIcons
        {
            get
            {
                return true;
            }
        }

        #endregion

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Capacity_mov.ToString("0.0");
        }

        // PUBLIC PROPERTIES

        #region Properties
        public override bool ShowPedMovements
        {
            // Pedestrian movements stay hidden here, even though GetPedMovementTextValue can
            // format their capacity.
            get
            {
                return false;
            }
        }
        #endregion
    }
}
