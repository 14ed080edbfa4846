using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Capacity view of the simple intersection diagram, as the network's capacity view
    /// (<see cref="NetworkSimpleDisplayCapacity"/>): the approaches show "N/A" and the movement
    /// capacities open in the popups.
    /// </summary>
    internal class SiteSimpleDisplayCapacity : SiteSimpleDisplay
    {
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            if (!approachLinkControl.NotInRoute)
                approachLinkControl.Text = "N/A";
        }

        public override void DisplayMC(FlowDocument doc)
        {
            AddMCTextBlock(0, doc);
        }

        public override bool PopupsEnabled() => true;

        public override bool HighlightsEnabled() => false;

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput) => movementOutput.Capacity_mov.ToString("0.0");

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.Capacity_mov.ToString("0.0");

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput) => pedMovementOutput.Capacity_mov.ToString("0.0");

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput) => movementOutput.NoColorCode;

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput) => movementODMCOutput.NoColorCode;

        public override string GetPopupTitle() => (string)TryFindResource("reportSimpleDisplayPopupTitleCapacity");

        public override bool UseButtonIcons => true;

        public override bool ShowPedMovements => false;
    }
}
