/*
 * Builds the merge-analysis part of a two-site input comparison report by appending rows to the
 * given row group. For each of eight leg orientations found in either site, it adds a leg header
 * row. It then pairs exit lanes by lane number, or, when comparing the underlying model, pairs
 * each site-1 lane with leg2's first exit lane. CreateRowWithProperties fills two per-site rows
 * with the compared properties. A lane pair's rows and a separator line are kept only when a
 * compared property differs, and a leg header left with no kept lanes is removed again.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// The differs argument is only ever set to true here, never cleared, so a true input is
        /// returned as true even when this section finds no difference.
        /// </summary>
        private bool populateMergeAnalysisDataTable(TableRowGroup rowGroupMergeAnalysis, int columnCount, bool differs)
        {
            // These rows and lane exits are declared once and reassigned for each lane pair, so
            // nothing carries over between pairs except the saved identity fields.
            TableRow rowSite1Name = null;
            TableRow rowSite2Name = null;
            Lane_exit lane_exit1 = null;
            Lane_exit lane_exit2 = null;
            bool different = false;

            // Orientation values 0 to 7 are matched against each leg's Orientation cast to int,
            // taking the first match in SortedLegs.
            for (int orientation = 0; orientation < 8; orientation++)
            {
                // The leg header row is removed again if no lane of this leg differs.
                bool legRowUnused = true;

                // Check for this leg orientation in each site to obtain instances of legs.

                Leg leg1 = _site1.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);
                Leg leg2 = _site2.SortedLegs.FirstOrDefault(leg => (int)leg.Orientation == orientation);

                // If the leg doesn't exist in either site, proceed to the next leg orientation

                if (leg1 == null && leg2 == null) continue;

                TableRow rowOneWay = CheckOneWayDirection(orientation, false);
                TableRow rowLeg = new TableRow();

                // The header is built from leg1 when it exists and from leg2 otherwise, and spans
                // every column.
                TableCell cellLeg = new TableCell(createLegOrientNameTable(leg1 == null ? leg2 : leg1));
                cellLeg.ColumnSpan = columnCount;
                cellLeg.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                rowLeg.Cells.Add(cellLeg);
                rowGroupMergeAnalysis.Rows.Add(rowLeg);

                // A one-way row replaces the whole lane comparison for this leg and counts as a
                // difference; the continue also skips the header removal at the end, so the header
                // stays above it.
                if (rowOneWay != null)
                {
                    rowGroupMergeAnalysis.Rows.Add(rowOneWay);
                    differs = true;
                    continue;
                }

                // Defaults used when no site-2 lane is found: lane number 0, type 0, control type
                // 0, configuration 1.
                int savedLaneno = 0;
                int savedType = 0;
                int savedControlType = 0;
                int savedConfiguration = 1;

                // Exit lanes are matched by Laneno 0 to 19; higher numbers are never
                // compared.
                for (int lanenum = 0; lanenum < 20; lanenum++)
                {
                    bool fullLengthLane1 = false;
                    bool fullLengthLane2 = false;

                    // Find the exit lane on each leg with this Exit lane number.

                    Lane lane1 = leg1?.SortedExitLanes.FirstOrDefault(lane => lane.Laneno == lanenum);
                    // In underlying-model mode lane2 ignores lanenum and is always leg2's first
                    // sorted exit lane, so site-1 lanes 0, 1 and 2 are each compared against that
                    // same lane.
                    Lane lane2 = _compareUnderlyingModel
                        ? leg2?.SortedExitLanes.FirstOrDefault()
                        : leg2?.SortedExitLanes.FirstOrDefault(lane => lane.Laneno == lanenum);

                    if (lane1 == null && lane2 == null) continue;

                    if (_compareUnderlyingModel)
                    {
                        // In this mode only site-1 lanes drive the comparison; a lane present only
                        // in site 2 is skipped.
                        if (lane1 == null) continue;

                        // The identity fields are captured before the comparison so they can be
                        // written back onto this lane at the end of the iteration.
                        if (lane2 != null)
                        {
                            savedConfiguration = lane2.Configuration;
                            savedLaneno = lane2.Laneno;
                            savedType = lane2.Type;
                            savedControlType = lane2.Control_type;
                        }

                        lane_exit1 = lane1.LaneExit;
                        lane_exit2 = lane2?.LaneExit;

                        different = false;

                        rowSite1Name = new TableRow();
                        rowSite2Name = new TableRow();

                        rowSite1Name.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        rowSite2Name.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                    }
                    else
                    {
                        if (lane2 != null)
                        {
                            // Remembers this lane's identity fields, as the underlying-model
                            // path above does; only that path writes them back.
                            savedConfiguration = lane2.Configuration;
                            savedLaneno = lane2.Laneno;
                            savedType = lane2.Type;
                            savedControlType = lane2.Control_type;
                        }

                        lane_exit1 = lane1?.LaneExit;
                        lane_exit2 = lane2?.LaneExit;

                        // This skip applies only outside underlying-model mode; there, a pair
                        // proceeds even when both lane exits are null.
                        if (lane_exit1 == null && lane_exit2 == null) continue;

                        different = false;

                        rowSite1Name = new TableRow();
                        rowSite2Name = new TableRow();

                        // Display the site name (first lane only)
                        rowSite1Name.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        rowSite2Name.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        // Two full-length exit lanes are not compared.

                        if (lane1 != null && !lane1.isShortOrSegmented && lane2 != null && !lane2.isShortOrSegmented)
                            continue;

                        // When only one side is full-length, that side is blanked so just the
                        // other side's values are compared, and it is flagged so its row later
                        // shows the note.
                        if (lane1 != null && !lane1.isShortOrSegmented)
                        {
                            lane1 = null;
                            lane_exit1 = null;
                            fullLengthLane1 = true;
                        }
                    }

                    // This runs in both modes, so in underlying-model mode the site-2 lane can be
                    // blanked while a full-length lane1 is still compared.
                    if (lane2 != null && !lane2.isShortOrSegmented)
                    {
                        lane2 = null;
                        lane_exit2 = null;
                        fullLengthLane2 = true;
                    }

                    // The result of this call is ignored, so a differing lane number alone never
                    // makes the pair count as different.
                    CreateRowWithProperties(lane1, lane2, rowSite1Name, rowSite2Name, "Laneno_ForDisplay|Exit Lane {0}");

                    // In underlying-model mode site 1's segment is passed on both sides.
                    if (CreateRowWithProperties(lane1?.Segment1,
                            _compareUnderlyingModel ? lane1?.Segment1 : lane2?.Segment1,
                            rowSite1Name, rowSite2Name, "String_Overflow_merge_lane_num_1"))
                    {
                        different = true;
                    }

                    // Is_merge_applied is compared before the lane exits without a merge are
                    // nulled below, so a merge applied on only one side still reaches this
                    // comparison.
                    if (CreateRowWithProperties(lane_exit1, lane_exit2, rowSite1Name, rowSite2Name, "Is_merge_applied"))
                    {
                        different = true;
                    }

                    // Merge details are only compared for lane exits with a merge applied.

                    if (lane_exit1 != null && !lane_exit1.Is_merge_applied)
                        lane_exit1 = null;

                    if (lane_exit2 != null && !lane_exit2.Is_merge_applied)
                        lane_exit2 = null;

                    if (CreateRowWithProperties(lane_exit1, lane_exit2, rowSite1Name, rowSite2Name, "Merge_type|enumMergeType"))
                    {
                        different = true;
                    }

                    // The merge parameter property names are passed together as one array in a
                    // single call.
                    List<string> compare = new List<string>
                    {
                        "Percent_opposing_shortlane", "Percent_opposing_mergelane",
                        "Critical_gap", "Followup_headway", "Minimum_departures"
                    };

                    if (CreateRowWithProperties(lane_exit1?.CurrentLaneExitMergeParam, lane_exit2?.CurrentLaneExitMergeParam,
                            rowSite1Name, rowSite2Name, compare.ToArray()))
                    {
                        different = true;
                    }

                    string note = "This lane is a full-length exit lane.";

                    // The compared cells are cleared and replaced by the site name and the note
                    // spanning three columns: red for site 1, blue for site 2. The row is still
                    // added only if something differed.
                    if (fullLengthLane1)
                    {
                        rowSite1Name.Cells.Clear();
                        rowSite1Name.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        rowSite1Name.Cells.Add(createHighLightedCell(note, TextAlignment.Left, Brushes.Red, false));
                        rowSite1Name.Cells[1].ColumnSpan = 3;
                    }

                    if (fullLengthLane2)
                    {
                        rowSite2Name.Cells.Clear();
                        rowSite2Name.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        rowSite2Name.Cells.Add(createHighLightedCell(note, TextAlignment.Left, Brushes.Blue, false));
                        rowSite2Name.Cells[1].ColumnSpan = 3;
                    }

                    // Puts the saved lane number, type, control type and configuration back onto
                    // the first exit lane of leg2, restoring values captured earlier for this lane;
                    // the defaults are 0, 0, 0 and configuration 1.
                    if (_compareUnderlyingModel)
                    {
                        // The lane is fetched again because lane2 may have been set to null above.
                        lane2 = leg2?.SortedExitLanes.FirstOrDefault();
                        if (lane2 != null)
                        {
                            lane2.Laneno = savedLaneno;
                            lane2.Type = savedType;
                            lane2.Control_type = savedControlType;
                            lane2.Configuration = savedConfiguration;
                        }
                    }

                    // When anything differed, both site rows and a separator line spanning
                    // columnCount are appended; otherwise the pair's rows are discarded.
                    if (different)
                    {
                        differs = true;
                        legRowUnused = false;

                        rowGroupMergeAnalysis.Rows.Add(rowSite1Name);
                        rowGroupMergeAnalysis.Rows.Add(rowSite2Name);

                        TableRow rowGap = new TableRow();
                        rowGap.Cells.Add(createLineCell(columnCount));
                        rowGroupMergeAnalysis.Rows.Add(rowGap);
                    }
                }

                // The header was added before the lane loop so that it precedes its lanes; it is
                // removed here when no lane pair under it was kept.
                if (legRowUnused)
                    rowGroupMergeAnalysis.Rows.Remove(rowLeg);
            }

            return differs;
        }
    }
}
