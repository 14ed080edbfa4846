/*
 * Builds a WPF FlowDocument table of annual totals for each variable-run result of one network
 * site, rebuilding it whenever the site, its output set, the sort settings, the report template or
 * the user's variable-run visibility options change. CreateReport is the single builder: it clears
 * the header, body and footer rows, picks a title from the analysis method, adds a header column
 * for each visible variable run and fills one body row per output graph tuple. Each body value is
 * an hourly total multiplied by the network's hours per year. Header columns and body cells are
 * added in the same fixed order, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Generates a FlowDocument to display Network Site variable run annual values
    /// </summary>
    public partial class NetworkSiteVariableRunAnnualFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Variable-run IDs that this table can show as columns. Their visible count sizes the
        /// title and hours-per-year cells, and each ID has a matching header block and body cell
        /// block in CreateReport.
        /// </summary>
        private static readonly int[] AnnualVariableRunIds = { 10, 11, 12, 13, 14, 15, 16, 19, 22, 23, 24, 25 };

        public NetworkSiteVariableRunAnnualFlowDoc()
        {
            InitializeComponent();
            // Sort field 0 is the first (X value) column, because AddAnnualHeader passes 0 for
            // that column. The table therefore starts sorted by X value, ascending.
            SortField = 0;
            SortAscending = true;
        }

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Any change of sort column or direction rebuilds the whole table, because rows are
            // re-ordered only while they are created.
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Restyles the title row and paragraph with the brush and style that the base class
            // gives for the current site output option.
            trVariable.Background= GetSiteOutputOptionBrush();
            paraVariable.Style = GetSiteOutputOptionParaStyle();
        }

        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            // Raised through a static event when the user changes which variable runs are visible,
            // so the columns are rebuilt to match.
            CreateReport();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }
        
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a Network, CreateReport would return at once anyway, so the rebuild is
            // skipped here.
            if (Network == null)
            {
                return;
            }

            CreateDocumentContent();
        }

        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);

            // Handlers are removed from the static settings event and from the previous site
            // before they are added again. Without this, each site change would add another
            // subscription, the report would rebuild several times, and the old site would keep
            // this document alive.
            if (args.OldValue != null)
            {
              UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
              (args.OldValue as SI.Data.NetworkSite).OutputsetChanged -= NwSite_OutputsetChanged;
            }

            // When the site is cleared, both handlers stay detached and the existing table content
            // is left as it is.
            if (NetworkSite == null)
            {
                return;
            }

            UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
            NetworkSite.OutputsetChanged += NwSite_OutputsetChanged;
            CreateReport();
        }

        private void NwSite_OutputsetChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Invoke runs CreateReport synchronously on this document's dispatcher thread,
                // whatever thread raised OutputsetChanged, because it modifies FlowDocument
                // elements. Any exception thrown while rebuilding is swallowed here.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(
                                                                                                  () =>
                                                                                                  { CreateReport(); }));
            }

            catch (Exception)
            {
              // ignored
            }
        }

        protected override void CreateDocumentContent()
        {
            // The base class's content request is served by the same full rebuild.
            CreateReport();
        }

        /// <summary>
        /// Empties all three header rows, the body row group and the footer. CreateReport calls
        /// this before adding anything, so repeated rebuilds do not accumulate cells. paraNoOptions
        /// is reset separately at the end of CreateReport.
        /// </summary>
        public void ClearReport()
        {
            rowAnnualTableHeader.Cells.Clear();
            rowAnnualTableHeaderUnit.Cells.Clear();
            rowAnnualTableHeaderSort.Cells.Clear();
            tablerowgroupAnnual.Rows.Clear();
            rowAnnualFooter.Cells.Clear();
        }

        /// <summary>
        /// The settings list must contain an entry for the ID. FirstOrDefault otherwise returns
        /// null, and reading Visible on it would throw.
        /// </summary>
        private static bool IsVariableRunVisible(int variableRunId)
        {
            return UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == variableRunId).Visible;
        }

        /// <summary>
        /// Only IDs in AnnualVariableRunIds count, so visible settings for other variable runs do
        /// not widen the table.
        /// </summary>
        private static int GetVisibleVariableRunCount()
        {
            return UserSettingsManager.Options_VariableRuns.Count(i => i.Visible && AnnualVariableRunIds.Contains(i.VariableRun_id));
        }

        /// <summary>
        /// Adds one column's cells to the name, unit and sort-arrow header rows at once, keeping
        /// the three rows the same length. The sortField value is the ID that SortField takes when
        /// the column is chosen for sorting.
        /// </summary>
        private void AddAnnualHeader(string header, string unit, int sortField, TextAlignment alignment, HorizontalAlignment arrowAlignment)
        {
            rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(header, alignment, sortField, false));
            rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unit, alignment, sortField, true));
            rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, arrowAlignment));
        }

        public void CreateReport()
        {
            // Returns without clearing when the network, its output, the site or the site's Site
            // is missing, so the previous content stays on screen.
            if (Network == null || Network.NetworkOutput == null) { return; }

            NetworkOutput nwo = Network.NetworkOutput;

            if (NetworkSite is null) { return; }

            Site site = NetworkSite.Site;
            if (site == null) { return; }

            string variableTitle = "";
            runHoursPerYear.Text = NetworkSite.Network.HoursPerYear.ToString();

            // One cell per visible variable run plus one for the X value column. For example, 3
            // visible runs give a span of 4.
            cellAnnualTableTitle.ColumnSpan = GetVisibleVariableRunCount() + 1;
            cellAnnualHoursPerYear.ColumnSpan = GetVisibleVariableRunCount() + 1;

            // Clearing happens after the spans are set but before the output-set check, so a site
            // without an output set ends up with an empty table.
            ClearReport();

            if (NetworkSite.SiteOutputset is null) { return; }

            Outputset outputset = NetworkSite.SiteOutputset;
            Output_sequence oseq = outputset.CurrentOutputSequence;
            NetworkResultTarget networkTargetResult = Network.NetworkResultTarget_DemandSensitivity;
            int analysisMethod = nwo.Analysis_method;

            // The title depends on the analysis method. Method 0 picks network or site, practical
            // or optimum cycle time, from CoordinatedOption and the relevant cycle-time option.
            // Methods 1 to 3 each have a fixed title, and any other value leaves the title empty.
            switch (analysisMethod)
            {
                case 0:
                    if (NetworkSite.CoordinatedOption == 1 && nwo.Cycle_time_option == 0)
                    {
                        variableTitle = TryFindResource("reportVariableRunTitleNetworkPracticalCycleTime") as string;
                    }
                    else if (NetworkSite.CoordinatedOption == 1)
                    {
                        variableTitle = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    }
                    else if (NetworkSite.CoordinatedOption == 2 && oseq != null && oseq.Cycle_time_option == 0)
                    {
                        variableTitle = TryFindResource("reportVariableRunTitleNetworkSitePracticalCycleTime") as string;
                    }
                    else
                    {
                        variableTitle = TryFindResource("reportVariableRunTitleNetworkSiteOptimumCycleTime") as string;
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

                default: break;
            }

            // Reads the standard footnote flag from report 122, fragment 12202. A user report
            // template fragment, when present, overrides it, and its FootnotesVisible must then
            // have a value.
            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 122)
                                                                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12202)
                                                                .FootnotesVisible;

            var FootnotesVisible = UserRepTemplateReportFragment != null
                                       ? UserRepTemplateReportFragment.FootnotesVisible.Value
                                       : standardFootnotesVisible;

            // The vehicles, persons or pedestrians suffix is only added for methods other than 0.
            // Method 0 always reports person values, as TargetUnit and TargetValueCell show.
            if (analysisMethod != 0)
            {
                if (networkTargetResult.Option == 1)
                {
                    variableTitle += TryFindResource("reportVariableRunTitleVehicles") as string;
                }
                else if (networkTargetResult.Option == 3)
                {
                    variableTitle += TryFindResource("reportVariableRunTitlePersons") as string;
                }
                else if (networkTargetResult.Option == 2)
                {
                    variableTitle += TryFindResource("reportVariableRunTitlePedestrians") as string;
                }
            }

            // The table-title resource is used as a format string with the chosen variable title
            // as its argument.
            runAnnualTableTitle.Text = string.Format(TryFindResource("reportVariableRunSiteAnnualVariableTableTitle") as string, variableTitle);

            string unitstring_Yveh = TryFindResource("unitstring_Veh_Y") as string;
            string unitstring_Yvehse = TryFindResource("unitstring_VehH_Y") as string;
            string unitstring_Yvm = null;

            string unitstring_YPed = TryFindResource("unitstring_Ped_Y") as string;
            string unitstring_YPedse = TryFindResource("unitstring_PedH_Y") as string;
            string unitstring_YPm = null;

            string unitstring_YPers = TryFindResource("unitstring_Pers_Y") as string;
            string unitstring_YPersse = TryFindResource("unitstring_PersH_Y") as string;
            string unitstring_YPrs = null;

            string unitStringSec = TryFindResource("unitstring_Sec") as string;

            string unitstring_FlowScalePC = TryFindResource("unitstring_Percentage") as string;

            // The network's cost unit is formatted into the per-year cost unit string.
            string unitstring_DolIny = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string unitstring_KgInY = TryFindResource("unitstring_Kg_Y") as string;

            string unitstring_LiY = null;

            // Units value 1 selects gallons and miles. Any other value selects litres and
            // kilometres.
            if (site.Units == 1)
            {
                unitstring_LiY = TryFindResource("unitstring_Gal_Y") as string;
                unitstring_Yvm = TryFindResource("unitstring_VehMile_Y") as string;
                unitstring_YPm = TryFindResource("unitstring_PedMile_Y") as string;
                unitstring_YPrs = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                unitstring_LiY = TryFindResource("unitstring_L_Y") as string;
                unitstring_Yvm = TryFindResource("unitstring_VehKm_Y") as string;
                unitstring_YPm = TryFindResource("unitstring_PedKm_Y") as string;
                unitstring_YPrs = TryFindResource("unitstring_PersKm_Y") as string;
            }

            float hoursPerYear = Network.HoursPerYear;

            const enumSITableCellSuperscript Superscript = enumSITableCellSuperscript.Superscript;

            // Picks the unit for a target-dependent column. Method 0 or target option 3 gives
            // persons, option 2 gives pedestrians, and anything else gives vehicles.
            string TargetUnit(string persons, string pedestrians, string vehicles)
            {
                if (analysisMethod == 0 || networkTargetResult.Option == 3)
                {
                    return persons;
                }

                return networkTargetResult.Option == 2 ? pedestrians : vehicles;
            }

            // Picks the value for the same target as TargetUnit and scales it to a year, formatted
            // "F0" without group separators. For example, a person total of 12.4 per hour with
            // 3000 hours per year shows as 37200. Target options other than 1, 2 or 3 outside
            // method 0 show a dash.
            TableCell TargetValueCell(float persons, float pedestrians, float vehicles)
            {
                if (analysisMethod == 0 || networkTargetResult.Option == 3)
                {
                    return createValueCell((persons * hoursPerYear).ToString("F0"), Superscript);
                }

                if (networkTargetResult.Option == 1)
                {
                    return createValueCell((vehicles * hoursPerYear).ToString("F0"), Superscript);
                }

                if (networkTargetResult.Option == 2)
                {
                    return createValueCell((pedestrians * hoursPerYear).ToString("F0"), Superscript);
                }

                return createValueCell("-", Superscript);
            }

            // Vehicle-only columns (fuel and emissions) show a dash when a non-zero method targets
            // pedestrians or persons. Otherwise they show the annual value formatted "N0", with
            // group separators.
            TableCell VehicleValueCell(float vehicles)
            {
                if (analysisMethod != 0 && (networkTargetResult.Option == 2 || networkTargetResult.Option == 3))
                {
                    return createValueCell("-", Superscript);
                }

                return createValueCell((vehicles * hoursPerYear).ToString("N0"), Superscript);
            }

            // The first column is always added and holds each tuple's X value. Its header and unit
            // follow the analysis method: parameter scale, year, flow scale, or cycle time in
            // seconds for method 0 and any other value.
            if (analysisMethod == 1)
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, unitstring_FlowScalePC, 0, TextAlignment.Left, HorizontalAlignment.Left);
            }
            else if (analysisMethod == 2)
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderYear") as string, string.Empty, 0, TextAlignment.Left, HorizontalAlignment.Left);
            }
            else if (analysisMethod == 3)
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, unitstring_FlowScalePC, 0, TextAlignment.Left, HorizontalAlignment.Left);
            }
            else
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, unitStringSec, 0, TextAlignment.Left, HorizontalAlignment.Left);
            }

            // Columns follow a fixed order: 10, 19, 22, 23, 24, 25, 11, 12, 13, 14, 15, 16. The
            // body loop below adds cells in this same order and under the same visibility checks.
            if (IsVariableRunVisible(10))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TargetUnit(unitstring_YPers, unitstring_YPed, unitstring_Yveh), 10, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(19))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TargetUnit(unitstring_YPers, unitstring_YPed, unitstring_Yveh), 19, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(22))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TargetUnit(unitstring_YPersse, unitstring_YPedse, unitstring_Yvehse), 22, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(23))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TargetUnit(unitstring_YPers, unitstring_YPed, unitstring_Yveh), 23, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(24))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TargetUnit(unitstring_YPrs, unitstring_YPm, unitstring_Yvm), 24, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(25))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TargetUnit(unitstring_YPersse, unitstring_YPedse, unitstring_Yvehse), 25, TextAlignment.Right, HorizontalAlignment.Right);
            }

            // From here on, columns use fixed units (cost, fuel volume, emission mass) rather than
            // the target-dependent units.
            if (IsVariableRunVisible(11))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, unitstring_DolIny, 11, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(12))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, unitstring_LiY, 12, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(13))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, unitstring_KgInY, 13, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(14))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, unitstring_KgInY, 14, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(15))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, unitstring_KgInY, 15, TextAlignment.Right, HorizontalAlignment.Right);
            }

            if (IsVariableRunVisible(16))
            {
                AddAnnualHeader(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, unitstring_KgInY, 16, TextAlignment.Right, HorizontalAlignment.Right);
            }

            // LINQ ordering is deferred, so only the ordering assigned last is evaluated when the
            // loop enumerates it. A null SortAscending counts as false and keeps the descending
            // order.
            IOrderedEnumerable<Output_graph_tuple> otup_network = outputset.Output_graph_tuples.OrderByDescending(g => { return g.GetFieldByVariableIDForNetwork(SortField, Network); });

            if (SortAscending.GetValueOrDefault())
            {
                otup_network = outputset.Output_graph_tuples.OrderBy(g => { return g.GetFieldByVariableIDForNetwork(SortField, Network); });
            }

            foreach (Output_graph_tuple ogt in otup_network)
            {
                TableRow row = new TableRow();

                // Methods 1 and 3 show the X value with one decimal, others with none. For
                // example, 95.25 shows as "95.3" or "95".
                if (analysisMethod == 1 || analysisMethod == 3)
                {
                    row.Cells.Add(createValueCell(ogt.X_value.ToString("F1"), TextAlignment.Left, Superscript));
                }
                else
                {
                    row.Cells.Add(createValueCell(ogt.X_value.ToString("F0"), TextAlignment.Left, Superscript));
                }

                if (IsVariableRunVisible(10))
                {
                    // Demand flow, arrival flow and operating cost are single totals, always
                    // multiplied by hours per year and formatted with group separators, whatever
                    // the target option.
                    row.Cells.Add(createValueCell((ogt.Demand_flow_total * hoursPerYear).ToString("N0"), Superscript));
                }

                if (IsVariableRunVisible(19))
                {
                    row.Cells.Add(createValueCell((ogt.Arrival_flow_total * hoursPerYear).ToString("N0"), Superscript));
                }

                if (IsVariableRunVisible(22))
                {
                    row.Cells.Add(TargetValueCell(ogt.Delay_control_total_person, ogt.Delay_control_total_ped, ogt.Delay_control_total_veh));
                }

                if (IsVariableRunVisible(23))
                {
                    row.Cells.Add(TargetValueCell(ogt.Total_stops_person, ogt.Total_stops_ped, ogt.Total_stops_veh));
                }

                if (IsVariableRunVisible(24))
                {
                    row.Cells.Add(TargetValueCell(ogt.Travel_dist_total_person, ogt.Travel_dist_total_ped, ogt.Travel_dist_total_veh));
                }

                if (IsVariableRunVisible(25))
                {
                    row.Cells.Add(TargetValueCell(ogt.Travel_time_total_person, ogt.Travel_time_total_ped, ogt.Travel_time_total_veh));
                }

                if (IsVariableRunVisible(11))
                {
                    row.Cells.Add(createValueCell((ogt.Operating_cost_total * hoursPerYear).ToString("N0"), Superscript));
                }

                if (IsVariableRunVisible(12))
                {
                    row.Cells.Add(VehicleValueCell(ogt.Fuel_consumption_total));
                }

                if (IsVariableRunVisible(13))
                {
                    row.Cells.Add(VehicleValueCell(ogt.Carbon_dioxide_total));
                }

                if (IsVariableRunVisible(14))
                {
                    row.Cells.Add(VehicleValueCell(ogt.Carbon_monoxide_total));
                }

                if (IsVariableRunVisible(15))
                {
                    row.Cells.Add(VehicleValueCell(ogt.Hydrocarbons_total));
                }

                if (IsVariableRunVisible(16))
                {
                    row.Cells.Add(VehicleValueCell(ogt.Nox_total));
                }

                // The row is only added after all its cells are built, and its cell count matches
                // the header rows built above.
                tablerowgroupAnnual.Rows.Add(row);
            }

            // The footer receives a single cell, added once per rebuild and after all body rows.
            rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());

            paraNoOptions.Inlines.Clear();

            // The header row always holds the X value column, so a count of 1 or less means none
            // of the twelve variable runs is visible. In that case the no-options note is shown,
            // but only when footnotes are enabled.
            if (FootnotesVisible && rowAnnualTableHeader.Cells.Count <= 1)
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
        }
    }
}
