/*
 * Supplies mean back-of-queue distances for the site simple display by overriding hooks of
 * SiteSimpleDisplay. The flag given at construction picks movement mode, with the MC selector and
 * popups, or approach mode, with highlights. Approach labels are read through
 * MovementDisplayMCPropertyValueConverter for the current MCClass. Movement text and arrow brushes
 * come straight from the output rows. Pedestrian movements are never shown.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// SiteSimpleDisplayQueueDistance provides configuration for the dynamic display of queue distance 
    /// at stops.
    /// </summary>
    internal class SiteSimpleDisplayQueueDistance : SiteSimpleDisplay
    {
        /// <summary>
        /// Indicates whether the display is for movements (as opposed to nodes)
        /// </summary>
        private bool isMovementDisplay;

        /// <summary>
        /// The mode is fixed for the object's lifetime, and each override below branches on it
        /// rather than on site data.
        /// </summary>
        public SiteSimpleDisplayQueueDistance(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Check for unassigned leg outputs (dashed or hidden links)
            if (legOutput == null || approachLinkControl.NotInRoute)
                return;

            var converter = new MovementDisplayMCPropertyValueConverter();

            // Class 0 passes the leg's first MC entry, which First requires to exist. Any other
            // class passes the entry whose MC_class matches, or null if none does.
            switch (MCClass)
            {
                case 0:
                    // F0 rounds to whole units, so a mean of 37.6 shows as 38.
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Queue_dist_maxback_mean"
                        }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    break;

                default:
                    approachLinkControl.Text = string.Format("{0:F0}", (float)converter.Convert(new object[]
                        {
                        legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass,
                         "Queue_dist_maxback_mean"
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

        public override void DisplayMC(FlowDocument doc)
        {
            // The MC selector is added only in movement mode; approach displays leave the document
            // unchanged.
            if (isMovementDisplay)
                AddMCTextBlock(0, doc);
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Queue_dist_maxback_mean.ToString("0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Queue_dist_maxback_mean.ToString("0");
        }

        /// <summary>
        /// The number shown is the mean distance, but the arrow brush follows the average
        /// storage-ratio colour code. Colour and text therefore come from different properties.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueDistance");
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
                return false;
            }
        }

        #endregion

    }
}
