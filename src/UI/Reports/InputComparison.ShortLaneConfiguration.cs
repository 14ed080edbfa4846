/*
 * Builds the short-lane configuration part of a report that compares two sites, listing for each
 * leg orientation only the lane positions whose approach or exit lane configuration differs.
 * populateLaneConfigurationShort2SegTable clears a named row group and then walks the
 * orientations. For each one it adds a leg header row, followed either by a one-way direction row
 * from CheckOneWayDirection or by pairs of site rows filled through CreateRowWithProperties, each
 * pair closed by a separator line. Header rows that end up with nothing under them are removed
 * again. A footer run reports "No Difference" when nothing was kept, and padding is applied to the
 * finished row group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using static System.Windows.FontWeights;
using static System.Windows.TextAlignment;

namespace AlroVex.SI.UI.Reports;

public partial class InputComparison : BaseSite2FlowDocument
{
    /// <summary>
    /// Rebuilds the whole table from scratch on each call, so it can be called again after either
    /// site changes without leaving stale rows behind.
    /// </summary>
    private void populateLaneConfigurationShort2SegTable()
    {
        // Becomes true once any orientation adds a one-way direction row or a differing lane pair,
        // and it alone decides the footer text.
        var showDiff = false;

        (FindName("runSeg1LengthUnit") as Run).Text =
            Site.GetNumericDataItemsUnitsString("numericdataitem_lane_segment_length");
        (FindName("runSeg2LengthUnit") as Run).Text =
            Site.GetNumericDataItemsUnitsString("numericdataitem_lane_segment_length");

        // Clearing first means the FindName lookups below must resolve to the named row group and
        // table in this document, or the casts give null.
        var rowGroup = FindName("rowGroupLaneConfigShort2Seg") as TableRowGroup;
        rowGroup.Rows.Clear();
        // The column count is used both as the span of the leg header cell and as the span of the
        // separator line, so both stretch across the full table width.
        var totalColumns = (FindName("tableLaneConfigShort2Seg") as Table).Columns.Count;

        // Orientation values 0 to 7 are matched by their int cast, so any leg whose orientation
        // casts outside this range never appears in the table.
        for(var orientation1 = 0; orientation1 < 8; orientation1++)
        {
            var removeHeaderRow = true;
            // Either site may lack a leg at this orientation, and the header then takes its name
            // from whichever leg exists.
            var legItemSite1 = _site1.SortedLegs.FirstOrDefault(leg1 => (int)leg1.Orientation == orientation1);
            var legItemSite2 = _site2.SortedLegs.FirstOrDefault(leg2 => (int)leg2.Orientation == orientation1);

            // Both empty
            if((legItemSite1 == null) && (legItemSite2 == null))
            {
                continue;
            }

            // A non-null row here replaces the whole lane comparison for this orientation.
            var approachRow = CheckOneWayDirection(orientation1, true);

            var tableRow = new TableRow();
            var tableCell = new TableCell(createLegOrientNameTable(legItemSite1 ?? legItemSite2))
            {
                ColumnSpan = totalColumns
            };
            tableCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
            tableRow.Cells.Add(tableCell);
            rowGroup.Rows.Add(tableRow);

            // The continue skips the removeHeaderRow check at the end, so the header stays above
            // the one-way row even though removeHeaderRow is still true.
            if(approachRow != null)
            {
                rowGroup.Rows.Add(approachRow);
                showDiff = true;
                continue;
            }

            // When only one site has this leg, no positions are compared, and the header row is
            // removed again further down.
            if((legItemSite1 != null) && (legItemSite2 != null))
            {
                // Positions are scanned from 0 upward and the scan stops at the first position
                // where neither site has an item. For example, if site 1 has items at 0, 1 and 2
                // and site 2 only at 0 and 1, position 2 is skipped and position 3 ends the loop.
                for(var position = 0; position < 50; position++)
                {
                    var lanesAtSite_Site1 = legItemSite1.SortedLegItems.FirstOrDefault(lane1 => (int)lane1.Leg.Orientation == orientation1 && lane1.Position == position);
                    var lanesAtSite_Site2 = legItemSite2.SortedLegItems.FirstOrDefault(lane2 => (int)lane2.Leg.Orientation == orientation1 && lane2.Position == position);

                    if((lanesAtSite_Site1 == null) && (lanesAtSite_Site2 == null))
                    {
                        break;
                    }

                    // A position present at only one site is skipped rather than reported, and the
                    // scan goes on to the next position.
                    if((lanesAtSite_Site1 == null) || (lanesAtSite_Site2 == null))
                    {
                        continue;
                    }

                    var showDiffAtPosition = false;
                    List<string> labels = null;
                    // Both rows are built before it is known whether they differ, and they are
                    // simply dropped at the continue below if no compared property differs.
                    var firstRow = new TableRow();
                    var secondRow = new TableRow();
                    firstRow.Cells.Add(createSiteCell(_site1.Name, Left, FontWeights.Bold));
                    secondRow.Cells.Add(createSiteCell(_site2.Name, Left, FontWeights.Bold));

                    // Lane
                    if(lanesAtSite_Site1.IsLane != lanesAtSite_Site2.IsLane)
                    {
                        // A mismatch in lane type, like the approach-or-exit mismatch below, ends
                        // the scan of this leg entirely rather than skipping just this position.
                        break;
                    }

                    if(lanesAtSite_Site1.IsLane == false)
                    {
                        continue;
                    }

                    if((lanesAtSite_Site1.ApproachLane == null) != (lanesAtSite_Site2.ApproachLane == null))
                    {
                        break;
                    }

                    // Because the check above already ensured both sides agree on having an
                    // approach lane, testing only site 1 is enough to choose the branch.
                    if(lanesAtSite_Site1.ApproachLane != null)
                    {
                        // App Lanes
                        if((lanesAtSite_Site1.ApproachLane.LaneConfiguration != enumSILaneConfigurations.Normal) ||
                           (lanesAtSite_Site2.ApproachLane.LaneConfiguration != enumSILaneConfigurations.Normal))
                        {
                            // A true return from CreateRowWithProperties marks this position as
                            // differing; the labels are passed to it as an array.
                            labels = new List<string> { "Laneno_ForDisplay|App. Lane {0}", "Configuration|enumLaneConfig" };
                            if(CreateRowWithProperties(lanesAtSite_Site1.Lane, lanesAtSite_Site2.Lane, firstRow, secondRow, labels.ToArray()))
                            {
                                showDiffAtPosition = true;
                            }

                            // A site whose configuration is Normal passes null for Segment1. For
                            // example, with site 1 Normal and site 2 TwoSegment, the comparison is
                            // null against site 2's Segment1.
                            labels = new List<string> { "Length", "String_Overflow_merge_lane_num_1" };
                            if(CreateRowWithProperties(
                                   lanesAtSite_Site1.ApproachLane.LaneConfiguration == enumSILaneConfigurations.Normal ? null : lanesAtSite_Site1.Lane.Segment1,
                                   lanesAtSite_Site2.ApproachLane.LaneConfiguration == enumSILaneConfigurations.Normal ? null : lanesAtSite_Site2.Lane.Segment1,
                                   firstRow, secondRow, labels.ToArray()))
                            {
                                showDiffAtPosition = true;
                            }

                            // The Segment2 row gets the "Length" label only when at least one side
                            // is TwoSegment, and otherwise a blank label.
                            if((lanesAtSite_Site1.ApproachLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment) ||
                               (lanesAtSite_Site2.ApproachLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment))
                            {
                                labels = new List<string> { "Length" };
                            }
                            else
                            {
                                labels = new List<string> { "" };
                            }

                            // Segment2 is passed only for a TwoSegment side and null otherwise, so
                            // a Normal side and a one-segment side both compare as null here.
                            if(CreateRowWithProperties(
                                   lanesAtSite_Site1.ApproachLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment ? lanesAtSite_Site1.Lane.Segment2 : null,
                                   lanesAtSite_Site2.ApproachLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment ? lanesAtSite_Site2.Lane.Segment2 : null,
                                   firstRow, secondRow, labels.ToArray()))
                            {
                                showDiffAtPosition = true;
                            }
                        }
                    }
                    else
                    {
                        // Exit Lanes
                        if((lanesAtSite_Site1.ExitLane.LaneConfiguration != enumSILaneConfigurations.Normal) ||
                           (lanesAtSite_Site2.ExitLane.LaneConfiguration != enumSILaneConfigurations.Normal))
                        {
                            labels = new List<string> { "Laneno_ForDisplay|Exit Lane {0}", "Configuration|enumLaneConfig" };
                            if(CreateRowWithProperties(lanesAtSite_Site1.Lane, lanesAtSite_Site2.Lane, firstRow, secondRow, labels.ToArray()))
                            {
                                showDiffAtPosition = true;
                            }

                            labels = new List<string> { "Length" };
                            if(CreateRowWithProperties(
                                   lanesAtSite_Site1.ExitLane.LaneConfiguration == enumSILaneConfigurations.Normal ? null : lanesAtSite_Site1.Lane.Segment1,
                                   lanesAtSite_Site2.ExitLane.LaneConfiguration == enumSILaneConfigurations.Normal ? null : lanesAtSite_Site2.Lane.Segment1,
                                   firstRow, secondRow, labels.ToArray()))
                            {
                                showDiffAtPosition = true;
                            }

                            // Only site 1's configuration is tested here, and the call passes
                            // Segment1 of each side with a blank label.
                            if(lanesAtSite_Site1.ExitLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment)
                            {
                                labels = new List<string> { "" };
                                if(CreateRowWithProperties(
                                       lanesAtSite_Site1.ExitLane.LaneConfiguration == enumSILaneConfigurations.Normal ? null : lanesAtSite_Site1.Lane.Segment1,
                                       lanesAtSite_Site2.ExitLane.LaneConfiguration == enumSILaneConfigurations.Normal ? null : lanesAtSite_Site2.Lane.Segment1,
                                       firstRow, secondRow, labels.ToArray()))
                                {
                                    showDiffAtPosition = true;
                                }
                            }

                            if((lanesAtSite_Site1.ExitLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment) ||
                               (lanesAtSite_Site2.ExitLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment))
                            {
                                labels = new List<string> { "Length" };
                            }
                            else
                            {
                                labels = new List<string> { "" };
                            }

                            if(CreateRowWithProperties(
                                   lanesAtSite_Site1.ExitLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment ? lanesAtSite_Site1.Lane.Segment2 : null,
                                   lanesAtSite_Site2.ExitLane.LaneConfiguration == enumSILaneConfigurations.TwoSegment ? lanesAtSite_Site2.Lane.Segment2 : null,
                                   firstRow, secondRow, labels.ToArray()))
                            {
                                showDiffAtPosition = true;
                            }
                        }
                    }

                    // Positions whose comparisons all returned false add nothing to the row group.
                    if(showDiffAtPosition == false)
                    {
                        continue;
                    }

                    // Keeping even one differing position stops the leg header from being removed
                    // after the position loop.
                    showDiff = true;
                    removeHeaderRow = false;

                    rowGroup.Rows.Add(firstRow);
                    rowGroup.Rows.Add(secondRow);
                    var row = new TableRow();
                    // The separator row spans all table columns and closes off each kept pair of
                    // site rows.
                    row.Cells.Add(createLineCell(totalColumns));
                    rowGroup.Rows.Add(row);
                }
            }

            // The header was added before its content was known, so it is taken out again when no
            // position under it was kept.
            if(removeHeaderRow)
            {
                rowGroup.Rows.Remove(tableRow);
            }
        }

        (FindName("runLaneConfigShortFooter") as Run).Text = showDiff ? "" : "No Difference";
        // Padding is applied last so that it reaches every row added above, headers and separators
        // included.
        applyRowLeftRightPadding(rowGroup);
    }
}
