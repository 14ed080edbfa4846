/*
 * Fills a network diagram with total fuel consumption figures. Each link label is set to the fuel
 * total of the movement output passed in, formatted to one decimal place, or to "N/A" when that
 * output is null. Both link-text overrides follow one pattern. When MCClass is 0, the single-class
 * output is read by the property name Fuel_consumption_total through
 * MovementDisplayArrowColorConverter. Otherwise the multi-class object is type-tested and read by
 * the property name spelled for its type. Movement text reads the same fuel property, arrows take
 * the output's NoColorCode brush, popups are on, and highlights and pedestrian movements are off.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Interaction logic for Network_simple_display.xaml
    /// </summary>
    internal partial class NetworkSimpleDisplayFuelTotal : NetworkDisplay
    {

        #region Loading and initialising control

        public NetworkSimpleDisplayFuelTotal()
        {
            // Loads the XAML layout, so the named elements exist before any of the overrides below
            // touch them.
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// The approach link shows movement2Output and the exit link shows movement1Output. A link
        /// marked NotInRoute is skipped and keeps whatever text it already had.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            var converter = new MovementDisplayArrowColorConverter();

            //Show fuel total on the approach link
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        // The converter's result is unboxed with (float), so it must come back as
                        // a boxed float or the cast throws. "{0:F1}" uses the current culture, so
                        // 12.34 becomes "12.3", or "12,3" where the comma is the decimal
                        // separator.
                        approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movement2Output, "Fuel_consumption_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                    }
                    else
                    {
                        // Output_leg_mc names the property FuelConsumptionTotal while
                        // Output_movement_vehicle_od_mc uses Fuel_consumption_total, so the type
                        // test picks the name the converter is given.
                        var ODProjectType = movementMC2Output as Output_leg_mc;
                        var ODProjectType2 = movementMC2Output as Output_movement_vehicle_od_mc;

                        // If movementMC2Output is null or of neither type, no branch runs and the
                        // label keeps its previous text, even though movement2Output was non-null.
                        if (ODProjectType != null)
                            approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movementMC2Output, "FuelConsumptionTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
                        else if (ODProjectType2 != null)
                            approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movementMC2Output, "Fuel_consumption_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    approachLinkControl.Text = "N/A";
                }
            }

            //Show fuel total on the exit link
            if (!exitLinkControl.NotInRoute)
            {
                // Mirrors the approach block above but reads the first movement and
                // movementMC1Output.
                if (movement1Output != null)
                {
                    if (MCClass == 0)
                    {
                        exitLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movement1Output, "Fuel_consumption_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                    }
                    else
                    {
                        var ODProjectType3 = movementMC1Output as Output_leg_mc;
                        var ODProjectType4 = movementMC1Output as Output_movement_vehicle_od_mc;

                        if (ODProjectType3 != null)
                            exitLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movementMC1Output, "FuelConsumptionTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
                        else if (ODProjectType4 != null)
                            exitLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movementMC1Output, "Fuel_consumption_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    exitLinkControl.Text = "N/A";
                }
            }
        }

        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var converter = new MovementDisplayArrowColorConverter();

            //Set the approach link control (entry and exit are identical - the link has no internal nodes or movements)
            if (approachLinkControl.NotInRoute) return;

            // A link with no internal nodes has a single label, so only the second movement output
            // and its multi-class counterpart are used here.
            if (movement2Output != null)
            {
                if (MCClass == 0)
                {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movement2Output, "Fuel_consumption_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                }
                else
                {
                    var ODProjectType = movementMC2Output as Output_leg_mc;
                    var ODProjectType2 = movementMC2Output as Output_movement_vehicle_od_mc;

                    if (ODProjectType != null)
                        approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movementMC2Output, "FuelConsumptionTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
                    else if (ODProjectType2 != null)
                        approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[] { movementMC2Output, "Fuel_consumption_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                }
            }
            else
            {
                approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// The checks run in order, so an assignment display with a scheme takes precedence over a
        /// route. A single Route and a Routes collection both lead to block 2, and anything else
        /// falls through to block 1.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            // determine what the output is depending on what the user has selected

            if (AssignScheme != null && IsAssignDisplay) AddMCTextBlock(3, doc);
            else if (Route != null) AddMCTextBlock(2, doc);
            else if (Routes != null) AddMCTextBlock(2, doc);
            else AddMCTextBlock(1, doc);
        }

        public override bool PopupsEnabled()
        {
            return (true);
        }

        public override bool HighlightsEnabled()
        {
            return (false);
        }

        /// <summary>
        /// Same one-decimal rounding as the link labels, for example 7.26 gives "7.3". Unlike the
        /// link path, a null movementOutput is not replaced by "N/A" and would throw here.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return (movementOutput.Fuel_consumption_total.ToString("0.0"));
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return (movementODMCOutput.Fuel_consumption_total.ToString("0.0"));
        }

        //Functie voor color coding
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Fuel totals get no colour scale, so the arrow uses the output's NoColorCode brush.
            return (movementOutput.NoColorCode);
        }

        //Functie voor color coding
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return (movementODMCOutput.NoColorCode);
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is missing, so the title is then null
            // rather than an exception.
            return ((string)TryFindResource("reportSimpleDisplayPopupTitleFuelTotal"));
        }

        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian movements are never shown in the fuel total view.
                return (false);
            }
        }
    }
}
