/*
 * Builds the hourly variable-run table in this flow document. It first checks that the network,
 * its output and the CCG exist, then sets a title, decides whether the footnote table is shown,
 * and picks unit labels for feet or metric networks. Next it adds one label cell, one unit cell
 * and one sort-arrow cell for each visible variable option. It then sorts the first site's output
 * graph tuples by the current sort field and direction, and writes one row per tuple. Each row
 * adds its cells under the same visibility tests and in the same order as the headers, so values
 * line up with their columns. The footnote choice made early on is applied again at the end, to
 * fill or clear the description notes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGVariableRunHourlyFlow.xaml
    /// </summary>
    public partial class NetworkSiteCCGVariableRunHourlyFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Reads from Network, NetworkCCG, the UserSettingsManager options, SortField and
        /// SortAscending. Writes into named document elements: the title run, the three header
        /// rows, the hourly row group, the footnote paragraph, the footer row and the note runs.
        /// Each variable option is looked up by its VariableRun_id. A column block adds nothing at
        /// all when its option is not Visible, so hidden options leave no empty cells.
        /// </summary>
        public void CreateReport()
        {
            string variableTitle;
            NetworkOutput nsOutput;
            NetworkResultTarget nrTarget;
            Outputset tmpOutputSet;
            Output_sequence tmpSeq;
            int currentMethodOption;
            bool showFootnotes;
            bool templateFootnotesVisible;
            bool? tmpSortAscending;
            Section parentSection;
            int sortIndex;
            IOrderedEnumerable<Output_graph_tuple> sortedTuples;

            string unitstringNA = TryFindResource("reportValueNAText") as string;

            // All three guards return before ClearReport is called. So when the CCG, the network
            // or its output is missing, the document keeps whatever it already held and nothing
            // below runs.
            if (NetworkCCG == null) return;
            if (Network == null) return;
            if (Network.NetworkOutput == null) return;

            variableTitle = "";
            nsOutput = Network.NetworkOutput;
            // The demand sensitivity target supplies Option. Whenever Analysis_method is not 0,
            // Option picks vehicle (1), pedestrian (2) or person (3) wording, units and tuple
            // fields below.
            nrTarget = Network.NetworkResultTarget_DemandSensitivity;
            // Only the first site in SortedNetworkSites is read. Its output set supplies both the
            // sequence used for the cycle-time tests and the graph tuples that become the table
            // rows. First() requires the sorted site list to hold at least one site.
            tmpOutputSet = NetworkCCG.SortedNetworkSites.First().SiteOutputset;
            // tmpSeq may be null, and every later read of Cycle_time_option checks for that first,
            // so a null sequence counts as not using option 4. The column span set next counts the
            // visible options that get a column, plus one for the first column. Ids 8 and 9 never
            // get a column here. Id 17 is also left out when the method is 0, unless a single CCG
            // uses option 4. Example: visible ids 1, 2, 8 and 17, method 0, practical cycle time:
            // 8 and 17 drop out, giving 2 + 1 = 3.
            tmpSeq = tmpOutputSet.CurrentOutputSequence;

            //set cell title
            if (nsOutput.Analysis_method == 0 &&
                !(nsOutput.Single_ccg == 1 && tmpSeq != null && tmpSeq.Cycle_time_option == 4))
                cellHourlyTableTitle.ColumnSpan =
                        UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 &&
                                                                                i.VariableRun_id != 9 && i.VariableRun_id != 17).Count() + 1;
            else
                cellHourlyTableTitle.ColumnSpan =
                        UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 &&
                                                                                i.VariableRun_id != 9).Count() + 1;

            //Title
            currentMethodOption = nsOutput.Analysis_method;
            // Analysis_method picks the title stem from resources: 0 for the cycle-time variants,
            // 1 sensitivity, 2 design life, 3 flow scale. Any other value matches no case and
            // leaves variableTitle empty. The table title is still formatted with that empty text.
            switch (currentMethodOption)
            {
                case 0:
                    // The network-wide optimum cycle time title applies when the CCG is
                    // effectively coordinated and the network output itself uses Cycle_time_option
                    // 1. Only when that fails does the first site's own sequence decide the
                    // wording.
                    if (NetworkCCG != null && NetworkCCG.IsEffectiveCoordinated && nsOutput.Cycle_time_option == 1)
                        variableTitle = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    else if (NetworkCCG != null && tmpSeq != null)
                    {
                        // Reads tmpSeq only when the first site has a current output sequence. A
                        // missing sequence, or a Cycle_time_option other than 0, 1 or 4, leaves
                        // the title empty.
                        if (tmpSeq.Cycle_time_option == 1)
                            variableTitle = TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
                        else if (tmpSeq.Cycle_time_option == 4)
                            variableTitle = TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
                        else if (tmpSeq.Cycle_time_option == 0)
                            variableTitle = TryFindResource("reportVariableRunTitleCCGPracticalCycleTime") as string;
                    }
                    break;
                case 1:
                    variableTitle = TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;
                case 2:
                    variableTitle = TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;
                case 3:
                    variableTitle = TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            // ClearReport runs only after every guard has passed and the title stem is known. All
            // cells, rows and inlines added from here on are appended after this call.
            ClearReport();

            // For any method other than 0, a target suffix is appended to the stem: Option 1
            // vehicles, 3 persons, 2 pedestrians. Other Option values add nothing. Example: method
            // 1 with Option 2 gives the sensitivity stem followed by the pedestrians suffix. The
            // result is then put into the title resource with string.Format.
            if (nsOutput.Analysis_method != 0)
            {
                if (nrTarget.Option == 1)
                    variableTitle += TryFindResource("reportVariableRunTitleVehicles") as string;
                else if (nrTarget.Option == 3)
                    variableTitle += TryFindResource("reportVariableRunTitlePersons") as string;
                else if (nrTarget.Option == 2)
                    variableTitle += TryFindResource("reportVariableRunTitlePedestrians") as string;
            }

            (FindName("runHourlyTableTitle") as Run).Text =
                string.Format(TryFindResource("reportVariableRunCCGHourlyVariableTableTitle") as string, variableTitle);

            //Notes
            showFootnotes = UserSettingsManager.StandardReportSettings
                                .FirstOrDefault(s => s.ReportID == 122)
                                .StandardReportFragmentSettings
                                .FirstOrDefault(s => s.ReportFragmentID == 12201)
                                .FootnotesVisible;

            // showFootnotes comes from the standard settings for report 122, fragment 12201, and
            // is used only when no user template fragment is attached. When a template fragment is
            // present, its own FootnotesVisible replaces the standard setting entirely. The same
            // two-way choice is made again near the end, so the footnote table and the notes stay
            // in agreement.
            if (UserRepTemplateReportFragment != null)
                templateFootnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            else
                templateFootnotesVisible = false;

            // The footnote paragraph below is filled with text either way. This step alone decides
            // whether the table holding that paragraph is part of sectionHourlyTable.
            if (UserRepTemplateReportFragment != null ? templateFootnotesVisible : showFootnotes)
            {
                // Puts the footnote table back at the end of the hourly table section. This only
                // happens when it has no parent and is not already one of the section's blocks, so
                // showing it twice never inserts it twice.
                if (tableHourlyTableFootNote.Parent == null &&
                    !sectionHourlyTable.Blocks.Contains(tableHourlyTableFootNote))
                    sectionHourlyTable.Blocks.Add(tableHourlyTableFootNote);
            }
            else
            {
                // Hiding detaches the footnote table from whichever Section currently holds it. A
                // later build with footnotes visible then finds Parent null and adds the table
                // back at the end of the hourly section. The parent is expected to be a Section,
                // as the cast requires.
                if (tableHourlyTableFootNote.Parent != null)
                {
                    parentSection = (Section)tableHourlyTableFootNote.Parent;
                    if (parentSection != null && parentSection.Blocks.Contains(tableHourlyTableFootNote))
                        parentSection.Blocks.Remove(tableHourlyTableFootNote);
                }
            }

            //set heading strings
            string unitstringVeh = TryFindResource("unitstring_Veh") as string;
            string unitstringPerVeh = TryFindResource("unitstring_Per_Veh") as string;
            string unitstringVehH = TryFindResource("unitstring_Veh_H") as string;
            string unitstringVehHH = TryFindResource("unitstring_VehH_H") as string;
            // The three per-hour travel-distance labels start as null. Both the feet branch and
            // the metric branch below set them, so they hold text before the travel distance
            // column reads them.
            string unitstringVehHInterMedianString = null;
            string unitstringVehY = TryFindResource("unitstring_Veh_Y") as string;
            string unitstringVehHY = TryFindResource("unitstring_VehH_Y") as string;
            string unitstringPerPed = TryFindResource("unitstring_Per_Ped") as string;
            string unitstringPedH = TryFindResource("unitstring_Ped_H") as string;
            string unitstringPedHH = TryFindResource("unitstring_PedH_H") as string;
            string unitstringPedHInterMedianString = null;
            string unitstringPedY = TryFindResource("unitstring_Ped_Y") as string;
            string unitstringPedHY = TryFindResource("unitstring_PedH_Y") as string;
            string unitstringPerPers = TryFindResource("unitstring_Per_Pers") as string;
            string unitstringPersH = TryFindResource("unitstring_Pers_H") as string;
            string unitstringPersHH = TryFindResource("unitstring_PersH_H") as string;
            string unitstringPersHInterMedianString = null;
            string unitstringPersY = TryFindResource("unitstring_Pers_Y") as string;
            string unitstringPersHY = TryFindResource("unitstring_PersH_Y") as string;
            string unitstringTimeSec = TryFindResource("unitstring_Sec") as string;
            string unitstringPercentage = TryFindResource("unitstring_Percentage") as string;
            string unitstringDist = null;
            // Both cost labels are format strings filled with Network.CostUnit. The currency text
            // in the unit row therefore comes from the network, not from the resource alone.
            string unitstringCostDollarH = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitstringEmissionKgH = TryFindResource("unitstring_Kg_H") as string;
            string unitstringSpeed = null;
            string unitstringFuel = null;
            string unitstringCostDollar = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string unitstringEmissionKg = TryFindResource("unitstring_Kg_Y") as string;
            string unitstringDistY;
            string unitstringFuelY;
            string unitstringVehDistY;
            string unitstringPedDistY;
            string unitstringPersDistY;

            // A Units value of 1 selects the imperial labels: feet, mph, gallons and miles. Any
            // other value, including 0, falls through to the metric labels.
            if (Network.Units == 1)  //ft
            {
                unitstringDist = TryFindResource("unitstring_Ft") as string;
                unitstringSpeed = TryFindResource("unitstring_Mph") as string;
                unitstringFuel = TryFindResource("unitstring_Gal_H") as string;
                unitstringVehHInterMedianString = TryFindResource("unitstring_VehMile_H") as string;
                unitstringPedHInterMedianString = TryFindResource("unitstring_PedMile_H") as string;
                unitstringPersHInterMedianString = TryFindResource("unitstring_PersMile_H") as string;
                unitstringDistY = TryFindResource("unitstring_Mi_Y") as string;
                unitstringFuelY = TryFindResource("unitstring_Gal_Y") as string;
                unitstringVehDistY = TryFindResource("unitstring_VehMile_Y") as string;
                unitstringPedDistY = TryFindResource("unitstring_PedMile_Y") as string;
                unitstringPersDistY = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else  //m
            {
                unitstringDist = TryFindResource("unitstring_M") as string;
                unitstringSpeed = TryFindResource("unitstring_Km_H") as string;
                unitstringFuel = TryFindResource("unitstring_L_H") as string;
                unitstringVehHInterMedianString = TryFindResource("unitstring_VehKm_H") as string;
                unitstringPedHInterMedianString = TryFindResource("unitstring_PedKm_H") as string;
                unitstringPersHInterMedianString = TryFindResource("unitstring_PersKm_H") as string;
                unitstringDistY = TryFindResource("unitstring_Km_Y") as string;
                unitstringFuelY = TryFindResource("unitstring_L_Y") as string;
                unitstringVehDistY = TryFindResource("unitstring_VehKm_Y") as string;
                unitstringPedDistY = TryFindResource("unitstring_PedKm_Y") as string;
                unitstringPersDistY = TryFindResource("unitstring_PersKm_Y") as string;
            }

            //First column
            if (nsOutput.Analysis_method == 1)
            {
                // Each column adds three cells in step: a label to rowTableHeader, a unit to
                // rowTableHeaderUnit, and a sort arrow to rowTableHeaderSort. The last flag is
                // false for the label cell and true for the unit cell. The integer passed is 0 for
                // this first column and the option's VariableRun_id for every other column.
                // Keeping all three rows the same length keeps the arrows under their headings.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPercentage, TextAlignment.Left, 0, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
            }
            else if (nsOutput.Analysis_method == 2)
            {
                // Design-life years have no unit. The unit cell is empty but is still added, so
                // the unit row keeps one cell per column.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
            }
            else if (nsOutput.Analysis_method == 3)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPercentage, TextAlignment.Left, 0, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
            }
            else if (nsOutput.Analysis_method == 0)
            {
                // A single CCG using Cycle_time_option 4 labels the first column as a parameter
                // scale in percent instead of cycle time in seconds. The row loop repeats this
                // exact test to print that column with one decimal.
                if (nsOutput.Single_ccg == 1 && tmpSeq != null && tmpSeq.Cycle_time_option == 4)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPercentage, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
                else
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringTimeSec, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
            }

            //Cycle time
            if (nsOutput.Analysis_method != 0 || (tmpSeq != null && tmpSeq.Cycle_time_option == 4))
            {
                // A separate cycle time column (id 17) is considered when the method is not 0, or
                // when the sequence uses Cycle_time_option 4. The row loop tests the same two
                // conditions, so this header and its value cell appear and disappear together.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Right, 17, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringTimeSec, TextAlignment.Right, 17, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(17, HorizontalAlignment.Right));
                }
            }

            //Demand flow
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
            {
                // Choosing the demand flow unit: method 0 always uses persons per hour. Otherwise
                // Option 2 gives pedestrians, Option 3 persons, and Option 1 or any other value
                // vehicles. The arrival flow, total delay, effective stops, travel distance and
                // travel time columns below use the same ladder, each with its own unit family.
                sortIndex = 10;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, sortIndex, false));
                if (nsOutput.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersH, TextAlignment.Right, sortIndex, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Arrival flow
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
            {
                // Arrival flow follows the demand flow rules exactly. Only its resource and its
                // id, 19, differ; the id is used for both visibility and the sort arrow.
                sortIndex = 19;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, sortIndex, false));
                if (nsOutput.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersH, TextAlignment.Right, sortIndex, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Degree of Saturation
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
            {
                // Degree of saturation has no unit, so its unit cell is empty. It is also the
                // first note that can go into the footnote paragraph, which is why it is added
                // without a leading line break.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatn") as string, TextAlignment.Right, 7, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 7, true));
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(7, HorizontalAlignment.Right));
            }

            //Worst movement delay
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
            {
                sortIndex = 1;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayWorstMov") as string, TextAlignment.Right, sortIndex, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringTimeSec, TextAlignment.Right, sortIndex, true));
                // A line break goes in only when earlier text exists. The worst-movement note
                // therefore sits on its own line after the degree-of-saturation note, or opens the
                // paragraph when that column is hidden.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDelayWorstMovNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Average delay
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
            {
                sortIndex = 2;
                // Only the label depends on Is_geometric_delay_excluded: stop-line wording when
                // geometric delay is excluded, control wording otherwise. The row cell always
                // shows Delay_control_average either way.
                if (NetworkCCG.Network.Is_geometric_delay_excluded)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgStopline") as string, TextAlignment.Right, sortIndex, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgControl") as string, TextAlignment.Right, sortIndex, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringTimeSec, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Level of service
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
            {
                sortIndex = 21;
                // The pedestrian level-of-service label is used only when the method is not 0 and
                // the target is pedestrians (Option 2). The row loop chooses Level_of_service_ped
                // under that same condition, and shows a dash for a person target.
                if (nsOutput.Analysis_method != 0 && nrTarget.Option == 2)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfServicePed") as string, TextAlignment.Right, sortIndex, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfService") as string, TextAlignment.Right, sortIndex, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Queues (vehicles)
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
            {
                sortIndex = 3;
                // The label is a format string filled with Network.Percentile_queue. A
                // Percentile_queue_option of 2 picks the resource ending in _Avg instead. Example:
                // a percentile of 95 is put into the chosen resource's placeholder.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                    string.Format(Network.Percentile_queue_option == 2 ?
                                    TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh_Avg") as string :
                                    TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh") as string,
                                  Network.Percentile_queue),
                    TextAlignment.Right, sortIndex, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVeh, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Queues (distance)
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
            {
                // Queue distance uses the same label rule as the vehicle queue. Its unit is
                // unitstringDist, which is feet or metres depending on the Units branch above.
                sortIndex = 18;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(
                    string.Format(Network.Percentile_queue_option == 2 ?
                                    TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt_Avg") as string :
                                    TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt") as string,
                                  Network.Percentile_queue),
                    TextAlignment.Right, sortIndex, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringDist, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Stop rate
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
            {
                // Stop rate has no unit, so its unit cell is empty. Its row value prints with two
                // decimals.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderStopRatePersons") as string, TextAlignment.Right, 4, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 4, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(4, HorizontalAlignment.Right));
            }

            //Performance index
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderPerformanceIndexPersons") as string, TextAlignment.Right, 5, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 5, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(5, HorizontalAlignment.Right));
            }

            //Travel speed
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
            {
                // This ladder changes the label, not the unit. Travel speed is shown in mph or
                // km/h from the Units branch whatever the target, and the row cell always reads
                // Travel_speed.
                sortIndex = 6;
                if (nsOutput.Analysis_method == 0)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, sortIndex, false));
                else if (nrTarget.Option == 2)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPeds") as string, TextAlignment.Right, sortIndex, false));
                else if (nrTarget.Option == 3)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, sortIndex, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedVeh") as string, TextAlignment.Right, sortIndex, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringSpeed, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Speed Efficiency
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
            {
                // Speed efficiency has no unit. In rows it shows a dash for pedestrian or person
                // targets under a non-zero method.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderSpeedEfficiency") as string, TextAlignment.Right, 20, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 20, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(20, HorizontalAlignment.Right));
            }

            //Total delay
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
            {
                // Total delay uses the person-, pedestrian- or vehicle-hours-per-hour labels,
                // chosen by the same target ladder as demand flow.
                sortIndex = 22;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, sortIndex, false));
                if (nsOutput.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, sortIndex, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehHH, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Effective stops
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
            {
                sortIndex = 23;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, sortIndex, false));
                if (nsOutput.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersH, TextAlignment.Right, sortIndex, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Travel distance
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
            {
                // Travel distance uses the per-hour distance labels set in the Units branch. So
                // both the target (persons, pedestrians or vehicles) and the unit system shape the
                // unit text.
                sortIndex = 24;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, sortIndex, false));
                if (nsOutput.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHInterMedianString, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHInterMedianString, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHInterMedianString, TextAlignment.Right, sortIndex, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehHInterMedianString, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Travel time
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
            {
                sortIndex = 25;
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, sortIndex, false));
                if (nsOutput.Analysis_method == 0)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 2)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHH, TextAlignment.Right, sortIndex, true));
                else if (nrTarget.Option == 3)
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, sortIndex, true));
                else
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehHH, TextAlignment.Right, sortIndex, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(sortIndex, HorizontalAlignment.Right));
            }

            //Person Cost total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
            {
                // From here to the NOx column, each header has one fixed label and one fixed unit.
                // Only the row values change with the analysis target.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, 11, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringCostDollarH, TextAlignment.Right, 11, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
            }

            //FuelTotal
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
            {
                // The fuel unit is gallons or litres per hour, from the Units branch.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, 12, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringFuel, TextAlignment.Right, 12, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
            }

            //Carbon dioxide total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
            {
                // The three emission columns after this one share unitstringEmissionKgH as their
                // unit.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, 13, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringEmissionKgH, TextAlignment.Right, 13, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
            }

            //Carbon monoxide total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, 14, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringEmissionKgH, TextAlignment.Right, 14, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
            }

            //Hydrocarbon total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, 15, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringEmissionKgH, TextAlignment.Right, 15, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
            }

            //NOxTotal
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, 16, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringEmissionKgH, TextAlignment.Right, 16, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
            }

            //Sorting
            tmpSortAscending = SortAscending;
            // SortAscending can be null. GetValueOrDefault turns null into false, so null and
            // false both sort descending and only true sorts ascending. The sort key is whatever
            // GetFieldByVariableIDForNetwork returns for SortField and Network. The ordering is
            // deferred until the foreach below reads it, and OrderBy keeps tuples with equal keys
            // in their original order.
            if (!tmpSortAscending.GetValueOrDefault())
                sortedTuples = tmpOutputSet.Output_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(SortField, Network));
            else
                sortedTuples = tmpOutputSet.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(SortField, Network));

            // Each tuple becomes one row. Cells must be added in the same order and under the same
            // visibility tests as the header blocks above. A column added in only one of the two
            // places would push every later value under the wrong heading.
            foreach (var gSet in sortedTuples)
            {
                // First column text: methods 1 and 3 print one decimal, method 2 prints whole
                // years, and method 0 prints whole seconds except for the single-CCG option 4
                // scale, which prints one decimal. Example: an X_value of 105.26 prints as 105.3
                // with F1 and as 105 with F0.
                var el = new TableRow();

                //First column
                if (nsOutput.Analysis_method == 1)
                    el.Cells.Add(createValueCell(gSet.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (nsOutput.Analysis_method == 2)
                    el.Cells.Add(createValueCell(gSet.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (nsOutput.Analysis_method == 3)
                    el.Cells.Add(createValueCell(gSet.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (nsOutput.Analysis_method == 0)
                {
                    if (nsOutput.Single_ccg == 1 && tmpSeq != null && tmpSeq.Cycle_time_option == 4)
                        el.Cells.Add(createValueCell(gSet.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }

                //Cycle time
                if (nsOutput.Analysis_method != 0 || (tmpSeq != null && tmpSeq.Cycle_time_option == 4))
                {
                    // The same visibility and method test as the cycle time header, so this cell
                    // is present exactly when that header is.
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
                        el.Cells.Add(createValueCell(gSet.Cycle_time.ToString("F0"), enumSITableCellSuperscript.Superscript));
                }

                //Demand flow
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                    el.Cells.Add(createValueCell(gSet.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                //Arrival flow
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                    el.Cells.Add(createValueCell(gSet.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));

                //Degree of Saturation
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
                {
                    // Degree of saturation shows a dash for a person target (Option 3) under a
                    // non-zero method. Otherwise it shows Deg_satn with three decimals, so 0.8567
                    // prints as 0.857.
                    if (nsOutput.Analysis_method != 0 && nrTarget.Option == 3)
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                //Worst movement delay
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
                    el.Cells.Add(createValueCell(gSet.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));

                //Average delay
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                    el.Cells.Add(createValueCell(gSet.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));

                //Level of service
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                {
                    // Method 0 always uses the vehicle level of service. Under other methods a
                    // person target shows a dash, a pedestrian target shows Level_of_service_ped,
                    // and all other targets fall back to the vehicle value. LOStoStr turns the
                    // stored value into display text.
                    if (nsOutput.Analysis_method == 0)
                        el.Cells.Add(createValueCell(LOStoStr(gSet.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 3)
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 2)
                        el.Cells.Add(createValueCell(LOStoStr(gSet.Level_of_service_ped), enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(LOStoStr(gSet.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                }

                //Queues (vehicles)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
                {
                    // Queue values become a dash for pedestrian or person targets under a non-zero
                    // method. Method 0 always shows Queue_maxback_percentile. The distance queue,
                    // speed efficiency, fuel and every emission column below use this same dash
                    // rule.
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                //Queues (distance)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
                {
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                //Stop rate
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
                    el.Cells.Add(createValueCell(gSet.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));

                //Performance index
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
                    el.Cells.Add(createValueCell(gSet.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));

                //Travel speed
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
                    el.Cells.Add(createValueCell(gSet.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));

                //Speed Efficiency
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
                {
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                //Total delay
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    // Total delay picks its tuple field by target: method 0 uses person totals.
                    // Otherwise Option 1 uses vehicle totals, 3 person totals and 2 pedestrian
                    // totals. Any other Option shows a dash, even though its header unit fell
                    // through to vehicles. Effective stops, travel distance and travel time follow
                    // the same ladder with their own fields.
                    if (nsOutput.Analysis_method == 0)
                        el.Cells.Add(createValueCell(gSet.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 1)
                        el.Cells.Add(createValueCell(gSet.Delay_control_total_veh.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 3)
                        el.Cells.Add(createValueCell(gSet.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 2)
                        el.Cells.Add(createValueCell(gSet.Delay_control_total_ped.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                //Effective stops
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    // Stop counts print as whole numbers (F0). Travel distance and travel time
                    // below print with one decimal.
                    if (nsOutput.Analysis_method == 0)
                        el.Cells.Add(createValueCell(gSet.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 1)
                        el.Cells.Add(createValueCell(gSet.Total_stops_veh.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 3)
                        el.Cells.Add(createValueCell(gSet.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 2)
                        el.Cells.Add(createValueCell(gSet.Total_stops_ped.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                //Travel distance
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    if (nsOutput.Analysis_method == 0)
                        el.Cells.Add(createValueCell(gSet.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 1)
                        el.Cells.Add(createValueCell(gSet.Travel_dist_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 3)
                        el.Cells.Add(createValueCell(gSet.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 2)
                        el.Cells.Add(createValueCell(gSet.Travel_dist_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                //Travel time
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    if (nsOutput.Analysis_method == 0)
                        el.Cells.Add(createValueCell(gSet.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 1)
                        el.Cells.Add(createValueCell(gSet.Travel_time_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 3)
                        el.Cells.Add(createValueCell(gSet.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (nrTarget.Option == 2)
                        el.Cells.Add(createValueCell(gSet.Travel_time_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                //Person Cost total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                    el.Cells.Add(createValueCell(gSet.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));

                //FuelTotal
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    // Fuel gets the same dash rule for pedestrian or person targets as the queue
                    // columns. Otherwise it shows Fuel_consumption_total with one decimal.
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                //Carbon dioxide total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                //Carbon monoxide total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                //Hydrocarbon total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                //NOxTotal
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    if (nsOutput.Analysis_method != 0 && (nrTarget.Option == 2 || nrTarget.Option == 3))
                        el.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else
                        el.Cells.Add(createValueCell(gSet.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                // Rows are appended in the sorted order produced above, so the table follows the
                // sort field and direction chosen before the loop.
                tablerowgroupHourly.Rows.Add(el);
            }

            //Persons note
            if (nsOutput.Analysis_method == 0 &&
                ((!Network.HasNoCoordinatedSiteorCCG && nsOutput.Cycle_time_option == 1) || nsOutput.Single_ccg == 1))
            {
                // The persons note is added for method 0 in two cases: the network has a
                // coordinated site or CCG and uses Cycle_time_option 1, or a single CCG is
                // analysed. Two line breaks leave a blank line between this note and any notes
                // added earlier. When the paragraph is still empty, the note starts it with no
                // gap.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                {
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                }
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderPersons") as string));
            }

            // The footer cell is built from the network output and the first site's sequence,
            // which may be null. It is added only after all data rows.
            rowHourlyFooter.Cells.Add(createValueCellHourlyFooter(nsOutput, tmpSeq));
            // Padding is applied after the loop, so it reaches every row added to the hourly row
            // group.
            applyRowLeftRightPadding(tablerowgroupHourly);

            // The same template-or-standard-settings choice used for the footnote table decides
            // here whether the description notes are generated or cleared. This keeps the notes in
            // step with the table that shows them.
            if (UserRepTemplateReportFragment != null ? templateFootnotesVisible : showFootnotes)
            {
                generateReportDescription();
                runNoteMissingParamsSite.Text = TryFindResource("reportVariableRunMissingParamsNoteNetworkCCG") as string;
                // paraNoOptions is emptied before the column check, so a message left from an
                // earlier build does not remain once columns exist.
                paraNoOptions.Inlines.Clear();

                // For methods 0 to 3, this method adds the first-column header cell. A count above
                // one therefore means at least one variable column is visible, and the method
                // returns without the no-options message. With only the first column, the count is
                // 1 and the message is added.
                if (rowTableHeader.Cells.Count > 1) return;

                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
            else
            {
                // With notes hidden, the method description rows, the missing-parameters text and
                // the no-options text are all emptied instead of filled.
                rowgroupLOSMethodDescrip.Rows.Clear();
                runNoteMissingParamsSite.Text = "";
                paraNoOptions.Inlines.Clear();
            }
        }
    }
}
