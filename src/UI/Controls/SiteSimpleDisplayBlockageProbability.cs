/*
 * Shows blockage probability on site approach labels and supplies movement popup values for the
 * simple site display. The constructor flag sets the mode. When it is set, popups, pedestrian
 * movements and the class text block are on and highlights are off; when it is clear, the reverse
 * holds. Approach text comes from a converter given the leg output, an MC leg output, the class
 * number and the property name.
 */
using System.Linq;

namespace AlroVex.SI.UI.Controls {
    class SiteSimpleDisplayBlockageProbability : SiteSimpleDisplay {
        private bool isMovementDisplay;

        public SiteSimpleDisplayBlockageProbability(bool isMovementDisplay) {
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// Nothing is written for links outside the route or when there is no leg output. Class 0
        /// takes the first MC leg output, so that list must not be empty or First throws. Other
        /// classes take the entry whose MC_class matches, which is null when none does.
        /// </summary>
        protected override void SetApproachControlText(AlroVex.SI.Data.Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl) {
            AlroVex.SI.UI.Classes.MovementDisplayMCPropertyValueConverter c = new AlroVex.SI.UI.Classes.MovementDisplayMCPropertyValueConverter();

            if (approachLinkControl.NotInRoute) {
            } else if (legOutput == null) {
            } else if (MCClass == 0) {

                // P1 multiplies by 100 and keeps one decimal, so 0.1234 is shown as 12.3 with the
                // culture's percent sign.
                approachLinkControl.Text = string.Format("{0:P1}", (float)(c.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Prob_blockage" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));

            } else {
                approachLinkControl.Text = string.Format("{0:P1}", (float)(c.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "Prob_blockage" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
            }
        }
        /// <summary>
        /// Only the movement mode adds a class text block; the approach mode adds none.
        /// </summary>
        public override void DisplayMC(System.Windows.Documents.FlowDocument doc) {
            if (isMovementDisplay) {

                AddMCTextBlock(0, doc);

            }
        }

        public override bool PopupsEnabled() {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled() {
            return !isMovementDisplay;
        }
        /// <summary>
        /// Movement popups show Deg_satn to two decimals, so 0.876 becomes 0.88, coloured with
        /// DegSatnColorCode rather than the probability used on approach labels.
        /// </summary>
        public override string GetMovementTextValue(AlroVex.SI.Data.Output_movement_vehicle_od movementOutput) {
            return movementOutput.Deg_satn.ToString("0.00");
        }
        public override string GetMovementODMCTextValue(AlroVex.SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) {
            return movementODMCOutput.Deg_satn.ToString("0.00");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(AlroVex.SI.Data.Output_movement_vehicle_od movementOutput) {
            return movementOutput.DegSatnColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(AlroVex.SI.Data.Output_movement_vehicle_od_mc movementODMCOutput) {
            return movementODMCOutput.DegSatnColorCode;
        }

        public override string GetPopupTitle() {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleDegSatn");
        }

        public override bool ShowPedMovements {
            get {
                return isMovementDisplay;
            }
        }
    }
}
