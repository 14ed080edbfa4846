/*
 * Builds an annual results table from a network's variable-run output set. Each graph tuple
 * becomes one row, with a leading column for the run's varied value and one column for each
 * visible variable-run option; hourly totals are scaled to yearly figures by the network's hours
 * per year. CreateReport is the only rebuild path: changes to the sort field or sort direction,
 * the variable-run options event, network output updates, template changes and the base's
 * CreateDocumentContent all call it. Each rebuild clears the header, unit, sort, body and footer
 * rows and refills them in a fixed column order that the header and body sections share. When the
 * bound network changes, event subscriptions move from the old network to the new one before the
 * table is built.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGVariableRunAnnualFlowDoc : BaseNetworkCCGOutputFlowDocument
    {

        #region Code for standard symmetrical report flow documents

        /// <summary>
        /// Starts ascending on variable id 0, which is also the id the header section gives the
        /// leading column's cells, so a fresh document sorts on that id until the user picks
        /// another column.
        /// </summary>
        public NetworkSiteCCGVariableRunAnnualFlowDoc()
        {
            InitializeComponent();

            // Setting these may raise the sort change handlers below, which call CreateReport;
            // that method returns early while no network is bound.
            this.SortField = 0;
            this.SortAscending = true;
        }

        /// <summary>
        /// Rows are ordered only while CreateReport builds them, and nothing reorders them in
        /// place, so any change of sort field rebuilds the whole table.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.CreateReport();
        }

        /// <summary>
        /// A change of direction triggers the same full rebuild, which then picks OrderBy or
        /// OrderByDescending from this flag.
        /// </summary>
        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.CreateReport();
        }

        /// <summary>
        /// The variable-run options decide both which columns appear and the column span of the
        /// title cells, so a change rebuilds the table from scratch.
        /// </summary>
        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            this.CreateReport();
        }

        /// <summary>
        /// Moves subscriptions when the bound network changes. Handlers are removed before new ones
        /// are added. Without the removal, each switch would add another handler, every settings or
        /// output event would rebuild the table once more per earlier switch, and the old network
        /// would keep calling into this document.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            //  Forward to base class handler
            base.NetworkPropertyChanged(args);

            // On first binding OldValue is null, so there is nothing to detach; the settings
            // handler is removed only here, matching the add below, which happens only when a
            // network is bound.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
                (args.OldValue as Network).NetworkOutputChanged -= NwCCG_OutputsetChanged;
            }

            // Checked after the base handler has run. The output-changed handler is attached
            // through NetworkCCG.Network, and the CreateReport call fills the table as soon as a
            // network is bound instead of waiting for the first event.
            if (NetworkCCG != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += new EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
                NetworkCCG.Network.NetworkOutputChanged += NwCCG_OutputsetChanged; //  Fires when new results become available for the selected network
                CreateReport();
            }
        }

        /// <summary>
        /// A template change can switch which footnote flag CreateReport reads, so the table is
        /// rebuilt, but only once a network exists.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null) CreateDocumentContent();
        }

        /// <summary>
        /// Marshals the rebuild onto the document's dispatcher, whose thread owns the table
        /// elements, whatever thread raised the output event.
        /// </summary>
        private void NwCCG_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke blocks the raising thread until the rebuild completes. Exceptions that
                // reach this call are swallowed by the empty catch, so they never propagate back
                // into the code that raised the event.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateReport();
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Base hook for content generation; it routes to the same rebuild that every other trigger
        /// uses.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            CreateReport();
        }

        /// <summary>
        /// Empties every row that CreateReport refills, so repeated rebuilds do not pile up cells.
        /// The title run, the hours-per-year text and the no-options paragraph are left alone here;
        /// CreateReport overwrites or clears those separately.
        /// </summary>
        public void ClearReport()
        {
            rowAnnualTableHeader.Cells.Clear();
            rowAnnualTableHeaderUnit.Cells.Clear();
            rowAnnualTableHeaderSort.Cells.Clear();
            tablerowgroupAnnual.Rows.Clear();
            rowAnnualFooter.Cells.Clear();
        }

        #endregion

        /// <summary>
        /// The rebuild runs in a fixed order: guards, title text, clearing, unit strings, headers,
        /// sorted body rows, footer, and last the no-options message. Header and body add cells in
        /// the same id order: 10, 19, 22, 23, 24, 25, 11, 12, 13, 14, 15, 16. Any column added,
        /// removed or moved must change both sections together, or values end up under the wrong
        /// headings.
        /// </summary>
        public void CreateReport()
        {

            /* Declare objects & variables */

            NetworkOutput networkOutput;

            Outputset outputset;

            Output_sequence outputSequence;

            string title_row;

            string naText = this.TryFindResource("reportValueNAText") as string;

            // Returns without touching the table when the wrapper, the network or its output is
            // absent, so the previous content stays on screen.
            if (NetworkCCG == null) return;
            if (Network == null) return;
            if (Network.NetworkOutput == null) return;

            networkOutput = Network.NetworkOutput;
            // The output set and its current sequence come from the first entry of
            // SortedNetworkSites. First() throws InvalidOperationException on an empty list, so at
            // least one site is required. outputSequence may be null, and each later use checks
            // for that.
            outputset = NetworkCCG.SortedNetworkSites.First().SiteOutputset;
            outputSequence = outputset.CurrentOutputSequence;
            // Starts empty so that any case the switch below does not assign leaves a blank title
            // insert instead of null.
            title_row = "";
            // Shows the hours-per-year figure that every annual value below is multiplied by.
            runHoursPerYear.Text = Network.HoursPerYear.ToString();

            /* Heading 1 */

            cellAnnualTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && (i.VariableRun_id == 10 || i.VariableRun_id == 19 || i.VariableRun_id == 11 || i.VariableRun_id == 12 || i.VariableRun_id == 13 || i.VariableRun_id == 14 || i.VariableRun_id == 15 || i.VariableRun_id == 16 || i.VariableRun_id == 22 || i.VariableRun_id == 23 || i.VariableRun_id == 24 || i.VariableRun_id == 25)).Count() + 1;
            // Like the title cell above, this cell spans every visible variable column plus one
            // for the leading column, using the same twelve ids that get header columns. For
            // example, with only ids 10, 22 and 11 visible the count is 3 and the span is 4.
            cellAnnualHoursPerYear.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && (i.VariableRun_id == 10 || i.VariableRun_id == 19 || i.VariableRun_id == 11 || i.VariableRun_id == 12 || i.VariableRun_id == 13 || i.VariableRun_id == 14 || i.VariableRun_id == 15 || i.VariableRun_id == 16 || i.VariableRun_id == 22 || i.VariableRun_id == 23 || i.VariableRun_id == 24 || i.VariableRun_id == 25)).Count() + 1;

            // Chooses the base title from the analysis method; a value outside 0 to 3 matches no
            // case and leaves title_row empty.
            switch (networkOutput.Analysis_method)
            {
                case 0:
                    // A coordinated network with a network-wide cycle time option of 1 takes the
                    // network title. In every other case the title depends on the first site's
                    // output sequence, and stays empty when there is none.
                    if (NetworkCCG != null && NetworkCCG.IsEffectiveCoordinated && networkOutput.Cycle_time_option == 1)
                    {
                        title_row = this.TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    }
                    else if (NetworkCCG != null && outputSequence != null)
                    {
                        // Cycle time options other than 1, 4 and 0 also leave the title empty.
                        if (outputSequence.Cycle_time_option == 1)
                        {
                            title_row = this.TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
                        }
                        else if (outputSequence.Cycle_time_option == 4)
                        {
                            title_row = this.TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
                        }
                        else if (outputSequence.Cycle_time_option == 0)
                        {
                            title_row = this.TryFindResource("reportVariableRunTitleCCGPracticalCycleTime") as string;
                        }
                    }
                    break;
                case 1:
                    // Methods 1 to 3 get a fixed title, and the demand-sensitivity target suffix
                    // is appended to it after clearing.
                    title_row = this.TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;
                case 2:
                    title_row = this.TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;
                case 3:
                    title_row = this.TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            // Runs after the title is chosen but before any cell is added. Every trigger rebuilds
            // through this method, so without this step each sort or settings change would append
            // a second copy of every row.
            ClearReport();

            // The target suffix applies only to methods 1 to 3. Method 0 gets none, and its flow,
            // delay, stops, distance and time columns always use person units and person values. A
            // target matching none of the three options leaves the base title as it is.
            if (networkOutput.Analysis_method != 0)
            {
                if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                    title_row += this.TryFindResource("reportVariableRunTitleVehicles") as string;
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    title_row += this.TryFindResource("reportVariableRunTitlePersons") as string;
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    title_row += this.TryFindResource("reportVariableRunTitlePedestrians") as string;
            }

            (this.FindName("runAnnualTableTitle") as Run).Text = string.Format(this.TryFindResource("reportVariableRunCCGAnnualVariableTableTitle") as string, title_row);

            /* Generic footnote attention marker */

            bool footnotesVisible = UserSettingsManager.StandardReportSettings
            .FirstOrDefault(s => s.ReportID == 122)
            .StandardReportFragmentSettings
            .FirstOrDefault(s => s.ReportFragmentID == 12202).FootnotesVisible;

            // The standard footnote flag above is looked up by report 122 and fragment 12202, and
            // both lookups must find an entry because the result is dereferenced directly. When a
            // template fragment is attached, its nullable FootnotesVisible is read with .Value and
            // must hold a value.
            bool templateFootnotesVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.FootnotesVisible.Value : false;

            /* Unit strings */

            var veh = this.TryFindResource("unitstring_Veh") as string;
            var per_Veh = this.TryFindResource("unitstring_Per_Veh") as string;
            var veh_H = this.TryFindResource("unitstring_Veh_H") as string;
            var vehH_H = this.TryFindResource("unitstring_VehH_H") as string;
            var veh_Y = this.TryFindResource("unitstring_Veh_Y") as string;
            var vehH_Y = this.TryFindResource("unitstring_VehH_Y") as string;
            // The distance-per-year labels start as null and are set by the unit-system branch
            // below, since their text depends on miles versus kilometres; the same holds for
            // pedDist_Y, persDist_Y and fuel_Y.
            string vehDist_Y = null;

            var per_Ped = this.TryFindResource("unitstring_Per_Ped") as string;
            var ped_H = this.TryFindResource("unitstring_Ped_H") as string;
            var pedH_H = this.TryFindResource("unitstring_PedH_H") as string;
            var ped_Y = this.TryFindResource("unitstring_Ped_Y") as string;
            var pedH_Y = this.TryFindResource("unitstring_PedH_Y") as string;
            string pedDist_Y = null;

            var per_Pers = this.TryFindResource("unitstring_Per_Pers") as string;
            var pers_H = this.TryFindResource("unitstring_Pers_H") as string;
            var persH_H = this.TryFindResource("unitstring_PersH_H") as string;
            var pers_Y = this.TryFindResource("unitstring_Pers_Y") as string;
            var persH_Y = this.TryFindResource("unitstring_PersH_Y") as string;
            string persDist_Y = null;

            var s_Unit = this.TryFindResource("unitstring_Sec") as string;
            var percent_Unit = this.TryFindResource("unitstring_Percentage") as string;
            // The currency labels are format strings with the network's CostUnit inserted, so the
            // cost column heading carries whatever unit the network holds.
            var dollar_H = String.Format(this.TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            var kg_H = this.TryFindResource("unitstring_Kg_H") as string;
            var dollar_Y = String.Format(this.TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            var kg_Y = this.TryFindResource("unitstring_Kg_Y") as string;
            string fuel_Y = null;

            // Declared without values; both branches of the unit-system test assign each of them,
            // which satisfies C# definite assignment.
            string length_Unit, speed_Unit, fuel_H, vehDist_H, pedDist_H, persDist_H, dist_Y;

            // Any Units value other than US takes the metric branch.
            if (Network.Units == (int)enumUnits.US)
            {
                length_Unit = this.TryFindResource("unitstring_Ft") as string;
                speed_Unit = this.TryFindResource("unitstring_Mph") as string;
                fuel_H = this.TryFindResource("unitstring_Gal_H") as string;
                vehDist_H = this.TryFindResource("unitstring_VehMile_H") as string;
                pedDist_H = this.TryFindResource("unitstring_PedMile_H") as string;
                persDist_H = this.TryFindResource("unitstring_PersMile_H") as string;
                dist_Y = this.TryFindResource("unitstring_Mi_Y") as string;
                fuel_Y = this.TryFindResource("unitstring_Gal_Y") as string;
                vehDist_Y = this.TryFindResource("unitstring_VehMile_Y") as string;
                pedDist_Y = this.TryFindResource("unitstring_PedMile_Y") as string;
                persDist_Y = this.TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                length_Unit = this.TryFindResource("unitstring_M") as string;
                speed_Unit = this.TryFindResource("unitstring_Km_H") as string;
                fuel_H = this.TryFindResource("unitstring_L_H") as string;
                vehDist_H = this.TryFindResource("unitstring_VehKm_H") as string;
                pedDist_H = this.TryFindResource("unitstring_PedKm_H") as string;
                persDist_H = this.TryFindResource("unitstring_PersKm_H") as string;
                dist_Y = this.TryFindResource("unitstring_Km_Y") as string;
                fuel_Y = this.TryFindResource("unitstring_L_Y") as string;
                vehDist_Y = this.TryFindResource("unitstring_VehKm_Y") as string;
                pedDist_Y = this.TryFindResource("unitstring_PedKm_Y") as string;
                persDist_Y = this.TryFindResource("unitstring_PersKm_Y") as string;
            }

            // Annual figures are hourly totals multiplied by this value; for example, a demand
            // flow of 1,200 per hour with 2,000 hours per year becomes 2,400,000. It is read
            // through NetworkCCG.Network, while the displayed hours text above uses Network.
            float hoursPerYear = NetworkCCG.Network.HoursPerYear;

            #region Table Header

            // Holds the id of the column being built, so the header, unit and sort-arrow cells of
            // one column all carry the same variable id for sorting.
            int vrId;

            // The leading column's heading and unit follow the analysis method. Methods 1 and 3
            // show a scale in percent, method 2 a year with a blank unit, and method 0 either a
            // percent scale or a cycle time in seconds. All of them use id 0. For a method outside
            // 0 to 3 no leading column is created, in the header or in the rows.
            if (networkOutput.Analysis_method == 1)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(percent_Unit, TextAlignment.Left, 0, true));
            }
            else if (networkOutput.Analysis_method == 2)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
            }
            else if (networkOutput.Analysis_method == 3)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(percent_Unit, TextAlignment.Left, 0, true));
            }
            else if (networkOutput.Analysis_method == 0)
            {
                // Under method 0, only a single CCG whose sequence uses cycle time option 4 shows
                // a percentage scale. Otherwise, including when the sequence is null, cycle time
                // in seconds is shown. The row loop repeats this test to choose the number format.
                if (networkOutput.Single_ccg == 1 && outputSequence != null && outputSequence.Cycle_time_option == 4)
                {
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(percent_Unit, TextAlignment.Left, 0, true));
                }
                else
                {
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(s_Unit, TextAlignment.Left, 0, true));
                }
            }

            // FirstOrDefault yields null when no option has id 10, and .Visible is then read on
            // it, so every id tested in this method must exist in Options_VariableRuns.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
            {
                vrId = 10;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, vrId, false));

                // Method 0 always uses the person unit. Other methods follow the
                // demand-sensitivity target: pedestrians and persons are named, and any other
                // value falls through to vehicles.
                if (networkOutput.Analysis_method == 0)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pers_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(ped_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pers_Y, TextAlignment.Right, vrId, true));
                else rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(veh_Y, TextAlignment.Right, vrId, true));

                // One arrow cell per visible variable, added in the same order as the header cells
                // and keyed by the same id.
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(vrId, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
            {
                vrId = 19;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, vrId, false));

                if (networkOutput.Analysis_method == 0)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pers_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(ped_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pers_Y, TextAlignment.Right, vrId, true));
                else rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(veh_Y, TextAlignment.Right, vrId, true));

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(vrId, HorizontalAlignment.Right));
            }

            // Delay (22) and travel time (25) use hour-per-year units, stops (23) use
            // count-per-year units, and travel distance (24) uses the distance-per-year label
            // chosen by the unit system.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
            {
                vrId = 22;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, vrId, false));

                if (networkOutput.Analysis_method == 0)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(persH_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pedH_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(persH_Y, TextAlignment.Right, vrId, true));
                else rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(vehH_Y, TextAlignment.Right, vrId, true));

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(vrId, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
            {
                vrId = 23;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, vrId, false));

                if (networkOutput.Analysis_method == 0)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pers_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(ped_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pers_Y, TextAlignment.Right, vrId, true));
                else rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(veh_Y, TextAlignment.Right, vrId, true));

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(vrId, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
            {
                vrId = 24;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, vrId, false));

                if (networkOutput.Analysis_method == 0)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(persDist_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pedDist_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(persDist_Y, TextAlignment.Right, vrId, true));
                else rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(vehDist_Y, TextAlignment.Right, vrId, true));

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(vrId, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
            {
                vrId = 25;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, vrId, false));

                if (networkOutput.Analysis_method == 0)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(persH_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(pedH_Y, TextAlignment.Right, vrId, true));
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(persH_Y, TextAlignment.Right, vrId, true));
                else rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(vehH_Y, TextAlignment.Right, vrId, true));

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(vrId, HorizontalAlignment.Right));
            }

            // Cost, fuel and the four emission columns each have one unit, whatever the analysis
            // method or target.
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, 11, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(dollar_Y, TextAlignment.Right, 11, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, 12, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(fuel_Y, TextAlignment.Right, 12, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, 13, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(kg_Y, TextAlignment.Right, 13, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, 14, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(kg_Y, TextAlignment.Right, 14, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, 15, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(kg_Y, TextAlignment.Right, 15, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
            }

            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(this.TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, 16, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(kg_Y, TextAlignment.Right, 16, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
            }

            #endregion

            // The key is whatever object GetFieldByVariableIDForNetwork returns for SortField.
            // OrderBy with object keys compares them through the default comparer, so the returned
            // values must be comparable with one another. Both orderings are stable, so tuples
            // with equal keys keep their output-set order.
            IOrderedEnumerable<Output_graph_tuple> orderedTuples;

            if (this.SortAscending == true)
                orderedTuples = outputset.Output_graph_tuples.OrderBy<Output_graph_tuple, object>(g => g.GetFieldByVariableIDForNetwork(this.SortField, this.Network));
            else
                orderedTuples = outputset.Output_graph_tuples.OrderByDescending<Output_graph_tuple, object>(g => g.GetFieldByVariableIDForNetwork(this.SortField, this.Network));

            // Each tuple becomes one body row. Cells are added in the header's order and only for
            // visible ids, so each row holds as many cells as the header row.
            foreach (var tuple in orderedTuples)
            {
                var tupleRow = new TableRow();

                // The leading value shows one decimal for percentage scales and none for years and
                // cycle times. For example, an X_value of 105.24 shows as "105.2" under method 1,
                // and a cycle time of 90 shows as "90".
                if (networkOutput.Analysis_method == 1)
                    tupleRow.Cells.Add(createValueCell(tuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (networkOutput.Analysis_method == 2)
                    tupleRow.Cells.Add(createValueCell(tuple.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (networkOutput.Analysis_method == 3)
                    tupleRow.Cells.Add(createValueCell(tuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else if (networkOutput.Analysis_method == 0)
                {
                    if (networkOutput.Single_ccg == 1 && outputSequence != null && outputSequence.Cycle_time_option == 4)
                        tupleRow.Cells.Add(createValueCell(tuple.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    else
                        tupleRow.Cells.Add(createValueCell(tuple.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }

                // Flow, cost, fuel and emission values use "N0", which adds the current culture's
                // group separators. Delay, stops, distance and time values use "F0", which does
                // not.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                    tupleRow.Cells.Add(createValueCell((tuple.Demand_flow_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                    tupleRow.Cells.Add(createValueCell((tuple.Arrival_flow_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));

                // Method 0 always takes the per-person total. Otherwise the target picks the
                // vehicle, pedestrian or person total, and a target outside those three shows a
                // dash, so the row still has one cell for each visible header.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Delay_control_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        tupleRow.Cells.Add(createValueCell((tuple.Delay_control_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        tupleRow.Cells.Add(createValueCell((tuple.Delay_control_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell((tuple.Delay_control_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Total_stops_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        tupleRow.Cells.Add(createValueCell((tuple.Total_stops_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        tupleRow.Cells.Add(createValueCell((tuple.Total_stops_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell((tuple.Total_stops_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_dist_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_dist_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_dist_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_dist_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_time_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Vehicles)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_time_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_time_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell((tuple.Travel_time_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                }

                // Cost is not split by target and is always shown as a scaled number.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                    tupleRow.Cells.Add(createValueCell((tuple.Operating_cost_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));

                // Outside method 0, fuel and the emission columns below show a dash for a
                // pedestrian or person target. Method 0, and any other target, show the scaled
                // total.
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Fuel_consumption_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell((tuple.Fuel_consumption_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Carbon_dioxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell((tuple.Carbon_dioxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Carbon_monoxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell((tuple.Carbon_monoxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Hydrocarbons_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell((tuple.Hydrocarbons_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    if (networkOutput.Analysis_method == 0)
                        tupleRow.Cells.Add(createValueCell((tuple.Nox_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Pedestrians || Network.NetworkResultTarget_DemandSensitivity.Option == (int)enumSINetworkAnalysisResultOptions.Persons)
                        tupleRow.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    else tupleRow.Cells.Add(createValueCell((tuple.Nox_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                // Rows are appended in sorted order, so the body order is exactly the ordering
                // computed above.
                tablerowgroupAnnual.Rows.Add(tupleRow);
            }

            // The footer gets one cell from the helper. Row padding is applied after all body rows
            // are added, so it sees the complete row group.
            rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());
            applyRowLeftRightPadding(tablerowgroupAnnual);

            // Cleared on every rebuild, so the message never appears twice and is gone once a
            // column becomes visible or footnotes are turned off.
            paraNoOptions.Inlines.Clear();

            // When a template fragment is attached, its flag wins even when it is false; otherwise
            // the standard report setting decides.
            if (UserRepTemplateReportFragment != null ? templateFootnotesVisible : footnotesVisible)
            {
                // The header count includes the leading column, so more than one cell means at
                // least one variable column is visible and no message is needed.
                if (rowAnnualTableHeader.Cells.Count > 1) return;

                // Reached only when footnotes are on and the header holds at most one cell, as
                // when every variable option is hidden.
                paraNoOptions.Inlines.Add(this.TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
        }
    }
}
