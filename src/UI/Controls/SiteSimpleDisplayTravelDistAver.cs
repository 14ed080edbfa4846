/*
 * Shows average travel distance on a site simple display, as a SiteSimpleDisplay variant that
 * supplies only the values, colours and flags it overrides. Approach links get a leg figure picked
 * by MCClass and rounded to one decimal. Movement arrows get each movement's own average as text
 * on a neutral brush, with popups on, highlights off and pedestrian movements hidden.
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
    internal class SiteSimpleDisplayTravelDistAver : SiteSimpleDisplay
    {
        public SiteSimpleDisplayTravelDistAver(): base()
        {
        }

        /// <summary>
        /// Leaves the link text untouched when the link is off-route or there is no leg output. A
        /// nonzero MCClass picks the first leg entry of that class, which is null when none
        /// matches. Class 0 takes the first entry, so the list must not be empty.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            MovementDisplayMCPropertyValueConverter pvc = new MovementDisplayMCPropertyValueConverter();

            if (approachLinkControl.NotInRoute) { return; }
            if (legOutput == null) { return; }
            if (MCClass != 0)
            {
                // {0:F1} rounds a numeric converter result to one decimal, so 12.36 becomes
                // "12.4"; a null result gives an empty string.
                approachLinkControl.Text = string.Format("{0:F1}", pvc.Convert(new object[] { legOutput,
                    legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "TravelDistanceAverage" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else
            {
                approachLinkControl.Text = string.Format("{0:F1}", pvc.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(),
                    MCClass, "Travel_distance_average" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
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
            return movementOutput.Travel_distance_average.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Travel_distance_average.ToString("0.0");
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
            return TryFindResource("reportSimpleDisplayPopupTitleTravelDistAver") as string;
        }

        public override bool ShowPedMovements
        {
            get { return false; }
        }
    }
}
