/*
 * Builds two tables of a flow-document input report from the Site model, clearing each row group
 * first so a repeated call rebuilds rather than appends. The lane configuration table walks the
 * sorted legs, adds a header row spanning every column for each leg that has a lane not marked
 * absent, then adds one row per leg item with lane number, configuration, segment lengths,
 * overflow merge lane, display IDs and colours. The approach lane disciplines table adds a header
 * row per approach lane that has possible movements, then one row per movement. Both depend on
 * named XAML elements found with FindName and cast with as, so each name must exist or the
 * dereference throws.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Runtime.CompilerServices;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputReport.xaml
    /// </summary>
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Fills the lane configuration table; every data row gets nine cells so columns line up,
        /// with the NA string standing in for values a lane does not have.
        /// </summary>
        private void populateLaneConfigurationShort2SegTable()
        {
            // Both segment length headers show the same unit string, since both lengths use the
            // lane segment length data item.
            Run runSeg1LengthUnit = FindName("runSeg1LengthUnit") as Run;
            runSeg1LengthUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_segment_length");

            Run runSeg2LengthUnit = FindName("runSeg2LengthUnit") as Run;
            runSeg2LengthUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_lane_segment_length");

            TableRowGroup rowGroupLaneConfigShort2Seg = FindName("rowGroupLaneConfigShort2Seg") as TableRowGroup;
            // Clearing first keeps a second call from appending a duplicate set of rows.
            rowGroupLaneConfigShort2Seg.Rows.Clear();

            // The column count is read from the table so the leg header cell below can span the
            // whole row.
            int tableColumnCount = (FindName("tableLaneConfigShort2Seg") as Table).Columns.Count;

            foreach (Leg leg in Site.SortedLegs)
            {
                // Deferred LINQ query, so Count() and the foreach below each enumerate it again in
                // Position order.
                var orderedLegItems = from i in leg.Leg_items orderby i.Position select i;

                // Legs whose approach and exit lanes are all absent get no header and no rows.
                if (leg.ApproachLanes.Any(i => i.Configuration != (int)enumLaneConfiguration.kAbsent) ||
                    leg.ExitLanes.Any(i => i.Configuration != (int)enumLaneConfiguration.kAbsent))
                {
                    // A leg that qualifies but has no items is skipped before its header row is
                    // added.
                    if (orderedLegItems == null || orderedLegItems.Count() <= 0) continue;

                    var rowLeg = new TableRow();
                    var cellLegName = new TableCell(createLegOrientNameTable(leg))
                    {
                        ColumnSpan = tableColumnCount,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };
                    rowLeg.Cells.Add(cellLegName);
                    rowGroupLaneConfigShort2Seg.Rows.Add(rowLeg);

                    foreach (Leg_item legItem in orderedLegItems)
                    {
                        // A row is created for every item; when the lane is absent or the item has
                        // neither lane, it is still added at the end with no cells.
                        TableRow rowLegItem = new TableRow();

                        if (legItem.ApproachLane != null)
                        {
                            Lane approachLane = legItem.ApproachLane;
                            // Laneno is zero-based and shown one-based, so Laneno 0 appears as
                            // lane 1.
                            int approachLaneNum = legItem.ApproachLane.Laneno + 1;

                            if (approachLane.Configuration != (int)enumLaneConfiguration.kAbsent)
                            {
                                rowLegItem.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputApproachLaneNumber") as string, approachLaneNum), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                // The resource key is built from the integer configuration value,
                                // so each configuration value needs a matching resource or the
                                // cell gets null text.
                                rowLegItem.Cells.Add(createValueCell(TryFindResource($"enumLaneConfig_{approachLane.Configuration}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                rowLegItem.Cells.Add(createValueCell(approachLane.Segment1.Length.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                // The overflow merge lane number is likewise shown one-based.
                                rowLegItem.Cells.Add(createValueCell(string.Format("{0}", approachLane.Segment1.Overflow_merge_lane_num_1 + 1), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                rowLegItem.Cells.Add(createValueCell(approachLane.Segment1.Display_id, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                rowLegItem.Cells.Add(createValueCellColor(ConvertIntToColor(approachLane.Segment1.Colour)));

                                // Six cells come from segment 1; this branch adds three more from
                                // segment 2 or three NA cells, giving nine in total.
                                if (approachLane.Configuration == (int)enumLaneConfiguration.kTwoSegment)
                                {
                                    rowLegItem.Cells.Add(createValueCell(approachLane.Segment2.Length.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCell(approachLane.Segment2.Display_id, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCellColor(ConvertIntToColor(approachLane.Segment2.Colour)));
                                }
                                else
                                {
                                    // The NA cells hold the segment 2 length, display ID and
                                    // colour columns when the lane has only one segment.
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                            }
                        }
                        else if (legItem.ExitLane != null)
                        {
                            Lane exitLane = legItem.ExitLane;
                            int exitLaneNum = legItem.ExitLane.Laneno + 1;

                            if (exitLane.Configuration != (int)enumLaneConfiguration.kAbsent)
                            {
                                // Contraflow exit lanes get a literal " (Contraflow)" suffix
                                // appended after the formatted resource text.
                                if (exitLane.IsContraflowLane)
                                {
                                    string exitLaneName = string.Format(TryFindResource("reportInputExitLaneNumber") as string, exitLaneNum) + " (Contraflow)";
                                    rowLegItem.Cells.Add(createValueCell(exitLaneName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    rowLegItem.Cells.Add(createValueCell(string.Format(TryFindResource("reportInputExitLaneNumber") as string, exitLaneNum), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                }

                                rowLegItem.Cells.Add(createValueCell(TryFindResource($"enumLaneConfig_{exitLane.Configuration}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                rowLegItem.Cells.Add(createValueCell(exitLane.Segment1.Length.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                // Unlike approach lanes, an exit lane shows its overflow merge
                                // lane only when it is not two-segment; a two-segment exit lane
                                // shows NA in that column.
                                if (exitLane.Configuration != (int)enumLaneConfiguration.kTwoSegment)
                                {
                                    rowLegItem.Cells.Add(createValueCell(string.Format("{0}", exitLane.Segment1.Overflow_merge_lane_num_1 + 1), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                }
                                else
                                {
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }

                                // Exit rows also reach nine cells: name, configuration, segment 1
                                // length, overflow or NA, display ID and colour, then three for
                                // segment 2.
                                rowLegItem.Cells.Add(createValueCell(exitLane.Segment1.Display_id, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                rowLegItem.Cells.Add(createValueCellColor(ConvertIntToColor(exitLane.Segment1.Colour)));

                                if (exitLane.Configuration == (int)enumLaneConfiguration.kTwoSegment)
                                {
                                    rowLegItem.Cells.Add(createValueCell(exitLane.Segment2.Length.ToString(), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCell(exitLane.Segment2.Display_id, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCellColor(ConvertIntToColor(exitLane.Segment2.Colour)));
                                }
                                else
                                {
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                    rowLegItem.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                }
                            }
                        }
                        // Added whether or not any cells were created, as noted above.
                        rowGroupLaneConfigShort2Seg.Rows.Add(rowLegItem);
                    }
                }

                // This runs inside the leg loop, so each pass pads every row in the group so far,
                // including rows from earlier legs.
                applyRowLeftRightPadding(rowGroupLaneConfigShort2Seg);
            }
        }

        /// <summary>
        /// Fills the approach lane disciplines table, grouping rows under a header for each
        /// approach lane rather than for each leg.
        /// </summary>
        private void populateApproachLaneDisciplines()
        {
            (FindName("runFreeQueueDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_free_queue_distance");

            TableRowGroup rowGroupApproachLaneDisciplines = FindName("rowGroupApproachLaneDisciplines") as TableRowGroup;
            // Cleared first so repeated calls rebuild the table.
            rowGroupApproachLaneDisciplines.Rows.Clear();

            int tableColumnCount = (FindName("tableApproachLaneDisciplines") as Table).Columns.Count;

            foreach (Leg leg in Site.SortedLegs)
            {
                foreach (Lane lane in leg.SortedApproachLanes)
                {
                    // Lanes with no possible movements are skipped entirely, header included.
                    if (!lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC.Any()) continue;

                    var rowLeg = new TableRow();
                    // The header cell spans all columns counted above and names the lane together
                    // with its origin.
                    var cellLegName = new TableCell(createApproachLaneNameWithFromOriginTable(lane))
                    {
                        ColumnSpan = tableColumnCount,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };
                    rowLeg.Cells.Add(cellLegName);
                    rowGroupApproachLaneDisciplines.Rows.Add(rowLeg);

                    foreach (Lane_approach_movement movement in lane.LaneApproach.SortedPossibleLaneApproachMovements_AllMC)
                    {
                        var row = new TableRow();
                        // The destination text comes from a resource keyed by the movement's
                        // Destination value.
                        row.Cells.Add(createValueCell(TryFindResource($"enumLegOrientation_{movement.Destination}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(movement.ODMovName, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // Free queue is shown only when the lane is shared and the movement has a
                        // movement class; otherwise the cell shows NA.
                        row.Cells.Add(createValueCell(lane.LaneApproach.IsShared && movement.HasMovMC ? movement.Free_queue.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        // Collects display IDs of movement classes that exist and are included,
                        // ordered by MC_class; for classes with IDs A then B the cell reads "A,
                        // B", and an empty string is shown when none match.
                        string tempMCs = "";
                        foreach (Lane_approach_movement_mc movementMc in from i in movement.CurrentVersionLaneApproachMovementMCs where i.Exists && i.Movement_class.Is_included orderby i.MC_class select i)
                        {
                            // The first ID is taken as is; each later one is prefixed with a comma
                            // and space.
                            if (tempMCs.Equals(""))
                                tempMCs = movementMc.Movement_class.Display_id;
                            else tempMCs += ", " + movementMc.Movement_class.Display_id;
                        }
                        row.Cells.Add(createValueCell(tempMCs, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        rowGroupApproachLaneDisciplines.Rows.Add(row);
                    }
                }
            }
            // Padding is applied once, after every lane and movement row has been added.
            applyRowLeftRightPadding(rowGroupApproachLaneDisciplines);
        }
    }
}
