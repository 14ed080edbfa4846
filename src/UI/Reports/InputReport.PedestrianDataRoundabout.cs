/*
 * Fills a pedestrian-movement input table in a flow document from the site's legs, writing one
 * block for each leg that has pedestrian movements. The unit labels in the column headers are set
 * first from the site's unit strings. Each qualifying leg then gets a full-width header row,
 * followed by rows for its full crossing or its two stages, and then its slip-lane crossing.
 * Values the user did not enter, or that do not fit a slip lane's control type, show as the shared
 * not-available string. A placeholder message row is added when nothing was written, and padding
 * is applied to the finished row group last.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

// ReSharper disable StringLiteralTypo

namespace AlroVex.SI.UI.Reports;

public partial class InputReport : BaseSiteFlowDocument
{
    #region Pedestrian Movements Tables
    /// <summary>Populates the Route Pedestrian Movement table data.</summary>
    private void populatePedestrianMovDataRouTable()
    {
        // The row group is cleared before filling, so calling this again rebuilds the table
        // instead of appending a second copy. Every named element looked up here must exist with
        // the cast type, or the `as` cast yields null and the next use throws.
        System.Windows.Documents.TableRowGroup tableRowGroup = FindName("rowGroupPedestriansRou") as System.Windows.Documents.TableRowGroup;
        tableRowGroup.Rows.Clear();

        // The column count is read once and used as the ColumnSpan of the leg header and the
        // placeholder row, so those rows stretch across every column even if columns are added in
        // the markup.
        int outerNumOfCol = (FindName("tablePedestriansRou") as System.Windows.Documents.Table).Columns.Count;

        (FindName("runPedRou_CrossingDistanceUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_distance");
        (FindName("runPedRou_ConflictZoneLengthUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_conflict_zone_length");
        (FindName("runPedRou_OppngPedFacUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("");
        (FindName("runPedRou_DegSatnUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_practical_degree_of_saturation");
        (FindName("runPedRou_WalkingSpeedUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
        (FindName("runPedRou_AppTravDistanceUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_peds");
        (FindName("runPedRou_DownstrDistanceUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_downstream_distance_peds");
        (FindName("runPedRou_QueueSpaceUnit") as System.Windows.Documents.Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_queue_space_ped");


        // Legs are visited in Site.SortedLegs order, so the report lists legs in that order, with
        // each leg's movement rows grouped under its own header.
        foreach (Leg leg in Site.SortedLegs)
        {
            // A leg without pedestrian movements is skipped entirely, header included, so the
            // table never shows an empty leg block for it.
            if (!leg.HasPedMov)
            {
                continue;
            }

            // The header row holds the leg's orientation and name table in one cell spanning all
            // columns. It is added before the movement rows so it sits above them.
            System.Windows.Documents.TableRow LegRow = new System.Windows.Documents.TableRow();
            System.Windows.Documents.TableCell legCell = new System.Windows.Documents.TableCell(createLegOrientNameTable(leg));
            legCell.ColumnSpan = outerNumOfCol;
            legCell.Style = TryFindResource("outputReportStyleTableCellLeg") as System.Windows.Style;
            LegRow.Cells.Add(legCell);

            tableRowGroup.Rows.Add(LegRow);

            //if CP movement
            if (leg.PedMainCrossingType == 1)
            {
                // With main crossing type 1, only the full crossing row is written, and only when
                // that movement is not null; the leg header stays either way. A type value other
                // than 1 or 2 writes no crossing rows at all.
                if (leg.MovementPedFullCrossing != null)
                {
                    Movement_ped movPedCP = leg.MovementPedFullCrossing;
                    System.Windows.Documents.TableRow movPedCPRow = new System.Windows.Documents.TableRow();

                    // Cells are added in column order and must match the table's header: label,
                    // id, crossing distance, conflict zone length, opposing factor, degree of
                    // saturation, walking speed, approach distance, downstream distance and queue
                    // space.
                    movPedCPRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovFullCrossing") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    movPedCPRow.Cells.Add(createValueCell(movPedCP.Display_id, System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    // Crossing distance is printed only when its user flag is set; otherwise the
                    // cell shows the not-available string, even though the property still holds a
                    // number.
                    movPedCPRow.Cells.Add(createValueCell(movPedCP.Crossing_distance_user ? movPedCP.Crossing_distance.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // Conflict zone length is always not available on full-crossing and stage
                    // rows; only the slip-lane row can fill this column.
                    movPedCPRow.Cells.Add(createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    // The opposing factor is printed whatever its flags, using default ToString
                    // formatting, which follows the current culture.
                    movPedCPRow.Cells.Add(createValueCell(movPedCP.Opposing_ped_factor.ToString(), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    movPedCPRow.Cells.Add(createValueCell(movPedCP.Practical_degree_of_saturation_user ? movPedCP.Practical_degree_of_saturation.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    // The key passed with each numeric value is the same one used for that
                    // column's unit label above, so a value and its header unit refer to the same
                    // data item.
                    movPedCPRow.Cells.Add(createNumericValueCell(movPedCP.Walking_speed, "numericdataitem_ped_crossing_speed"));

                    movPedCPRow.Cells.Add(createNumericValueCell(movPedCP.Approach_distance, "numericdataitem_approach_travel_distance_peds"));

                    movPedCPRow.Cells.Add(createNumericValueCell(movPedCP.Exit_distance, "numericdataitem_downstream_distance_peds"));

                    movPedCPRow.Cells.Add(createNumericValueCell(movPedCP.Queue_space, "numericdataitem_queue_space_ped"));

                    tableRowGroup.Rows.Add(movPedCPRow);
                }
            }
            else if (leg.PedMainCrossingType == 2) //if not CP movement
            {
                // With type 2 the stages are handled independently: either row, both rows or
                // neither may appear, each only when its movement exists.
                Movement_ped movPedS1 = leg.MovementPedStage1;
                Movement_ped movPedS2 = leg.MovementPedStage2;

                if (movPedS1 != null && movPedS1.Exists == true)
                {
                    System.Windows.Documents.TableRow movPedStg1Row = new System.Windows.Documents.TableRow();

                    movPedStg1Row.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovStage1") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    movPedStg1Row.Cells.Add(createValueCell(movPedS1.Display_id, System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    movPedStg1Row.Cells.Add(createValueCell(movPedS1.Crossing_distance_user ? movPedS1.Crossing_distance.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movPedStg1Row.Cells.Add(createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movPedStg1Row.Cells.Add(createValueCell(movPedS1.Opposing_ped_factor.ToString(), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    movPedStg1Row.Cells.Add(createValueCell(movPedS1.Practical_degree_of_saturation_user ? movPedS1.Practical_degree_of_saturation.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    movPedStg1Row.Cells.Add(createNumericValueCell(movPedS1.Walking_speed, "numericdataitem_ped_crossing_speed"));

                    movPedStg1Row.Cells.Add(createNumericValueCell(movPedS1.Approach_distance, "numericdataitem_approach_travel_distance_peds"));

                    movPedStg1Row.Cells.Add(createNumericValueCell(movPedS1.Exit_distance, "numericdataitem_downstream_distance_peds"));

                    movPedStg1Row.Cells.Add(createNumericValueCell(movPedS1.Queue_space, "numericdataitem_queue_space_ped"));


                    tableRowGroup.Rows.Add(movPedStg1Row);
                }

                // This tests the same object held in movPedS2, so movPedS2 is known to be non-null
                // inside the block.
                if (leg.MovementPedStage2?.Exists == true)
                {
                    System.Windows.Documents.TableRow movPedStg2Row = new System.Windows.Documents.TableRow();

                    movPedStg2Row.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovStage2") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    movPedStg2Row.Cells.Add(createValueCell(movPedS2.Display_id, System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                    movPedStg2Row.Cells.Add(createValueCell(movPedS2.Crossing_distance_user ? movPedS2.Crossing_distance.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movPedStg2Row.Cells.Add(createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    movPedStg2Row.Cells.Add(createValueCell(movPedS2.Opposing_ped_factor.ToString(), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    movPedStg2Row.Cells.Add(createValueCell(movPedS2.Practical_degree_of_saturation_user ? movPedS2.Practical_degree_of_saturation.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    movPedStg2Row.Cells.Add(createNumericValueCell(movPedS2.Walking_speed, "numericdataitem_ped_crossing_speed"));

                    movPedStg2Row.Cells.Add(createNumericValueCell(movPedS2.Approach_distance, "numericdataitem_approach_travel_distance_peds"));

                    movPedStg2Row.Cells.Add(createNumericValueCell(movPedS2.Exit_distance, "numericdataitem_downstream_distance_peds"));

                    movPedStg2Row.Cells.Add(createNumericValueCell(movPedS2.Queue_space, "numericdataitem_queue_space_ped"));

                    tableRowGroup.Rows.Add(movPedStg2Row);
                }
            }

            // The slip-lane row follows the crossing rows for any main crossing type, but only
            // when the leg flag and the movement's Exists both hold. A null slip-lane movement
            // makes the `?.` comparison false, so no row is added.
            if (leg.HasPedMov_Slip && leg.MovementPedSlipLane?.Exists == true)
            {
                Movement_ped movPedSLC = leg.MovementPedSlipLane;
                System.Windows.Documents.TableRow movPedSLCRow = new System.Windows.Documents.TableRow();

                movPedSLCRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovSlipLaneCrossing") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                movPedSLCRow.Cells.Add(createValueCell(movPedSLC.Display_id, System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                // For slip lanes, Control_type 2 changes which columns carry data. Crossing
                // distance, degree of saturation, approach, downstream and queue space become not
                // available, while conflict zone length may show. For example, Control_type 2 with
                // a user conflict zone of 3.456 prints "3.46", and crossing distance prints not
                // available even if its user flag is set.
                movPedSLCRow.Cells.Add(createValueCell(movPedSLC.Crossing_distance_user && movPedSLC.Control_type != 2 ? movPedSLC.Crossing_distance.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                // F2 fixes two decimals for this column only; the other text cells use default
                // ToString.
                movPedSLCRow.Cells.Add(createValueCell(movPedSLC.Conflict_zone_length_user && movPedSLC.Control_type == 2 ? movPedSLC.Conflict_zone_length.ToString("F2") : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                movPedSLCRow.Cells.Add(createValueCell(movPedSLC.Opposing_ped_factor.ToString(), System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                movPedSLCRow.Cells.Add(createValueCell(movPedSLC.Practical_degree_of_saturation_user && movPedSLC.Control_type != 2 ? movPedSLC.Practical_degree_of_saturation.ToString() : _valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                movPedSLCRow.Cells.Add(createNumericValueCell(movPedSLC.Walking_speed, "numericdataitem_ped_crossing_speed"));

                // The whole cell kind is switched, not just its text, so a not-available cell here
                // is a plain value cell rather than a numeric one.
                movPedSLCRow.Cells.Add(movPedSLC.Control_type == 2 ? createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movPedSLC.Approach_distance, "numericdataitem_approach_travel_distance_peds"));

                movPedSLCRow.Cells.Add(movPedSLC.Control_type == 2 ? createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movPedSLC.Exit_distance, "numericdataitem_downstream_distance_peds"));

                movPedSLCRow.Cells.Add(movPedSLC.Control_type == 2 ? createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript) : createNumericValueCell(movPedSLC.Queue_space, "numericdataitem_queue_space_ped"));

                tableRowGroup.Rows.Add(movPedSLCRow);
            }

        } //Leg foreach loop ends

        // Every leg that passes the HasPedMov check adds a header row, so the count is zero only
        // when no leg does. A flagged leg whose movements all fail their checks still shows its
        // header and suppresses this message.
        if (tableRowGroup.Rows.Count == 0)
        {
            System.Windows.Documents.TableRow movRow = new System.Windows.Documents.TableRow();

            // The message cell spans all columns and takes the leg header style, so it lines up
            // like a leg block.
            System.Windows.Documents.TableCell noMovCell = new System.Windows.Documents.TableCell(createMessageCellTable("No Ped Movements"));
            noMovCell.ColumnSpan = outerNumOfCol;
            noMovCell.Style = TryFindResource("outputReportStyleTableCellLeg") as System.Windows.Style;
            movRow.Cells.Add(noMovCell);
            movRow.Foreground = System.Windows.Media.Brushes.DarkBlue;

            tableRowGroup.Rows.Add(movRow);
        }

        // Padding is applied after every row is in place, so it also covers the placeholder row.
        applyRowLeftRightPadding(tableRowGroup);
    }
    #endregion Pedestrian Movements Tables
}
