using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Input view of the network diagram showing the movement IDs the user gave the movements
    /// (their display IDs) in the popups, as the other input views show their input values.
    /// </summary>
    internal class NetworkSimpleDisplayInputMovementIDs : NetworkDisplay
    {
        public override bool PopupsEnabled() => true;

        public override bool HighlightsEnabled() => false;

        public override void DisplayMC(FlowDocument doc)
        {
            if (Routes == null && Route == null)
                AddMCTextBlock(1, doc);
            else
                AddMCTextBlock(2, doc);
        }

        public override string GetInputMovementODTextValue(Movement_vehicle_od movementODInput) => movementODInput.Display_od_id;

        public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput) => movementODMCInput.Movement_vehicle_od.Display_od_id;

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput) => Brushes.Gray;

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput) => Brushes.Gray;

        public override bool ShowPedMovements => false;
    }
}
