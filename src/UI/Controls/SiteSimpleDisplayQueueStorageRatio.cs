using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// SiteSimpleDisplayQueueStorageRatio provides configuration for the dynamic display of queue storage ratio 
    /// at stops.
    /// </summary>
    internal class SiteSimpleDisplayQueueStorageRatio : SiteSimpleDisplay
    {
        /// <summary>
        /// Indicates whether the display is for movements (as opposed to nodes)
        /// </summary>
        private bool isMovementDisplay;

        public SiteSimpleDisplayQueueStorageRatio(bool isMovementDisplay)
        {
            // An info message is logged each time an instance is created.
            Reporter.ToLog(eMessageLevel.mInfo, "New SiteSimpleDisplayQueueStorageRatio");
            this.isMovementDisplay = isMovementDisplay;
        }


        /// <summary>
        /// As in the proportion and distance displays, links with no leg output or outside the
        /// route keep their text.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Check for unassigned leg outputs (dashed or hidden links)
            if (legOutput == null || approachLinkControl.NotInRoute)
                return;

            switch (MCClass)
            {
                // One decimal is shown, for example a ratio of 0.87 shows as "0.9".
                case eMCClass.mcNone:
                    // Bind the converter's ConverterParameter and Value
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Queue_storage_ratio_max_back"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;

                // Selects the leg output for the current motorcycle class, or null if the leg has
                // none.
                default:
                    // Bind the converter's ConverterParameter and Value
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass,
                         "Queue_storage_ratio_max_back"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;
            }

        }

        /// <summary>
        /// The motorcycle text block appears only for movement displays.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (isMovementDisplay)
                AddMCTextBlock(0, doc);         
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

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The same one-decimal format is used for approach text, so both views round alike.
            return movementOutput.Queue_storage_ratio_max_back.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Queue_storage_ratio_max_back.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The mean storage ratio colour code matches the ratio shown in the text.
            return movementOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueRatio");
        }
    }
}
