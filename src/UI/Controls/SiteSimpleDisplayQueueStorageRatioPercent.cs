using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// SiteSimpleDisplayQueueStorageRatioPercent provides configuration for the dynamic display of queue storage ratio 
    /// at stops (with queue calculations based on percent-in-queue criteria).
    /// </summary>
    internal class SiteSimpleDisplayQueueStorageRatioPercent : SiteSimpleDisplay
    {
        /// <summary>
        /// Indicates whether the display is for movements (as opposed to nodes)
        /// </summary>
        private bool isMovementDisplay;

        /// <summary>
        /// An info message is logged each time an instance is created.
        /// </summary>
        public SiteSimpleDisplayQueueStorageRatioPercent(bool isMovementDisplay)
        {
            Reporter.ToLog(eMessageLevel.mInfo, "New SiteSimpleDisplayQueueStorageRatioPercent");
            this.isMovementDisplay = isMovementDisplay;
        }


        /// <summary>
        /// Links with no leg output or outside the route keep their text, as in the other
        /// displays.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Check for unassigned leg outputs (dashed or hidden links)
            if (legOutput == null || approachLinkControl.NotInRoute)
                return;

            switch (MCClass)
            {
                // The percentile ratio is shown with one decimal, for example 1.04 shows as "1.0".
                case eMCClass.mcNone:
                    // Bind the converter's ConverterParameter and Value
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[]
                        {
                    legOutput, legOutput.CurrentVersionOutputLegMCs.First(),  MCClass, "Queue_storage_ratio_max_back_percentile"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;

                // A leg with no output for the chosen class passes null to the converter.
                default:
                    // Bind the converter's ConverterParameter and Value
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                        MCClass, "Queue_storage_ratio_max_back_percentile"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;
            }
        }

        // Applicable to approach links only
        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        // Applicable to approach links only
        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        /// <summary>
        /// The motorcycle text block is added only for movement displays.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (isMovementDisplay)
                AddMCTextBlock(0, doc);
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Queue_storage_ratio_max_back_percentile.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Queue_storage_ratio_max_back_percentile.ToString("0.0");
        }

        /// <summary>
        /// Arrow colour uses the percentile storage ratio colour code, consistent with the
        /// percentile value shown.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        /// <summary>
        /// The title comes from a resource lookup and is null if the key is not found.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueRatioPercent");
        }
    }
}
