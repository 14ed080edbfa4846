/*
 * Fills the general pedestrian input table of the report from the site's legs. A single method
 * clears the table's row group and sets the unit captions in the column headers. It then walks the
 * legs in sorted order and adds one heading row per leg that has pedestrian movements, followed by
 * one data row per crossing that exists on that leg. If nothing was added, a single message row
 * stands in for the data. The method reads and writes only named elements of this document (the
 * row group, the table and the header runs), so those names must resolve for it to work.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports;

public partial class InputReport : BaseSiteFlowDocument
{
    /// <summary>
    /// Builds the rows through createValueCell and createNumericValueCell, so every data row holds
    /// exactly ten cells in a fixed order: label, id, crossing distance, conflict zone length,
    /// opposing ped factor, degree of saturation, walking speed, approach distance, exit distance
    /// and queue space.
    /// </summary>
    private void populatePedestrianMovDataGeneralTable()
    {
        // The null-forgiving casts only silence the compiler; if a named element is missing, the
        // first use of the null result throws, so the markup must define every name looked up
        // here.
        TableRowGroup section = (FindName("rowGroupPedestriansGeneral") as TableRowGroup)!;
        // Clearing first lets the method be called again without appending a second copy of every
        // row.
        section.Rows.Clear();
        // The column count is taken from the table itself so that heading and message rows can
        // span the full width. The unit runs set below and the numeric cells use the same data
        // item keys, so a header's unit matches the values under it.
        int columnsCount = (FindName("tablePedestriansGeneral") as Table)!.Columns.Count;

        (FindName("runPedRou_CrossingDistanceUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_distance");
        (FindName("runPedRou_ConflictZoneLengthUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_conflict_zone_length");
        (FindName("runPedRou_OppngPedFacUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("");
        (FindName("runPedRou_DegSatnUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
        (FindName("runPedRou_WalkingSpeedUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
        (FindName("runPedRou_AppTravDistanceUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_peds");
        (FindName("runPedRou_DownstrDistanceUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_peds");
        (FindName("runPedRou_QueueSpaceUnitGeneral") as Run)!.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space_ped");
        // Legs are visited in the order of Site.SortedLegs, which fixes the order of the leg
        // groups in the report.
        foreach (var leg in Site.SortedLegs)
        {
            // Legs without pedestrian movements produce no rows at all, not even a heading.
            if (leg.HasPedMov)
            {
                {
                    // The inner braces confine these two locals to building the heading row.
                    TableRow movementRow;
                    TableCell movementCell;

                    movementRow = new TableRow();
                    // The heading cell spans all columns and holds the leg's orientation and name
                    // table. If the style resource is not found, TryFindResource returns null and
                    // the cell keeps its default style.
                    movementCell = new TableCell(createLegOrientNameTable(leg))
                    {
                        ColumnSpan = columnsCount,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };
                    // The heading is added before any crossing rows, so a leg whose crossings are
                    // all missing still shows its heading with nothing under it.
                    movementRow.Cells.Add(movementCell);
                    section.Rows.Add(movementRow);
                }

                // A main crossing type of 1 yields one full-crossing row and 2 yields up to two
                // stage rows. Any other value adds no main crossing row, and only the slip lane
                // check below can still add data.
                if (leg.PedMainCrossingType == 1)
                {
                    // A full crossing is tested only for null, while the stage and slip lane
                    // movements also need Exists to be true.
                    if (leg.MovementPedFullCrossing != null)
                    {
                        var movementPedFullCrossing = leg.MovementPedFullCrossing;
                        TableRow row;

                        row = new TableRow();
                        // The row label text comes from a resource. A missing resource gives null
                        // here despite the null-forgiving operator.
                        row.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovFullCrossing") as string)!, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(movementPedFullCrossing.Display_id!, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        // A crossing distance appears only when it is marked as user-entered;
                        // otherwise the cell shows the not-applicable text. The value is converted
                        // with a plain ToString, with no fixed number of decimals.
                        row.Cells.Add(
                            movementPedFullCrossing.Crossing_distance_user
                                ? createValueCell(
                                    movementPedFullCrossing.Crossing_distance.ToString()!,
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript
                                )
                                : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                        );
                        // Main crossings never show a conflict zone length; only the slip lane row
                        // can fill this column.
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        // The opposing ped factor is always shown, with no user flag test.
                        row.Cells.Add(createValueCell(
                            movementPedFullCrossing.Opposing_ped_factor.ToString()!,
                            TextAlignment.Right,
                            enumSITableCellSuperscript.Superscript
                        ));
                        // The practical degree of saturation follows the same rule as crossing
                        // distance: the value shows only when it is marked as user-entered.
                        row.Cells.Add(movementPedFullCrossing.Practical_degree_of_saturation_user
                            ? createValueCell(
                                movementPedFullCrossing.Practical_degree_of_saturation.ToString()!,
                                TextAlignment.Right,
                                enumSITableCellSuperscript.Superscript
                            )
                            : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                        );
                        // These four columns go through createNumericValueCell with the same keys
                        // used for the header units, keeping each value tied to its unit.
                        row.Cells.Add(createNumericValueCell(movementPedFullCrossing.Walking_speed, "numericdataitem_ped_crossing_speed"));
                        row.Cells.Add(createNumericValueCell(movementPedFullCrossing.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                        row.Cells.Add(createNumericValueCell(movementPedFullCrossing.Exit_distance, "numericdataitem_downstream_distance_peds"));
                        row.Cells.Add(createNumericValueCell(movementPedFullCrossing.Queue_space, "numericdataitem_queue_space_ped"));
                        // Rows are added in the order they are built, so a leg's rows appear as
                        // heading, main crossing rows, then slip lane.
                        section.Rows.Add(row);
                    }
                }
                else if (leg.PedMainCrossingType == 2)
                {
                    // The null-conditional check with the false fallback skips a stage that is
                    // null or does not exist; stage 2 is checked on its own, so either stage can
                    // appear alone.
                    if (leg.MovementPedStage1?.Exists ?? false)
                    {
                        var movementPedStage1 = leg.MovementPedStage1;
                        TableRow row;

                        row = new TableRow();
                        row.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovStage1") as string)!, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // From here the stage 1 row follows the full-crossing column rules cell
                        // for cell, so a change to one row's layout must be made in each row to
                        // keep the columns aligned.
                        row.Cells.Add(createValueCell(movementPedStage1.Display_id!, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(
                            movementPedStage1.Crossing_distance_user
                                ? createValueCell(
                                    movementPedStage1.Crossing_distance.ToString()!,
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript
                                )
                                : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                        );
                        // The conflict zone is not applicable for a stage crossing, as for the
                        // full crossing.
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(
                            movementPedStage1.Opposing_ped_factor.ToString()!,
                            TextAlignment.Right,
                            enumSITableCellSuperscript.Superscript
                        ));
                        row.Cells.Add(movementPedStage1.Practical_degree_of_saturation_user
                            ? createValueCell(
                                movementPedStage1.Practical_degree_of_saturation.ToString()!,
                                TextAlignment.Right,
                                enumSITableCellSuperscript.Superscript
                            )
                            : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                        );
                        row.Cells.Add(createNumericValueCell(movementPedStage1.Walking_speed, "numericdataitem_ped_crossing_speed"));
                        row.Cells.Add(createNumericValueCell(movementPedStage1.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                        row.Cells.Add(createNumericValueCell(movementPedStage1.Exit_distance, "numericdataitem_downstream_distance_peds"));
                        row.Cells.Add(createNumericValueCell(movementPedStage1.Queue_space, "numericdataitem_queue_space_ped"));
                        section.Rows.Add(row);
                    }

                    // Stage 2 is tested separately from stage 1, so a leg can list stage 2 without
                    // stage 1.
                    if (leg.MovementPedStage2?.Exists ?? false)
                    {
                        var movementPedStage2 = leg.MovementPedStage2;
                        TableRow row;

                        row = new TableRow();
                        row.Cells.Add(createValueCell((TryFindResource("dialogtextPedMovStage2") as string)!, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // The stage 2 row uses the same ten-column layout as stage 1.
                        row.Cells.Add(createValueCell(movementPedStage2.Display_id!, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(
                            movementPedStage2.Crossing_distance_user
                                ? createValueCell(
                                    movementPedStage2.Crossing_distance.ToString()!,
                                    TextAlignment.Right,
                                    enumSITableCellSuperscript.Superscript
                                )
                                : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                        );
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(
                            movementPedStage2.Opposing_ped_factor.ToString()!,
                            TextAlignment.Right,
                            enumSITableCellSuperscript.Superscript
                        ));
                        row.Cells.Add(movementPedStage2.Practical_degree_of_saturation_user
                            ? createValueCell(
                                movementPedStage2.Practical_degree_of_saturation.ToString()!,
                                TextAlignment.Right,
                                enumSITableCellSuperscript.Superscript
                            )
                            : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                        );
                        row.Cells.Add(createNumericValueCell(movementPedStage2.Walking_speed, "numericdataitem_ped_crossing_speed"));
                        row.Cells.Add(createNumericValueCell(movementPedStage2.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                        row.Cells.Add(createNumericValueCell(movementPedStage2.Exit_distance, "numericdataitem_downstream_distance_peds"));
                        row.Cells.Add(createNumericValueCell(movementPedStage2.Queue_space, "numericdataitem_queue_space_ped"));
                        section.Rows.Add(row);
                    }
                }

                // A slip lane row needs both the leg's slip flag and an existing slip lane
                // movement. It is checked after the main crossing branch whatever the crossing
                // type, so it appears even when the type is neither 1 nor 2.
                if (leg.HasPedMov_Slip && (leg.MovementPedSlipLane?.Exists ?? false))
                {
                    var movementPedSlipLane = leg.MovementPedSlipLane;
                    TableRow row;

                    row = new TableRow();
                    row.Cells.Add(createValueCell(
                        (TryFindResource("dialogtextPedMovSlipLaneCrossing") as string)!,
                        TextAlignment.Left,
                        enumSITableCellSuperscript.Superscript
                    ));
                    row.Cells.Add(createValueCell(movementPedSlipLane.Display_id!, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(
                        movementPedSlipLane.Crossing_distance_user
                            ? createValueCell(
                                movementPedSlipLane.Crossing_distance.ToString()!,
                                TextAlignment.Right,
                                enumSITableCellSuperscript.Superscript
                            )
                            : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                    );
                    // The conflict zone length appears only when it is user-entered and the
                    // control type equals 2. It is formatted with two decimals, so 3.456 shows as
                    // "3.46" and 4 as "4.00".
                    row.Cells.Add(
                        movementPedSlipLane.Conflict_zone_length_user && movementPedSlipLane.Control_type == 2
                            ? createValueCell(
                                movementPedSlipLane.Conflict_zone_length.ToString("F2")!,
                                TextAlignment.Right,
                                enumSITableCellSuperscript.Superscript
                            )
                            : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                    );
                    // The opposing ped factor is shown unconditionally here as in the other rows.
                    row.Cells.Add(createValueCell(
                        movementPedSlipLane.Opposing_ped_factor.ToString()!,
                        TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript
                    ));
                    // The degree of saturation again appears only when user-entered.
                    row.Cells.Add(movementPedSlipLane.Practical_degree_of_saturation_user
                        ? createValueCell(
                            movementPedSlipLane.Practical_degree_of_saturation.ToString()!,
                            TextAlignment.Right,
                            enumSITableCellSuperscript.Superscript
                        )
                        : createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript)
                    );
                    // The numeric columns end the row in the same order as in the main crossing
                    // rows.
                    row.Cells.Add(createNumericValueCell(movementPedSlipLane.Walking_speed, "numericdataitem_ped_crossing_speed"));
                    row.Cells.Add(createNumericValueCell(movementPedSlipLane.Approach_distance, "numericdataitem_approach_travel_distance_peds"));
                    row.Cells.Add(createNumericValueCell(movementPedSlipLane.Exit_distance, "numericdataitem_downstream_distance_peds"));
                    row.Cells.Add(createNumericValueCell(movementPedSlipLane.Queue_space, "numericdataitem_queue_space_ped"));
                    section.Rows.Add(row);
                }
            }
        }

        // Any leg with pedestrian movements adds at least its heading row, so this branch runs
        // only when no leg has pedestrian movements.
        if (section.Rows.Count <= 0)
        {
            TableRow movementRow;
            TableCell movementCell;

            movementRow = new TableRow();
            // The message row spans all columns and reuses the leg heading style, so it sits where
            // the leg groups would be.
            movementCell = new TableCell(createMessageCellTable("No Ped Movements")!)
            {
                ColumnSpan = columnsCount,
                Style = TryFindResource("outputReportStyleTableCellLeg") as Style
            };
            movementRow.Cells.Add(movementCell);
            // The foreground set on the row is inherited by its content unless the style or the
            // inner table sets its own.
            movementRow.Foreground = Brushes.DarkBlue;
            section.Rows.Add(movementRow);
        }

        // Padding is applied after every row is built, so it also covers the message row; rows
        // added after this call would not get it.
        applyRowLeftRightPadding(section);
    }
}
