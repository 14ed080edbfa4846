/*
 * Shows stop rate values on a site's simple display as two-decimal figures, per approach and per
 * vehicle movement. Each arrow takes the stop-rate colour of its output. Popups and the MC text
 * block are always on, and highlights are off. Pedestrian movements get the same value and colour
 * treatment, but appear only when Site.IsSignals is true.
 */
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    class SiteSimpleDisplayStopRate : SiteSimpleDisplay
    {
        public SiteSimpleDisplayStopRate() : base() { }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Skipped legs, either outside the route or without output, keep their current text.
            if (approachLinkControl.NotInRoute || legOutput == null) return;

            // Class zero falls back to the first leg MC record, which must exist for First to
            // succeed. Any other class is matched by MC_class. In both cases the converter's
            // result is cast to float and shown with two decimals.
            if (MCClass != 0)
                approachLinkControl.Text = string.Format("{0:F2}",
                    (float)converter.Convert(new object[] { legOutput,
                        legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                        MCClass, "Stop_rate" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));

            else approachLinkControl.Text = string.Format("{0:F2}",
                (float)converter.Convert(new object[] { legOutput,
                    legOutput.CurrentVersionOutputLegMCs.First(),
                    MCClass, "Stop_rate" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Added with 0 every time, whatever the mode.
        /// </summary>
        public override void DisplayMC(FlowDocument doc) { AddMCTextBlock(0, doc); }

        public override bool PopupsEnabled() { return true; }

        public override bool HighlightsEnabled() { return false; }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Stop_rate.ToString("0.00");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Stop_rate.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.StopRateColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.StopRateColorCode;
        }

        public override string GetPopupTitle() { return (string)TryFindResource("reportSimpleDisplayPopupTitleStopRate"); }

        /// <summary>
        /// Same two-decimal format as vehicle movements. It only takes effect where
        /// ShowPedMovements allows pedestrian movements.
        /// </summary>
        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Stop_rate.ToString("0.00");
        }

        public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.StopRateColorCode;
        }

        /// <summary>
        /// Pedestrian movements appear only for sites whose IsSignals is true.
        /// </summary>
        public override bool ShowPedMovements { get { return Site.IsSignals; } }
    }
}
