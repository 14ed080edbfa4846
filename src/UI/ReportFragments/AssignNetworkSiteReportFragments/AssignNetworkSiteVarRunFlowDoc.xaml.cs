/*
 * Builds the annual results table of a WPF flow document for one network site's variable-run
 * output. It gives one body row per output tuple, a first column for the varied parameter, and one
 * more column per visible variable option. CreateReport does all the work in order: it checks the
 * scheme, output, site and output set, empties the table with ClearReport, writes the title and
 * the three header rows, then appends sorted value rows and a footer. Visible columns come from
 * UserSettingsManager.Options_VariableRuns, while units and values depend on the analysis method
 * and the demand-sensitivity target option. The property-changed overrides, the settings handler
 * and CreateDocumentContent all call CreateReport, so each change rebuilds the whole table.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;


namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteVariableRunAnnualFlowDoc : UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region Constructors

        /// <summary>
        /// Starts the report sorted by the first column in ascending order, so the first build
        /// lists rows by their varied parameter value.
        /// </summary>
        public AssignNetworkSiteVariableRunAnnualFlowDoc()
        {
            // Creates the named table rows, cells, runs and paragraphs from the XAML; the methods
            // below rely on them.
            InitializeComponent();
            // Zero is the variable id that CreateReport gives the first column's header and
            // sort-arrow cells, so this sorts by X_value. If these assignments raise the
            // property-changed overrides, CreateReport runs and returns early while no scheme or
            // site is set.
            SortField = 0;
            SortAscending = true;
        }

        #endregion
        #region Public methods

        /// <summary>
        /// Empties every row that CreateReport fills. CreateReport only appends cells and rows, so
        /// without this step each rebuild would add a second copy of every header column and data
        /// row.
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
        /// Rebuilds the whole annual table from the current scheme, site and user settings. Header
        /// cells and value cells are added under the same visibility checks and in the same
        /// variable order (10, 19, 22, 23, 24, 25, 11, 12, 13, 14, 15, 16), so each value lands
        /// under its own header. Keep the two sequences matched when adding or moving a column.
        /// </summary>
        public void CreateReport()
        {
            //Collect output files and check if new report should be created

            if (AssignScheme == null)
            {
                // This return, and the ones for a missing output, site or Site below, happen
                // before ClearReport. The table then keeps whatever it last showed.
                return;
            }

            if (AssignScheme.NetworkOutput == null)
            {
                return;
            }

            // Analysis_method on this output picks the title, the first column's header and
            // format, and whether the target option applies.
            NetworkOutput output = AssignScheme.NetworkOutput;
            string valueNA = TryFindResource("reportValueNAText") as string;

            if (NetworkSite == null)
            {
                return;
            }

            // Only the site's Units value is read from Site, to choose imperial or metric units
            // for fuel and distance.
            Site site = NetworkSite.Site;
            if (site == null)
            {
                return;
            }

            string title = "";
            // Shows the network's yearly hours in the document text. The same kind of figure
            // scales every per-hour value into a yearly one further down.
            runHoursPerYear.Text = NetworkSite.Network.HoursPerYear.ToString();

            // The title cell spans the first column plus one column per visible option among the
            // twelve ids the header can show. For example, with options 10, 22 and 11 visible the
            // count is 3, so the span is 4, which matches the four header cells built below.
            cellAnnualTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible &&
                (i.VariableRun_id == 10 || i.VariableRun_id == 11 || i.VariableRun_id == 12 || i.VariableRun_id == 13 ||
                 i.VariableRun_id == 14 || i.VariableRun_id == 15 || i.VariableRun_id == 16 || i.VariableRun_id == 19 ||
                 i.VariableRun_id == 22 || i.VariableRun_id == 23 || i.VariableRun_id == 24 || i.VariableRun_id == 25)) + 1;

            // Uses the same count as the title span so the hours-per-year cell stretches across
            // the full table width.
            cellAnnualHoursPerYear.ColumnSpan = UserSettingsManager.Options_VariableRuns.Count(i => i.Visible &&
                (i.VariableRun_id == 10 || i.VariableRun_id == 11 || i.VariableRun_id == 12 || i.VariableRun_id == 13 ||
                 i.VariableRun_id == 14 || i.VariableRun_id == 15 || i.VariableRun_id == 16 || i.VariableRun_id == 19 ||
                 i.VariableRun_id == 22 || i.VariableRun_id == 23 || i.VariableRun_id == 24 || i.VariableRun_id == 25)) + 1;

            // Clearing happens only after the early checks above and before the output-set check.
            // A site with no output set therefore ends with an empty table but updated column
            // spans.
            ClearReport();

            // The output set is looked up twice, once for this null check and again on the next
            // line.
            if (AssignScheme.GetNetworkSiteOutputset(NetworkSite) == null)
            {
                return;
            }

            Outputset outputset = AssignScheme.GetNetworkSiteOutputset(NetworkSite);
            // The current output sequence can be null. It is read only in the cycle-time title
            // test, and only when CoordinatedOption is 2.
            Output_sequence sequence = outputset.CurrentOutputSequence;
            // The target's Option chooses vehicles (1), pedestrians (2) or persons (3) for the
            // delay, stops, distance and time columns whenever the analysis method is not 0.
            NetworkResultTarget target = Network.NetworkResultTarget_DemandSensitivity;
            // 0 is the cycle-time analysis, 1 sensitivity, 2 design life and 3 flow scale,
            // matching the title resources chosen below. Any other value leaves the title empty
            // and uses the cycle-time header.
            int analysisMethod = output.Analysis_method;

            //---------------------------------------------------
            //Report: Generate header information
            //---------------------------------------------------

            switch (analysisMethod)
            {
                default:
                    break;
                // Cycle-time titles depend on the coordination option. Option 1 uses the network
                // output's cycle time option, and option 2 uses the current sequence's. A cycle
                // time option of 0 in either case gives the practical title. Otherwise option 1
                // gives the network optimum title, and any other option gives the site optimum
                // title.
                case 0:
                    if ((NetworkSite.CoordinatedOption == 1 && output.Cycle_time_option == 0)
                        || (NetworkSite.CoordinatedOption == 2 && sequence != null && sequence.Cycle_time_option == 0))
                    {
                        title = TryFindResource("reportVariableRunTitleNetworkPracticalCycleTime") as string;
                    }
                    else if (NetworkSite.CoordinatedOption == 1)
                    {
                        title = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    }
                    else
                    {
                        title = TryFindResource("reportVariableRunTitleNetworkSiteOptimumCycleTime") as string;
                    }
                    break;
                // Methods 1 to 3 get a base title here; the target suffix is appended further
                // down.
                case 1:
                    title = TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;
                case 2:
                    title = TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;
                case 3:
                    title = TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            // The standard setting for this fragment is found under report 122, fragment 12202. It
            // is used only when no user template fragment is set; see showNoOptions below.
            bool footnotesVisible = UserSettingsManager
                .StandardReportSettings
                .FirstOrDefault(s => s.ReportID == 122)
                .StandardReportFragmentSettings
                .FirstOrDefault(s => s.ReportFragmentID == 12202)
                .FootnotesVisible;

            // A template fragment overrides the standard setting. Its nullable FootnotesVisible is
            // read with .Value.
            bool templateFootnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : false;

            // The cycle-time analysis reports persons and gets no target suffix. Other methods add
            // vehicles, pedestrians or persons, and any other target option adds nothing.
            if (analysisMethod != 0)
            {
                switch (target.Option)
                {
                    case 1:
                        title += TryFindResource("reportVariableRunTitleVehicles") as string;
                        break;
                    case 2:
                        title += TryFindResource("reportVariableRunTitlePedestrians") as string;
                        break;
                    case 3:
                        title += TryFindResource("reportVariableRunTitlePersons") as string;
                        break;
                }
            }

            (FindName("runAnnualTableTitle") as Run).Text = string.Format(TryFindResource("reportVariableRunSiteAnnualVariableTableTitle") as string, title);

            // Unit labels are fetched once here and reused by every header cell below. All of them
            // are yearly units except the per-hour, seconds and percentage labels.
            string unitString_Veh = TryFindResource("unitstring_Veh") as string;
            string unitString_Veh_H = TryFindResource("unitstring_Veh_H") as string;
            string unitString_VehH_H = TryFindResource("unitstring_VehH_H") as string;
            string unitString_Veh_Y = TryFindResource("unitstring_Veh_Y") as string;
            string unitString_VehH_Y = TryFindResource("unitstring_VehH_Y") as string;
            string unitString_Ped_Y = TryFindResource("unitstring_Ped_Y") as string;
            string unitString_PedH_Y = TryFindResource("unitstring_PedH_Y") as string;
            string unitString_Pers_Y = TryFindResource("unitstring_Pers_Y") as string;
            string unitString_PersH_Y = TryFindResource("unitstring_PersH_Y") as string;
            string unitString_Sec = TryFindResource("unitstring_Sec") as string;
            string unitString_Percentage = TryFindResource("unitstring_Percentage") as string;
            // The cost unit labels are format strings filled with the network's CostUnit, so the
            // currency label follows the network setting.
            string unitString_Dollar_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string unitString_Kg_H = TryFindResource("unitstring_Kg_H") as string;
            string unitString_Dollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string unitString_Kg_Y = TryFindResource("unitstring_Kg_Y") as string;
            string unitString_Fuel_Y;
            string unitString_VehDist_Y;
            string unitString_PedDist_Y;
            string unitString_PersDist_Y;

            // A Units value of 1 selects gallon and mile labels. Every other value falls to the
            // litre and kilometre branch.
            if (site.Units == 1)
            {
                unitString_Fuel_Y = TryFindResource("unitstring_Gal_Y") as string;
                unitString_VehDist_Y = TryFindResource("unitstring_VehMile_Y") as string;
                unitString_PedDist_Y = TryFindResource("unitstring_PedMile_Y") as string;
                unitString_PersDist_Y = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                unitString_Fuel_Y = TryFindResource("unitstring_L_Y") as string;
                unitString_VehDist_Y = TryFindResource("unitstring_VehKm_Y") as string;
                unitString_PedDist_Y = TryFindResource("unitstring_PedKm_Y") as string;
                unitString_PersDist_Y = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // Each tuple holds per-hour totals. Multiplying by this gives yearly totals; for
            // example, a demand of 1200 per hour with 8760 hours per year shows as 10,512,000
            // under N0 formatting.
            float hoursPerYear = Network.HoursPerYear;

            switch (analysisMethod)
            {
                // The first column always exists and uses sort id 0. Its header names what was
                // varied: a percentage parameter scale, a year with no unit, a percentage flow
                // scale, or cycle time in seconds.
                case 1:
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderParamScale") as string), TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Percentage, TextAlignment.Left, 0, true));
                    rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
                case 2:
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderYear") as string), TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
                    rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
                case 3:
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderFlowScale") as string), TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Percentage, TextAlignment.Left, 0, true));
                    rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
                // Method 0 and any unknown method both get the cycle-time header.
                default:
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderCycleTime") as string), TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Sec, TextAlignment.Left, 0, true));
                    rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
                    break;
            }

            // FirstOrDefault returns the first setting with this id, and its Visible flag decides
            // whether the column appears.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string), TextAlignment.Right, 10, false));

                // Under method 0 the unit is always persons. Otherwise target 2 selects
                // pedestrians, target 3 persons, and target 1 or any other value vehicles. The
                // unit columns for 19, 22, 23, 24 and 25 repeat this choice.
                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Pers_Y, TextAlignment.Right, 10, true));
                }
                else if (target.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Ped_Y, TextAlignment.Right, 10, true));
                }
                else if (target.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Pers_Y, TextAlignment.Right, 10, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Veh_Y, TextAlignment.Right, 10, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(10, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string), TextAlignment.Right, 19, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Pers_Y, TextAlignment.Right, 19, true));
                }
                else if (target.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Ped_Y, TextAlignment.Right, 19, true));
                }
                else if (target.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Pers_Y, TextAlignment.Right, 19, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Veh_Y, TextAlignment.Right, 19, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(19, HorizontalAlignment.Right));
            }

            // The delay and travel-time columns use person-hour, pedestrian-hour or vehicle-hour
            // units. Stops use counts, and travel distance uses the mile or kilometre labels
            // chosen above.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string), TextAlignment.Right, 22, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PersH_Y, TextAlignment.Right, 22, true));
                }
                else if (target.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PedH_Y, TextAlignment.Right, 22, true));
                }
                else if (target.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PersH_Y, TextAlignment.Right, 22, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_VehH_Y, TextAlignment.Right, 22, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(22, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string), TextAlignment.Right, 23, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Pers_Y, TextAlignment.Right, 23, true));
                }
                else if (target.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Ped_Y, TextAlignment.Right, 23, true));
                }
                else if (target.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Pers_Y, TextAlignment.Right, 23, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Veh_Y, TextAlignment.Right, 23, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(23, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string), TextAlignment.Right, 24, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PersDist_Y, TextAlignment.Right, 24, true));
                }
                else if (target.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PedDist_Y, TextAlignment.Right, 24, true));
                }
                else if (target.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PersDist_Y, TextAlignment.Right, 24, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_VehDist_Y, TextAlignment.Right, 24, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(24, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderTravelTime") as string), TextAlignment.Right, 25, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PersH_Y, TextAlignment.Right, 25, true));
                }
                else if (target.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PedH_Y, TextAlignment.Right, 25, true));
                }
                else if (target.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_PersH_Y, TextAlignment.Right, 25, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_VehH_Y, TextAlignment.Right, 25, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(25, HorizontalAlignment.Right));
            }

            // The cost column and the fuel and emission columns after it have one fixed unit each
            // and do not depend on the target option.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string), TextAlignment.Right, 11, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Dollar_Y, TextAlignment.Right, 11, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string), TextAlignment.Right, 12, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Fuel_Y, TextAlignment.Right, 12, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string), TextAlignment.Right, 13, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Kg_Y, TextAlignment.Right, 13, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string), TextAlignment.Right, 14, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Kg_Y, TextAlignment.Right, 14, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string), TextAlignment.Right, 15, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Kg_Y, TextAlignment.Right, 15, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell((TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string), TextAlignment.Right, 16, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_Kg_Y, TextAlignment.Right, 16, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
            }

            //---------------------------------------------------
            //Report: Generate annual results
            //---------------------------------------------------

            IOrderedEnumerable<Output_graph_tuple> sortedRows;
            // A null SortAscending counts as descending. The sort key is whatever
            // GetFieldByVariableIDForNetwork returns for the current SortField, so each sortable
            // column's id must be one that method understands.
            if (SortAscending.GetValueOrDefault())
            {
                sortedRows = outputset.Output_graph_tuples.OrderBy<Output_graph_tuple, object>(g => g.GetFieldByVariableIDForNetwork(SortField, Network));
            }
            else
            {
                sortedRows = outputset.Output_graph_tuples.OrderByDescending<Output_graph_tuple, object>(g => g.GetFieldByVariableIDForNetwork(SortField, Network));
            }

            // Each output tuple becomes one table row. Cells are added in exactly the header order
            // so that values line up with their columns.
            foreach (Output_graph_tuple row in sortedRows)
            {
                TableRow rowReport = new TableRow();

                // The percentage scales of methods 1 and 3 show one decimal; years and cycle times
                // show whole numbers. For example, an X_value of 97.5 prints as "97.5" under
                // method 3 but as "98" under F0 rounding elsewhere.
                switch (analysisMethod)
                {
                    case 1:
                    case 3:
                        rowReport.Cells.Add(createValueCell(row.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                    default:
                        rowReport.Cells.Add(createValueCell(row.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        break;
                }

                // Demand and arrival flows use the combined totals whatever the target, scaled to
                // yearly figures with group separators.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                {
                    rowReport.Cells.Add(createValueCell((row.Demand_flow_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                {
                    rowReport.Cells.Add(createValueCell((row.Arrival_flow_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    // The value source follows the header's unit choice: person totals for method
                    // 0, then vehicle, pedestrian or person totals by target option. An unknown
                    // target option shows "-", although the header branch shows a vehicle unit for
                    // it.
                    if (analysisMethod == 0)
                    {
                        rowReport.Cells.Add(createValueCell((row.Delay_control_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 1)
                    {
                        rowReport.Cells.Add(createValueCell((row.Delay_control_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 2)
                    {
                        rowReport.Cells.Add(createValueCell((row.Delay_control_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 3)
                    {
                        rowReport.Cells.Add(createValueCell((row.Delay_control_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // The stops, distance and time columns below repeat the same four-way
                        // choice and the same "-" fallback.
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        rowReport.Cells.Add(createValueCell((row.Total_stops_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 1)
                    {
                        rowReport.Cells.Add(createValueCell((row.Total_stops_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 2)
                    {
                        rowReport.Cells.Add(createValueCell((row.Total_stops_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 3)
                    {
                        rowReport.Cells.Add(createValueCell((row.Total_stops_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_dist_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 1)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_dist_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 2)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_dist_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 3)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_dist_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_time_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 1)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_time_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 2)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_time_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (target.Option == 3)
                    {
                        rowReport.Cells.Add(createValueCell((row.Travel_time_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                // Operating cost always uses the combined total, so it appears for every target.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                {
                    rowReport.Cells.Add(createValueCell((row.Operating_cost_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    // Fuel and the four emission columns show "-" when a non-cycle-time analysis
                    // targets pedestrians or persons. In every other case, including all of method
                    // 0, they show the yearly vehicle totals.
                    if (analysisMethod != 0 && (target.Option == 2 || target.Option == 3))
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell((row.Fuel_consumption_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    if (analysisMethod != 0 && (target.Option == 2 || target.Option == 3))
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell((row.Carbon_dioxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    if (analysisMethod != 0 && (target.Option == 2 || target.Option == 3))
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell((row.Carbon_monoxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    if (analysisMethod != 0 && (target.Option == 2 || target.Option == 3))
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell((row.Hydrocarbons_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    if (analysisMethod != 0 && (target.Option == 2 || target.Option == 3))
                    {
                        rowReport.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowReport.Cells.Add(createValueCell((row.Nox_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                // The row is added only after all its cells exist, so each data row has the same
                // cell count as the header.
                tablerowgroupAnnual.Rows.Add(rowReport);

            }

            //Annual - Footer

            rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());

            // The template setting wins whenever a template fragment is present; otherwise the
            // standard report setting applies.
            bool showNoOptions = UserRepTemplateReportFragment != null ? templateFootnotesVisible : footnotesVisible;

            paraNoOptions.Inlines.Clear();

            // One header cell means only the first column was added, so no variable option is
            // visible. The message then appears in the emptied paragraph if footnotes are on.
            if (showNoOptions && rowAnnualTableHeader.Cells.Count <= 1)
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
        }

        #endregion  
        #region DependencyProperty event handlers

        /// <summary>
        /// A new sort column rebuilds the whole table, because rows are sorted only while
        /// CreateReport builds them.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        /// <summary>
        /// Changing the direction has the same effect: the table is rebuilt in the other order.
        /// </summary>
        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        /// <summary>
        /// The base handler runs first. After it, the row background and paragraph style are
        /// refreshed from the current site output option, without rebuilding the table.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trVariable.Background = GetSiteOutputOptionBrush();
            paraVariable.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Runs when the variable-run options change. A full rebuild is needed because those
        /// options decide which columns exist.
        /// </summary>
        void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateReport();
        }

        /// <summary>
        /// Keeps the settings subscription tied to having a scheme. The old handler is removed
        /// before a new one is added; without that removal each scheme change would add another
        /// handler, and one settings change would rebuild the report once per handler.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // A scheme change from null to a scheme subscribes only. A change from a scheme to
            // null unsubscribes only.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
            }
            if (AssignScheme != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
            }
        }

        /// <summary>
        /// Rebuilds the report when the site's output set changes.
        /// </summary>
        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke runs the rebuild on the document's dispatcher thread, whichever thread
                // raises the event, and blocks the caller until it finishes. Any exception from it
                // is caught and discarded.
                Dispatcher.Invoke(DispatcherPriority.Normal,
                                new Action(() => { CreateReport(); }));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The base document calls this hook when it needs content, and here it does the same full
        /// rebuild as every other trigger.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            CreateReport();
        }
        #endregion
    }
}
