/*
 * Builds the lane-change section of a two-site input comparison report by filling the
 * rowGroupLaneChangeData table from the legs of _site1 and _site2, matched by orientation. When
 * _compareUnderlyingModel is set, it lists site 1's exit-only lanes of configuration 4 with their
 * per-movement-class lane-change percentages. Otherwise it first checks that both legs have the
 * same layout of lanes and islands, then walks them position by position and compares the same
 * percentages. A layout mismatch produces a single highlighted message row for that leg. Helpers
 * such as CreateRowWithProperties, createSiteCell and createLineCell build the cells and report
 * differences, and the footer run reads "No Difference" when no row was added.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison
    {
        #region PRIVATE METHODS

        /// <summary>
        /// Rebuilds the whole table on each call: one pass per orientation, with each site's leg
        /// looked up independently, so the legs are paired by orientation and not by list order.
        /// </summary>
        private void populateLaneChangeDataTable()
        {
            // Set whenever any row is added for any orientation; at the end it decides whether the
            // footer shows "No Difference".
            bool isData = false;
            TableRowGroup rowGroup = FindName("rowGroupLaneChangeData") as TableRowGroup;

            // Clearing first makes a repeated call rebuild the table instead of appending a second
            // copy of every row.
            rowGroup.Rows.Clear();
            // The column count is used as ColumnSpan so that message, header and separator rows
            // stretch across the full table width.
            int cols = (FindName("tableLaneChangeData") as Table).Columns.Count;

            // Orientations 0 to 7 are compared with the integer value of each leg's Orientation,
            // so a leg whose orientation falls outside that range is never reported.
            for (int orientation = 0; orientation < 8; orientation++)
            {
                Leg existingLeg = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                Leg otherLeg = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                // Neither site has a leg facing this way, so there is nothing to compare.
                if (existingLeg == null && otherLeg == null)
                {
                    continue;
                }

                IEnumerable<Leg_item> existingLegItems = null;

                if (existingLeg != null)
                {
                    existingLegItems = existingLeg.SortedLegItems;
                }

                IEnumerable<Leg_item> otherLegItems = null;

                if (otherLeg != null)
                {
                    otherLegItems = otherLeg.SortedLegItems;
                }

                if (existingLegItems == null && otherLegItems == null)
                {
                    continue;
                }

                // Underlying-model mode handles the leg entirely inside this block and then
                // continues, so the structural comparison below runs only when the flag is false.
                if (_compareUnderlyingModel)
                {
                    // One site has lane items for this orientation and the other has none, so no
                    // lane-by-lane comparison is possible and only the message row is shown.
                    if (existingLegItems == null || otherLegItems == null)
                    {
                        isData = true;
                        TableRow row = new TableRow();
                        // The orientation name comes from site 1's leg when it exists, otherwise
                        // from site 2's; the check above guarantees at least one leg is present.
                        row.Cells.Add(createHighLightedCell(string.Format("There are differences in the configuration of the approach lanes, exit lanes or strip islands in the {0} leg of the two Sites.",
                            existingLeg != null ? existingLeg.OrientationName : otherLeg != null ? otherLeg.OrientationName : ""), TextAlignment.Left, Brushes.Blue, true));
                        row.Cells[0].ColumnSpan = cols;
                        rowGroup.Rows.Add(row);
                        continue;
                    }

                    // Only site 1's lanes are walked in this mode; site 2's leg items are not read
                    // past the null check above.
                    foreach (Leg_item existingLegItem in existingLegItems.Where(l => l.IsLane))
                    {
                        bool removeHeader = true;

                        // Items that carry an approach lane are skipped, so only items whose lane
                        // is purely an exit lane are considered.
                        if (existingLegItem.ApproachLane != null)
                        {
                            continue;
                        }

                        Lane existingExitLane = existingLegItem.ExitLane;

                        // Only exit lanes with configuration 4 produce lane-change rows; every
                        // other configuration is skipped.
                        if (existingExitLane.Configuration != 4)
                        {
                            continue;
                        }

                        // The header is added before its movement-class rows so that it sits above
                        // them. It is removed again below if no class produced a change.
                        TableRow exitLaneHeaderRow = new TableRow();
                        TableCell cell = new TableCell(createLaneNameWithOriginAndSegTable(existingExitLane));
                        cell.ColumnSpan = cols;
                        cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        exitLaneHeaderRow.Cells.Add(cell);
                        rowGroup.Rows.Add(exitLaneHeaderRow);

                        // Classes come from site 1 only, and each class's lane-segment entry on
                        // Segment1 is found by matching the same movement-class object.
                        foreach (Movement_class movementClass in _site1.IncludedMovementClasses)
                        {
                            bool hasChanges = false;

                            Lane_segment_mc laneSegmentMC = existingExitLane.Segment1.SortedLaneSegmentMCs.Where(s => s.Movement_class == movementClass).FirstOrDefault();

                            TableRow row1 = new TableRow();
                            TableRow row2 = new TableRow();

                            row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                            // The display name is written for both rows from the same class
                            // object, since this mode shows a single site's model.
                            CreateRowWithProperties(movementClass, movementClass, row1, row2, new string[] { "LongName_ForDisplay" });

                            // The segment entry is passed only when the left-change percentage
                            // applies to it, and the second site's argument is always null here. A
                            // true return marks the class as worth showing.
                            if (CreateRowWithProperties(laneSegmentMC != null && laneSegmentMC.IsPercent_change_to_left_applicable ? laneSegmentMC : null, null,
                                row1, row2, new string[] {
                                "Percent_change_to_left",
                            }))
                            {
                                hasChanges = true;
                            }

                            if (CreateRowWithProperties(laneSegmentMC != null && laneSegmentMC.IsPercent_change_to_right_applicable ? laneSegmentMC : null, null,
                                 row1, row2, new string[] {
                                "Percent_change_to_right",
                            }))
                            {
                                hasChanges = true;
                            }

                            // Only classes flagged by either percentage check get their two site
                            // rows plus a separator line; the rest are discarded.
                            if (hasChanges)
                            {
                                isData = true;
                                removeHeader = false;
                                rowGroup.Rows.Add(row1);
                                rowGroup.Rows.Add(row2);
                                TableRow separatorRow = new TableRow();
                                separatorRow.Cells.Add(createLineCell(cols));
                                rowGroup.Rows.Add(separatorRow);
                            }
                        }

                        if (removeHeader)
                        {
                            rowGroup.Rows.Remove(exitLaneHeaderRow);
                        }
                    }

                    continue;
                }

                // Structural comparison: any mismatch found below clears isSame, and the leg then
                // gets the highlighted message row after the loop.
                bool isSame = true;

                // Count() enumerates both sequences. Example: 4 items against 5 fails here without
                // looking at any individual position.
                if (existingLegItems == null || otherLegItems == null ||
                    existingLegItems.Count() != otherLegItems.Count())
                {
                    isSame = false;
                }
                else if (existingLeg != null && otherLeg != null)
                {
                    // Equal item totals can still hide a different split between approach lanes,
                    // exit lanes and islands, so each kind is counted separately.
                    if (existingLeg.SortedApproachLanes.Count() != otherLeg.SortedApproachLanes.Count()
                        || existingLeg.SortedExitLanes.Count() != otherLeg.SortedExitLanes.Count()
                        || existingLeg.SortedIslands.Count() != otherLeg.SortedIslands.Count()
                        )
                    {
                        isSame = false;
                    }
                    else
                    {
                        int position = 0;

                        // Positions are scanned upward from 0 and the scan stops at the first
                        // position missing from both legs, with a cap of 50. Example: items at
                        // positions 0, 1 and 2 in both legs give three passes, then position 3
                        // finds nothing and the loop breaks.
                        while (position < 50)
                        {
                            Leg_item existingLegItem = existingLeg.SortedLegItems.FirstOrDefault(i => i.Position == position);
                            Leg_item otherLegItem = otherLeg.SortedLegItems.FirstOrDefault(i => i.Position == position);

                            if (existingLegItem == null && otherLegItem == null)
                            {
                                break;
                            }

                            // An item at a position in one leg but not the other means the two
                            // layouts are arranged differently, even though their totals matched.
                            if (existingLegItem == null || otherLegItem == null)
                            {
                                isSame = false;
                                break;
                            }

                            bool isChanged = false;
                            bool removeHeader = true;

                            // These rows carry only the site names and are appended only through
                            // the isChanged check at the end of this position's pass.
                            TableRow rowSite1 = new TableRow();
                            TableRow rowSite2 = new TableRow();

                            rowSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            rowSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                            // A lane facing an island at the same position is a layout difference.
                            // The break ends the scan but keeps any rows already emitted for
                            // earlier positions.
                            if (existingLegItem.IsLane != otherLegItem.IsLane)
                            {
                                isSame = false;
                                break;
                            }

                            if (existingLegItem.IsLane && otherLegItem.IsLane)
                            {
                                // One lane has an exit lane and the other does not, which the code
                                // treats as a layout mismatch.
                                if ((existingLegItem.ExitLane == null) != (otherLegItem.ExitLane == null))
                                {
                                    isSame = false;
                                    break;
                                }

                                if (existingLegItem.ExitLane != null && otherLegItem.ExitLane != null)
                                {
                                    Lane existingExitLane = existingLegItem.ExitLane;
                                    Lane otherExitLane = otherLegItem.ExitLane;

                                    // The lane is reported when either site's exit lane has
                                    // configuration 4, but the header is always built from site
                                    // 1's exit lane.
                                    if (existingExitLane.Configuration == 4 || otherExitLane.Configuration == 4)
                                    {
                                        TableRow exitLaneHeaderRow = new TableRow();
                                        TableCell cell = new TableCell(createLaneNameWithOriginAndSegTable(existingExitLane));
                                        cell.ColumnSpan = cols;
                                        cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                        exitLaneHeaderRow.Cells.Add(cell);
                                        rowGroup.Rows.Add(exitLaneHeaderRow);

                                        // Loop processing movement classes, lane segments
                                        for (int id = 1; id <= 12; id++)
                                        {
                                            // Movement classes are paired across the two sites by
                                            // ID, from 1 to 12, and isChanged is reset for each
                                            // ID.
                                            isChanged = false;

                                            Movement_class existingMovementClass = _site1.IncludedMovementClasses.FirstOrDefault(m => m.ID == id);
                                            Movement_class otherMovementClass = _site2.IncludedMovementClasses.FirstOrDefault(m => m.ID == id);

                                            // Only included lane-segment entries on Segment1 are
                                            // searched, matched through their movement class's ID.
                                            Lane_segment_mc existingLaneSegmentMC = existingExitLane.Segment1.SortedIncludedLaneSegmentMCs.Where(s => s.Movement_class.ID == id).FirstOrDefault();
                                            Lane_segment_mc otherLaneSegmentMC = otherExitLane.Segment1.SortedIncludedLaneSegmentMCs.Where(s => s.Movement_class.ID == id).FirstOrDefault();

                                            // Neither site includes this class, so it has no row.
                                            if (existingMovementClass == null && otherMovementClass == null)
                                            {
                                                continue;
                                            }

                                            // Neither exit lane has a segment entry for this
                                            // class, so there are no percentages to compare.
                                            if (existingLaneSegmentMC == null && otherLaneSegmentMC == null)
                                            {
                                                continue;
                                            }

                                            TableRow row1 = new TableRow();
                                            TableRow row2 = new TableRow();

                                            row1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                                            row2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                                            // Each row shows its own site's class name; a site
                                            // that does not include the class passes null.
                                            CreateRowWithProperties(existingMovementClass != null ? existingMovementClass : null,
                                                otherMovementClass != null ? otherMovementClass : null,
                                                row1, row2,
                                                new string[]  { "LongName_ForDisplay",
                                                });

                                            // A site's entry is passed only when the left-change
                                            // percentage applies to it, so an entry that applies
                                            // on one side only is compared against null.
                                            if (CreateRowWithProperties(existingLaneSegmentMC != null && existingLaneSegmentMC.IsPercent_change_to_left_applicable ? existingLaneSegmentMC : null,
                                                otherLaneSegmentMC != null && otherLaneSegmentMC.IsPercent_change_to_left_applicable ? otherLaneSegmentMC : null,
                                                row1, row2, new string[] {
                                                "Percent_change_to_left",
                                            }))
                                            {
                                                isChanged = true;
                                            }

                                            if (CreateRowWithProperties(existingLaneSegmentMC != null && existingLaneSegmentMC.IsPercent_change_to_right_applicable ? existingLaneSegmentMC : null,
                                                otherLaneSegmentMC != null && otherLaneSegmentMC.IsPercent_change_to_right_applicable ? otherLaneSegmentMC : null,
                                                 row1, row2, new string[] {
                                                "Percent_change_to_right",
                                            }))
                                            {
                                                isChanged = true;
                                            }

                                            // Both site rows and a separator are emitted only when
                                            // at least one of the two percentage checks for this
                                            // ID reported a change.
                                            if (isChanged)
                                            {
                                                isData = true;
                                                removeHeader = false;
                                                rowGroup.Rows.Add(row1);
                                                rowGroup.Rows.Add(row2);
                                                TableRow separatorRow = new TableRow();
                                                separatorRow.Cells.Add(createLineCell(cols));
                                                rowGroup.Rows.Add(separatorRow);
                                            }
                                        }

                                        // No movement class under this exit lane produced rows, so
                                        // its header is taken out again to avoid an empty heading.
                                        if (removeHeader)
                                        {
                                            rowGroup.Rows.Remove(exitLaneHeaderRow);
                                        }
                                    }
                                }
                            }

                            // isChanged holds the value left by the last ID processed in the
                            // movement-class loop. When it is true, the name-only site rows and a
                            // separator are appended.
                            if (isChanged)
                            {
                                isData = true;
                                rowGroup.Rows.Add(rowSite1);
                                rowGroup.Rows.Add(rowSite2);
                                TableRow separatorRow = new TableRow();
                                separatorRow.Cells.Add(createLineCell(cols));
                                rowGroup.Rows.Add(separatorRow);
                            }

                            position++;
                        }
                    }
                }

                // The message row is added after any rows already emitted for earlier positions of
                // this leg, and it uses the same orientation-name fallback as the underlying-model
                // branch.
                if (!isSame)
                {
                    isData = true;
                    TableRow row = new TableRow();
                    row.Cells.Add(createHighLightedCell(string.Format("There are differences in the configuration of the approach lanes, exit lanes or strip islands in the {0} leg of the two Sites.",
                        existingLeg != null ? existingLeg.OrientationName : otherLeg != null ? otherLeg.OrientationName : ""), TextAlignment.Left, Brushes.Blue, true));
                    row.Cells[0].ColumnSpan = cols;
                    rowGroup.Rows.Add(row);
                }
            }

            (FindName("runLaneChangeFooter") as Run).Text = isData ? "" : "No Difference";
            // Padding is applied once, after every row is in place, so it reaches the header,
            // message and separator rows as well.
            applyRowLeftRightPadding(rowGroup);
        }
        #endregion
    }
}
