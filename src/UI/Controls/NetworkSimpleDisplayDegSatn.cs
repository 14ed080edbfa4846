/*
 * Shows degree of saturation on a network diagram. Link labels come from passing a movement output
 * and the field name "Deg_satn" to a converter, cast to float and formatted to two decimals.
 * Movement and pedestrian text and arrow colours read Deg_satn and DegSatnColorCode directly. The
 * isMovementDisplay flag set in the constructor picks one of two modes: popups, MC text blocks and
 * pedestrian movements, or highlights instead.
 */
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Controls
{
    internal class NetworkSimpleDisplayDegSatn : NetworkDisplay
    {
        public NetworkSimpleDisplayDegSatn(bool isMovementDisplay)
        {
            InitializeComponent();
            // Read by PopupsEnabled, HighlightsEnabled, DisplayMC and ShowPedMovements, so one
            // flag turns popups on and highlights off, or the reverse.
            this.isMovementDisplay = isMovementDisplay;
        }

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, 
            Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            MovementDisplayArrowColorConverter cs = new MovementDisplayArrowColorConverter();
            {
                // A link marked NotInRoute is skipped and keeps its current text.
                if (!approachLinkControl.NotInRoute)
                {
                    // The approach link shows the second movement and the exit link shows the
                    // first.
                    if (movement2Output != null)
                    {
                        // When MCClass is nonzero the MC output is used instead. If that is null,
                        // the text is left unchanged rather than set to "N/A".
                        if (MCClass == 0)
                            approachLinkControl.Text = $"{((float)cs.Convert(new[] { movement2Output, "Deg_satn" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                        else if (movementMC2Output != null)
                            approachLinkControl.Text = $"{((float)cs.Convert(new[] { movementMC2Output, "Deg_satn" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                    }
                    else 
                        approachLinkControl.Text = "N/A";
                }
                if (!exitLinkControl.NotInRoute)
                {
                    if (movement1Output != null)
                    {
                        if (MCClass == 0)
                            exitLinkControl.Text = $"{((float)cs.Convert(new[] { movement1Output, "Deg_satn" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                        else if (movementMC1Output != null)
                            exitLinkControl.Text = $"{((float)cs.Convert(new[] { movementMC1Output, "Deg_satn" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                    }
                    else 
                        exitLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// Applies the same label rules as SetInternalLinkControlText, but only to the approach
        /// link.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            MovementDisplayArrowColorConverter cs = new MovementDisplayArrowColorConverter();
            {
                if (!approachLinkControl.NotInRoute)
                {
                    if (movement2Output != null)
                    {
                        if (MCClass == 0)
                            approachLinkControl.Text = $"{((float)cs.Convert(new[] { movement2Output, "Deg_satn" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                        else if (movementMC2Output != null)
                            approachLinkControl.Text = $"{((float)cs.Convert(new[] { movementMC2Output, "Deg_satn" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture)):F2}";
                    }
                    else
                        approachLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// PopupsEnabled and HighlightsEnabled always return opposite values.
        /// </summary>
        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        public override void DisplayMC(FlowDocument doc)
        {
            // Outside movement mode nothing is added to the document.
            if (isMovementDisplay)
            {
                // The assign check runs first, so an assign display with a scheme gets 3 even when
                // a route is also set.
                if (IsAssignDisplay && AssignScheme != null)
                    AddMCTextBlock(3, doc);
                else if (Route != null || Routes != null)
                    AddMCTextBlock(2, doc);
                else
                    AddMCTextBlock(1, doc);
            }
        }

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Rounds to two decimals in the current culture, so 0.857 becomes "0.86".
            return movementOutput.Deg_satn.ToString("0.00");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Deg_satn.ToString("0.00");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.DegSatnColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.DegSatnColorCode;
        }

        public override string GetPopupTitle()
        {
            // If the resource key is not found, TryFindResource returns null and the title is
            // null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleDegSatn");
        }

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Deg_satn.ToString("0.00");
        }

        public override Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.DegSatnColorCode;
        }

        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian movements appear only in movement mode, with a site selected whose
                // Site reports IsSignals.
                if (isMovementDisplay && SelectedNetworkSite != null)
                    return SelectedNetworkSite.Site.IsSignals;
                return false;
            }
        }
    }
}
