/*
 * Shows total travel distance on a site simple display by overriding the value hooks of
 * SiteSimpleDisplay. Approach links get a leg figure chosen by MCClass and formatted to one
 * decimal. Movement arrows show each movement's total as text on a neutral brush. Popups are on,
 * while highlights, button icons and pedestrian movements are off.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    internal class SiteSimpleDisplayTravelDistTotal : SiteSimpleDisplay
    {
        public SiteSimpleDisplayTravelDistTotal(): base()
        {
        }

        /// <summary>
        /// Exits early for off-route links or a missing leg. For a nonzero MCClass the matching leg
        /// entry is null if no entry has that class. For class 0 the first entry is taken, and
        /// First() throws on an empty list.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            MovementDisplayMCPropertyValueConverter pvc = new MovementDisplayMCPropertyValueConverter();

            if (approachLinkControl.NotInRoute) { return; }
            if (legOutput == null) { return; }

            if (MCClass != 0)
            {
                approachLinkControl.Text = string.Format("{0:F1}", pvc.Convert(new object[] { legOutput,
                    legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "TravelDistanceTotal" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else
            {
                approachLinkControl.Text = string.Format("{0:F1}", pvc.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Travel_distance_total" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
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
            // The "0.0" format keeps exactly one decimal in the current culture, so 12 becomes
            // "12.0" and 3.96 becomes "4.0".
            return movementOutput.Travel_distance_total.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Travel_distance_total.ToString("0.0");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // Returns null when the resource key is not found or the resource is not a string.
            return TryFindResource("reportSimpleDisplayPopupTitleTravelDistTotal") as string;
        }

        public override bool UseButtonIcons
        {
            get { return false; }
        }

        public override bool ShowPedMovements
        {
            get { return false; }
        }
    }
}
