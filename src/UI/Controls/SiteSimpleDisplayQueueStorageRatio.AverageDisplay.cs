using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using System.Globalization;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Class for custom simple display: Extension to queue storage ratio property
    /// </summary>
    class SiteSimpleDisplayQueueStorageRatio : SiteSimpleDisplay
    {
        /// <summary>
        /// Fixed at construction; this one flag decides whether MC details and popups are shown
        /// (movement view) or highlights are shown instead (general view), so the two are never
        /// both on.
        /// </summary>
        private bool isMovementDisplay;

        /// <summary>
        /// Constructor for General custom simple display - Queue storage ratio (default)
        /// </summary>
        /// <param name="isMovementDisplay">Marker indicating if is for a movement or general display.</param>
        public SiteSimpleDisplayQueueStorageRatio(bool isMovementDisplay)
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
            // Approaches outside the route and legs with no output keep whatever text they already
            // had, so the label is not cleared here.
            if (!approachLinkControl.NotInRoute && legOutput != null)
            {
                // MC class 0 takes the first leg MC record without matching its class, so it
                // relies on CurrentVersionOutputLegMCs being non-empty; First() throws on an empty
                // list.
                if (MCClass == 0)
                {
                    var mmc = new MovementDisplayMCPropertyValueConverter();
                    var legValue =
                        (float)mmc.Convert(new object[] 
                        { 
                            legOutput, 
                            legOutput.CurrentVersionOutputLegMCs.First(), 
                            MCClass,
                            "Queue_storage_ratio_avg"
                        }, typeof(float), null, CultureInfo.CurrentCulture);
                    // Values below -1 show as a dash rather than a number, so -1 itself still
                    // prints as "-1.00". For example, 0.456 shows as "0.45" or "0.46" under F2
                    // rounding, in the current culture's format.
                    approachLinkControl.Text = legValue < -1 ? "-" : string.Format("{0:F2}", legValue);
                }
                else
                {
                    // Any other class is looked up by MC_class; if no record matches,
                    // FirstOrDefault passes null to the converter, and the float cast throws if
                    // the converter then returns a non-float.
                    var mmc = new MovementDisplayMCPropertyValueConverter();
                    var legMCValue =
                        (float)mmc.Convert(new object[] 
                        { 
                            legOutput, 
                            legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), 
                            MCClass,
                            "Queue_storage_ratio_avg"
                        }, typeof(float), null, CultureInfo.CurrentCulture);
                    // Same dash rule as class 0, so the approach label reads the same whichever
                    // class is picked.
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
            // In general view no MC text block is added to the document.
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
        /// Gets the movement text value for simple display
        /// </summary>
        /// <param name="movementOutput">Output vehicles object</param>
        /// <returns>Movement text value</returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Movement text follows the approach dash rule, with values below -1 shown as "-".
            // Here the format is "0.00", so 1.5 shows as "1.50".
            var sValue = movementOutput.Queue_storage_ratio_avg;
            return sValue < -1 ? "-" : sValue.ToString("0.00");
        }

        /// <summary>
        /// Gets the movement MC text value for simple display
        /// </summary>
        /// <param name="movementODMCOutput">Output MC vehicles object</param>
        /// <returns>Movement MC text value</returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            var sValue = movementODMCOutput.Queue_storage_ratio_avg;
            return sValue < -1 ? "-" : sValue.ToString("0.00");
        }

        /// <summary>
        /// Gets the movement arrow colour for simple display
        /// </summary>
        /// <param name="movementOutput">Output vehicles object</param>
        /// <returns>Colour of movement arrow</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The arrow colour comes from a precomputed brush on the output rather than from the
            // ratio shown here.
            return movementOutput.QueueStorageratioMaxbackAvgColorCode;
        }

        /// <summary>
        /// Gets the movement MC arrow colour for simple display
        /// </summary>
        /// <param name="movementODMCOutput">Output MC vehicles object</param>
        /// <returns>Colour of movement MC arrow</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;
        }


        /// <summary>
        /// Gets the popup title for selected custom simple display
        /// </summary>
        /// <returns>Popup title</returns>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueStorageRatio");
        }


        /// <summary>
        /// Determines whether or not ped movements are shown
        /// </summary>
        public override bool ShowPedMovements => false;
    }
}
