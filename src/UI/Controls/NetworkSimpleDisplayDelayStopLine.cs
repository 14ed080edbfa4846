/*
 * Shows each vehicle movement's average stop-line delay in the network simple display. The text is
 * formatted to one decimal place and the arrows are left uncoloured. Link controls that are in the
 * route get "N/A" rather than a value. DisplayMC picks a text block from the assignment and route
 * state. Popups are enabled, highlights are disabled, and pedestrian movements are hidden.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls;


/// <summary>
/// Handles conversion of output data into text, arrows and box colours as 
/// required by the network simple display (delay and stop line)
/// </summary>

class NetworkSimpleDisplayDelayStopLine : NetworkDisplay
{
    public NetworkSimpleDisplayDelayStopLine()
    {
    }


    /// <summary>
    /// Sets both link controls of an internal connection to "N/A" unless a control is flagged
    /// NotInRoute, in which case its text is left as it was; the movement, leg and connection
    /// outputs passed in are not read.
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
        if (!approachLinkControl.NotInRoute)
        {
            approachLinkControl.Text = "N/A";
        }

        if (!exitLinkControl.NotInRoute)
        {
            exitLinkControl.Text = "N/A";
        }
    }



    /// <summary>
    /// Applies the same rule to an external approach link: only a control that is in the route gets
    /// "N/A".
    /// </summary>
    protected override void SetExternalLinkControlText(NetworkLeg networkLeg,
                                                       object movement2Output,
                                                       SimpleDisplayLinkCanvas approachLinkControl,
                                                       object movementMC2Output)
    {
        if (!approachLinkControl.NotInRoute)
        {
            approachLinkControl.Text = "N/A";
        }
    }


    public override void DisplayMC(FlowDocument doc)
    {
        // The checks run in this order, so an assignment display with a scheme gets block 3 even
        // when a route is also set. Otherwise, either Route or Routes being non-null gives block
        // 2, and with neither set block 1 is used.
        if (AssignScheme != null && IsAssignDisplay)
        {
            AddMCTextBlock(3, doc);
        }
        else if (Route != null || Routes != null)
        {
            AddMCTextBlock(2, doc);
        }
        else
        {
            AddMCTextBlock(1, doc);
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

    public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
    {
        // The "0.0" format rounds to one decimal using the current culture, so 12.345 shows as
        // "12.3" and 7 shows as "7.0".
        return movementOutput.Delay_stopline_average.ToString("0.0");
    }

    public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        return movementODMCOutput.Delay_stopline_average.ToString("0.0");
    }

    public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
    {
        // Returns the output's NoColorCode brush, so the arrow colour never depends on the delay
        // value.
        return movementOutput.NoColorCode;
    }

    public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        return movementODMCOutput.NoColorCode;
    }

    /// <summary>
    /// Gets the display title
    /// </summary>

    public override string GetPopupTitle()
    {
        // TryFindResource returns null when the key is not found, and casting null to string gives
        // null rather than throwing.
        return (string)TryFindResource("reportSimpleDisplayPopupTitleDelayStopLine");
    }

    public override bool UseButtonIcons
    {
        get { return true; }
    }

    public override bool ShowPedMovements
    {
        get { return false; }
    }
}
