/*
 * Fills the simple network display with the exit speeds entered as inputs, not computed results,
 * for links between legs and for links entering the network. For each link it gathers the
 * current-version movement OD class entries that are possible and existing, and narrows them to
 * the selected MCClass unless it is 0. It then writes one rounded speed when they all agree, "..."
 * when they differ, or "NA" when there are none. Under MCClass 0, when one movement OD carries
 * more than one speed, an asterisk footnote is added through fnDict. The per-movement overrides
 * apply the same agreement test to a single movement OD, and the output-side overrides return
 * blank text and grey arrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Network display variant whose link labels and per-movement text show input exit speeds; the
    /// base NetworkDisplay decides when each override is called.
    /// </summary>
    internal class NetworkSimpleDisplayInputExitSpeed : NetworkDisplay
    {
        #region Constructor

        public NetworkSimpleDisplayInputExitSpeed()
        {

        }

        /// <summary>
        /// Leg 1 of the connection drives the exit link label and leg 2 drives the approach link
        /// label. Each leg starts as having movements with equal speeds, the flags are narrowed by
        /// the entries found, and the text is then chosen in the order "NA", single speed, then
        /// "...".
        /// </summary>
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
            Leg leg1 = connection.NetworkLeg1.Leg;
            Leg leg2 = connection.NetworkLeg2.Leg;
            float leg1ExitSpeed = 0;
            float leg2ExitSpeed = 0;
            bool leg2HasMultipleSpeeds = false;
            bool leg1HasMultipleSpeeds = false;
            bool leg2SpeedsAreEqual = true;
            bool leg1SpeedsAreEqual = true;
            // These start from the raw movement count and are cleared below when no movement has a
            // possible and existing class entry, so that case also shows "NA".
            bool leg2HasMvmnts = leg2.SortedExistingMovVehODs.Count() > 0;
            bool leg1HasMvmnts = leg1.SortedExistingMovVehODs.Count() > 0;

            // MCClass 0 takes entries of every class; any other value keeps only entries of that
            // class.
            if (MCClass == 0) //LVs
            {
                #region Exit

                if (leg1.SortedExistingMovVehODs.Count() > 0)
                {
                    IEnumerable<Movement_vehicle_od_mc> allODMCsForMovement = leg1.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.IsPossibleAndExisting);
                    Movement_vehicle_od_mc mc1 = allODMCsForMovement == null ? null : allODMCsForMovement.FirstOrDefault();

                    if (mc1 != null)
                    {
                        // Every entry must match the first one for a single value to be shown; for
                        // example speeds 50 and 50 give 50, while 50 and 60 clear the equal flag
                        // and lead to "...".
                        if (allODMCsForMovement.All(m => m.Exit_speed == mc1.Exit_speed))
                        {
                            leg1ExitSpeed = mc1.Exit_speed;
                        }
                        else
                        {
                            leg1SpeedsAreEqual = false;
                        }
                    }
                    else
                    {
                        leg1HasMvmnts = false;
                    }

                    // Groups the entries by their parent movement OD and counts the distinct exit
                    // speeds in each group. The flag is set only when one movement OD itself has
                    // two or more speeds: one OD with 50 and 60 sets it, whereas OD A at 50 and OD
                    // B at 60 give "..." without the asterisk footnote.
                    var allMvmntVols = from odmc in allODMCsForMovement group odmc by odmc.Movement_vehicle_od into g select new { g.Key, Count = g.Select(s => s.Exit_speed).Distinct().Count() };
                    leg1HasMultipleSpeeds = allMvmntVols.Any(c => c.Count > 1);
                }

                #endregion
                #region Approach

                if (leg2.SortedExistingMovVehODs.Count() > 0)
                {
                    IEnumerable<Movement_vehicle_od_mc> allODMCsForMovement = leg2.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.IsPossibleAndExisting);
                    Movement_vehicle_od_mc mc2 = allODMCsForMovement == null ? null : allODMCsForMovement.FirstOrDefault();

                    if (mc2 != null)
                    {
                        if (allODMCsForMovement.All(m => m.Exit_speed == mc2.Exit_speed))
                        {
                            leg2ExitSpeed = mc2.Exit_speed;
                        }
                        else
                        {
                            leg2SpeedsAreEqual = false;
                        }
                    }
                    else
                    {
                        leg2HasMvmnts = false;
                    }

                    var allMvmntVols = from odmc in allODMCsForMovement group odmc by odmc.Movement_vehicle_od into g select new { g.Key, Count = g.Select(s => s.Exit_speed).Distinct().Count() };
                    leg2HasMultipleSpeeds = allMvmntVols.Any(c => c.Count > 1);
                }

                #endregion
            }
            else
            {
                #region Exit - non-LV MCClasses

                // This branch does not compute the multiple-speeds flags, so for a specific class
                // no asterisk footnote is added here and "..." appears alone.
                if (leg1.SortedExistingMovVehODs.Count() > 0)
                {
                    // Sorting descending by exit speed makes the first match the highest speed,
                    // which the agreement test below then compares every entry against.
                    IEnumerable<Movement_vehicle_od_mc> mvmnts1 = leg1.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                                                      .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                                                      .OrderByDescending(o => o.Exit_speed);
                    Movement_vehicle_od_mc mc1 = mvmnts1 == null ? null : mvmnts1.FirstOrDefault(m => m.MC_class == MCClass);

                    if (mc1 != null)
                    {
                        if (mvmnts1.All(m => m.Exit_speed == mc1.Exit_speed))
                        {
                            leg1ExitSpeed = mc1.Exit_speed;
                        }
                        else
                        {
                            leg1SpeedsAreEqual = false;
                        }
                    }
                    else
                    {
                        leg1HasMvmnts = false;
                    }
                }

                #endregion
                #region Approach - non-LV MCClasses

                if (leg2.SortedExistingMovVehODs.Count() > 0)
                {
                    IEnumerable<Movement_vehicle_od_mc> mvmnts2 = leg2.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                                                      .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                                                      .OrderByDescending(o => o.Exit_speed);
                    Movement_vehicle_od_mc mc2 = mvmnts2 == null ? null : mvmnts2.FirstOrDefault(m => m.MC_class == MCClass);

                    if (mc2 != null)
                    {
                        if (mvmnts2.All(m => m.Exit_speed == mc2.Exit_speed))
                        {
                            leg2ExitSpeed = mc2.Exit_speed;
                        }
                        else
                        {
                            leg2SpeedsAreEqual = false;
                        }
                    }
                    else
                    {
                        leg2HasMvmnts = false;
                    }
                }

                #endregion
            }

            if (!leg1HasMvmnts)
            {
                exitLinkControl.Text = "NA";
            }
            else if (leg1SpeedsAreEqual)
            {
                // F0 rounds to a whole number, so 49.6 shows as 50. Only a single agreed value
                // makes the label a text button.
                exitLinkControl.Text = string.Format("{0:F0}", leg1ExitSpeed);
                exitLinkControl.IsTextButton = true;
            }
            else
            {
                // Differing speeds make the label plain text rather than a button.
                exitLinkControl.Text = "...";
                exitLinkControl.IsTextButton = false;
                if (leg1HasMultipleSpeeds)
                {
                    addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                }
            }

            if (!leg2HasMvmnts)
            {
                approachLinkControl.Text = "NA";
            }
            else if (leg2SpeedsAreEqual)
            {
                approachLinkControl.Text = string.Format("{0:F0}", leg2ExitSpeed);
                approachLinkControl.IsTextButton = true;
            }
            else
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;
                if (leg2HasMultipleSpeeds)
                {
                    addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                }
            }

            // Footnote text carried by the link controls themselves is added after the speed
            // labels, approach first, then exit.
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText);
            }

            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
            {
                addFootnote(fnDict, exitLinkControl.SuperRunText);
            }
        }

        /// <summary>
        /// Labels a link entering the network from an outer leg, using that leg's movements with
        /// the same class filtering and agreement rule as the internal links.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            // Links outside the current route keep whatever text they already have.
            if (approachLinkControl.NotInRoute)
            {
                return;
            }

            var movements = networkLeg.Leg.SortedExistingMovVehODs;

            // for providing the inputs, not the results !!!
            IEnumerable<Movement_vehicle_od_mc> mvmnts;
            if (MCClass != 0)
            {
                mvmnts = movements.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.IsPossibleAndExisting && i.MC_class == MCClass).OrderByDescending(o => o.Exit_speed);
            }
            else
            {
                mvmnts = movements.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs).Where(i => i.IsPossibleAndExisting).OrderByDescending(o => o.Exit_speed);
            }

            Movement_vehicle_od_mc mc = mvmnts == null ? null : mvmnts.FirstOrDefault();

            // Because of the descending sort the first entry is the highest speed, so a value is
            // shown only when every entry equals it.
            if (mc != null && mvmnts.All(m => m.Exit_speed == mc.Exit_speed))
            {
                approachLinkControl.Text = string.Format("{0:F0}", mc != null ? mc.Exit_speed : "NA");
                approachLinkControl.IsTextButton = true;
            }
            else if (mc == null)
            {
                approachLinkControl.Text = "NA";
                approachLinkControl.IsTextButton = true;
            }
            else
            {
                approachLinkControl.Text = "...";
                approachLinkControl.IsTextButton = false;

                // The asterisk footnote is considered only under MCClass 0, grouping entries of
                // all classes by movement OD as for the internal links.
                if (MCClass == 0)
                {
                    var allMvmntVols = from odmc in mvmnts group odmc by odmc.Movement_vehicle_od into g select new { g.Key, Count = g.Select(s => s.Exit_speed).Distinct().Count() };
                    if (allMvmntVols.Any(c => c.Count > 1))
                    {
                        addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                    }
                }
            }
        }

        /// <summary>
        /// Popups are enabled for this display.
        /// </summary>
        public override bool PopupsEnabled()
        {
            return true;
        }

        /// <summary>
        /// Highlighting is turned off for this display.
        /// </summary>
        public override bool HighlightsEnabled()
        {
            return false;
        }

        /// <summary>
        /// Passes 1 to AddMCTextBlock when neither Route nor Routes is set, and 2 otherwise.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            if (Route == null && Routes == null)
            {
                AddMCTextBlock(1, doc);
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }

        #endregion

        #region Protected methods

        public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
        {
            // The "0.#" format keeps at most one decimal, so 42.5 shows as 42.5 and 40 as 40.
            return movementODMCInput.Exit_speed.ToString("0.#");
        }

        public override string GetInputMovementODTextValue(Movement_vehicle_od movementODInput)
        {
            // Takes this movement OD's possible and existing entries and keeps the first only if
            // all share its exit speed; otherwise mc is null and the asterisk resource text is
            // returned. With no such entries, All is true without testing anything, FirstOrDefault
            // yields null, and the asterisk is returned as well.
            var mc = movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).All(mv => mv.Exit_speed == movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv0 => mv0.IsPossibleAndExisting).FirstOrDefault().Exit_speed)
                    ? movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).FirstOrDefault() : null;
            // The -1 is only a placeholder, since the text falls back to the asterisk whenever mc
            // is null.
            var exitSpeed = mc != null ? mc.Exit_speed : -1;
            return mc != null ? exitSpeed.ToString("0.#") : TryFindResource("reportInputFullWidthAsterisk") as string;
        }

        public override System.Windows.Media.Brush GetInputMovementODTextColour(Movement_vehicle_od movementODInput)
        {
            // Applies the same agreement test as the text value: black when one speed applies, red
            // when speeds differ or no entry qualifies.
            var mc = movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).All(mv => mv.Exit_speed == movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv0 => mv0.IsPossibleAndExisting).FirstOrDefault().Exit_speed)
                    ? movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting).FirstOrDefault() : null;
            return mc != null ? Brushes.Black : Brushes.Red;
        }

        /// <summary>
        /// Output results are not shown on this display, so output movement text is blank.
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
        /// Output movement arrows are drawn grey whatever the result.
        /// </summary>
        public override Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return Brushes.Gray;
        }

        /// <summary>
        /// Output movement class arrows are drawn grey in the same way.
        /// </summary>
        public override Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return Brushes.Gray;
        }

        /// <summary>
        /// The popup title comes from a resource lookup and is null when the key is not found.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleExitSpeed");
        }

        /// <summary>
        /// Pedestrian movements are hidden on this display.
        /// </summary>
        public override bool ShowPedMovements => false;

        #endregion
    }
}
