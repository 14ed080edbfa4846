/*
 * Fills a network diagram's link labels and movement arrows with the mean maximum back-of-queue
 * distance, shown as a whole number, and tags labels with footnote codes when the queue comes from
 * downstream or a lane is queue-constrained. The internal and external link overrides run the same
 * steps, taking each output either as an Output_leg or as an Output_movement_vehicle_od. MCClass
 * decides whether the aggregate output or a class-specific output supplies the number. A flag
 * given to the constructor switches between popup mode and highlight mode and decides whether
 * DisplayMC writes anything. Arrow colours come from the queue storage ratio colour code.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

#pragma warning disable CS1591

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayQueueDistance : NetworkDisplay
    {
        /// <summary>
        /// The flag set here is read by PopupsEnabled, HighlightsEnabled and DisplayMC, so it fixes
        /// one of two mutually exclusive behaviours for the life of the instance.
        /// </summary>
        public NetworkSimpleDisplayQueueDistance(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// The numbering is crossed: the approach control is filled from movement2Output and the
        /// exit control from movement1Output. Controls with NotInRoute set are left untouched.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, Object movement1Output, Object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, Object movementMC1Output, Object movementMC2Output)
        {
            // The converter is used to read a value: it gets the output object and a property
            // name, and the boxed result is unboxed as float, so it must return exactly a float
            // for that property.
            MovementDisplayArrowColorConverter converter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                bool movement2FromDownstream = false, movement2ConstrainedFlag = false;
                // Any output that is not an Output_leg is cast to Output_movement_vehicle_od, so
                // an object of any other type throws InvalidCastException.
                if (movement2Output is Output_leg)
                {
                    Output_leg movement2 = (Output_leg)movement2Output;
                    movement2FromDownstream = movement2.IsQueueFromDownstream;
                    // A leg counts as constrained if any of its Output_lanes has
                    // Queue_constraint_flag equal to 1. A movement checks only its sorted approach
                    // lanes. An empty lane list yields false.
                    movement2ConstrainedFlag = movement2.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                }
                else
                {
                    Output_movement_vehicle_od movement2 = (Output_movement_vehicle_od)movement2Output;
                    movement2FromDownstream = movement2.IsQueueFromDownstream;
                    movement2ConstrainedFlag = movement2.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                }

                // With MCClass 0 the aggregate output is shown. For any other class the
                // class-specific output is used, and if that is null the Text keeps its previous
                // value. The "F0" format gives no decimals, so 42.3 shows as "42".
                if (MCClass == 0)
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[] { movement2Output, "Queue_dist_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                else if (movementMC2Output != null)
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[] { movementMC2Output, "Queue_dist_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));

                // The combined case must be tested first: N6 for downstream and constrained, N5
                // for downstream only, N4 for constrained only. With neither, no superscript is
                // set. Each code set is also registered in fnDict through addFootnote.
                if (movement2FromDownstream && movement2ConstrainedFlag)
                {
                    approachLinkControl.SuperRunText = "N6";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (movement2FromDownstream)
                {
                    approachLinkControl.SuperRunText = "N5";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (movement2ConstrainedFlag)
                {
                    approachLinkControl.SuperRunText = "N4";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
            }
            else if (!approachLinkControl.NotInRoute && movement2Output == null)
                approachLinkControl.Text = "N/A";

            // Same steps as the approach side, applied to movement1Output and the exit control.
            if (!exitLinkControl.NotInRoute && movement1Output != null)
            {
                bool movement1FromDownstream = false, movement1ConstrainedFlag = false;
                if (movement1Output is Output_leg)
                {
                    Output_leg movement1 = (Output_leg)movement1Output;
                    movement1FromDownstream = movement1.IsQueueFromDownstream;
                    movement1ConstrainedFlag = movement1.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                }
                else
                {
                    Output_movement_vehicle_od movement1 = (Output_movement_vehicle_od)movement1Output;
                    movement1FromDownstream = movement1.IsQueueFromDownstream;
                    movement1ConstrainedFlag = movement1.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                }

                if (MCClass == 0)
                    exitLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[] { movement1Output, "Queue_dist_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                else if (movementMC1Output != null)
                    exitLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[] { movementMC1Output, "Queue_dist_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));

                if (movement1FromDownstream && movement1ConstrainedFlag)
                {
                    exitLinkControl.SuperRunText = "N6";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
                else if (movement1FromDownstream)
                {
                    exitLinkControl.SuperRunText = "N5";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
                else if (movement1ConstrainedFlag)
                {
                    exitLinkControl.SuperRunText = "N4";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
            }
            else if (!exitLinkControl.NotInRoute && movement1Output == null)
                exitLinkControl.Text = "N/A";
        }

        /// <summary>
        /// External links have only an approach side, so only movement2Output and its
        /// class-specific counterpart are used, with the same formatting and footnote rules.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, Object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, Object movementMC2Output)
        {
            MovementDisplayArrowColorConverter converter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                bool movement2FromDownstream = false, movement2ConstrainedFlag = false;
                if (movement2Output is Output_leg)
                {
                    Output_leg movement2 = (Output_leg)movement2Output;
                    movement2FromDownstream = movement2.IsQueueFromDownstream;
                    movement2ConstrainedFlag = movement2.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                }
                else
                {
                    Output_movement_vehicle_od movement2 = (Output_movement_vehicle_od)movement2Output;
                    movement2FromDownstream = movement2.IsQueueFromDownstream;
                    movement2ConstrainedFlag = movement2.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                }

                if (MCClass == 0)
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[] { movement2Output, "Queue_dist_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                else if (movementMC2Output != null)
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[] { movementMC2Output, "Queue_dist_maxback_mean" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));

                if (movement2FromDownstream && movement2ConstrainedFlag)
                {
                    approachLinkControl.SuperRunText = "N6";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (movement2FromDownstream)
                {
                    approachLinkControl.SuperRunText = "N5";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (movement2ConstrainedFlag)
                {
                    approachLinkControl.SuperRunText = "N4";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
            }
            else if (!approachLinkControl.NotInRoute && movement2Output == null)
                approachLinkControl.Text = "N/A";
        }
      
        /// <summary>
        /// Popups are on only in movement mode. HighlightsEnabled returns the opposite, so exactly
        /// one of the two is ever enabled.
        /// </summary>
        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            // Outside movement mode nothing is added to the document. Inside it, the block number
            // is 3 when an assignment scheme exists and the assignment display is active, 2 when
            // any route or route set exists, and 1 otherwise.
            if (isMovementDisplay)
            {
                if (AssignScheme != null && IsAssignDisplay)
                    AddMCTextBlock(3, doc);
                else if (Route != null || Routes != null)
                    AddMCTextBlock(2, doc);
                else
                    AddMCTextBlock(1, doc);
            }
        }
                
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The "0" custom format rounds to a whole number in the current culture, so 42.3
            // becomes "42", matching the "F0" text on link labels.
            return movementOutput.Queue_dist_maxback_mean.ToString("0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Class-specific movements use the same property and format as the aggregate one in
            // GetMovementTextValue.
            return movementODMCOutput.Queue_dist_maxback_mean.ToString("0");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Arrow colour follows the queue storage ratio rather than the distance shown as text.
            return movementOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is missing, so the title can be null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueDistance");
        }

        /// <summary>
        /// Pedestrian movements are never shown in this display, whatever mode the flag selects.
        /// </summary>
        public override bool ShowPedMovements
        {
            get { return false; }
        }
    }
}
