/*
 * Fills a network display with each movement's average control delay. The base NetworkDisplay
 * calls these overrides: the link-text setters put a one-decimal delay on internal and external
 * link controls, and they read the multi-class output instead of the plain one whenever MCClass is
 * non-zero. The movement and pedestrian getters supply the same delay field as text, along with
 * its matching colour brush. The popup title depends on whether the relevant network excludes
 * geometric delay, and pedestrian movements appear only for a selected signalised site.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// An instance of an NetworkDisplay class that...</summary>

    internal class NetworkSimpleDisplayDelayAverage: NetworkDisplay
    {
        #region Constructors


        /// <summary>
        /// Default constructor.
        /// </summary>

        public NetworkSimpleDisplayDelayAverage()
        {
        }

        #endregion Constructors

        #region Inherited methods

        /// <summary>
        /// The approach control takes its value from movement2 and the exit control from movement1.
        /// A control flagged NotInRoute is never touched, and an in-route control with no movement
        /// output gets "N/A". When MCClass is non-zero but the matching multi-class output is null,
        /// the control keeps whatever text it already had.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
                                                           SimpleDisplayNodeCurvedLink exitLinkControl, 
                                                           object movement1Output, object movement2Output, 
                                                           Output_leg leg1Output, Output_leg leg2Output, 
                                                           NetworkLegConnection connection, 
                                                           object movementMC1Output, object movementMC2Output)
        {

            // The converter is used only through Convert, given the output object and the field
            // name. Its result is unboxed straight to float, so these calls must return a boxed
            // float or the cast throws.
            MovementDisplayArrowColorConverter arrowColourConverter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                // With MCClass zero the plain movement output is read, and any other value reads
                // the multi-class output instead.
                if (MCClass == 0)
                {
                    float movement2Value = (float)arrowColourConverter.Convert(new object[] { movement2Output, "Delay_control_average" },
                                                                               typeof(float), null, CultureInfo.CurrentCulture);
                    // F1 keeps one decimal under the current culture, so 12.34 shows as "12.3", or
                    // as "12,3" where a comma is the decimal separator.
                    approachLinkControl.Text = string.Format("{0:F1}", movement2Value);
                }
                else if (movementMC2Output != null)
                {
                    float movement2Value = (float)arrowColourConverter.Convert(new object[] { movementMC2Output, "Delay_control_average" },
                                                                               typeof(float), null, CultureInfo.CurrentCulture);
                    approachLinkControl.Text = string.Format("{0:F1}", movement2Value);
                }
            }
            else if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";

            /*Movement_MC*/
            if (!exitLinkControl.NotInRoute && movement1Output != null)
            {
                // This follows the same selection as the approach control, here fed from movement1
                // and movementMC1.
                if (MCClass == 0)
                {
                    float movement1Value = (float)arrowColourConverter.Convert(new object[] { movement1Output, "Delay_control_average" }, 
                                                                               typeof(float), null, CultureInfo.CurrentCulture);
                    exitLinkControl.Text = string.Format("{0:F1}", movement1Value);
                }
                else if (movementMC1Output != null)
                {
                    float movement1Value = (float)arrowColourConverter.Convert(new object[] { movementMC1Output, "Delay_control_average" },
                                                                               typeof(float), null, CultureInfo.CurrentCulture);
                    exitLinkControl.Text = string.Format("{0:F1}", movement1Value);
                }
            }
            else if (!exitLinkControl.NotInRoute)
                exitLinkControl.Text = "N/A";

        }
        /// <summary>
        /// Only the approach control of an external leg is set, using the same in-route, null and
        /// MCClass rules as the internal link. networkLeg is not read.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, 
                                                           SimpleDisplayLinkCanvas approachLinkControl,
                                                           object movementMC2Output)
        {
            
            MovementDisplayArrowColorConverter arrowColourConverter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                if (MCClass == 0)
                {
                    float movement2Value = (float)arrowColourConverter.Convert(new object[] { movement2Output, "Delay_control_average" },
                                                                               typeof(float), null, CultureInfo.CurrentCulture);
                    approachLinkControl.Text = string.Format("{0:F1}", movement2Value);
                }
                else if (movementMC2Output != null)
                {
                    float movement2Value = (float)arrowColourConverter.Convert(new object[] {movementMC2Output, "Delay_control_average" },
                                                                               typeof(float), null, CultureInfo.CurrentCulture);
                    approachLinkControl.Text = string.Format("{0:F1}", movement2Value);
                }
            }
            else if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override void DisplayMC(FlowDocument doc)
        {
            // The first matching case wins: an assignment display with a scheme gives 3, a single
            // route or a route collection both give 2, and anything else gives 1.
            if (AssignScheme != null && IsAssignDisplay)
                AddMCTextBlock(3, doc);
            else if (Route != null)
                AddMCTextBlock(2, doc);
            else if (Routes != null)
                AddMCTextBlock(2, doc);
            else
                AddMCTextBlock(1, doc);
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The "0.0" pattern under the current culture turns a delay of 7 into "7.0".
            return movementOutput.Delay_control_average.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Delay_control_average.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // This brush is tied to average control delay, so the arrow colour stays in step with
            // the text from GetMovementTextValue.
            return movementOutput.DelayControlAverageColorCode;
        }
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.DelayControlAverageColorCode;
        }

        public override string GetPopupTitle()
        {

            // The selected site's own network decides the title, and the display's Network is
            // consulted only when no site is selected. For example, if the selected site's network
            // includes geometric delay, that site gets the average title even when Network
            // excludes it.
            if (SelectedNetworkSite != null)
            {
                if (SelectedNetworkSite.Network.Is_geometric_delay_excluded)
                    return (string)TryFindResource("reportSimpleDisplayPopupTitleDelayStopLine");
            }
            else if (Network != null && Network.Is_geometric_delay_excluded)
                return (string)TryFindResource("reportSimpleDisplayPopupTitleDelayStopLine");

            return (string)TryFindResource("reportSimpleDisplayPopupTitleDelayAverage");
        }

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Delay_control_average.ToString("0.0");
        }

        public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.DelayControlAverageColorCode;
        }

        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian movements appear only for a selected site that has signals. With no
                // site selected they stay hidden.
                if (SelectedNetworkSite != null)
                    return SelectedNetworkSite.Site.IsSignals;
                else
                    return false;
            }
        }

        #endregion Inherited methods

    }
}
