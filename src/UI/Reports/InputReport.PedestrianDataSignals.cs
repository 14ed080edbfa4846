/*
 * Fills the pedestrian table of the signal report from the site's pedestrian movements. It clears
 * the row group and writes unit labels into the column headers. It then adds a row for the
 * diagonal crossing, followed by a full-width header for each leg that has pedestrian movements,
 * in sorted order, with that leg's main and slip lane crossing rows beneath it. Every movement row
 * has eleven cells in the same order as the header unit runs. A cell shows a value only when its
 * user flag or control condition allows it; otherwise it shows the _valueNAStr text. Left and
 * right padding is applied once, after every row has been added.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Populates the pedestrian movement data table in the Signal Report
        /// </summary>
        private void populatePedestrianMovDataSignalTable()
        {
            // These are declared up front but assigned only in the fallback message block at the
            // end of the method.
            TableRow messageRow;
            TableCell messageCell;

            // The lookups use `as`, so a missing or differently typed element yields null, and the
            // next line then throws NullReferenceException instead of failing quietly.
            TableRowGroup tableRowGroupPedestrians = FindName("rowGroupPedestriansSignal") as TableRowGroup;
            // Clearing first lets the method be called again without adding a second copy of every
            // row to the group.
            tableRowGroupPedestrians.Rows.Clear();
            Table tablePedestriansLegPresent = FindName("tablePedestriansSignal") as Table;
            // The column count is read once so that the leg header and message cells can span the
            // full table width, whatever number of columns the markup defines.
            int tableColumnCount = tablePedestriansLegPresent.Columns.Count;


            ((Run)FindName("runPedRou_CrossingDistanceUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_distance");
            ((Run)FindName("runPedRou_ConflictZoneLengthUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_conflict_zone_length");
            ((Run)FindName("runPedRou_OppngPedFacUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("");
            ((Run)FindName("runPedRou_DegSatnUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
            ((Run)FindName("runPedRou_SaturationFlowUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_saturation_flow_peds");
            ((Run)FindName("runPedRou_WalkingSpeedUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
            ((Run)FindName("runPedRou_AppTravDistanceUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_peds");
            ((Run)FindName("runPedRou_DownstrDistanceUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_peds");
            ((Run)FindName("runPedRou_QueueSpaceUnitSignal")).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space_ped");



            // Populate Diagonal Crossing Table Row
            if (Site.MovementPedDiagonalCrossing != null && Site.MovementPedDiagonalCrossing.Exists)
            {

                // The cell order is: label, Display_id, crossing distance, conflict zone length,
                // opposing factor, degree of saturation, then five numeric cells. Crossing
                // distance and degree of saturation show only when their _user flags are set.
                // Conflict zone length and opposing factor stay _valueNAStr, because only the slip
                // lane row fills them.
                Movement_ped diMov = Site.MovementPedDiagonalCrossing;
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovDiagonalCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(diMov.Display_id, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell((diMov.Crossing_distance_user) ? diMov.Crossing_distance.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell((diMov.Practical_degree_of_saturation_user) ? diMov.Practical_degree_of_saturation.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                // The numeric columns go through createNumericValueCell with the same data item
                // key as their header run, rather than through ToString like the flag-gated
                // columns above.
                tableRow.Cells.Add(createNumericValueCell(diMov.Saturation_flow_rate, "numericdataitem_saturation_flow_peds"));
                tableRow.Cells.Add(createNumericValueCell(diMov.Walking_speed, "numericdataitem_ped_crossing_speed"));
                tableRow.Cells.Add(createNumericValueCell(diMov.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                tableRow.Cells.Add(createNumericValueCell(diMov.Exit_distance, "numericdataitem_downstream_distance_peds"));
                tableRow.Cells.Add(createNumericValueCell(diMov.Queue_space, "numericdataitem_queue_space_ped"));
                // This row is added right after the clear, so it sits first in the group in both
                // branches.
                tableRowGroupPedestrians.Rows.Add(tableRow);
            }
            else
            {
                // With no existing diagonal crossing, the row is still emitted with its label, and
                // every other cell is set to _valueNAStr. The cell count stays at eleven so the
                // table's columns remain aligned.
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovDiagonalCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRowGroupPedestrians.Rows.Add(tableRow);
            }



            // The order of Site.SortedLegs sets the order of the leg groups in the report.
            foreach (Leg leg in Site.SortedLegs)
            {
                if (!leg.HasPedMov)
                {
                    // Skipping here also bypasses the slip lane check further down, so a leg
                    // without HasPedMov gets neither a header nor a slip lane row.
                    continue;
                }

                // Add leg name as a table cell
                TableRow legRow = new TableRow();
                // The leg name cell spans every column so that it reads as a group heading above
                // that leg's movement rows.
                TableCell legCell = new TableCell(createLegOrientNameTable(leg))
                {
                    ColumnSpan = tableColumnCount,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };

                legRow.Cells.Add(legCell);
                // The header is added before the switch so that it precedes the crossing rows for
                // the same leg.
                tableRowGroupPedestrians.Rows.Add(legRow);

                // Signal only
                switch (leg.PedMainCrossingType)
                {
                    // Only crossing types 1 and 2 produce main crossing rows. Any other value adds
                    // nothing here, but the slip lane check after the switch still runs for the
                    // leg.
                    case 1: // Full Crossing
                        {
                            if (leg.MovementPedFullCrossing != null)
                            {
                                Movement_ped movement = leg.MovementPedFullCrossing;
                                TableRow tableRow = new TableRow();
                                // This row uses the same eleven-cell layout and flag rules as the
                                // diagonal row; only the label resource differs.
                                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovFullCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(movement.Display_id, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell((movement.Crossing_distance_user) ? movement.Crossing_distance.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell((movement.Practical_degree_of_saturation_user) ? movement.Practical_degree_of_saturation.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createNumericValueCell(movement.Saturation_flow_rate, "numericdataitem_saturation_flow_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Walking_speed, "numericdataitem_ped_crossing_speed"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Exit_distance, "numericdataitem_downstream_distance_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Queue_space, "numericdataitem_queue_space_ped"));
                                tableRowGroupPedestrians.Rows.Add(tableRow);
                            }
                            break;
                        }

                    case 2: // Two Stage
                        {
                            // Stage one
                            if (leg.MovementPedStage1 != null && leg.MovementPedStage1.Exists)
                            {
                                // Stage one and stage two are checked independently, so a leg can
                                // show either, both or neither stage row. When both exist, stage
                                // one is always added before stage two.
                                Movement_ped movement = leg.MovementPedStage1;
                                TableRow tableRow = new TableRow();
                                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(movement.Display_id, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell((movement.Crossing_distance_user) ? movement.Crossing_distance.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell((movement.Practical_degree_of_saturation_user) ? movement.Practical_degree_of_saturation.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createNumericValueCell(movement.Saturation_flow_rate, "numericdataitem_saturation_flow_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Walking_speed, "numericdataitem_ped_crossing_speed"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Exit_distance, "numericdataitem_downstream_distance_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Queue_space, "numericdataitem_queue_space_ped"));
                                tableRowGroupPedestrians.Rows.Add(tableRow);
                            }

                            // Stage Two
                            if (leg.MovementPedStage2 != null && leg.MovementPedStage2.Exists)
                            {
                                // This row has the same layout as the stage one row, with only the
                                // label resource and the source movement changed.
                                Movement_ped movement = leg.MovementPedStage2;
                                TableRow tableRow = new TableRow();
                                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(movement.Display_id, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell((movement.Crossing_distance_user) ? movement.Crossing_distance.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createValueCell((movement.Practical_degree_of_saturation_user) ? movement.Practical_degree_of_saturation.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                tableRow.Cells.Add(createNumericValueCell(movement.Saturation_flow_rate, "numericdataitem_saturation_flow_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Walking_speed, "numericdataitem_ped_crossing_speed"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Exit_distance, "numericdataitem_downstream_distance_peds"));
                                tableRow.Cells.Add(createNumericValueCell(movement.Queue_space, "numericdataitem_queue_space_ped"));
                                tableRowGroupPedestrians.Rows.Add(tableRow);
                            }
                            break;
                        }
                }

                // Slip lane crossing
                if (leg.HasPedMov_Slip && leg.MovementPedSlipLane != null && leg.MovementPedSlipLane.Exists)
                {
                    // The slip lane row depends on Control_type. When it equals 2, crossing
                    // distance, degree of saturation, saturation flow, approach distance,
                    // downstream distance and queue space become _valueNAStr, and conflict zone
                    // length may show instead. For any other value the reverse holds. Walking
                    // speed is shown in both cases.
                    Movement_ped movement = leg.MovementPedSlipLane;
                    TableRow tableRow = new TableRow();
                    tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovSlipLaneCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell(movement.Display_id, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Crossing distance needs both the user flag and a Control_type other than 2.
                    // A user-set distance on a type 2 movement still shows _valueNAStr.
                    tableRow.Cells.Add(createValueCell((movement.Crossing_distance_user && movement.Control_type != 2) ? movement.Crossing_distance.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // Conflict zone length is formatted with two decimals, so 3.5 appears as 3.50.
                    // It shows only when the user flag is set and Control_type is 2.
                    tableRow.Cells.Add(createValueCell((movement.Conflict_zone_length_user && movement.Control_type == 2) ? movement.Conflict_zone_length.ToString("F2") : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // The opposing factor depends only on SlipLaneZebraCrossingExists, not on
                    // Control_type, so it can appear with either column set.
                    tableRow.Cells.Add(createValueCell((movement.SlipLaneZebraCrossingExists) ? movement.Opposing_ped_factor.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    tableRow.Cells.Add(createValueCell((movement.Practical_degree_of_saturation_user && movement.Control_type != 2) ? movement.Practical_degree_of_saturation.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // Where a column is blanked, a plain value cell replaces the numeric cell. The
                    // row therefore keeps its eleven cells and stays aligned with the headers.
                    tableRow.Cells.Add(movement.Control_type == 2 ? createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movement.Saturation_flow_rate, "numericdataitem_saturation_flow_peds"));
                    tableRow.Cells.Add(createNumericValueCell(movement.Walking_speed, "numericdataitem_ped_crossing_speed"));
                    tableRow.Cells.Add(movement.Control_type == 2 ? createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movement.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                    tableRow.Cells.Add(movement.Control_type == 2 ? createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movement.Exit_distance, "numericdataitem_downstream_distance_peds"));
                    tableRow.Cells.Add(movement.Control_type == 2 ? createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movement.Queue_space, "numericdataitem_queue_space_ped"));
                    // The slip lane row is always added after any main crossing rows for the same
                    // leg, so it appears last in that leg's group.
                    tableRowGroupPedestrians.Rows.Add(tableRow);
                }
                // END Signal only
            }


            // Add remaining rows to table
            if (tableRowGroupPedestrians.Rows.Count <= 0)
            {
                // The fallback row spans the whole table, uses the leg heading style, and is drawn
                // in dark blue. It is added only when the group holds no rows at this point.
                messageRow = new TableRow();
                messageCell = new TableCell(createMessageCellTable("No Ped Movements"))
                {
                    ColumnSpan = tableColumnCount,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                };
                messageRow.Cells.Add(messageCell);
                messageRow.Foreground = Brushes.DarkBlue;
                tableRowGroupPedestrians.Rows.Add(messageRow);

            }

            // added to apply appropriate padding
            applyRowLeftRightPadding(tableRowGroupPedestrians);
        }
    }
}
