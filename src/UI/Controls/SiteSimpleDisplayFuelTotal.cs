using System;
using System.Globalization;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Simple display for Fuel Total display
    /// </summary>
    class SiteSimpleDisplayFuelTotal : SiteSimpleDisplay
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteSimpleDisplayFuelTotal()
            : base()
        {

        }

        /// <summary>
        /// Determine the text that  is to appear in a apprach link control.
        /// </summary>
        /// <param name="legOutput">The leg output to which the approach link primitive points.</param>
        /// <param name="approachLinkControl">The approach link control that requires updating.</param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // A new converter is made on every call and is used only for approach-link text.
            MovementDisplayMCPropertyValueConverter converter = new MovementDisplayMCPropertyValueConverter();

            // Links not in the route keep their current text. This check runs before the null
            // check, so such links are never changed.
            if (approachLinkControl.NotInRoute)
            {
                // Left untouched if not in route
                return;
            }

            // When there is no leg output, the label keeps its previous text instead of being
            // cleared.
            if (legOutput == null)
            {
                return;
            }

            // MCClass 0 takes the first leg MC entry. Any other class searches for the entry whose
            // MC_class matches.
            if (MCClass == 0)
            {
                // First() throws when CurrentVersionOutputLegMCs is empty, so this branch needs at
                // least one entry. The converter gets the leg, the MC entry, the class and a
                // property name, in that order.
                var args = new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Fuel_consumption_total" };
                // The converter result is unboxed as a float, so it must return a float and not a
                // double or a string. "{0:F1}" gives one decimal place, for example 3.46 becomes
                // "3.5". The separator follows the thread culture, not the culture passed to the
                // converter.
                approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(args, typeof(float), null, CultureInfo.CurrentCulture));
            }
            else
            {
                // FirstOrDefault gives null when no entry has this MC_class, and that null is
                // passed on to the converter. The property name here differs in spelling from the
                // one in the class-0 branch.
                var args = new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "FuelConsumptionTotal" };
                // This uses the same float unboxing and one-decimal format as the class-0 branch,
                // so both branches show matching labels.
                approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(args, typeof(float), null, CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Determines if the content of movements from approached links is to be shownn in menu combo lane control
        /// </summary>
        /// <param name="doc"></param>
        public override void DisplayMC(FlowDocument doc)
        {
            // Adds the MC text block with 0 as the first argument, as the other displays in this
            // group do.
            AddMCTextBlock(0, doc);
        }

        /// <summary>
        /// Determine whether popups for this simple display are enabled.
        /// </summary>
        /// <returns>True if popups are enabled for this simple display type.</returns>
        public override bool PopupsEnabled()
        {
            // Popups are enabled so that per-movement fuel values can be seen.
            return true;
        }

        /// <summary>
        /// Determine whether highlights for this simple display are enabled.
        /// </summary>
        /// <returns>True if highlights are enabled for this simple display type.</returns>
        public override bool HighlightsEnabled()
        {
            // Highlights are off, and the arrows stay uncoloured.
            return false;
        }

        /// <summary>
        /// Returns the value to be shown in the movement text box.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Shows total fuel use with one decimal place, matching the approach-link format, for
            // example 7.25 becomes "7.3" or "7.2" depending on rounding.
            return movementOutput.Fuel_consumption_total.ToString("0.0");
        }

        /// <summary>
        /// Returns the value to be shown in the movement text box.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Uses the same format as the plain movement value.
            return movementODMCOutput.Fuel_consumption_total.ToString("0.0");
        }

        /// <summary>
        /// Determine the colour of the movment arrow for certain simple displays.
        /// </summary>
        /// <param name="movementOutput">The movement output.</param>
        /// <returns>Colour of the movement.</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Fuel totals never tint the arrow. The movement's NoColorCode brush is always
            // returned.
            return movementOutput.NoColorCode;
        }

        /// <summary>
        /// Determine the colour of the movment arrow for certain simple displays.
        /// </summary>
        /// <param name="movementODMCOutput">The movement output.</param>
        /// <returns>Colour of the movement.</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Uses the same uncoloured brush as the plain movement arrow.
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// Gets the title for this particular type of simple display.
        /// </summary>
        /// <returns>The title for the popup.</returns>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null for a missing key, and the string cast then also gives
            // null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleFuelTotal");
        }

        /// <summary>
        /// Whether to show or hide the PedMovements line.
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian rows are hidden because this display only shows vehicle fuel values.
                return false;
            }
        }

    }
}
