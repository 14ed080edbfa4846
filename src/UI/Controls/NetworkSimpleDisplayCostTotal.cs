using System;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    ///     Simple display network control - cost total field.
    /// </summary>
    class NetworkSimpleDisplayCostTotal : NetworkDisplay
    {
        /// <summary>
        ///     Simple display for cost total field.
        /// </summary>
        public NetworkSimpleDisplayCostTotal()
        {
        }

        /// <summary>
        ///     Set input link control text according the nominated field.
        /// </summary>
        /// <param name="approachLinkControl">Network approach link control</param>
        /// <param name="exitLinkControl">Network exit link control</param>
        /// <param name="movement1Output">Output movement data for the active movement class</param>
        /// <param name="movement2Output">Output movement data for class 2 vehicles</param>
        /// <param name="leg1Output">Output leg data for the active movement class</param>
        /// <param name="leg2Output">Output leg data for class 2 vehicles</param>
        /// <param name="connection">Connection between node approach and exit legs</param>
        /// <param name="movementMC1Output">Output movement data by movement classes</param>
        /// <param name="movementMC2Output">Output movement data for class 2 vehicles by movement classes</param>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // The arrow colour converter is used here only to read a named numeric property off an
            // output object; its result is cast to float for formatting.
            var converter = new MovementDisplayArrowColorConverter();

            // A non-null movementMC1Output that is neither type leaves both casts null, so neither
            // MC branch below sets any text.
            var movement1OutputMC = movementMC1Output as Output_movement_vehicle_od_mc;
            var movement2OutputMC = movementMC2Output as Output_movement_vehicle_od_mc;
            // The same MC argument is cast two ways; at most one cast succeeds, and that decides
            // which property name the converter reads below.
            var leg1OutputMC = movementMC1Output as Output_leg_mc;
            var leg2OutputMC = movementMC2Output as Output_leg_mc;

            // Internal approaches 
            if (!approachLinkControl.NotInRoute)
            {
                // The approach shows class 2 data; when it is missing the link reads "N/A" instead
                // of keeping stale text.
                if (movement2Output != null)
                {
                    // Movement Class Calculations
                    if (MCClass != 0)
                    {
                        // Leg MC results expose the total as OperatingCostTotal, whereas movement
                        // MC results use Operating_cost_total, so the name must follow the cast
                        // that succeeded.
                        if (leg2OutputMC != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movementMC2Output, "OperatingCostTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movement2OutputMC != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movementMC2Output, "Operating_cost_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                    else
                    {
                        // With no movement class picked, the base movement output is used
                        // directly.
                        approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movement2Output, "Operating_cost_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else { approachLinkControl.Text = "N/A"; }
            }

            // Exits
            if (!exitLinkControl.NotInRoute)
            {
                // The exit shows the active class data, so this checks movement1Output rather than
                // movement2Output.
                if (movement1Output != null)
                {
                    // Movement Class Calculations
                    if (MCClass != 0)
                    {
                        // When a class is picked but neither MC cast succeeds, no branch runs and
                        // the exit text is left as it was, not set to "N/A".
                        if (leg1OutputMC != null)
                        {
                            exitLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movementMC1Output, "OperatingCostTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movement1OutputMC != null)
                        {
                            exitLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movementMC1Output, "Operating_cost_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                    else
                    {
                        // Two decimals, e.g. 12.3456 shows as "12.35" in the current culture.
                        exitLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movement1Output, "Operating_cost_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else { exitLinkControl.Text = "N/A"; }
            }
        }

        /// <summary>
        ///     Set external link control text according the nominated field.
        /// </summary>
        /// <param name="networkLeg">Leg object.</param>
        /// <param name="movement2Output">Output movement data for class 2 vehicles</param>
        /// <param name="approachLinkControl">Network approach link control</param>
        /// <param name="movementMC2Output">Output movement data for class 2 vehicles by movement classes</param>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            // External links only have an approach side, so only the class 2 inputs are needed.
            var movement2OutputMC = movementMC2Output as Output_movement_vehicle_od_mc;

            var converter = new MovementDisplayArrowColorConverter();

            var leg2OutputMC = movementMC2Output as Output_leg_mc;

            // Approach link
            if (!approachLinkControl.NotInRoute)
            {
                // Missing class 2 data gives "N/A"; a picked class with no matching MC data leaves
                // the text unchanged.
                if (movement2Output != null)
                {
                    // Show movement class results
                    if (MCClass != 0)
                    {
                        // Same rule as internal approaches: leg MC data uses OperatingCostTotal,
                        // movement MC data uses Operating_cost_total.
                        if (leg2OutputMC != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movementMC2Output, "OperatingCostTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movement2OutputMC != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movementMC2Output, "Operating_cost_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                    else
                    {
                        approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new[] { movement2Output, "Operating_cost_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else { approachLinkControl.Text = "N/A"; }
            }
        }

        /// <summary>
        ///     Display movement data in movement class mode.
        /// </summary>
        /// <param name="doc">Graph Document</param>
        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            // Add movement class text block
            if (AssignScheme != null && IsAssignDisplay) AddMCTextBlock(3, doc);
            else if (Route != null) AddMCTextBlock(2, doc);
            else if (Routes != null) AddMCTextBlock(2, doc);
            else AddMCTextBlock(1, doc);
        }

        /// <summary>
        ///     Are popups enabled for this field.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public override bool PopupsEnabled() { return true; }

        /// <summary>
        ///     Are highlights enabled for this field.
        /// </summary>
        /// <returns>True if enabled, false otherwise.</returns>
        public override bool HighlightsEnabled() { return false; }

        /// <summary>
        ///     Movement text to be shown in simple display.
        /// </summary>
        /// <param name="movementOutput">Movement output data</param>
        /// <returns>Movement text.</returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // A null movementOutput throws here; callers must pass a value.
            var value = movementOutput.Operating_cost_total;
            // Fixed two decimals to match the link text, e.g. 3.456 shows as "3.46".
            return value.ToString("0.00");
        }

        /// <summary>
        ///     Movement text to be shown in simple display.
        /// </summary>
        /// <param name="movementODMCOutput">Movement movement class output data.</param>
        /// <returns>Movement text.</returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            var value = movementODMCOutput.Operating_cost_total;
            return value.ToString("0.00");
        }

        /// <summary>
        ///     Movement arrow line color to be shown in simple display.
        /// </summary>
        /// <param name="movementOutput">Movement output data</param>
        /// <returns>Brush color of arrow line.</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput) { return movementOutput.NoColorCode; }

        /// <summary>
        ///     Movement arrow line color to be shown in simple display.
        /// </summary>
        /// <param name="movementODMCOutput">Movement movement class output data.</param>
        /// <returns>Brush color of arrow line.</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput) { return movementODMCOutput.NoColorCode; }

        /// <summary>
        ///     Get field title to display in popup windows.
        /// </summary>
        /// <returns>Title of field.</returns>
        public override string GetPopupTitle() { return (string)TryFindResource("reportSimpleDisplayPopupTitleCostTotal"); }

        /// <summary>
        ///     Movement text to be shown in simple display for ped movements.
        /// </summary>
        /// <param name="pedMovementOutput">Ped movement output data</param>
        /// <returns>Movement text.</returns>
        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            var value = pedMovementOutput.Operating_cost_total;
            // Pedestrian values show one decimal, e.g. 3.456 shows as "3.5", unlike the two used
            // for vehicles.
            return value.ToString("0.0");
        }

        /// <summary>
        /// Check whether ped movements should be displayed in this display field.
        /// </summary>
        /// <returns>True if ped movements need to be displayed in this field.</returns>
        public override bool ShowPedMovements
        {
            get
            {
                // With no selected site this is false, so pedestrian values show only at a
                // selected signalised site.
                return SelectedNetworkSite?.Site.IsSignals ?? false;
            }
        }
    }
}
