/*
 * Builds the lane movement section of a report comparing two sites. For each movement class,
 * approach leg and approach lane, it lists the flow proportion to every exit lane, but only where
 * the two sites differ. The single method first clears and rebuilds the named header rows and row
 * group. It then walks movement class IDs, leg orientations, lane numbers and exit lane display
 * numbers in nested loops. Heading rows for a movement class or a lane are added before their
 * contents are known, and removed again if nothing beneath them was kept. A flag shared across all
 * the loops decides the footer text at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {   
        /// <summary>
        /// Every FindName lookup is expected to find its element. The row group and both header
        /// rows are emptied first, so a repeated call rebuilds the section rather than appending to
        /// it.
        /// </summary>
        private void populateLaneMovementDataTable()
        {
            // Becomes true once any one-way row or differing exit-lane pair is added, and then
            // selects an empty footer instead of the no-difference message.
            bool hasDifference = false;
            var rowGroup = (FindName("rowGroupLaneMovementData") as TableRowGroup)!;
            rowGroup.Rows.Clear();
            int numOfColumns = (FindName("tableLaneMovementData") as Table)!.Columns.Count;
            var rowHeaderLeg = (FindName("RowHeaderLeg") as TableRow)!;
            var rowHeaderUnit = (FindName("RowHeaderUnit") as TableRow)!;
            rowHeaderLeg.Cells.Clear();
            rowHeaderUnit.Cells.Clear();
            // Two blank leading cells come before the per-orientation leg names and percent units.
            rowHeaderLeg.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            rowHeaderLeg.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            rowHeaderUnit.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            rowHeaderUnit.Cells.Add(createValueCell(string.Empty, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            // This takes the ascending union of the leg orientations of both sites. For example,
            // site 1 legs at 0, 2, 4 and site 2 legs at 0, 2, 6 give 0, 2, 4, 6. The query is
            // deferred and is re-run each time it is enumerated, here and in the flow proportion
            // loop.
            var allOrientations =_site1.SortedLegs.Select(l => l.Orientation).Union(_site2.SortedLegs.Select(l => l.Orientation)).OrderBy(o=>o);

            foreach (var origin in allOrientations)
            {
                // The name comes from site 1's leg when it has one, otherwise from site 2's. The
                // orientation came from one of the two sites, so one of the lookups finds a leg.
                var leg = _site1.SortedLegs.FirstOrDefault(l => l.Orientation == origin) ?? _site2.SortedLegs.FirstOrDefault(l => l.Orientation == origin);
                rowHeaderLeg.Cells.Add(createValueCell(leg!.OrientationName, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                rowHeaderUnit.Cells.Add(createValueCell("%", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
            }

            // Only movement class IDs 1 through 12 are examined.
            for (int id = 1; id <= 12; id++)
            {
                Movement_class? mc1 = _site1.IncludedMovementClasses.FirstOrDefault(mc => mc.ID == id);
                // When the underlying model is compared, site 2 uses its current-version classes
                // instead of its included ones.
                Movement_class? mc2 = _compareUnderlyingModel ? _site2.CurrentVersionMovementClasses.FirstOrDefault(mc => mc.ID == id) : _site2.IncludedMovementClasses.FirstOrDefault(mc => mc.ID == id);

                if (mc1 == null && mc2 == null) continue;
                // In underlying-model comparisons, only classes that site 1 includes are reported.
                if (_compareUnderlyingModel && mc1 == null) continue;

                // Stays true unless a one-way row or a differing exit-lane pair is added under
                // this class; if it stays true, the class heading is removed below.
                bool noLaneRowAdded = true;
                var rowMovementClass = new TableRow();
                // The heading prefers site 2's class and falls back to site 1's; at least one is
                // non-null because of the check above.
                var cellMovementClass = new TableCell(createMovementClassLongNameTable(mc2 ?? mc1));
                cellMovementClass.ColumnSpan = numOfColumns;
                cellMovementClass.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowMovementClass.Cells.Add(cellMovementClass);
                rowGroup.Rows.Add(rowMovementClass);

                // Orientations 0 to 7 are tried in order, and an orientation is skipped when
                // neither site has a leg there.
                for (int orientation = 0; orientation < 8; orientation++)
                {
                    var leg1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                    var leg2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                    if (leg1 == null && leg2 == null) continue;

                    TableRow? oneWayRow = CheckOneWayDirection(orientation, true);

                    for (int number = 0; number < 20; number++)
                    {
                        bool noDifference = true;
                        Lane? lane1 = leg1?.SortedApproachLanes.FirstOrDefault(l => l.Laneno == number);
                        Lane? lane2 = leg2?.SortedApproachLanes.FirstOrDefault(l => l.Laneno == number);

                        if (lane1 == null && lane2 == null) continue;
                        // As with classes, underlying-model comparisons report only lanes that
                        // exist in site 1.
                        if (_compareUnderlyingModel && lane1 == null) continue;

                        var laneApproach1 = lane1?.LaneApproach;
                        var laneApproach2 = lane2?.LaneApproach;

                        // This is the largest exit-lane count among the destination legs this lane
                        // serves for the class, across both sites. For example, movements to legs
                        // with 2 and 3 exit lanes give 3, so exit lanes 1 to 3 are compared.
                        int maxNumOfExitLanes = 0;
                        if (laneApproach1 != null)
                        {
                            foreach (var laneApproachMovement in laneApproach1.GetSortedLaneApproachMovbyMC(mc1))
                            {
                                int numOfExitLanes = laneApproachMovement.DestinationLeg.NumExitLanes;
                                if (numOfExitLanes > maxNumOfExitLanes) maxNumOfExitLanes = numOfExitLanes;
                            }
                        }
                        if (laneApproach2 != null)
                        {
                            foreach (var laneApproachMovement in laneApproach2.GetSortedLaneApproachMovbyMC(mc2))
                            {
                                int numOfExitLanes = laneApproachMovement.DestinationLeg.NumExitLanes;
                                if (numOfExitLanes > maxNumOfExitLanes) maxNumOfExitLanes = numOfExitLanes;
                            }
                        }

                        // A lane with no movements for this class in either site, or only
                        // movements to legs without exit lanes, produces no rows.
                        if (maxNumOfExitLanes <= 0) continue;

                        // For a leg flagged as one-way, the first lane with exit lanes adds the
                        // leg heading and the one-way row, counts as a difference, and ends the
                        // lane loop. No lane rows follow for that leg, and the lane heading
                        // removal below is not reached.
                        if (oneWayRow != null)
                        {
                            var rowLeg = new TableRow();
                            var cellLeg = new TableCell(createLegFromOrientNameTable(leg1 ?? leg2));
                            cellLeg.ColumnSpan = numOfColumns;
                            cellLeg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                            rowLeg.Cells.Add(cellLeg);
                            rowGroup.Rows.Add(rowLeg);
                            rowGroup.Rows.Add(oneWayRow);
                            hasDifference = true;
                            noLaneRowAdded = false;
                            break;
                        }

                        // This lane heading is provisional; it is removed after the exit-lane loop
                        // if no exit lane showed a flow difference.
                        var rowLane = new TableRow();
                        var cellLane = new TableCell(createApproachLaneNameWithFromOriginTable(lane2 ?? lane1));
                        cellLane.ColumnSpan = numOfColumns;
                        cellLane.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        rowLane.Cells.Add(cellLane);
                        rowGroup.Rows.Add(rowLane);

                        // Exit lanes are matched by display number, starting at 1.
                        for (int i = 1; i <= maxNumOfExitLanes; i++)
                        {
                            bool flowProportionDifferent = false;
                            var row1 = new TableRow();
                            var row2 = new TableRow();
                            row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                            IEnumerable<Lane_approach_movement>? sortedLaneApproachMovbyMC1 = laneApproach1?.GetSortedLaneApproachMovbyMC(mc1);
                            IEnumerable<Lane_approach_movement>? sortedLaneApproachMovbyMC2 = laneApproach2?.GetSortedLaneApproachMovbyMC(mc2);

                            Lane? destLane1 = null;
                            Lane? destLane2 = null;

                            // The exit lane shown in the row is taken from the destination leg of
                            // the first sorted movement only.
                            if (sortedLaneApproachMovbyMC1 != null && sortedLaneApproachMovbyMC1.Count() != 0)
                            {
                                var desLaneMvt = sortedLaneApproachMovbyMC1.FirstOrDefault();
                                var desLeg = desLaneMvt!.DestinationLeg;
                                var exitLanes = desLeg.ExitLanes;
                                destLane1 = exitLanes.FirstOrDefault(l => l.Laneno_ForDisplay == i);
                            }

                            if (sortedLaneApproachMovbyMC2 != null && sortedLaneApproachMovbyMC2.Count() != 0)
                            {
                                var desLaneMvt = sortedLaneApproachMovbyMC2.FirstOrDefault();
                                var desLeg = desLaneMvt!.DestinationLeg;
                                var exitLanes = desLeg.ExitLanes;
                                destLane2 = exitLanes.FirstOrDefault(l => l.Laneno_ForDisplay == i);
                            }

                            // In underlying-model comparisons, an exit number missing from site
                            // 1's first destination leg produces no row at all.
                            if (_compareUnderlyingModel && destLane1 == null) continue;

                            // The property name and its display format are joined by a bar, so the
                            // cell reads as the exit lane with its display number.
                            CreateRowWithProperties(destLane1, destLane2, row1, row2, new[] {
                            "Laneno_ForDisplay|Exit Lane {0}"
                            });

                            #region flow proportion

                            // One flow proportion is compared per orientation in the header. If
                            // several movements lead to legs with the same orientation, the last
                            // one found sets the value.
                            foreach (var destOrientation in allOrientations)
                            {
                                Lane_movement_mc? laneMovementMC1 = null;
                                Lane_movement_mc? laneMovementMC2 = null;

                                if (laneApproach1 != null)
                                {
                                    foreach (var laneApproachMovement in laneApproach1.GetSortedLaneApproachMovbyMC(mc1))
                                    {
                                        var desLeg = laneApproachMovement?.DestinationLeg;
                                        if (desLeg!.Orientation != destOrientation) continue;

                                        destLane1 = desLeg?.ExitLanes.FirstOrDefault(l => l.Laneno_ForDisplay == i);
                                        // The lane movement is the one from this approach lane to
                                        // the chosen exit lane. If no exit lane with this display
                                        // number exists on that leg, the class value stays null.
                                        var lam = destLane1 != null ? lane1!.Lane_movements_as_SourceLane.FirstOrDefault(lm => lm.DestinationLane == destLane1) : null;
                                        laneMovementMC1 = lam?.CurrentVersionLaneMovementMCs.FirstOrDefault(mc => mc.Movement_class == mc1);
                                    }
                                }

                                if (laneApproach2 != null)
                                {
                                    foreach (var laneApproachMovement in laneApproach2.GetSortedLaneApproachMovbyMC(mc2))
                                    {
                                        var desLeg = laneApproachMovement?.DestinationLeg;
                                        if (desLeg!.Orientation != destOrientation) continue;

                                        destLane2 = desLeg?.ExitLanes.FirstOrDefault(l => l.Laneno_ForDisplay == i);
                                        var lam = destLane2 != null ? lane2!.Lane_movements_as_SourceLane.FirstOrDefault(lm => lm.DestinationLane == destLane2) : null;
                                        laneMovementMC2 = lam?.CurrentVersionLaneMovementMCs.FirstOrDefault(mc => mc.Movement_class == mc2);
                                    }
                                }

                                // A true return is treated as a differing flow proportion for this
                                // orientation.
                                if (CreateRowWithProperties(laneMovementMC1, laneMovementMC2, row1, row2, new[] { "Flow_proportion" }))
                                {
                                    flowProportionDifferent = true;
                                }
                            }

                            #endregion flow proportion

                            // The two site rows and a separator line are added only when at least
                            // one orientation differed; otherwise the built rows are dropped.
                            if (flowProportionDifferent)
                            {
                                hasDifference = true;
                                noDifference = false;
                                noLaneRowAdded = false;
                                rowGroup.Rows.Add(row1);
                                rowGroup.Rows.Add(row2);
                                var row3 = new TableRow();
                                var cell31 = createLineCell(numOfColumns);
                                row3.Cells.Add(cell31);
                                rowGroup.Rows.Add(row3);
                            }
                        }

                        // If no exit lane of this lane differed, its heading row is taken out
                        // again.
                        if (noDifference)
                        {
                            rowGroup.Rows.Remove(rowLane);
                        }
                    }
                }

                // A movement class with nothing reported beneath it loses its heading row.
                if (noLaneRowAdded)
                {
                    rowGroup.Rows.Remove(rowMovementClass);
                }
            }

            (FindName("runLaneMovementFooter") as Run)!.Text = hasDifference ? "" : "No Difference";
            // By this point the footer text has been set from hasDifference: empty when any row
            // was reported, otherwise the no-difference message.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
