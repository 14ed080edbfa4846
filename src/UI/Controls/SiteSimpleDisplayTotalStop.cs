/*
 * Shows total stops on a site's simple display as one-decimal figures, per approach and per
 * vehicle movement. Popups and the MC text block are always on, and highlights are off. Movement
 * arrows use each output's NoColorCode rather than a colour based on the value. Pedestrian
 * movements are never shown.
 */
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    class SiteSimpleDisplayTotalStop : SiteSimpleDisplay
    {
        public SiteSimpleDisplayTotalStop() : base() { }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Legs outside the route, or legs with no output, are left untouched.
            if (approachLinkControl.NotInRoute || legOutput == null) return;

            // A non-zero MCClass matches a leg MC record by class. Zero takes the first record,
            // which must exist. Each branch passes its own property-name string to the converter.
            // The result is cast to float and shown with one decimal, so 12.34 appears as "12.3".
            if (MCClass != 0)
                approachLinkControl.Text = string.Format("{0:F1}",
                    (float)converter.Convert(new object[] { legOutput,
                        legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                        MCClass, "StopsTotal" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));

            else approachLinkControl.Text = string.Format("{0:F1}",
                (float)converter.Convert(new object[] { legOutput,
                    legOutput.CurrentVersionOutputLegMCs.First(),
                    MCClass, "Stops_total" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
        }

        public override void DisplayMC(FlowDocument doc) { AddMCTextBlock(0, doc); }

        public override bool PopupsEnabled() { return true; }

        public override bool HighlightsEnabled() { return false; }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // One decimal in the current culture, so 3.26 becomes "3.3".
            return movementOutput.Stops_total.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Stops_total.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // No value-based colour applies to this measure, so the output's NoColorCode is
            // returned.
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// TryFindResource gives null when the key is missing, and the cast then yields a null
        /// title.
        /// </summary>
        public override string GetPopupTitle() { return (string)TryFindResource("reportSimpleDisplayPopupTitleTotalStop"); }

        public override bool ShowPedMovements { get { return false; } }
    }
}
