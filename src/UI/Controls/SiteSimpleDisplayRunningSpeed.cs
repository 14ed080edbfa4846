/*
 * Sets up a simple site display that shows each movement's Running_speed with one decimal and
 * ignores the leg output. Approach labels show "N/A". Popups are always on and highlights always
 * off. Movement arrows take NoColorCode instead of a value-based colour property.
 */
namespace AlroVex.SI.UI.Controls
{
    using System.Windows.Documents;
    using System.Windows.Media;

    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;

    class SiteSimpleDisplayRunningSpeed : SiteSimpleDisplay
    {
        public SiteSimpleDisplayRunningSpeed()
        {
        }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Only approaches on the route get "N/A"; approaches outside the route keep their
            // existing text.
            if (!approachLinkControl.NotInRoute) 
                approachLinkControl.Text = "N/A";
        }

        public override void DisplayMC(FlowDocument doc)
        {
            AddMCTextBlock(0, doc);
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // For example, a Running_speed of 42.36 shows as "42.4".
            return movementOutput.Running_speed.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Running_speed.ToString("0.0");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Both arrow methods return NoColorCode, so the arrow colour never depends on the
            // running speed.
            return movementOutput.NoColorCode; 
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode; 
        }

        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleRunningSpeed");
        }

        public override bool UseButtonIcons => true;
        public override bool ShowPedMovements => false;
    }
}
