/*
 * Fills a network diagram with mean back-of-queue values, shown to one decimal place, and colours
 * movement arrows by queue storage ratio colour code. For each link the displayed output is either
 * an Output_leg or an Output_movement_vehicle_od. Its downstream-queue flag and its lanes'
 * constraint flags choose a superscript note, N4, N5 or N6, which is also added to the shared
 * fnDict footnote collection through addFootnote. MCClass decides whether the overall output or
 * the per-class output supplies the number. The constructor flag switches between a movement mode,
 * with popups and MC text blocks, and a mode that enables highlights instead.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayQueueVeh : NetworkDisplay
    {
        public NetworkSimpleDisplayQueueVeh(bool isMovementDisplay) : base()
        {
            // Read later by DisplayMC, PopupsEnabled and HighlightsEnabled, so the mode is fixed
            // for the life of the control.
            this.isMovementDisplay = isMovementDisplay;
        }

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
                                    Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // Convert receives the output object and the property name, and its result is unboxed
            // as float; a result that is not a boxed float throws InvalidCastException.
            var colorConvert = new MovementDisplayArrowColorConverter();

            // A link marked NotInRoute is left untouched and keeps whatever text and superscript
            // it already had.
            if (!approachLinkControl.NotInRoute)
            {
                // The approach side of an internal link is fed by movement2 and the exit side by
                // movement1.
                if (movement2Output != null)
                {
                    bool movement2Constrained = false;
                    bool movement2LaneConstrained = false;

                    // Any output that is not an Output_leg is cast to Output_movement_vehicle_od,
                    // so a third type would throw InvalidCastException here.
                    if (movement2Output is Output_leg)
                    {
                        var movement2 = (Output_leg)movement2Output;
                        movement2Constrained = movement2.IsQueueFromDownstream;
                        // A single lane with Queue_constraint_flag equal to 1 is enough to mark
                        // the whole leg as lane constrained.
                        movement2LaneConstrained = movement2.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                    }
                    else
                    {
                        var movement2 = (Output_movement_vehicle_od)movement2Output;
                        movement2Constrained = movement2.IsQueueFromDownstream;
                        movement2LaneConstrained = movement2.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                    }

                    // With a nonzero MCClass and no per-class output, Text is not changed, but the
                    // constraint superscript below is still set from the overall output.
                    if (MCClass == 0)
                    {
                        approachLinkControl.Text = String.Format("{0:F1}", (float)colorConvert.Convert(new object[] { movement2Output, "Queue_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC2Output != null)
                    {
                        approachLinkControl.Text = String.Format("{0:F1}", (float)colorConvert.Convert(new object[] { movementMC2Output, "Queue_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }

                    // flag
                    if (movement2Constrained && movement2LaneConstrained)
                    {
                        approachLinkControl.SuperRunText = "N6";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                    else if (movement2Constrained)
                    {
                        approachLinkControl.SuperRunText = "N5";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                    else if (movement2LaneConstrained)
                    {
                        approachLinkControl.SuperRunText = "N4";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                }
                else
                {
                    // A missing output shows N/A and gets no superscript or footnote.
                    approachLinkControl.Text = "N/A";
                }
            }

            // The exit side repeats the approach logic with movement1 and movementMC1 in place of
            // movement2 and movementMC2.
            if (!exitLinkControl.NotInRoute)
            {
                if (movement1Output != null)
                {
                    bool movement1Constrained = false;
                    bool movement1LaneConstrained = false;

                    if (movement1Output is Output_leg)
                    {
                        var movement1 = (Output_leg)movement1Output;
                        movement1Constrained = movement1.IsQueueFromDownstream;
                        movement1LaneConstrained = movement1.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                    }
                    else
                    {
                        var movement1 = (Output_movement_vehicle_od)movement1Output;
                        movement1Constrained = movement1.IsQueueFromDownstream;
                        movement1LaneConstrained = movement1.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                    }

                    if (MCClass == 0)
                    {
                        exitLinkControl.Text = String.Format("{0:F1}", (float)colorConvert.Convert(new object[] { movement1Output, "Queue_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC1Output != null)
                    {
                        exitLinkControl.Text = String.Format("{0:F1}", (float)colorConvert.Convert(new object[] { movementMC1Output, "Queue_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }

                    // flag
                    if (movement1Constrained && movement1LaneConstrained)
                    {
                        exitLinkControl.SuperRunText = "N6";
                        addFootnote(fnDict, exitLinkControl.SuperRunText);
                    }
                    else if (movement1Constrained)
                    {
                        exitLinkControl.SuperRunText = "N5";
                        addFootnote(fnDict, exitLinkControl.SuperRunText);
                    }
                    else if (movement1LaneConstrained)
                    {
                        exitLinkControl.SuperRunText = "N4";
                        addFootnote(fnDict, exitLinkControl.SuperRunText);
                    }
                }
                else
                {
                    exitLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// An external link has only an approach side, so the internal-link logic is applied once,
        /// with early returns in place of nesting.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var colorConvert = new MovementDisplayArrowColorConverter();

            if (approachLinkControl.NotInRoute)
            {
                return;
            }

            // Returning here skips the flag lookup, so N/A links never get a footnote.
            if (movement2Output == null)
            {
                approachLinkControl.Text = "N/A";
                return;
            }

            var movement2Constrained = false;
            var movement2LaneConstrained = false;
            if (movement2Output is Output_leg)
            {
                var movement2 = (Output_leg)movement2Output;
                movement2Constrained = movement2.IsQueueFromDownstream;
                movement2LaneConstrained = movement2.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
            }
            else
            {
                var movement2 = (Output_movement_vehicle_od)movement2Output;
                movement2Constrained = movement2.IsQueueFromDownstream;
                movement2LaneConstrained = movement2.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
            }

            // For example, a Queue_maxback_mean of 12.34 is shown as 12.3, using the current
            // culture's decimal separator.
            if (MCClass == 0)
            {
                approachLinkControl.Text = String.Format("{0:F1}", (float)colorConvert.Convert(new object[] { movement2Output, "Queue_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else if (movementMC2Output != null)
            {
                approachLinkControl.Text = String.Format("{0:F1}", (float)colorConvert.Convert(new object[] { movementMC2Output, "Queue_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }

            // flag
            if (movement2Constrained && movement2LaneConstrained)
            {
                approachLinkControl.SuperRunText = "N6";
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
            else if (movement2Constrained)
            {
                approachLinkControl.SuperRunText = "N5";
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
            else if (movement2LaneConstrained)
            {
                approachLinkControl.SuperRunText = "N4";
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
        }

        /// <summary>
        /// The MC text block is added only in movement mode, and the argument depends on the
        /// display context.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (!isMovementDisplay)
            {
                return;
            }

            // The assignment case is tested first, so an assignment display that also has a Route
            // still gets 3. A single Route and a set of Routes both get 2, and anything else gets
            // 1.
            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route != null)
            {
                AddMCTextBlock(2, doc);
            }
            else if (Routes != null)
            {
                AddMCTextBlock(2, doc);
            }
            else
            {
                AddMCTextBlock(1, doc);
            }
        }

        /// <summary>
        /// Popups and highlights are opposites of each other and both depend only on the
        /// constructor flag.
        /// </summary>
        public override bool PopupsEnabled() => isMovementDisplay;

        public override bool HighlightsEnabled() => !isMovementDisplay;

        /// <summary>
        /// The "0.0" format rounds to one decimal place, so 7.25 and 7.3 may both be shown as a
        /// value near 7.3, and the result matches the link text produced by the F1 formatting
        /// above.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
                            => movementOutput.Queue_maxback_mean.ToString("0.0");

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
                            => movementODMCOutput.Queue_maxback_mean.ToString("0.0");

        /// <summary>
        /// The arrow colour comes from the queue storage ratio colour code rather than from the
        /// queue length shown as text.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
                            => movementOutput.QueueStorageratioMaxbackAvgColorCode;

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
                            => movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;

        /// <summary>
        /// TryFindResource returns null when the key is not found, so the title is then null rather
        /// than an exception being thrown.
        /// </summary>
        public override string GetPopupTitle() => (string)TryFindResource("reportSimpleDisplayPopupTitleQueueVeh");

        /// <summary>
        /// Pedestrian movements are never included in this queue display.
        /// </summary>
        public override bool ShowPedMovements { get { return false; } }
    }
}
