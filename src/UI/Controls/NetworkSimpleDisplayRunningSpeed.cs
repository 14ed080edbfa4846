/*
 * Shows the running speed of each vehicle movement as a number with one decimal place, for both OD
 * and OD MC outputs, with arrows drawn in the plain colour that each output supplies. Internal and
 * external links that belong to a route are labelled N/A instead of showing a value, and links
 * outside a route keep their existing text. The remaining overrides pick the MC text block, fix
 * the popup title, and turn popups and button icons on and highlights and pedestrian movements
 * off.
 */
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplayRunningSpeed : NetworkDisplay
    {
        public NetworkSimpleDisplayRunningSpeed()
        {
            InitializeComponent();
        }

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
                                                           SimpleDisplayNodeCurvedLink exitLinkControl,
                                                           object movement1Output,
                                                           object movement2Output,
                                                           Output_leg leg1Output,
                                                           Output_leg leg2Output,
                                                           NetworkLegConnection connection,
                                                           object movementMC1Output,
                                                           object movementMC2Output)
        {
            // NotInRoute being false means the link is part of the route, so only such links are
            // marked N/A; the movement outputs, legs and connection passed in are not read here.
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
            if (!exitLinkControl.NotInRoute)
            {
                exitLinkControl.Text = "N/A";
            }
        }

        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            // An external link has a single approach canvas, so this is the only label set; the
            // leg and movement arguments are ignored.
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
        }


        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            // The branches are tested in order, so an assign scheme in assign mode gives 3 even
            // when Route is also set. A single Route or a Routes collection both give 2, and 1 is
            // used only when none of these apply.
            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route != null)
            {
                AddMCTextBlock(2, doc);
            }
            else if (Routes != null)
            {
                AddMCTextBlock(2, doc);
            }
            else
            {
                AddMCTextBlock(1, doc);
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

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // One decimal place is kept, so for example 12.34 shows as 12.3.
            return movementOutput.Running_speed.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Running_speed.ToString("0.0");
        }


        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // NoColorCode is returned for both OD and OD MC outputs, so arrow colour does not vary
            // with running speed.
            return movementOutput.NoColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource gives null when the key is missing, so the title is then null rather
            // than an exception; a resource under this key that is not a string makes the cast
            // throw.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleRunningSpeed");
        }

        public override bool UseButtonIcons
        {
            get
            {
                return true;
            }
        }

        public override bool ShowPedMovements
        {
            get
            {
                return false;
            }
        }
    }
}
