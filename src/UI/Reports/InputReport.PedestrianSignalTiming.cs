/*
 * Builds the pedestrian signal-timing table of the input report from the site's pedestrian
 * movements, rebuilding it from scratch on each call. It first clears the named row group and
 * fills the header unit runs. It then adds a row for the diagonal crossing. Next, for each leg in
 * sorted order that has pedestrian movements, it adds a full-width leg header row followed by that
 * leg's main crossing rows and slip-lane row. Every data row goes through the same thirteen-cell
 * layout: a name cell, then twelve values, where flags and option codes choose between a number, a
 * fixed label or the N/A string. Padding is applied last, so it reaches every row added before it.
 */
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
        ///  ********************
        /// **  POPULATE TABLE  **
        ///********************
        private void populatePedestrianMovDataSignalTimingTable()
        {
            // The row group, the table and every unit run are looked up by name, so the XAML must
            // declare all of them; a missing name makes the `as` cast yield null and the following
            // member access throws.
            TableRowGroup tableSignalTiming = FindName("rowGroupPedestriansSignalTiming") as TableRowGroup;
            // Clearing first means a second call replaces the rows instead of appending a
            // duplicate set below the old ones.
            tableSignalTiming.Rows.Clear();
            // The column count is read from the table itself so leg header rows and the message
            // row can span the full width whatever number of columns the XAML declares.
            int columnCount = (FindName("tablePedestriansSignalTiming") as Table).Columns.Count;
            (FindName("runPedMinGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_minimum_peds");
            (FindName("runPedMaxGreenUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_maximum_peds");
            (FindName("runPedActuationUnit") as Run).Text = "%";
            (FindName("runPedCrossingSpeedUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_ped_crossing_speed");
            (FindName("runPedMinWalkTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_walk_time_minimum");
            (FindName("runPedMinClearanceTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_clearance_time_minimum");
            (FindName("runPedClearanceTime1") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_clearance1_time");
            (FindName("runPedClearanceTime2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_clearance2_time");
            (FindName("runPedStartLossUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_peds");
            (FindName("runPedEndGainUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_peds");

            // Both locals are reused for every row built in this method, so each section must
            // assign a fresh TableRow before adding cells.
            Movement_ped ped;
            TableRow tableRow;

            // Ped diagonal crossing
            ped = Site.MovementPedDiagonalCrossing;
            // The diagonal crossing always yields a row: its values when the movement is present
            // and exists, otherwise the N/A filler row in the else branch, so this row is always
            // the first one in the group.
            if (ped != null && ped.Exists)
            {
                tableRow = new TableRow();
                // The label comes from a resource lookup; TryFindResource returns null rather than
                // throwing when the key is absent, so the name cell would then get a null string.
                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovDiagonalCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // Minimum and maximum green are shown only when the user flag is set; with
                // Minimum_green_time_user false the cell reads the N/A string whatever value
                // Minimum_green_time holds.
                tableRow.Cells.Add(createValueCell(ped.Minimum_green_time_user ? ped.Minimum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(ped.Maximum_green_time_user ? ped.Maximum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                // Actuation option 1 gives N/A and 0 gives "None"; any other option shows the
                // percent with two decimals, so 12.5 is printed as "12.50".
                tableRow.Cells.Add(createValueCell(ped.Actuation_option == 1 ? _valueNAStr : (ped.Actuation_option == 0 ? "None" : ped.Actuation_percent.ToString("F2")), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(ped != null && ped.Is_walk_time_extended ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createValueCell(ped.Is_high_priority ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                // Crossing speed, walk, clearance, start-loss and end-gain cells go through
                // createNumericValueCell with the data item key, while the user-flagged and
                // option-based cells use plain ToString in createValueCell.
                tableRow.Cells.Add(createNumericValueCell(ped.Crossing_speed, "numericdataitem_ped_crossing_speed"));
                tableRow.Cells.Add(createNumericValueCell(ped.Minimum_walk_time, "numericdataitem_walk_time_minimum"));
                tableRow.Cells.Add(createNumericValueCell(ped.Minimum_clearance_time, "numericdataitem_clearance_time_minimum"));
                tableRow.Cells.Add(createValueCell(ped.Clearance1_time_user ? ped.Clearance1_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                // Clearance 2 shows the stored time only for option 0, "Yellow Time" for option 1
                // and "Intergreen Time" for any other value, including codes above 2.
                tableRow.Cells.Add(createValueCell(ped.Clearance2_time_option == 0 ? ped.Clearance2_time.ToString() : (ped.Clearance2_time_option == 1 ? "Yellow Time" : "Intergreen Time"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                tableRow.Cells.Add(createNumericValueCell(ped.Start_loss, "numericdataitem_start_loss_peds"));
                tableRow.Cells.Add(createNumericValueCell(ped.End_gain, "numericdataitem_end_gain_peds"));
                // A data row holds thirteen cells in this fixed order, and each movement section
                // below repeats the same order so the columns line up under one header.
                tableSignalTiming.Rows.Add(tableRow);
            }
            else
            {
                tableRow = new TableRow();
                tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovDiagonalCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // Twelve N/A cells follow the name cell to match the twelve value cells of a data
                // row; adding or removing a value column means changing this count as well as
                // every data-row block.
                for (int i = 0; i < 12; i++)
                {
                    tableRow.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                }
                tableSignalTiming.Rows.Add(tableRow);
            }

            TableCell tableCell;
            // Leg groups appear in the order given by SortedLegs, and each group lists its main
            // crossing rows before its slip-lane row.
            foreach (Leg leg in Site.SortedLegs)
            {
                // A leg without pedestrian movements contributes nothing, not even its header row.
                if (leg.HasPedMov)
                {
                    tableRow = new TableRow();
                    // The header is a single cell holding the leg's orientation-and-name table,
                    // spanning columnCount columns and styled from a resource, so it reads as a
                    // divider between legs.
                    tableCell = new TableCell(createLegOrientNameTable(leg));
                    tableCell.ColumnSpan = columnCount;
                    tableCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                    tableRow.Cells.Add(tableCell);
                    // The header is added before any movement is checked, so a leg whose movements
                    // are all null or non-existent still shows a header with no rows beneath it.
                    tableSignalTiming.Rows.Add(tableRow);

                    // Ped Main Crossing
                    if (leg.PedMainCrossingType == 1)
                    {
                        // For crossing type 1 only the full crossing is listed, and it is tested
                        // for null alone, so Exists is not consulted for this row.
                        ped = leg.MovementPedFullCrossing;
                        if (ped != null)
                        {
                            tableRow = new TableRow();
                            tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovFullCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Minimum_green_time_user ? ped.Minimum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Maximum_green_time_user ? ped.Maximum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Actuation_option == 1 ? _valueNAStr : (ped.Actuation_option == 0 ? "None" : ped.Actuation_percent.ToString("F2")), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped != null && ped.Is_walk_time_extended ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Is_high_priority ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Crossing_speed, "numericdataitem_ped_crossing_speed"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_walk_time, "numericdataitem_walk_time_minimum"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_clearance_time, "numericdataitem_clearance_time_minimum"));
                            tableRow.Cells.Add(createValueCell(ped.Clearance1_time_user ? ped.Clearance1_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Clearance2_time_option == 0 ? ped.Clearance2_time.ToString() : (ped.Clearance2_time_option == 1 ? "Yellow Time" : "Intergreen Time"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Start_loss, "numericdataitem_start_loss_peds"));
                            tableRow.Cells.Add(createNumericValueCell(ped.End_gain, "numericdataitem_end_gain_peds"));
                            tableSignalTiming.Rows.Add(tableRow);
                        }
                    }

                    else if (leg.PedMainCrossingType == 2)
                    {
                        // Ped Stage 1
                        ped = leg.MovementPedStage1;
                        // Crossing type 2 lists stage 1 and stage 2 as separate rows, each only
                        // when present and existing; a PedMainCrossingType other than 1 or 2 adds
                        // no main-crossing row for the leg.
                        if (ped != null && ped.Exists)
                        {
                            tableRow = new TableRow();
                            tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovStage1") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Minimum_green_time_user ? ped.Minimum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Maximum_green_time_user ? ped.Maximum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Actuation_option == 1 ? _valueNAStr : (ped.Actuation_option == 0 ? "None" : ped.Actuation_percent.ToString("F2")), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped != null && ped.Is_walk_time_extended ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Is_high_priority ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Crossing_speed, "numericdataitem_ped_crossing_speed"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_walk_time, "numericdataitem_walk_time_minimum"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_clearance_time, "numericdataitem_clearance_time_minimum"));
                            tableRow.Cells.Add(createValueCell(ped.Clearance1_time_user ? ped.Clearance1_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Clearance2_time_option == 0 ? ped.Clearance2_time.ToString() : (ped.Clearance2_time_option == 1 ? "Yellow Time" : "Intergreen Time"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Start_loss, "numericdataitem_start_loss_peds"));
                            tableRow.Cells.Add(createNumericValueCell(ped.End_gain, "numericdataitem_end_gain_peds"));
                            tableSignalTiming.Rows.Add(tableRow);
                        }

                        // Ped Stage 2
                        ped = leg.MovementPedStage2;
                        // Stage 2 is tested independently of stage 1, so a leg can show either
                        // stage alone, both stages or neither.
                        if (ped != null && ped.Exists)
                        {
                            tableRow = new TableRow();
                            tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovStage2") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Minimum_green_time_user ? ped.Minimum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Maximum_green_time_user ? ped.Maximum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Actuation_option == 1 ? _valueNAStr : (ped.Actuation_option == 0 ? "None" : ped.Actuation_percent.ToString("F2")), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped != null && ped.Is_walk_time_extended ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Is_high_priority ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Crossing_speed, "numericdataitem_ped_crossing_speed"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_walk_time, "numericdataitem_walk_time_minimum"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_clearance_time, "numericdataitem_clearance_time_minimum"));
                            tableRow.Cells.Add(createValueCell(ped.Clearance1_time_user ? ped.Clearance1_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Clearance2_time_option == 0 ? ped.Clearance2_time.ToString() : (ped.Clearance2_time_option == 1 ? "Yellow Time" : "Intergreen Time"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Start_loss, "numericdataitem_start_loss_peds"));
                            tableRow.Cells.Add(createNumericValueCell(ped.End_gain, "numericdataitem_end_gain_peds"));
                            tableSignalTiming.Rows.Add(tableRow);
                        }
                    }

                    // Ped Slip Lane Crossing
                    if (leg.HasPedMov_Slip)
                    {
                        // The slip-lane row depends only on HasPedMov_Slip and the movement's own
                        // checks, not on the main crossing type chosen above.
                        ped = leg.MovementPedSlipLane;
                        if (ped != null && ped.Exists)
                        {
                            tableRow = new TableRow();
                            tableRow.Cells.Add(createValueCell(TryFindResource("dialogtextPedMovSlipLaneCrossing") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Minimum_green_time_user ? ped.Minimum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Maximum_green_time_user ? ped.Maximum_green_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Actuation_option == 1 ? _valueNAStr : (ped.Actuation_option == 0 ? "None" : ped.Actuation_percent.ToString("F2")), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped != null && ped.Is_walk_time_extended ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Is_high_priority ? _valueTrueStr : _valueFalseStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Crossing_speed, "numericdataitem_ped_crossing_speed"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_walk_time, "numericdataitem_walk_time_minimum"));
                            tableRow.Cells.Add(createNumericValueCell(ped.Minimum_clearance_time, "numericdataitem_clearance_time_minimum"));
                            tableRow.Cells.Add(createValueCell(ped.Clearance1_time_user ? ped.Clearance1_time.ToString() : _valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createValueCell(ped.Clearance2_time_option == 0 ? ped.Clearance2_time.ToString() : (ped.Clearance2_time_option == 1 ? "Yellow Time" : "Intergreen Time"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            tableRow.Cells.Add(createNumericValueCell(ped.Start_loss, "numericdataitem_start_loss_peds"));
                            tableRow.Cells.Add(createNumericValueCell(ped.End_gain, "numericdataitem_end_gain_peds"));
                            // Slip-lane rows land after the main crossing rows of the same leg and
                            // before the next leg's header.
                            tableSignalTiming.Rows.Add(tableRow);
                        }
                    }
                }
            }

            // The message row spans all columns and reuses the leg-header style; its dark blue
            // text is set on the row, so it applies to the whole row.
            if (tableSignalTiming.Rows.Count == 0)
            {
                tableRow = new TableRow();
                // The message text is a literal string here rather than a resource lookup like the
                // movement labels.
                tableCell = new TableCell(createMessageCellTable("No Ped Movements"));
                tableCell.ColumnSpan = columnCount;
                tableCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                tableRow.Cells.Add(tableCell);
                tableRow.Foreground = Brushes.DarkBlue;
                tableSignalTiming.Rows.Add(tableRow);
            }

            // Padding runs once after every row exists, so rows added after this call would not
            // receive it.
            applyRowLeftRightPadding(tableSignalTiming);
        }
    }
}
