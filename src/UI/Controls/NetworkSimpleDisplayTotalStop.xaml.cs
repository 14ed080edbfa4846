/*
 * Shows the total number of stops on network links and movement arrows. Link text comes from
 * passing an output object and a property name to MovementDisplayArrowColorConverter.Convert,
 * unboxing the result as float and formatting it with one decimal. MCClass chooses the source:
 * when it is zero the single-class output is read through "Stops_total"; otherwise the multi-class
 * output is read, through "StopsTotal" for Output_leg_mc and "Stops_total" for
 * Output_movement_vehicle_od_mc. Arrows show Stops_total with the NoColorCode brush, popups are
 * on, and highlights and pedestrian movements are off.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayTotalStop : NetworkDisplay
    {
        public NetworkSimpleDisplayTotalStop()
        {
        }

        /// <summary>
        /// The approach link takes its value from movement2Output or movementMC2Output, and the
        /// exit link from movement1Output or movementMC1Output. A link flagged NotInRoute keeps its
        /// current text. A null single-class output gives "N/A" even when MCClass is non-zero. If
        /// MCClass is non-zero and the multi-class output is neither handled type, or is null, the
        /// text is left unchanged.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            var pedestrianColorConverter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        // The (float) cast unboxes the converter's result, so it only works if
                        // Convert returns a boxed float. With a current culture that uses a
                        // decimal point, 3.46 shows as "3.5".
                        approachLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movement2Output, "Stops_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                    else if (movementMC2Output is Output_leg_mc)
                    {
                        // Leg multi-class outputs expose the value as "StopsTotal", not
                        // "Stops_total", so the property name passed here differs from the other
                        // branches.
                        approachLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movementMC2Output, "StopsTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                    else if (movementMC2Output is Output_movement_vehicle_od_mc)
                    {
                        approachLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movementMC2Output, "Stops_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                }
                else
                    approachLinkControl.Text = "N/A";
            }

            if (!exitLinkControl.NotInRoute)
            {
                if (movement1Output != null)
                {
                    if (MCClass == 0)
                    {
                        exitLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movement1Output, "Stops_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                    else if (movementMC1Output is Output_leg_mc)
                    {
                        exitLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movementMC1Output, "StopsTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                    else if (movementMC1Output is Output_movement_vehicle_od_mc)
                    {
                        exitLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movementMC1Output, "Stops_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                }
                else
                    exitLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Applies the same rules as the approach half of SetInternalLinkControlText to a single
        /// external link: NotInRoute leaves it alone, a null movement2Output gives "N/A", and
        /// MCClass chooses between the single-class and multi-class outputs.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var pedestrianColorConverter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        approachLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movement2Output, "Stops_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                    else if (movementMC2Output is Output_leg_mc)
                    {
                        approachLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movementMC2Output, "StopsTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                    else if (movementMC2Output is Output_movement_vehicle_od_mc)
                    {
                        approachLinkControl.Text = $"{(float)pedestrianColorConverter.Convert(new[] { movementMC2Output, "Stops_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture):F1}";
                    }
                }
                else
                    approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// The number passed to AddMCTextBlock is chosen in order. It is 3 when AssignScheme is set
        /// and IsAssignDisplay is true, 2 when Route or Routes is set, and 1 otherwise. An
        /// AssignScheme with IsAssignDisplay false falls through to the route checks.
        /// </summary>
        override public void DisplayMC(FlowDocument doc)
        {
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

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        /// <summary>
        /// The "0.0" format gives the same one-decimal rounding as the F1 link text, so arrow
        /// labels and link labels agree, e.g. 0.849 becomes "0.8".
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
             return movementOutput.Stops_total.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Stops_total.ToString("0.0");
        }

        /// <summary>
        /// Total stops are not colour-coded, so arrows get NoColorCode and not a value-based brush.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return (movementOutput.NoColorCode);
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return (movementODMCOutput.NoColorCode);
        }

        /// <summary>
        /// TryFindResource returns null when the key is missing, and the cast then yields a null
        /// title instead of throwing.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string) TryFindResource("reportSimpleDisplayPopupTitleTotalStop");
        }

        public override bool ShowPedMovements => false;
    }
}
