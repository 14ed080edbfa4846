/*
 * Builds the hourly variable-run results table of a flow document for one network CCG.
 * CreateReport first checks that the CCG, network and assignment scheme are present and that
 * network output exists. It then picks a title from the analysis method and cycle-time options,
 * shows or detaches the footnote table, and resolves unit strings for US or other networks. It
 * fills three header rows and one value row per output graph tuple, choosing columns from
 * UserSettingsManager.Options_VariableRuns; the header blocks and the row blocks test the same ids
 * in the same order, so every value lines up under its heading. Rows are ordered by SortField and
 * SortAscending, and the footnote runs, footer cell and description text are written after
 * ClearReport, by appending to named document elements.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGVariableRunHourlyFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGVariableRunHourlyFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public void CreateReport()
        {
            TryFindResource("reportValueNAText");

            // Each guard returns before ClearReport is reached, so an early exit leaves the
            // document as an earlier call left it, with no partial header or rows added.
            if (NetworkCCG == null) return;
            if (Network == null) return;
            if (AssignScheme == null) return;
            if (!AssignScheme.HasNetworkOutput) return;

            #region Declare and initialise variables

            // The title starts empty and stays empty when no branch of the switch below sets it.
            // For example, analysis_method 5 falls to the default case, and the table title is
            // then formatted with an empty string.
            string analysisReportTitle = "";
            // The network output supplies the analysis method and the options read later:
            // Single_ccg, and the Cycle_time_option used by the title and the persons note.
            NetworkOutput          networkoutput      = AssignScheme.NetworkOutput;
            // networkresult.Option chooses between the Vehicles, Persons and Pedestrians variants
            // of titles, units and values, but only when analysis_method is not 0.
            NetworkResultTarget    networkresult      = Network.NetworkResultTarget_DemandSensitivity;
            // The output set comes from the first of NetworkCCG.SortedNetworkSites.
            // Enumerable.First throws when that sequence is empty, so the method needs a CCG with
            // at least one site. Every row of the table comes from this one output set.
            Outputset              outputset          = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First());
            // May be null; every use of it below tests for null first, and a null sequence sends
            // each test to its non-option-4 branch.
            Output_sequence        outputsequence     = outputset.CurrentOutputSequence;
            // analysis_method drives almost every branch. With 0, the title comes from the
            // cycle-time options and flow-type units are always the person units. With 1, 2 or 3,
            // the title resources keyed Sensitivity, DesignLife and FlowScale are used, and units
            // follow networkresult.Option.
            int                    analysis_method    = networkoutput.Analysis_method;

            #endregion

            #region Title column span

            // The span covers the leading x-value column plus each visible variable column other
            // than ids 8 and 9, which never get a column in this table. Id 17 is counted only
            // where its cycle-time column can appear. For example, with ids 1, 2, 8 and 17
            // visible, method 0 in the final case counts 2 (ids 1 and 2), giving a span of 3;
            // method 1 would count 3 and give 4.
            if (analysis_method != 0)
            {
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9).Count() + 1;
            }
            else if (networkoutput.Single_ccg == 1 && outputsequence != null && outputsequence.Cycle_time_option == 4)
            {
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9).Count() + 1;
            }
            else
            {
                // Id 17 is also left out of the count here because, in this same case, the leading
                // column already carries the cycle-time heading and seconds unit.
                cellHourlyTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9 && i.VariableRun_id != 17).Count() + 1;
            }

            #endregion

            #region Report Header

            // For method 0, a CCG that is effectively coordinated, with
            // networkoutput.Cycle_time_option 1, takes the network-optimum title. Otherwise,
            // outputsequence.Cycle_time_option 1, 4 or 0 picks one of three CCG titles, and any
            // other value leaves the title empty. Methods 1 to 3 each map to one resource.
            switch (analysis_method)
            {
                case 0:
                    if (NetworkCCG != null && NetworkCCG.IsEffectiveCoordinated && networkoutput.Cycle_time_option == 1)
                    {
                        analysisReportTitle = (TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string);
                    }
                    else if (NetworkCCG != null && outputsequence != null)
                    {
                        // outputsequence is checked for null here, like the other tests on it in
                        // this method.
                        if (outputsequence.Cycle_time_option == 1) analysisReportTitle = (TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string);
                        else if (outputsequence.Cycle_time_option == 4) analysisReportTitle = (TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string);
                        else if (outputsequence.Cycle_time_option == 0) analysisReportTitle = (TryFindResource("reportVariableRunTitleCCGPracticalCycleTime") as string);
                    }
                    break;
                case 1:
                    analysisReportTitle = (TryFindResource("reportVariableRunTitleSensitivity") as string);
                    break;
                case 2:
                    analysisReportTitle = (TryFindResource("reportVariableRunTitleDesignLife") as string);
                    break;
                case 3:
                    analysisReportTitle = (TryFindResource("reportVariableRunTitleFlowScale") as string);
                    break;
                default:
                    break;
            }

            // Called after the base title is chosen but before the suffix, header cells, value
            // rows and footnote runs are appended. All later steps add with Add rather than
            // replacing collections, so they build on whatever state ClearReport leaves.
            ClearReport();

            // Only methods other than 0 get a suffix, chosen by networkresult.Option; an Option
            // matching none of the three values adds nothing. For example, method 3 with Option
            // Pedestrians joins the FlowScale title and the Pedestrians suffix. The combined text
            // is then the single argument passed to string.Format with the CCG hourly table title
            // resource.
            if (analysis_method != 0)
            {
                if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles) analysisReportTitle += (TryFindResource("reportVariableRunTitleVehicles") as string);
                else
                {
                    if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) analysisReportTitle += (TryFindResource("reportVariableRunTitlePersons") as string);
                    else
                    {
                        if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) analysisReportTitle += (TryFindResource("reportVariableRunTitlePedestrians") as string);
                    }
                }
            }

            (FindName("runHourlyTableTitle") as Run).Text = string.Format(TryFindResource("reportVariableRunCCGHourlyVariableTableTitle") as string, analysisReportTitle);

            #endregion

            #region Footnote table placement

            // The standard setting is looked up by report id 122 and fragment id 12201. It is used
            // only when no template fragment is set.
            bool footnotesVisibleStandard = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 122)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12201).FootnotesVisible;
            bool footnotesVisibleTemplate = (UserRepTemplateReportFragment != null) ? UserRepTemplateReportFragment.FootnotesVisible.Value : false;
            // When UserRepTemplateReportFragment is set, its FootnotesVisible value wins;
            // otherwise the standard setting decides. The same flag decides at the end whether the
            // description and notes are written or cleared.
            bool cbRepTemplateFootnotesVisible = (UserRepTemplateReportFragment != null) ? footnotesVisibleTemplate : footnotesVisibleStandard;

            // The footnote table is put back into the hourly section only if it is detached and
            // not already in that section. It is taken out of its parent section when footnotes
            // are hidden, so repeated calls do not duplicate it.
            if (cbRepTemplateFootnotesVisible)
            {
                if (tableHourlyTableFootNote.Parent == null && !sectionHourlyTable.Blocks.Contains(tableHourlyTableFootNote))
                {
                    sectionHourlyTable.Blocks.Add(tableHourlyTableFootNote);
                }
            }
            else
            {
                if (tableHourlyTableFootNote.Parent != null)
                {
                    // The parent is cast to Section, so the footnote table is expected to sit
                    // directly in a Section's Blocks. Removing it there leaves Parent null, which
                    // is what the show branch tests before adding it back on a later call.
                    Section parentSection = (Section)tableHourlyTableFootNote.Parent;
                    if (parentSection != null && parentSection.Blocks.Contains(tableHourlyTableFootNote))
                    {
                        parentSection.Blocks.Remove(tableHourlyTableFootNote);
                    }
                }
            }

            #endregion

            // Each unit string is read with "as string", so a missing or non-string resource
            // yields null rather than throwing.
            string Unit_veh, Unit_veh_hour, Unit_vehhour_hour, Unit_vehdist_hour;
            string Unit_ped_hour, Unit_pedhour_hour, Unit_peddist_hour;
            string Unit_pers_hour, Unit_personhour_hour, Unit_persdist_hour;
            string Unit_sec, Unit_percentage, Unit_queuedist, Unit_cost, Unit_kg, Unit_speed, Unit_fuel;

            #region Populate units

            Unit_veh = TryFindResource("unitstring_Veh") as string;
            TryFindResource("unitstring_Per_Veh");
            Unit_veh_hour = TryFindResource("unitstring_Veh_H") as string;
            Unit_vehhour_hour = TryFindResource("unitstring_VehH_H") as string;
            // The distance, speed, fuel and queue-distance units start null. They are filled by
            // whichever unit-system branch runs below, so they are set before any header uses
            // them.
            Unit_vehdist_hour = null;
            TryFindResource("unitstring_Veh_Y");
            TryFindResource("unitstring_VehH_Y");
            TryFindResource("unitstring_Per_Ped");
            Unit_ped_hour = TryFindResource("unitstring_Ped_H") as string;
            Unit_pedhour_hour = TryFindResource("unitstring_PedH_H") as string;
            Unit_peddist_hour = null;
            TryFindResource("unitstring_Ped_Y");
            TryFindResource("unitstring_PedH_Y");
            TryFindResource("unitstring_Per_Pers");
            Unit_pers_hour = TryFindResource("unitstring_Pers_H") as string;
            Unit_personhour_hour = TryFindResource("unitstring_PersH_H") as string;
            Unit_persdist_hour = null;
            TryFindResource("unitstring_Pers_Y");
            TryFindResource("unitstring_PersH_Y");
            Unit_sec = TryFindResource("unitstring_Sec") as string;
            Unit_percentage = TryFindResource("unitstring_Percentage") as string;
            Unit_queuedist = null;
            // The cost unit resource is a format string that receives Network.CostUnit, so the
            // currency label in the cost column heading comes from the network.
            Unit_cost = string.Format((TryFindResource("unitstring_Dollar_H") as string), Network.CostUnit);
            Unit_kg = TryFindResource("unitstring_Kg_H") as string;
            Unit_speed = null;
            Unit_fuel = null;
            string.Format((TryFindResource("unitstring_Dollar_Y") as string), Network.CostUnit);
            TryFindResource("unitstring_Kg_Y");

            #endregion

            // Networks whose Units equal enumUnits.US take the Ft, Mph, Gal_H and Mile-per-hour
            // resources. Every other Units value, not only one particular metric value, takes the
            // M, Km_H, L_H and Km-per-hour resources.
            if (Network.Units == (int)enumUnits.US)
            {
                #region Populate imperial units

                Unit_queuedist = TryFindResource("unitstring_Ft") as string;
                Unit_speed = TryFindResource("unitstring_Mph") as string;
                Unit_fuel = TryFindResource("unitstring_Gal_H") as string;
                Unit_vehdist_hour = TryFindResource("unitstring_VehMile_H") as string;
                Unit_peddist_hour = TryFindResource("unitstring_PedMile_H") as string;
                Unit_persdist_hour = TryFindResource("unitstring_PersMile_H") as string;
                TryFindResource("unitstring_Mi_Y");
                TryFindResource("unitstring_Gal_Y");
                TryFindResource("unitstring_VehMile_Y");
                TryFindResource("unitstring_PedMile_Y");
                TryFindResource("unitstring_PersMile_Y");

                #endregion
            }
            else
            {
                #region Populate metric units

                Unit_queuedist = TryFindResource("unitstring_M") as string;
                Unit_speed = TryFindResource("unitstring_Km_H") as string;
                Unit_fuel = TryFindResource("unitstring_L_H") as string;
                Unit_vehdist_hour = TryFindResource("unitstring_VehKm_H") as string;
                Unit_peddist_hour = TryFindResource("unitstring_PedKm_H") as string;
                Unit_persdist_hour = TryFindResource("unitstring_PersKm_H") as string;
                TryFindResource("unitstring_Km_Y");
                TryFindResource("unitstring_L_Y");
                TryFindResource("unitstring_VehKm_Y");
                TryFindResource("unitstring_PedKm_Y");
                TryFindResource("unitstring_PersKm_Y");

                #endregion
            }

            #region Add columns and prepare titles

            // The leading column holds each tuple's X_value. Its heading and unit depend on the
            // method: percentage for methods 1 and 3, no unit for method 2, and percentage or
            // seconds for method 0. Methods outside 0 to 3 get no leading column, so their header
            // and value rows start with the first variable column.
            if (analysis_method == 1)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_percentage, TextAlignment.Left, 0, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
            }
            else if (analysis_method == 2)
            {
                // Method 2 shows the year heading with an empty unit cell, which keeps the unit
                // row the same width as the heading row.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
            }
            else if (analysis_method == 3)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_percentage, TextAlignment.Left, 0, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
            }
            else if (analysis_method == 0)
            {
                // This is the same test used for the title span and for the X_value format in the
                // rows. When it holds, the leading column uses the param-scale heading, a
                // percentage unit and F1 values. Otherwise it uses the cycle-time heading, seconds
                // and F0 values.
                if (networkoutput.Single_ccg == 1 && outputsequence != null && outputsequence.Cycle_time_option == 4)
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_percentage, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
                else
                {
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0, false));
                    rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_sec, TextAlignment.Left, 0, true));
                    rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                }
            }

            // The id 17 cycle-time column appears only when id 17 is visible and either the method
            // is not 0 or outputsequence.Cycle_time_option is 4. The row block repeats this exact
            // condition, so each row has one cell per heading. FirstOrDefault returns null when no
            // option has the id, so Options_VariableRuns needs an entry for every id tested here.
            if ((analysis_method != 0 || (outputsequence != null && outputsequence.Cycle_time_option == 4))
                && UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Right, 17, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_sec, TextAlignment.Right, 17, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(17, HorizontalAlignment.Right));
            }

            // Each variable block adds exactly three cells, one to each of rowTableHeader,
            // rowTableHeaderUnit and rowTableHeaderSort, all with the same id, so the three header
            // rows stay the same width. Every block after this one is aligned right, while the
            // leading column is aligned left.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, 10, false));
                // Under method 0, flow units are always Unit_pers_hour. Otherwise the unit follows
                // networkresult.Option, and any Option other than Pedestrians or Persons falls
                // back to Unit_veh_hour. For example, method 2 with Option Persons gives
                // Unit_pers_hour.
                if (analysis_method == 0) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pers_hour, TextAlignment.Right, 10, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_ped_hour, TextAlignment.Right, 10, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pers_hour, TextAlignment.Right, 10, true));
                else rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_veh_hour, TextAlignment.Right, 10, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(10, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, 19, false));
                // The arrival-flow unit uses the same choice as the demand-flow column.
                if (analysis_method == 0) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pers_hour, TextAlignment.Right, 19, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_ped_hour, TextAlignment.Right, 19, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pers_hour, TextAlignment.Right, 19, true));
                else rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_veh_hour, TextAlignment.Right, 19, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(19, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatn") as string, TextAlignment.Right, 7, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 7, true));
                // This is the first run this method adds to paragHourlyTableFootNote, so it is
                // added without a leading line break.
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(7, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayWorstMov") as string, TextAlignment.Right, 1, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_sec, TextAlignment.Right, 1, true));
                // A LineBreak goes before this note only when the paragraph already holds inlines,
                // such as the degree-of-saturation note. This keeps the paragraph from starting
                // with an empty line.
                if (paragHourlyTableFootNote.Inlines.Count > 0) paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDelayWorstMovNote") as string));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(1, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
            {
                // Only the heading depends on Is_geometric_delay_excluded; the row cell shows
                // Delay_control_average either way.
                if (NetworkCCG.Network.Is_geometric_delay_excluded)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgStopline") as string, TextAlignment.Right, 2, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgControl") as string, TextAlignment.Right, 2, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_sec, TextAlignment.Right, 2, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(2, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
            {
                // The pedestrian LOS heading is used only for methods other than 0 with Option
                // Pedestrians. That is the same case in which the row shows Level_of_service_ped.
                if (analysis_method != 0 && networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfServicePed") as string, TextAlignment.Right, 21, false));
                else
                    rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfService") as string, TextAlignment.Right, 21, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 21, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(21, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
            {
                // Network.Percentile_queue is formatted into the heading, and
                // Percentile_queue_option 2 selects the _Avg variant of the resource. The unit is
                // Unit_veh, with no per-hour part.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format(Network.Percentile_queue_option == 2 ? TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh_Avg") as string : TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh") as string, Network.Percentile_queue), TextAlignment.Right, 3, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_veh, TextAlignment.Right, 3, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(3, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
            {
                // Uses the same heading rule as id 3, with Unit_queuedist taken from the
                // unit-system branch above.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format(Network.Percentile_queue_option == 2 ? TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt_Avg") as string : TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt") as string, Network.Percentile_queue), TextAlignment.Right, 18, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_queuedist, TextAlignment.Right, 18, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(18, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderStopRatePersons") as string, TextAlignment.Right, 4, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 4, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(4, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderPerformanceIndexPersons") as string, TextAlignment.Right, 5, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 5, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(5, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
            {
                // The travel-speed heading follows the same grouping as the flow units. Method 0
                // and Option Persons get the person heading, Pedestrians gets the pedestrian
                // heading, and anything else gets the vehicle heading. The unit is always
                // Unit_speed.
                if (analysis_method == 0) rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, 6, false));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPeds") as string, TextAlignment.Right, 6, false));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedPers") as string, TextAlignment.Right, 6, false));
                else rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelSpeedVeh") as string, TextAlignment.Right, 6, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_speed, TextAlignment.Right, 6, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(6, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderSpeedEfficiency") as string, TextAlignment.Right, 20, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 20, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(20, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, 22, false));
                // Total delay uses the hour-per-hour units, chosen by the same rule as the flows:
                // person units for method 0, then by Option, with vehicles as the fallback.
                if (analysis_method == 0) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_personhour_hour, TextAlignment.Right, 22, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pedhour_hour, TextAlignment.Right, 22, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_personhour_hour, TextAlignment.Right, 22, true));
                else rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_vehhour_hour, TextAlignment.Right, 22, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(22, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, 23, false));
                // Effective stops reuse the per-hour flow units with the same selection rule.
                if (analysis_method == 0) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pers_hour, TextAlignment.Right, 23, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_ped_hour, TextAlignment.Right, 23, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pers_hour, TextAlignment.Right, 23, true));
                else rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_veh_hour, TextAlignment.Right, 23, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(23, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, 24, false));
                // Travel distance uses the distance-per-hour units, which the US or other unit
                // branch has already set.
                if (analysis_method == 0) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_persdist_hour, TextAlignment.Right, 24, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_peddist_hour, TextAlignment.Right, 24, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_persdist_hour, TextAlignment.Right, 24, true));
                else rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_vehdist_hour, TextAlignment.Right, 24, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(24, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, 25, false));
                // Travel time shares the hour-per-hour units with total delay.
                if (analysis_method == 0) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_personhour_hour, TextAlignment.Right, 25, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_pedhour_hour, TextAlignment.Right, 25, true));
                else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_personhour_hour, TextAlignment.Right, 25, true));
                else rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_vehhour_hour, TextAlignment.Right, 25, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(25, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
            {
                // Cost, fuel and the four emission columns each use one fixed unit, whatever the
                // method or Option; the four emission columns share Unit_kg.
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, 11, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_cost, TextAlignment.Right, 11, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, 12, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_fuel, TextAlignment.Right, 12, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, 13, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_kg, TextAlignment.Right, 13, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, 14, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_kg, TextAlignment.Right, 14, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, 15, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_kg, TextAlignment.Right, 15, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
            {
                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, 16, false));
                rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(Unit_kg, TextAlignment.Right, 16, true));
                rowTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
            }

            #endregion

            #region Add rows for variables

            // Tuples are ordered by the value GetFieldByVariableIDForNetwork returns for
            // SortField. SortAscending equal to true sorts ascending, and any other value sorts
            // descending. OrderBy and OrderByDescending are stable, so tuples with equal keys keep
            // their order from Output_graph_tuples. The ordering runs when the foreach enumerates
            // it.
            IOrderedEnumerable<Output_graph_tuple> outputGraphs;
            if (SortAscending == true)
                outputGraphs = outputset.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(SortField, Network));
            else
                outputGraphs = outputset.Output_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(SortField, Network));

            // Each tuple becomes one row. The blocks test ids in the same order as the header
            // blocks (17, 10, 19, 7, 1, 2, 21, 3, 18, 4, 5, 6, 20, 22, 23, 24, 25, 11, 12, 13, 14,
            // 15, 16), and each visible block adds exactly one cell. A block moved or removed here
            // must be matched in the header section.
            foreach (Output_graph_tuple g in outputGraphs)
            {
                TableRow rowHourly = new TableRow();

                // X_value precision follows the leading heading. It is F1 for methods 1 and 3 and
                // for the method 0 case with Cycle_time_option 4, and F0 for method 2 and other
                // method 0 cases. For example, 112.46 under method 1 shows "112.5", and 90.0 under
                // method 0 shows "90".
                if (analysis_method == 1) rowHourly.Cells.Add(createValueCell(g.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (analysis_method == 2) rowHourly.Cells.Add(createValueCell(g.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (analysis_method == 3) rowHourly.Cells.Add(createValueCell(g.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (analysis_method == 0)
                {
                    if (networkoutput.Single_ccg == 1 && outputsequence != null && outputsequence.Cycle_time_option == 4)
                        rowHourly.Cells.Add(createValueCell(g.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    else
                        rowHourly.Cells.Add(createValueCell(g.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }

                // This condition must stay identical to the header test for id 17; otherwise every
                // later cell in the row sits one column away from its heading.
                if ((analysis_method != 0 || (outputsequence != null && outputsequence.Cycle_time_option == 4))
                    && UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 17).Visible)
                {
                    // Cycle time is shown without decimals; for example, 87.6 becomes "88".
                    rowHourly.Cells.Add(createValueCell(g.Cycle_time.ToString("F0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                {
                    // Flow totals are shown without decimals, so 1234.6 becomes "1235".
                    rowHourly.Cells.Add(createValueCell(g.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                {
                    rowHourly.Cells.Add(createValueCell(g.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 7).Visible)
                {
                    // Outside method 0 with Option Persons, a "-" stands in place of Deg_satn so
                    // the cell count is kept. In every other case Deg_satn is shown with three
                    // decimals, so 0.8765 becomes "0.877".
                    if (analysis_method != 0 && networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 1).Visible)
                {
                    // The worst-movement delay and the average delay below both use one decimal,
                    // under any method or Option.
                    rowHourly.Cells.Add(createValueCell(g.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 2).Visible)
                {
                    rowHourly.Cells.Add(createValueCell(g.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 21).Visible)
                {
                    // Outside method 0, Option Persons gets "-" and Option Pedestrians gets the
                    // pedestrian level. Every other case, including all of method 0, gets the
                    // vehicle level. LOStoStr turns the stored level into the text shown.
                    if (analysis_method != 0 && networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else if (analysis_method != 0 && networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowHourly.Cells.Add(createValueCell(LOStoStr(g.Level_of_service_ped), enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(LOStoStr(g.Level_of_service_veh), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 3).Visible)
                {
                    // Back-of-queue values are shown for method 0 and, outside it, only when
                    // Option is neither Pedestrians nor Persons. The "-" keeps the column filled
                    // in the other cases.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Queue_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 18).Visible)
                {
                    // The queue-distance cell follows the same dash rule as the queue count.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Queue_dist_maxback_percentile.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 4).Visible)
                {
                    // Stop rate uses two decimals, and performance index and travel speed one
                    // each, with no dash case for any method or Option.
                    rowHourly.Cells.Add(createValueCell(g.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 5).Visible)
                {
                    rowHourly.Cells.Add(createValueCell(g.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 6).Visible)
                {
                    rowHourly.Cells.Add(createValueCell(g.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 20).Visible)
                {
                    // Speed efficiency follows the queue-column dash rule and uses two decimals,
                    // so 0.456 shows "0.46".
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.SpeedEfficiency.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    // For the total columns, the field is picked by group. Method 0 and Option
                    // Persons use person fields, Vehicles uses vehicle fields, and Pedestrians
                    // uses pedestrian fields. A "-" appears when Option matches none of them.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles) rowHourly.Cells.Add(createValueCell(g.Delay_control_total_veh.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell(g.Delay_control_total_person.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowHourly.Cells.Add(createValueCell(g.Delay_control_total_ped.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    // Total stops use the same group rule, with no decimals.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles) rowHourly.Cells.Add(createValueCell(g.Total_stops_veh.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell(g.Total_stops_person.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowHourly.Cells.Add(createValueCell(g.Total_stops_ped.ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    // Travel distance totals use the same group rule, with one decimal.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles) rowHourly.Cells.Add(createValueCell(g.Travel_dist_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell(g.Travel_dist_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowHourly.Cells.Add(createValueCell(g.Travel_dist_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    // Travel time totals use the same group rule, with one decimal.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles) rowHourly.Cells.Add(createValueCell(g.Travel_time_total_veh.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell(g.Travel_time_total_person.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians) rowHourly.Cells.Add(createValueCell(g.Travel_time_total_ped.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                {
                    // Operating cost is shown under every method and Option with two decimals; it
                    // has no dash case.
                    rowHourly.Cells.Add(createValueCell(g.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    // Fuel and the emission columns follow the queue-column dash rule. Precision
                    // varies by column: F1 for fuel and carbon dioxide, F2 for carbon monoxide,
                    // and F3 for hydrocarbons and NOx.
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Fuel_consumption_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Carbon_dioxide_total.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Carbon_monoxide_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Hydrocarbons_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    if (analysis_method == 0) rowHourly.Cells.Add(createValueCell(g.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                    else if (networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || networkresult.Option == (int)enumSINetworkAnalysisResultOptions.Persons) rowHourly.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else rowHourly.Cells.Add(createValueCell(g.Nox_total.ToString("F3"), enumSITableCellSuperscript.Superscript));
                }

                // The finished row is appended to tablerowgroupHourly, so the table keeps the sort
                // order.
                tablerowgroupHourly.Rows.Add(rowHourly);
            }

            #endregion

            #region Persons note

            // The persons note is added for method 0 when either Network.HasNoCoordinatedSiteorCCG
            // is false and networkoutput.Cycle_time_option is 1, or networkoutput.Single_ccg is 1.
            if (analysis_method == 0
                && ((!Network.HasNoCoordinatedSiteorCCG && networkoutput.Cycle_time_option == 1) || networkoutput.Single_ccg == 1))
            {
                // Two LineBreaks leave a blank line between earlier notes and this one. With no
                // earlier notes, this note starts the paragraph.
                if (paragHourlyTableFootNote.Inlines.Count > 0)
                {
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                    paragHourlyTableFootNote.Inlines.Add(new LineBreak());
                }
                paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderPersons") as string));
            }

            #endregion

            // The footer gets one cell built from networkoutput and outputsequence; outputsequence
            // may still be null at this point.
            rowHourlyFooter.Cells.Add(createValueCellHourlyFooter(networkoutput, outputsequence));
            // Runs after the loop, so every value row is already in tablerowgroupHourly when the
            // padding is applied.
            applyRowLeftRightPadding(tablerowgroupHourly);

            // With footnotes shown, the description, the missing-parameters note and the
            // no-options text are filled. With them hidden, the LOS description rows and the note
            // text are cleared, so nothing from an earlier call remains.
            if (cbRepTemplateFootnotesVisible)
            {
                generateReportDescription();
                runNoteMissingParamsSite.Text = TryFindResource("reportVariableRunMissingParamsNoteNetworkCCG") as string;
                paraNoOptions.Inlines.Clear();

                // Under methods 0 to 3 the leading header cell is always present, so more than one
                // cell means at least one variable column. The early return then skips the
                // no-options message, which has just been cleared.
                if (rowTableHeader.Cells.Count > 1) return;

                // Reached when no variable column was added, so the empty table is explained by
                // the no-options text.
                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
            else
            {
                rowgroupLOSMethodDescrip.Rows.Clear();
                // The note is set to an empty string rather than left alone, so text from an
                // earlier call with footnotes shown disappears.
                runNoteMissingParamsSite.Text = "";
                paraNoOptions.Inlines.Clear();
            }
        }
    }
}
