using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.GUIResources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// User control for simple display of site level 4 measure of performance (geometric delay).
    /// </summary>
    internal class SiteSimpleDisplayDelayGeometric : SiteSimpleDisplay
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteSimpleDisplayDelayGeometric()
        {
        }


        /// <summary>
        /// Set additional text for a node in the network diagram.
        /// </summary>
        /// <param name="legOutput"></param>
        /// <param name="approachLinkControl"></param>
        protected override void SetApproachControlText( Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl )
        {
            // No approach value exists for this measure, so approaches on the route get the
            // literal "N/A" and approaches off it are left untouched.
            if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
        }


        /// <summary>
        /// Add node turn movement control identifiers to the console output.
        /// </summary>
        public override void DisplayMC( FlowDocument doc )
        {
            // Class identifiers are always written, with index 0.
            AddMCTextBlock( 0, doc );
        }


        /// <summary>
        /// Will each node be able to produce a popup result display?
        /// </summary>
        /// <returns></returns>
        public override bool PopupsEnabled()
        {
            return true;
        }


        /// <summary>
        /// Will the nodes in the network diagram have highlights?
        /// </summary>
        /// <returns></returns>
        public override bool HighlightsEnabled()
        {
            return false;
        }


        /// <summary>
        /// Property value (vehicle movements) used for arrow colour.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementTextValue( Output_movement_vehicle_od movementOutput )
        {
            // Movement arrows still show the geometric delay with one decimal even though
            // approaches show "N/A".
            return movementOutput.Delay_geometric.ToString( "0.0" );
        }

        /// <summary>
        /// Property value (vehicle group of lane use movement classes) used for arrow colour.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementODMCTextValue( Output_movement_vehicle_od_mc movementODMCOutput )
        {
            return movementODMCOutput.Delay_geometric.ToString( "0.0" );
        }

        /// <summary>
        /// Get the colour for a simple display movement arrow.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override System.Windows.Media.Brush GetMovementArrowColour( Output_movement_vehicle_od movementOutput )
        {
            // Arrows get the output's uncoloured brush because this measure has no colour coding.
            return movementOutput.NoColorCode;
        }

        /// <summary>
        /// Get the colour for a simple display movement arrow.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override System.Windows.Media.Brush GetMovementODMCArrowColour( Output_movement_vehicle_od_mc movementODMCOutput )
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // A missing resource key gives a null title.
            var title = TryFindResource("reportSimpleDisplayPopupTitleDelayGeometric");
            return (string)title;
        }

        public override bool UseButtonIcons
        {
            get
            {
                // This is the only one of these displays that turns on button icons.
                return true;
            }
        }

        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian movements are never shown for geometric delay, whatever the site
                // type.
                return false;
            }
        }

    }
}
