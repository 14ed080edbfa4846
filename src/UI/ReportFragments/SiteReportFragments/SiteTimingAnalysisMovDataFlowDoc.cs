/*
 * Fills the movement timing table of a report flow document with rows in a fixed order: vehicle
 * movements grouped by leg, signalised pedestrian movements grouped by leg, diagonal pedestrian
 * movements, then dummy movements from phases that have one. Each movement gets one row per green
 * period, found by walking green period numbers 1, 2, 3 and so on until one is missing, and only
 * its first row carries the identity cells. Local functions shared by every section build the
 * cells, choose divider cells for the last row of a movement, and add the "＊", "+" and "#" markers
 * to fnDict as they are placed. Every data row is built with thirteen cells in the same column
 * order, while header rows span the whole table. Leg order and the movement class mode come from
 * user settings, and the turn-on-red footnote flag is set as a side effect.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows.Markup;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// This class is for the Movement Timing Analysis.
    /// </summary>
    public partial class SiteTimingAnalysisMovDataFlowDoc : BaseSiteOutputFlowDocument, IComponentConnector
    {
        /// <summary>
        /// Rebuilds the rows of tablerowgroupMovTimingInfo from Outputset and the given sequence,
        /// whose phases supply the start and end phase names and the list of dummy movements.
        /// </summary>
        private void populateMovTimingDataTable(Output_sequence outputSequence)
        {
            // Read once so that every header cell can span the full width of the table.
            var outputColumnsCount = tableMovTimingInfo.Columns.Count;
            // Rows are cleared first, so a repeated call replaces the table rather than appending
            // to it.
            tablerowgroupMovTimingInfo.Rows.Clear();

            // Vehicle movements, leg by leg
            foreach (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.Site.SortedExistingMovVehODs.Any(ii => ii.Origin == leg.Orientation)))
            {
                // Only the critical movement class green periods leaving this leg are returned, so
                // a leg whose movements have no entries here is skipped below.
                List<Output_movement_vehicle_od_mc_gp> outputVehODMCGPs = Outputset.GetOutputCriticalMovODMCgps_byOrigin(leg.Orientation);

                if (outputVehODMCGPs == null || !outputVehODMCGPs.Any())
                {
                    continue;
                }

                // All() is true on an empty sequence, so a leg with no first-green entries is
                // skipped as well as one whose every first-green entry has effective control 4,
                // which would print no rows under its header.
                if (outputVehODMCGPs.Where(o => o.Greenperiod == 1).All(m => m.Output_movement_vehicle_od_mc.Effective_control == 4))
                {
                    continue;
                }

                // add leg header
                var legOrientationHeaderRow = new TableRow();
                // The header sets its background on the cell, while the pedestrian headers further
                // down set it on the row.
                var legOrientationNameTableCell = new TableCell(createLegOrientationNameTable(leg))
                {
                    Background = (Brush)FindResource("outputReportBrushTableRowAlternBackground"),
                    ColumnSpan = outputColumnsCount,
                    Padding = new Thickness(0, 3, 0, 3)
                };

                legOrientationHeaderRow.Cells.Add(legOrientationNameTableCell);
                tablerowgroupMovTimingInfo.Rows.Add(legOrientationHeaderRow);

                // This method only ever sets the flag to true. Clearing it is left to other code.
                if (outputVehODMCGPs.Any(m => m.Output_movement_vehicle_od_mc.MovVehODMC.Turn_on_red))
                {
                    _showTORfootnote = true;
                }

                // movementNo counts movements as their walk ends. The divider test compares it
                // with movementsCount so that the last movement of the leg gets no divider line.
                var movementNo = 1;
                // The count includes first-green entries that are skipped below for control 4 or
                // slip lanes.
                var movementsCount = outputVehODMCGPs.Count(o => o.Greenperiod == 1);

                // Mode 1 prints one row set per movement class. Mode 0 may merge classes that
                // share timings. With any other value, no vehicle rows are added for the leg and
                // only its header remains.
                if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                {
                    foreach (var mov_mc_gp_1stgreen in outputVehODMCGPs.Where(o => o.Greenperiod == 1))
                    {
                        var effectiveControl = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Effective_control;
                        // Entries with effective control 4 get no rows.
                        if (effectiveControl == 4)
                        {
                            continue;
                        }

                        // Effective controls 2 and 3 are the ones labelled with the slip text.
                        // They are hidden unless the user option to show them is on.
                        if (!UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption && (effectiveControl == 2 || effectiveControl == 3))
                        {
                            continue;
                        }

                        // greenPeriod is both the walk counter and the number printed in the green
                        // period column.
                        var greenPeriod = 1;
                        var mov_mc_gp_subsequentgreen = mov_mc_gp_1stgreen;

                        // Ends only when a green period number is missing. For example, if the
                        // movement has periods 1 and 2, rows are added for 1 and 2, and the lookup
                        // for 3 returns null and ends the walk.
                        while (true)
                        {
                            if (greenPeriod > 1)
                            {
                                // Later periods are looked up by number in the parent movement
                                // class's list of green periods, not taken from outputVehODMCGPs,
                                // which holds only the critical entries.
                                mov_mc_gp_subsequentgreen = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod);
                            }

                            // Reaching here means the movement is finished, so its counter moves
                            // on even though no row is added on this pass.
                            if (mov_mc_gp_subsequentgreen == null)
                            {
                                movementNo++;
                                break;
                            }

                            // a divider closes the last green period of each movement but the last one
                            var divider = movementNo != movementsCount
                                && mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod + 1) == null;

                            var timingMCratesTableRow = new TableRow();

                            // The first row of a movement carries OD id, movement name, movement
                            // class and slip label. Later rows keep these four columns blank so
                            // the timing columns stay aligned.
                            if (greenPeriod == 1)
                            {
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, divider));
                                // Controls 2 and 3 show the slip text. Any other control leaves
                                // the cell empty.
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Effective_control == 2 || mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Effective_control == 3 ? _valueSlipStr : "", TextAlignment.Left, divider));
                            }
                            else
                            {
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                            }

                            timingMCratesTableRow.Cells.Add(textCell(greenPeriod.ToString(), TextAlignment.Left, divider));

                            // Adds the remaining eight cells: start phase, end phase, degree of
                            // saturation, priority, undetected, early cut-off, late start and red
                            // arrow drop-off.
                            addVehicleTimingCells(timingMCratesTableRow, mov_mc_gp_subsequentgreen, divider);

                            tablerowgroupMovTimingInfo.Rows.Add(timingMCratesTableRow);
                            greenPeriod++;
                        }
                    }
                }
                else if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                {
                    // -1 matches no destination, so the first entry is never skipped by the test
                    // below.
                    var lastLocalDestination = -1;

                    foreach (var mov_mc_gp_1stgreen in outputVehODMCGPs.Where(o => o.Greenperiod == 1))
                    {
                        // A type 0 entry whose local destination equals that of the last printed
                        // movement is not printed again. Only the immediately preceding printed
                        // movement is compared, so equal destinations that are not consecutive
                        // each get their own rows.
                        if (mov_mc_gp_1stgreen.Timing_data_type == 0 && (int)mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.LocalDestination == lastLocalDestination)
                        {
                            continue;
                        }

                        var effectiveControl = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Effective_control;
                        if (effectiveControl == 4)
                        {
                            continue;
                        }

                        if (!UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption && (effectiveControl == 2 || effectiveControl == 3))
                        {
                            continue;
                        }

                        var greenPeriod = 1;
                        var mov_mc_gp_subsequentgreen = mov_mc_gp_1stgreen;

                        while (true)
                        {
                            if (greenPeriod > 1)
                            {
                                mov_mc_gp_subsequentgreen = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod);
                            }

                            if (mov_mc_gp_subsequentgreen == null)
                            {
                                movementNo++;
                                break;
                            }

                            // a divider closes the last green period of each movement but the last one
                            var divider = movementNo != movementsCount
                                && mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(gp => gp.Greenperiod == greenPeriod + 1) == null;

                            var timingMCratesTableRow = new TableRow();

                            if (greenPeriod == 1)
                            {
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left, divider));

                                // Type 1 timings belong to one movement class and show its id.
                                // Otherwise the class cell shows "#" for all classes.
                                if (mov_mc_gp_subsequentgreen.Timing_data_type == 1)
                                {
                                    timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, divider));
                                }
                                else
                                {
                                    // timings apply to all movement classes
                                    timingMCratesTableRow.Cells.Add(divider ? createValueAllMCWithDividerCell("#", TextAlignment.Left) : createValueAlMCCell("#", TextAlignment.Left));
                                    // The "#" marker is added to the footnotes each time it is
                                    // placed.
                                    addFootnote(fnDict, "#");
                                }

                                // In this branch greenPeriod is 1, so mov_mc_gp_subsequentgreen
                                // and mov_mc_gp_1stgreen are the same object and both tests read
                                // the same control value.
                                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Effective_control == 2 || mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Effective_control == 3 ? _valueSlipStr : "", TextAlignment.Left, divider));
                            }
                            else
                            {
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                            }

                            timingMCratesTableRow.Cells.Add(textCell(greenPeriod.ToString(), TextAlignment.Left, divider));

                            addVehicleTimingCells(timingMCratesTableRow, mov_mc_gp_subsequentgreen, divider);

                            tablerowgroupMovTimingInfo.Rows.Add(timingMCratesTableRow);
                            // Updated after each row, from the first-green entry, so every row of
                            // one movement stores the same value.
                            lastLocalDestination = (int)mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.LocalDestination;
                            greenPeriod++;
                        }
                    }
                }
            }

            // signalised ped movements
            var outputPedGPs = Outputset.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && !((int)m.Type == 4)).OrderBy(o => o.Origin).SelectMany(i => i.Output_movement_ped_gps);

            // outputPedGPs is a deferred LINQ query. It is evaluated again by Any, Count, Where
            // and each FirstOrDefault below, rather than being held as a fixed list.
            if (outputPedGPs.Any())
            {
                var pedHeaderRow = new TableRow();
                // FindResource throws if the key is missing, while the TryFindResource calls
                // nearby return null and the cast leaves no background.
                var pedHeaderCell = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                pedHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                pedHeaderCell.ColumnSpan = outputColumnsCount;
                pedHeaderCell.Padding = new Thickness(0, 3, 0, 3);
                pedHeaderRow.Cells.Add(pedHeaderCell);
                tablerowgroupMovTimingInfo.Rows.Add(pedHeaderRow);

                // Legs are taken in the same user-set order as the vehicle section but filtered on
                // HasSignalisedPedMov, so a leg's header can appear even if none of its green
                // periods pass the outputPedGPs filter.
                foreach (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                {
                    var legNameTableRow = new TableRow
                    {
                        Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                    };

                    // The orientation text is looked up as a resource named "enumLegOrientation_"
                    // plus the orientation value, then shown before the leg name, separated by a
                    // colon.
                    var legNameTableCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))))
                    {
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tableMovTimingInfo.Columns.Count
                    };

                    legNameTableRow.Cells.Add(legNameTableCell);
                    tablerowgroupMovTimingInfo.Rows.Add(legNameTableRow);

                    var pedMovementNo = 1;
                    // This counts first green periods of this leg's movements and drives the
                    // divider test in the same way as movementsCount for vehicles.
                    var pedMovementsCount = outputPedGPs.Count(gp => gp.Output_movement_ped.Origin == leg.Orientation && gp.Greenperiod == 1);

                    foreach (var mov_ped_gp_1stgreen in outputPedGPs.Where(gp => gp.Output_movement_ped.Origin == leg.Orientation && gp.Greenperiod == 1))
                    {
                        var greenPeriod = 1;
                        var mov_mc_gp_subsequentgreen = mov_ped_gp_1stgreen;

                        while (true)
                        {
                            if (greenPeriod > 1)
                            {
                                // Pedestrian green periods are found by searching the flattened
                                // query for the same movement and period number, not through a
                                // per-movement list.
                                mov_mc_gp_subsequentgreen = outputPedGPs.FirstOrDefault(gp => gp.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && gp.Greenperiod == greenPeriod);
                            }

                            if (mov_mc_gp_subsequentgreen == null)
                            {
                                pedMovementNo++;
                                break;
                            }

                            // a divider closes the last green period of each movement but the last one
                            var divider = pedMovementNo != pedMovementsCount
                                && outputPedGPs.FirstOrDefault(gp => gp.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && gp.Greenperiod == greenPeriod + 1) == null;

                            var timingMCratesTableRow = new TableRow();

                            if (greenPeriod == 1)
                            {
                                // The third column, which holds the movement class for vehicles,
                                // stays empty for pedestrians.
                                timingMCratesTableRow.Cells.Add(textCell(mov_ped_gp_1stgreen.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell(_valueShortPedStr, TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                // The crossing type fills the fourth column, where vehicle rows
                                // show the slip label.
                                addPedCrossingTypeCell(timingMCratesTableRow, mov_ped_gp_1stgreen, divider);
                            }
                            else
                            {
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                                timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, divider));
                            }

                            timingMCratesTableRow.Cells.Add(textCell(greenPeriod.ToString(), TextAlignment.Left, divider));

                            // Adds the same eight timing columns as the vehicle rows, but the last
                            // three stay blank.
                            addPedTimingCells(timingMCratesTableRow, mov_mc_gp_subsequentgreen, divider);

                            tablerowgroupMovTimingInfo.Rows.Add(timingMCratesTableRow);
                            greenPeriod++;
                        }
                    }
                }
            }

            // diagonal ped movements
            var diagonalPedGPs = Outputset.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && m.Movement_ped.Type == 4).OrderBy(o => o.Origin).SelectMany(i => i.Output_movement_ped_gps);

            // Diagonal crossings are detected here through Movement_ped.Type, while the signalised
            // section above excludes them through the output movement's Type.
            if (diagonalPedGPs.Any())
            {
                var diagonalHeaderRow = new TableRow();
                var diagonalHeaderCell = createMessageCell(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string);
                diagonalHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                diagonalHeaderCell.ColumnSpan = outputColumnsCount;
                diagonalHeaderCell.Padding = new Thickness(0, 3, 0, 3);
                diagonalHeaderRow.Cells.Add(diagonalHeaderCell);
                tablerowgroupMovTimingInfo.Rows.Add(diagonalHeaderRow);

                // Iterates first green periods only; later periods are found by the walk below.
                foreach (var mov_ped_gp_1stgreen in diagonalPedGPs.Where(gp => gp.Greenperiod == 1))
                {
                    // The walk matches the pedestrian one, but rows are not grouped by leg and
                    // never use divider cells.
                    var greenPeriod = 1;
                    var mov_mc_gp_subsequentgreen = mov_ped_gp_1stgreen;

                    while (true)
                    {
                        if (greenPeriod > 1)
                        {
                            mov_mc_gp_subsequentgreen = diagonalPedGPs.FirstOrDefault(gp => gp.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && gp.Greenperiod == greenPeriod);
                        }

                        // No movement counter is kept here, because no divider depends on one.
                        if (mov_mc_gp_subsequentgreen == null)
                        {
                            break;
                        }

                        var timingMCratesTableRow = new TableRow();

                        if (greenPeriod == 1)
                        {
                            // Every cell in this section passes false for the divider, so no lines
                            // separate diagonal movements.
                            timingMCratesTableRow.Cells.Add(textCell(mov_ped_gp_1stgreen.Output_movement_ped.Movement_ped.Display_id, TextAlignment.Left, false));
                            timingMCratesTableRow.Cells.Add(textCell(_valueShortPedStr, TextAlignment.Left, false));
                            timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, false));
                            addPedCrossingTypeCell(timingMCratesTableRow, mov_ped_gp_1stgreen, false);
                        }
                        else
                        {
                            timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, false));
                            timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, false));
                            timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, false));
                            timingMCratesTableRow.Cells.Add(textCell("", TextAlignment.Left, false));
                        }

                        timingMCratesTableRow.Cells.Add(textCell(greenPeriod.ToString(), TextAlignment.Left, false));

                        addPedTimingCells(timingMCratesTableRow, mov_mc_gp_subsequentgreen, false);

                        tablerowgroupMovTimingInfo.Rows.Add(timingMCratesTableRow);
                        greenPeriod++;
                    }
                }
            }

            // Phases
            var outputPhases = outputSequence.SortedOutputPhases.Where(p => p.Has_dummy);

            // Only phases with Has_dummy produce rows. They come from SortedOutputPhases, so the D
            // numbers follow the sorted phase order.
            if (outputPhases.Any())
            {
                var dummyHeaderRow = new TableRow();
                var dummyHeaderCell = createMessageCell((string)FindResource("reportTimingAnalysisDummyMovements"));
                dummyHeaderCell.ColumnSpan = outputColumnsCount;
                dummyHeaderCell.Padding = new Thickness(0, 3, 0, 3);
                dummyHeaderRow.Cells.Add(dummyHeaderCell);
                tablerowgroupMovTimingInfo.Rows.Add(dummyHeaderRow);

                // Incremented before use, so the first dummy is labelled "D1".
                var dummyNo = 0;

                foreach (var dum_mov in outputPhases)
                {
                    dummyNo++;

                    var dummyTableRow = new TableRow();
                    dummyTableRow.Cells.Add(createValueCell("D" + dummyNo.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // A dummy movement always shows green period "1" and has a single row.
                    dummyTableRow.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    // the dummy movement ends with the next phase, wrapping round after the last one
                    var endOutputPhase = dum_mov.Position == outputSequence.SortedOutputPhases.Last().Position
                        ? outputSequence.SortedOutputPhases.First()
                        : outputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == dum_mov.Position + 1);

                    // The start phase cell is this dummy's own phase, marked "＊" when its critical
                    // flag is positive.
                    dummyTableRow.Cells.Add(createLeftSuperscriptCell(dum_mov.Critical_dummy_mov_flag > 0 ? "＊" : "", dum_mov.Phase.Name, TextAlignment.Center));

                    if (dum_mov.Critical_dummy_mov_flag > 0)
                    {
                        addFootnote(fnDict, "＊");
                    }

                    // The last six cells are blank so the row has the same thirteen cells as the
                    // other sections.
                    dummyTableRow.Cells.Add(createValueCell(endOutputPhase.Phase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyTableRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    tablerowgroupMovTimingInfo.Rows.Add(dummyTableRow);
                }
            }

            // Called once, after every section has added its rows, so header rows and data rows
            // are all passed to it.
            applyRowLeftRightPadding(tablerowgroupMovTimingInfo);

            // Every body cell in the vehicle and pedestrian sections goes through here. A divider
            // row gets divider cells in every column, so the line runs across the full row.
            TableCell textCell(string text, TextAlignment alignment, bool divider)
            {
                return divider
                    ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                    : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);
            }

            // Places the superscript marker to the left of the centred phase name, with or without
            // the divider.
            TableCell phaseCell(string superscript, string phaseName, bool divider)
            {
                return divider
                    ? createLeftSuperscriptWithDividerCell(superscript, phaseName, TextAlignment.Center)
                    : createLeftSuperscriptCell(superscript, phaseName, TextAlignment.Center);
            }

            // A timing that was not applied prints an empty cell rather than its value. An applied
            // value is formatted with _formatTimingResults.
            string timingText(bool applied, float value)
            {
                return applied ? value.ToString(_formatTimingResults) : "";
            }

            // Phases are matched by id against outputSequence.Sequence.Phases, so the names shown
            // come from the sequence passed to the outer method.
            void addVehicleTimingCells(TableRow timingMCratesTableRow, Output_movement_vehicle_od_mc_gp mov_mc_gp, bool divider)
            {
                var firstStartPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp.Start_phase_id);
                var endPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp.End_phase_id);

                // A critical green period marks its start phase with "＊" and registers that
                // footnote.
                timingMCratesTableRow.Cells.Add(phaseCell(mov_mc_gp.Critical_mov ? "＊" : "", firstStartPhase.Name, divider));

                if (mov_mc_gp.Critical_mov)
                {
                    addFootnote(fnDict, "＊");
                }

                // The "+" marker is set when this movement class has a phase movement on the start
                // phase with Phase_transition set. The marker is placed on the end phase cell.
                var phaseTransition = mov_mc_gp.Output_movement_vehicle_od_mc.MovVehODMC.GetExistingPhasemovement_vehicles().Any(pm => pm.Phase == firstStartPhase && pm.Phase_transition);

                timingMCratesTableRow.Cells.Add(phaseCell(phaseTransition ? "+" : "", endPhase.Name, divider));

                if (phaseTransition)
                {
                    addFootnote(fnDict, "+");
                }

                // The degree of saturation is always printed, using _formatPracticalDegSat, while
                // the priority and undetected cells print their labels only when the flag is set.
                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp.Practical_degree_of_saturation.ToString(_formatPracticalDegSat), TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp.Priority ? _valueHighPriorityStr : "", TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(mov_mc_gp.Undetected ? _valueUndetectedStr : "", TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(timingText(mov_mc_gp.Early_cutoff_applied, mov_mc_gp.Early_cutoff), TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(timingText(mov_mc_gp.Late_start_applied, mov_mc_gp.Late_start), TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(timingText(mov_mc_gp.Red_arrow_drop_off_applied, mov_mc_gp.Red_arrow_drop_off), TextAlignment.Center, divider));
            }

            // Builds the same start and end phase cells and markers as the vehicle version, using
            // the pedestrian movement's phase movements for the "+" test.
            void addPedTimingCells(TableRow timingMCratesTableRow, Output_movement_ped_gp mov_ped_gp, bool divider)
            {
                var firstStartPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_ped_gp.Start_phase_id);
                var endPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_ped_gp.End_phase_id);

                timingMCratesTableRow.Cells.Add(phaseCell(mov_ped_gp.Critical_mov ? "＊" : "", firstStartPhase.Name, divider));

                if (mov_ped_gp.Critical_mov)
                {
                    addFootnote(fnDict, "＊");
                }

                var phaseTransition = mov_ped_gp.Output_movement_ped.Movement_ped.GetExistingPhasemovement_peds().Any(pm => pm.Phase == firstStartPhase && pm.Phase_transition);

                timingMCratesTableRow.Cells.Add(phaseCell(phaseTransition ? "+" : "", endPhase.Name, divider));

                if (phaseTransition)
                {
                    addFootnote(fnDict, "+");
                }

                timingMCratesTableRow.Cells.Add(textCell(mov_ped_gp.Practical_degree_of_saturation.ToString(_formatPracticalDegSat), TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(mov_ped_gp.Priority ? _valueHighPriorityStr : "", TextAlignment.Center, divider));
                timingMCratesTableRow.Cells.Add(textCell(mov_ped_gp.Undetected ? _valueUndetectedStr : "", TextAlignment.Center, divider));
                // These three blank cells sit in the early cut-off, late start and red arrow
                // drop-off columns and still follow the divider setting.
                timingMCratesTableRow.Cells.Add(divider ? createDividerCell("", enumSITableCellSuperscript.Superscript) : createValueCell("", enumSITableCellSuperscript.Superscript));
                timingMCratesTableRow.Cells.Add(divider ? createDividerCell("", enumSITableCellSuperscript.Superscript) : createValueCell("", enumSITableCellSuperscript.Superscript));
                timingMCratesTableRow.Cells.Add(divider ? createDividerCell("", enumSITableCellSuperscript.Superscript) : createValueCell("", enumSITableCellSuperscript.Superscript));
            }

            // Adds the crossing type label cell for a pedestrian row, chosen by the output
            // movement's Type.
            void addPedCrossingTypeCell(TableRow timingMCratesTableRow, Output_movement_ped_gp mov_ped_gp, bool divider)
            {
                var outputMovementPed = mov_ped_gp.Output_movement_ped;

                // For a Type outside 1 to 4, no cell is added.
                switch ((int)outputMovementPed.Type)
                {
                    case 1:
                        timingMCratesTableRow.Cells.Add(textCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, divider));
                        break;

                    case 2:
                        timingMCratesTableRow.Cells.Add(textCell(_valueSlipStr, TextAlignment.Left, divider));
                        break;

                    // Type 3 picks a stage label from Stage_no: 0 gives the stage 1 text and 1
                    // gives the stage 2 text. Any other stage number adds no cell.
                    case 3:
                        if (outputMovementPed.Stage_no == 0)
                        {
                            timingMCratesTableRow.Cells.Add(textCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, divider));
                        }
                        else if (outputMovementPed.Stage_no == 1)
                        {
                            timingMCratesTableRow.Cells.Add(textCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, divider));
                        }

                        break;

                    case 4:
                        timingMCratesTableRow.Cells.Add(textCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, divider));
                        break;
                }
            }
        }
    }
}
