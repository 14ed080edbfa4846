/*
 * Builds a WPF flow-document table of network-level results from a variable-run analysis, with one
 * row per entry in Output.Output_network_graph_tuples. CreateReport first picks the table title
 * and decides whether footnotes are visible. It then resolves unit strings for the network's unit
 * system and demand option. Next it adds header cells to three parallel rows (name, unit and sort
 * arrow) for each variable the user settings mark visible. It sorts the tuples by the current sort
 * field and writes one data row per tuple, adding cells under the same conditions and in the same
 * order as the headers so the columns line up. Finally it adds the footer row and either fills or
 * empties the description and note paragraphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using HorizontalAlignment = System.Windows.HorizontalAlignment;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkVariableRunHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// The header rows, the data row group and the hourly footnote paragraph are only ever
        /// appended to in this method. Any emptying of them between calls is therefore left to
        /// ClearReport. Apart from the lookups in the title and footnote sections, the steps run in
        /// a fixed order: units, then header cells, then sorted data rows, then footer and notes.
        /// </summary>
        public void CreateReport()
        {
            // This call comes before the guard clauses, so whatever ClearReport resets is reset
            // even when the method returns early with no output to show.
            ClearReport();

            // build up the elements of the description
            var network = AssignScheme?.Network;
            // Both guards leave the report in its cleared state. Every later step reads
            // AssignScheme and network without checking them again.
            if (AssignScheme == null || network == null) return;
            if (!AssignScheme.HasNetworkOutput) return;

            // Reads the cycle-time option of the first sorted site in the first network CCG. Every
            // call in this method sits behind an Output.Single_ccg == 1 test, which && evaluates
            // first, so it is only reached for single-CCG outputs. The value is computed again at
            // each call, including once per data row under method 0.
            int FirstSiteCycleTimeOption() =>
                AssignScheme.GetNetworkSiteOutputset(network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First()).CurrentOutputSequence.Cycle_time_option;

            #region Initialise

            // Stays empty if no title case below matches. For example, method 0 with a multi-CCG
            // output whose Cycle_time_option is not 1 matches nothing, and the table title is then
            // formatted with an empty fragment.
            string titleNetwork = "";

            // The title cell spans the leading X-value column plus one column per visible
            // variable, and ids 8 and 9 are never counted. Under method 0, the cycle-time variable
            // 17 is counted only for a single CCG with cycle time option 4. In every other
            // method-0 case the X column already shows cycle time, so showCycleTime is false and
            // no column 17 is added. Example: visible ids 1, 2, 8 and 17 under method 0 with
            // several CCGs give a count of 2, so the span is 3.
            if (Output.Analysis_method == 0)
            {
                if (Output.Single_ccg == 1 && FirstSiteCycleTimeOption() == 4)
                    cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9) + 1;
                else
                    cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9 && i.VariableRun_id != 17) + 1;
            }
            else
            {
                // Methods other than 0 count id 17 whenever it is visible.
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9) + 1;
            }

            // Picks the title fragment from the analysis method. Methods 1, 2 and 3 map directly
            // to fixed resources. Method 0 looks at HasNoCoordinatedSiteorCCG, Single_ccg and the
            // cycle time options. Any other method value leaves the title empty.
            switch (Output.Analysis_method)
            {
                case 0:
                    // The network optimum-cycle-time title needs HasNoCoordinatedSiteorCCG to be
                    // false and Output.Cycle_time_option to be 1. Because it is tested first, it
                    // wins over the single-CCG branch even when Single_ccg is also 1.
                    if (!network.HasNoCoordinatedSiteorCCG && Output.Cycle_time_option == 1)
                    {
                        titleNetwork = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    }
                    else if (Output.Single_ccg == 1)
                    {
                        // For a single CCG, the title follows the cycle time option of that CCG's
                        // first sorted site, not Output.Cycle_time_option. Option 1 and option 4
                        // choose different titles, and any other value leaves the title empty. If
                        // the CCG list is empty, FirstOrDefault returns null and no title is set.
                        var networkCCG = network.NetworkCCGs.FirstOrDefault();
                        if (networkCCG != null)
                        {
                            var output = AssignScheme.GetNetworkSiteOutputset(networkCCG.SortedNetworkSites.First()).CurrentOutputSequence;
                            if (output.Cycle_time_option == 1)
                                titleNetwork = TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
                            else if (output.Cycle_time_option == 4)
                                titleNetwork = TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
                        }
                    }
                    break;
                case 1:
                    titleNetwork = TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;
                case 2:
                    titleNetwork = TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;
                case 3:
                    titleNetwork = TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            ClearReport();

            // For analysis methods other than 0, a suffix naming the demand basis is appended:
            // option 1 adds vehicles, 3 adds persons and 2 adds pedestrians. Any other option
            // appends nothing. Method 0 gets no suffix and uses person units throughout, as the
            // unit selection below shows.
            if (Output.Analysis_method != 0)
            {
                switch (network.NetworkResultTarget_DemandSensitivity.Option)
                {
                    case 1:
                        titleNetwork += TryFindResource("reportVariableRunTitleVehicles") as string;
                        break;
                    case 3:
                        titleNetwork += TryFindResource("reportVariableRunTitlePersons") as string;
                        break;
                    case 2:
                        titleNetwork += TryFindResource("reportVariableRunTitlePedestrians") as string;
                        break;
                }
            }

            (FindName("runHourlyTableTitle") as Run).Text = string.Format(TryFindResource("reportVariableRunNetworkHourlyVariableTableTitle") as string, titleNetwork);

            if (AssignScheme == null || network == null || !AssignScheme.HasNetworkOutput) return;

            #endregion

            #region Hourly Footnote

            // The default footnote visibility comes from the standard report settings entry for
            // report 211, fragment 21101. Both FirstOrDefault results are dereferenced directly,
            // so those entries have to exist.
            var defaultFootNotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 211)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 21101).FootnotesVisible;

            // When a user report template fragment is present, its FootnotesVisible flag decides
            // visibility on its own. The ?? false only covers the null case, which the next line
            // then replaces with the standard default.
            var showFootNotes = UserRepTemplateReportFragment?.FootnotesVisible ?? false;
            if (UserRepTemplateReportFragment == null) showFootNotes = defaultFootNotesVisible;

            if (showFootNotes)
            {
                // The footnote table is attached only when it has no parent and is not already in
                // the section, so repeated calls do not add it twice. A WPF block can belong to
                // only one block collection at a time.
                if (tableHourlyTableFootNote.Parent == null && !sectionHourlyTable.Blocks.Contains(tableHourlyTableFootNote))
                    sectionHourlyTable.Blocks.Add(tableHourlyTableFootNote);
            }
            else if (tableHourlyTableFootNote.Parent != null)
            {
                // Hiding removes the table from whichever section currently holds it, not from
                // sectionHourlyTable specifically. The cast expects that parent to be a Section.
                var sectionThis = (Section)tableHourlyTableFootNote.Parent;
                if (sectionThis != null)
                    if (sectionThis.Blocks.Contains(tableHourlyTableFootNote))
                        sectionThis.Blocks.Remove(tableHourlyTableFootNote);
            }

            #endregion

            #region Units

            // These units do not depend on the unit system or the demand option. The cost unit is
            // built by inserting Network.CostUnit into the formatted resource string.
            var unitVeh = TryFindResource("unitstring_Veh") as string;
            var unitVehH = TryFindResource("unitstring_Veh_H") as string;
            var unitVehHH = TryFindResource("unitstring_VehH_H") as string;
            var unitPedH = TryFindResource("unitstring_Ped_H") as string;
            var unitPedHH = TryFindResource("unitstring_PedH_H") as string;
            var unitPersH = TryFindResource("unitstring_Pers_H") as string;
            var unitPersHH = TryFindResource("unitstring_PersH_H") as string;
            var unitSec = TryFindResource("unitstring_Sec") as string;
            var unitPercentage = TryFindResource("unitstring_Percentage") as string;
            var unitCostH = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            var unitKgH = TryFindResource("unitstring_Kg_H") as string;

            string unitDistance, unitSpeed, unitFuelH, unitVehDistH, unitPedDistH, unitPersDistH;
            // The US value selects feet, mph, gallons and mile-based travel units. Any other value
            // of network.Units selects the metric set: metres, km/h, litres and kilometre-based
            // travel units.
            if (network.Units == (int)enumUnits.US)
            {
                unitDistance = TryFindResource("unitstring_Ft") as string;
                unitSpeed = TryFindResource("unitstring_Mph") as string;
                unitFuelH = TryFindResource("unitstring_Gal_H") as string;
                unitVehDistH = TryFindResource("unitstring_VehMile_H") as string;
                unitPedDistH = TryFindResource("unitstring_PedMile_H") as string;
                unitPersDistH = TryFindResource("unitstring_PersMile_H") as string;
            }
            else
            {
                unitDistance = TryFindResource("unitstring_M") as string;
                unitSpeed = TryFindResource("unitstring_Km_H") as string;
                unitFuelH = TryFindResource("unitstring_L_H") as string;
                unitVehDistH = TryFindResource("unitstring_VehKm_H") as string;
                unitPedDistH = TryFindResource("unitstring_PedKm_H") as string;
                unitPersDistH = TryFindResource("unitstring_PersKm_H") as string;
            }

            // The flow, hour and travel-distance units follow one rule. Method 0 always uses
            // person units. For other methods, option 2 uses pedestrian units, option 3 uses
            // person units and anything else uses vehicle units. Example: method 2 with option 1
            // gives unitVehH, unitVehHH and unitVehDistH.
            var option = network.NetworkResultTarget_DemandSensitivity.Option;
            var unitFlow = Output.Analysis_method == 0 ? unitPersH : option == 2 ? unitPedH : option == 3 ? unitPersH : unitVehH;
            var unitHours = Output.Analysis_method == 0 ? unitPersHH : option == 2 ? unitPedHH : option == 3 ? unitPersHH : unitVehHH;
            var unitTravelDistance = Output.Analysis_method == 0 ? unitPersDistH : option == 2 ? unitPedDistH : option == 3 ? unitPersDistH : unitVehDistH;

            #endregion

            #region Create Table

            // Adds the leading X-value column with variable id 0. Its header names what the runs
            // vary: parameter scale for method 1, year for 2, flow scale for 3. For method 0 it is
            // cycle time, except for a single CCG with cycle time option 4, which also uses
            // parameter scale. A method outside 0 to 3 gets no leading column, so every later
            // column moves one place left.
            switch (Output.Analysis_method)
            {
                case 1:
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderParamScale"), TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPercentage, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
                case 2:
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderYear"), TextAlignment.Left, 0, false));
                    // Year has no unit, so an empty cell keeps the unit row the same width as the
                    // name row.
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
                case 3:
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderFlowScale"), TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPercentage, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
                case 0:
                    if (Output.Single_ccg == 1 && FirstSiteCycleTimeOption() == 4)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderParamScale"), TextAlignment.Left, 0, false));
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPercentage, TextAlignment.Left, 0, true));
                    }
                    else
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderCycleTime"), TextAlignment.Left, 0, false));
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSec, TextAlignment.Left, 0, true));
                    }
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
            }

            #endregion

            #region Choose params for table

            // A separate cycle-time column is wanted only when the X column is not already cycle
            // time. For method 0 that is the single-CCG case with option 4. For other methods it
            // is when HasNoCoordinatedSiteorCCG is false or the output is for a single CCG. The
            // header test here and the data-loop test below use this same flag, so they agree.
            var showCycleTime = Output.Analysis_method != 0
                ? !network.HasNoCoordinatedSiteorCCG || Output.Single_ccg == 1
                : Output.Single_ccg == 1 && FirstSiteCycleTimeOption() == 4;

            // Each block below adds one cell to the name row, one to the unit row and one to the
            // sort-arrow row, all with the same variable id. The data loop adds the matching value
            // cell under the same condition and in the same order. Changing the order or a
            // condition in one place and not the other shifts every later column. Each
            // Options_VariableRuns lookup is dereferenced directly, so every id tested must exist
            // in that list.
            if (showCycleTime && UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderCycleTime"), TextAlignment.Right, 17, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSec, TextAlignment.Right, 17, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(17, HorizontalAlignment.Right));
            }

            // Demand Flow
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDemandFlow"), TextAlignment.Right, 10, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitFlow, TextAlignment.Right, 10, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(10, HorizontalAlignment.Right));
            }

            // arrival Flow
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderArrivalFlow"), TextAlignment.Right, 19, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitFlow, TextAlignment.Right, 19, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(19, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
            {
                // The asterisked degree-of-saturation header and its footnote are used for method
                // 0 and for any demand option other than Persons. For the Persons case the plain
                // header is used and no note is added.
                if (Output.Analysis_method == 0 || Network.NetworkResultTarget_DemandSensitivity.Option != (int)enumSINetworkAnalysisResultOptions.Persons)
                {
                    // degree of saturation in header
                    paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNote") as string));
                    // This is the first text this method adds to the footnote paragraph, so it is
                    // added without a leading line break.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDegreeOfSatn"), TextAlignment.Right, 7, false));
                }
                else
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNoAsterisk"), TextAlignment.Right, 7, false));
                }
                // Degree of saturation is unitless, so its unit cell is empty.
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 7, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(7, HorizontalAlignment.Right));
            }

            #region Delay

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
            {
                // Delay Worst Mov
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDelayWorstMov"), TextAlignment.Right, 1, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSec, TextAlignment.Right, 1, true));
                // A line break goes in only when an earlier note is already present. Notes
                // therefore stack one per line with no leading blank line.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDelayWorstMovNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(1, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
            {
                // The average-delay header reads stop-line delay when geometric delay is excluded
                // and control delay otherwise. The value cell uses Delay_control_average in both
                // cases.
                if (network.Is_geometric_delay_excluded)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDelayAvgStopline"), TextAlignment.Right, 2, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDelayAvgControl"), TextAlignment.Right, 2, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSec, TextAlignment.Right, 2, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(2, HorizontalAlignment.Right));
            }

            #endregion

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
            {
                // level of service
                if (Output.Analysis_method != 0 && option == 2)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderLevelOfServicePed"), TextAlignment.Right, 21, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderLevelOfService"), TextAlignment.Right, 21, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 21, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(21, HorizontalAlignment.Right));
            }

            #region Back of queue... column headers

            // The back-of-queue header is a format string that receives network.Percentile_queue.
            // Percentile_queue_option 2 selects the _Avg variant of the resource instead. This
            // column is counted in vehicles, while id 18 below gives the same queue as a distance
            // in the network's unit system.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
            {
                // Queue
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format((network.Percentile_queue_option == 2) ? (string)TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh_Avg") : (string)TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh"), network.Percentile_queue), TextAlignment.Right, 3, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVeh, TextAlignment.Right, 3, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(3, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
            {
                // Queue
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format((Network.Percentile_queue_option == 2) ? (string)TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt_Avg") : (string)TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt"), network.Percentile_queue), TextAlignment.Right, 18, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitDistance, TextAlignment.Right, 18, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(18, HorizontalAlignment.Right));
            }

            #endregion

            // Stop rate and performance index, ids 4 and 5, are unitless. Each uses one fixed
            // header resource whatever the method or demand option.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
            {
                // StopRate
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderStopRatePersons"), TextAlignment.Right, 4, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 4, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(4, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
            {
                // PI
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderPerformanceIndexPersons"), TextAlignment.Right, 5, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 5, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(5, HorizontalAlignment.Right));
            }

            // The travel-speed header follows the same mapping as unitFlow: method 0 and option 3
            // use the person header, option 2 the pedestrian header and anything else the vehicle
            // header. Its unit depends only on the unit system.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
            {
                // travel speed
                if (Output.Analysis_method == 0)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers"), TextAlignment.Right, 6, false));
                else if (option == 2)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderTravelSpeedPeds"), TextAlignment.Right, 6, false));
                else if (option == 3)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers"), TextAlignment.Right, 6, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderTravelSpeedVeh"), TextAlignment.Right, 6, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitSpeed, TextAlignment.Right, 6, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(6, HorizontalAlignment.Right));
            }

            // Speed efficiency is unitless and its value prints with two decimals.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
            {
                // speed efficiency
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderSpeedEfficiency"), TextAlignment.Right, 20, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 20, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(20, HorizontalAlignment.Right));
            }

            // Total delay and travel time, ids 22 and 25, use unitHours. Effective stops use
            // unitFlow and travel distance uses unitTravelDistance. So all four columns switch
            // between vehicle, person and pedestrian units together.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
            {
                // Total Delay
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderDelayTotal"), TextAlignment.Right, 22, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitHours, TextAlignment.Right, 22, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(22, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
            {
                // Effective Stops
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderEffectiveStops"), TextAlignment.Right, 23, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitFlow, TextAlignment.Right, 23, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(23, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
            {
                // travel dist
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderTravelDistance"), TextAlignment.Right, 24, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitTravelDistance, TextAlignment.Right, 24, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(24, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
            {
                // travel time
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderTravelTime"), TextAlignment.Right, 25, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitHours, TextAlignment.Right, 25, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(25, HorizontalAlignment.Right));
            }

            // The cost column is shown for every method and demand option. Its unit carries the
            // network's cost unit.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
            {
                // Cost - Persons
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderCostTotalPersons"), TextAlignment.Right, 11, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitCostH, TextAlignment.Right, 11, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
            }

            // Fuel and the emission columns, ids 12 to 16, show values only when vehiclesOrPersons
            // is true and '-' otherwise. Fuel has a per-hour unit that depends on the unit system,
            // while the emissions all use kg per hour.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
            {
                // fuel
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles"), TextAlignment.Right, 12, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitFuelH, TextAlignment.Right, 12, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
            {
                // CO2
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles"), TextAlignment.Right, 13, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgH, TextAlignment.Right, 13, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
            {
                // carbon monoxide
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles"), TextAlignment.Right, 14, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgH, TextAlignment.Right, 14, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
            {
                // hydrocarbons
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles"), TextAlignment.Right, 15, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgH, TextAlignment.Right, 15, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
            {
                // NOx
                rowTableHeader.Cells.Add(createSortableTableHeaderCell((string)TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles"), TextAlignment.Right, 16, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitKgH, TextAlignment.Right, 16, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
            }

            #endregion

            #region Sorting

            // OrderBy and OrderByDescending are deferred, so GetFieldByVariableIDForNetwork reads
            // each tuple's key only when the loop below enumerates. Both sorts are stable, so
            // tuples with equal keys keep their original order.
            IOrderedEnumerable<Output_network_graph_tuple> orderedOutputArray;

            // The sort is ascending only when SortAscending is true, and descending otherwise.
            if (SortAscending == true)
                orderedOutputArray = Output.Output_network_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(SortField));
            else
                orderedOutputArray = Output.Output_network_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(SortField));

            #endregion

            // This flag is true for method 0, and for other methods for any option except 2 and 3.
            // Example: method 1 with option 2 gives false, so the level-of-service, queue,
            // speed-efficiency, fuel and emission cells show '-'.
            var vehiclesOrPersons = Output.Analysis_method == 0 || (option != 2 && option != 3);

            foreach (var q in orderedOutputArray)
            {
                // Each tuple becomes one row, and its cells must follow the header order built
                // above.
                var rowNew = new TableRow();

                // The X value uses F0 for year and for method-0 cycle time, and F1 for scale
                // values. Example: an X_value of 57.4 prints as '57' when it is a cycle time but
                // '57.4' when it is a parameter scale.
                switch (Output.Analysis_method)
                {
                    case 1:
                        rowNew.Cells.Add(createValueCell(q.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 2:
                        rowNew.Cells.Add(createValueCell(q.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 3:
                        rowNew.Cells.Add(createValueCell(q.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    case 0:
                        if (Output.Single_ccg == 1 && FirstSiteCycleTimeOption() == 4)
                            rowNew.Cells.Add(createValueCell(q.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        else
                            rowNew.Cells.Add(createValueCell(q.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                // This repeats the header's showCycleTime and visibility test exactly, so the
                // cycle-time cell appears only when its header does.
                if (showCycleTime && UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
                    rowNew.Cells.Add(createValueCell(q.Cycle_time.ToString("F0"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                    rowNew.Cells.Add(createValueCell(q.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                    rowNew.Cells.Add(createValueCell(q.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
                {
                    // Under methods other than 0, option 3 shows '-' in place of the value. In
                    // every other case degree of saturation prints with three decimals.
                    if (Output.Analysis_method == 0 || option != 3) rowNew.Cells.Add(createValueCell(q.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                // The value cells from here on call createValueCell without an alignment argument.
                // Only the X column passes TextAlignment.Left.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
                    rowNew.Cells.Add(createValueCell(q.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                    rowNew.Cells.Add(createValueCell(q.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                {
                    // The level-of-service code is turned into text by LOStoStr before it goes
                    // into the cell.
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(LOStoStr(q.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
                    rowNew.Cells.Add(createValueCell(q.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
                    rowNew.Cells.Add(createValueCell(q.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
                    rowNew.Cells.Add(createValueCell(q.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    // Vehicle totals are used only for option 1 under methods other than 0. Method
                    // 0 or option 3 gives person totals, option 2 gives pedestrian totals and any
                    // other option gives '-'. Because method != 0 is tested first, method 0 always
                    // gets person totals even when option is 1. Example: method 3 with option 2
                    // fails the first two tests and prints Delay_control_total_ped with two
                    // decimals.
                    if (Output.Analysis_method != 0 && option == 1) rowNew.Cells.Add(createValueCell(q.Delay_control_total_veh.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (Output.Analysis_method == 0 || option == 3) rowNew.Cells.Add(createValueCell(q.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (option == 2) rowNew.Cells.Add(createValueCell(q.Delay_control_total_ped.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    // Uses the same vehicle, person or pedestrian selection as total delay. Stop
                    // counts print as whole numbers.
                    if (Output.Analysis_method != 0 && option == 1) rowNew.Cells.Add(createValueCell(q.Total_stops_veh.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Output.Analysis_method == 0 || option == 3) rowNew.Cells.Add(createValueCell(q.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (option == 2) rowNew.Cells.Add(createValueCell(q.Total_stops_ped.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    // Uses the same selection again, and travel distance prints with one decimal.
                    if (Output.Analysis_method != 0 && option == 1) rowNew.Cells.Add(createValueCell(q.Travel_dist_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (Output.Analysis_method == 0 || option == 3) rowNew.Cells.Add(createValueCell(q.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (option == 2) rowNew.Cells.Add(createValueCell(q.Travel_dist_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    // Uses the same selection again, and travel time prints with one decimal.
                    if (Output.Analysis_method != 0 && option == 1) rowNew.Cells.Add(createValueCell(q.Travel_time_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (Output.Analysis_method == 0 || option == 3) rowNew.Cells.Add(createValueCell(q.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (option == 2) rowNew.Cells.Add(createValueCell(q.Travel_time_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                // Operating cost has no per-option variant and prints with two decimals for every
                // method and option.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                    rowNew.Cells.Add(createValueCell(q.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    if (vehiclesOrPersons) rowNew.Cells.Add(createValueCell(q.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    else rowNew.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                // Rows are added to tablerowgroupHourly in sorted order, after any rows it already
                // holds.
                tablerowgroupHourly.Rows.Add(rowNew);
            }

            // The persons note is added under the same method-0 conditions that the title switch
            // tests: HasNoCoordinatedSiteorCCG false with cycle time option 1, or a single CCG.
            // Two line breaks leave a blank line between it and any earlier notes.
            if (Output.Analysis_method == 0 && ((!network.HasNoCoordinatedSiteorCCG && Output.Cycle_time_option == 1) || Output.Single_ccg == 1))
            {
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                {
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                }
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderPersons") as string));
            }

            // The footer is a single cell built from the whole output, network and scheme. It is
            // added after all the data rows.
            rowHourlyFooter.Cells.Add(createValueCellHourlyFooter(Output, network, AssignScheme));

            // When footnotes are shown, the method description and the missing-parameter note are
            // filled in. paraNoOptions gets its message only when the header row holds no more
            // than the X column, meaning no variable column is visible. Example: with every option
            // hidden, rowTableHeader has one cell and the message is added.
            if (showFootNotes)
            {
                generateReportDescription(Output, network);
                runNoteMissingParamsSite.Text = TryFindResource("reportVariableRunMissingParamsNoteNetwork") as string;
                paraNoOptions.Inlines.Clear();
                // Returning here leaves paraNoOptions empty after the clear on the line above.
                if (rowTableHeader.Cells.Count > 1) return;
                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
            else
            {
                // With footnotes hidden, the method-description rows and both notes are emptied,
                // so none of their earlier text stays visible.
                rowgroupLOSMethodDescrip.Rows.Clear();
                runNoteMissingParamsSite.Text = "";
                paraNoOptions.Inlines.Clear();
            }
        }
    }
}
