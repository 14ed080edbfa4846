/*
 * Shows speed efficiency ratios on the network map. Link labels and movement values are formatted
 * to two decimals, and movement arrows are coloured by a travel speed colour code. Whenever Route
 * is set, the route-based ratio or colour is used; otherwise the site-or-network one is used. When
 * MCClass is nonzero, each link label is read from the per-class output object instead of the
 * overall one. The flag passed to the constructor switches between movement-map behaviour (popups
 * and the MC text block) and link-map behaviour (highlights).
 */
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Classes;
using Output_leg = AlroVex.SI.Data.Output_leg;
using Output_movement_vehicle_od = AlroVex.SI.Data.Output_movement_vehicle_od;
using NetworkLegConnection = AlroVex.SI.Data.NetworkLegConnection;
using NetworkLeg = AlroVex.SI.Data.NetworkLeg;
using Output_movement_vehicle_od_mc = AlroVex.SI.Data.Output_movement_vehicle_od_mc;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// Control used in the movement maps in the network editor.
/// </summary>
internal class NetworkSimpleDisplaySpeedEfficiency : NetworkDisplay
{
    #region Constructor

    /// <summary>
    /// Initialization of a new <see cref="NetworkSimpleDisplaySpeedEfficiency"/>.
    /// </summary>
    public NetworkSimpleDisplaySpeedEfficiency(bool isMovementDisplay)
    {
        // This flag is fixed for the control's lifetime and is read by PopupsEnabled,
        // HighlightsEnabled and DisplayMC.
        this.isMovementDisplay = isMovementDisplay;
    }

    #endregion // Constructor

    #region Override methods

