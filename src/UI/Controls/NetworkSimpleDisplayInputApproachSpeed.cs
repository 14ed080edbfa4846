/*
 * Shows approach speeds on a network diagram. SetInternalLinkControlText fills the two link
 * controls of a connection between two legs. SetExternalLinkControlText fills the link of a single
 * leg. Other overrides supply text, colours and the popup title for per-movement input views.
 * Speeds come from the current-version movement OD MC records that are possible and existing,
 * filtered to MCClass unless MCClass is 0. A uniform speed is shown rounded, disagreeing speeds
 * show "...", and a leg with no such records shows "NA". Footnotes for the asterisk and the
 * superscript "3" mark are collected in fnDict through addFootnote.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Display variant for approach-speed input; the base NetworkDisplay decides when each override
    /// below is called.
    /// </summary>
    internal class NetworkSimpleDisplayInputApproachSpeed : NetworkDisplay
    {
        public NetworkSimpleDisplayInputApproachSpeed()
        {
        }


        /// <summary>
        /// leg1's approach speed is written to exitLinkControl and leg2's to approachLinkControl.
        /// Each control gets a superscript "3" when its speed does not match the exit speed of the
        /// matching site movements on the other side. The first two output parameters and the MC
        /// output parameters are not read here.
        /// </summary>
        protected override void SetInternalLinkControlText(SimpleDisplayNodeCurvedLink approachLinkControl,
                                                           SimpleDisplayNodeCurvedLink exitLinkControl,
                                                           object movement1Output, object movement2Output,
                                                           Output_leg leg1Output, Output_leg leg2Output,
                                                           NetworkLegConnection connection,
                                                           object movementMC1Output, object movementMC2Output)
        {
            var leg1 = connection.NetworkLeg1.Leg;
            var leg2 = connection.NetworkLeg2.Leg;

            // These stay 0 when no matching record is found, so a later comparison then runs
            // against 0.
            float appExit = 0, midApp = 0, appApp = 0, midExit = 0;
            bool appHasDifferent = false, midHasDifferent = false;
            // The "all equal" flags start true and go false when the values disagree. The "exists"
            // flags are false when the leg has no movements, or none possible and existing.
            bool boolAllMidApp = true, boolAllMidExit = true, boolAllAppApp = true, boolAllAppExit = true,
                 boolAppExists = leg1.SortedExistingMovVehODs.Count() > 0, boolMidExists = leg2.SortedExistingMovVehODs.Count() > 0;

            // MCClass 0 pools every class together, so records are not ordered. Only this branch
            // computes the per-movement disagreement flags that lead to the asterisk footnote.
            if (MCClass == 0) // PCE
            {
                if (leg1.SortedExistingMovVehODs.Count() > 0)
                {
                    var appMovs = leg1.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                                              .Where(i => i.IsPossibleAndExisting);
                    var mov_mc11 = appMovs.FirstOrDefault();

                    if (mov_mc11 != null)
                    {
                        // All compares every record with the first, so a single record always
                        // counts as uniform. For example, speeds 50, 50, 50 give appApp 50, while
                        // 50 and 60 clear boolAllAppApp.
                        if (appMovs.All(mv => mv.Approach_speed == mov_mc11.Approach_speed))
                            appApp = mov_mc11.Approach_speed;
                        else
                            boolAllAppApp = false;
                    }
                    else
                    {
                        // The leg has movements but none of their MC records are possible and
                        // existing, so the link will show "NA".
                        boolAppExists = false;
                    }

                    // This is true only when one OD movement has more than one distinct approach
                    // speed across its MC records. OD A at 50 and 60 gives true. OD A at 50 and OD
                    // B at 60 gives false, even though the leg is not uniform.
                    appHasDifferent = appMovs.GroupBy(odmc => odmc.Movement_vehicle_od).Select(g => new { odmov = g.Key, Count = g.Select(s => s.Approach_speed).Distinct().Count() }).Any(c => c.Count > 1);

                    // These are exit speeds of every site movement whose Destination is leg2's
                    // orientation. They are only used to decide the "3" mark on the exit link.
                    var midExitMovs = leg2.Site.SortedExistingMovVehODs.Where(m => m.Destination == leg2.Orientation)
                                          .SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                          .Where(i => i.IsPossibleAndExisting);
                    var mov_mc12 = midExitMovs.FirstOrDefault();

                    if (mov_mc12 != null)
                    {
                        if (midExitMovs.All(mv => mv.Exit_speed == mov_mc12.Exit_speed))
                            midExit = mov_mc12.Exit_speed;
                        else
                            boolAllMidExit = false;
                    }
                }

                // Mirror of the block above with the legs swapped: leg2's approach speeds, and
                // exit speeds of site movements destined for leg1's orientation.
                if (leg2.SortedExistingMovVehODs.Count() > 0)
                {
                    var midMovs = leg2.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                                              .Where(i => i.IsPossibleAndExisting);
                    var mov_mc21 = midMovs.FirstOrDefault();

                    if (mov_mc21 != null)
                    {
                        if (midMovs.All(mv => mv.Approach_speed == mov_mc21.Approach_speed))
                            midApp = mov_mc21.Approach_speed;
                        else
                            boolAllMidApp = false;
                    }
                    else
                    {
                        boolMidExists = false;
                    }

                    // Same per-movement test as for leg1. A "..." on the approach link only gets
                    // an asterisk when this is true.
                    midHasDifferent = midMovs.GroupBy(odmc => odmc.Movement_vehicle_od).Select(g => new { odmov = g.Key, Count = g.Select(s => s.Approach_speed).Distinct().Count() }).Any(c => c.Count > 1);

                    var appExitMovs = leg1.Site.SortedExistingMovVehODs.Where(m => m.Destination == leg1.Orientation)
                                          .SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                          .Where(i => i.IsPossibleAndExisting);
                    var mov_mc22 = appExitMovs.FirstOrDefault();

                    if (mov_mc22 != null)
                    {
                        if (appExitMovs.All(mv => mv.Exit_speed == mov_mc22.Exit_speed))
                            appExit = mov_mc22.Exit_speed;
                        else
                            boolAllAppExit = false;
                    }
                }
            }
            else
            {
                // For a single class, records are filtered to MCClass and sorted by descending
                // speed, so the first record holds the highest value. The uniformity test then
                // compares against that maximum. appHasDifferent and midHasDifferent stay false in
                // this branch.
                if (leg1.SortedExistingMovVehODs.Count() > 0)
                {
                    var appMovs = leg1.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                                              .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                                              .OrderByDescending(o => o.Approach_speed);
                    var mov_mc11 = appMovs.FirstOrDefault(m => m.MC_class == MCClass);

                    if (mov_mc11 != null)
                    {
                        if (appMovs.All(mv => mv.Approach_speed == mov_mc11.Approach_speed))
                            appApp = mov_mc11.Approach_speed;
                        else
                            boolAllAppApp = false;

                        // In this branch midExit is only looked up when leg1 has a matching record
                        // for the class. Otherwise midExit keeps its initial 0.
                        var midExitMovs = leg2.Site.SortedExistingMovVehODs.Where(m => m.Destination == leg2.Orientation)
                                              .SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                              .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                              .OrderByDescending(o => o.Exit_speed);
                        var mov_mc12 = midExitMovs.FirstOrDefault(m => m.MC_class == MCClass);

                        if (mov_mc12 != null)
                        {
                            if (midExitMovs.All(mv => mv.Exit_speed == mov_mc12.Exit_speed))
                                midExit = mov_mc12.Exit_speed;
                            else
                                boolAllMidExit = false;
                        }
                    }
                    else
                    {
                        boolAppExists = false;
                    }
                }

                if (leg2.SortedExistingMovVehODs.Count() > 0)
                {
                    var midMovs = leg2.SortedExistingMovVehODs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                                              .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                                              .OrderByDescending(o => o.Approach_speed);
                    var mov_mc21 = midMovs.FirstOrDefault(m => m.MC_class == MCClass);

                    if (mov_mc21 != null)
                    {
                        if (midMovs.All(mv => mv.Approach_speed == mov_mc21.Approach_speed))
                            midApp = mov_mc21.Approach_speed;
                        else
                            boolAllMidApp = false;
                    }
                    else
                    {
                        boolMidExists = false;
                    }

                    // appExit is looked up whenever leg2 has movements, even if midMovs turned out
                    // empty.
                    var appExitMovs = leg1.Site.SortedExistingMovVehODs.Where(m => m.Destination == leg1.Orientation)
                                          .SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                          .Where(i => i.MC_class == MCClass && i.IsPossibleAndExisting)
                                          .OrderByDescending(o => o.Exit_speed);
                    var mov_mc22 = appExitMovs.FirstOrDefault(m => m.MC_class == MCClass);

                    if (mov_mc22 != null)
                    {
                        if (appExitMovs.All(mv => mv.Exit_speed == mov_mc22.Exit_speed))
                            appExit = mov_mc22.Exit_speed;
                        else
                            boolAllAppExit = false;
                    }
                }
            }

            // The "NA" paths below set only Text, so IsTextButton and SuperRunText keep whatever
            // the control already held.
            if (boolAppExists)
            {
                if (boolAllAppApp)
                {
                    exitLinkControl.Text         = $"{appApp:F0}";
                    // For example, appApp 50 with a uniform midExit of 50 gives no mark. A midExit
                    // of 40, or exit speeds that disagree, give "3".
                    exitLinkControl.SuperRunText = appApp != midExit || !boolAllMidExit ? "3" : "";
                    exitLinkControl.IsTextButton = true;
                }
                else
                {
                    exitLinkControl.Text         = "...";
                    // A "..." value is not clickable; clickability is only enabled when a single
                    // speed is displayed.
                    exitLinkControl.IsTextButton = false;

                    if (appHasDifferent)
                    {
                        // Registered under the "Asterisk" key, so one footnote is shared by every
                        // link that needs it.
                        addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                    }
                }
            }
            else
            {
                exitLinkControl.Text = "NA";
            }

            if (boolMidExists)
            {
                if (boolAllMidApp)
                {
                    approachLinkControl.Text         = $"{midApp:F0}";
                    // Same rule as the exit link: midApp is compared with appExit and its
                    // uniformity flag.
                    approachLinkControl.SuperRunText = midApp != appExit || !boolAllAppExit ? "3" : "";
                    approachLinkControl.IsTextButton = true;
                }
                else
                {
                    approachLinkControl.Text         = "...";
                    approachLinkControl.IsTextButton = false;

                    if (midHasDifferent)
                    {
                        addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                    }
                }
            }
            else
            {
                approachLinkControl.Text = "NA";
            }

            // Footnotes are added only after both controls are set, reading back their
            // SuperRunText. A control skipped on an "NA" path still contributes any mark it held
            // before.
            if (!string.IsNullOrEmpty(approachLinkControl.SuperRunText))
            {
                addFootnote(fnDict, approachLinkControl.SuperRunText); // add to fnDict
            }

            if (!string.IsNullOrEmpty(exitLinkControl.SuperRunText))
            {
                addFootnote(fnDict, exitLinkControl.SuperRunText); // add to fnDict
            }
        }


        /// <summary>
        /// Shows the leg's own approach speed. It uses the same uniform / "NA" / "..." rules but
        /// has no superscript mark.
        /// </summary>
        protected override void SetExternalLinkControlText(NetworkLeg networkLeg, object movement2Output, SimpleDisplayLinkCanvas approachLinkControl, object movementMC2Output)
        {
            // Links outside the current route are left untouched.
            if (approachLinkControl.NotInRoute)
            {
                return;
            }

            Movement_vehicle_od_mc mov_mc = null;

            var outMovs = networkLeg.Leg.SortedExistingMovVehODs;
            IEnumerable<Movement_vehicle_od_mc> movMcs;

            if (MCClass == 0)
            {
                movMcs = outMovs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                .Where(i => i.IsPossibleAndExisting)
                                .OrderByDescending(o => o.Approach_speed);
            }
            else
            {
                // As in the internal case, a single class is sorted descending, so mov_mc is the
                // highest speed for that class.
                movMcs = outMovs.SelectMany(mv => mv.CurrentVersionMovementVehicleODMCs)
                                .Where(i => i.IsPossibleAndExisting && i.MC_class == MCClass)
                                .OrderByDescending(o => o.Approach_speed);
            }

            mov_mc = movMcs.FirstOrDefault();

            // The uniform check runs before the null check, and a null mov_mc fails the first
            // condition. That ordering lets the second branch catch the empty case.
            if (mov_mc != null && movMcs.All(mv => mv.Approach_speed == mov_mc.Approach_speed))
            {
                approachLinkControl.Text         = $"{mov_mc.Approach_speed:F0}";
                approachLinkControl.IsTextButton = true;
            }
            else if (mov_mc == null)
            {
                approachLinkControl.Text         = "NA";
                // Unlike the internal links, "NA" here stays clickable.
                approachLinkControl.IsTextButton = true;
            }
            else
            {
                approachLinkControl.Text         = "...";
                approachLinkControl.IsTextButton = false;

                // Only the pooled MCClass 0 view tests for per-movement disagreement and adds the
                // asterisk footnote.
                if (MCClass == 0 &&
                    movMcs.GroupBy(odmc => odmc.Movement_vehicle_od).Select(g => new { odmov = g.Key, Count = g.Select(s => s.Approach_speed).Distinct().Count() }).Any(c => c.Count > 1))
                {
                    addFootnote(fnDict, TryFindResource("reportInputFullWidthAsterisk") as string, "Asterisk");
                }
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
        /// Block 1 is used only when both Route and Routes are null. Any other combination uses
        /// block 2.
        /// </summary>
        public override void DisplayMC(FlowDocument doc)
        {
            // Validity check (prevents a NULL Reference when creating detailed file reports)
            if (Route is null)
            {
                if (Routes is null)
                {
                    AddMCTextBlock(1, doc);  // Default selection when Routes is NULL
                }
                else
                {
                    AddMCTextBlock(2, doc);
                }
            }
            else
            {
                AddMCTextBlock(2, doc);
            }
        }


        public override string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
        {
            var value = movementODMCInput.Approach_speed;
            // The "0.#" format keeps at most one decimal: 47.0 prints "47" and 47.5 prints "47.5".
            return $"{value:0.#}";
        }


        /// <summary>
        /// Gives the movement's speed when all its possible and existing MC records agree. With no
        /// records or with disagreement, it returns the full-width asterisk resource.
        /// </summary>
        public override string GetInputMovementODTextValue(Movement_vehicle_od movementODInput)
        {
            Movement_vehicle_od_mc mov_mc;

            var movs = movementODInput.CurrentVersionMovementVehicleODMCs.Where(mv => mv.IsPossibleAndExisting);
            var mov_mcs = movs
                .FirstOrDefault();

            if (mov_mcs is not null)
            {
                mov_mc = mov_mcs;
                var approachSpeed = mov_mc.Approach_speed;

                if (movs.All(mv => mv.Approach_speed == approachSpeed))
                {
                    return $"{approachSpeed:0.#}";
                }
            }

            return TryFindResource("reportInputFullWidthAsterisk") as string;
        }


        /// <summary>
        /// Mirrors GetInputMovementODTextValue: black when a single speed would be shown, red when
        /// the asterisk would be shown.
        /// </summary>
        public override System.Windows.Media.Brush GetInputMovementODTextColour(Movement_vehicle_od movementODInput)
        {
            Movement_vehicle_od_mc mov_mc;

            var movs = movementODInput.CurrentVersionMovementVehicleODMCs
                .Where(mv => mv.IsPossibleAndExisting);
            var mov_mcs = movs.FirstOrDefault();

            if (mov_mcs is null)
            {
                return Brushes.Red;
            }

            mov_mc = mov_mcs;
            var approachSpeed = mov_mc.Approach_speed;

            if (movs.All(mv => mv.Approach_speed == approachSpeed))
            {
                return Brushes.Black;
            }

            return Brushes.Red;
        }


        /// <summary>
        /// Output movement values are not shown for this input view, so the text is empty.
        /// </summary>
        public override string GetMovementTextValue(Output_movement_vehicle_od movementOutput)
        {
            return "";
        }


        public override string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return "";
        }


        public override System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput)
        {
            return Brushes.Gray; // colour not needed for Grid View movements
        }


        public override System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput)
        {
            return Brushes.Gray; // colour not needed for Grid View movements
        }


        /// <summary>
        /// The title comes from a resource. A missing resource yields null through the cast, not an
        /// exception.
        /// </summary>
        public override string GetPopupTitle()
        {
            return (string)TryFindResource("reportSimpleDisplayPopupTitleApproachSpeed");
        }


        /// <summary>
        /// Pedestrian movements are not drawn for this speed display.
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
