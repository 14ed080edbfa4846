/*
 * Labels a network display with average travel times, using overrides of NetworkDisplay. Link
 * labels for internal and external links follow one rule: links flagged NotInRoute are skipped,
 * "N/A" is shown when the single-class movement output is null, and otherwise the value comes from
 * MovementDisplayArrowColorConverter and is formatted to one decimal place. When MCClass is 0 the
 * single-class output is read; otherwise the multi-class output is read according to its runtime
 * type. Movement labels read Travel_time_average directly, arrows take each output's NoColorCode
 * brush, popups are enabled, and highlighting and pedestrian movements are off.
 */
using AlroVex.SI.UI.Classes;
using System;
using System.Globalization;
using System.Windows.Media;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using Colors = System.Windows.Media.Colors;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Control realising a simple display without the options for changing it. 
    /// </summary>
    class NetworkSimpleDisplayTravelTimeAver : NetworkDisplay
    {
        #region Constructor

        /// <summary>
        /// default constructor
        /// </summary>
        public NetworkSimpleDisplayTravelTimeAver()
        {

        }

        #endregion Constructor

        /// <summary>
        /// sets the text in the internal link control.
        /// </summary>
        /// <param name="approachLinkControl"></param>
        /// <param name="exitLinkControl"></param>
        /// <param name="movement1Output"></param>
        /// <param name="movement2Output"></param>
        /// <param name="leg1Output"></param>
        /// <param name="leg2Output"></param>
        /// <param name="connection"></param>
        /// <param name="movementMC1Output"></param>
        /// <param name="movementMC2Output"></param>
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
            // The converter is used here only to read a named property from an output object,
            // which is passed together with the property name in the values array; the result is
            // unboxed with a float cast, so the converter must return a boxed float or the cast
            // throws InvalidCastException.
            MovementDisplayArrowColorConverter converter = new MovementDisplayArrowColorConverter();

            // A link flagged NotInRoute keeps whatever text it already had, because neither the
            // value nor "N/A" is written to it.
            if (!approachLinkControl.NotInRoute)
            {
                // The approach link shows movement 2 and the exit link shows movement 1. The null
                // test is on the single-class output even when MCClass selects the multi-class
                // one, so a missing single-class output gives "N/A" in every class.
                if (movement2Output != null)
                {
                    // MCClass 0 selects the single-class output. For any other class, the
                    // multi-class object is matched by type, and if it is null or of neither type,
                    // the text is left unchanged.
                    if (MCClass == 0)
                    {
                        // Formatting uses the current culture, so a value of 12.34 shows as
                        // "12.3", or as "12,3" in cultures that use a decimal comma.
                        float value = (float)converter.Convert(new object[] { movement2Output, "Travel_time_average" }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLinkControl.Text = string.Format("{0:F1}", value);
                    }
                    else if (movementMC2Output is Output_leg_mc)
                    {
                        // Output_leg_mc carries the value under "TravelTimeAverage", while the
                        // movement types use "Travel_time_average", so the name passed must match
                        // the matched type.
                        float value = (float)converter.Convert(new object[] { movementMC2Output, "TravelTimeAverage" }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLinkControl.Text = string.Format("{0:F1}", value);
                    }
                    else if (movementMC2Output is Output_movement_vehicle_od_mc)
                    {
                        float value = (float)converter.Convert(new object[] { movementMC2Output, "Travel_time_average" }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLinkControl.Text = string.Format("{0:F1}", value);
                    }
                }
                else
                {
                    // "N/A" marks an in-route link that has no movement output, as distinct from
                    // one that is skipped.
                    approachLinkControl.Text = "N/A";
                }
            }

            // Set the Exit internal link text
            if (!exitLinkControl.NotInRoute)
            {
                // The exit link is handled in the same way as the approach link, but it reads
                // movement 1 and its multi-class counterpart.
                if (movement1Output != null)
                {
                    if (MCClass == 0)
                    {
                        float value = (float)converter.Convert(new object[] { movement1Output, "Travel_time_average" }, typeof(float), null, CultureInfo.CurrentCulture);
                        exitLinkControl.Text = string.Format("{0:F1}", value);
                    }
                    else if (movementMC1Output is Output_leg_mc)
                    {
                        float value = (float)converter.Convert(new object[] { movementMC1Output, "TravelTimeAverage" }, typeof(float), null, CultureInfo.CurrentCulture);
                        exitLinkControl.Text = string.Format("{0:F1}", value);
                    }
                    else if (movementMC1Output is Output_movement_vehicle_od_mc)
                    {
                        float value = (float)converter.Convert(new object[] { movementMC1Output, "Travel_time_average" }, typeof(float), null, CultureInfo.CurrentCulture);
                        exitLinkControl.Text = string.Format("{0:F1}", value);
                    }
                }
                else
                {
                    // As with the approach link, the missing single-class output, not the
                    // multi-class one, decides when "N/A" appears.
                    exitLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// Sets the text in the external approach link.
        /// </summary>
        /// <param name="networkLeg"></param>
        /// <param name="movement2Output"></param>
        /// <param name="approachLinkControl"></param>
        /// <param name="movementMC2Output"></param>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output,
            SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            // External links have only an approach side, so only movement 2 and its multi-class
            // output are read. The selection and formatting are the same as for internal links.
            MovementDisplayArrowColorConverter converter = new MovementDisplayArrowColorConverter();

            // A NotInRoute external link keeps its previous text.
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    if (MCClass == 0)
                    {
                        float value = (float)converter.Convert(new object[] { movement2Output, "Travel_time_average" }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLinkControl.Text = string.Format("{0:F1}", value);
                    }
                    else if (movementMC2Output is Output_leg_mc)
                    {
                        float value = (float)converter.Convert(new object[] { movementMC2Output, "TravelTimeAverage" }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLinkControl.Text = string.Format("{0:F1}", value);
                    }
                    else if (movementMC2Output is Output_movement_vehicle_od_mc)
                    {
                        float value = (float)converter.Convert(new object[] { movementMC2Output, "Travel_time_average" }, typeof(float), null, CultureInfo.CurrentCulture);
                        approachLinkControl.Text = string.Format("{0:F1}", value);
                    }
                }
                else
                    approachLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Displays MC results
        /// </summary>
        /// <param name="doc"></param>
        public override void DisplayMC(FlowDocument doc)
        {
            // The checks run in order, so an assignment display takes precedence over a single
            // Route, and a single Route takes precedence over the Routes collection. The argument
            // is 1 only when there is no assignment display, no Route and Routes is null; every
            // other case passes 2 or 3.
            if (AssignScheme != null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route != null)
            {
                AddMCTextBlock(2, doc);
            }
            else if (Routes == null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        /// <summary>
        /// Dictates whether popups are enabled or not.
        /// </summary>
        /// <returns></returns>
        public override bool PopupsEnabled()
        {
            // Popups stay available; their title comes from GetPopupTitle.
            return true;
        }

        /// <summary>
        /// Dictates whether highlighting is enabled or not.
        /// </summary>
        /// <returns></returns>
        public override bool HighlightsEnabled()
        {
            // Highlighting is turned off for this display.
            return false;
        }

        #region Overrides

        /// <summary>
        /// Gets the text to be displayed on the movement.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // Unlike the link labels, this reads the property directly and formats it with "0.0",
            // which also follows the current culture and gives one decimal place.
            return movementOutput.Travel_time_average.ToString("0.0");
        }

        /// <summary>
        /// Gets the text to be displayed on the movement.
        /// </summary>
        /// <param name="movementODMCOutput"></param>
        /// <returns></returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Multi-class movement outputs are formatted in the same way as single-class ones,
            // from their own Travel_time_average.
            return movementODMCOutput.Travel_time_average.ToString("0.0");
        }

        /// <summary>
        /// Dictates the colours of the movement arrows.
        /// </summary>
        /// <param name="movementOutput"></param>
        /// <returns></returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // The arrow brush is the output's NoColorCode and is not derived from the travel-time
            // value.
            return movementOutput.NoColorCode;
        }

        /// <summary>
        /// Dictates the colours of the movement arrows.
        /// </summary>
        /// <param name="movementODMCOutput"></param>
        /// <returns></returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            // Multi-class arrows likewise use their output's NoColorCode brush.
            return movementODMCOutput.NoColorCode;
        }

        /// <summary>
        /// Sets the popup title for this sort of display.
        /// </summary>
        /// <returns></returns>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is not found, and the "as" cast gives null
            // when the resource is not a string, so callers can receive a null title.
            return this.TryFindResource("reportSimpleDisplayPopupTitleTravelTimeAver") as string;
        }

        /// <summary>
        /// Dictates whether pedestrian movements are shown or not.
        /// </summary>
        /// <returns></returns>
        public override bool ShowPedMovements
        {
            get
            {
                // Pedestrian movements are always hidden in this display.
                return false;
            }
        }

        #endregion overrides

    }
}
