/*
 * Fills a network diagram with queue storage ratio percentile values, one number per link or
 * movement, shown to two decimals. The base NetworkDisplay calls the link-text overrides for links
 * inside a node and for external approach links, and the movement text, colour and popup overrides
 * for movement arrows. At each of these places a queue that comes from downstream is shown as "-",
 * and a value below -1 is also shown as "-". The two link-text overrides also attach the N9 or N8
 * footnote through addFootnote into the shared fnDict. When MCClass is 0 the plain output object
 * is read; otherwise the matching MC output object is read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Ink;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Display variant whose behaviour is chosen by the isMovementDisplay flag set in the
    /// constructor: movement mode enables popups and MC text, link mode enables highlights instead.
    /// </summary>
    class NetworkSimpleDisplayQueueStorageRatioPercent
        : NetworkDisplay
    {

        /// <summary>
        /// Constructor for a display control to show Queue Storage Ratio percentile values around a network.
        /// </summary>
        /// <param name="isMovementDisplay">true if to be displayed on the movements, false if they are on the links.</param>
        public NetworkSimpleDisplayQueueStorageRatioPercent(bool isMovementDisplay)
        {
            // Builds the control tree before the mode flag is stored.
            InitializeComponent();

            // The flag is fixed for the life of the control and is read by DisplayMC,
            // PopupsEnabled and HighlightsEnabled.
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// The approach control is filled from movement2Output and movementMC2Output, and the exit
        /// control from movement1Output and movementMC1Output. The two sides are handled
        /// independently with the same rules.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // The converter is used only to read the value named "Queue_storage_ratio_percentile"
            // from an output object, and the result is cast to float.
            var converter = new MovementDisplayArrowColorConverter();

            // A control marked NotInRoute is left untouched. An in-route control with no output
            // gets "N/A" (see the else branch below).
            if (!approachLinkControl.NotInRoute && movement2Output != null)
            {
                bool approachIsQueueFromDownstream = false;
                bool approachQueueConstraintApplied = false;

                // Any output that is not an Output_leg is cast to Output_movement_vehicle_od, so
                // another type would throw InvalidCastException here.
                if (movement2Output is Output_leg)
                {
                    approachIsQueueFromDownstream = ((Output_leg)movement2Output).IsQueueFromDownstream;
                    approachQueueConstraintApplied = ((Output_leg)movement2Output).QueueConstraintApplied;
                }
                else
                {
                    approachIsQueueFromDownstream = ((Output_movement_vehicle_od)movement2Output).IsQueueFromDownstream;
                    approachQueueConstraintApplied = ((Output_movement_vehicle_od)movement2Output).QueueConstraintApplied;
                }

                // A queue from downstream takes priority: it shows "-" with footnote N9, and no
                // percentile is read for it.
                if (approachIsQueueFromDownstream)
                {
                    approachLinkControl.Text = "-";
                    approachLinkControl.SuperRunText = "N9";
                    // Registers the footnote key in fnDict so the legend can list it.
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
                else if (MCClass == 0)
                {
                    // With MCClass 0 the plain output is read. Example: 0.856 gives "0.86", -1
                    // gives "-1.00", and -1.5 gives "-".
                    float approachValue_leg = (float)converter.Convert(new Object[] { movement2Output, @"Queue_storage_ratio_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    if (approachValue_leg < -1)
                    {
                        approachLinkControl.Text = "-";
                    }
                    else
                    {
                        approachLinkControl.Text = String.Format("{0:F2}", approachValue_leg);
                    }
                }
                else if (movementMC2Output != null)
                {
                    // For an MC class with no MC output, the text is left as it was.
                    float approachValue = (float)converter.Convert(new Object[] { movementMC2Output, @"Queue_storage_ratio_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    if (approachValue < -1)
                    {
                        approachLinkControl.Text = "-";
                    }
                    else
                    {
                        approachLinkControl.Text = String.Format("{0:F2}", approachValue);
                    }
                }

                //Queue constrained by storage: mark with a footnote
                if (approachQueueConstraintApplied && !approachIsQueueFromDownstream)
                {
                    // N8 is added only when the queue is not from downstream, so a control never
                    // carries both N8 and N9 from this method.
                    approachLinkControl.SuperRunText = "N8";
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
                }
            }
            else if (!approachLinkControl.NotInRoute)
            {
                // The output is missing for a control that is in the route.
                approachLinkControl.Text = "N/A";
            }

            // The exit side repeats the approach rules using movement1Output and
            // movementMC1Output.
            if (!exitLinkControl.NotInRoute && movement1Output != null)
            {
                bool exitIsQueueFromDownstream = false;
                bool exitQueueConstraintApplied = false;

                if (movement1Output is Output_leg)
                {
                    exitIsQueueFromDownstream = ((Output_leg)movement1Output).IsQueueFromDownstream;
                    exitQueueConstraintApplied = ((Output_leg)movement1Output).QueueConstraintApplied;
                }
                else
                {
                    exitIsQueueFromDownstream = ((Output_movement_vehicle_od)movement1Output).IsQueueFromDownstream;
                    exitQueueConstraintApplied = ((Output_movement_vehicle_od)movement1Output).QueueConstraintApplied;
                }

                if (exitIsQueueFromDownstream)
                {
                    exitLinkControl.Text = "-";
                    exitLinkControl.SuperRunText = "N9";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
                else if (MCClass == 0)
                {
                    float exitValue_leg = (float)converter.Convert(new Object[] { movement1Output, @"Queue_storage_ratio_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    if (exitValue_leg < -1)
                    {
                        exitLinkControl.Text = "-";
                    }
                    else
                    {
                        exitLinkControl.Text = String.Format("{0:F2}", exitValue_leg);
                    }
                }
                else if (movementMC1Output != null)
                {
                    float exitValue = (float)converter.Convert(new Object[] { movementMC1Output, @"Queue_storage_ratio_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                    if (exitValue < -1)
                    {
                        exitLinkControl.Text = "-";
                    }
                    else
                    {
                        exitLinkControl.Text = String.Format("{0:F2}", exitValue);
                    }
                }

                //Queue constrained by storage: mark with a footnote
                if (exitQueueConstraintApplied && !exitIsQueueFromDownstream)
                {
                    exitLinkControl.SuperRunText = "N8";
                    addFootnote(fnDict, exitLinkControl.SuperRunText);
                }
            }
            else if (!exitLinkControl.NotInRoute)
            {
                exitLinkControl.Text = "N/A";
            }
        }

        /// <summary>
        /// Fills a single external approach link, using early returns instead of the nested
        /// branches of the internal version.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            bool approachIsQueueFromDownstream = false;
            var converter = new MovementDisplayArrowColorConverter();

            // Returns before the output is checked, so a control that is not in the route never
            // shows "N/A".
            if (approachLinkControl.NotInRoute) return;

            if (movement2Output == null)
            {
                approachLinkControl.Text = "N/A";
                return;
            }

            // Only IsQueueFromDownstream is read here, so external links never get the N8
            // storage-constraint footnote.
            if (movement2Output is Output_leg)
                approachIsQueueFromDownstream = ((Output_leg)movement2Output).IsQueueFromDownstream;
            else
                approachIsQueueFromDownstream = ((Output_movement_vehicle_od)movement2Output).IsQueueFromDownstream;

            // Returns after the downstream mark, so no percentile text overwrites the "-".
            if (approachIsQueueFromDownstream)
            {
                approachLinkControl.Text = "-";
                approachLinkControl.SuperRunText = "N9";
                addFootnote(fnDict, approachLinkControl.SuperRunText);
                return;
            }

            // The value handling matches the internal links: "-" below -1, otherwise two decimals
            // in the current culture.
            if (MCClass == 0)
            {
                float approachValue_leg = (float)converter.Convert(new Object[] { movement2Output, @"Queue_storage_ratio_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                if (approachValue_leg < -1)
                {
                    approachLinkControl.Text = "-";
                }
                else
                {
                    approachLinkControl.Text = String.Format("{0:F2}", approachValue_leg);
                }
            }
            else if (movementMC2Output != null)
            {
                float approachValue = (float)converter.Convert(new Object[] { movementMC2Output, @"Queue_storage_ratio_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture);
                if (approachValue < -1)
                {
                    approachLinkControl.Text = "-";
                }
                else
                {
                    approachLinkControl.Text = String.Format("{0:F2}", approachValue);
                }
            }
        }

        /// <summary>
        /// Adds an MC text block only in movement mode; link mode adds nothing to the document.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (isMovementDisplay)
            {
                // The branches are checked in order, so an assignment display with a scheme wins
                // even when a route is also set.
                if (AssignScheme != null && IsAssignDisplay)
                {
                    AddMCTextBlock(3, doc);
                }
                else if (Route != null || Routes != null)
                {
                    // Either a single Route or a Routes collection selects block 2.
                    AddMCTextBlock(2, doc);
                }
                else
                {
                    // Used when neither an assignment nor a route applies.
                    AddMCTextBlock(1, doc);
                }
            }
        }

        /// <summary>
        /// Popups and highlights are exclusive: each follows the mode flag in opposite directions.
        /// </summary>
        public override bool PopupsEnabled()
        {
            return isMovementDisplay;
        }

        public override bool HighlightsEnabled()
        {
            return !isMovementDisplay;
        }

        /// <summary>
        /// Builds the movement arrow label. The downstream check is done before the value is used,
        /// so a downstream queue shows "-" whatever its value.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            float outputQueueRatioPercentile = movementOutput.Queue_storage_ratio_percentile;
            if (movementOutput.IsQueueFromDownstream) return "-";
            // The "0.00" format gives two decimals, like the link text. For example 1.234 gives
            // "1.23", and values below -1 give "-".
            return (outputQueueRatioPercentile < -1 ? "-" : outputQueueRatioPercentile.ToString("0.00"));
        }

        /// <summary>
        /// Applies the same rules as GetMovementTextValue to the MC movement output.
        /// </summary>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            float outputQueueRatioPercentile = movementODMCOutput.Queue_storage_ratio_percentile;
            if (movementODMCOutput.IsQueueFromDownstream) return "-";
            return (outputQueueRatioPercentile < -1 ? "-" : outputQueueRatioPercentile.ToString("0.00"));
        }

        /// <summary>
        /// The arrow colour is taken from the output's precomputed colour code for this measure
        /// rather than calculated here.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is not found, so the title can be null.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleQueueStorageRatioPercent");
        }

        //Pedestrian movements are not shown in this display
        public override bool ShowPedMovements
        {
            get
            {
                return false;
            }
        }
    }
}
