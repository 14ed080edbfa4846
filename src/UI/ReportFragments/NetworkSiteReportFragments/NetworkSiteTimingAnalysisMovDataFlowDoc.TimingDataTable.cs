/*
 * Builds the movement timing table of a network site timing report by clearing its row group and
 * refilling it in four sections: vehicle movement classes grouped under leg headings, signalised
 * pedestrian movements grouped by leg, diagonal pedestrian movements, and dummy movements. Each
 * movement becomes one row per green period, counted up from 1 until the next period number is not
 * found. Only the first row of a movement carries its identifying columns. Local helper functions
 * build the cells and register a footnote marker in the caller's dictionary whenever a marker is
 * used. Leg order comes from the user's report settings, and the table's column count sets the
 * span of every heading row.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

#pragma warning disable 1591


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{

    public partial class NetworkSiteTimingAnalysisMovDataFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Populate tables

        /// <summary>
        /// Rebuilds tablerowgroupMovTimingInfo from outputSequence and the network site's
        /// outputset, and adds each footnote symbol it uses to fnDict through addFootnote. It also
        /// raises _showTORfootnote when a leg's vehicle green groups include a turn-on-red movement
        /// class.
        /// </summary>
        private void populateMovTimingDataTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict)
        {

            Site site = NetworkSite.Site;
            Outputset siteOutputset = NetworkSite.SiteOutputset;
            // Heading rows use this value as their ColumnSpan so that each one crosses the full
            // table width.
            int nColumns = tableMovTimingInfo.Columns.Count;

            // The row group is cleared first, so a second call replaces the rows instead of
            // appending a duplicate table.
            tablerowgroupMovTimingInfo.Rows.Clear();

            // Chooses between the divider and plain variants of a value cell; every cell made here
            // uses the Superscript option.
            TableCell createCell(string value, TextAlignment alignment, bool withDivider)
            {
                if (withDivider)
                {
                    return createDividerCell(value, alignment, enumSITableCellSuperscript.Superscript);
                }
                return createValueCell(value, alignment, enumSITableCellSuperscript.Superscript);
            }

            // Puts a marker symbol before the phase name; an empty superscript gives a plain phase
            // cell.
            TableCell createPhaseCell(string superscript, string phaseName, bool withDivider)
            {
                if (withDivider)
                {
                    return createLeftSuperscriptWithDividerCell(superscript, phaseName, TextAlignment.Center);
                }
                return createLeftSuperscriptCell(superscript, phaseName, TextAlignment.Center);
            }

            // Leaves the cell blank when the adjustment was not applied, whatever the stored
            // number is; for example, Early_cutoff_applied false gives "" even if Early_cutoff
            // holds 3.
            string timingValue(bool applied, float value)
            {
                return applied ? value.ToString(_formatTimingResults) : "";
            }

            // Appends one row for one green period of a vehicle movement class. The cells run: OD
            // id, movement name, class, slip marker, green period, start phase, end phase,
            // practical degree of saturation, priority, undetected, early cutoff, late start and
            // red arrow drop-off. The pedestrian and dummy rows add the same number of cells so
            // that the columns line up.
            void addVehicleRow(Output_movement_vehicle_od_mc_gp mov_mc_gp_subsequentgreen, int greenPeriod, bool withDivider, bool checkTimingDataType)
            {
                Output_movement_vehicle_od_mc outputMovement = mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc;
                TableRow tableRow = new TableRow();

                // Only the first green period shows the identifying columns; later periods leave
                // the first four cells blank so they read as continuation rows of the same
                // movement.
                if (greenPeriod == 1)
                {
                    tableRow.Cells.Add(createCell(outputMovement.MovVehOD.Display_od_id, TextAlignment.Left, withDivider));
                    tableRow.Cells.Add(createCell(outputMovement.MovVehOD.ODMovName, TextAlignment.Left, withDivider));

                    // When checkTimingDataType is false, the movement class is always shown.
                    // Otherwise only Predefined records show it, and any other timing type shows a
                    // "#" cell and registers the "#" footnote.
                    if (!checkTimingDataType || mov_mc_gp_subsequentgreen.Timing_data_type == (int)Output_movement_vehicle_od_mc.eMovementTimingType.Predefined)
                    {
                        tableRow.Cells.Add(createCell(outputMovement.MovVehODMC.Movement_class.Display_id_ForDisplay, TextAlignment.Left, withDivider));
                    }
                    else
                    {
                        if (withDivider)
                        {
                            tableRow.Cells.Add(createValueAllMCWithDividerCell("#", TextAlignment.Left));
                        }
                        else
                        {
                            tableRow.Cells.Add(createValueAlMCCell("#", TextAlignment.Left));
                        }
                        addFootnote(fnDict, "#");
                    }

                    // Effective_control values 2 and 3 are treated as slip lanes here, matching
                    // the filter the vehicle loop applies before calling this function.
                    bool isSlipLane = outputMovement.Effective_control == 2 || outputMovement.Effective_control == 3;
                    tableRow.Cells.Add(createCell(isSlipLane ? _valueSlipStr : "", TextAlignment.Left, withDivider));
                    tableRow.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left, withDivider));
                }
                else
                {
                    tableRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    tableRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    tableRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    tableRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    tableRow.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left, withDivider));
                }

                // Both phase ids must match a phase in the sequence, because the names of the
                // found phases are read directly below.
                Phase firstStartPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp_subsequentgreen.Start_phase_id);
                Phase endPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp_subsequentgreen.End_phase_id);

                // A full-width asterisk on the start phase marks a critical movement, and its
                // footnote is registered only when a row actually uses it.
                tableRow.Cells.Add(createPhaseCell(mov_mc_gp_subsequentgreen.Critical_mov ? "＊" : "", firstStartPhase.Name, withDivider));
                if (mov_mc_gp_subsequentgreen.Critical_mov)
                {
                    addFootnote(fnDict, "＊");
                }

                // The "+" marker is placed on the end phase cell, but it is decided by the start
                // phase. It is set when the movement class has a phase-movement record for the
                // start phase with Phase_transition set.
                bool hasPhaseMarker = outputMovement.MovVehODMC.GetExistingPhasemovement_vehicles().Any(pmv => pmv.Phase.Equals(firstStartPhase) && pmv.Phase_transition);
                tableRow.Cells.Add(createPhaseCell(hasPhaseMarker ? "+" : "", endPhase.Name, withDivider));
                if (hasPhaseMarker)
                {
                    addFootnote(fnDict, "+");
                }

                // Degree of saturation and the three timing values use the document's shared
                // format strings, so every section of the report shows them the same way.
                tableRow.Cells.Add(createCell(mov_mc_gp_subsequentgreen.Practical_degree_of_saturation.ToString(_formatPracticalDegSat), TextAlignment.Center, withDivider));
                tableRow.Cells.Add(createCell(mov_mc_gp_subsequentgreen.Priority ? _valueHighPriorityStr : "", TextAlignment.Center, withDivider));
                tableRow.Cells.Add(createCell(mov_mc_gp_subsequentgreen.Undetected ? _valueUndetectedStr : "", TextAlignment.Center, withDivider));
                tableRow.Cells.Add(createCell(timingValue(mov_mc_gp_subsequentgreen.Early_cutoff_applied, mov_mc_gp_subsequentgreen.Early_cutoff), TextAlignment.Center, withDivider));
                tableRow.Cells.Add(createCell(timingValue(mov_mc_gp_subsequentgreen.Late_start_applied, mov_mc_gp_subsequentgreen.Late_start), TextAlignment.Center, withDivider));
                tableRow.Cells.Add(createCell(timingValue(mov_mc_gp_subsequentgreen.Red_arrow_drop_off_applied, mov_mc_gp_subsequentgreen.Red_arrow_drop_off), TextAlignment.Center, withDivider));

                tablerowgroupMovTimingInfo.Rows.Add(tableRow);
            }

            // Appends one row for one green period of a pedestrian movement. The first argument
            // supplies the identifying columns and is read only for green period 1; the second
            // supplies the phases and values for the period being written.
            void addPedestrianRow(Output_movement_ped_gp mov_ped_gp_1stgreen, Output_movement_ped_gp mov_mc_gp_subsequentgreen, int greenPeriod, bool withDivider)
            {
                TableRow pedDataSignalisedRow = new TableRow();

                if (greenPeriod == 1)
                {
                    Output_movement_ped outputMovementPed = mov_ped_gp_1stgreen.Output_movement_ped;

                    pedDataSignalisedRow.Cells.Add(createCell(outputMovementPed.Movement_ped.Display_id, TextAlignment.Left, withDivider));
                    pedDataSignalisedRow.Cells.Add(createCell(_valueShortPedStr, TextAlignment.Left, withDivider));
                    pedDataSignalisedRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));

                    // The crossing type column depends on Type: 1 full, 2 slip, 3 staged (split by
                    // Stage_no 0 or 1) and 4 diagonal. Each label except slip comes from a
                    // resource lookup.
                    if ((int)outputMovementPed.Type == 1)
                    {
                        pedDataSignalisedRow.Cells.Add(createCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left, withDivider));
                    }
                    else if ((int)outputMovementPed.Type == 2)
                    {
                        pedDataSignalisedRow.Cells.Add(createCell(_valueSlipStr, TextAlignment.Left, withDivider));
                    }
                    else if ((int)outputMovementPed.Type == 3)
                    {
                        if (outputMovementPed.Stage_no == 0)
                        {
                            pedDataSignalisedRow.Cells.Add(createCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left, withDivider));
                        }
                        else if (outputMovementPed.Stage_no == 1)
                        {
                            pedDataSignalisedRow.Cells.Add(createCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left, withDivider));
                        }
                    }
                    else if ((int)outputMovementPed.Type == 4)
                    {
                        pedDataSignalisedRow.Cells.Add(createCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left, withDivider));
                    }

                    pedDataSignalisedRow.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left, withDivider));
                }
                else
                {
                    pedDataSignalisedRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    pedDataSignalisedRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    pedDataSignalisedRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    pedDataSignalisedRow.Cells.Add(createCell("", TextAlignment.Left, withDivider));
                    pedDataSignalisedRow.Cells.Add(createCell(greenPeriod.ToString(), TextAlignment.Left, withDivider));
                }

                // As in vehicle rows, the start and end phase ids must resolve to phases of the
                // sequence before their names are read.
                Phase firstStartPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp_subsequentgreen.Start_phase_id);
                Phase endPhase = outputSequence.Sequence.Phases.FirstOrDefault(p => p.Id == mov_mc_gp_subsequentgreen.End_phase_id);

                pedDataSignalisedRow.Cells.Add(createPhaseCell(mov_mc_gp_subsequentgreen.Critical_mov ? "＊" : "", firstStartPhase.Name, withDivider));
                if (mov_mc_gp_subsequentgreen.Critical_mov)
                {
                    addFootnote(fnDict, "＊");
                }

                // The transition marker is tested against the pedestrian movement's own phase
                // records, in the same way vehicle rows test their movement class's records.
                bool hasPhaseMarker = mov_mc_gp_subsequentgreen.Output_movement_ped.Movement_ped.GetExistingPhasemovement_peds().Any(pmp => pmp.Phase.Equals(firstStartPhase) && pmp.Phase_transition);
                pedDataSignalisedRow.Cells.Add(createPhaseCell(hasPhaseMarker ? "+" : "", endPhase.Name, withDivider));
                if (hasPhaseMarker)
                {
                    addFootnote(fnDict, "+");
                }

                pedDataSignalisedRow.Cells.Add(createCell(mov_mc_gp_subsequentgreen.Practical_degree_of_saturation.ToString(_formatPracticalDegSat), TextAlignment.Center, withDivider));
                pedDataSignalisedRow.Cells.Add(createCell(mov_mc_gp_subsequentgreen.Priority ? _valueHighPriorityStr : "", TextAlignment.Center, withDivider));
                pedDataSignalisedRow.Cells.Add(createCell(mov_mc_gp_subsequentgreen.Undetected ? _valueUndetectedStr : "", TextAlignment.Center, withDivider));

                // The three timing columns that vehicle rows fill are written as blank cells here,
                // keeping the row the same width as the vehicle rows.
                for (int i = 0; i < 3; i++)
                {
                    if (withDivider)
                    {
                        pedDataSignalisedRow.Cells.Add(createDividerCell("", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        pedDataSignalisedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }
                }

                tablerowgroupMovTimingInfo.Rows.Add(pedDataSignalisedRow);
            }

            #region Vehicles

            // Keeps only legs that are the origin of at least one existing vehicle OD, in the
            // order set by the user's leg order, starting leg and leg pairing options.
            var legs = from leg
                       in site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                       where leg.Site.SortedExistingMovVehODs.Any(od => od.Origin == leg.Orientation)
                       select leg;

            foreach (Leg leg in legs)
            {

                // Gets the green-period records of the critical movement classes that start from
                // this leg; a null or empty result adds no heading and no rows.
                var outputMCGreenGroupSignalised = siteOutputset.GetOutputCriticalMovODMCgps_byOrigin(leg.Orientation);

                if ((outputMCGreenGroupSignalised == null) || !outputMCGreenGroupSignalised.Any())
                {
                    continue;
                }

                // A leg is skipped when every first-green record has Effective_control 4, because
                // all of those movements would be filtered out below and the heading would stand
                // alone.
                if (outputMCGreenGroupSignalised.Where(o => o.Greenperiod == 1).All(m => m.Output_movement_vehicle_od_mc.Effective_control == 4))
                {
                    continue;
                }

                // The leg heading is one cell spanning every column, drawn with the alternate row
                // background.
                TableRow doubleHeadingRow = new TableRow();
                TableCell tableCellOrientation = new TableCell(createLegOrientNameTable(leg));

                tableCellOrientation.Background = (System.Windows.Media.Brush)FindResource("outputReportBrushTableRowAlternBackground");
                tableCellOrientation.ColumnSpan = nColumns;
                tableCellOrientation.Padding = new Thickness(0, 3, 0, 3);
                doubleHeadingRow.Cells.Add(tableCellOrientation);

                tablerowgroupMovTimingInfo.Rows.Add(doubleHeadingRow);

                // This flag is only ever raised here, never cleared, so it stays set once any
                // listed leg has a turn-on-red movement class.
                if (outputMCGreenGroupSignalised.Any(m => m.Output_movement_vehicle_od_mc.MovVehODMC.Turn_on_red))
                {
                    _showTORfootnote = true;
                }

                // movementCount counts the leg's first-green records. Comparing it with movementNo
                // keeps the divider off the leg's final movement. For example, with three
                // movements, the last rows of movements 1 and 2 get dividers and movement 3 does
                // not.
                int movementNo = 1;
                int movementCount = outputMCGreenGroupSignalised.Count(o => o.Greenperiod == 1);

                // Only setting values 0 and 1 produce movement rows for the leg; value 0 also
                // turns on the timing-data-type checks used below and in addVehicleRow.
                int mcForSignalTimingOutput = UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput;
                if ((mcForSignalTimingOutput != 1) && (mcForSignalTimingOutput != 0))
                {
                    continue;
                }

                bool checkTimingDataType = mcForSignalTimingOutput == 0;
                // Starting at -1 means the first movement is never taken for a repeat of the one
                // before it.
                int previousLocalDestination = -1;

                foreach (var mov_mc_gp_1stgreen in outputMCGreenGroupSignalised.Where(o => o.Greenperiod == 1))
                {
                    Output_movement_vehicle_od_mc outputMovement = mov_mc_gp_1stgreen.Output_movement_vehicle_od_mc;

                    // In mode 0, a Calculated record is skipped when it has the same
                    // LocalDestination as the last movement that was written. Consecutive
                    // calculated records to one destination therefore produce a single set of
                    // rows.
                    if (checkTimingDataType
                        && mov_mc_gp_1stgreen.Timing_data_type == (int)Output_movement_vehicle_od_mc.eMovementTimingType.Calculated
                        && (int)outputMovement.LocalDestination == previousLocalDestination)
                    {
                        continue;
                    }

                    // Effective_control 4 movements are never listed; slip lanes (2 or 3) are
                    // listed only when the unsignalised slip lane option is on.
                    if (outputMovement.Effective_control == 4)
                    {
                        continue;
                    }

                    if (!UserSettingsManager.Options_SignalTimingOutput.ShowUnsigSlipLaneGreenPeriodsOption
                        && (outputMovement.Effective_control == 2 || outputMovement.Effective_control == 3))
                    {
                        continue;
                    }

                    // Period 1 uses the record being iterated, and later periods are looked up by
                    // number in the movement's own collection. The loop stops at the first missing
                    // number, so records for periods 1, 2 and 4 print only 1 and 2.
                    int greenPeriod = 1;

                    while (true)
                    {
                        Output_movement_vehicle_od_mc_gp mov_mc_gp_subsequentgreen = greenPeriod == 1
                            ? mov_mc_gp_1stgreen
                            : outputMovement.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

                        if (mov_mc_gp_subsequentgreen == null)
                        {
                            movementNo++;
                            break;
                        }

                        // A row gets the divider only when no record exists for the next green
                        // period and this is not the leg's last movement.
                        bool isLastRowOfMovement = (movementNo != movementCount)
                            && (mov_mc_gp_subsequentgreen.Output_movement_vehicle_od_mc.Output_movement_vehicle_od_mc_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod + 1) == null);

                        addVehicleRow(mov_mc_gp_subsequentgreen, greenPeriod, isLastRowOfMovement, checkTimingDataType);

                        // Updated only after a row is written, so the repeat check above always
                        // compares against the last movement actually shown.
                        previousLocalDestination = (int)outputMovement.LocalDestination;
                        greenPeriod++;
                    }
                }

            }

            #endregion

            #region Pedestrians

            // Signalised pedestrian section: existing pedestrian movements whose Type is not 4,
            // ordered by origin and flattened into their green-period records. The query is
            // deferred, so each Any, Count, Where or FirstOrDefault below runs it again over the
            // outputset.
            var outputSignalMCMovementPedGPs = siteOutputset.CurrentVersionOutputMovementPeds
                .Where(m => m.Movement_ped.Exists && (int)m.Type != 4)
                .OrderBy(o => o.Origin)
                .SelectMany(i => i.Output_movement_ped_gps);

            if ((outputSignalMCMovementPedGPs != null) && outputSignalMCMovementPedGPs.Any())
            {

                // One section heading is added for all signalised pedestrian movements, followed
                // by a heading row for each leg that has any.
                TableRow pedHeadingRow = new TableRow();
                TableCell pedMessageCell = createMessageCell((string)FindResource("reportTimingAnalysisPedMovements"));
                pedHeadingRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                pedMessageCell.ColumnSpan = nColumns;
                pedMessageCell.Padding = new Thickness(0, 3, 0, 3);
                pedHeadingRow.Cells.Add(pedMessageCell);
                tablerowgroupMovTimingInfo.Rows.Add(pedHeadingRow);

                var pedLegs = from leg
                              in site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                              where leg.HasSignalisedPedMov
                              select leg;

                foreach (Leg leg in pedLegs)
                {
                    TableRow pedDataSignalisedRow = new TableRow();
                    pedDataSignalisedRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    // The leg label combines the localised orientation name, looked up by an
                    // "enumLegOrientation_" resource key, with the leg's name.
                    TableCell tableCellOrient = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))))
                    {
                        Padding = new Thickness(0, 3, 0, 3)
                    };
                    tableCellOrient.ColumnSpan = tableMovTimingInfo.Columns.Count;
                    pedDataSignalisedRow.Cells.Add(tableCellOrient);
                    tablerowgroupMovTimingInfo.Rows.Add(pedDataSignalisedRow);

                    int pedMovementNo = 1;
                    // Counts the first-green records whose origin is this leg, so the divider
                    // logic below is counted per leg, as in the vehicle section.
                    int pedMovementCount = outputSignalMCMovementPedGPs.Count(o => o.Output_movement_ped.Origin == leg.Orientation && o.Greenperiod == 1);

                    foreach (var mov_ped_gp_1stgreen in outputSignalMCMovementPedGPs.Where(o => o.Output_movement_ped.Origin == leg.Orientation && o.Greenperiod == 1))
                    {
                        int greenPeriod = 1;

                        while (true)
                        {
                            // Later green periods are found by searching the whole flattened
                            // sequence for the same pedestrian movement object with the wanted
                            // period number.
                            Output_movement_ped_gp mov_mc_gp_subsequentgreen = greenPeriod == 1
                                ? mov_ped_gp_1stgreen
                                : outputSignalMCMovementPedGPs.FirstOrDefault(o => o.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && o.Greenperiod == greenPeriod);

                            if (mov_mc_gp_subsequentgreen == null)
                            {
                                pedMovementNo++;
                                break;
                            }

                            // Uses the same rule as vehicle rows: a divider goes under a
                            // movement's last green period unless it is the leg's last movement.
                            bool isLastRowOfMovement = (pedMovementNo != pedMovementCount)
                                && (outputSignalMCMovementPedGPs.FirstOrDefault(o => o.Output_movement_ped == mov_ped_gp_1stgreen.Output_movement_ped && o.Greenperiod == greenPeriod + 1) == null);

                            addPedestrianRow(mov_ped_gp_1stgreen, mov_mc_gp_subsequentgreen, greenPeriod, isLastRowOfMovement);

                            greenPeriod++;
                        }
                    }
                }

            }

            // Diagonal pedestrian section: this filter tests the movement's Type of 4 on
            // Movement_ped, while the signalised query above tests Type on the output record
            // itself.
            var outputMCPedGPs = siteOutputset.CurrentVersionOutputMovementPeds
                .Where(m => m.Movement_ped.Exists && m.Movement_ped.Type == 4)
                .OrderBy(o => o.Origin)
                .SelectMany(i => i.Output_movement_ped_gps);

            // Diagonal crossings are listed under one heading with no per-leg grouping, in origin
            // order.
            if ((outputMCPedGPs != null) && outputMCPedGPs.Any())
            {

                TableRow doubleHeadingRow = new TableRow();
                TableCell messageCell = createMessageCell(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string);
                doubleHeadingRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                messageCell.ColumnSpan = nColumns;
                messageCell.Padding = new Thickness(0, 3, 0, 3);
                doubleHeadingRow.Cells.Add(messageCell);
                tablerowgroupMovTimingInfo.Rows.Add(doubleHeadingRow);

                foreach (var mov_ped_gp in outputMCPedGPs.Where(o => o.Greenperiod == 1))
                {
                    int greenPeriod = 1;

                    while (true)
                    {
                        Output_movement_ped_gp mov_mc_gp_subsequentgreen = greenPeriod == 1
                            ? mov_ped_gp
                            : outputMCPedGPs.FirstOrDefault(o => o.Output_movement_ped == mov_ped_gp.Output_movement_ped && o.Greenperiod == greenPeriod);

                        if (mov_mc_gp_subsequentgreen == null)
                        {
                            break;
                        }

                        // Diagonal rows always pass false, so no divider cells appear in this
                        // section.
                        addPedestrianRow(mov_ped_gp, mov_mc_gp_subsequentgreen, greenPeriod, false);

                        greenPeriod++;
                    }
                }

            }

            #endregion

            #region Dummy movements

            // Dummy section: every output phase flagged Has_dummy in sorted order gives one row,
            // labelled D1, D2 and so on in that order.
            var dummyPhases = from p
                              in outputSequence.SortedOutputPhases
                              where p.Has_dummy
                              select p;

            if ((dummyPhases != null) && dummyPhases.Any())
            {

                TableRow tr = new TableRow();
                TableCell dummyMessageCell = createMessageCell((string)FindResource("reportTimingAnalysisDummyMovements"));
                dummyMessageCell.ColumnSpan = nColumns;
                dummyMessageCell.Padding = new Thickness(0, 3, 0, 3);
                tr.Cells.Add(dummyMessageCell);
                tablerowgroupMovTimingInfo.Rows.Add(tr);

                int countD = 0;
                foreach (Output_phase dum_mov in dummyPhases)
                {

                    countD++;

                    TableRow dummyRow = new TableRow();
                    // Dummy rows use plain value cells only and a fixed green period of 1, since
                    // no green-period records exist for them.
                    dummyRow.Cells.Add(createValueCell("D" + countD.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell(_valueDummyStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("1", TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    Output_phase nextStartPhase;
                    // The end phase is the next phase in the cycle, wrapping at the end. For
                    // example, with phases at positions 1 to 4, a dummy at position 4 ends at
                    // position 1 and one at 2 ends at 3. A non-last position needs a phase at
                    // Position + 1 for the name lookup below to succeed.
                    if (dum_mov.Position == outputSequence.SortedOutputPhases.Last().Position)
                    {
                        nextStartPhase = outputSequence.SortedOutputPhases.First();
                    }
                    else
                    {
                        nextStartPhase = outputSequence.SortedOutputPhases.FirstOrDefault(p => p.Position == dum_mov.Position + 1);
                    }

                    // The start phase is the dummy's own phase; a Critical_dummy_mov_flag above
                    // zero marks it critical and registers the asterisk footnote.
                    dummyRow.Cells.Add(createLeftSuperscriptCell(dum_mov.Critical_dummy_mov_flag > 0 ? "＊" : "", dum_mov.Phase.Name, TextAlignment.Center));

                    if (dum_mov.Critical_dummy_mov_flag > 0)
                    {
                        addFootnote(fnDict, "＊");
                    }

                    dummyRow.Cells.Add(createValueCell(nextStartPhase.Phase.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    // Blank cells fill the remaining value columns so the dummy row matches the
                    // width of the other rows.
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    dummyRow.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                    tablerowgroupMovTimingInfo.Rows.Add(dummyRow);

                }

            }

            #endregion

            // Padding is applied once, after all four sections are added, so it reaches every
            // heading and data row in the group.
            applyRowLeftRightPadding(tablerowgroupMovTimingInfo);

        }

        #endregion

    }
}
