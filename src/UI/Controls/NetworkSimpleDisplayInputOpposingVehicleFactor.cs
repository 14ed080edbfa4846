/*
 * Shows the opposing vehicle factor input for one MC class as text on the links of the simple
 * network display. For each leg, the movement MC records that start at that leg's orientation are
 * kept if they match MCClass and are possible and existing. The link shows their shared value when
 * all of them agree, "..." when they differ, and "NA" when none match. Internal connections fill
 * both the exit and approach links, and external legs fill only the approach link. Output text is
 * blank and arrows are gray, and any superscript text on a link is added to the footnotes.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayInputOpposingVehicleFactor : NetworkDisplay
    {
        public NetworkSimpleDisplayInputOpposingVehicleFactor()
        {
            // EMPTY
        }

        /// <summary>
        /// leg1 sets the exit link and leg2 sets the approach link; only the connection's legs are
        /// read here, not the movement or output arguments.
        /// </summary>
        protected override void SetInternalLinkControlText(
            SimpleDisplayNodeCurvedLink approachLinkControl,
            SimpleDisplayNodeCurvedLink exitLinkControl,
            object movement1Output,
            object movement2Output,
            Output_leg leg1Output,
            Output_leg leg2Output,
            NetworkLegConnection connection,
            object movementMC1Output,
            object movementMC2Output)
        {
            var leg1 = connection.NetworkLeg1.Leg;
            var leg2 = connection.NetworkLeg2.Leg;

            // These start as true, so a leg with no movements falls through to the "NA" branch;
            // each is cleared only when the matched records disagree.
            bool mvs1MCAllIdentical = true;
            bool mvs2MCAllIdentical = true;
            // The button flags start true when the leg has any movements and are cleared when no
            // record matches the class.
            bool exitValue1Button = leg1.SortedExistingMovVehODs.Count() > 0;
            bool approachValue1Button = leg2.SortedExistingMovVehODs.Count() > 0;
            float exitValue1 = 0;
            float approachValue1 = 0;

            // When leg1 has no movements at all, or movements exist but none match, the exit link
            // shows "NA".
            if (leg1.SortedExistingMovVehODs.Count() > 0)
            {
                var mvs1 = leg1.SortedExistingMovVehODs.Where(m => m.Origin == leg1.Orientation);
                // Sorting in descending order makes the first element the largest factor: factors
                // 1.2 and 1.2 give 1.2 and pass the All check, while 1.5 and 1.2 give 1.5 but fail
                // it, so the link shows "...".
                var mvs1MCs = mvs1.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting).OrderByDescending(o => o.Opposing_veh_factor);
                // This is null only when no record passed the filter, because the class test
                // repeats the one in the Where.
                var mvs1MC = mvs1MCs?.FirstOrDefault(m => m.MC_class == MCClass);

                if (mvs1MC == null)
                {
                    exitValue1Button = false;
                }
                else if (mvs1MCs.All(mv => mv.Opposing_veh_factor == mvs1MC.Opposing_veh_factor))
                {
                    exitValue1 = mvs1MC.Opposing_veh_factor;
                }
                else
                {
                    mvs1MCAllIdentical = false;
                }
            }

            if (leg2.SortedExistingMovVehODs.Count() > 0)
            {
                var mvs2 = leg2.SortedExistingMovVehODs.Where(m => m.Origin == leg2.Orientation);
                var mvs2MCs = mvs2.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting).OrderByDescending(o => o.Opposing_veh_factor);
                var mvs2MC = mvs2MCs?.FirstOrDefault(m => m.MC_class == MCClass);

                if (mvs2MC == null)
                {
                    approachValue1Button = false;
                }
                else if (mvs2MCs.All(mv => mv.Opposing_veh_factor == mvs2MC.Opposing_veh_factor))
                {
                    approachValue1 = mvs2MC.Opposing_veh_factor;
                }
                else
                {
                    mvs2MCAllIdentical = false;
                }
            }

            // Mixed values give "..." and turn off the text button.
            if (!mvs1MCAllIdentical)
            {
                exitLinkControl.Text = "...";
                exitLinkControl.IsTextButton = false;
            }
            else
            {
                // The format "0.0#" keeps one or two decimals, so a factor of 2 shows as "2.0" and
                // 1.25 stays "1.25".
                exitLinkControl.Text = exitValue1Button ? exitValue1.ToString("0.0#") : "NA";
                exitLinkControl.IsTextButton = exitValue1Button;
                exitLinkControl.PopupButtonEnabled = exitValue1Button;
            }

            if (!mvs2MCAllIdentical)
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
            }
            else
            {
                approachLinkControl.Text = approachValue1Button ? approachValue1.ToString("0.0#") : "NA";
                approachLinkControl.IsTextButton = approachValue1Button;
                approachLinkControl.PopupButtonEnabled = approachValue1Button;
            }

            // Superscript text already set on either link is registered in fnDict so its footnote
            // is listed with the display, approach link first.
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
            {
                addFootnote(fnDict, exitLinkControl.SuperRunText);
            }
        }

        /// <summary>
        /// Only the approach link of an external leg is set here. As in the internal case, a leg
        /// with no movements falls through to "NA".
        /// </summary>
        protected override void SetExternalLinkControlText(
            NetworkLeg networkLeg,
            object movement2Output,
            SimpleDisplayLinkCanvas approachLinkControl,
            object movementMC2Output)
        {
            new MovementDisplayArrowColorConverter();

            // Links outside the route keep their current text and flags.
            if (approachLinkControl.NotInRoute)
            {
                return;
            }

            var mvs2 = networkLeg.Leg.SortedExistingMovVehODs.Where(m => m.Origin == networkLeg.Leg.Orientation);
            var mvs2MCs = mvs2.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting).OrderByDescending(o => o.Opposing_veh_factor);
            var mvs2MC = mvs2MCs?.FirstOrDefault(m => m.MC_class == MCClass);

            // When every matching record agrees, the shared value is shown as a text button, and
            // PopupButtonEnabled keeps its current value.
            if (mvs2MC != null && mvs2MCs.All(mv => mv.Opposing_veh_factor == mvs2MC.Opposing_veh_factor))
            {
                approachLinkControl.Text = mvs2MC == null ? "NA" : mvs2MC.Opposing_veh_factor.ToString("0.0#");
                approachLinkControl.IsTextButton = true;
            }
            else if (mvs2MC == null)
            {
                // With no matching record, "NA" still counts as a text button but its popup is
                // turned off.
                approachLinkControl.Text = "NA";
                approachLinkControl.IsTextButton = true;
                approachLinkControl.PopupButtonEnabled = false;
            }
            else
            {
                // Differing factors give "..." and no text button, the same as on internal links.
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
            }

            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override void DisplayMC(FlowDocument doc)
        {
            // Block 1 is added only when both Route and Routes are null, and block 2 when either
            // is set.
            if (Route == null && Routes == null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
        {
            // Each input record shows its own factor, in the same "0.0#" format used on the links.
            return movementODMCInput.Opposing_veh_factor.ToString("0.0#");
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Output movements get no text, so only input values appear.
            return "";
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return "";
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Every output movement arrow is gray, whatever its values.
            return Brushes.Gray;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return Brushes.Gray;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is missing, and the cast then gives null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleOpposingVehicleFactor");
        }

        public override bool ShowPedMovements
        {
            // Pedestrian movements are never drawn in this display.
            get { return false; }
        }
    }
}
