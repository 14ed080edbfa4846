using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Simple display for Delay and Stopline display
    /// </summary>
    class SiteSimpleDisplayDelayStopLine : SiteSimpleDisplay
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteSimpleDisplayDelayStopLine()
            : base()
        {

        }

        /// <summary>
        /// Determine the text that  is to appear in a approach link control.
        /// </summary>
        /// <param name="legOutput">The leg output to which the approach link primitive points.</param>
        /// <param name="approachLinkControl">The approach link control that requires updating.</param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Left untouched if not in route
            if (!approachLinkControl.NotInRoute)
            {
                // Approach links that are in the route always show the fixed text "N/A" for this
                // display, whatever the leg output holds. Links marked NotInRoute keep whatever
                // text they already had.
                approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Determines if the content of movements from approached links is to be shownn in menu combo lane control
        /// </summary>
        /// <param name="doc"></param>
        public override void DisplayMC(FlowDocument doc)
        {
            // Adds the MC text block with 0 as the first argument. The same call appears in every
            // display in this group.
            AddMCTextBlock(0, doc);
        }

        /// <summary>
        /// Determine whether popups for this simple display are enabled.
        /// </summary>
        /// <returns>True if popups are enabled for this simple display type.</returns>
        public override bool PopupsEnabled()
        {
            // Popups stay available even though this display gives approach links no measure, so
            // movement detail is still reachable.
            return true;
        }

        /// <summary>
        /// Determine whether highlights for this simple display are enabled.
        /// </summary>
        /// <returns>True if highlights are enabled for this simple display type.</returns>
        public override bool HighlightsEnabled()
        {
            // Highlights are off, which fits with the arrows being left uncoloured below.
            return false;
        }

        /// <summary>
        /// Returns the value to be shown in the movement text box.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Shows the average stop-line delay with one decimal place, for example 12.345 becomes
            // "12.3". The format string follows the current culture, so the decimal separator may
            // be a comma.
            return movementOutput.Delay_stopline_average.ToString("0.0");
        }

        /// <summary>
        /// Returns the value to be shown in the movement text box.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Uses the same one-decimal format as the plain movement value, so both kinds of label
            // read alike.
            return movementODMCOutput.Delay_stopline_average.ToString("0.0");
        }

        /// <summary>
        /// Determine the colour of the movment arrow for certain simple displays.
        /// </summary>
        /// <param name="movementOutput">The movement output.</param>
        /// <returns>Colour of the movement.</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Returns the movement's own NoColorCode brush, so this measure never tints the arrow.
            return movementOutput.NoColorCode;
        }

        /// <summary>
        /// Determine the colour of the movment arrow for certain simple displays.
        /// </summary>
        /// <param name="movementODMCOutput">The movement output.</param>
        /// <returns>Colour of the movement.</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Uses the same uncoloured brush as the plain movement arrow, so both arrow kinds look
            // alike.
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// Gets the title for this particular type of simple display.
        /// </summary>
        /// <returns>The title for the popup.</returns>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is missing, and the cast to string then
            // also gives null rather than throwing.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleDelayStopLine");
        }

        /// <summary>
        /// Determine whether the control is to use button icons as opposed to button pictures.
        /// This is true for icon simple srope types.
        /// </summary>
        public override bool UseButtonIcons
        {
            get
            {
                // This display uses button icons rather than button pictures.
                return true;
            }
        }

        /// <summary>
        /// Whether to show or hide the PedMovements line.
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian rows are hidden because this display only shows vehicle movement
                // values.
                return false;
            }
        }

    }
}
