using System;
using System.Windows.Documents;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Stop rate
    /// </summary>
    internal class NetworkSimpleDisplayStopRate : NetworkDisplay
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public NetworkSimpleDisplayStopRate()
        {
        }

        /// <summary>
        /// Set for internal link controls
        /// </summary>
        /// <param name="approachLinkControl"></param>
        /// <param name="exitLinkControl"></param>
        /// <param name="movement1Output"></param>
        /// <param name="movement2Output"></param>
        /// <param name="leg1Output"></param>
        /// <param name="leg2Output"></param>
        /// <param name="connection"></param>
        /// <param name="movementMC1Output"></param>
        /// <param name="movementMC2Output"></param>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
            SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output,
            Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            var colorConverter = new Classes.MovementDisplayArrowColorConverter();

            // Links that are not in the route keep their current text and are not updated.
            if (!approachLinkControl.NotInRoute)
            {
                // The approach link takes its value from the second movement and the exit link
                // from the first, so the two movement arguments are not interchangeable.
                if (movement2Output != null)
                {
                    // When MCClass is 0 the link shows the stop rate of the overall movement
                    // output. For any other class it uses the class-specific output, and if that
                    // is null the existing link text is left unchanged rather than set to "N/A".
                    if (MCClass == 0)
                    {
                        // The converter is called with the property name "Stop_rate" and
                        // typeof(float), and the result is cast straight to float. With "F2"
                        // formatting in the current culture, 0.456 is shown as 0.46, or 0,46 where
                        // the comma is the decimal separator.
                        approachLinkControl.Text = string.Format("{0:F2}", (float)colorConverter.Convert(new[] { movement2Output, "Stop_rate" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC2Output != null)
                    {
                        approachLinkControl.Text = string.Format("{0:F2}", (float)colorConverter.Convert(new[] { movementMC2Output, "Stop_rate" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    // "N/A" is written only when the overall movement output is null. A missing
                    // class-specific output alone never produces it.
                    approachLinkControl.Text = "N/A";
                }
            }

            if (!exitLinkControl.NotInRoute)
            {
                // The exit link follows the same rules as the approach link, but it reads the
                // first movement outputs.
                if (movement1Output != null)
                {
                    if (MCClass == 0)
                    {
                        exitLinkControl.Text = string.Format("{0:F2}", (float)colorConverter.Convert(new[] { movement1Output, "Stop_rate" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC1Output != null)
                    {
                        exitLinkControl.Text = string.Format("{0:F2}", (float)colorConverter.Convert(new[] { movementMC1Output, "Stop_rate" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    exitLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// Set for external link controls
        /// </summary>
        /// <param name="networkLeg"></param>
        /// <param name="movement2Output"></param>
        /// <param name="approachLinkControl"></param>
        /// <param name="movementMC2Output"></param>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var colorConverter = new Classes.MovementDisplayArrowColorConverter();

            // External links have only an approach side, and they use the same MCClass and null
            // rules as internal approach links.
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        approachLinkControl.Text = string.Format("{0:F2}", (float)colorConverter.Convert(new[] { movement2Output, "Stop_rate" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC2Output != null)
                    {
                        approachLinkControl.Text = string.Format("{0:F2}", (float)colorConverter.Convert(new[] { movementMC2Output, "Stop_rate" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    approachLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// Display in report.
        /// </summary>
        /// <param name="doc"></param>
        public override void DisplayMC(FlowDocument doc)
        {
            // Assignment display is checked first, so an active assign scheme with assignment
            // display on always gets notice 3, even when a route is also set.
            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route == null && Routes == null)
            {
                // Notice 1 is used only when neither a single route nor a route set is present;
                // having either one gives notice 2.
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        /// <summary>
        /// Determines whether display popups should be enabled
        /// </summary>
        /// <returns></returns>
        public override bool PopupsEnabled() => true;

        /// <summary>
        /// Determines whether display highlights should be enabled
        /// </summary>
        /// <returns></returns>
        public override bool HighlightsEnabled() => false;

        /// <summary>
        /// Gets the movement text value.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns>Stop rate.</returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput) => movementOutput.Stop_rate.ToString("0.00");
        /// <summary>
        /// Multi-class OD movements show the stop rate in the same "0.00" format as single-class
        /// movements, so the two stay consistent.
        /// </summary>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.Stop_rate.ToString("0.00");

        /// <summary>
        /// Gets the movements arrow colour.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns>Colour value.</returns>
        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput) => movementOutput.StopRateColorCode;
        /// <summary>
        /// Arrow colours come from the stop-rate colour code on the output, so they match the
        /// stop-rate text.
        /// </summary>
        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.StopRateColorCode;

        /// <summary>
        /// Gets the window title text.
        /// </summary>
        /// <returns>Title text.</returns>
        public override string GetPopupTitle() => (string)TryFindResource("reportSimpleDisplayPopupTitleStopRate");

        /// <summary>
        /// Gets the ped movement text.
        /// </summary>
        /// <param name="pedMovementOutput"></param>
        /// <returns>Stop rate.</returns>
        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput) => pedMovementOutput.Stop_rate.ToString("0.00");

        /// <summary>
        /// Gets the ped movements arrow colour.
        /// </summary>
        /// <param name="pedMovementOutput"></param>
        /// <returns>Colour value.</returns>
        public override System.Windows.Media.Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput) => pedMovementOutput.StopRateColorCode;

        /// <summary>
        /// Determines whether the pedestrian movities are to be shown (also used for display).
        /// </summary>
        public override bool ShowPedMovements => SelectedNetworkSite?.Site.IsSignals == true;
    }
}
