/*
 * Shows each vehicle movement's exit cruise speed in the network simple display. The text is
 * formatted to one decimal place and the arrows are left uncoloured. Internal and external link
 * controls that are in the route show "N/A" instead of a speed. DisplayMC chooses text block 3, 2
 * or 1 from the assignment and route state. Popups are on, highlights are off, and pedestrian
 * movements are not shown.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls;


/// <summary>
/// Handles conversion of output data into text, arrows and box colours as 
/// required by the network simple display (exit cruise speed)
/// </summary>

class NetworkSimpleDisplayExitCruiseSpeed : NetworkDisplay
{
    public NetworkSimpleDisplayExitCruiseSpeed()
    {
    }


    /// <summary>
    /// Each of the two link controls is handled on its own: a control flagged NotInRoute keeps its
    /// current text, and any other control is set to "N/A". None of the output arguments are used.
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
    /// Only an approach control that is in the route is set to "N/A"; networkLeg and the outputs
    /// are ignored.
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
        // Assignment takes priority over routes. For example, with AssignScheme null and only
        // Routes set, block 2 is added. With no scheme and no route at all, block 1 is added.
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
        // Formats to one decimal in the current culture, so 48.96 becomes "49.0".
        return movementOutput.Exit_cruise_speed.ToString("0.0");
    }

    public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        return movementODMCOutput.Exit_cruise_speed.ToString("0.0");
    }

    public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
    {
        // The NoColorCode brush is used for every movement, whatever its speed.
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
        // Yields null if the resource key cannot be found, because TryFindResource does not throw.
        return (string)TryFindResource("reportSimpleDisplayPopupTitleExitCruiseSpeed");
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
