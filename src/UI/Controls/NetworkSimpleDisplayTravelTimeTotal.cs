/*
 * Fills the simple network display's link labels and movement popups with total travel time
 * values. The link-text overrides pass an output object and a property name through a
 * MovementDisplayArrowColorConverter. They use the aggregate output when MCClass is 0 and the
 * class-specific output otherwise, and leave links outside the route untouched. The other
 * overrides tell the base display what to show: popups on, highlights off, pedestrian movements
 * hidden, one-decimal movement text and the popup title resource.
 */
namespace AlroVex.SI.UI.Controls {
    /// <summary>
    /// Class that shows total travel time values using simple display.
    /// </summary>
    class NetworkSimpleDisplayTravelTimeTotal : NetworkDisplay {

        /// <summary>
        /// Initializes a new instance of the network simple display Travel Time Total class.
        /// </summary>
        public NetworkSimpleDisplayTravelTimeTotal() {
        }

        /// <summary>
        /// The approach label is built from the second movement pair and the exit label from the
        /// first, so swapping the arguments swaps the labels. A missing aggregate output on an
        /// in-route link shows N/A even when a class output was given.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, AlroVex.SI.Data.Output_leg leg1Output, AlroVex.SI.Data.Output_leg leg2Output, AlroVex.SI.Data.NetworkLegConnection connection, object movementMC1Output, object movementMC2Output) {
            AlroVex.SI.Data.Output_movement_vehicle_od_mc odMovement;
            // The converter gets a two-element array of source object and property name, and its
            // result is unboxed with a float cast, so it must return a boxed float.
            AlroVex.SI.Data.Output_movement_vehicle_od_mc odMovementMC1Output; AlroVex.SI.UI.Classes.MovementDisplayArrowColorConverter c = new AlroVex.SI.UI.Classes.MovementDisplayArrowColorConverter();

            // Links with NotInRoute set keep whatever text they already had; only in-route links
            // get N/A or a value.
            if (movement2Output == null & !approachLinkControl.NotInRoute) {

                approachLinkControl.Text = "N/A";

            } else if (approachLinkControl.NotInRoute) {
            } else if (MCClass == 0) {
                // F1 rounds to one decimal in the current culture, so 12.34 is shown as 12.3.
                approachLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movement2Output, "Travel_time_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

            } else {
                // Class outputs come in two shapes with different property names: a leg class
                // output reads TravelTimeTotal, and an OD movement class output reads
                // Travel_time_total. Any other type leaves the label unchanged.
                odMovement = movementMC2Output as AlroVex.SI.Data.Output_movement_vehicle_od_mc;

                if (movementMC2Output is AlroVex.SI.Data.Output_leg_mc) {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movementMC2Output, "TravelTimeTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

                } else if (odMovement != null) {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movementMC2Output, "Travel_time_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
                }
            }

            // The exit link follows the same rules, using the first movement pair.
            if (movement1Output == null & !exitLinkControl.NotInRoute) {

                exitLinkControl.Text = "N/A";

            } else if (exitLinkControl.NotInRoute) {
            } else if (MCClass == 0) {
                exitLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movement1Output, "Travel_time_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

            } else {
                odMovementMC1Output = movementMC1Output as AlroVex.SI.Data.Output_movement_vehicle_od_mc;

                if (movementMC1Output is AlroVex.SI.Data.Output_leg_mc) {
                    exitLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movementMC1Output, "TravelTimeTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

                } else if (odMovementMC1Output != null) {
                    exitLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movementMC1Output, "Travel_time_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
                }
            }

        }

        /// <summary>
        /// A null aggregate output on a link outside the route falls into the empty branch below,
        /// so the label keeps its text. In-route links with no output show N/A.
        /// </summary>
        protected override void SetExternalLinkControlText(AlroVex.SI.Data.NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output) {
            AlroVex.SI.Data.Output_movement_vehicle_od_mc odMovement; AlroVex.SI.UI.Classes.MovementDisplayArrowColorConverter c = new AlroVex.SI.UI.Classes.MovementDisplayArrowColorConverter();

            if (movement2Output == null & !approachLinkControl.NotInRoute) {

                approachLinkControl.Text = "N/A";

            } else if (movement2Output == null) {
            } else if (approachLinkControl.NotInRoute) {
            } else {

                if (MCClass == 0) {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movement2Output, "Travel_time_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

                } else {
                    odMovement = movementMC2Output as AlroVex.SI.Data.Output_movement_vehicle_od_mc;

                    if (movementMC2Output is AlroVex.SI.Data.Output_leg_mc) {
                        approachLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movementMC2Output, "TravelTimeTotal" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

                    } else if (odMovement != null) {
                        approachLinkControl.Text = string.Format("{0:F1}", (float)(c.Convert(new object[] { movementMC2Output, "Travel_time_total" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
                    }
                }
            }
        }
        /// <summary>
        /// Chooses the argument for AddMCTextBlock. It passes 3 when an assign scheme is set and
        /// this is an assignment display, and 2 when a single Route is set or a Routes collection
        /// exists. It passes 1 only when both Route and Routes are null.
        /// </summary>
        public override void DisplayMC(System.Windows.Documents.FlowDocument doc) {
            if (AssignScheme != null && IsAssignDisplay) {
                AddMCTextBlock(3, doc);
            } else if (Route != null) {
                AddMCTextBlock(2, doc);
            } else if (Routes == null) {
                AddMCTextBlock(1, doc);
            } else {
                AddMCTextBlock(2, doc);
            }
        }
        public override bool PopupsEnabled() {
            return true;
        }

        public override bool HighlightsEnabled() {
            return false;
        }
        /// <summary>
        /// The format 0.0 keeps one decimal, so a total of 12.34 becomes 12.3, with the current
        /// culture's decimal separator.
        /// </summary>
        public override string GetMovementTextValue(AlroVex.SI.Data.Output_movement_vehicle_od movementOutput) {
            return movementOutput.Travel_time_total.ToString("0.0");
        }
        public override string GetMovementODMCTextValue(AlroVex.SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) {
            return movementODMCOutput.Travel_time_total.ToString("0.0");
        }

        /// <summary>
        /// Both arrow colour overrides return the output's NoColorCode brush, so aggregate and
        /// class arrows are coloured the same way.
        /// </summary>
        public override System.Windows.Media.Brush GetMovementArrowColour(AlroVex.SI.Data.Output_movement_vehicle_od movementOutput) {
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(AlroVex.SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) {
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// TryFindResource returns null when the key is not found, so the title can be null.
        /// </summary>
        public override string GetPopupTitle() {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleTravelTimeTotal");
        }

        public override bool ShowPedMovements {
            get {
                return false;
            }
        }

    }
}
