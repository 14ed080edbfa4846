/*
 * Supplies the proportion-queued values and colours for the site simple display by overriding
 * hooks of SiteSimpleDisplay. The flag given at construction picks one of two modes. Movement mode
 * adds the MC selector and popups, and shows pedestrian movements at signalised sites. Approach
 * mode turns on highlights instead. Approach labels are read through
 * MovementDisplayMCPropertyValueConverter for the current MCClass. Movement and pedestrian text
 * and arrow brushes come straight from the output rows, formatted to two decimals.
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
    /// SiteSimpleDisplayProportionQueued provides configuration for the dynamic display of proportion queued 
    /// at stops.
    /// </summary>
    internal class SiteSimpleDisplayProportionQueued : SiteSimpleDisplay
    {
        /// <summary>
        /// Indicates whether the display is for movements (as opposed to nodes)
        /// </summary>
        private bool isMovementDisplay;

        public SiteSimpleDisplayProportionQueued(bool isMovementDisplay)
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// Fills an approach link's label with the queued proportion for the selected MC class,
        /// formatted with F2, so 0.456 shows as 0.46. Links with no leg output or outside the route
        /// keep the text they already had.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            var converter = new MovementDisplayMCPropertyValueConverter();

            // Check for unassigned leg outputs (dashed or hidden links)
            if (legOutput == null || approachLinkControl.NotInRoute)
                return;

            // Check if motorcycles
            if (MCClass != 0)
            {
                // MC-specific data available
                approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new object[]
                {
                    legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass),
                    MCClass, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else
            {
                // With MCClass 0 the leg's first MC entry is passed, and First throws if the leg
                // has none. The branch above instead passes null when no entry matches the class.
                approachLinkControl.Text = string.Format("{0:F2}", (float)converter.Convert(new object[]
                {
                    legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Proportion_queued" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
        }


        public override void DisplayMC(FlowDocument doc)
        {
            if (isMovementDisplay)
                AddMCTextBlock(0, doc);
        }

        public override bool PopupsEnabled()
        {
            // Popups and highlights are complementary: a movement display gets popups and an
            // approach display gets highlights, never both.
            return isMovementDisplay;
        }

        // Applicable to approach links only
        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The 0.00 pattern rounds like the approach label's F2, so 0.5 shows as 0.50 in both
            // views.
            return movementOutput.Proportion_queued.ToString("0.00");
        }


        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Proportion_queued.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.ProportionQueuedColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.ProportionQueuedColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is not found, so the title is then null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleProportionQueued");
        }

        #region "Pedestrians"

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Proportion_queued.ToString("0.00");
        }

        public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.ProportionQueuedColorCode;
        }

        /// <summary>
        /// Flag to specify whether the display type supports pedestrians
        /// (movement displays of signalised sites only)
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                if (isMovementDisplay)
                    return Site.IsSignals;
                return false;
            }
        }

        #endregion

    }
}
