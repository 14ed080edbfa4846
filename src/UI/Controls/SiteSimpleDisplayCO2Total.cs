using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Carbon dioxide view of the simple intersection diagram, as the carbon monoxide view
    /// (<see cref="SiteSimpleDisplayCOTotal"/>) with the carbon dioxide totals.
    /// </summary>
    internal class SiteSimpleDisplayCO2Total : SiteSimpleDisplay
    {
        public SiteSimpleDisplayCO2Total()
        {
        }

        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            MovementDisplayMCPropertyValueConverter converter = new MovementDisplayMCPropertyValueConverter();

            if (approachLinkControl.NotInRoute) { return; }
            if (legOutput == null) { return; }

            switch (MCClass)
            {
                case 0:
                    approachLinkControl.Text = string.Format("{0:F2}",
                        (Single)converter.Convert(
                            new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Carbon_dioxide_total" },
                            typeof(Single), null, CultureInfo.CurrentCulture));
                    break;

                default:
                    approachLinkControl.Text = string.Format("{0:F2}",
                        (Single)converter.Convert(
                            new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "CarbonDioxideTotal" },
                            typeof(Single), null, CultureInfo.CurrentCulture));
                    break;
            }
        }

        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            AddMCTextBlock(0, doc);
        }

        public override Boolean PopupsEnabled()
        {
            return true;
        }

        public override Boolean HighlightsEnabled()
        {
            return false;
        }

        public override String GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            Single carbonDioxideTotal = movementOutput.Carbon_dioxide_total;

            return carbonDioxideTotal.ToString("0.00");
        }

        public override String GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            Single carbonDioxideTotal = movementODMCOutput.Carbon_dioxide_total;

            return carbonDioxideTotal.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override String GetPopupTitle()
        {
            return (String)TryFindResource("reportSimpleDisplayPopupTitleCO2Total");
        }

        public override Boolean ShowPedMovements
        {
            get
            {
                return false;
            }
        }
    }
}
