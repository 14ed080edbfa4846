/*
 * Labels a site's simple display with cruise speeds. Approach links show a fixed "N/A" rather than
 * a computed value. Vehicle and OD-by-MC movement labels read Cruise_speed with one decimal.
 * Arrows use NoColorCode, popups are on with a resource title, and highlights and pedestrian
 * movements are off. Unlike the total displays, it turns on UseButtonIcons.
 */
using System;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.Controls
{
    internal class SiteSimpleDisplayCruiseSpeed : SiteSimpleDisplay
    {
        public SiteSimpleDisplayCruiseSpeed()
        {
        }


        /// <param name="legOutput"></param>
        /// <param name="approachLinkControl"></param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Not-in-route approaches keep their current Text; every in-route approach gets the
            // literal placeholder "N/A".
            switch (approachLinkControl.NotInRoute)
            {
                case true: break;
                case false: approachLinkControl.Text = "N/A"; break;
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
            // One decimal in the current culture: a speed of 48.26 shows as "48.3".
            Single vehicleOperatingCost = movementOutput.Cruise_speed;

            return vehicleOperatingCost.ToString("0.0");
        }


        /// <param name="movementODMCOutput"></param>
        /// <returns></returns>
        public override String GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            Single vehicleOperatingCost = movementODMCOutput.Cruise_speed;

            return vehicleOperatingCost.ToString("0.0");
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
            // Returns null when the resource key cannot be found.
            return (String)TryFindResource("reportSimpleDisplayPopupTitleCruiseSpeed");
        }


        /// <summary>
        /// Overrides the base property to request icon-style buttons for this display.
        /// </summary>
        public override Boolean UseButtonIcons
        {
            get
            {
                return true;
            }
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
