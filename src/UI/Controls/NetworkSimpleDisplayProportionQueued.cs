/*
 * Shows, on a network diagram, the proportion queued for each movement as a two-decimal number.
 * Link labels get their value by asking a colour converter for "Proportion_queued" as a float,
 * while movement arrows take text and brush straight from the output objects. The constructor flag
 * sets the mode: a movement display turns on popups, the MC text block and pedestrian movements,
 * and turns off highlights. MCClass chooses the source: zero uses the plain movement outputs, any
 * other value uses the MC outputs.
 */
namespace AlroVex.SI.UI.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Documents;
    using System.Windows.Media;

    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Classes;


#pragma warning disable CS0618, CS1591

    internal class NetworkSimpleDisplayProportionQueued : NetworkDisplay
    {
        public NetworkSimpleDisplayProportionQueued(bool isMovementDisplay)
        {

            // This one flag drives DisplayMC, PopupsEnabled, HighlightsEnabled and
            // ShowPedMovements, so popups and highlights are never both on.
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// The approach link reads movement2 and MC2 outputs, and the exit link reads movement1 and
        /// MC1. The approach is handled first so that the exit's early returns cannot skip it.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {

            MovementDisplayArrowColorConverter converter = new MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                // When MCClass is non-zero but the MC output is null, the label keeps whatever
                // text it already had.
                if (MCClass == 0)
                {
                    // String.Format with no culture uses the current culture, so 0.456 shows as
                    // "0.46", or "0,46" where a comma is the decimal separator.
                    approachLinkControl.Text = String.Format("{0:F2}", (float)(converter.Convert(new object[] { movement2Output, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
                }
                //MC
                else if (movementMC2Output != null)
                {
                    approachLinkControl.Text = String.Format("{0:F2}", (float)(converter.Convert(new object[] { movementMC2Output, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
                }
            }



            // An exit link outside the route, or a missing movement1 output, leaves the exit label
            // untouched.
            if (exitLinkControl.NotInRoute) return;
            if (movement1Output == null) return;

            if (MCClass == 0)
            {
                exitLinkControl.Text = String.Format("{0:F2}", (float)(converter.Convert(new object[] { movement1Output, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
            }
            //MC
            else if (movementMC1Output != null)
            {
                exitLinkControl.Text = String.Format("{0:F2}", (float)(converter.Convert(new object[] { movementMC1Output, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
            }
        }


        /// <summary>
        /// External legs have only an approach label, and it follows the same MCClass rule as
        /// internal links.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            MovementDisplayArrowColorConverter converter = new MovementDisplayArrowColorConverter();

            if (approachLinkControl.NotInRoute) return;
            if (movement2Output == null) return;

            if (MCClass == 0)
            {
                approachLinkControl.Text = String.Format("{0:F2}", (float)(converter.Convert(new object[] { movement2Output, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
            }
            //MC
            else if (movementMC2Output != null)
            {
                approachLinkControl.Text = String.Format("{0:F2}", (float)(converter.Convert(new object[] { movementMC2Output, "Proportion_queued" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)));
            }
        }


        public override void DisplayMC(FlowDocument doc)
        {
            if (!isMovementDisplay) return;

            // Checked in order: an assign display with a scheme gets 3, any single route or route
            // set gets 2, and everything else gets 1.
            if (AssignScheme != null && IsAssignDisplay) this.AddMCTextBlock(3, doc);
            else if (Route != null) this.AddMCTextBlock(2, doc);
            else if (Routes != null) this.AddMCTextBlock(2, doc);
            else this.AddMCTextBlock(1, doc);
        }


        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        #region "Movements"

        /// <summary>
        /// For example, 0.5 becomes "0.50". Unlike the link labels, this value is read directly
        /// rather than through the converter.
        /// </summary>
        public override String GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Proportion_queued.ToString("0.00");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Proportion_queued.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.ProportionQueuedColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.ProportionQueuedColorCode;
        }

        public override String GetPopupTitle()
        {
            // If the resource key is not found, TryFindResource returns null, so the title is
            // null.
            return (String)TryFindResource("reportSimpleDisplayPopupTitleProportionQueued");
        }

        public override String GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Proportion_queued.ToString("0.00");
        }

        public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.ProportionQueuedColorCode;
        }

        // Methods related to pedestrian movements

        public override bool ShowPedMovements
        {
            get
            {
                if (!isMovementDisplay) return false;
                if (SelectedNetworkSite == null) return false;
                // Pedestrian movements are shown only in movement mode, only with a selected site,
                // and only when that site is signalised.
                return SelectedNetworkSite.Site.IsSignals;
            }
        }

        #endregion

    }

#pragma warning restore CS0618, CS1591
}
