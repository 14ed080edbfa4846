/*
 * Shows the gap acceptance factor inputs for the display's MCClass on the network's link labels.
 * For each leg, it takes the movements that start at that leg's own orientation, keeps their
 * per-class records for MCClass that are possible and existing, and sorts them by factor from
 * highest to lowest. If every kept record has the same factor, the label shows that value. If the
 * factors differ, it shows "...", and if no record is kept it shows "NA". Any superscript text on
 * a label is added as a footnote to fnDict, while output values stay blank and arrows stay gray.
 */
using System;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    #region Using directives

    using System.Linq;
    using Classes;

    #endregion

    internal class NetworkSimpleDisplayInputGapAcceptanceFactor : NetworkDisplay
    {
        #region Network simple display

        /// <summary>
        /// Internal links cross over: leg 1's records set the exit link's label, and leg 2's
        /// records set the approach link's label.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
            SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
            SI.Data.Output_leg leg1Output, SI.Data.Output_leg leg2Output, SI.Data.NetworkLegConnection connection,
            object movementMC1Output, object movementMC2Output)
        {
            var Leg1 = connection.NetworkLeg1.Leg;
            var Leg2 = connection.NetworkLeg2.Leg;

            // These defaults hold when a leg has no movements at all: the Count check is skipped,
            // so the link shows "NA", not a clickable value.
            var leg1FactorsEqual = true;
            var leg2FactorsEqual = true;
            // HasMovement starts true when the leg has any movement. It is cleared further down if
            // none of those movements has a matching MCClass record.
            var leg1HasMovement = Leg1.SortedExistingMovVehODs.Count() > 0;
            var leg2HasMovement = Leg2.SortedExistingMovVehODs.Count() > 0;
            var leg1GapAcceptanceFactor = 0f;
            var leg2GapAcceptanceFactor = 0f;

            //-------------------------

            if (Leg1.SortedExistingMovVehODs.Count() > 0)
            {
                // The query is lazy, so it runs again for both FirstOrDefault and All. The
                // descending order makes the first element the highest factor, and the
                // FirstOrDefault predicate only repeats the where filter.
                var leg1Movements =
                    from m in Leg1.SortedExistingMovVehODs.Where(m => m.Origin == Leg1.Orientation)
                    from mc in m.CurrentVersionMovementVehicleODMCs
                    where mc.MC_class == MCClass && mc.IsPossibleAndExisting
                    orderby mc.Gap_acceptance_factor descending
                    select mc;

                SI.Data.Movement_vehicle_od_mc leg1Movement =
                    leg1Movements?.FirstOrDefault(m => m.MC_class == MCClass);

                if (leg1Movement != null)
                {
                    // Because the list is sorted, this holds only when the highest factor equals
                    // the lowest. For example, factors 1.2 and 1.2 display "1.2", while 1.5 and
                    // 1.2 display "...".
                    if (leg1Movements.All(mv => mv.Gap_acceptance_factor == leg1Movement.Gap_acceptance_factor))
                    {
                        leg1GapAcceptanceFactor = leg1Movement.Gap_acceptance_factor;
                    }
                    else
                    {
                        leg1FactorsEqual = false;
                    }
                }
                else
                {
                    leg1HasMovement = false;
                }
            }

            //-------------------------

            if (Leg2.SortedExistingMovVehODs.Count() > 0)
            {
                // Same selection as for leg 1, applied to leg 2; its result goes to the approach
                // link.
                var leg2Movements =
                    from m in Leg2.SortedExistingMovVehODs.Where(m => m.Origin == Leg2.Orientation)
                    from mc in m.CurrentVersionMovementVehicleODMCs
                    where mc.MC_class == MCClass && mc.IsPossibleAndExisting
                    orderby mc.Gap_acceptance_factor descending
                    select mc;

                SI.Data.Movement_vehicle_od_mc leg2Movement =
                    leg2Movements?.FirstOrDefault(m => m.MC_class == MCClass);

                if (leg2Movement != null)
                {
                    if (leg2Movements.All(mv => mv.Gap_acceptance_factor == leg2Movement.Gap_acceptance_factor))
                    {
                        leg2GapAcceptanceFactor = leg2Movement.Gap_acceptance_factor;
                    }
                    else
                    {
                        leg2FactorsEqual = false;
                    }
                }
                else
                {
                    leg2HasMovement = false;
                }
            }

            //-------------------------

            if (leg1FactorsEqual)
            {
                // The "0.0#" format always shows at least one decimal and at most two: 1 becomes
                // "1.0", 1.25 stays "1.25", and 1.234 becomes "1.23". When the label reads "NA",
                // both the text button and the popup are turned off.
                exitLinkControl.Text = leg1HasMovement ? leg1GapAcceptanceFactor.ToString("0.0#") : "NA";
                exitLinkControl.IsTextButton = exitLinkControl.PopupButtonEnabled = leg1HasMovement;
            }

            else
            {
                // Differing factors cannot be shown as one number, so the label becomes plain
                // text. PopupButtonEnabled keeps whatever value it had before.
                exitLinkControl.Text = "...";
                exitLinkControl.IsTextButton = false;
            }

            if (leg2FactorsEqual)
            {
                approachLinkControl.Text = leg2HasMovement ? leg2GapAcceptanceFactor.ToString("0.0#") : "NA";
                approachLinkControl.IsTextButton = approachLinkControl.PopupButtonEnabled = leg2HasMovement;
            }

            else
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
            }

            // Footnotes are collected only for labels that carry non-empty superscript text.
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }

            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
            {
                addFootnote(fnDict, exitLinkControl.SuperRunText);
            }

            //-------------------------
        }

        /// <summary>
        /// Handles a link for a single leg at the network edge, using the same record selection as
        /// the internal links. Links marked NotInRoute are left completely untouched.
        /// </summary>
        protected override void SetExternalLinkControlText(
            SI.Data.NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl,
            object movementMC2Output)
        {
            var brushConverter = new MovementDisplayArrowColorConverter();

            //-------------------------

            if (!approachLinkControl.NotInRoute)
            {
                var movements =
                    from m in
                        from mv in networkLeg.Leg.SortedExistingMovVehODs
                        where mv.Origin == networkLeg.Leg.Orientation
                        select mv
                    from mc in
                        from i in m.CurrentVersionMovementVehicleODMCs
                        where i.MC_class == MCClass && i.IsPossibleAndExisting
                        select i

                    orderby mc.Gap_acceptance_factor descending
                    select mc;

                SI.Data.Movement_vehicle_od_mc movement =
                    movements == null ? null : movements.FirstOrDefault(m => m.MC_class == MCClass);

                // There are three outcomes: one shared factor, no matching record, or mixed
                // factors.
                if (movement != null &&
                    movements.All(mv => mv.Gap_acceptance_factor == movement.Gap_acceptance_factor))
                {
                    // At this point movement is known to be non-null, so the factor is always
                    // shown.
                    approachLinkControl.Text = movement != null
                        ? movement.Gap_acceptance_factor.ToString("0.0#")
                        : "NA";
                    approachLinkControl.IsTextButton = true;
                }

                else if (movement == null)
                {
                    // Unlike "NA" on an internal link, this "NA" stays a text button, but its
                    // popup is disabled.
                    approachLinkControl.Text = "NA";
                    approachLinkControl.IsTextButton = true;
                    approachLinkControl.PopupButtonEnabled = false;
                }

                else
                {
                    // Mixed factors again give "..." shown as plain text.
                    approachLinkControl.Text = "...";
                    approachLinkControl.IsTextButton = false;
                }

                if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
                {
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
            }
        }

        /// <summary>
        /// Popups are always on for this display, so PopupButtonEnabled on each label decides
        /// whether a popup opens.
        /// </summary>
        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        #endregion

        #region Get output values

        /// <summary>
        /// Block 1 is added only when both Route and Routes are null; in every other case block 2
        /// is added.
        /// </summary>
        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            if (Route != null)
            {
                AddMCTextBlock(2, doc);
            }
            else if (Routes == null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        /// <summary>
        /// Input records use the same "0.0#" format as the link labels, so popup values match what
        /// the links show.
        /// </summary>
        public override string GetInputMovementODMCTextValue(SI.Data.Movement_vehicle_od_mc movementODMCInput)
        {
            return movementODMCInput.Gap_acceptance_factor.ToString("0.0#");
        }

        /// <summary>
        /// The display shows input factors only, so output movements always give empty text.
        /// </summary>
        public override string GetMovementTextValue(SI.Data.Output_movement_vehicle_od movementOutput)
        {
            return "";
        }

        public override string GetMovementODMCTextValue(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return "";
        }

        /// <summary>
        /// Arrow colour does not depend on output values; every movement arrow is gray.
        /// </summary>
        public override Brush GetMovementArrowColour(SI.Data.Output_movement_vehicle_od movementOutput)
        {
            return Brushes.Gray;
        }

        public override Brush GetMovementODMCArrowColour(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return Brushes.Gray;
        }

        public override string GetPopupTitle()
        {
            // The title comes from a resource lookup; if the key is not found, TryFindResource
            // returns null and the title is null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleGapAcceptanceFactor");
        }

        /// <summary>
        /// Pedestrian movements are left out of this display.
        /// </summary>
        public override bool ShowPedMovements => false;

        #endregion
    }
}
