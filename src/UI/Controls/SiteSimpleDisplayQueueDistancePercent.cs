using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// SiteSimpleDisplayQueueDistancePercent provides configuration for the dynamic display of queue distance 
    /// at stops (with queue calculations based on percent-in-queue criteria).
    /// </summary>
    internal class SiteSimpleDisplayQueueDistancePercent : SiteSimpleDisplay
    {
        /// <summary>
        /// Indicates whether the display is for movements (as opposed to nodes)
        /// </summary>
        private bool isMovementDisplay;

        public SiteSimpleDisplayQueueDistancePercent(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// The converter is created before the null check, so it is built even when the method
        /// returns early.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Check for unassigned leg outputs (dashed or hidden links)
            if (legOutput == null || approachLinkControl.NotInRoute)
                return;

            switch (MCClass)
            {
                case 0:
                    // The percentile back-of-queue distance is rounded to whole units, for example
                    // 57.5 shows as "58" under the current culture's rounding.
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Queue_dist_maxback_percentile"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;

                default:
                    // A leg with no output for the selected class passes null as the second
                    // converter argument.
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                        MCClass, "Queue_dist_maxback_percentile"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;
            }
        }

        // Applicable to approach links only
        public override bool PopupsEnabled()
        {
            // Popups show only for movement displays; approach displays use highlights instead.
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
                // Per movement
                AddMCTextBlock(0, doc);            
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Queue_dist_maxback_percentile.ToString("0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Queue_dist_maxback_percentile.ToString("0");
        }

        /// <summary>
        /// Arrow colour follows the percentile storage ratio colour code, paired with the
        /// percentile distance shown.
        /// </summary>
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
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueDistancePercent");
        }

        #region "Pedestrians"

        /// <summary>
        /// Flag to specify whether the display type supports pedestrians
        /// (disabled, because queue distance applies to vehicles only)
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                // Always false, because percentile queue distance applies to vehicles only.
                return false;
            }
        }

        #endregion

    }
}
