/*
 * Shows speed efficiency ratio values on a site's simple display, per approach and per vehicle
 * movement, and colours movement arrows by travel speed. One flag, set in the constructor, chooses
 * the mode. In movement mode popups and the MC text block are on; otherwise highlights are on
 * instead. Pedestrian movements are never shown.
 */
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    class SiteSimpleDisplaySpeedEfficiency : SiteSimpleDisplay
    {
        /// <summary>
        /// Fixed for the life of the control, so exactly one of popups or highlights is enabled.
        /// </summary>
        bool isMovementDisplay;

        public SiteSimpleDisplaySpeedEfficiency(bool isMovementDisplay) : base() { this.isMovementDisplay = isMovementDisplay; }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Legs outside the route, or legs with no output, keep whatever text they already had.
            if (approachLinkControl.NotInRoute || legOutput == null) return;

            // A non-zero MCClass looks for the leg MC record with that class. Zero takes the first
            // record, so First throws if CurrentVersionOutputLegMCs is empty. The converter's
            // result is unboxed to float, so it must return a boxed float. F2 then shows 0.857 as
            // "0.86".
            if (MCClass != 0)
                approachLinkControl.Text = string.Format("{0:F2}",
                    (float)converter.Convert(new object[] { legOutput,
                        legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                        MCClass, "SpeedEfficiencyRatioSiteOrNetwork" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));

            else approachLinkControl.Text = string.Format("{0:F2}",
                (float)converter.Convert(new object[] { legOutput,
                    legOutput.CurrentVersionOutputLegMCs.First(),
                    MCClass, "SpeedEfficiencyRatioSiteOrNetwork" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
        }

        public override void DisplayMC(FlowDocument doc)
        {
            // The MC text block is added only in movement mode.
            if (isMovementDisplay)
                AddMCTextBlock(0, doc);
        }

        public override bool PopupsEnabled() { return isMovementDisplay; }

        /// <summary>
        /// Always the opposite of PopupsEnabled.
        /// </summary>
        public override bool HighlightsEnabled() { return !isMovementDisplay; }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Two decimals in the current culture, so 1.234 becomes "1.23".
            return movementOutput.SpeedEfficiencyRatioSiteOrNetwork.ToString("0.00");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.SpeedEfficiencyRatioSiteOrNetwork.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The movement works out its own colour from an array holding itself and the property
            // name.
            return movementOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementOutput, "TravelSpeedColorCodeSiteOrNetwork" });
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementODMCOutput, "TravelSpeedColorCodeSiteOrNetwork" });
        }

        public override string GetPopupTitle() { return (string)TryFindResource("reportSimpleDisplayPopupTitleSpeedEfficiency"); }

        public override bool ShowPedMovements { get { return false; } }
    }
}
