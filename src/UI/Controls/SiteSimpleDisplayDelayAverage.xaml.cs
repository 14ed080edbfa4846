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
    /// User control for simple display of site level 4 measure of performance (average delay per vehicle).
    /// </summary>
    internal class SiteSimpleDisplayDelayAverage : SiteSimpleDisplay
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SiteSimpleDisplayDelayAverage()
        {
        }

        /// <summary>
        /// Set additional text for a node in the network diagram.
        /// </summary>
        /// <param name="legOutput"></param>
        /// <param name="approachLinkControl"></param>
        protected override void SetApproachControlText(Output_leg legOutput, SimpleDisplayNodeLink approachLinkControl)
        {
            // Same converter call as the degree-of-saturation display, but the property asked for
            // is "Delay_control_average".
            var delayCountAVerageConverter = new MovementDisplayMCPropertyValueConverter();

            if (legOutput == null)
                return;

            // Approaches off the current route keep their existing text.
            if (approachLinkControl.NotInRoute)
                return;

            // A nonzero class looks up the matching row; if there is none, the converter gets
            // null.
            if (MCClass != 0)
            {
                // One decimal, e.g. 23.46 shows as "23.5".
                approachLinkControl.Text = string.Format("{0:F1}",
                    (float)delayCountAVerageConverter.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.FirstOrDefault(ol => ol.MC_class == MCClass), MCClass, "Delay_control_average" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
            else
            {
                // With class 0 the first row is taken; First throws if the leg has no rows.
                approachLinkControl.Text = string.Format("{0:F1}",
                    (float)delayCountAVerageConverter.Convert(new object[] { legOutput, legOutput.CurrentVersionOutputLegMCs.First(), MCClass, "Delay_control_average" },
                        typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Will each node be able to produce a popup result display?
        /// </summary>
        /// <returns></returns>
        public override bool PopupsEnabled()
        {
            // Unlike the degree-of-saturation display, this one always has popups and never
            // highlights.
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
        /// Add node turn movement control identifiers to the console output.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            // Class identifiers are always written here, with index 0.
            AddMCTextBlock(0, doc);
        }


        /// <summary>
        /// Property value (vehicle movements) used for arrow colour.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Movement values use one decimal, matching the approach text.
            return movementOutput.Delay_control_average.ToString("0.0");
        }

        /// <summary>
        /// Property value (vehicle group of lane use movement classes) used for arrow colour.
        /// </summary>
        /// <returns></returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Delay_control_average.ToString("0.0");
        }

        /// <summary>
        /// Get the colour for a simple display movement arrow.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.DelayControlAverageColorCode;
        }

        /// <summary>
        /// Get the colour for a simple display movement arrow.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.DelayControlAverageColorCode;
        }

        public override string GetPopupTitle()
        {
            // The title depends on the site parameter: when geometric delay is excluded, the
            // stop-line delay title is shown instead of the average delay title.
            switch(Site.SiteModelParameter.Is_geometric_delay_excluded)
            {
                case true:
                    // A missing resource yields null and the cast returns a null title.
                    var value2 = TryFindResource("reportSimpleDisplayPopupTitleDelayStopLine");
                    return (string)value2;
                default:
                    var value3 = TryFindResource("reportSimpleDisplayPopupTitleDelayAverage");
                    return (string)value3;
            }
        }

        public override string GetPedMovementTextValue(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.Delay_control_average.ToString("0.0");
        }

        public override System.Windows.Media.Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput)
        {
            return pedMovementOutput.DelayControlAverageColorCode;
        }

        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian arrows appear for signalised sites only; there is no mode flag here.
                return Site.IsSignals;
            }
        }
    }
}
