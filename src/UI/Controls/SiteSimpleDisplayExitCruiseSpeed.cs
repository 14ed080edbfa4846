using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Simple display for Exit Cruise Speed display
    /// </summary>
    class SiteSimpleDisplayExitCruiseSpeed : SiteSimpleDisplay
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteSimpleDisplayExitCruiseSpeed()
            : base()
        {

        }

        /// <summary>
        /// Determine the text that  is to appear in a apprach link control.
        /// </summary>
        /// <param name="legOutput">The leg output to which the approach link primitive points.</param>
        /// <param name="approachLinkControl">The approach link control that requires updating.</param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Left untouched if not in route
            if (!approachLinkControl.NotInRoute)
            {
                // Approach links that are in the route always show the fixed text "N/A" for this
                // display. Links marked NotInRoute are left as they are.
                approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Determines if the content of movements from approached links is to be shownn in menu combo lane control
        /// </summary>
        /// <param name="doc"></param>
        public override void DisplayMC(FlowDocument doc)
        {
            // Adds the MC text block with 0 as the first argument, as the other displays in this
            // group do.
            AddMCTextBlock(0, doc);
        }

        /// <summary>
        /// Determine whether popups for this simple display are enabled.
        /// </summary>
        /// <returns>True if popups are enabled for this simple display type.</returns>
        public override bool PopupsEnabled()
        {
            // Popups stay available even though approach links show no value, so movement detail
            // is still reachable.
            return true;
        }

        /// <summary>
        /// Determine whether highlights for this simple display are enabled.
        /// </summary>
        /// <returns>True if highlights are enabled for this simple display type.</returns>
        public override bool HighlightsEnabled()
        {
            // Highlights are off, which fits with the arrows staying uncoloured.
            return false;
        }

        /// <summary>
        /// Returns the value to be shown in the movement text box.
        /// </summary>
        /// <returns>Movement value</returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Shows the exit cruise speed with one decimal place, for example 48.06 becomes
            // "48.1". The decimal separator follows the current culture.
            return movementOutput.Exit_cruise_speed.ToString("0.0");
        }

        /// <summary>
        /// Returns the value to be shown in the movement text box.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Uses the same format as the plain movement value, so both label kinds line up.
            return movementODMCOutput.Exit_cruise_speed.ToString("0.0");
        }

        /// <summary>
        /// Determine the colour of the movment arrow for certain simple displays.
        /// </summary>
        /// <param name="movementOutput">The movement output.</param>
        /// <returns>Colour of the movement.</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Returns the movement's own NoColorCode brush, so speed never tints the arrow.
            return movementOutput.NoColorCode;
        }

        /// <summary>
        /// Determine the colour of the movment arrow for certain simple displays.
        /// </summary>
        /// <param name="movementODMCOutput">The movement output.</param>
        /// <returns>Colour of the movement.</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Uses the same uncoloured brush as the plain movement arrow.
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// Gets the title for this particular type of simple display.
        /// </summary>
        /// <returns>The title for the popup.</returns>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null for a missing key, and the string cast then also gives
            // null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleExitCruiseSpeed");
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
                // Pedestrian rows are hidden because this display only shows vehicle values.
                return false;
            }
        }

    }
}
