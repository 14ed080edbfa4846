/*
 * Fills a network diagram's link controls with total hydrocarbons values to three decimals, and
 * gives the base NetworkDisplay the matching per-movement text, arrow brushes and popup title. The
 * link setters read each value through MovementDisplayArrowColorConverter by passing an output
 * object and a property name. MCClass decides whether the plain output or an MC output object is
 * read. For MC objects, the object's type picks the property spelling. Links flagged NotInRoute
 * keep their text, and a missing output shows "N/A".
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayHCTotal : NetworkDisplay
    {
        public NetworkSimpleDisplayHCTotal()
        {
        }

        /// <summary>
        /// The approach link shows the second movement's value and the exit link the first's. Each
        /// side is handled on its own, so an approach link outside the route still lets the exit
        /// link be set.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
            Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    // When MCClass is 0 the plain output is read; any other value switches to the
                    // MC object, whose runtime type picks the property name.
                    if (MCClass == 0)
                    {
                        // The converter result is unboxed with a float cast, so it must come back
                        // as a boxed float; for example 0.12345 becomes "0.123", using the current
                        // culture's decimal separator.
                        approachLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movement2Output, "Hydrocarbons_total" } , typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else
                    {
                        // Output_leg_mc exposes the value as HydrocarbonsTotal while
                        // Output_movement_vehicle_od_mc uses Hydrocarbons_total; if the MC object
                        // is neither type, including null, the text is left as it was.
                        Output_leg_mc movMCO = movementMC2Output as Output_leg_mc;
                        Output_movement_vehicle_od_mc movODMCO = movementMC2Output as Output_movement_vehicle_od_mc;
                        if (movMCO != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movementMC2Output, "HydrocarbonsTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movODMCO != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movementMC2Output, "Hydrocarbons_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                }
                else
                {
                    // "N/A" marks a link that is in the route but has no output for its movement.
                    approachLinkControl.Text = "N/A";
                }
            }
            // Returning here skips only the exit link, because the approach link has already been
            // handled.
            if (exitLinkControl.NotInRoute)
                return;
            else if (movement1Output != null)
            {
                if (MCClass == 0)
                {
                    exitLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movement1Output, "Hydrocarbons_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                }
                else
                {
                    // Same type dispatch as the approach link, applied to the first movement's MC
                    // output.
                    Output_leg_mc movMCO = movementMC1Output as Output_leg_mc;
                    Output_movement_vehicle_od_mc movODMCO = movementMC1Output as Output_movement_vehicle_od_mc;
                    if (movMCO != null)
                    {
                        exitLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movementMC1Output, "HydrocarbonsTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movODMCO != null)
                    {
                        exitLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movementMC1Output, "Hydrocarbons_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
            }
            else
            {
                exitLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Sets an outer leg's approach link by the same rules as the internal approach link:
        /// untouched when NotInRoute, "N/A" when the output is null, otherwise the three-decimal
        /// total chosen by MCClass and the MC object's type.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            if (approachLinkControl.NotInRoute)
                return;
            else if (movement2Output != null)
            {
                if (MCClass == 0)
                {
                    approachLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movement2Output, "Hydrocarbons_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                }
                else
                {
                    Output_leg_mc movMCO = movementMC2Output as Output_leg_mc;
                    Output_movement_vehicle_od_mc movODMCO = movementMC2Output as Output_movement_vehicle_od_mc;
                    if (movMCO != null)
                    {
                        approachLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movementMC2Output, "HydrocarbonsTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movODMCO != null)
                    {
                        approachLinkControl.Text = string.Format("{0:F3}", (float)new MovementDisplayArrowColorConverter().Convert(new object[] { movementMC2Output, "Hydrocarbons_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
            }
            else
            {
                approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Picks the MC text block. Block 3 takes precedence when an assignment scheme exists and
        /// this is an assignment display. Block 1 is used when neither Route nor Routes is set, and
        /// block 2 in every other case, such as a Route with no Routes.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (AssignScheme != null && IsAssignDisplay)
                AddMCTextBlock(3, doc);
            else if (Route == null && Routes == null)
                AddMCTextBlock(1, doc);
            else
                AddMCTextBlock(2, doc);
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Formats with the current culture to three decimals, matching the link text; for example
        /// 2.5 gives "2.500".
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Hydrocarbons_total.ToString("0.000");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Hydrocarbons_total.ToString("0.000");
        }

        /// <summary>
        /// Both arrow methods return the output's NoColorCode brush rather than one that depends on
        /// the value.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// TryFindResource returns null when the key is missing, and the as cast also gives null if
        /// the resource is not a string.
        /// </summary>
        public override string GetPopupTitle()
        {
            return TryFindResource("reportSimpleDisplayPopupTitleHCTotal") as string;
        }

        public override bool ShowPedMovements { get { return false; } }
    }
}
