/*
 * Shows average travel distance as plain text on the links and movement arrows of a network
 * display by overriding hooks that NetworkDisplay calls. Link text comes from passing an output
 * object and a property name to MovementDisplayArrowColorConverter, then formatting the returned
 * float to one decimal place. When MCClass is not 0, the separate MC output object is read
 * instead, and the property name depends on that object's runtime type. Arrow brushes come from
 * each output's NoColorCode. Popups are on, highlights are off and pedestrian movements are
 * hidden.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;

namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplayTravelDistAver : NetworkDisplay
    {
        #region Constructors

        public NetworkSimpleDisplayTravelDistAver()
            : base()
        {
        }

        #endregion


        #region Protected methods

        /// <summary>
        /// The approach link shows movement2Output and the exit link shows movement1Output. A link
        /// whose NotInRoute flag is set keeps its current text. In the MC branch, the null test is
        /// still made on the non-MC output, so "N/A" depends on movement1Output or movement2Output
        /// even when the MC object is the one read. If the MC object matches neither type, the text
        /// is not changed.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
                                        Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            MovementDisplayArrowColorConverter arrowColorConvert = new MovementDisplayArrowColorConverter();
            Output_movement_vehicle_od_mc movementOutput1ODMC = null;
            Output_movement_vehicle_od_mc movementOutput2ODMC = null;

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        // The converter must return a boxed float, or the unboxing cast throws.
                        // With no format provider, string.Format uses the current culture, so
                        // 12.34 becomes "12.3", or "12,3" under a comma-decimal culture.
                        approachLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                            new object[] { movement2Output, "Travel_distance_average" }, typeof(float), null,
                            System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else
                    {
                        // Leg MC outputs are tested first and read through
                        // "TravelDistanceAverage". OD movement MC outputs are read through
                        // "Travel_distance_average", so the property name has to follow the type.
                        Output_leg_mc leg2MCOutput = movementMC2Output as Output_leg_mc;
                        movementOutput2ODMC = movementMC2Output as Output_movement_vehicle_od_mc;
                        if (leg2MCOutput != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                                new object[] { movementMC2Output, "TravelDistanceAverage" }, typeof(float), null,
                                System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementOutput2ODMC != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                                new object[] { movementMC2Output, "Travel_distance_average" }, typeof(float), null,
                                System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                }
                else
                {
                    // Without a non-MC output there is no value to format, so the link says so
                    // explicitly rather than keeping stale text.
                    approachLinkControl.Text = "N/A";
                }
            }
            if (!exitLinkControl.NotInRoute)
            {
                if (movement1Output != null)
                {
                    if (MCClass == 0)
                    {
                        exitLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                            new object[] { movement1Output, "Travel_distance_average" }, typeof(float), null,
                            System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else
                    {
                        // Mirrors the approach side, using the movement 1 pair of outputs.
                        Output_leg_mc leg1MCOutput = movementMC1Output as Output_leg_mc;
                        movementOutput1ODMC = movementMC1Output as Output_movement_vehicle_od_mc;
                        if (leg1MCOutput != null)
                        {
                            exitLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                                new object[] { movementMC1Output, "TravelDistanceAverage" }, typeof(float), null,
                                System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementOutput1ODMC != null)
                        {
                            exitLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                                new object[] { movementMC1Output, "Travel_distance_average" }, typeof(float), null,
                                System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                }
                else
                {
                    exitLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// External links have only an approach side. They follow the same NotInRoute, MCClass and
        /// "N/A" rules as the approach link of an internal link.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl,
            object movementMC2Output)
        {
            MovementDisplayArrowColorConverter arrowColorConvert = new MovementDisplayArrowColorConverter();
            Output_movement_vehicle_od_mc movementOutput2ODMC = null;
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        approachLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                            new object[] { movement2Output, "Travel_distance_average" }, typeof(float), null,
                            System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else
                    {
                        Output_leg_mc leg2MCOutput = movementMC2Output as Output_leg_mc;
                        movementOutput2ODMC = movementMC2Output as Output_movement_vehicle_od_mc;
                        if (leg2MCOutput != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                                new object[] { movementMC2Output, "TravelDistanceAverage" }, typeof(float), null,
                                System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementOutput2ODMC != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F1}", (float)arrowColorConvert.Convert(
                                new object[] { movementMC2Output, "Travel_distance_average" }, typeof(float), null,
                                System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                }
                else
                {
                    approachLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// The block chosen depends on state, and an active assignment display takes precedence
        /// over routes. With AssignScheme set and IsAssignDisplay true, block 3 is added. Otherwise
        /// a set Route gives 2, no Route and no Routes gives 1, and Routes without a Route also
        /// gives 2.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else
            {
                if (Route != null)
                {
                    AddMCTextBlock(2, doc);
                }
                else if (Routes == null)
                {
                    AddMCTextBlock(1, doc);
                }
                else
                {
                    AddMCTextBlock(2, doc);
                }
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
        /// The "0.0" pattern gives the same one-decimal rounding as the link text, so arrows and
        /// links agree: 3.14 shows as "3.1".
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Travel_distance_average.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Travel_distance_average.ToString("0.0");
        }

        /// <summary>
        /// The arrow keeps the output's NoColorCode brush, so this display does not colour arrows
        /// by value.
        /// </summary>
        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// TryFindResource returns null when the key is absent, and the cast then yields a null
        /// title instead of throwing.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleTravelDistAver");
        }

        /// <summary>
        /// Pedestrian movements are excluded from this distance display.
        /// </summary>
        public override bool ShowPedMovements
        {
            get { return false; }
        }
        #endregion
    }
}
