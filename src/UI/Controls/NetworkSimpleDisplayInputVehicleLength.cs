using System;
using System.Windows.Documents;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Windows.Media;
using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Simple display for input vehicle lengths
    /// </summary>
    internal class NetworkSimpleDisplayInputVehicleLength : NetworkDisplay
    {
        // ===================================================== \\
        //                     PUBLIC METHODS                    \\
        // ===================================================== \\

        #region Public Methods

        /// <summary>
        /// Default constructor
        /// </summary>
        public NetworkSimpleDisplayInputVehicleLength()
        {
        }

        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output, object movement2Output,
            Output_leg leg1Output, Output_leg leg2Output, NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            // Leg 1 supplies the exit link text and leg 2 supplies the approach link text, so each
            // link shows the lengths of movements entering from the leg it leaves.
            Leg Leg1 = connection.NetworkLeg1.Leg;
            Leg Leg2 = connection.NetworkLeg2.Leg;

            bool leg1SameLength = true;
            bool leg2SameLength = true;
            bool leg1Found = Leg1.SortedExistingMovVehODs.Count() > 0;
            bool leg2Found = Leg2.SortedExistingMovVehODs.Count() > 0;

            float leg1Length = 0;
            float leg2Length = 0;

            // When a leg has no existing movements, nothing is found and the link shows "NA".
            if (Leg1.SortedExistingMovVehODs.Count() > 0)
            {
                // Only movements whose origin is this leg count, so the value describes traffic
                // departing from this leg.
                var mov_ods = Leg1.SortedExistingMovVehODs.Where(m => m.Origin == Leg1.Orientation);
                // Sorting descending makes the first match the longest length, and the uniformity
                // check below compares every movement against it. For example, lengths 12.5 and
                // 12.5 give "12.5", while 12.5 and 6.0 give "...".
                var movs = mov_ods.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting).OrderByDescending(o => o.Vehicle_length);
                var mov_mc1 = movs?.FirstOrDefault(m => m.MC_class == MCClass);

                // A null result means no possible, existing movement of the chosen class leaves
                // this leg, and the link shows "NA".
                if (mov_mc1 != null)
                {
                    // Lengths are compared as floats with exact equality, so any difference at all
                    // produces "...".
                    if (movs.All(mv => mv.Vehicle_length == mov_mc1.Vehicle_length))
                    {
                        leg1Length = mov_mc1.Vehicle_length;
                    }
                    else
                    {
                        leg1SameLength = false;
                    }
                }
                else
                {
                    leg1Found = false;
                }
            }

            if (Leg2.SortedExistingMovVehODs.Count() > 0)
            {
                var mov_ods = Leg2.SortedExistingMovVehODs.Where(m => m.Origin == Leg2.Orientation);
                var movs = mov_ods.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting).OrderByDescending(o => o.Vehicle_length);
                var mov_mc2 = movs?.FirstOrDefault(m => m.MC_class == MCClass);

                if (mov_mc2 != null)
                {
                    if (movs.All(mv => mv.Vehicle_length == mov_mc2.Vehicle_length))
                    {
                        leg2Length = mov_mc2.Vehicle_length;
                    }
                    else
                    {
                        leg2SameLength = false;
                    }
                }
                else
                {
                    leg2Found = false;
                }
            }

            if (leg1SameLength)
            {
                // The "0.0#" format always shows at least one decimal and at most two, so 6
                // becomes "6.0" and 5.25 stays "5.25".
                exitLinkControl.Text = leg1Found ? leg1Length.ToString("0.0#") : "NA";
                // Only a found value becomes a clickable text with a popup; "NA" stays plain.
                exitLinkControl.IsTextButton = exitLinkControl.PopupButtonEnabled = leg1Found;
            }
            else
            {
                // Mixed lengths have no single value to open in a popup, so the text is not a
                // button.
                exitLinkControl.Text = "...";
                exitLinkControl.IsTextButton = false;
            }

            if (leg2SameLength)
            {
                approachLinkControl.Text = leg2Found ? leg2Length.ToString("0.0#") : "NA";
                approachLinkControl.IsTextButton = approachLinkControl.PopupButtonEnabled = leg2Found;
            }
            else
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
            }

            // Footnotes are collected per link into fnDict so that each superscript marker has a
            // matching entry.
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }

            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
            {
                addFootnote(fnDict, exitLinkControl.SuperRunText);
            }
        }

        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            var converter = new MovementDisplayArrowColorConverter();

            // Links outside the selected route keep whatever text they already had.
            if (approachLinkControl.NotInRoute)
            {
                return;
            }

            // This uses the same selection rules as the internal links, applied to the leg's own
            // approach.
            var mov_ods = networkLeg.Leg.SortedExistingMovVehODs.Where(m => m.Origin == networkLeg.Leg.Orientation);
            var movs = mov_ods.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting).OrderByDescending(o => o.Vehicle_length);
            var mov_mc1 = movs?.FirstOrDefault(m => m.MC_class == MCClass);

            // A single uniform length is shown as a button; the popup flag is left as it is.
            if (mov_mc1 != null && movs.All(mv => mv.Vehicle_length == mov_mc1.Vehicle_length))
            {
                approachLinkControl.Text = mov_mc1 == null ? "NA" : mov_mc1.Vehicle_length.ToString("0.0#");
                approachLinkControl.IsTextButton = true;
            }
            else if (mov_mc1 == null)
            {
                // With no matching movement the text stays a button but its popup is disabled.
                approachLinkControl.Text = "NA";
                approachLinkControl.IsTextButton = true;
                approachLinkControl.PopupButtonEnabled = false;
            }
            else
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
            }

            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }
        }

        /// <summary>
        /// Indicates whether popups are enabled and displayed.
        /// </summary>
        /// <returns>A value indicating whether popups are enabled.</returns>
        public override bool PopupsEnabled() => true;

        /// <summary>
        /// Indicates whether diagram highlights are enabled and displayed.
        /// </summary>
        /// <returns>A value indicating whether diagram highlights are enabled.</returns>
        public override bool HighlightsEnabled() => false;

        /// <summary>
        /// Adds the movement class text block to the specified FlowDocument.
        /// </summary>
        /// <param name="doc">The FlowDocument to be updated.</param>
        public override void DisplayMC(FlowDocument doc)
        {
            // One MC text block is used when neither a route list nor a single route is set;
            // otherwise two are used.
            if (Routes == null && Route == null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        /// <summary>
        /// Gets the movement ODMC text value in the specified Movement_vehicle_od_mc input.
        /// </summary>
        /// <param name="movementODMCInput">The input Movement_vehicle_od_mc.</param>
        /// <returns>The text value.</returns>
        public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
        {
            // This uses the same "0.0#" format as the link texts so that popup values match the
            // diagram.
            return movementODMCInput.Vehicle_length.ToString("0.0#");
        }

        // ~~~~~~~~~~ Inherited methods (abstract) ~~~~~~~~~~ \\

        /// <summary>
        /// Gets the movement text value in the specified Output_movement_vehicle_od output
        /// </summary>
        /// <param name="movementOutput">The output Output_movement_vehicle_od.</param>
        /// <returns>The text value.</returns>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            // This display reads input lengths only, so output-based values produce no text.
            return "";
        }

        /// <summary>
        /// Gets the movement ODMC text value in the specified Output_movement_vehicle_od_mc output.
        /// </summary>
        /// <param name="movementODMCOutput">The output Output_movement_vehicle_od_mc.</param>
        /// <returns>The text value.</returns>
        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return "";
        }

        /// <summary>
        /// Gets the movement arrow colour in the specified Output_movement_vehicle_od output.
        /// </summary>
        /// <param name="movementOutput">The output Output_movement_vehicle_od.</param>
        /// <returns>The colour of the movement arrow.</returns>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            // Arrows have a fixed neutral colour because highlights are off for this display.
            return Brushes.Gray;
        }

        /// <summary>
        /// Gets the movement ODMC arrow colour in the specified Output_movement_vehicle_od_mc output.
        /// </summary>
        /// <param name="movementODMCOutput">The output Output_movement_vehicle_od_mc.</param>
        /// <returns>The colour of the movement ODMC arrow.</returns>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return Brushes.Gray;
        }
        /// <summary>
        /// Gets the display title of the popup, depending on the NetworkDisplay.
        /// </summary>
        /// <returns>Display title of the popup.</returns>
        public override string GetPopupTitle()
        {
            // TryFindResource returns null when the key is absent, and the cast then yields a null
            // title.
            return (string)TryFindResource("reportSimpleDisplayPopupTitleVehicleLength");
        }
        /// <summary>
        /// Indicates whether pedestrian movements are shown in the display.
        /// </summary>
        /// <value>
        /// <c>true</c> if pedestrian movements are shown in the display; otherwise, <c>false</c>.
        /// </value>
        public override bool ShowPedMovements { get { return false; } }

        #endregion
    }
}
