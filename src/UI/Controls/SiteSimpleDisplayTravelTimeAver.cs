/*
 * Shows average travel time on the site's simple display. Approach links get a one-decimal value
 * produced by a property value converter, and vehicle movement and origin-destination arrows show
 * each output's average travel time with one decimal. The base display calls these overrides.
 * Arrows stay uncoloured, popups are on, and highlights and pedestrian movements are off.
 */
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    internal class SiteSimpleDisplayTravelTimeAver : SiteSimpleDisplay
    {
        public SiteSimpleDisplayTravelTimeAver()
        {
        }
        
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Links outside the route and legs with no output keep whatever text they already
            // have.
            if (approachLinkControl.NotInRoute || legOutput is null) return;
            var converter = new AlroVex.SI.UI.Classes.MovementDisplayMCPropertyValueConverter();
            // A nonzero MCClass looks up the per-class leg record with that class; if none
            // matches, null goes to the converter in its place.
            if (MCClass != 0)
            {
                approachLinkControl.Text = string.Format("{0:F1}", 
                    converter.Convert(new object[] { 
                        legOutput, 
                        legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                        MCClass, 
                        "TravelTimeAverage" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else
            {
                // With MCClass zero the first per-class record is used, and First throws if the
                // collection is empty. A numeric result such as 12.34 is shown as 12.3.
                approachLinkControl.Text = string.Format("{0:F1}", 
                    converter.Convert(new object[] { 
                        legOutput, 
                        legOutput.CurrentVersionOutputLegMCs.First(), 
                        MCClass, 
                        "Travel_time_average" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
        }
        

        public override void DisplayMC(FlowDocument doc)
        {
            AddMCTextBlock(0, doc);
        }

        public override bool PopupsEnabled() { return true; }

        public override bool HighlightsEnabled() { return false; }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput) {
            return movementOutput.Travel_time_average.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput) {
            return movementODMCOutput.Travel_time_average.ToString("0.0");
        }

        /// <summary>
        /// Arrows take the output's uncoloured brush, so colour does not vary with the travel time
        /// shown.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput) {
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput) {
            return movementODMCOutput.NoColorCode;
        }
        
        public override string GetPopupTitle() {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleTravelTimeAver");
        }

        public override bool ShowPedMovements { get { return false; } }
    }
}
