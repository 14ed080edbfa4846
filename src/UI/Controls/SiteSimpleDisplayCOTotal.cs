/*
 * Labels a site's simple display with carbon monoxide totals. Approach links get a two-decimal
 * value from MovementDisplayMCPropertyValueConverter for the current MCClass. Vehicle and OD-by-MC
 * movement labels read Carbon_monoxide_total directly. Arrows use each output's NoColorCode brush,
 * popups are on with a resource-based title, and highlights and pedestrian movements are off.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    internal class SiteSimpleDisplayCOTotal : SiteSimpleDisplay
    {
        public SiteSimpleDisplayCOTotal()
        {
        }


        /// <param name="legOutput"></param>
        /// <param name="approachLinkControl"></param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            MovementDisplayMCPropertyValueConverter converter = new MovementDisplayMCPropertyValueConverter();

            // An approach outside the route, or one with no leg output, keeps its existing Text;
            // both checks run before the MC list is read.
            if (approachLinkControl.NotInRoute) { return; }
            if (legOutput == null) { return; }

            switch (MCClass)
            {
                // Class 0 takes the first CurrentVersionOutputLegMCs entry whatever its MC_class,
                // and First throws InvalidOperationException if the list is empty. The converter's
                // result must be a boxed Single for the cast, and F2 in the current culture turns
                // 3.14159 into "3.14".
                case 0:
                    approachLinkControl.Text = string.Format("{0:F2}",
                        (Single)converter.Convert(
                            new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Carbon_monoxide_total" },
                            typeof(Single), null, CultureInfo.CurrentCulture));
                    break;

                // Other classes take the entry whose MC_class matches; if none does,
                // FirstOrDefault hands null to the converter. This branch passes a different
                // property-name string from class 0.
                default:
                    approachLinkControl.Text = string.Format("{0:F2}",
                        (Single)converter.Convert(
                            new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "CarbonMonoxideTotal" },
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
            // Movement labels skip the converter and read the row's value directly; "0.00" shows
            // 0.5 as "0.50".
            Single vehicleOperatingCost = movementOutput.Carbon_monoxide_total;

            return vehicleOperatingCost.ToString("0.00");
        }


        /// <param name="movementODMCOutput"></param>
        /// <returns></returns>
        public override String GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            Single vehicleOperatingCost = movementODMCOutput.Carbon_monoxide_total;

            return vehicleOperatingCost.ToString("0.00");
        }


        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Arrows are not shaded by value, in line with HighlightsEnabled returning false.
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
            // TryFindResource returns null for an absent key, giving a null title; a non-string
            // resource fails the cast.
            return (String)TryFindResource("reportSimpleDisplayPopupTitleCOTotal");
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
