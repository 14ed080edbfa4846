/*
 * Shows travel speed on a site simple display by overriding SiteSimpleDisplay's value and colour
 * hooks. Approach links receive the leg's Travel_speed for the selected MCClass, formatted to one
 * decimal. Movement arrows show each movement's speed. Unlike the distance displays, which use a
 * neutral brush, the arrows are coloured by the movement's own TravelSpeedColorCodeSiteOrNetwork.
 * Popups are enabled, while highlights and pedestrian movements are not.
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
    internal class SiteSimpleDisplayTravelSpeed : SiteSimpleDisplay
    {
        public SiteSimpleDisplayTravelSpeed(): base()
        {
        }

        /// <summary>
        /// Skips off-route links and missing leg output. Both branches ask the converter for the
        /// same property name and differ only in which leg entry they pass. That is the first entry
        /// with class MCClass (null if none), or, for class 0, simply the first entry, which
        /// requires a non-empty list.
        /// </summary>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            MovementDisplayMCPropertyValueConverter pvc = new MovementDisplayMCPropertyValueConverter();

            if (approachLinkControl.NotInRoute) { return; }
            if (legOutput == null) { return; }
            if (MCClass != 0)
            {
                approachLinkControl.Text = string.Format("{0:F1}", pvc.Convert(
                    new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "Travel_speed" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else
            {
                approachLinkControl.Text = string.Format("{0:F1}", pvc.Convert(
                    new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Travel_speed" },
                    typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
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
            return movementOutput.Travel_speed.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Travel_speed.ToString("0.0");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The brush comes from the movement itself, which is given an array holding the
            // movement and the member name; no value-based threshold is applied in this class.
            return movementOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementOutput, "TravelSpeedColorCodeSiteOrNetwork" });
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementODMCOutput, "TravelSpeedColorCodeSiteOrNetwork" });
        }

        public override string GetPopupTitle()
        {
            return TryFindResource("reportSimpleDisplayPopupTitleTravelSpeed") as string;
        }

        public override bool ShowPedMovements
        {
            get { return false; }
        }
    }
}
