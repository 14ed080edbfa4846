/*
 * Builds the hourly variable-run table of a network site report as a WPF flow document. It checks
 * the assign scheme, network output, site and site output set in turn, then picks a title from the
 * analysis method and result target. It appends one header, unit and sort-arrow cell for each
 * visible variable-run column, then one data row for each output graph tuple in the chosen sort
 * order. Column visibility comes from UserSettingsManager.Options_VariableRuns, keyed by
 * VariableRun_id, and the header cells and the data cells walk the same ids in the same order so
 * the values line up under their headings. Units switch between US and metric from the site's
 * Units, and values switch between vehicle, person and pedestrian fields from the network's result
 * target. Footnote text, the footnote table, the footer cell and the description rows are added or
 * removed last, according to the report template or the standard report settings.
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

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteVariableRunHourlyFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Rebuilds the report for the current AssignScheme, NetworkSite and SiteOutput. Each guard
        /// returns quietly instead of throwing, so a call with missing inputs ends with no new
        /// header, data or footer cells.
        /// </summary>
        public void CreateReport()
        {
            // The guards up to the site check return before the title span is set and before
            // ClearReport runs, so on these paths this method changes nothing in the document.
            if (AssignScheme == null)
            {
                return;
            }

            if (AssignScheme.NetworkOutput == null)
            {
                //NetworkOutput is null, so there is nothing to report.
                return;
            }

            // Set the networkoutput
            NetworkOutput networkOutput = AssignScheme.NetworkOutput;

            base.TryFindResource("reportValueNAText");

            // Checked before the site is read, because NetworkSite.Site is dereferenced right
            // below.
            if (NetworkSite == null)
            {
                return;
            }

            Site site = NetworkSite.Site;

            // The site is needed for the signals or metered-roundabout test that sizes the title
            // span and adds the cycle-time column, and for its Units value, which picks US or
            // metric labels.
            if (site == null)
            {
                return;
            }

            // Starts empty and stays empty for an analysis method outside 0 to 3. For methods
            // other than 0 a result-target suffix is appended further down, and the final text is
            // formatted into the table title.
            string unittext = "";

            // Set rowspan cell span to equal the first column + visible variable run count
            if ((site.IsSignals || site.IsRoundaboutMetered) && networkOutput.Analysis_method != 0)
            {
                // Example: six visible variable runs, one of them id 17, give a span of 6 + 1 = 7
                // for a signalised site under method 1. With the same settings under method 0, or
                // at a site that is neither signals nor a metered roundabout, id 17 is not counted
                // and the span is 5 + 1 = 6. That is because the id 17 data column is only added
                // under the same condition tested here.
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible).Count() + 1;
            }
            else
            {
                // The cycle time column is not shown
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 17).Count() + 1;
            }

            //Clear 
            ClearReport();

            if (NetworkSite == null)
            {
                // Report is just title etc
                return;
            }

            // This return comes after the title span is set and after ClearReport, so a missing
            // site output set ends the run with no header, data or footer cells appended.
            if (SiteOutput == null)
            {
                return;
            }

            // Every data row below is built from this output set's Output_graph_tuples, one row
            // per tuple.
            Outputset SiteOutputset = SiteOutput;

            //Use the current Output_sequence in the site's outputset
            Output_sequence outputsequence = SiteOutputset.CurrentOutputSequence;

            // The result target chooses vehicle, person or pedestrian wording, units and fields.
            // Every check on it is paired with a test of analysisMethod, so under method 0 it has
            // no effect on any title, header, unit or value.
            NetworkResultTarget target = Network.NetworkResultTarget_DemandSensitivity;

            //Test the AnalysisMethod
            int analysisMethod = networkOutput.Analysis_method;

            // Values 0 to 3 pick the title wording. Any other value leaves unittext empty, and
            // further down it falls into the cycle-time branches for the first column, just like
            // method 0.
            switch (analysisMethod)
            {
                // Method 0 uses the practical-cycle-time title in two cases. The first is MSignal
                // coordination with network Cycle_time_option 0. The second is coordination option
                // 2 with a current output sequence whose Cycle_time_option is 0; a null sequence
                // fails this test. Otherwise MSignal coordination gives the network optimum text,
                // and any other coordination option gives the site optimum text.
                case 0:
                    // Cycle time
                    if ((NetworkSite.CoordinatedOption == (int)enumSignalCoordination.MSignal && networkOutput.Cycle_time_option == 0) ||
                        (NetworkSite.CoordinatedOption == 2 && outputsequence != null && outputsequence.Cycle_time_option == 0))
                    {
                        unittext = base.TryFindResource("reportVariableRunTitleNetworkPracticalCycleTime") as string;
                    }
                    else if (NetworkSite.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                    {
                        unittext = base.TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    }
                    else
                    {
                        unittext = base.TryFindResource("reportVariableRunTitleNetworkSiteOptimumCycleTime") as string;
                    }
                    break;
                // Methods 1 to 3 each use one fixed title text, which is completed below with the
                // result-target suffix.
                case 1:
                    unittext = base.TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;
                case 2:
                    unittext = base.TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;
                case 3:
                    unittext = base.TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;

                // Other values keep the empty unittext, so the title only receives the target
                // suffix, if there is one.
                default:
                    break;

            }

            // FOOTNOTE

            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 122).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12201).FootnotesVisible;

            //Find out if the report wants footnotes.
            bool footnotesVisible = UserRepTemplateReportFragment != null ? (bool)UserRepTemplateReportFragment.FootnotesVisible : standardFootnotesVisible;

            // The standard setting comes from report 122, fragment 12201, and a report-template
            // fragment overrides it when present. The same flag later decides whether the
            // description rows are generated or cleared.
            if (footnotesVisible)
            {
                // Insert the footer into the flow document. If it is already in the section, we are done.
                if (tableHourlyTableFootNote.Parent == null && !sectionHourlyTable.Blocks.Contains(tableHourlyTableFootNote))
                {
                    // The footnote table is inserted only while it is detached and is not already
                    // among this section's blocks, so repeated calls do not add it twice.
                    sectionHourlyTable.Blocks.Add(tableHourlyTableFootNote);
                }
            }
            else
            {
                // Remove footnote if it is attached.
                if (tableHourlyTableFootNote.Parent != null)
                {
                    // The parent is cast to Section, so when the footnote table is attached it is
                    // expected to be a block of a Section. Removing it from that collection
                    // detaches it, and this lets the branch above insert it again on a later call.
                    Section footnoteParent = (Section)tableHourlyTableFootNote.Parent;

                    // The Contains test runs Remove only when the section actually lists the table
                    // among its blocks.
                    if (footnoteParent.Blocks.Contains(tableHourlyTableFootNote))
                    {
                        footnoteParent.Blocks.Remove(tableHourlyTableFootNote);
                    }
                }
            }

            // Method 0 titles already name the kind of cycle time, so only the other methods get a
            // Vehicles, Persons or Pedestrians suffix. Any other target option adds nothing. The
            // two texts are joined directly, so any spacing between them must be part of the
            // resource strings.
            if (analysisMethod != 0)
            {
                // Vehicles
                if (target.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                {
                    unittext += base.TryFindResource("reportVariableRunTitleVehicles") as string;
                }
                // Persons
                else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                {
                    unittext += base.TryFindResource("reportVariableRunTitlePersons") as string;
                }
                // Pedestrians
                else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                {
                    unittext += base.TryFindResource("reportVariableRunTitlePedestrians") as string;
                }
            }

            (FindName("runHourlyTableTitle") as Run).Text = String.Format(base.TryFindResource("reportVariableRunSiteHourlyVariableTableTitle") as string, unittext);


            // Units
            string unitstringVeh = (base.TryFindResource("unitstring_Veh") as string);
            // Unit labels are looked up once here and reused by the header unit row. The vehicle,
            // pedestrian and person groups are picked per column from the analysis method and then
            // the result target.
            string unitstringPerVeh = (base.TryFindResource("unitstring_Per_Veh") as string);

            string unitstringVehH = (base.TryFindResource("unitstring_Veh_H") as string);
            string unitstringVehHH = (base.TryFindResource("unitstring_VehH_H") as string);
            // The distance labels declared without a value are assigned in both branches of the
            // US/metric test below, so each one is set before the header cells read it.
            string unitstringVehKmH;
            string unitstringVehYear = (base.TryFindResource("unitstring_Veh_Y") as string);
            string unitstringVehHYear = (base.TryFindResource("unitstring_VehH_Y") as string);


            string unitstringPerPed = (base.TryFindResource("unitstring_Per_Ped") as string);
            string unitstringPedHH = (base.TryFindResource("unitstring_Ped_H") as string);
            string unitstringPedHHH = (base.TryFindResource("unitstring_PedH_H") as string);
            string unitstringPedKmH;
            string unitstringPedYear = (base.TryFindResource("unitstring_Ped_Y") as string);
            string unitstringPedHYear = (base.TryFindResource("unitstring_PedH_Y") as string);


            string unitstringPerPers = (base.TryFindResource("unitstring_Per_Pers") as string);
            string unitstringPersHH = (base.TryFindResource("unitstring_Pers_H") as string);
            string unitstringPersHHH = (base.TryFindResource("unitstring_PersH_H") as string);
            string unitstringPersKmH;
            string unitstringPersYear = (base.TryFindResource("unitstring_Pers_Y") as string);
            string unitstringPersHYear = (base.TryFindResource("unitstring_PersH_Y") as string);


            string unitstringS = (base.TryFindResource("unitstring_Sec") as string);
            string unitstringPercent = (base.TryFindResource("unitstring_Percentage") as string);
            string unitstringM;
            // The cost labels are format strings filled with Network.CostUnit, so the currency
            // text comes from the network rather than from the resource. The per-year cost label
            // below is built the same way.
            string unitstringDollarH = String.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitstringKgH = (base.TryFindResource("unitstring_Kg_H") as string);
            string unitstringKmH;
            string unitstringL;
            string unitstringDollarY = String.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string unitstringKgY = (base.TryFindResource("unitstring_Kg_Y") as string);

            // Units of feet and miles
            if (site.Units == (int)enumUnits.US)
            {
                // Only a site whose Units equals enumUnits.US gets the foot, mile-per-hour, gallon
                // and per-mile labels; every other Units value falls into the metric branch.
                unitstringM = (base.TryFindResource("unitstring_Ft") as string);
                unitstringKmH = (base.TryFindResource("unitstring_Mph") as string);
                unitstringL = (base.TryFindResource("unitstring_Gal_H") as string);

                unitstringVehKmH = (base.TryFindResource("unitstring_VehMile_H") as string);
                unitstringPedKmH = (base.TryFindResource("unitstring_PedMile_H") as string);
                unitstringPersKmH = (base.TryFindResource("unitstring_PersMile_H") as string);

                // Unused
                {
                    base.TryFindResource("unitstring_Mi_Y");

                    base.TryFindResource("unitstring_Gal_Y");

                    base.TryFindResource("unitstring_VehMile_Y");

                    base.TryFindResource("unitstring_PedMile_Y");

                    base.TryFindResource("unitstring_PersMile_Y");
                }
            }
            else
            {
                // Metric labels for length, speed, volume per hour and travel distance per hour,
                // used by the queue distance, travel speed, fuel and travel distance columns.
                unitstringM = (base.TryFindResource("unitstring_M") as string);
                unitstringKmH = (base.TryFindResource("unitstring_Km_H") as string);
                unitstringL = (base.TryFindResource("unitstring_L_H") as string);

                unitstringVehKmH = (base.TryFindResource("unitstring_VehKm_H") as string);
                unitstringPedKmH = (base.TryFindResource("unitstring_PedKm_H") as string);
                unitstringPersKmH = (base.TryFindResource("unitstring_PersKm_H") as string);

                // Unused
                {
                    base.TryFindResource("unitstring_Km_Y");

                    base.TryFindResource("unitstring_L_Y");

                    base.TryFindResource("unitstring_VehKm_Y");

                    base.TryFindResource("unitstring_PedKm_Y");

                    base.TryFindResource("unitstring_PersKm_Y");
                }
            }

            // SECTIONS
            {
                // FIRST COLUMN
                if (analysisMethod == 1)
                {
                    // Method 1 labels the first column as a parameter scale in percent. All four
                    // first-column variants pass id 0 to the header and sort-arrow cells, so the
                    // first column always sorts under id 0.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPercent, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
                else if (analysisMethod == 2)
                {
                    // The method 2 first column has an empty unit cell, and its values below are
                    // written as whole numbers.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
                else if (analysisMethod == 3)
                {
                    // Method 3 uses a flow-scale heading in percent, and its values below are
                    // written with one decimal, as for method 1.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPercent, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
                else
                {
                    // Method 0, and any value outside 1 to 3, labels the first column as cycle
                    // time in seconds, matching the whole-number first-column values written in
                    // each row.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringS, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }

                // CYCLE TIME
                if ((site.IsSignals || site.IsRoundaboutMetered) && analysisMethod != 0)
                {
                    // This column uses the same signals or metered-roundabout test as the title
                    // span and the data cells, so the header, the span and every row stay in step.
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Right, 17));
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringS, TextAlignment.Right, 17, true));
                        rowTableHeaderSort.Cells.Add(createSortingArrowCell(17, HorizontalAlignment.Right));
                    }
                }

                // Demand flow rates
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                {
                    // Each visible column appends one cell to each of the three header rows here,
                    // and one cell to each data row further down. Both places use the same id
                    // order: 17, 10, 19, 9, 7, 8, 1, 2, 21, 3, 18, 4, 5, 6, 20, 22, 23, 24, 25,
                    // 11, 12, 13, 14, 15, 16. Moving or adding a column means changing both
                    // places, or the values land under the wrong heading.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, 10));

                    // Units are in the unit row, but only create sorting arrows for those cells present in the order by row below the headers.
                    if (analysisMethod == 0)
                    {
                        // Method 0 always uses person units, whatever the result target. Otherwise
                        // Pedestrians and Persons get their own labels, and any other target
                        // option falls back to vehicles.
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, 10, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHH, TextAlignment.Right, 10, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, 10, true));
                    }
                    else
                    {
                        // Reached for the Vehicles target and for any target option that is
                        // neither Pedestrians nor Persons.
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, 10, true));
                    }

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(10, HorizontalAlignment.Right));
                }

                // Arrival flow rates
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, 19));

                    // Arrival flow uses the same unit choice as demand flow: person units under
                    // method 0, then by target.
                    if (analysisMethod == 0)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, 19, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHH, TextAlignment.Right, 19, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, 19, true));
                    }
                    else
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, 19, true));
                    }

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(19, HorizontalAlignment.Right));
                }

                // CAPACITY
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 9).Visible)
                {
                    // Capacity always carries the vehicle-per-hour label, even when the data cells
                    // show a dash for person or pedestrian targets.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderCapacityTotalEffective") as string, TextAlignment.Right, 9));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, 9, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(9, HorizontalAlignment.Right));
                }

                // DEGREE OF SATURATION
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderDegreeOfSatn") as string, TextAlignment.Right, 7));

                    // Degree of saturation has no unit, so the unit row gets an empty cell to keep
                    // the columns aligned.
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 7, true));

                    // This note is added without a leading line break, while the worst-movement
                    // delay note below first checks Inlines.Count. The note goes into the
                    // paragraph even when footnotes are hidden.
                    paragHourlyTableFootNote.Inlines.Add(new Run(base.TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNote") as string));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(7, HorizontalAlignment.Right));
                }

                // PRACTICAL SPARE CAPACITY
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 8).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderPracSpareCapVeh") as string, TextAlignment.Right, 8));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPercent, TextAlignment.Right, 8, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(8, HorizontalAlignment.Right));
                }

                // DELAY (WORST MOVEMENT)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderDelayWorstMov") as string, TextAlignment.Right, 1));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringS, TextAlignment.Right, 1, true));

                    // One line break separates this note from the saturation note when that note
                    // is present. When it is not, this note starts the paragraph.
                    if (paragHourlyTableFootNote.Inlines.Count > 0)
                    {
                        paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                    }

                    paragHourlyTableFootNote.Inlines.Add(new Run(base.TryFindResource("reportSiteVariableRunHeaderDelayWorstMovNote") as string));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(1, HorizontalAlignment.Right));
                }

                // DELAY (AVERAGE)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                {
                    // The heading names stop-line delay when the network excludes geometric delay,
                    // and control delay otherwise. The data cell reads Delay_control_average in
                    // both cases.
                    if (NetworkSite.Network.Is_geometric_delay_excluded)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderDelayAvgStopline") as string, TextAlignment.Right, 2));
                    }
                    else
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderDelayAvgControl") as string, TextAlignment.Right, 2));
                    }

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringS, TextAlignment.Right, 2, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(2, HorizontalAlignment.Right));
                }

                // LOS
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                {
                    // The pedestrian level-of-service heading is used only outside method 0 with a
                    // Pedestrians target, matching the data cells, which read Level_of_service_ped
                    // in exactly that case.
                    if (analysisMethod != 0 && target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderLevelOfServicePed") as string, TextAlignment.Right, 21));
                    }
                    else
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderLevelOfService") as string, TextAlignment.Right, 21));
                    }

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 21, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(21, HorizontalAlignment.Right));
                }

                // BACK OF QUEUE ESTIMATE
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
                {
                    // The heading is a format string filled with Network.Percentile_queue.
                    // Percentile_queue_option 2 switches to the _Avg text. The data cells read
                    // Queue_maxback_percentile either way.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format(Network.Percentile_queue_option == 2 ? base.TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh_Avg") as string : (base.TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh") as string), Network.Percentile_queue), TextAlignment.Right, 3));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVeh, TextAlignment.Right, 3, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(3, HorizontalAlignment.Right));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
                {
                    // The distance variant follows the same format rule, and its unit is the
                    // length label picked above from the site's units.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format(Network.Percentile_queue_option == 2 ? base.TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt_Avg") as string : (base.TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt") as string), Network.Percentile_queue), TextAlignment.Right, 18));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringM, TextAlignment.Right, 18, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(18, HorizontalAlignment.Right));
                }

                // STOP RATE
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
                {
                    // Stop rate, performance index and speed efficiency have empty unit cells, and
                    // their headings do not change with the method or the target.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderStopRatePersons") as string, TextAlignment.Right, 4));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 4, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(4, HorizontalAlignment.Right));
                }

                // PERFORMANCE INDEX
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderPerformanceIndexPersons") as string, TextAlignment.Right, 5));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 5, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(5, HorizontalAlignment.Right));
                }

                // Travel speed cells
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
                {
                    // Only the heading of travel speed follows the target: person wording under
                    // method 0, then by target. The unit is the speed label from the site's units,
                    // and the data cell reads Travel_speed for every target.
                    if (analysisMethod == 0)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, 6));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderTravelSpeedPeds") as string, TextAlignment.Right, 6));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, 6));
                    }
                    else
                    {
                        rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderTravelSpeedVeh") as string, TextAlignment.Right, 6));
                    }

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringKmH, TextAlignment.Right, 6, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(6, HorizontalAlignment.Right));
                }

                // SPEED EFFICIENCY
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderSpeedEfficiency") as string, TextAlignment.Right, 20));

                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 20, true));

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(20, HorizontalAlignment.Right));
                }

                // DELAY (TOTAL)
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    // Total delay, and travel time below, use the second per-hour group
                    // (unitstringPersHHH, unitstringPedHHH, unitstringVehHH), while effective
                    // stops reuse the flow labels. All three follow the same order: method 0
                    // first, then target.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, 22));

                    if (analysisMethod == 0)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHHH, TextAlignment.Right, 22, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHHH, TextAlignment.Right, 22, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHHH, TextAlignment.Right, 22, true));
                    }
                    else
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehHH, TextAlignment.Right, 22, true));
                    }

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(22, HorizontalAlignment.Right));
                }

                // EFFECTIVE STOPS
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, 23));

                    if (analysisMethod == 0)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, 23, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHH, TextAlignment.Right, 23, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHH, TextAlignment.Right, 23, true));
                    }
                    else
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehH, TextAlignment.Right, 23, true));
                    }

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(23, HorizontalAlignment.Right));
                }

                // TRAVEL DISTANCE
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    // Travel distance takes the per-kilometre or per-mile label chosen from the
                    // site's units, again method 0 first and then target.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, 24));

                    if (analysisMethod == 0)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersKmH, TextAlignment.Right, 24, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedKmH, TextAlignment.Right, 24, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersKmH, TextAlignment.Right, 24, true));
                    }
                    else
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehKmH, TextAlignment.Right, 24, true));
                    }

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(24, HorizontalAlignment.Right));
                }

                // TRAVEL TIME
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, 25));

                    if (analysisMethod == 0)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHHH, TextAlignment.Right, 25, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPedHHH, TextAlignment.Right, 25, true));
                    }
                    else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringPersHHH, TextAlignment.Right, 25, true));
                    }
                    else
                    {
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringVehHH, TextAlignment.Right, 25, true));
                    }

                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(25, HorizontalAlignment.Right));
                }

                // COST
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                {
                    // Cost and the four emission columns have fixed headings and units. Cost uses
                    // the label formatted with the network's cost unit, and the emission columns
                    // share the kilogram-per-hour label.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, 11));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringDollarH, TextAlignment.Right, 11, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
                }

                // FUEL
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    // Fuel uses the litre or gallon per hour label set by the US/metric test
                    // above.
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, 12));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringL, TextAlignment.Right, 12, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
                }

                // CO2
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, 13));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringKgH, TextAlignment.Right, 13, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
                }

                // CO
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, 14));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringKgH, TextAlignment.Right, 14, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
                }

                // HC
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, 15));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringKgH, TextAlignment.Right, 15, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
                }

                // NOX
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(base.TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, 16));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitstringKgH, TextAlignment.Right, 16, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
                }
            }


            // HOURLY TABLE
            {
                // Each tuple's sort key comes from GetFieldByVariableIDForNetwork, given SortField
                // and the network.
                IOrderedEnumerable<Output_graph_tuple> sortedoutputgraphtuple;

                // Any value other than SortAscending == true sorts in descending order. OrderBy
                // and OrderByDescending are stable, so tuples with equal keys keep their order
                // from Output_graph_tuples.
                if (SortAscending == true)
                {
                    sortedoutputgraphtuple = SiteOutputset.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(SortField, Network));
                }
                else
                {
                    sortedoutputgraphtuple = SiteOutputset.Output_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(SortField, Network));
                }

                // Write the data

                TableRow row;

                // The ordering is evaluated when this loop first pulls from it. With no tuples the
                // table gets no data rows, but the footer and footnotes are still built below.
                foreach (Output_graph_tuple outputgraph in sortedoutputgraphtuple)
                {
                    // A fresh row for each tuple. Its cells must be appended in the header column
                    // order, starting with the first column.
                    row = new TableRow();

                    // First column
                    if (analysisMethod == 1)
                    {
                        // Methods 1 and 3 show X_value with one decimal, so 87.46 becomes 87.5.
                        // Method 2 and the cycle-time case round to whole numbers, so 89.6 becomes
                        // 90.
                        row.Cells.Add(createValueCell(outputgraph.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else if (analysisMethod == 2)
                    {
                        row.Cells.Add(createValueCell(outputgraph.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else if (analysisMethod == 3)
                    {
                        row.Cells.Add(createValueCell(outputgraph.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(outputgraph.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }

                    // Cycle time
                    if ((site.IsSignals || site.IsRoundaboutMetered) && analysisMethod != 0)
                    {
                        // The same signals or metered-roundabout test as the header, so the column
                        // appears in both places or in neither.
                        if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Cycle_time.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Demand flow
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                    {
                        // Demand and arrival flow are shown as whole numbers for every method and
                        // target, whatever unit label the header carries.
                        row.Cells.Add(createValueCell(outputgraph.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }

                    // Arrival flow
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                    {
                        row.Cells.Add(createValueCell(outputgraph.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }

                    // Capacity
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 9).Visible)
                    {
                        // Capacity shows a value under method 0, or for a target that is neither
                        // Pedestrians nor Persons. For those two targets the cell holds a dash, so
                        // the row still has one cell per column and later values do not shift
                        // left.
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Capacity_effective.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // DEG SAT
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
                    {
                        // Degree of saturation is replaced by a dash only for Persons. A
                        // Pedestrians target still shows Deg_satn with three decimals, so 0.91234
                        // becomes 0.912.
                        if (analysisMethod == 0 || target.Option != (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // PracticalSpareCapacity
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 8).Visible)
                    {
                        // Practical spare capacity follows the capacity rule and is written with
                        // one decimal.
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Practical_spare_capacity.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Delay (worst movement)
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
                    {
                        // Both delay columns show their values for every method and target, with
                        // one decimal.
                        row.Cells.Add(createValueCell(outputgraph.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // Delay (average)
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                    {
                        row.Cells.Add(createValueCell(outputgraph.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // LOS
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                    {
                        // Method 0 reads the vehicle level of service. Outside method 0, Persons
                        // gets a dash, Pedestrians reads the pedestrian value, and any other
                        // target reads the vehicle value. Each stored value is passed through
                        // LOStoStr for display.
                        if (analysisMethod == 0)
                        {
                            row.Cells.Add(createValueCell(LOStoStr(outputgraph.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                        }
                        else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                        else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            row.Cells.Add(createValueCell(LOStoStr(outputgraph.Level_of_service_ped), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell(LOStoStr(outputgraph.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // BACK OF QUEUE
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
                    {
                        // The back-of-queue count follows the capacity dash rule, with one
                        // decimal.
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Queue distance follows the same dash rule and the same one-decimal format as
                    // the queue count.
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
                    {
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Stop rate
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
                    {
                        // Stop rate (two decimals) and performance index (one decimal) are shown
                        // for every method and target.
                        row.Cells.Add(createValueCell(outputgraph.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    // Performance Index
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
                    {
                        row.Cells.Add(createValueCell(outputgraph.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // Travel Speed
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
                    {
                        row.Cells.Add(createValueCell(outputgraph.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // Speed Efficiency
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
                    {
                        // Speed efficiency is replaced by a dash for Pedestrians and Persons
                        // outside method 0, and is otherwise written with two decimals.
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Delay (total)
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                    {
                        // The order of these tests matters. The first needs analysisMethod != 0,
                        // so method 0 never reaches the vehicle field, and even a Vehicles target
                        // under method 0 shows Delay_control_total_person. Outside method 0, a
                        // target other than Vehicles, Persons or Pedestrians gets a dash.
                        // Effective stops, travel distance and travel time below follow the same
                        // order.
                        if (analysisMethod != 0 && target.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Delay_control_total_veh.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (analysisMethod == 0 || target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Delay_control_total_ped.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Effective Stops
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                    {
                        // Effective stops are written as whole numbers for whichever field is
                        // chosen.
                        if (analysisMethod != 0 && target.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Total_stops_veh.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (analysisMethod == 0 || target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Total_stops_ped.ToString("F0"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Travel Distance
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                    {
                        // Travel distance picks the vehicle, person or pedestrian total in the
                        // same order, with one decimal.
                        if (analysisMethod != 0 && target.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Travel_dist_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (analysisMethod == 0 || target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Travel_dist_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Travel Time
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                    {
                        // Travel time picks the field in the same order, with one decimal.
                        if (analysisMethod != 0 && target.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Travel_time_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (analysisMethod == 0 || target.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else if (target.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        {
                            row.Cells.Add(createValueCell(outputgraph.Travel_time_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // Cost
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                    {
                        // Cost is shown for every method and target, with two decimals.
                        row.Cells.Add(createValueCell(outputgraph.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    }

                    // FUEL
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                    {
                        // Fuel and the four emission columns are replaced by a dash for
                        // Pedestrians and Persons outside method 0. Their decimals differ: fuel
                        // and CO2 use one, CO uses two, HC and NOx use three.
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // CO2
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                    {
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // CO
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                    {
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // HC
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                    {
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // NOX
                    if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                    {
                        if (analysisMethod == 0 || (target.Option != (int)enumSINetworkAnalysisResultOptions.Pedestrians && target.Option != (int)enumSINetworkAnalysisResultOptions.Persons))
                        {
                            row.Cells.Add(createValueCell(outputgraph.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                        }
                    }

                    // The row is added only after all its cells exist, so each row holds exactly
                    // one cell per visible column plus the first column.
                    tablerowgroupHourly.Rows.Add(row);
                }
            }

            // Persons footnote for practical cycle time results
            if (analysisMethod == 0 &&
                ((NetworkSite.CoordinatedOption == (int)enumSignalCoordination.MSignal && networkOutput.Cycle_time_option == 1) ||
                 (NetworkSite.CoordinatedOption == 2 && outputsequence != null && (outputsequence.Cycle_time_option == 1 || outputsequence.Cycle_time_option == 4))))
            {
                // This note appears under method 0 in two cases: MSignal coordination with network
                // Cycle_time_option 1, or coordination option 2 with a current sequence whose
                // option is 1 or 4. Two line breaks leave a blank line between it and any earlier
                // note, whereas the column notes above are separated by a single break.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                {
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                }

                paragHourlyTableFootNote.Inlines.Add(new Run(base.TryFindResource("reportSiteVariableRunHeaderPersons") as string));
            }

            // The footer cell is built from the network output and the output sequence, which the
            // code above treats as possibly null.
            rowHourlyFooter.Cells.Add(createValueCellHourlyFooter(networkOutput, outputsequence));

            // The same footnotesVisible flag that attached or detached the footnote table also
            // decides here whether description rows are generated or cleared.
            if (footnotesVisible)
            {
                // generateReportDescription runs before the placeholder check. paraNoOptions is
                // cleared each time so that repeated calls do not stack the placeholder text.
                generateReportDescription();
                paraNoOptions.Inlines.Clear();

                //Write the no options text paragraph as a place holder when no variable run column is shown.
                if (rowTableHeader.Cells.Count <= 1)
                {
                    // The header row always holds the first-column cell, so a count of one or less
                    // means no variable-run column is visible. For example, with every option
                    // hidden only that first heading is present, and this text is shown instead of
                    // data columns.
                    paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
                }
            }
            else
            {
                // With footnotes hidden, the level-of-service description rows and the placeholder
                // paragraph are both emptied.
                rowgroupLOSMethodDescrip.Rows.Clear();
                paraNoOptions.Inlines.Clear();
            }
        }

    }
}
