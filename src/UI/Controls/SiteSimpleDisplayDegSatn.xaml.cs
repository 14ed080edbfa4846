using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// User control for simple display of site level 4 measure of performance (degree of saturation).
    /// </summary>
    internal class SiteSimpleDisplayDegSatn : SiteSimpleDisplay
    {
        /// <summary>
        /// Chosen once at construction and never changed here, so one instance shows either
        /// per-movement values with popups or per-approach values with highlights, never both.
        /// </summary>
        private bool isMovementDisplay;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="isMovementDisplay">Move display data in the report viewer.</param>
        public SiteSimpleDisplayDegSatn( bool isMovementDisplay )
        {
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// Set additional text for a node in the network diagram.
        /// </summary>
        /// <param name="legOutput"></param>
        /// <param name="approachLinkControl"></param>
        protected override void SetApproachControlText( Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl )
        {
            // Created per call; it receives the leg, the matching class row, the class number and
            // the property name "Deg_satn", and its result is cast straight to float.
            var delayCountAVerageConverter = new MovementDisplayMCPropertyValueConverter();
            
            if (legOutput == null)
                return;

            // Approaches off the current route are left with whatever text they already have.
            if (approachLinkControl.NotInRoute)
                return;

            // A nonzero class picks the row whose MC_class matches; if none matches,
            // FirstOrDefault passes null on to the converter.
            if ( MCClass != 0 )
            {
                // F2 gives two decimals in the current culture, e.g. 0.876 shows as "0.88".
                approachLinkControl.Text = string.Format( "{0:F2}",
                    (float)delayCountAVerageConverter.Convert( new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "Deg_satn" },
                        typeof( float), null, System.Globalization.CultureInfo.CurrentCulture ) );
            }
            else
            {
                // With class 0 the first row is used, so First throws if the leg has no rows.
                approachLinkControl.Text = string.Format( "{0:F2}",
                    (float)delayCountAVerageConverter.Convert( new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Deg_satn" },
                        typeof( float), null, System.Globalization.CultureInfo.CurrentCulture ) );
            }
        }


        /// <summary>
        /// Will each node be able to produce a popup result display?
        /// </summary>
        /// <returns></returns>
        public override bool PopupsEnabled()
        {
            // Popups and highlights are mutually exclusive: popups only in movement mode.
            return isMovementDisplay;
        }


        /// <summary>
        /// Will the nodes in the network diagram have highlights?
        /// </summary>
        /// <returns></returns>
        public override bool HighlightsEnabled()
        {
            // Highlights only when this is not the movement display.
            return !isMovementDisplay;
        }


        /// <summary>
        /// Add node turn movement control identifiers to the console output.
        /// </summary>
        public override void DisplayMC( FlowDocument doc )
        {
            if ( isMovementDisplay )
            {
                // Class identifiers are written only in movement mode; index 0 is always used.
                AddMCTextBlock( 0, doc );
            }
        }


        /// <summary>
        /// Can movement display pedestrian movements?
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                if ( isMovementDisplay )
                {
                    // Pedestrian arrows need both movement mode and a signalised site.
                    return Site.IsSignals;
                }
                else
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Property value (vehicle movements) used for arrow colour.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementTextValue( Output_movement_vehicle_od movementOutput )
        {
            // Uses the same two-decimal form as the approach text, but "0.00" also follows the
            // current culture's decimal separator.
            return movementOutput.Deg_satn.ToString( "0.00" );
        }

        /// <summary>
        /// Property value (vehicle group of lane use movement classes) used for arrow colour.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementODMCTextValue( Output_movement_vehicle_od_mc movementODMCOutput )
        {
            return movementODMCOutput.Deg_satn.ToString( "0.00" );
        }

        /// <summary>
        /// Get the colour for a simple display movement arrow.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override System.Windows.Media.Brush GetMovementArrowColour( Output_movement_vehicle_od movementOutput )
        {
            // Arrow colour comes ready-made from the output object; no thresholds are applied
            // here.
            return movementOutput.DegSatnColorCode;
        }

        /// <summary>
        /// Get the colour for a simple display movement arrow.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override System.Windows.Media.Brush GetMovementODMCArrowColour( Output_movement_vehicle_od_mc movementODMCOutput )
        {
            return movementODMCOutput.DegSatnColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null if the key is missing, and the cast then returns a null
            // title.
            var title = TryFindResource( "reportSimpleDisplayPopupTitleDegSatn" );
            return (string)title;
        }

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            // Pedestrian values share the two-decimal format of vehicle movements.
            return pedMovementOutput.Deg_satn.ToString("0.00");
        }

        public override System.Windows.Media.Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.DegSatnColorCode;
        }
    }
}
