/*
 * Fills the network display's link labels and movement text with total carbon dioxide results,
 * each shown to one decimal place. The link-text overrides read a value from a result object
 * through MovementDisplayArrowColorConverter. They pick the single-class or multi-class result
 * according to MCClass. The movement text methods read Carbon_dioxide_total directly. Arrows take
 * no colour coding, highlights are off and popups are on, with a resource-based title. DisplayMC
 * picks which multi-class text block to add from the assignment, route and routes state.
 */
using System;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Network display showing total carbon dioxide results
    /// </summary>
    class NetworkSimpleDisplayCO2Total : NetworkDisplay
    {
        public NetworkSimpleDisplayCO2Total()
        {

        }

        /// <summary>
        /// Sets the text of the link controls and turning arrow
        /// controls that make up a network link
        /// </summary>
        protected override void SetInternalLinkControlText(
                                                            SimpleDisplayNodeCurvedLink approachLinkControl,
                                                            SimpleDisplayNodeCurvedLink exitLinkControl,
                                                            object movement1Output,
                                                            object movement2Output,
                                                            Output_leg leg1Output,
                                                            Output_leg leg2Output,
                                                            NetworkLegConnection connection,
                                                            object movementMC1Output, // MC
                                                            object movementMC2Output // MC
                                                          )
        {
            // For a given object, at most one cast in each pair succeeds, and the one that does
            // decides which property name the converter is asked for.
            Output_movement_vehicle_od_mc movement_Output_mc = null;
            Output_leg_mc movement_Output_mc_leg = null;

            Output_movement_vehicle_od_mc movement_Output2_mc = null;
            Output_leg_mc movement_Output2_mc_leg = null;

            // The converter is called directly rather than through a binding. It takes the result
            // object and a property name and returns a boxed value. The (float) unboxing throws if
            // that value is anything other than a float.
            MovementDisplayArrowColorConverter movementDisplayArrowColorConverter = new MovementDisplayArrowColorConverter(); // MC

            #region Internal junctions
            // A link outside the current route keeps whatever text it already has. Only links in
            // the route get a value or N/A.
            if (approachLinkControl.NotInRoute == false)
            {
                if (movement2Output != null)
                {
                    // With MCClass 0 the single-class result is shown. Any other class reads the
                    // multi-class object, though the null test above checks only the single-class
                    // result.
                    switch (MCClass == 0)
                    {
                        case true:
                            // F1 gives one decimal in the current culture, so a value of 12.34
                            // shows as 12.3.
                            approachLinkControl.Text = string.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert
                                (new object[] { movement2Output, "Carbon_dioxide_total" }, typeof(float), null, CultureInfo.CurrentCulture));

                            break;
                        default:
                            // movement_Output2 values
                            movement_Output2_mc_leg = movementMC2Output as Output_leg_mc;
                            movement_Output2_mc = movementMC2Output as Output_movement_vehicle_od_mc;

                            // Leg results expose the value as CarbonDioxideTotal, while movement
                            // results use Carbon_dioxide_total. The name passed to the converter
                            // therefore follows the runtime type. An object of neither type,
                            // including null, leaves the text unchanged.
                            if (movement_Output2_mc_leg != null)
                            {
                                approachLinkControl.Text = String.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert(new object[] { movementMC2Output, "CarbonDioxideTotal" },
                                       typeof(float), null, CultureInfo.CurrentCulture));
                            }
                            else if (movement_Output2_mc != null)
                            {
                                approachLinkControl.Text = string.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert
                                    (new object[] { movementMC2Output, "Carbon_dioxide_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                            }

                            break;
                    }
                }
                else
                {
                    // A missing single-class result shows N/A even when a multi-class result was
                    // passed.
                    approachLinkControl.Text = "N/A";
                }
            }
            #endregion

            #region External junctions
            // The exit link follows the same rules as the approach link, but it reads
            // movement1Output and movementMC1Output instead.
            if (exitLinkControl.NotInRoute == false)
            {
                if (movement1Output != null)
                {
                    switch (MCClass == 0)
                    {
                        case true:
                            exitLinkControl.Text = string.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert
                                (new object[] { movement1Output, "Carbon_dioxide_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                            break;

                        default:
                            // movement_Output values
                            movement_Output_mc_leg = movementMC1Output as Output_leg_mc;
                            movement_Output_mc = movementMC1Output as Output_movement_vehicle_od_mc;

                            // The leg type is tested first, and the movement type only if the
                            // object is not a leg result.
                            if (movement_Output_mc_leg != null)
                            {
                                exitLinkControl.Text = String.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert(new object[] { movementMC1Output, "CarbonDioxideTotal" },
                                       typeof(float), null, CultureInfo.CurrentCulture));
                            }
                            else if (movement_Output_mc != null)
                            {
                                exitLinkControl.Text = String.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert(new object[] { movementMC1Output, "Carbon_dioxide_total" },
                                       typeof(float), null, CultureInfo.CurrentCulture));
                            }
                            break;
                    }
                }
                else
                {
                    exitLinkControl.Text = "N/A";
                }
            }
            #endregion
        }

        /// <summary>
        /// Sets the text of the external link displays
        /// </summary>
        protected override void SetExternalLinkControlText(
                                                            NetworkLeg networkLeg, // NOSONAR this parameter required by sibling method
                                                            object movement2Output,
                                                            SimpleDisplayLinkCanvas approachLinkControl,
                                                            object movementMC2Output // MC
                                                          )
        {
            Output_movement_vehicle_od_mc movement_Output_mc = null;
            Output_leg_mc movement_Output_mc_leg = null;

            MovementDisplayArrowColorConverter movementDisplayArrowColorConverter = new MovementDisplayArrowColorConverter(); // MC

            // This follows the same rules as the approach link in SetInternalLinkControlText. The
            // link is skipped when not in the route and shows N/A when the single-class result is
            // null. For multi-class results, the property name is chosen by runtime type.
            if (approachLinkControl.NotInRoute == false)
            {
                if (movement2Output != null)
                {
                    switch (MCClass == 0)
                    {
                        case true:
                            approachLinkControl.Text = string.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert
                                (new object[] { movement2Output, "Carbon_dioxide_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                            break;
                        default:
                            // movement_Output values
                            movement_Output_mc_leg = movementMC2Output as Output_leg_mc;
                            movement_Output_mc = movementMC2Output as Output_movement_vehicle_od_mc;

                            if (movement_Output_mc_leg != null)
                            {
                                approachLinkControl.Text = string.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert(new object[] { movementMC2Output, "CarbonDioxideTotal" }, typeof(float), null,
                                    CultureInfo.CurrentCulture));
                            }
                            else if (movement_Output_mc != null)
                            {
                                approachLinkControl.Text = string.Format("{0:F1}", (float)movementDisplayArrowColorConverter.Convert(new object[] { movementMC2Output, "Carbon_dioxide_total" }, typeof(float), null,
                                    CultureInfo.CurrentCulture));
                            }
                            break;
                    }
                }
                else
                {
                    approachLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// Returns weather the popup information has been enabled to display
        /// </summary>
        public override bool PopupsEnabled()
        {
            // Popups are always enabled for this metric.
            return true;
        }

        /// <summary>
        /// Returns weather the Highlights have been enabled to display
        /// </summary>
        public override bool HighlightsEnabled()
        {
            // Highlights are switched off for this metric whatever the display state.
            return false;
        }

        /// <summary>
        /// Displays Multiple Class Data
        /// </summary>
        /// <param name="doc"></param>
        public override void DisplayMC(FlowDocument doc)
        {
            // The checks run in priority order. An assignment display with a scheme gives block 3,
            // then a single Route gives 2, a null Routes gives 1, and anything else falls back to
            // 2. For example, with AssignScheme set but IsAssignDisplay false, Route null and
            // Routes non-null, block 2 is added.
            if (AssignScheme != null)
            {
                if (IsAssignDisplay)
                {
                    AddMCTextBlock(3, doc);
                    return;
                }
            }

            if (Route != null)
            {
                AddMCTextBlock(2, doc);
                return;
            }

            if (Routes == null)
            {
                AddMCTextBlock(1, doc);
                return;
            }

            AddMCTextBlock(2, doc);
            return;
        }

        /// <summary>
        /// Formats movement value for display
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The custom format 0.0 always keeps exactly one decimal in the current culture, so 15
            // shows as 15.0 and 7.04 as 7.0.
            return movementOutput.Carbon_dioxide_total.ToString("0.0");

        }

        /// <summary>
        /// This uses the same one-decimal formatting as GetMovementTextValue, applied to the
        /// multi-class movement result.
        /// </summary>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Carbon_dioxide_total.ToString("0.0");            
        }

        /// <summary>
        /// Gets the background colour of the turning arrow that indicates movement results
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Returns the result's own NoColorCode brush, so turning arrows carry no colour scale
            // for this metric.
            return movementOutput.NoColorCode;

        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // The multi-class arrow likewise takes the result's NoColorCode brush.
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// Gets the title of the popup to show for metric display set
        /// </summary>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is not found in the resource lookup. The
            // cast then yields a null title rather than throwing.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleCO2Total");
        }

        /// <summary>
        /// Identifies whether the metric set should show the pedestrian movements
        /// </summary>
        public override bool ShowPedMovements => false;
    }
}