    /// <summary>
    /// Fills both curved links of an internal connection. The approach link is paired with
    /// movement2Output and movementMC2Output, and the exit link with movement1Output and
    /// movementMC1Output. A link marked NotInRoute keeps whatever text it already has.
    /// </summary>
    protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
    {
        // The route converter takes a third array element, Route; the other converter takes only
        // the output object and a property name.
        var __arrowColor = new MovementDisplayArrowColorConverter();
        var __arrowColorSpeed = new SpeedEfficiencyArrowColorConverter();

        if (approachLinkControl.NotInRoute == false)
        {
            // The overall output is checked before MCClass, so a null movement2Output shows "N/A"
            // even when a class is selected.
            if (movement2Output == null)
            {
                approachLinkControl.Text = "N/A";
            }
            else if (MCClass == 0)
            {
                if (Route != null)
                {
                    // The cast to float assumes the converter returns a boxed float. F2 rounds to
                    // two decimals, so 0.857 becomes "0.86".
                    approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColorSpeed.Convert(new object[] { movement2Output, "SpeedEfficiencyRatioRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture));
                }
                else
                {
                    approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColor.Convert(new object[] { movement2Output, "SpeedEfficiencyRatioSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture));
                }
            }
            else if (movementMC2Output != null)
            {
                // This branch is reached only with a nonzero MCClass. If movementMC2Output is
                // null, no branch runs and the label is left unchanged rather than set to "N/A".
                if (Route != null)
                {
                    approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColorSpeed.Convert(new object[] { movementMC2Output, "SpeedEfficiencyRatioRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture));
                }
                else
                {
                    approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColor.Convert(new object[] { movementMC2Output, "SpeedEfficiencyRatioSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture));
                }
            }
        }

        // The exit link repeats the same order of checks: null output first, then class selection,
        // then route versus site-or-network.
        if (exitLinkControl.NotInRoute == false)
        {
            if (movement1Output == null)
            {
                exitLinkControl.Text = "N/A";
            }
            else if (MCClass == 0)
            {
                if (Route != null)
                {
                    exitLinkControl.Text = string.Format("{0:F2}", (float)__arrowColorSpeed.Convert(new object[] { movement1Output, "SpeedEfficiencyRatioRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture));
                }
                else
                {
                    exitLinkControl.Text = string.Format("{0:F2}", (float)__arrowColor.Convert(new object[] { movement1Output, "SpeedEfficiencyRatioSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture));
                }
            }
            else if (movementMC1Output != null)
            {
                if (Route != null)
                {
                    exitLinkControl.Text = string.Format("{0:F2}", (float)__arrowColorSpeed.Convert(new object[] { movementMC1Output, "SpeedEfficiencyRatioRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture));
                }
                else
                {
                    exitLinkControl.Text = string.Format("{0:F2}", (float)__arrowColor.Convert(new object[] { movementMC1Output, "SpeedEfficiencyRatioSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture));
                }
            }
        }
    }

    /// <summary>
    /// Handles a link on an external leg, which has only an approach link. It uses the same null,
    /// class and route rules as the internal case.
    /// </summary>
    protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
    {
        var __arrowColor         = new MovementDisplayArrowColorConverter();
        var __arrowColorSpeed = new SpeedEfficiencyArrowColorConverter();

        // An out-of-route link is left untouched, matching the NotInRoute checks in the internal
        // variant.
        if (approachLinkControl.NotInRoute)
        {
            return;
        }

        if (movement2Output == null)
        {
            approachLinkControl.Text = "N/A";
        }
        else if (MCClass == 0)
        {
            if (Route != null)
            {
                approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColorSpeed.Convert(new object[] { movement2Output, "SpeedEfficiencyRatioRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture));
            }
            else
            {
                approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColor.Convert(new object[] { movement2Output, "SpeedEfficiencyRatioSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture));
            }
        }
        else if (movementMC2Output != null)
        {
            if (Route != null)
            {
                approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColorSpeed.Convert(new object[] { movementMC2Output, "SpeedEfficiencyRatioRoute", Route }, typeof(float), null, CultureInfo.CurrentCulture));
            }
            else
            {
                approachLinkControl.Text = string.Format("{0:F2}", (float)__arrowColor.Convert(new object[] { movementMC2Output, "SpeedEfficiencyRatioSiteOrNetwork" }, typeof(float), null, CultureInfo.CurrentCulture));
            }
        }
    }

    /// <summary>
    /// Popups are enabled exactly when highlights are disabled, so each map mode has one of the
    /// two.
    /// </summary>
    public override bool PopupsEnabled()
    {
        return isMovementDisplay;
    }

    public override bool HighlightsEnabled()
    {
        return isMovementDisplay == false;
    }

    /// <summary>
    /// Adds a class text block to the document only on the movement map. The first matching
    /// condition picks the argument: 3 when an assign scheme exists and IsAssignDisplay is set, 2
    /// when either Route or Routes is set, and 1 otherwise.
    /// </summary>
    public override void DisplayMC(FlowDocument doc)
    {
        if (isMovementDisplay == false)
        {
            // Doesn't make any sense to show MC in the link map
        }
        else if (AssignScheme != null && IsAssignDisplay)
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

    /// <summary>
    /// Formats with "0.00" under the current culture, so a ratio of 1.2 becomes "1.20" and may use
    /// a comma separator in some cultures.
    /// </summary>
    public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
    {
        if (Route == null)
        {
            var __ratio = movementOutput.SpeedEfficiencyRatioSiteOrNetwork;
            return __ratio.ToString("0.00");
        }
        else
        {
            // The route ratio is called with the same array shape the route converter receives:
            // the output, the property name, and Route.
            var __ratio = movementOutput.SpeedEfficiencyRatioRoute(new object[] { movementOutput, "SpeedEfficiencyRatioRoute", Route });
            return __ratio.ToString("0.00");
        }
    }

    /// <summary>
    /// Works the same as GetMovementTextValue but reads from the per-class OD output.
    /// </summary>
    public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        if (Route == null)
        {
            var __ratio = movementODMCOutput.SpeedEfficiencyRatioSiteOrNetwork;
            return __ratio.ToString("0.00");
        }
        else
        {
            var __ratio = movementODMCOutput.SpeedEfficiencyRatioRoute(new object[] { movementODMCOutput, "SpeedEfficiencyRatioRoute", Route });
            return __ratio.ToString("0.00");
        }
    }

    /// <summary>
    /// The arrow colour comes from the travel speed colour code, not from the ratio shown as text.
    /// The choice between route and site-or-network follows Route, as it does for the text.
    /// </summary>
    public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
    {
        if (Route != null)
        {
            return movementOutput.TravelSpeedColorCodeRoute(new object[] { movementOutput, "TravelSpeedColorCodeRoute", Route });
        }

        return movementOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementOutput, "TravelSpeedColorCodeSiteOrNetwork" });
    }

    public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
    {
        if (Route != null)
        {
            return movementODMCOutput.TravelSpeedColorCodeRoute(new object[] { movementODMCOutput, "TravelSpeedColorCodeRoute", Route });
        }

        return movementODMCOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementODMCOutput, "TravelSpeedColorCodeSiteOrNetwork" });
    }

    public override string GetPopupTitle()
    {
        // TryFindResource returns null when no resource has this key, so the title can be null. A
        // resource that is not a string makes the cast throw.
        return (string)TryFindResource("reportSimpleDisplayPopupTitleSpeedEfficiency");
    }

    /// <summary>
    /// Pedestrian movements are never drawn on this map, whichever mode the constructor chose.
    /// </summary>
    public override bool ShowPedMovements
    {
        get
        {
            return false;
        }
    }

    #endregion // Override methods
}
