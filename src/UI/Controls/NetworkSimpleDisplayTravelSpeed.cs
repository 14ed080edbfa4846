/*
 * Shows travel speed on a network display by overriding NetworkDisplay members. Link labels get a
 * speed value, formatted to one decimal place, from either the plain movement output or the
 * per-class output, depending on MCClass. Movement table text and arrow colours come from the
 * travel speed on the movement outputs. Popups are turned on, while highlights and pedestrian
 * movements are turned off.
 */
namespace AlroVex.SI.UI.Controls
{
    using System;
    using System.Windows.Documents;
    using System.Windows.Media;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Classes;
    using System.CodeDom.Compiler;

    /// <summary>
    /// A class representing a simple display of Travel Speed.
    /// </summary>
    internal class NetworkSimpleDisplayTravelSpeed : NetworkDisplay
    {
        public NetworkSimpleDisplayTravelSpeed()
        {
            // Loads the control's markup, so it must run before any member touches the markup's
            // elements or resources.
            InitializeComponent();
        }

        #region Control Description

        /// <summary>
        /// Sets the labels on both links around a node. The approach link reads movement2Output and
        /// the exit link reads movement1Output. A link flagged NotInRoute keeps its existing text.
        /// When MCClass is non-zero and the per-class output is null, the text is also left
        /// unchanged rather than set to "N/A".
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
            SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
            Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output,
            object movementMC2Output)
        {
            // The converter is given the output object and the property name "Travel_speed" and
            // returns a value that is cast to float. A converter that returns anything other than
            // a boxed float makes the cast throw.
            var converter = new MovementDisplayArrowColorConverter();

            // Approach link (near node 'A').
            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                // A class of 0 uses the plain movement output. Any other class uses the per-class
                // output instead.
                if (MCClass == 0)
                {
                    // string.Format with no provider uses the current culture, so 42.37 becomes
                    // "42.4", and in a comma-decimal culture it becomes "42,4".
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(
                        new object[] { movement2Output, "Travel_speed" },
                        typeof(float),
                        null!,
                        System.Globalization.CultureInfo.CurrentCulture));
                }
                else if (movementMC2Output != null)
                {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(
                        new object[] { movementMC2Output, "Travel_speed" },
                        typeof(float),
                        null!,
                        System.Globalization.CultureInfo.CurrentCulture));
                }
            }
            else if (!approachLinkControl.NotInRoute)
            {
                // Reached only when the link is in the route but movement2Output is null, so
                // missing data shows "N/A" instead of a stale number.
                approachLinkControl.Text = "N/A";
            }

            // Exit link (near node 'B').
            if (!exitLinkControl.NotInRoute && movement1Output != null)
            {
                if (MCClass == 0)
                {
                    exitLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(
                        new object[] { movement1Output, "Travel_speed" },
                        typeof(float),
                        null!,
                        System.Globalization.CultureInfo.CurrentCulture));
                }
                else if (movementMC1Output != null)
                {
                    exitLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(
                        new object[] { movementMC1Output, "Travel_speed" },
                        typeof(float),
                        null!,
                        System.Globalization.CultureInfo.CurrentCulture));
                }
            }
            else if (!exitLinkControl.NotInRoute)
            {
                exitLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Sets the label on the single link of a leg with the same rules as the internal links.
        /// The value comes from movement2Output, or from movementMC2Output when MCClass is
        /// non-zero.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output,
            SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var converter = new MovementDisplayArrowColorConverter();

            // A link that is not in the route keeps its text whether or not output exists.
            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                if (MCClass == 0)
                {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(
                                        new object[] { movement2Output, "Travel_speed"},
                                        typeof(float),
                                        null!,
                                        System.Globalization.CultureInfo.CurrentCulture));
                }
                else if (movementMC2Output is not null)
                {
                    approachLinkControl.Text = string.Format("{0:F1}", (float)converter.Convert(
                                            new object[] { movementMC2Output, "Travel_speed"},
                                            typeof(float),
                                            null!,
                                            System.Globalization.CultureInfo.CurrentCulture));
                }
            }
            else if (!approachLinkControl.NotInRoute)
            {
                approachLinkControl.Text = "N/A";
            }
        }
        #endregion

        #region Popup Description

        /// <summary>
        /// Indicates whether popups should be displayed for this display.
        /// </summary>
        /// <returns></returns>
        public override bool PopupsEnabled()
        {
            // Always true, so the popup title below is used for this display.
            return true;
        }

        /// <summary>
        /// Always false, so no highlighting is offered for travel speed.
        /// </summary>
        public override bool HighlightsEnabled()
        {
            return false;
        }
        #endregion

        #region Movement Table Description

        /// <summary>
        /// Picks which table block to add to the document.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            // Assignment takes precedence. It needs both a scheme and the assign flag, and
            // otherwise falls through to the route check.
            if (AssignScheme is not null && IsAssignDisplay)
            {
                AddMCTextBlock(3, doc);
            }
            else if (Route is not null || Routes != null)
            {
                // Either a single Route or a Routes collection is enough to choose block 2.
                AddMCTextBlock(2, doc);
            }
            else
            {
                // Block 1 is the fallback when there is no assignment and no route.
                AddMCTextBlock(1, doc);
            }
        }

        #endregion

        #region Value Retrieval

        /// <summary>
        /// Formats with the current culture, so 42.37 gives "42.4", matching the one-decimal link
        /// labels.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.Travel_speed.ToString("0.0");
        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.Travel_speed.ToString("0.0");
        }

        /// <summary>
        /// The colour is computed by the output object itself. The argument array pairs the output
        /// with a key name, in the same shape the converter receives.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementOutput, "TravelSpeedColorCodeSiteOrNetwork" });
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.TravelSpeedColorCodeSiteOrNetwork(new object[] { movementODMCOutput, "TravelSpeedColorCodeSiteOrNetwork" });
        }

        #endregion

        #region Title

        /// <summary>
        /// Title displayed in the popup.
        /// </summary>
        /// <returns></returns>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is missing, so the cast then yields a null
            // title rather than throwing.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleTravelSpeed");
        }

        #endregion

        #region Pedestrians

        /// <summary>
        /// Always false, so pedestrian movements are not shown for travel speed.
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                return false;
            }
        }

        #endregion
    }
}
