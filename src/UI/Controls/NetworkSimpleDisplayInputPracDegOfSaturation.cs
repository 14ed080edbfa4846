/*
 * Draws practical degree of saturation input values on a network display: across internal links
 * between two legs, on external legs, and as text and colour for each movement. Each value is the
 * record's own figure when the record is flagged as user-set. Otherwise it is a default taken from
 * the model's table for the record's movement class and site control type. Where all the relevant
 * records agree, their shared value is shown. Where they differ, an ellipsis, a resource asterisk
 * or red text is shown instead. An MCClass of 0 takes records of every movement class, and any
 * other value takes only that class. Output-based text is left empty and output arrows are gray,
 * because the display shows input values only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using Tenduke.Client;
using Serilog.Events;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Derives from NetworkDisplay and overrides its text, colour, popup and footnote hooks for the
    /// practical degree of saturation input.
    /// </summary>
    class NetworkSimpleDisplayInputPracDegOfSaturation : NetworkDisplay
    {
        public NetworkSimpleDisplayInputPracDegOfSaturation()
        {
        }

        /// <summary>
        /// Leg1 of the connection fills the exit control and leg2 fills the approach control; the
        /// movement and output arguments play no part in the result.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl, SimpleDisplayNodeCurvedLink exitLinkControl, object movement1Output,
                                                           object movement2Output, Output_leg leg1Output, Output_leg leg2Output,
                                                           NetworkLegConnection connection, object movementMC1Output, object movementMC2Output)
        {
            /*PracDegOfSat*/
            Leg leg1;
            Leg leg2;
            IEnumerable<Movement_vehicle_od_mc> MCMovements1;
            IEnumerable<Movement_vehicle_od_mc> MCMovements2;
            Movement_vehicle_od_mc mcMovement1;
            Movement_vehicle_od_mc mcMovement2;
            // The data flags first record whether each leg has any existing movement ODs, and are
            // cleared later if no record survives the origin and class filters.
            bool hasData1 = true, hasData2 = true;
            // The equality flags stay true when a leg has no data, so that leg shows "NA" rather
            // than the ellipsis.
            bool isMcMovement1AboutEqual = true, isMcMovement2AboutEqual = true;
            float pracDeg1 = 0, pracDeg2 = 0;

            /*PracDegOfSat*/
            leg1 = connection.NetworkLeg1.Leg;
            leg2 = connection.NetworkLeg2.Leg;
            hasData1 = leg1.SortedExistingMovVehODs.Count() > 0;
            hasData2 = leg2.SortedExistingMovVehODs.Count() > 0;

            /*PracDegOfSat*/
            if (leg1.SortedExistingMovVehODs.Count() > 0)
            {
                /*PracDegOfSat*/
                MCMovements1 = leg1.SortedExistingMovVehODs.
                        Where(mv => mv.Origin == leg1.Orientation).SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).
                        Where(i => (MCClass == 0 || i.MC_class == MCClass) && i.IsPossibleAndExisting).OrderByDescending(o => o.Practical_degree_of_saturation);

                /*PracDegOfSat*/
                mcMovement1 = MCMovements1.FirstOrDefault();

                /*PracDegOfSat*/
                if (mcMovement1 != null)
                {
                    // The value is the user figure or the model default; for example, an unflagged
                    // record whose table entry is 0.9 gives 0.9.
                    pracDeg1 = mcMovement1.Practical_degree_of_saturation_user ? mcMovement1.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mcMovement1);
                    // Floats are compared exactly, so 0.9 against 0.9 keeps the flag true, while
                    // 0.9 against 0.95 clears it and leads to "...".
                    isMcMovement1AboutEqual = MCMovements1.All(mv => (mv.Practical_degree_of_saturation_user ? mv.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mv)) == pracDeg1);
                }
                else
                {
                    // ODs exist, but none start from the leg's orientation or none pass the class
                    // and possible-and-existing filter.
                    hasData1 = false;
                }
            }

            /*PracDegOfSat*/
            if (leg2.SortedExistingMovVehODs.Count() > 0)
            {
                /*PracDegOfSat*/
                MCMovements2 = leg2.SortedExistingMovVehODs.
                    Where(mv => mv.Origin == leg2.Orientation).
                    SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).
                    Where(i => (MCClass == 0 || i.MC_class == MCClass) && i.IsPossibleAndExisting).OrderByDescending(o => o.Practical_degree_of_saturation);

                /*PracDegOfSat*/
                mcMovement2 = MCMovements2.FirstOrDefault();

                /*PracDegOfSat*/
                if (mcMovement2 != null)
                {
                    pracDeg2 = mcMovement2.Practical_degree_of_saturation_user ? mcMovement2.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mcMovement2);
                    isMcMovement2AboutEqual = MCMovements2.All(mv => (mv.Practical_degree_of_saturation_user ? mv.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mv)) == pracDeg2);
                }
                else
                {
                    hasData2 = false;
                }
            }

            /*PracDegOfSat*/
            if (isMcMovement1AboutEqual)
            {
                // "0.0#" keeps one or two decimals, so 1 shows as "1.0" and 0.85 shows as "0.85".
                exitLinkControl.Text = hasData1 ? pracDeg1.ToString("0.0#") : "NA";
                // The chained assignment gives both IsTextButton and PopupButtonEnabled the data
                // flag, so an "NA" link is neither a button nor a popup.
                exitLinkControl.IsTextButton = exitLinkControl.PopupButtonEnabled = hasData1;
            }
            else
            {
                // PopupButtonEnabled is left at its earlier value here; only the text and button
                // state change.
                exitLinkControl.Text = "...";
                exitLinkControl.IsTextButton = false;
            }

            /*PracDegOfSat*/
            if (isMcMovement2AboutEqual)
            {
                // This mirrors the exit control, using leg2's results.
                approachLinkControl.Text = hasData2 ? pracDeg2.ToString("0.0#") : "NA";
                approachLinkControl.IsTextButton = approachLinkControl.PopupButtonEnabled = hasData2;
            }
            else
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
            }

            /*PracDegOfSat*/
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
                addFootnote(fnDict, approachLinkControl.SuperRunText);

            /*PracDegOfSat*/
            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
                addFootnote(fnDict, exitLinkControl.SuperRunText);
        }

        /// <summary>
        /// Does nothing for links marked NotInRoute; otherwise it selects records the same way as
        /// an internal link, but for a single leg.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            /*PracDegOfSat*/
            if (!approachLinkControl.NotInRoute)
            {
                /*PracDegOfSat*/
                IEnumerable<Movement_vehicle_od> Mov2ODs = networkLeg.Leg.SortedExistingMovVehODs.Where(mv => mv.Origin == networkLeg.Leg.Orientation);

                /*PracDegOfSat*/
                IEnumerable<Movement_vehicle_od_mc> MCMovements2 = Mov2ODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).
                                    Where(i => (MCClass == 0 || i.MC_class == MCClass) && i.IsPossibleAndExisting).OrderByDescending(o => o.Practical_degree_of_saturation);

                /*PracDegOfSat*/
                Movement_vehicle_od_mc mc = MCMovements2.FirstOrDefault();

                /*PracDegOfSat*/
                if (mc != null)
                {
                    /*PracDegOfSat*/
                    float pracDegSat = mc.Practical_degree_of_saturation_user ? mc.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mc);
                    // The control shows a value only when every selected record has the same
                    // effective value as the first one.
                    if (MCMovements2.All(mv => (mv.Practical_degree_of_saturation_user ? mv.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mv)) == pracDegSat))
                    {
                        approachLinkControl.Text = pracDegSat.ToString("0.0#");
                        approachLinkControl.IsTextButton = true;
                    }
                    else
                    {
                        approachLinkControl.Text = "...";
                        approachLinkControl.IsTextButton = false;

                        /*PracDegOfSat*/
                        if (MCClass == 0)
                        {
                            // Used only when all classes are shown: records are grouped by their
                            // parent movement OD, and distinct effective values are counted within
                            // each group. The asterisk footnote is added only when one movement's
                            // classes disagree with each other. For example, 0.9 and 0.95 in one
                            // movement adds it, but movement A at 0.9 and movement B at 0.95 gives
                            // only "...".
                            if (MCMovements2.GroupBy(odmc => odmc.Movement_vehicle_od).Select(g => new { mvs = g.Key, mvCount = g.Select(s => s.Practical_degree_of_saturation_user ? s.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(s)).Distinct().Count() }).Any(c => c.mvCount > 1))
                            {
                                /*PracDegOfSat*/
                                addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                            }
                        }
                    }
                }
                else
                {
                    // Unlike an internal link, an external "NA" stays a text button, with only its
                    // popup disabled.
                    approachLinkControl.Text = "NA";
                    approachLinkControl.IsTextButton = true;
                    approachLinkControl.PopupButtonEnabled = false;
                }

                /*PracDegOfSat*/
                if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
                    addFootnote(fnDict, approachLinkControl.SuperRunText);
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

        /// <summary>
        /// Passes 2 to AddMCTextBlock when Route or Routes is set, and 1 otherwise.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (Route != null || Routes != null)
            {
                AddMCTextBlock(2, doc);
            }
            else
            {
              AddMCTextBlock(1, doc);
            }
        }

        /// <summary>
        /// Formats a single class record's effective value with "0.0#", using the user figure when
        /// flagged and the model default otherwise.
        /// </summary>
        public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
        {
            /*PracDegOfSat*/
            if (movementODMCInput.Practical_degree_of_saturation_user)
            {
                /*PracDegOfSat*/
                return movementODMCInput.Practical_degree_of_saturation.ToString("0.0#");
            }

            float pracDeg = GetDefaultPracticalDegreeOfSaturation(movementODMCInput);
            return pracDeg.ToString("0.0#");
        }

        /// <summary>
        /// Movement-level text uses "0.#", so 0.9 shows as "0.9" and 1 shows as "1". The asterisk
        /// resource is returned when no record is possible and existing, or when effective values
        /// differ.
        /// </summary>
        public override string GetInputMovementODTextValue(Movement_vehicle_od movementODInput)
        {
            /*PracDegOfSat*/
            Movement_vehicle_od_mc mvMC;
            float pracDegSat;

            /*PracDegOfSat*/
            mvMC = movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).FirstOrDefault();
            /*PracDegOfSat*/
            if (mvMC != null)
            {
                /*PracDegOfSat*/
                if (movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).All(mv => mv.Practical_degree_of_saturation_user == false))
                {
                    /*PracDegOfSat*/
                    pracDegSat = GetDefaultPracticalDegreeOfSaturation(mvMC);
                    // When no record is user-set, the first record's default is returned without
                    // comparing it with the other records.
                    return pracDegSat.ToString("0.#");
                }

                /*PracDegOfSat*/
                pracDegSat = mvMC.Practical_degree_of_saturation_user ? mvMC.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mvMC);
                // Once any record is user-set, every possible and existing record's effective
                // value must equal the first one's for a number to be shown.
                if (movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).All(mv => (mv.Practical_degree_of_saturation_user ? mv.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mv)) == pracDegSat))
                {
                    return pracDegSat.ToString("0.#");
                }
            }

            /*PracDegOfSat*/
            return TryFindResource("reportInputFullWidthAsterisk") as string;
        }

        /// <summary>
        /// Black means all possible and existing records share one effective value; red covers both
        /// disagreement and the case where no record qualifies.
        /// </summary>
        public override System.Windows.Media.Brush GetInputMovementODTextColour(Movement_vehicle_od movementODInput)
        {
            /*PracDegOfSat*/
            float pracDegSat;
            Movement_vehicle_od_mc mvMC;

            /*PracDegOfSat*/
            mvMC = movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).FirstOrDefault();
            /*PracDegOfSat*/
            if (mvMC != null)
            {
                /*PracDegOfSat*/
                pracDegSat = mvMC.Practical_degree_of_saturation_user ? mvMC.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mvMC);
                if (movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).All(mv => (mv.Practical_degree_of_saturation_user ? mv.Practical_degree_of_saturation : GetDefaultPracticalDegreeOfSaturation(mv)) == pracDegSat))
                {
                    /*PracDegOfSat*/
                    return Brushes.Black;
                }
            }

            /*PracDegOfSat*/
            return Brushes.Red;
        }

        /// <summary>
        /// Takes the first model entry whose class and site control type both match the record. If
        /// none match, it falls back to the record's stored figure, so a table entry wins over that
        /// figure for records that are not user-set.
        /// </summary>
        private float GetDefaultPracticalDegreeOfSaturation(Movement_vehicle_od_mc movementODMCInput)
        {
            // User has not changed practical degree of saturation.  Need to match with the MCClass and SiteControlType
            Model_movement_class_sitecontroltype mcsc = movementODMCInput.MovVehOD.Site.Model.Model_movement_class_sitecontroltypes.FirstOrDefault(mcsc =>
                mcsc.MC_class == movementODMCInput.MC_class && movementODMCInput.MovVehOD.Site.Sitecontroltype == mcsc.Sitecontroltype);

            if (mcsc != null)
            {
                return mcsc.Practical_degree_of_saturation;
            }

            return movementODMCInput.Practical_degree_of_saturation;
        }


        /// <summary>
        /// Output movements get no text on this input display.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return "";

        }

        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return "";

        }

        /// <summary>
        /// Output arrows are drawn gray whatever the movement.
        /// </summary>
        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return Brushes.Gray;
        }

        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return Brushes.Gray;
        }

        public override string GetPopupTitle()
        {
            // The `as` cast yields null if the resource is missing or is not a string.
            return TryFindResource("reportSimpleDisplayPopupTitlePracDegOfSaturation") as string;
        }

        /// <summary>
        /// Pedestrian movements are not drawn on this display.
        /// </summary>
        public override bool ShowPedMovements
        {
            get { return false; }
        }
    }
}
