/*
 * Fills the movement timing table of a signal timing report for one network site by appending rows
 * to tablerowgroupMovTimingInfo. A single method walks four groups in turn: vehicle movements by
 * leg, ordinary pedestrian crossings by leg, diagonal crossings, and dummy phases. Each group gets
 * a full-width header row, then one row per green period of each movement. Local helper functions
 * build the cells, picking divider-styled variants for a movement's closing row. Footnote markers
 * are added to the shared fnDict as cells use them, and _valueSlipStr and _showTORfootnote are set
 * on instance fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGTimingAnalysisMovDataFlowDoc : BaseNetworkCCGOutputFlowDocument
    {

        /// <summary>
        /// Only appends rows and never clears tablerowgroupMovTimingInfo first, so a second call on
        /// the same document adds a second copy of every row. fnDict gathers the ＊, + and # markers
        /// as rows that show them are written.
        /// </summary>
        private void populateMovTimingDataTable(NetworkSite networkSite, SortedDictionary<string, string> fnDict)
        {
            Site site = networkSite.Site;
            Outputset outputset = networkSite.SiteOutputset;
            Output_sequence outputSequence = outputset.CurrentOutputSequence;
            // Every header row spans this many columns so that it stretches across the whole
            // table.
            int columnCount = tableMovTimingInfo.Columns.Count;

            // Must be set before any rows are built, because both row helpers below read it for
            // slip-lane vehicle movements and slip crossings.
            _valueSlipStr = site.Model.Is_UM_US_Model ? "Bypass" : "Slip";

            // Site name
            TableRow siteRow = new TableRow();
            TableCell siteCell = createSiteNameCell(site);
            siteCell.ColumnSpan = columnCount;
            siteCell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
            siteRow.Cells.Add(siteCell);
            tablerowgroupMovTimingInfo.Rows.Add(siteRow);

            // Vehicle movements
            IEnumerable<Leg> vehicleLegs = site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                .Where(leg => leg.Site.SortedExistingMovVehODs.Any(od => od.Origin == leg.Orientation));
            // Legs come in the user's report order and are kept only if at least one existing
            // vehicle OD starts from them.
            foreach (Leg leg in vehicleLegs)
            {
                // Only the critical per-green-period output entries for movements that start on
                // this leg are used, and a leg with none gets no rows, not even a header.
                List<Output_movement_vehicle_od_mc_gp> legGps = outputset.GetOutputCriticalMovODMCgps_byOrigin(leg.Orientation);
                if (legGps == null || !legGps.Any())
                {
                    continue;
                }

                // The leg is dropped, header included, when every green-period-1 entry has
                // effective control 4, which is the same value skipped per movement below. All is
                // true on an empty sequence, so a leg with no green-period-1 entry is also
                // dropped.
                if (legGps.Where(o => o.Greenperiod == 1).All(m => m.Output_movement_vehicle_od_mc.Effective_control == 4))
                {
                    continue;
                }

                TableRow legRow = new TableRow();
                TableCell legCell = new TableCell(createLegOrientationNameTable(leg));
                legCell.Background = (Brush)FindResource("outputReportBrushTableRowAlternBackground");
                legCell.ColumnSpan = columnCount;
                legCell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                legRow.Cells.Add(legCell);
                tablerowgroupMovTimingInfo.Rows.Add(legRow);

                // The flag is only ever set here, never cleared, so one turn-on-red movement on
                // any leg keeps it true for the rest of the table.
                if (legGps.Any(m => m.Output_movement_vehicle_od_mc.MovVehODMC.Turn_on_red))
                {
                    _showTORfootnote = true;
                }

                // movementNo advances as each movement's rows finish and movementCount is the
                // number of green-period-1 entries on the leg. addVehicleMovementRows compares the
                // two so that the leg's last movement gets no divider under its final row.
                int movementNo = 1;
                int movementCount = legGps.Count(o => o.Greenperiod == 1);

                // Setting 1 lists every movement class separately. Setting 0 merges them and marks
                // the class column with #. Any other value leaves the leg with its header row
                // only.
                if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
                {
                    foreach (Output_movement_vehicle_od_mc_gp mov_mc_gp_1stgreen in legGps.Where(o => o.Greenperiod == 1))
                    {
                        int effectiveControl = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Effective_control;
                        if (effectiveControl == 4)
                        {
                            continue;
                        }
                        // Effective control 2 and 3 are the cases shown with the slip or bypass
                        // text in the row. They are listed only when the option for unsignalised
                        // slip-lane green periods is on.
                        if (!UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption && (effectiveControl == 2 || effectiveControl == 3))
                        {
                            continue;
                        }

                        addVehicleMovementRows(mov_mc_gp_1stgreen, ref movementNo, movementCount, false);
                    }
                }
                else if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
                {
                    // Starts at -1 so that the first entry is never taken for a repeat. It is
                    // updated only after a movement is actually written, so skipped entries leave
                    // it unchanged.
                    int lastLocalDestination = -1;
                    foreach (Output_movement_vehicle_od_mc_gp mov_mc_gp_1stgreen in legGps.Where(o => o.Greenperiod == 1))
                    {
                        // A type-0 entry that goes to the same local destination as the last
                        // written movement is folded into it. For example, type-0 entries to
                        // destinations 2, 2 and 5 give rows for the first 2 and for 5 only.
                        if (mov_mc_gp_1stgreen.Timing_data_type == 0 && (int)mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.LocalDestination == lastLocalDestination)
                        {
                            continue;
                        }

                        int effectiveControl = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Effective_control;
                        if (effectiveControl == 4)
                        {
                            continue;
                        }
                        if (!UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption && (effectiveControl == 2 || effectiveControl == 3))
                        {
                            continue;
                        }

                        // With markAllMC true, the class cell shows the # all-classes marker
                        // unless the entry's timing data type is 1.
                        addVehicleMovementRows(mov_mc_gp_1stgreen, ref movementNo, movementCount, true);
                        lastLocalDestination = (int)mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.LocalDestination;
                    }
                }
            }

            // Pedestrian movements
            IEnumerable<Output_movement_ped_gp> pedGps = outputset.CurrentVersionOutputMovementPeds
                .Where(m => m.Movement_ped.Exists && (int)m.Type != 4)
                .OrderBy(o => o.Origin)
                .SelectMany(i => i.Output_movement_ped_gps);
            // pedGps is a deferred LINQ query that keeps existing crossings of any type but 4,
            // orders them by origin and flattens them to their green-period entries. Each later
            // Any, Count and FirstOrDefault runs it again. The section header appears only if the
            // query yields something.
            if (pedGps != null && pedGps.Any())
            {
                TableRow pedHeaderRow = new TableRow();
                TableCell pedHeaderCell = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                pedHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                pedHeaderCell.ColumnSpan = columnCount;
                pedHeaderCell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                pedHeaderRow.Cells.Add(pedHeaderCell);
                tablerowgroupMovTimingInfo.Rows.Add(pedHeaderRow);

                // Legs with a signalised pedestrian movement, in the same user order as the
                // vehicle legs. Such a leg still gets its header row even when no entry in pedGps
                // starts from it.
                IEnumerable<Leg> pedLegs = site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                    .Where(leg => leg.HasSignalisedPedMov);
                foreach (Leg leg in pedLegs)
                {
                    TableRow legRow = new TableRow();
                    legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The orientation label comes from the resource key made of
                    // "enumLegOrientation_" plus the enum name, so an orientation X reads key
                    // enumLegOrientation_X, followed by ": " and the leg name.
                    TableCell legCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))));
                    legCell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                    legCell.ColumnSpan = tableMovTimingInfo.Columns.Count;
                    legRow.Cells.Add(legCell);
                    tablerowgroupMovTimingInfo.Rows.Add(legRow);

                    int movementNo = 1;
                    // Counts only this leg's green-period-1 crossings, matched on the output
                    // movement's origin, for the same last-movement divider rule the vehicle rows
                    // use.
                    int movementCount = pedGps.Count(o => o.Output_movement_ped.Origin == leg.Orientation && o.Greenperiod == 1);

                    foreach (Output_movement_ped_gp mov_ped_gp_1stgreen in pedGps.Where(o => o.Output_movement_ped.Origin == leg.Orientation && o.Greenperiod == 1))
                    {
                        int greenPeriod = 1;
                        while (true)
                        {
                            // Each later period is found by scanning pedGps for the same output
                            // movement with the next period number. The chain stops at the first
                            // missing number, so entries for periods 1 and 3 only give just the
                            // period-1 row.
                            Output_movement_ped_gp mov_ped_gp_subsequentgreen = greenPeriod == 1
                                ? mov_ped_gp_1stgreen
                                : pedGps.FirstOrDefault(o => o.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && o.Greenperiod == greenPeriod);
                            if (mov_ped_gp_subsequentgreen == null)
                            {
                                movementNo++;
                                break;
                            }

                            // The divider goes under a movement's last period unless it is the
                            // leg's last movement. For example, with movementCount 2 and a first
                            // movement with two periods, period 1 gets no divider because period 2
                            // exists, and period 2 gets one. The second movement's rows get none.
                            bool divider = movementNo != movementCount
                                && pedGps.FirstOrDefault(o => o.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && o.Greenperiod == greenPeriod + 1) == null;

                            addPedestrianRow(mov_ped_gp_1stgreen, mov_ped_gp_subsequentgreen, greenPeriod, divider);
                            greenPeriod++;
                        }
                    }
                }
            }

            // Diagonal pedestrian movements
            IEnumerable<Output_movement_ped_gp> diagonalPedGps = outputset.CurrentVersionOutputMovementPeds
                .Where(m => m.Movement_ped.Exists && m.Movement_ped.Type == 4)
                .OrderBy(o => o.Origin)
                .SelectMany(i => i.Output_movement_ped_gps);
            // Diagonal crossings are picked by type 4 on the movement itself and are listed after
            // all leg-grouped crossings, under their own header.
            if (diagonalPedGps != null && diagonalPedGps.Any())
            {
                TableRow diagonalHeaderRow = new TableRow();
                TableCell diagonalHeaderCell = createMessageCell(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string);
                diagonalHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                diagonalHeaderCell.ColumnSpan = columnCount;
                diagonalHeaderCell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                diagonalHeaderRow.Cells.Add(diagonalHeaderCell);
                tablerowgroupMovTimingInfo.Rows.Add(diagonalHeaderRow);

                // Diagonal crossings are not grouped by leg and never get dividers. Only
                // green-1 entries start a chain; later periods are looked up from each one.
                foreach (Output_movement_ped_gp mov_ped_gp_1stgreen in diagonalPedGps.Where(o => o.Greenperiod == 1))
                {
                    int greenPeriod = 1;
                    Output_movement_ped_gp mov_ped_gp_subsequentgreen = null;
                    while (true)
                    {
                        if (greenPeriod == 1)
                        {
                            mov_ped_gp_subsequentgreen = mov_ped_gp_1stgreen;
                        }
                        else
                        {
                            Output_movement_ped_gp previousGreen = mov_ped_gp_subsequentgreen;
                            // The lambda reads previousGreen, a copy taken before the
                            // reassignment, so each comparison is made against the previous
                            // period's entry. All entries in the chain share the first entry's
                            // output movement.
                            mov_ped_gp_subsequentgreen = diagonalPedGps.FirstOrDefault(o => o.Output_movement_ped == previousGreen.Output_movement_ped && o.Greenperiod == greenPeriod);
                        }

                        if (mov_ped_gp_subsequentgreen == null)
                        {
                            break;
                        }

                        addPedestrianRow(mov_ped_gp_1stgreen, mov_ped_gp_subsequentgreen, greenPeriod, false);
                        greenPeriod++;
                    }
                }
            }

            // Dummy movements
            IEnumerable<Output_phase> dummyPhases = outputSequence.SortedOutputPhases.Where(p => p.Has_dummy);
            // Dummy phases are taken in the output sequence's sorted phase order, and the header
            // is added only when at least one phase has a dummy.
            if (dummyPhases != null && dummyPhases.Any())
            {
                TableRow dummyHeaderRow = new TableRow();
                TableCell dummyHeaderCell = createMessageCell((string)FindResource("reportTimingAnalysisDummyMovements"));
                dummyHeaderCell.ColumnSpan = columnCount;
                dummyHeaderCell.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                dummyHeaderRow.Cells.Add(dummyHeaderCell);
                tablerowgroupMovTimingInfo.Rows.Add(dummyHeaderRow);

                // Dummy labels run D1, D2 and so on in the order the dummy phases are listed,
                // regardless of their position values.
                int dummyNo = 0;
                foreach (Output_phase dum_mov in dummyPhases)
                {
                    dummyNo++;
                    TableRow dummyRow = new TableRow();
                    dummyRow.Cells.Add(createValueCell("D" + dummyNo.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // A dummy movement always shows green period 1 and leaves the OD-related
                    // columns before it blank.
                    dummyRow.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    Output_phase endPhase;
                    // The dummy runs from its own phase to the next position, wrapping around at
                    // the end. With positions 1 to 4, a dummy at 2 ends at the phase in position
                    // 3, and a dummy at 4 ends at the first sorted phase.
                    if (dum_mov.Position == outputSequence.SortedOutputPhases.Last().Position)
                    {
                        endPhase = outputSequence.SortedOutputPhases.First();
                    }
                    else
                    {
                        endPhase = outputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == dum_mov.Position + 1);
                    }

                    // Any positive critical flag marks the start phase with ＊ and registers that
                    // footnote.
                    dummyRow.Cells.Add(createLeftSuperscriptCell(dum_mov.Critical_dummy_mov_flag > 0 ? "＊" : "", dum_mov.Phase.Name, TextAlignment.Center));
                    if (dum_mov.Critical_dummy_mov_flag > 0)
                    {
                        addFootnote(fnDict, "＊");
                    }

                    dummyRow.Cells.Add(createValueCell(endPhase.Phase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // These blanks fill the timing columns that vehicle rows use for saturation,
                    // priority, detection and time adjustments.
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupMovTimingInfo.Rows.Add(dummyRow);
                }
            }

            // Runs after every group has been added, so the padding reaches all rows above,
            // headers included.
            applyRowLeftRightPadding(tablerowgroupMovTimingInfo);


            // Uses the divider-styled cell when divider is true and the plain value cell
            // otherwise, so a whole row can switch style with one flag.
            TableCell textCell(bool divider, string text, TextAlignment alignment)
            {
                return divider
                    ? createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript)
                    : createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);
            }

            // Empty cell that follows the same divider choice as textCell, for columns a row
            // leaves blank.
            TableCell blankCell(bool divider)
            {
                return divider
                    ? createDividerCell("", enumSITableCellSuperscript.Superscript)
                    : createValueCell("", enumSITableCellSuperscript.Superscript);
            }

            // Phase-name cell with a left superscript such as ＊ or +, in divider or plain style.
            TableCell phaseCell(bool divider, string superscript, string phaseName)
            {
                return divider
                    ? createLeftSuperscriptWithDividerCell(superscript, phaseName, TextAlignment.Center)
                    : createLeftSuperscriptCell(superscript, phaseName, TextAlignment.Center);
            }

            // Writes one row per green period of a movement, starting from its period-1 entry.
            // movementNo is passed by ref so that its increment when the chain ends carries over
            // to the next movement on the leg.
            void addVehicleMovementRows(Output_movement_vehicle_od_mc_gp mov_mc_gp_1stgreen, ref int movementNo, int movementCount, bool markAllMC)
            {
                int greenPeriod = 1;
                while (true)
                {
                    // Later periods are read from the parent output movement's own green-period
                    // collection, not from legGps, so they need not be critical entries.
                    Output_movement_vehicle_od_mc_gp mov_mc_gp_subsequentgreen = greenPeriod == 1
                        ? mov_mc_gp_1stgreen
                        : mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);
                    if (mov_mc_gp_subsequentgreen == null)
                    {
                        movementNo++;
                        return;
                    }

                    // Same divider rule as the pedestrian rows: divide after the last existing
                    // period unless movementNo equals movementCount. With movementCount 3,
                    // movement 1 with a single period gets a divider, and movement 3 never does.
                    bool divider = movementNo != movementCount
                        && mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod + 1) == null;

                    TableRow row = new TableRow();
                    if (greenPeriod == 1)
                    {
                        row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehOD.Display_od_id, TextAlignment.Left));
                        row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehOD.ODMovName, TextAlignment.Left));
                        // Unless classes are being merged, the row shows its own movement class.
                        // When merged, only timing data type 1 keeps its class, and every other
                        // entry shows # and registers that footnote.
                        if (!markAllMC || mov_mc_gp_subsequentgreen.Timing_data_type == 1)
                        {
                            row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left));
                        }
                        else
                        {
                            row.Cells.Add(divider ? createValueAllMCWithDividerCell("#", TextAlignment.Left) : createValueAlMCCell("#", TextAlignment.Left));
                            addFootnote(fnDict, "#");
                        }
                        // The slip or bypass text appears only for effective control 2 or 3, and
                        // the cell is blank otherwise.
                        row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Effective_control == 2 || mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Effective_control == 3 ? _valueSlipStr : "", TextAlignment.Left));
                    }
                    else
                    {
                        // Four blank cells keep later green periods aligned under the movement's
                        // ID, name, class and slip columns.
                        for (int i = 0; i < 4; i++)
                        {
                            row.Cells.Add(textCell(divider, "", TextAlignment.Left));
                        }
                    }
                    row.Cells.Add(textCell(divider, greenPeriod.ToString(), TextAlignment.Left));

                    // Start and end phases are found by ID among the sequence's phases. The start
                    // phase is also used below to test for a phase transition.
                    Phase FirstStartPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp_subsequentgreen.Start_phase_id);
                    Phase endPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp_subsequentgreen.End_phase_id);

                    row.Cells.Add(phaseCell(divider, mov_mc_gp_subsequentgreen.Critical_mov ? "＊" : "", FirstStartPhase.Name));
                    if (mov_mc_gp_subsequentgreen.Critical_mov)
                    {
                        addFootnote(fnDict, "＊");
                    }

                    // The end phase is marked + when an existing phase movement of this class sits
                    // in the start phase with a phase transition set.
                    bool phaseTransition = mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.MovVehODMC.GetExistingPhasemovement_vehicles().Any(pm => pm.Phase == FirstStartPhase && pm.Phase_transition);
                    row.Cells.Add(phaseCell(divider, phaseTransition ? "+" : "", endPhase.Name));
                    if (phaseTransition)
                    {
                        addFootnote(fnDict, "+");
                    }

                    row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Practical_degree_of_saturation.ToString(_formatPracticalDegSat), TextAlignment.Center));
                    row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Priority ? _valueHighPriorityStr : "", TextAlignment.Center));
                    row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Undetected ? _valueUndetectedStr : "", TextAlignment.Center));
                    // Early cut-off, late start and red arrow drop-off are shown only when their
                    // applied flag is set, and are blank otherwise.
                    row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Early_cutoff_applied ? mov_mc_gp_subsequentgreen.Early_cutoff.ToString(_formatTimingResults) : "", TextAlignment.Center));
                    row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Late_start_applied ? mov_mc_gp_subsequentgreen.Late_start.ToString(_formatTimingResults) : "", TextAlignment.Center));
                    row.Cells.Add(textCell(divider, mov_mc_gp_subsequentgreen.Red_arrow_drop_off_applied ? mov_mc_gp_subsequentgreen.Red_arrow_drop_off.ToString(_formatTimingResults) : "", TextAlignment.Center));

                    tablerowgroupMovTimingInfo.Rows.Add(row);
                    greenPeriod++;
                }
            }

            // Writes a single row. The caller drives the green-period loop and decides the
            // divider, and the first entry supplies the descriptive cells shown on period 1.
            void addPedestrianRow(Output_movement_ped_gp mov_ped_gp_1stgreen, Output_movement_ped_gp mov_ped_gp_subsequentgreen, int greenPeriod, bool divider)
            {
                TableRow row = new TableRow();
                if (greenPeriod == 1)
                {
                    Output_movement_ped movementPed = mov_ped_gp_1stgreen.Output_movement_ped;
                    row.Cells.Add(textCell(divider, movementPed.Movement_ped.Display_id, TextAlignment.Left));
                    row.Cells.Add(textCell(divider, _valueShortPedStr, TextAlignment.Left));
                    row.Cells.Add(textCell(divider, "", TextAlignment.Left));

                    // The crossing type column is picked by type: 1 shows the full-crossing text,
                    // 2 the slip string, 3 stage 1 or stage 2 by Stage_no 0 or 1, and 4 the
                    // diagonal text.
                    if ((int)movementPed.Type == 1)
                    {
                        row.Cells.Add(textCell(divider, TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left));
                    }
                    else if ((int)movementPed.Type == 2)
                    {
                        row.Cells.Add(textCell(divider, _valueSlipStr, TextAlignment.Left));
                    }
                    else if ((int)movementPed.Type == 3)
                    {
                        if (movementPed.Stage_no == 0)
                        {
                            row.Cells.Add(textCell(divider, TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left));
                        }
                        else if (movementPed.Stage_no == 1)
                        {
                            row.Cells.Add(textCell(divider, TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left));
                        }
                    }
                    else if ((int)movementPed.Type == 4)
                    {
                        row.Cells.Add(textCell(divider, TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left));
                    }
                }
                else
                {
                    // Later periods leave the four descriptive columns blank, as the vehicle rows
                    // do.
                    for (int i = 0; i < 4; i++)
                    {
                        row.Cells.Add(textCell(divider, "", TextAlignment.Left));
                    }
                }
                row.Cells.Add(textCell(divider, greenPeriod.ToString(), TextAlignment.Left));

                Phase FirstStartPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_ped_gp_subsequentgreen.Start_phase_id);
                Phase endPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_ped_gp_subsequentgreen.End_phase_id);

                row.Cells.Add(phaseCell(divider, mov_ped_gp_subsequentgreen.Critical_mov ? "＊" : "", FirstStartPhase.Name));
                if (mov_ped_gp_subsequentgreen.Critical_mov)
                {
                    addFootnote(fnDict, "＊");
                }

                // Same + rule as the vehicle rows, tested against this crossing's existing phase
                // movements in the start phase.
                bool phaseTransition = mov_ped_gp_subsequentgreen.Output_movement_ped.Movement_ped.GetExistingPhasemovement_peds().Any(pm => pm.Phase == FirstStartPhase && pm.Phase_transition);
                row.Cells.Add(phaseCell(divider, phaseTransition ? "+" : "", endPhase.Name));
                if (phaseTransition)
                {
                    addFootnote(fnDict, "+");
                }

                row.Cells.Add(textCell(divider, mov_ped_gp_subsequentgreen.Practical_degree_of_saturation.ToString(_formatPracticalDegSat), TextAlignment.Center));
                row.Cells.Add(textCell(divider, mov_ped_gp_subsequentgreen.Priority ? _valueHighPriorityStr : "", TextAlignment.Center));
                row.Cells.Add(textCell(divider, mov_ped_gp_subsequentgreen.Undetected ? _valueUndetectedStr : "", TextAlignment.Center));
                // Three blank cells fill the early cut-off, late start and red arrow columns,
                // which only vehicle movements use.
                row.Cells.Add(blankCell(divider));
                row.Cells.Add(blankCell(divider));
                row.Cells.Add(blankCell(divider));

                tablerowgroupMovTimingInfo.Rows.Add(row);
            }
        }

    }
}
