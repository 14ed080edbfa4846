/*
 * Fills the link and movement cells of a network diagram with a percentile back-of-queue value,
 * formatted to one decimal place. When the queue comes from downstream, the value is replaced by
 * "-" with footnote marker N9; when a queue constraint was applied, marker N8 is added. Internal
 * links, external links and movement cells each have their own override, but all follow the same
 * steps: check route membership, read the flags from the leg or movement output, then take the
 * value either from the vehicle output or from the class-specific output depending on MCClass.
 * Markers are recorded in the shared fnDict through addFootnote. The constructor flag chooses
 * between movement mode (popups and multi-class text blocks) and highlight mode.
 */
namespace AlroVex.SI.UI.Controls
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;


    internal class NetworkSimpleDisplayQueueVehPercent : NetworkDisplay
    {
        /// <summary>
        /// InitializeComponent runs before the flag is stored. The flag is read later by DisplayMC,
        /// PopupsEnabled and HighlightsEnabled.
        /// </summary>
        public NetworkSimpleDisplayQueueVehPercent(bool isMovementDisplay)
        {
            InitializeComponent();
            this.isMovementDisplay = isMovementDisplay;
        }

        /// <summary>
        /// The approach control is filled from movement2Output and movementMC2Output. The exit
        /// control is filled from movement1Output and movementMC1Output. Each side is handled on
        /// its own, so one side can show a value while the other shows "N/A".
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output, AlroVex.SI.Data.Output_leg leg1Output, AlroVex.SI.Data.Output_leg leg2Output, AlroVex.SI.Data.NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            //.Out Queue layback 85%ile Links
            Classes.MovementDisplayArrowColorConverter converterV = new AlroVex.SI.UI.Classes.MovementDisplayArrowColorConverter();

            // A link outside the route keeps whatever text and marker it already had.
            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    bool isQueueFromDownstream = false;
                    bool queueConstraintApplied = false;

                    // Anything that is not an Output_leg is cast directly to
                    // Output_movement_vehicle_od. Any other type throws InvalidCastException, so
                    // callers must pass one of these two.
                    if (movement2Output is AlroVex.SI.Data.Output_leg)
                    {
                        //Out(Approach) Link
                        AlroVex.SI.Data.Output_leg leg1 = (AlroVex.SI.Data.Output_leg)movement2Output;
                        isQueueFromDownstream = leg1.IsQueueFromDownstream;
                        queueConstraintApplied = leg1.QueueConstraintApplied;
                    }
                    else
                    {
                        //Out(Approach) movement's Link
                        AlroVex.SI.Data.Output_movement_vehicle_od movementOutput = (AlroVex.SI.Data.Output_movement_vehicle_od)movement2Output;
                        isQueueFromDownstream = movementOutput.IsQueueFromDownstream;
                        queueConstraintApplied = movementOutput.QueueConstraintApplied;
                    }

                    // The downstream case takes priority. No number is shown, and N8 is not added
                    // even if the constraint flag is also set.
                    if (isQueueFromDownstream)
                    {
                        approachLinkControl.Text = "-";
                        approachLinkControl.SuperRunText = "N9";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                    else
                    {
                        // For a non-zero MCClass whose class-specific output is null, Text is left
                        // unchanged. N8 can still be attached below.
                        if (MCClass == 0) // VEHICLE
                        {
                            // The converter receives the output object and a property name. The
                            // float cast unboxes its result, so it must return a boxed float.
                            // "{0:F1}" uses the current culture, so 12.34 becomes "12.3" or
                            // "12,3".
                            approachLinkControl.Text = string.Format("{0:F1}", (float)converterV.Convert(new Object[] { movement2Output, "Queue_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementMC2Output != null)
                        {
                            approachLinkControl.Text = string.Format("{0:F1}", (float)converterV.Convert(new Object[] { movementMC2Output, "Queue_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }

                        // N8 is only reachable when the queue does not come from downstream.
                        if (queueConstraintApplied)
                        {
                            approachLinkControl.SuperRunText = "N8";
                            addFootnote(fnDict, approachLinkControl.SuperRunText);
                        }
                    }
                }
                else
                {
                    // An in-route link with no output shows "N/A" rather than staying blank.
                    approachLinkControl.Text = "N/A";
                }
            }



            //Out(Exit) Link
            //In Simple Display, we don't show entry queue for Link, it shows nothing for Link!!!! -->Queue->Layback 85%ile Link, empty for the external and N/A for the internal links. Need to show the “-The Link queue is greater than the downstream Node capacity“ footnote marker as for the Movement cells when appropriate.Same for all the other rep - and ODM "Links" sheets.
            if (!exitLinkControl.NotInRoute)
            {
                // Mirrors the approach side, reading from movement1Output and movementMC1Output
                // instead.
                if (movement1Output != null)
                {
                    bool isQueueFromDownstream = false;
                    bool queueConstraintApplied = false;

                    if (movement1Output is AlroVex.SI.Data.Output_leg)
                    {
                        //Out(Exit) Link
                        AlroVex.SI.Data.Output_leg leg2 = (AlroVex.SI.Data.Output_leg)movement1Output;
                        isQueueFromDownstream = leg2.IsQueueFromDownstream;
                        queueConstraintApplied = leg2.QueueConstraintApplied;
                    }
                    else
                    {
                        //Out(Exit) Movement Link 
                        AlroVex.SI.Data.Output_movement_vehicle_od movementOutput = (AlroVex.SI.Data.Output_movement_vehicle_od)movement1Output;
                        isQueueFromDownstream = movementOutput.IsQueueFromDownstream;
                        queueConstraintApplied = movementOutput.QueueConstraintApplied;
                    }

                    if (isQueueFromDownstream)
                    {
                        exitLinkControl.Text = "-";
                        exitLinkControl.SuperRunText = "N9";
                        addFootnote(fnDict, exitLinkControl.SuperRunText);
                    }
                    else
                    {
                        if (MCClass == 0) // VEHICLE
                        {
                            exitLinkControl.Text = string.Format("{0:F1}", (float)converterV.Convert(new Object[] { movement1Output, "Queue_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }
                        else if (movementMC1Output != null)
                        {
                            exitLinkControl.Text = string.Format("{0:F1}", (float)converterV.Convert(new Object[] { movementMC1Output, "Queue_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                        }

                        if (queueConstraintApplied)
                        {
                            exitLinkControl.SuperRunText = "N8";
                            addFootnote(fnDict, exitLinkControl.SuperRunText);
                        }
                    }
                }
                else
                { 
                    exitLinkControl.Text = "N/A";
                }
            }
        }

        /// <summary>
        /// Fills the approach cell of an external leg. Unlike the internal version, it uses "as"
        /// casts, so an output of another type leaves the downstream flag false and falls through
        /// to the value. No N8 marker is added here.
        /// </summary>
        protected override void SetExternalLinkControlText(AlroVex.SI.Data.NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            //In(Approach) Link
            //In Simple Display, we don't show entry queue for Link, it shows nothing for Link!!!! -->Queue->Layback 85%ile Link, empty for the external and N/A for the internal links. Need to show the “-The Link queue is greater than the downstream Node capacity“ footnote marker as for the Movement cells when appropriate.Same for all the other rep - and ODM "Links" sheets.
            Classes.MovementDisplayArrowColorConverter converterV = new AlroVex.SI.UI.Classes.MovementDisplayArrowColorConverter();

            if (!approachLinkControl.NotInRoute)
            {
                if (movement2Output != null)
                {
                    bool isQueueFromDownstream = false;

                    //In(Approach) Link
                    AlroVex.SI.Data.Output_leg leg = movement2Output as AlroVex.SI.Data.Output_leg;
                    // If the output is neither a leg nor a movement, isQueueFromDownstream stays
                    // false.
                    if (leg != null)
                    {
                        isQueueFromDownstream = leg.IsQueueFromDownstream;
                    }
                    else
                    {
                        AlroVex.SI.Data.Output_movement_vehicle_od movement = movement2Output as AlroVex.SI.Data.Output_movement_vehicle_od;
                        if (movement != null)
                        {
                            isQueueFromDownstream = movement.IsQueueFromDownstream;
                        }
                    }

                    // The downstream case again suppresses the number and shows "-" with marker
                    // N9.
                    if (isQueueFromDownstream)
                    {
                        approachLinkControl.Text = "-";
                        approachLinkControl.SuperRunText = "N9";
                        addFootnote(fnDict, approachLinkControl.SuperRunText);
                    }
                    else if (MCClass == 0) // VEHICLE
                    {
                        // The value is formatted the same way as the internal links, for example
                        // 8.06 becomes "8.1".
                        approachLinkControl.Text = string.Format("{0:F1}", (float)converterV.Convert(new Object[] { movement2Output, "Queue_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                    else if (movementMC2Output != null)
                    {
                        approachLinkControl.Text = string.Format("{0:F1}", (float)converterV.Convert(new Object[] { movementMC2Output, "Queue_maxback_percentile" }, typeof(float), null, System.Globalization.CultureInfo.CurrentCulture));
                    }
                }
                else
                {
                    // An in-route external link with no output shows "N/A".
                    approachLinkControl.Text = "N/A";
                }
            }
        }


        /// <summary>
        /// Only movement displays get a multi-class text block. Highlight-mode displays add nothing
        /// to the document.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (isMovementDisplay)
            {
                // Block 3 is used when an assignment scheme exists and the display is in
                // assignment mode. This check comes first, so it wins even if a route is also set.
                if (AssignScheme != null && IsAssignDisplay)
                {
                    AddMCTextBlock(3, doc);
                }
                else if (Route != null)
                {
                    AddMCTextBlock(2, doc);
                }
                else
                {
                    // With no single Route, block 2 is used when a Routes collection exists, and
                    // block 1 when there are no routes at all.
                    if (Routes == null)
                    {
                        AddMCTextBlock(1, doc);
                    }
                    else
                    {
                        AddMCTextBlock(2, doc);
                    }
                }
            }
        }

        /// <summary>
        /// Popups and highlights are mutually exclusive. Movement mode gets popups, the other mode
        /// gets highlights.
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
        /// Movement cells show the percentile back-of-queue value with the "0.0" format in the
        /// current culture, for example 12.34 becomes "12.3". A downstream queue shows "-". Unlike
        /// the link cells, no footnote marker is recorded here.
        /// </summary>
        public override string GetMovementTextValue(AlroVex.SI.Data.Output_movement_vehicle_od movementOutput)
        {
            if (!movementOutput.IsQueueFromDownstream)
            {
                return movementOutput.Queue_maxback_percentile.ToString("0.0");
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// Same rule as GetMovementTextValue, applied to a class-specific OD movement output.
        /// </summary>
        public override string GetMovementODMCTextValue(AlroVex.SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
        {
            if (!movementODMCOutput.IsQueueFromDownstream)
            {
                return movementODMCOutput.Queue_maxback_percentile.ToString("0.0");
            }
            else
            {
                return "-";
            }
        }

        /// <summary>
        /// The arrow colour comes from the storage-ratio colour code. It is returned even when the
        /// cell text is "-".
        /// </summary>
        public override System.Windows.Media.Brush GetMovementArrowColour(AlroVex.SI.Data.Output_movement_vehicle_od movementOutput)
        {
            return movementOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        /// <summary>
        /// Class-specific counterpart of GetMovementArrowColour, using the same colour-code
        /// property.
        /// </summary>
        public override System.Windows.Media.Brush GetMovementODMCArrowColour(AlroVex.SI.Data.Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return movementODMCOutput.QueueStorageratioMaxbackPercentileColorCode;
        }

        /// <summary>
        /// TryFindResource returns null when the key is missing, so the title is then null rather
        /// than an exception being thrown.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (String)TryFindResource("reportSimpleDisplayPopupTitleQueueVehPercent");
        }

        /// <summary>
        /// Pedestrian movements are never shown in this display.
        /// </summary>
        public override bool ShowPedMovements
        {
            get
            {
                return false;
            }
        }
    }
}
