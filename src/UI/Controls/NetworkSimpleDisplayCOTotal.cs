/*
 * Shows total carbon monoxide on a network display by overriding the NetworkDisplay hooks. Link
 * labels are filled through MovementDisplayArrowColorConverter, which is given an output object
 * and the name of the property to read. Its result is cast to float and printed with two decimals.
 * When MCClass is zero the plain movement output is read; otherwise the MC output is read, and its
 * runtime type picks the property name. Movement labels read Carbon_monoxide_total directly,
 * arrows keep each output's NoColorCode brush, popups are on, and highlights and pedestrian
 * movements are off.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using AlroVex.SI.Data;
using System.Windows.Documents;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplayCOTotal : NetworkDisplay
    {
        public NetworkSimpleDisplayCOTotal() : base() { }

        #region ---------- Methods -------------------------------------------------------------------------

        /// <summary>
        /// The exit link shows the first movement and the approach link shows the second. A link
        /// flagged NotInRoute keeps its existing text. A null plain movement output gives "N/A"
        /// even when an MC output is present.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // One converter instance serves every lookup in this call.
            MovementDisplayArrowColorConverter movementArrowColorConverter = new MovementDisplayArrowColorConverter();
            if (!exitLinkControl.NotInRoute)
            {
                if (movement1Output != null)
                {
                    // With MCClass 0 the plain output is read. Otherwise an Output_leg_mc is read
                    // through the name CarbonMonoxideTotal, and an Output_movement_vehicle_od_mc
                    // through Carbon_monoxide_total. An MC output of any other type, or a null
                    // one, leaves the text unchanged. Example: a converted value of 1.236 prints
                    // as 1.24.
                    if (MCClass == 0)
                        exitLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movement1Output, "Carbon_monoxide_total" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                    else if (movementMC1Output is Output_leg_mc)
                        exitLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movementMC1Output, "CarbonMonoxideTotal" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                    else if (movementMC1Output is Output_movement_vehicle_od_mc)
                        exitLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movementMC1Output, "Carbon_monoxide_total" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                }
                else
                    exitLinkControl.Text = "N/A";

            }

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    // Same choice as for the exit link, but driven by the second plain and MC
                    // outputs.
                    if (MCClass == 0)
                        approachLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movement2Output, "Carbon_monoxide_total" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                    else if (movementMC2Output is Output_leg_mc)
                        approachLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movementMC2Output, "CarbonMonoxideTotal" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                    else if (movementMC2Output is Output_movement_vehicle_od_mc)
                        approachLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movementMC2Output, "Carbon_monoxide_total" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                }
                else
                    approachLinkControl.Text = "N/A";
            }
        }


        /// <summary>
        /// An external leg has only an approach link, filled by the same rules from the second
        /// movement output. networkLeg is not read here.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            MovementDisplayArrowColorConverter movementArrowColorConverter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                        approachLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movement2Output, "Carbon_monoxide_total" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                    else if (movementMC2Output is Output_leg_mc)
                        approachLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movementMC2Output, "CarbonMonoxideTotal" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                    else if (movementMC2Output is Output_movement_vehicle_od_mc)
                        approachLinkControl.Text = $"{(float)movementArrowColorConverter.Convert(new object[] { movementMC2Output, "Carbon_monoxide_total" }, typeof(System.Single), null, System.Globalization.CultureInfo.CurrentCulture):F2}";
                }
                else
                    approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Picks the text block variant for the FlowDocument: 3 for an assignment display that has
        /// a scheme, else 2 when a single route or a route set is present, else 1. The order
        /// matters, because an assignment display with a scheme gets 3 even when routes are also
        /// set.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (IsAssignDisplay && AssignScheme != null)
                AddMCTextBlock(3, doc);
            else if (Route != null || Routes != null)
                AddMCTextBlock(2, doc);
            else
                AddMCTextBlock(1, doc);
        }

        public override bool PopupsEnabled()
        {
            return true;
        }

        public override bool HighlightsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Formats with the current culture to two decimals, so 3.14159 becomes "3.14", the same
        /// precision as the link labels.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Carbon_monoxide_total.ToString("0.00");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Carbon_monoxide_total.ToString("0.00");
        }

        /// <summary>
        /// Arrows are not coloured by value; each output supplies its own NoColorCode brush.
        /// </summary>
        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// TryFindResource yields null when the key is not found, so the title can be null.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleCOTotal");
        }

        public override bool ShowPedMovements => false;

        #endregion
    }
}
