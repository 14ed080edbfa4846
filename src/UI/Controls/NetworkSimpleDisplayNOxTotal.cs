/*
 * Supplies a network display that labels links and movements with total NOx values. For each link
 * on the route, the label comes from a movement output. A null single-class output gives "N/A".
 * MCClass 0 reads the single-class output through MovementDisplayArrowColorConverter, and any
 * other class reads the multi-class output, choosing the field name by its runtime type. Movement
 * text has three decimals, and arrows use each output's NoColorCode brush. Popups are on,
 * highlights are off and pedestrian movements are hidden. The class keeps no state of its own and
 * reads MCClass, Route, Routes, AssignScheme and IsAssignDisplay from NetworkDisplay.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using static AlroVex.SI.UI.Controls.SimpleDisplayLinkCanvas;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Identify the subcontrol class NetworkSimpleDisplayNOxTotal
    /// </summary>
    internal class NetworkSimpleDisplayNOxTotal : NetworkDisplay
    {
        #region constructor
        public NetworkSimpleDisplayNOxTotal()
        {
        }
        #endregion

        #region Override base class methods
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // One converter is made per call and shared by the approach and exit branches. It is
            // used only for Convert, which gets the output object plus a field name. Its result is
            // unboxed with a (float) cast, so any boxed value that is not a float throws
            // InvalidCastException.
            var colorConverter = new MovementDisplayArrowColorConverter();
            // Links flagged NotInRoute keep whatever text they already had, and only links on the
            // route are relabelled.
            if (!approachLinkControl.NotInRoute)
            {
                // The approach link is labelled from movement2Output. Only this single-class
                // output is null-checked, so in the multi-class branch a null movementMC2Output
                // matches no case and leaves the text unchanged.
                if (movement2Output == null)
                {
                    approachLinkControl.Text = "N/A";
                }
                else
                {
                    // MCClass 0 reads the single-class output, and any other value reads the
                    // multi-class output instead.
                    switch (MCClass)
                    {
                        case 0:
                            // F3 gives three decimals in the current culture, so 0.12345 becomes
                            // 0.123.
                            approachLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movement2Output, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                            break;
                        default:
                            // The field name given to the converter follows the runtime type:
                            // NoxTotal for Output_leg_mc and Nox_total for
                            // Output_movement_vehicle_od_mc. Any other type leaves the text as it
                            // was.
                            switch (movementMC2Output)
                            {
                                case Output_leg_mc legODMC:
                                    approachLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movementMC2Output, "NoxTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
                                    break;
                                case Output_movement_vehicle_od_mc odMcMovementOutput:
                                    approachLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movementMC2Output, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                                    break;
                            }
                            break;
                    }
                }
            }
            // The exit link repeats the approach logic but reads movement1Output and
            // movementMC1Output.
            if (!exitLinkControl.NotInRoute)
            {
                if (movement1Output == null)
                {
                    exitLinkControl.Text = "N/A";
                }
                else
                {
                    switch (MCClass)
                    {
                        case 0:
                            exitLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movement1Output, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                            break;
                        default:
                            switch (movementMC1Output)
                            {
                                case Output_leg_mc legODMC:
                                    exitLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movementMC1Output, "NoxTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
                                    break;
                                case Output_movement_vehicle_od_mc odMcMovementOutput:
                                    exitLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movementMC1Output, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                                    break;
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies the same labelling as the approach half of SetInternalLinkControlText to a
        /// single external link. networkLeg is not read.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var colorConverter = new MovementDisplayArrowColorConverter();
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output == null)
                {
                    approachLinkControl.Text = "N/A";
                }
                else
                {
                    switch (MCClass)
                    {
                        case 0:
                            approachLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movement2Output, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                            break;
                        default:
                            switch (movementMC2Output)
                            {
                                case Output_leg_mc legODMC:
                                    approachLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movementMC2Output, "NoxTotal" }, typeof(float), null, CultureInfo.CurrentCulture));
                                    break;
                                case Output_movement_vehicle_od_mc odMcMovementOutput:
                                    approachLinkControl.Text = string.Format("{0:F3}", (float)colorConverter.Convert(new object[] { movementMC2Output, "Nox_total" }, typeof(float), null, CultureInfo.CurrentCulture));
                                    break;
                            }
                            break;
                    }
                }
            }
        }
        #endregion
        #region Reporting
        public override void DisplayMC(FlowDocument doc)
        {
            // Chooses the mode given to AddMCTextBlock. It is 3 when an assignment scheme exists
            // and the display is in assignment mode. Otherwise it is 2 when Route is set, 1 when
            // neither Route nor Routes is set, and 2 when only Routes is set. For example,
            // AssignScheme set with IsAssignDisplay false, Route null and Routes non-null gives 2.
            AddMCTextBlock(AssignScheme != null && IsAssignDisplay ? 3 :
                                                              Route != null ? 2 : Routes == null ? 1 : 2, doc);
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
            // Movement labels use three decimals, the same as the link text.
            return movementOutput.Nox_total.ToString("0.000");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Nox_total.ToString("0.000");
        }

        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Arrows use the NoColorCode brush carried by the output itself.
            return movementOutput.NoColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.NoColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is not found, so the title can be null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleNOxTotal");
        }

        /// <summary>
        /// Pedestrian movements are not shown in this display.
        /// </summary>
        public override bool ShowPedMovements => false;
        #endregion
    }
}
