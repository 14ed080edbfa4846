/*
 * Labels network links with the percentile back-of-queue distance and chooses the arrow colour
 * from the percentile queue storage ratio. For each link that is in the route, the text is "N/A"
 * when there is no output. It is "-" with footnote N9 when the queue comes from downstream.
 * Otherwise it is the rounded distance, and footnote N8 is added where a queue constraint applies.
 * The constructor flag decides whether the display uses popups or highlights, and whether
 * DisplayMC writes anything.
 */
using System;
using System.Windows.Media;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayQueueDistancePercent : NetworkDisplay
    {
        #region Constructor

        /// <summary>
        /// The flag is read by PopupsEnabled, HighlightsEnabled and DisplayMC, so exactly one of
        /// popups and highlights is enabled for a given instance.
        /// </summary>
        public NetworkSimpleDisplayQueueDistancePercent(bool isMovementDisplay)
            : base()
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// The approach link is filled from movement2Output and movementMC2Output, and the exit
        /// link from movement1Output and movementMC1Output. The two leg outputs and the connection
        /// are not read here.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
            SimpleDisplayNodeCurvedLink exitLinkControl,
            object movement1Output,
            object movement2Output,
            Output_leg leg1Output,
            Output_leg leg2Output,
            NetworkLegConnection connection,
            object movementMC1Output,
            object movementMC2Output)
        {
            // The converter is called with the output object and the property name
            // "Queue_dist_maxback_percentile", and its result is cast to float. A result of any
            // other type makes that cast throw.
            var converter = new Classes.MovementDisplayArrowColorConverter();

            // A link flagged NotInRoute is skipped and keeps whatever text and superscript it
            // already had.
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output == null)
                {
                    approachLinkControl.Text = "N/A";
                }
                else
                {
                    bool q1, q2;

                    // The output may be either an Output_leg or an Output_movement_vehicle_od. Any
                    // other type makes the cast in the else branch throw InvalidCastException.
                    if (movement2Output is Output_leg)
                    {
                        Output_leg internalLeg = (Output_leg)movement2Output;
                        q1 = internalLeg.IsQueueFromDownstream;
                        q2 = internalLeg.QueueConstraintApplied;
                    }
                    else
                    {
                        Output_movement_vehicle_od mov2Out = (Output_movement_vehicle_od)movement2Output;
                        q1 = mov2Out.IsQueueFromDownstream;
                        q2 = mov2Out.QueueConstraintApplied;
                    }

                    // A queue from downstream takes precedence over the MC class: the text is "-"
                    // and footnote N9 is registered in fnDict.
                    if (q1)
                    {
                        approachLinkControl.Text = "-";
                        approachLinkControl.SuperRunText = "N9";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                    else if (MCClass == 0)
                    {
                        // With MCClass zero the total output is used. F0 rounds to a whole number,
                        // so 87.6 becomes "88".
                        approachLinkControl.Text = String.Format("{0:F0}", (float)converter.Convert(new Object[] { movement2Output, "Queue_dist_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC2Output != null)
                    {
                        // For a nonzero MCClass the per-class output is used. If that output is
                        // null, Text is not assigned at all and keeps its previous value.
                        approachLinkControl.Text = String.Format("{0:F0}", (float)converter.Convert(new Object[] { movementMC2Output, "Queue_dist_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }

                    // The !q1 test keeps N9 from being replaced by N8 when both flags are set. N8
                    // is still added when the MC output was null and the text was left unchanged.
                    if (q2 && !q1)
                    {
                        approachLinkControl.SuperRunText = "N8";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                }
            }

            //----

            if (!exitLinkControl.NotInRoute)
            {
                // Same sequence as the approach link, applied to the exit side: N/A, then "-" with
                // N9, then the distance, then N8.
                if (movement1Output == null)
                {
                    exitLinkControl.Text = "N/A";
                }
                else
                {
                    bool q3, q4;

                    if (movement1Output is Output_leg)
                    {
                        Output_leg internalLeg = (Output_leg)movement1Output;
                        q3 = internalLeg.IsQueueFromDownstream;
                        q4 = internalLeg.QueueConstraintApplied;
                    }
                    else
                    {
                        Output_movement_vehicle_od mov1Out = (Output_movement_vehicle_od)movement1Output;
                        q3 = mov1Out.IsQueueFromDownstream;
                        q4 = mov1Out.QueueConstraintApplied;
                    }

                    if (q3)
                    {
                        exitLinkControl.Text = "-";
                        exitLinkControl.SuperRunText = "N9";
                        addFootnote(fnDict, exitLinkControl.SuperRunText);
                    }
                    else if (MCClass == 0)
                    {
                        exitLinkControl.Text = String.Format("{0:F0}", (float)converter.Convert(new Object[] { movement1Output, "Queue_dist_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC1Output != null)
                    {
                        exitLinkControl.Text = String.Format("{0:F0}", (float)converter.Convert(new Object[] { movementMC1Output, "Queue_dist_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }

                    if (q4 && !q3)
                    {
                        exitLinkControl.SuperRunText = "N8";
                        addFootnote(fnDict, exitLinkControl.SuperRunText);
                    }
                }
            }
        }

        /// <summary>
        /// An external link has only an approach side, and QueueConstraintApplied is not read, so
        /// these links never receive the N8 footnote.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var converter = new Classes.MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output == null)
                {
                    approachLinkControl.Text = "N/A";
                }
                else
                {
                    bool q1;

                    if (movement2Output is Output_leg)
                    {
                        q1 = ((Output_leg)movement2Output).IsQueueFromDownstream;
                    }
                    else
                    {
                        q1 = ((Output_movement_vehicle_od)movement2Output).IsQueueFromDownstream;
                    }

                    if (q1)
                    {
                        approachLinkControl.Text = "-";
                        approachLinkControl.SuperRunText = "N9";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                    else if (MCClass == 0)
                    {
                        approachLinkControl.Text = String.Format("{0:F0}", (float)converter.Convert(new Object[] { movement2Output, "Queue_dist_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC2Output != null)
                    {
                        approachLinkControl.Text = String.Format("{0:F0}", (float)converter.Convert(new Object[] { movementMC2Output, "Queue_dist_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
            }
        }

        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        /// <summary>
        /// Only movement displays write an MC text block. Block 3 is used for an assignment display
        /// that has a scheme, block 1 when neither Route nor Routes is set, and block 2 otherwise.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (!isMovementDisplay)
            {
                return;
            }

            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route == null && Routes == null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        /// <summary>
        /// A downstream queue gives "-" here without any footnote. Otherwise the "0" format rounds
        /// to an integer, so 12.4 gives "12".
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {

            if (movementOutput.IsQueueFromDownstream)
            {
                return "-";
            }

            return movementOutput.Queue_dist_maxback_percentile.ToString("0");
        }

        /// <summary>
        /// Mirrors GetMovementTextValue for the per-MC-class origin-destination output.
        /// </summary>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            if (movementODMCOutput.IsQueueFromDownstream)
            {
                return "-";
            }

            return movementODMCOutput.Queue_dist_maxback_percentile.ToString("0");
        }

        /// <summary>
        /// The colour is taken from the percentile queue storage ratio, not from the distance shown
        /// as text.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        /// <summary>
        /// TryFindResource returns null when the key is not found, so the title can be null.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueDistancePercent");
        }

        /// <summary>
        /// Pedestrian movements are never shown by this display.
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                return false;
            }
        }
        #endregion
    }
}
