/*
 * Labels a site's simple display with operating-cost totals. Approaches get a two-decimal figure
 * from MovementDisplayMCPropertyValueConverter for the selected MCClass. Vehicle, OD-by-MC and
 * pedestrian movements read Operating_cost_total from their output rows. Arrows stay uncoloured,
 * highlights are off and popups are on. Pedestrian movements appear only when Site.IsSignals is
 * true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    internal class SiteSimpleDisplayCostTotal : SiteSimpleDisplay
    {
        public SiteSimpleDisplayCostTotal()
        {
        }


        /// <param name="legOutput"></param>
        /// <param name="approachLinkControl"></param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            MovementDisplayMCPropertyValueConverter converter = new MovementDisplayMCPropertyValueConverter();

            // Approaches not in the route, and approaches with a null leg output, are left with
            // whatever Text they already hold.
            if (approachLinkControl.NotInRoute) { return; }
            if (legOutput == null) { return; }

            switch (MCClass)
            {
                case 0:
                    // For class 0 the first MC entry is used regardless of its MC_class, so an
                    // empty CurrentVersionOutputLegMCs makes First throw. The converter receives
                    // leg, entry, class and property name, and must return a boxed Single. For
                    // example, 12.5 formats as "12.50".
                    approachLinkControl.Text = string.Format("{0:F2}",
                        (Single)converter.Convert(
                            new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Operating_cost_total" },
                            typeof(Single), null, CultureInfo.CurrentCulture));
                    break;

                default:
                    // A specific class looks up its matching MC entry; when none matches, null is
                    // what the converter receives as the entry.
                    approachLinkControl.Text = string.Format("{0:F2}",
                        (Single)converter.Convert(
                            new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "OperatingCostTotal" },
                            typeof(Single), null, CultureInfo.CurrentCulture));
                    break;
            }
        }


        /// <param name="doc"></param>
        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            AddMCTextBlock(0, doc);
        }


        /// <returns></returns>
        public override Boolean PopupsEnabled()
        {
            return true;
        }


        /// <returns></returns>
        public override Boolean HighlightsEnabled()
        {
            return false;
        }


        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override String GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Vehicle and OD-by-MC values use two decimals in the current culture, e.g. 7 becomes
            // "7.00".
            Single vehicleOperatingCost = movementOutput.Operating_cost_total;

            return vehicleOperatingCost.ToString("0.00");
        }


        /// <param name="movementODMCOutput"></param>
        /// <returns></returns>
        public override String GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            Single vehicleOperatingCost = movementODMCOutput.Operating_cost_total;

            return vehicleOperatingCost.ToString("0.00");
        }


        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }


        /// <param name="movementODMCOutput"></param>
        /// <returns></returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }


        /// <returns></returns>
        public override String GetPopupTitle()
        {
            return (String)TryFindResource("reportSimpleDisplayPopupTitleCostTotal");
        }


        /// <param name="pedMovementOutput"></param>
        /// <returns></returns>
        public override String GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            // Pedestrian costs use one decimal instead of two, so 7.25 is shown as "7.3" or "7.2"
            // depending on rounding of the stored Single.
            Single vehicleOperatingCost = pedMovementOutput.Operating_cost_total;

            return vehicleOperatingCost.ToString("0.0");
        }


        public override Boolean ShowPedMovements
        {
            get
            {
                // Ties the pedestrian rows to Site.IsSignals; with it false,
                // GetPedMovementTextValue's output is not requested by this flag.
                return Site.IsSignals;
            }
        }
    }
}
