/*
 * Sets up a simple site display that shows the Queue_maxback_percentile output, as one-decimal
 * text and colours taken from QueueStorageratioMaxbackPercentileColorCode. The constructor flag
 * picks one of two modes for the whole life of the instance. Movement mode adds the MC text block
 * and enables popups. The other mode disables popups and enables highlights instead. Approach
 * labels get their value from MovementDisplayMCPropertyValueConverter.
 */
namespace AlroVex.SI.UI.Controls
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Windows.Documents;
    using System.Windows.Media;

    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using System.Globalization;
    using AlroVex.SI.UI.Classes;

    class SiteSimpleDisplayQueueVehPercent : SiteSimpleDisplay
    {
        /// <summary>
        /// Set once in the constructor and read by DisplayMC, PopupsEnabled and HighlightsEnabled,
        /// so those three always agree on the mode.
        /// </summary>
        private bool isMovementDisplay;
        public SiteSimpleDisplayQueueVehPercent(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var valueConverter = new MovementDisplayMCPropertyValueConverter();

            // Approaches outside the route, or with no leg output, return early and keep whatever
            // text they already had.
            if (approachLinkControl.NotInRoute || legOutput == null)
                return;

            // When MCClass is 0 the first MC record is passed; otherwise it is the record whose
            // MC_class matches, or null if none does. The converter result is cast to float and
            // formatted with one decimal, so 12.34 shows as "12.3".
            approachLinkControl.Text = string.Format(
                "{0:F1}",
                (float)valueConverter.Convert(
                    new object[] { legOutput,
                        MCClass == 0 ? legOutput.CurrentVersionOutputLegMCs.First() : legOutput
                        .CurrentVersionOutputLegMCs 
                        .FirstOrDefault(ol => ol.MC_class == MCClass), 
                        MCClass, "Queue_maxback_percentile" }, typeof(float), null, CultureInfo.CurrentCulture));
        }

        public override void DisplayMC(FlowDocument doc)
        {
            if (isMovementDisplay)
                AddMCTextBlock(0, doc);
        }

        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The "0.0" format keeps one decimal, so 7.26 shows as "7.3", matching the approach
            // labels.
            return movementOutput.Queue_maxback_percentile.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Queue_maxback_percentile.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackPercentileColorCode; 
        }

        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueVehPercent");
        }

        public override bool ShowPedMovements => false;
    }
}
