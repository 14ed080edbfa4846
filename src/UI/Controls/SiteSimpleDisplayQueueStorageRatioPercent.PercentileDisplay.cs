using System;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using System.Globalization;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Class for custom simple display: Extension to queue storage ratio Percentile property
    /// </summary>
    class SiteSimpleDisplayQueueStorageRatioPercent : SiteSimpleDisplay
    {
        /// <summary>
        /// Fixed at construction; turns on MC details and popups for movement view, or highlights
        /// for general view, never both.
        /// </summary>
        private bool isMovementDisplay;

        /// <summary>
        /// Constructor for General custom simple display - Queue storage ratio Percentile 85th (default)
        /// </summary>
        /// <param name="isMovementDisplay">Marker indicating if is for a movement or general display.</param>
        public SiteSimpleDisplayQueueStorageRatioPercent(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }


        /// <summary>
        /// Sets the text of an approach link control
        /// </summary>
        /// <param name="legOutput">Leg Output object</param>
        /// <param name="approachLinkControl">Approach link control</param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Legs outside the route or with null output leave the approach label unchanged.
            if (!approachLinkControl.NotInRoute && legOutput != null)
            {
                // For class 0, the first leg MC record is used without checking its class, so an
                // empty CurrentVersionOutputLegMCs makes First() throw.
                if (MCClass == 0)
                {
                    var mmc = new MovementDisplayMCPropertyValueConverter();
                    var legValue =
                        (float)mmc.Convert(new object[] 
                        { 
                            legOutput, 
                            legOutput.CurrentVersionOutputLegMCs.First(), 
                            MCClass,
                            "Queue_storage_ratio_percentile"
                        }, typeof(float), null, CultureInfo.CurrentCulture);
                    // The percentile ratio uses the same cutoff as the average ratio: below -1
                    // shows "-", otherwise two decimals in the current culture, e.g. 0.875 gives
                    // "0.88" or "0.87" depending on rounding.
                    approachLinkControl.Text = legValue < -1 ? "-" : string.Format("{0:F2}", legValue);
                }
                else
                {
                    // A non-zero class with no matching record passes null as the MC object, and
                    // the unboxing cast then depends on the converter still returning a float.
                    var mmc = new MovementDisplayMCPropertyValueConverter();
                    var legMCValue =
                        (float)mmc.Convert(new object[] 
                        { 
                            legOutput, 
                            legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), 
                            MCClass,
                            "Queue_storage_ratio_percentile"
                        }, typeof(float), null, CultureInfo.CurrentCulture);
                    // Kept identical to the class 0 branch so every class formats the same way.
                    approachLinkControl.Text = legMCValue < -1 ? "-" : string.Format("{0:F2}", legMCValue);
                }
            }
        }


        /// <summary>
        /// Displays MC information when it is selected
        /// </summary>
        /// <param name="doc"> The report document</param>
        public override void DisplayMC(FlowDocument doc)
        {
            // Only movement view adds the MC text block to the report document.
            if (isMovementDisplay)
            {
                AddMCTextBlock(0, doc);
            }
        }


        /// <summary>
        /// Determines whether or not popups are enabled for selected custom simple display
        /// </summary>
        /// <returns>If popups are enabled</returns>
        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }


        /// <summary>
        /// Determines whether or not Highlights are enabled for selected custom simple display
        /// </summary>
        /// <returns>If highlights are enabled</returns>
        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }
        

        /// <summary>
        /// Gets the text value for selected custom simple display
        /// </summary>
        /// <param name="movementOutput">Output vehicles object</param>
        /// <returns>Movement text value</returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Formatted as "0.00" with the current culture, so 2 shows as "2.00"; values below -1
            // show "-".
            var sValue = movementOutput.Queue_storage_ratio_percentile;
            return sValue < -1 ? "-" : sValue.ToString("0.00");
        }


        /// <summary>
        /// Gets the movement MC text value for simple display
        /// </summary>
        /// <param name="movementODMCOutput">Output MC vehicles object</param>
        /// <returns>Movement MC text value</returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            var sValue = movementODMCOutput.Queue_storage_ratio_percentile;
            return sValue < -1 ? "-" : sValue.ToString("0.00");
        }


        /// <summary>
        /// Gets the movement arrow colour for simple display
        /// </summary>
        /// <param name="movementOutput">Output vehicles object</param>
        /// <returns>Colour of movement arrow</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // This uses the percentile colour brush, unlike the average display, so the arrow
            // colour matches the percentile figure in the label.
            return movementOutput.QueueStorageratioMaxbackPercentileColorCode;
        }


        /// <summary>
        /// Gets the movement MC arrow colour for simple display
        /// </summary>
        /// <param name="movementODMCOutput">Output MC vehicles object</param>
        /// <returns>Colour of movement MC arrow</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // MC arrows use the same percentile brush as the vehicle arrows.
            return movementODMCOutput.QueueStorageratioMaxbackPercentileColorCode;
        }


        /// <summary>
        /// Gets the popup title for selected custom simple display
        /// </summary>
        /// <returns>Popup title</returns>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueStorageRatioPercent");
        }


        /// <summary>
        /// Determines whether or not ped movements are shown
        /// </summary>
        public override bool ShowPedMovements => false;
    }
}
