/*
 * Fills a network display's link labels and movement texts with total travel distance to one
 * decimal place, and turns off colour coding, highlights, button icons and pedestrian movements
 * while keeping popups. The two link-text overrides choose their value source by MCClass. When it
 * is zero, they read "Travel_distance_total" from the plain movement output. Otherwise they read
 * "TravelDistanceTotal" if the MC output is a leg, or "Travel_distance_total" if it is an OD
 * movement. Links flagged NotInRoute are left untouched, and a null movement output shows "N/A".
 */
namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplayTravelDistTotal : NetworkDisplay
    {
        public NetworkSimpleDisplayTravelDistTotal()
        {
        }
        #region-----------------------------------------------------------------  Simple Display

        /// <summary>
        /// Sets the approach link from the movement2 outputs and the exit link from the movement1
        /// outputs. The two halves run independently, so one link can be set while the other is
        /// skipped.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, SI.Data.Output_leg leg1Output, SI.Data.Output_leg leg2Output, SI.Data.NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // Convert takes the output object and a property name, and its result is unboxed to
            // float, so anything other than a boxed float throws an InvalidCastException.
            UI.Classes.MovementDisplayArrowColorConverter converter = new UI.Classes.MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    // With MCClass zero, movementMC2Output is ignored and the value comes straight
                    // from movement2Output.
                    if (MCClass == 0) // Not MC Scheme
                    {
                        approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movement2Output, "Travel_distance_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else // MC Scheme
                    {
                        // Each as-cast yields null on a type mismatch; if neither type matches, no
                        // branch runs and the link keeps whatever text it had before.
                        SI.Data.Output_leg_mc legMc2Route = movementMC2Output as SI.Data.Output_leg_mc;
                        SI.Data.Output_movement_vehicle_od_mc movementMC2RouteOutput = movementMC2Output as SI.Data.Output_movement_vehicle_od_mc;

                        if (legMc2Route != null) // route is defined
                        {
                            // Leg outputs expose the property without underscores, unlike the OD
                            // movement outputs, so the name passed must match the output's type.
                            approachLinkControl.Text = string.Format("{0:F1}",
                                (float)converter.Convert(new object[] { movementMC2Output, "TravelDistanceTotal" },
                                typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementMC2RouteOutput != null) // route is activated
                        {
                            approachLinkControl.Text = string.Format("{0:F1}",
                                (float)converter.Convert(new object[] { movementMC2Output, "Travel_distance_total" },
                                typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                    }
                }
                else
                {
                    // "N/A" depends only on movement2Output, so in the MC scheme movement2Output
                    // must still be non-null even though the value is read from movementMC2Output.
                    approachLinkControl.Text = "N/A";
                }
            }

            // Mirrors the approach case above for the exit link, using the movement1 outputs.
            if (!exitLinkControl.NotInRoute)
            {
                if (movement1Output != null)
                {
                    if (MCClass == 0) // Not MC Scheme
                    {
                        exitLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movement1Output, "Travel_distance_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else // MC Scheme
                    {
                        SI.Data.Output_leg_mc legMc1Route = movementMC1Output as SI.Data.Output_leg_mc;
                        SI.Data.Output_movement_vehicle_od_mc movementMC1RouteOutput = movementMC1Output as SI.Data.Output_movement_vehicle_od_mc;

                        if (legMc1Route != null) // route is defined
                        {
                            exitLinkControl.Text = string.Format("{0:F1}",
                                (float)converter.Convert(new object[] { movementMC1Output, "TravelDistanceTotal" },
                                typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementMC1RouteOutput != null) // route is activated
                        {
                            exitLinkControl.Text = string.Format("{0:F1}",
                                (float)converter.Convert(new object[] { movementMC1Output, "Travel_distance_total" },
                                typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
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
        /// Single-link counterpart of SetInternalLinkControlText for a leg at the network edge;
        /// networkLeg is not read.
        /// </summary>
        protected override void SetExternalLinkControlText(SI.Data.NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            UI.Classes.MovementDisplayArrowColorConverter converter = new UI.Classes.MovementDisplayArrowColorConverter();

            // Links outside the current route keep their existing text.
            if (approachLinkControl.NotInRoute)
            {
                return;
            }

            if (movement2Output == null)
            {
                // If this is called, no movement to report
                approachLinkControl.Text = "N/A";
                return;
            }

            if (MCClass == 0) // Not MC Scheme
            {
                // "{0:F1}" rounds to one decimal in the current culture, e.g. 12.345 becomes
                // "12.3", or "12,3" under a comma-decimal culture.
                approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movement2Output, "Travel_distance_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else // MC Scheme
            {
                SI.Data.Output_leg_mc legMc2Route = movementMC2Output as SI.Data.Output_leg_mc;
                SI.Data.Output_movement_vehicle_od_mc movementMC2RouteOutput = movementMC2Output as SI.Data.Output_movement_vehicle_od_mc;

                // The leg check runs first, so the leg property name wins for an object that
                // passes both casts.
                if (legMc2Route != null) // route is defined
                {
                    approachLinkControl.Text = string.Format("{0:F1}",
                        (float)converter.Convert(new object[] { movementMC2Output, "TravelDistanceTotal" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                }
                else if (movementMC2RouteOutput != null) // route is activated
                {
                    approachLinkControl.Text = string.Format("{0:F1}",
                        (float)converter.Convert(new object[] { movementMC2Output, "Travel_distance_total" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                }
            }
        }
        #endregion

        #region-----------------------------------------------------------------  Utility

        /// <summary>
        /// Selects the message index: 3 when an assign scheme is shown, 2 when a single Route is
        /// set or a Routes collection exists, and 1 only when both Route and Routes are null.
        /// </summary>
        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            // Display permitted turns message.
            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route != null)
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

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override string GetMovementTextValue(SI.Data.Output_movement_vehicle_od movementOutput)
        {
            // "0.0" always keeps one decimal, e.g. 0 becomes "0.0" and 7.26 becomes "7.3",
            // matching the F1 text on the links.
            return movementOutput.Travel_distance_total.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Travel_distance_total.ToString("0.0");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(SI.Data.Output_movement_vehicle_od movementOutput)
        {
            // Arrows use the neutral NoColorCode brush because distance values are not
            // colour-graded in this display.
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null for a missing key, and the string cast passes that null
            // through, leaving the popup without a title rather than throwing.
            return (string)(TryFindResource("reportSimpleDisplayPopupTitleTravelDistTotal"));
        }
        #endregion

        #region-----------------------------------------------------------------  Properties
        /// <summary>
        /// Links show numeric text instead of icons.
        /// </summary>
        public override bool UseButtonIcons
        {
            get { return false; }
        }
        /// <summary>
        /// Pedestrian movements are hidden because only vehicle travel distance is reported.
        /// </summary>
        public override bool ShowPedMovements
        {
            get { return false; }
        }
        #endregion
    }
}
