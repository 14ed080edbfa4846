/*
 * Shows level-of-service results on a network diagram: each link label gets an LOS string for the
 * movement or leg that feeds it, and movement and pedestrian arrows get LOS text and colour. The
 * constructor flag picks a movement view (popups, pedestrian movements, MC tooltip block) or a
 * non-movement view (highlights). Link text comes from a MovementDisplayArrowColorConverter given
 * the output object and "LOS". A missing output gives "N/A", and a Level_of_service of zero gives
 * the enumLOS_Site_0 resource instead. The inherited MCClass decides whether the plain or the MC
 * output is read: zero means plain.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls;

public class NetworkSimpleDisplayLOS : NetworkDisplay
{

    // Class constructor
    public NetworkSimpleDisplayLOS(bool isMovementDisplay)
    {
        InitializeComponent();
        // Set after InitializeComponent. PopupsEnabled, HighlightsEnabled, DisplayMC and
        // ShowPedMovements all read this flag, so it fixes the display's mode for its whole life.
        this.isMovementDisplay = isMovementDisplay;
    }

    #region Populate Simple Display - SimpleDisplayNodeCurvedLink - 1 per approach leg - displays MOVEMENTS.

    // Internal Display - Movement labels.
    protected override void SetInternalLinkControlText(
        SimpleDisplayNodeCurvedLink approachLinkControl,
        SimpleDisplayNodeCurvedLink exitLinkControl,
        object movement1Output, object movement2Output,
        Output_leg leg1Output, Output_leg leg2Output,
        NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
    {
        // One converter instance serves both the approach and exit labels in this call.
        MovementDisplayArrowColorConverter armKonverter = new();

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Approach link - second movement.

        if (!approachLinkControl.NotInRoute)
        {
            // The null test on the plain output comes before the MCClass test. So a null
            // movement2Output shows "N/A" even when MCClass is nonzero and an MC output exists.
            if (movement2Output == null)
                approachLinkControl.Text = "N/A";
            else if (MCClass == 0)
            {
                // && binds tighter than ||, so each type pattern is paired with its own zero
                // check. Any other output type, or a nonzero level, goes to the converter.
                if (movement2Output is Output_leg approachLeg && approachLeg.Level_of_service == 0 ||
                    movement2Output is Output_movement_vehicle_od approachMovement && approachMovement.Level_of_service == 0)
                    approachLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
                else
                    approachLinkControl.Text =
                        (string)armKonverter.Convert(new object[] { movement2Output, "LOS" }, typeof(string), null,
                            System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                // If movementMC2Output is null, neither branch assigns. The label then keeps
                // whatever text it already had.
                if (movementMC2Output is Output_leg_mc approachLegMC && approachLegMC.Level_of_service == 0 ||
                    movementMC2Output is Output_movement_vehicle_od_mc approachMovementMC && approachMovementMC.Level_of_service == 0)
                    approachLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
                else if (movementMC2Output != null)
                    approachLinkControl.Text =
                        (string)armKonverter.Convert(new object[] { movementMC2Output, "LOS" }, typeof(string), null,
                            System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        ///////////////////////////////////////////////////////////////////////////////////////////
        // Exit link - first movement.

        if (!exitLinkControl.NotInRoute)
        {
            // This mirrors the approach half, but the exit link shows the first movement
            // (movement1Output / movementMC1Output) rather than the second.
            if (movement1Output == null)
                exitLinkControl.Text = "N/A";
            else if (MCClass == 0)
            {
                if (movement1Output is Output_leg exitLeg && exitLeg.Level_of_service == 0 ||
                    movement1Output is Output_movement_vehicle_od exitMovement && exitMovement.Level_of_service == 0)
                    exitLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
                else
                    exitLinkControl.Text =
                        (string)armKonverter.Convert(new object[] { movement1Output, "LOS" }, typeof(string), null,
                            System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                if (movementMC1Output is Output_leg_mc exitLegMC && exitLegMC.Level_of_service == 0 ||
                    movementMC1Output is Output_movement_vehicle_od_mc exitMovementMC && exitMovementMC.Level_of_service == 0)
                    exitLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
                else if (movementMC1Output != null)
                    exitLinkControl.Text =
                        (string)armKonverter.Convert(new object[] { movementMC1Output, "LOS" }, typeof(string), null,
                            System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }

    protected override void SetExternalLinkControlText(
        NetworkLeg networkLeg,
        object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
    {
        // The same rule as the approach half of SetInternalLinkControlText, applied to a single
        // external approach link.
        MovementDisplayArrowColorConverter charMatrix = new();

        // Links outside the current route get no text at all, not even "N/A".
        if (approachLinkControl.NotInRoute)
            return;

        if (movement2Output == null)
        {
            approachLinkControl.Text = "N/A";
        }
        else if (MCClass == 0)
        {
            if (movement2Output is Output_leg leg && leg.Level_of_service == 0 ||
                movement2Output is Output_movement_vehicle_od movement && movement.Level_of_service == 0)
                approachLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
            else
                approachLinkControl.Text =
                    (string)charMatrix.Convert(new object[] { movement2Output, "LOS" }, typeof(string), null,
                        System.Globalization.CultureInfo.CurrentCulture);
        }
        else
        {
            if (movementMC2Output is Output_leg_mc legMC && legMC.Level_of_service == 0 ||
                movementMC2Output is Output_movement_vehicle_od_mc movementMC && movementMC.Level_of_service == 0)
                approachLinkControl.Text = (string)TryFindResource("enumLOS_Site_0");
            else if (movementMC2Output != null)
                approachLinkControl.Text =
                    (string)charMatrix.Convert(new object[] { movementMC2Output, "LOS" }, typeof(string), null,
                        System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    #endregion

    #region ContentDoc tooltips

    /// <summary>
    /// Picks the tooltip block by context. An assignment display with a scheme gets block 3, one
    /// with Route or Routes set gets 2, and anything else gets 1. Assignment is checked first, so
    /// it wins when a route is also present.
    /// </summary>
    public override void DisplayMC(FlowDocument doc)
    {
        // Non-movement displays add nothing to the document.
        if (!isMovementDisplay)
            return;

        if (IsAssignDisplay && AssignScheme != null)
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

    #endregion


    #region Abstract methods allowing handling of movement-specific requirements

    /// <summary>
    /// Popups and highlights are exclusive: exactly one is enabled, depending on the flag.
    /// </summary>
    public override bool PopupsEnabled()
    {
        return isMovementDisplay;
    }

    public override bool HighlightsEnabled()
    {
        return !isMovementDisplay;
    }

    public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
    {
        // Takes the last element of LOS and converts it to text. LOS must be non-empty, otherwise
        // the index becomes -1.
        return movementOutput.LOS[movementOutput.LOS.Length - 1].ToString();
    }

    public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        return movementODMCOutput.LOS[movementODMCOutput.LOS.Length - 1].ToString();
    }

    public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
    {
        // The arrow colour is read straight from the output's LOSColorCode, so the text and the
        // colour both come from the same output object.
        return movementOutput.LOSColorCode;
    }

    public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        return movementODMCOutput.LOSColorCode;
    }

    public override string GetPopupTitle()
    {
        // The popup title is looked up as a resource, so it follows the active resource
        // dictionaries. It is null if the key is missing.
        return (string)TryFindResource("reportSimpleDisplayPopupTitleLOS");
    }

    #endregion

    #region Methods/properties overriding control from base class

    public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
    {
        // Pedestrian text uses the same last-element rule as vehicle movements.
        return pedMovementOutput.LOS[pedMovementOutput.LOS.Length - 1].ToString();
    }

    public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
    {
        return pedMovementOutput.LOSColorCode;
    }

    public override bool ShowPedMovements
    {
        get
        {
            // Pedestrian movements appear only in the movement view, with a site selected that is
            // signalised. Without a selected site they are hidden rather than failing.
            if (!isMovementDisplay) return false;

            if (SelectedNetworkSite == null)
                return false;

            return SelectedNetworkSite.Site.IsSignals;
        }
    }

    #endregion
}
