/*
 * Shows the platoon ratio of each vehicle movement to two decimal places, for both OD and OD MC
 * outputs. Each arrow takes the platoon ratio colour code carried by its own output. Link labels
 * follow one rule: links inside a route read N/A, and other links are left unchanged. The
 * remaining overrides choose the MC text block by route and assign state, set the popup title, and
 * switch popups and button icons on and highlights and pedestrian movements off.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    class NetworkSimpleDisplaySignalCoordination : NetworkDisplay
    {
        public NetworkSimpleDisplaySignalCoordination()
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
            MovementDisplayArrowColorConverter interfaceVehMoveToColor = new MovementDisplayArrowColorConverter();
            // Only links inside the route get the N/A label, because NotInRoute is false for them.
            // Text on links outside the route is not changed here, and the movement and leg
            // outputs are not read.
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
            if (!exitLinkControl.NotInRoute)
            {
                exitLinkControl.Text = "N/A";
            }
        }

        protected override void SetExternalLinkControlText(NetworkLeg networkLeg,
                                                               object movement2Output,
                                                               SimpleDisplayLinkCanvas approachLinkControl,
                                                               object movementMC2Output)
        {
            MovementDisplayArrowColorConverter interfaceVehMoveToColor = new MovementDisplayArrowColorConverter();
            // Only the single approach canvas of an external link is labelled; the leg and
            // movement arguments are not read.
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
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

        public override void DisplayMC(System.Windows.Documents.FlowDocument doc)
        {
            // Precedence matters here. An assign scheme in assign mode gives 3 before any route is
            // checked. Either Route or Routes gives 2, and 1 is the fallback when no route state
            // is set.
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

        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // The "0.00" format keeps two decimals, so for example a ratio of 1.234 shows as 1.23
            // and 0.9 shows as 0.90.
            return movementOutput.Platoon_ratio.ToString("0.00");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Platoon_ratio.ToString("0.00");
        }

        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The arrow brush is read straight from Platoon_ratioColorCode on the output, so the
            // arrow colour follows whatever that property holds.
            return movementOutput.Platoon_ratioColorCode;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Platoon_ratioColorCode;
        }

        public override string GetPopupTitle()
        {
            // A missing resource key yields a null title rather than an exception, and a
            // non-string resource under this key makes the cast throw.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleSignalCoordination");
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
