/*
 * Shows each leg's input approach distance, rounded to whole units, as the text of a network
 * diagram's link controls and makes those links text buttons. Where two connected legs disagree,
 * comparing one leg's approach distance with the other's applied exit distance, the link gets a
 * superscript "1" and a footnote entry. Per-movement text reuses the origin leg's approach
 * distance to one decimal, with NoColorCode arrows, no popups or highlights, and no pedestrian
 * values.
 */
using AlroVex.SI.Data;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayInputApproachExitDistance : NetworkDisplay
    {
        public NetworkSimpleDisplayInputApproachExitDistance()
        {
        }

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
            Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // The output arguments are not used; the values come from the two legs joined by the
            // connection.
            Leg leg1 = connection.NetworkLeg1.Leg;
            Leg leg2 = connection.NetworkLeg2.Leg;

            // The exit link is flagged when leg1's approach distance differs from leg2's applied
            // exit distance. The approach link is flagged when leg1's applied exit distance
            // differs from leg2's approach distance; for example 120 against 115 sets "1".
            exitLinkControl.SuperRunText = leg1.Approach_distance != leg2.ExitDistanceApplied ? "1" : "";
            approachLinkControl.SuperRunText = leg1.ExitDistanceApplied != leg2.Approach_distance ? "1" : "";

            // F0 rounds to whole units, so 152.6 shows as "153".
            exitLinkControl.Text = string.Format("{0:F0}", leg1.Approach_distance);
            approachLinkControl.Text = string.Format("{0:F0}", leg2.Approach_distance);

            exitLinkControl.IsTextButton = true;
            approachLinkControl.IsTextButton = true;

            // Only a non-empty marker is registered as a footnote.
            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
            {
                addFootnote(fnDict, exitLinkControl.SuperRunText);
            }
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
        }

        /// <summary>
        /// Outer legs show their own approach distance without any mismatch check, and this setter
        /// does not test NotInRoute or use the output arguments.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            approachLinkControl.Text = string.Format("{0:F0}", networkLeg.Leg.Approach_distance);
            approachLinkControl.IsTextButton = true;
        }

        public override void DisplayMC(FlowDocument doc)
        {
            if (AssignScheme != null && IsAssignDisplay)
                AddMCTextBlock(3, doc);
            else if (Route == null && Routes == null)
                AddMCTextBlock(1, doc);
            else
                AddMCTextBlock(2, doc);
        }

        public override bool PopupsEnabled()
        {
            return false;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // One decimal here, unlike the whole-number link text; for example 12.34 gives "12.3".
            return movementOutput.MovVehOD.OriginLeg.Approach_distance.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.MovVehOD.OriginLeg.Approach_distance.ToString("0.0");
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
            return TryFindResource("reportSimpleDisplayPopupTitleCapacity") as string;
        }

        public override bool UseButtonIcons { get { return false; } }

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return "N/A";
        }

        public override bool ShowPedMovements { get { return false; } }
    }
}
