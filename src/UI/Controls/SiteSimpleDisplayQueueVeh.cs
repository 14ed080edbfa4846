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
    /// Class for custom simple display: Extension to queue vehicle property
    /// </summary>
    class SiteSimpleDisplayQueueVeh : SiteSimpleDisplay
    {
        /// <summary>
        /// Fixed at construction; movement view shows MC details and popups, general view shows
        /// highlights only.
        /// </summary>
        private bool isMovementDisplay;

        /// <summary>
        /// Constructor for General custom simple display - Queue vehicle (default)
        /// </summary>
        /// <param name="isMovementDisplay">Marker indicating if is for a movement or general display.</param>
        public SiteSimpleDisplayQueueVeh(bool isMovementDisplay)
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
            // Approaches not in the route, or with no leg output, keep their existing text.
            if (!approachLinkControl.NotInRoute && legOutput != null)
            {
                // Class 0 reads the first leg MC record without checking its class; an empty list
                // makes First() throw.
                if (MCClass == 0)
                {
                    var mmc = new MovementDisplayMCPropertyValueConverter();
                    var legValue =
                        (float)mmc.Convert(new object[]
                    { 
                        legOutput, 
                        legOutput.CurrentVersionOutputLegMCs.First(), 
                        MCClass,
                        "Queue_maxback_mean"
                    }, typeof(float), null, CultureInfo.CurrentCulture);
                    // Unlike the ratio displays there is no dash cutoff, so any negative value
                    // prints as a number. F1 gives one decimal for vehicles, e.g. 3.46 shows as
                    // "3.5".
                    approachLinkControl.Text = string.Format("{0:F1}", legValue);
                }
                else
                {
                    // A non-zero class with no matching MC record passes null to the converter,
                    // and the float cast relies on a float coming back.
                    var mmc = new MovementDisplayMCPropertyValueConverter();
                    var legMCValue =
                        (float)mmc.Convert(new object[]
                    { 
                        legOutput, 
                        legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), 
                        MCClass,
                        "Queue_maxback_mean"
                    }, typeof(float), null, CultureInfo.CurrentCulture);
                    // Same one-decimal format as class 0 with no dash substitution.
                    approachLinkControl.Text = string.Format("{0:F1}", legMCValue);
                }
            }
        }


        /// <summary>
        /// Displays MC information when it is selected
        /// </summary>
        /// <param name="doc"> The report document</param>
        public override void DisplayMC(FlowDocument doc)
        {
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
            // There is no dash handling here, so negatives print as they are; 12.04 shows "12.0".
            return movementOutput.Queue_maxback_mean.ToString("0.0");
        }

        /// <summary>
        /// Gets the movement MC text value for simple display
        /// </summary>
        /// <param name="movementODMCOutput">Output MC vehicles object</param>
        /// <returns>Movement MC text value</returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Queue_maxback_mean.ToString("0.0");
        }


        /// <summary>
        /// Gets the movement arrow colour for simple display
        /// </summary>
        /// <param name="movementOutput">Output vehicles object</param>
        /// <returns>Colour of movement arrow</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The arrow uses the average storage-ratio colour brush, so it is coloured by queue
            // level and does not scale with the vehicle count in the label.
            return movementOutput.QueueStorageratioMaxbackAvgColorCode;
        }


        /// <summary>
        /// Gets the movement MC arrow colour for simple display
        /// </summary>
        /// <param name="movementODMCOutput">Output MC vehicles object</param>
        /// <returns>Colour of movement MC arrow</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // MC arrows share the same average brush as the vehicle arrows.
            return movementODMCOutput.QueueStorageratioMaxbackAvgColorCode;
        }
        

        /// <summary>
        /// Gets the popup title for selected custom simple display
        /// </summary>
        /// <returns>Popup title</returns>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueVeh");
        }
        

        /// <summary>
        /// Determines whether or not ped movements are shown
        /// </summary>
        public override bool ShowPedMovements => false;
    }
}
