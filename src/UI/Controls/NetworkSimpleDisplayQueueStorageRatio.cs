/*
 * Shows the average queue storage ratio on a network display. Each in-route link control gets the
 * ratio to two decimals, "-" when it is below -1, or "N/A" when there is no output, plus an N4, N5
 * or N6 superscript footnote chosen from two queue flags. The base class calls the link-text
 * overrides per link and the movement overrides per movement for text and arrow colour. MCClass
 * picks the overall output (0) or the separate per-class output. The constructor flag decides
 * popups versus highlights and whether DisplayMC adds its text block.
 */
using System;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows.Media;
using System.Windows.Documents;
namespace AlroVex.SI.UI.Controls;
internal class NetworkSimpleDisplayQueueStorageRatio : NetworkDisplay
{
    /// <summary>
    /// The flag is fixed for the instance. True turns popups on, highlights off, and lets DisplayMC
    /// add its block; false does the reverse.
    /// </summary>
    public NetworkSimpleDisplayQueueStorageRatio(bool isMovementDisplay)
    {
        this.isMovementDisplay = isMovementDisplay;
    }
    /// <summary>
    /// For a link between two legs, the approach control takes movement2Output and
    /// movementMC2Output, and the exit control takes movement1Output and movementMC1Output. A
    /// control marked NotInRoute is left untouched, including its Text and SuperRunText.
    /// </summary>
    protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object
    movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object
    movementMC2Output)
    {
        // Convert is called with an [output, property name] pair, and its result is cast straight
        // to float, so it must return a boxed float for "Queue_storage_ratio_avg".
        var valueConverter = new MovementDisplayArrowColorConverter();
        bool isLeg2QueueFromDownstream = false;
        bool isAnyLane2Queue = false;
        float valueQueueStorageRatio2 = 0;
        bool isLeg1QueueFromDownstream = false;
        bool isAnyLane1Queue = false;
        float valueQueueStorageRatio1 = 0;
        float valueQueueStorageRatioMC2 = 0, valueQueueStorageRatioMC1 = 0;
        if (!approachLinkControl.NotInRoute)
        {
            if (movement2Output != null)
            {
                // Only Output_leg is tested. Any other non-null object is cast to
                // Output_movement_vehicle_od, whose lanes come from SortedOutputApproachLanes
                // instead of Output_lanes.
                if (movement2Output is Output_leg)
                {
                    var leg2Movement = (Output_leg)movement2Output;
                    isLeg2QueueFromDownstream = leg2Movement.IsQueueFromDownstream;
                    isAnyLane2Queue = leg2Movement.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                }
                else
                {
                    var leg2Movement = (Output_movement_vehicle_od)movement2Output;
                    isLeg2QueueFromDownstream = leg2Movement.IsQueueFromDownstream;
                    isAnyLane2Queue = leg2Movement.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                }
                // With a non-zero MCClass and a null class output, no ratio text is written and
                // the previous Text remains. The footnote below is still applied from the overall
                // output's flags.
                if (MCClass == 0)
                {
                    valueQueueStorageRatio2 = (float)valueConverter.Convert(new[] { movement2Output, "Queue_storage_ratio_avg" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    // Values below -1 show "-". For example -2 gives "-", -1 gives "-1.00" and
                    // 0.456 gives "0.46". string.Format here uses the current culture, so the
                    // decimal separator can be a comma.
                    approachLinkControl.Text = valueQueueStorageRatio2 < -1 ? "-" : string.Format("{0:F2}", valueQueueStorageRatio2);
                }
                else if (movementMC2Output != null)
                {
                    valueQueueStorageRatioMC2 = (float)valueConverter.Convert(new[] { movementMC2Output, "Queue_storage_ratio_avg" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    approachLinkControl.Text = valueQueueStorageRatioMC2 < -1 ? "-" : string.Format("{0:F2}", valueQueueStorageRatioMC2);
                }
                // Precedence is fixed: downstream queue plus a constrained lane gives N6,
                // downstream alone gives N5, and a constrained lane alone gives N4. With neither,
                // SuperRunText is left as it was and no footnote is added. The same code is passed
                // to addFootnote so the footnote list matches the markers.
                if (isLeg2QueueFromDownstream && isAnyLane2Queue)
                {
                    approachLinkControl.SuperRunText = "N6";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (isLeg2QueueFromDownstream)
                {
                    approachLinkControl.SuperRunText = "N5";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (isAnyLane2Queue)
                {
                    approachLinkControl.SuperRunText = "N4";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
            }
            else
            {
                approachLinkControl.Text = "N/A";
            }
        }
        // Mirrors the approach block for the exit side. The local flags are separate, so the
        // approach side's results do not leak into this block.
        if (!exitLinkControl.NotInRoute)
        {
            if (movement1Output != null)
            {
                if (movement1Output is Output_leg)
                {
                    var leg1Movement = (Output_leg)movement1Output;
                    isLeg1QueueFromDownstream = leg1Movement.IsQueueFromDownstream;
                    isAnyLane1Queue = leg1Movement.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                }
                else
                {
                    var leg1Movement = (Output_movement_vehicle_od)movement1Output;
                    isLeg1QueueFromDownstream = leg1Movement.IsQueueFromDownstream;
                    isAnyLane1Queue = leg1Movement.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                }
                if (MCClass == 0)
                {
                    valueQueueStorageRatio1 = (float)valueConverter.Convert(new[] { movement1Output, "Queue_storage_ratio_avg" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    exitLinkControl.Text = valueQueueStorageRatio1 < -1 ? "-" : string.Format("{0:F2}", valueQueueStorageRatio1);
                }
                else if (movementMC1Output != null)
                {
                    valueQueueStorageRatioMC1 = (float)valueConverter.Convert(new[] { movementMC1Output, "Queue_storage_ratio_avg" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    exitLinkControl.Text = valueQueueStorageRatioMC1 < -1 ? "-" : string.Format("{0:F2}", valueQueueStorageRatioMC1);
                }
                if (isLeg1QueueFromDownstream && isAnyLane1Queue)
                {
                    exitLinkControl.SuperRunText = "N6";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
                else if (isLeg1QueueFromDownstream)
                {
                    exitLinkControl.SuperRunText = "N5";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
                else if (isAnyLane1Queue)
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
    /// A link at the network edge has only an approach control. It follows the same NotInRoute,
    /// type, MCClass, "-"/"N/A" and N4–N6 rules as the internal link.
    /// </summary>
    protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object
    movementMC2Output)
    {
        var valueConverter = new MovementDisplayArrowColorConverter();
        bool isQueueFromDownstream = false;
        bool isAnyLaneQueue = false;
        float valueQueueStorageRatio = 0;
        float valueQueueStorageRatioMC = 0;
        if (!approachLinkControl.NotInRoute)
        {
            if (movement2Output != null)
            {
                if (movement2Output is Output_leg)
                {
                    var legMovement = (Output_leg)movement2Output;
                    isQueueFromDownstream = legMovement.IsQueueFromDownstream;
                    isAnyLaneQueue = legMovement.Output_lanes.Any(l => l.Queue_constraint_flag == 1);
                }
                else
                {
                    var odMovement = (Output_movement_vehicle_od)movement2Output;
                    isQueueFromDownstream = odMovement.IsQueueFromDownstream;
                    isAnyLaneQueue = odMovement.SortedOutputApproachLanes.Any(l => l.Queue_constraint_flag == 1);
                }
                // As on internal links, a missing class output with a non-zero MCClass leaves Text
                // unchanged.
                if (MCClass == 0)
                {
                    valueQueueStorageRatio = (float)valueConverter.Convert(new[] { movement2Output, "Queue_storage_ratio_avg" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    approachLinkControl.Text = valueQueueStorageRatio < -1 ? "-" : string.Format("{0:F2}", valueQueueStorageRatio);
                }
                else if (movementMC2Output != null)
                {
                    valueQueueStorageRatioMC = (float)valueConverter.Convert(new[] { movementMC2Output, "Queue_storage_ratio_avg" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    approachLinkControl.Text = valueQueueStorageRatioMC < -1 ? "-" : string.Format("{0:F2}", valueQueueStorageRatioMC);
                }
                if (isQueueFromDownstream && isAnyLaneQueue)
                {
                    approachLinkControl.SuperRunText = "N6";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (isQueueFromDownstream)
                {
                    approachLinkControl.SuperRunText = "N5";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (isAnyLaneQueue)
                {
                    approachLinkControl.SuperRunText = "N4";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
            }
            else
                approachLinkControl.Text = "N/A";
        }
    }
    /// <summary>
    /// Only a movement display adds the block. Argument 3 is used when an assignment scheme exists
    /// and the assignment view is on, 2 when a single Route or a Routes collection is set, and
    /// otherwise 1. Checks run in that order, so the assignment case wins over routes.
    /// </summary>
    public override void DisplayMC(FlowDocument doc)
    {
        if (isMovementDisplay)
        {
            if (AssignScheme != null && IsAssignDisplay)
                AddMCTextBlock(3, doc);
            else if (Route != null)
                AddMCTextBlock(2, doc);
            else if (Routes != null)
                AddMCTextBlock(2, doc);
            else
                AddMCTextBlock(1, doc);
        }
    }
    /// <summary>
    /// Always the opposite of HighlightsEnabled, so exactly one of the two is on.
    /// </summary>
    public override bool PopupsEnabled()
    {
        return isMovementDisplay;
    }
    public override bool HighlightsEnabled()
    {
        return !isMovementDisplay;
    }
    /// <summary>
    /// Uses the same below -1 rule as the link text. ToString("0.00") also follows the current
    /// culture, so 0.5 gives "0.50" or "0,50".
    /// </summary>
    public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
    {
        float queueStorageRatio = movementOutput.Queue_storage_ratio_avg;
        if (queueStorageRatio < -1)
            return "-";
        return queueStorageRatio.ToString("0.00");
    }
    /// <summary>
    /// Per-class counterpart of GetMovementTextValue, with identical formatting and threshold.
    /// </summary>
    public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        float queueStorageRatio = movementODMCOutput.Queue_storage_ratio_avg;
        if (queueStorageRatio < -1)
            return "-";
        return queueStorageRatio.ToString("0.00");
    }
    /// <summary>
    /// The colour is read ready-made from the output object, not derived from the ratio here.
    /// </summary>
    public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
    {
        return movementOutput.QueueStorageratioMaxbackAvgColorCode;
    }
    public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        return movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;
    }
    /// <summary>
    /// TryFindResource gives null for an unknown key, and casting null to string yields a null
    /// title.
    /// </summary>
    public override string GetPopupTitle()
    {
        return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueStorageRatio");
    }
    /// <summary>
    /// Pedestrian movements are never shown on this display, whatever the flag.
    /// </summary>
    public override bool ShowPedMovements
    {
        get
        {
            return false;
        }
    }
}
