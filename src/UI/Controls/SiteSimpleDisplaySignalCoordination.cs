/*
 * Sets up a simple site display that shows each movement's Platoon_ratio. Values use two decimals,
 * and arrows take Platoon_ratioColorCode. Approach labels ignore the leg output and show "N/A".
 * Popups are always on and highlights always off, and pedestrian movements are hidden.
 */
namespace AlroVex.SI.UI.Controls
{
    using System.Windows.Documents;
    using System.Windows.Media;

    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;

    class SiteSimpleDisplaySignalCoordination : SiteSimpleDisplay
    {
        public SiteSimpleDisplaySignalCoordination()
        {
        }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Off-route approaches are left untouched, so only routed approaches show "N/A".
            if (!approachLinkControl.NotInRoute) 
                approachLinkControl.Text = "N/A";
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        public override void DisplayMC(FlowDocument doc)
        {
            AddMCTextBlock(0, doc);
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Two decimals here, unlike the one used by the speed and queue displays; for example,
            // a ratio of 0.956 shows as "0.96".
            return movementOutput.Platoon_ratio.ToString("0.00"); 
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Platoon_ratio.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The arrow colour comes from the same output record as the text, so each arrow's
            // label and colour belong to the same movement.
            return movementOutput.Platoon_ratioColorCode; 
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Platoon_ratioColorCode; 
        }

        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleSignalCoordination");
        }

        public override bool UseButtonIcons => true;
        public override bool ShowPedMovements => false;
    }
}
