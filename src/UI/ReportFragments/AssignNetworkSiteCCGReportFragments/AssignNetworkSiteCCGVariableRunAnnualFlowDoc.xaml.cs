/*
 * Builds a flow-document report of annual totals for each run of a variable-run output set
 * belonging to a network CCG. Sort-field and sort-direction changes, variable-run option changes,
 * outputset changes and the base class's content request all lead to CreateReport. CreateReport
 * returns early unless NetworkCCG, Network, AssignScheme and its NetworkOutput are all set;
 * otherwise it clears the table through ClearReport and rebuilds the title, three header rows, one
 * data row per output graph tuple, and the footer. Which columns exist is set by the Visible flags
 * in UserSettingsManager.Options_VariableRuns, and the header and data rows must test those flags
 * in the same order so their cells line up. Each per-tuple total is multiplied by the network's
 * hours per year.
 */
using Microsoft.Win32;
using RALTELOR;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments;
using AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGVariableRunAnnualFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGVariableRunAnnualFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructor

        /// <summary>
        /// Initialise this object.
        /// </summary>
        public AssignNetworkSiteCCGVariableRunAnnualFlowDoc()
        {
            // Loads the XAML and creates the named elements (header rows, row group, footer row,
            // title runs) that ClearReport and CreateReport write into, so it must run before
            // anything touches them.
            InitializeComponent();

            // Sort field 0 is the key given to the first, variable-value column's header cells in
            // CreateReport, so by default rows are ordered by that column, ascending.
            SortField = 0;
            SortAscending = true;
        }

        #endregion  // Constructor

        #region Event handlers overrides

        /// <summary>
        /// Row order is fixed when rows are appended, so a new sort column needs a full rebuild
        /// rather than a reorder of existing rows.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        /// <summary>
        /// A new direction changes the choice between OrderBy and OrderByDescending in
        /// CreateReport, so the whole table is rebuilt.
        /// </summary>
        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        /// <summary>
        /// Variable-run options decide which columns exist and the title's column span, so any
        /// change to them rebuilds the whole report.
        /// </summary>
        private void UserSettingsManager_Options_Variable_Run_Changed(object? sender, EventArgs e)
        {
            CreateReport();
        }

        /// <summary>
        /// The base handler runs first, then the options-changed subscription moves with the
        /// scheme.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Unsubscribing on the old scheme and subscribing on the new one keeps at most one
            // subscription from this pair of steps. Without the removal, each scheme change would
            // add another handler, and every options change would rebuild the report once per
            // extra handler.
            if (args.OldValue != null)
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
        }

        /// <summary>
        /// Handles events raised when the outputset changes in a site.  Update the report.
        /// </summary>
        /// 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NwCCG_OutputsetChanged(object? sender, EventArgs e)
        {
            // Any exception raised while rebuilding on this path is discarded, so the report keeps
            // whatever state it reached.
            try
            {
                // Dispatcher.Invoke runs the rebuild synchronously on the document's dispatcher
                // thread, because the flow-document elements changed by CreateReport can only be
                // touched from the thread that owns them.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateReport();
                }));
            }
            catch { }
        }

        /// <summary>
        /// The base class requests content through this override, and this document builds it in
        /// the same way as every other refresh.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            CreateReport();
        }

        #endregion

        /// <summary>
        /// Clear the existing document contents.
        /// </summary>
        public void ClearReport()
        {
            // The header rows, the data row group and the footer are emptied because CreateReport
            // only appends to them. Without this, each rebuild would stack a second copy of every
            // cell and row. The title runs and the column spans are not cleared here because
            // CreateReport assigns them outright.
            rowAnnualTableHeader.Cells.Clear();
            rowAnnualTableHeaderUnit.Cells.Clear();
            rowAnnualTableHeaderSort.Cells.Clear();

            // Removes every data row from the previous build; rows are recreated from the sorted
            // output graph tuples.
            tablerowgroupAnnual.Rows.Clear();

            rowAnnualFooter.Cells.Clear();
        }

        /// <summary>
        /// Create the document contents based on current site variables.
        /// </summary>
        public void CreateReport()
        {
            TryFindResource("reportValueNAText");

            // Every value below comes from these four objects, so when any of them is missing the
            // existing content is left as it is.
            if (NetworkCCG == null || Network == null || AssignScheme == null || AssignScheme.NetworkOutput == null)
                return;

            // Get reference to outputs.
            NetworkOutput networkOutput = AssignScheme.NetworkOutput;
            // Only the outputset of the first site in NetworkCCG.SortedNetworkSites is read for
            // all rows. First() throws InvalidOperationException when the CCG has no sites.
            Outputset outputSet = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First());
            // This may be null. The null-conditional comparisons in the title switch then evaluate
            // to false, and the Single_ccg checks further down also test for null before use.
            Output_sequence? currOutSeq = outputSet.CurrentOutputSequence;

            // Page title
            string pageTitle = "";

            // Shows the network's hours per year, which is the factor used to scale every
            // per-tuple total in the data rows.
            runHoursPerYear.Text = Network.HoursPerYear.ToString();

            // annual table title
            cellAnnualTableTitle.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && (
                i.VariableRun_id == 10 ||
                i.VariableRun_id == 11 ||
                i.VariableRun_id == 12 ||
                i.VariableRun_id == 13 ||
                i.VariableRun_id == 14 ||
                i.VariableRun_id == 15 ||
                i.VariableRun_id == 16 ||
                i.VariableRun_id == 19 ||
                i.VariableRun_id == 22 ||
                i.VariableRun_id == 23 ||
                i.VariableRun_id == 24 ||
                i.VariableRun_id == 25)).Count() + 1;

            // This span and the title's span equal the number of visible options among the twelve
            // ids that each add one header column below, plus one for the variable column. For
            // example, with only ids 10, 19 and 22 visible, both cells span 4 columns. A new
            // column type must be added to both id lists as well as to the header and row blocks.
            cellAnnualHoursPerYear.ColumnSpan = UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && (
                i.VariableRun_id == 10 ||
                i.VariableRun_id == 11 ||
                i.VariableRun_id == 12 ||
                i.VariableRun_id == 13 ||
                i.VariableRun_id == 14 ||
                i.VariableRun_id == 15 ||
                i.VariableRun_id == 16 ||
                i.VariableRun_id == 19 ||
                i.VariableRun_id == 22 ||
                i.VariableRun_id == 23 ||
                i.VariableRun_id == 24 ||
                i.VariableRun_id == 25)).Count() + 1;

            // The analysis method drives the page title, the first column's label, unit and number
            // format, and whether the subject option chooses the units and values.
            int analysisMethod = networkOutput.Analysis_method;

            // Methods outside 0 to 3 match no case and leave the title empty.
            switch (analysisMethod)
            {
                // For method 0, a coordinated CCG with network Cycle_time_option 1 takes
                // precedence. Otherwise the current output sequence's Cycle_time_option of 1, 4 or
                // 0 picks the title, and any other value, or a null sequence, leaves it empty.
                case 0:
                    if (NetworkCCG.IsEffectiveCoordinated && networkOutput.Cycle_time_option == 1)
                        pageTitle = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
                    else if (currOutSeq?.Cycle_time_option == 1)
                        pageTitle = TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
                    else if (currOutSeq?.Cycle_time_option == 4)
                        pageTitle = TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
                    else if (currOutSeq?.Cycle_time_option == 0)
                        pageTitle = TryFindResource("reportVariableRunTitleCCGPracticalCycleTime") as string;
                    break;
                case 1:
                    // Methods 1 to 3 each have one fixed title resource, and the subject suffix is
                    // added after ClearReport below.
                    pageTitle = TryFindResource("reportVariableRunTitleSensitivity") as string;
                    break;
                case 2:
                    pageTitle = TryFindResource("reportVariableRunTitleDesignLife") as string;
                    break;
                case 3:
                    pageTitle = TryFindResource("reportVariableRunTitleFlowScale") as string;
                    break;
            }

            // Clearing happens here, after the title has been worked out and before the first new
            // header cell is added.
            ClearReport();

            // Only non-zero methods get a subject suffix. Option 1, 3 and 2 select the vehicle,
            // person and pedestrian suffix resources, and any other option adds nothing.
            if (analysisMethod != 0)
            {
                if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
                {
                    pageTitle += TryFindResource("reportVariableRunTitleVehicles") as string;
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    pageTitle += TryFindResource("reportVariableRunTitlePersons") as string;
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    pageTitle += TryFindResource("reportVariableRunTitlePedestrians") as string;
                }
            }

            (FindName("runAnnualTableTitle") as Run).Text = String.Format(TryFindResource("reportVariableRunCCGAnnualVariableTableTitle") as string, pageTitle);

            // Footnote visibility from the standard report settings and the user template.
            bool standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 122)
                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12202).FootnotesVisible;

            // Defaults to hidden and stays false unless a user template fragment is attached, in
            // which case its own setting is used.
            bool templateFootnotesVisible = false;
            if (UserRepTemplateReportFragment != null)
            {
                // When a template fragment exists, its FootnotesVisible value replaces the
                // standard report setting at the final choice below.
                templateFootnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            }

            // Unit strings
            TryFindResource("unitstring_Veh");
            TryFindResource("unitstring_Per_Veh");
            TryFindResource("unitstring_Veh_H");
            TryFindResource("unitstring_VehH_H");
            // Per-year unit strings are the only ones kept, because every data column shows an
            // annual total.
            string unitVehYear = TryFindResource("unitstring_Veh_Y") as string;
            string unitVehHoursYear = TryFindResource("unitstring_VehH_Y") as string;
            // Distance units are chosen below by the network's unit system, so they start unset.
            string unitVehDistanceYear = null;

            TryFindResource("unitstring_Per_Ped");
            TryFindResource("unitstring_Ped_H");
            TryFindResource("unitstring_PedH_H");
            string unitPedYear = TryFindResource("unitstring_Ped_Y") as string;
            string unitPedHoursYear = TryFindResource("unitstring_PedH_Y") as string;
            string unitPedDistanceYear = null;

            TryFindResource("unitstring_Per_Pers");
            TryFindResource("unitstring_Pers_H");
            TryFindResource("unitstring_PersH_H");
            string unitPersYear = TryFindResource("unitstring_Pers_Y") as string;
            string unitPersHoursYear = TryFindResource("unitstring_PersH_Y") as string;
            string unitPersDistanceYear = null;

            string unitTime = TryFindResource("unitstring_Sec") as string;
            string unitRate = TryFindResource("unitstring_Percentage") as string;
            string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit); // $/h
            TryFindResource("unitstring_Kg_H");
            // The cost unit is a format resource with the network's cost unit inserted as argument
            // 0.
            string unitCost = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit); // $/a
            string unitEmissions = TryFindResource("unitstring_Kg_Y") as string;
            string unitFuel = null;

            // A Units value of 1 selects the mile and gallon resources, and any other value
            // selects the kilometre and litre ones. Only the per-year fuel and distance strings
            // are kept from either branch.
            if (Network.Units == 1)
            {
                TryFindResource("unitstring_Ft");
                TryFindResource("unitstring_Mph");
                TryFindResource("unitstring_Gal_H");
                TryFindResource("unitstring_VehMile_H");
                TryFindResource("unitstring_PedMile_H");
                TryFindResource("unitstring_PersMile_H");
                TryFindResource("unitstring_Mi_Y");
                unitFuel = TryFindResource("unitstring_Gal_Y") as string;
                unitVehDistanceYear = TryFindResource("unitstring_VehMile_Y") as string;
                unitPedDistanceYear = TryFindResource("unitstring_PedMile_Y") as string;
                unitPersDistanceYear = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                TryFindResource("unitstring_M");
                TryFindResource("unitstring_Km_H");
                TryFindResource("unitstring_L_H");
                TryFindResource("unitstring_VehKm_H");
                TryFindResource("unitstring_PedKm_H");
                TryFindResource("unitstring_PersKm_H");
                TryFindResource("unitstring_Km_Y");
                unitFuel = TryFindResource("unitstring_L_Y") as string;
                unitVehDistanceYear = TryFindResource("unitstring_VehKm_Y") as string;
                unitPedDistanceYear = TryFindResource("unitstring_PedKm_Y") as string;
                unitPersDistanceYear = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // Multiplier for every annual cell. For example, a tuple demand total of 1,200 with
            // 2,000 hours per year shows as 2,400,000.
            float hoursPerYear = NetworkCCG.Network.HoursPerYear;

            // Table header.

            if (analysisMethod == 1)
            {
                // The first column uses sort key 0. Its unit row cell is created with the final
                // argument true, and it gets no cell in the sort-arrow row.
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitRate, TextAlignment.Left, 0, true));
            }
            else if (analysisMethod == 2)
            {
                // The year column has no unit, so its unit cell is an empty string to keep the
                // unit row aligned with the header row.
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
            }
            else if (analysisMethod == 3)
            {
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitRate, TextAlignment.Left, 0, true));
            }
            else if (analysisMethod == 0)
            {
                // This test must match the one in the row loop. A single CCG run whose current
                // sequence has Cycle_time_option 4 shows a percentage parameter scale formatted
                // F1. Every other method-0 case shows cycle time in seconds formatted F0.
                if (networkOutput.Single_ccg == 1 && currOutSeq != null && currOutSeq.Cycle_time_option == 4)
                {
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitRate, TextAlignment.Left, 0, true));
                }
                else
                {
                    // No sorting required - all equal to page cycle time.
                    rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0, false));
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitTime, TextAlignment.Left, 0, true));
                }
            }

            // Demand flow
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
            {
                // Each data column's sort key is its variable-run id. The same value goes on the
                // header, unit and arrow cells and is passed to GetFieldByVariableIDForNetwork
                // when sorting. Options_VariableRuns must contain an entry for each id, because
                // Visible is read directly from the FirstOrDefault result.
                int sortField = 10;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, sortField, false));

                // Method 0 always labels in person units. Other methods use pedestrian units for
                // option 2, person units for option 3, and vehicle units for every other option
                // value.
                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersYear, TextAlignment.Right, sortField, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehYear, TextAlignment.Right, sortField, true));
                }

                // Each visible data column adds one cell to the arrow row, aligned to the right
                // like its value cells.
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Arrival flow
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
            {
                // Arrival flow follows the same unit rule as demand flow. Its data cell is also a
                // single total that does not depend on the subject option.
                int sortField = 19;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, sortField, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersYear, TextAlignment.Right, sortField, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehYear, TextAlignment.Right, sortField, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Delay total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
            {
                // Delay uses hour-based units. Its data cells branch the same way, but only
                // options 1, 2 and 3 give values; any other option shows a dash under the
                // vehicle-hours label.
                int sortField = 22;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, sortField, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedHoursYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursYear, TextAlignment.Right, sortField, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehHoursYear, TextAlignment.Right, sortField, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Effective stops
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
            {
                // Stops are labelled with count-per-year units, chosen by the same
                // method-then-option rule as the flow columns.
                int sortField = 23;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, sortField, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersYear, TextAlignment.Right, sortField, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehYear, TextAlignment.Right, sortField, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Travel distance
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
            {
                // Distance units come from the unit-system branch above, so for example option 2
                // on a network with Units 1 shows the per-year pedestrian-mile string.
                int sortField = 24;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, sortField, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersDistanceYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedDistanceYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersDistanceYear, TextAlignment.Right, sortField, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehDistanceYear, TextAlignment.Right, sortField, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Travel time
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
            {
                // Travel time shares the hour-based units of total delay.
                int sortField = 25;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, sortField, false));

                if (analysisMethod == 0)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPedHoursYear, TextAlignment.Right, sortField, true));
                }
                else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitPersHoursYear, TextAlignment.Right, sortField, true));
                }
                else
                {
                    rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitVehHoursYear, TextAlignment.Right, sortField, true));
                }

                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Cost total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
            {
                // Cost has one unit whatever the subject, using the network cost unit formatted
                // into the per-year cost string.
                int sortField = 11;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, sortField, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitCost, TextAlignment.Right, sortField, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Fuel total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
            {
                // Fuel uses the per-year gallon or litre unit picked by the network's unit system.
                int sortField = 12;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, sortField, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitFuel, TextAlignment.Right, sortField, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // CO2 total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
            {
                // The emission columns (ids 13 to 16) all share the per-year emissions unit.
                int sortField = 13;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, sortField, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitEmissions, TextAlignment.Right, sortField, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // CO total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
            {
                int sortField = 14;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, sortField, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitEmissions, TextAlignment.Right, sortField, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // HC total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
            {
                int sortField = 15;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, sortField, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitEmissions, TextAlignment.Right, sortField, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // NOx total
            if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
            {
                int sortField = 16;
                rowAnnualTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, sortField, false));
                rowAnnualTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitEmissions, TextAlignment.Right, sortField, true));
                rowAnnualTableHeaderSort.Cells.Add(createSortingArrowCell(sortField, HorizontalAlignment.Right));
            }

            // Table header - complete.

            // Create tablerow cells for each row of data
            IOrderedEnumerable<Output_graph_tuple> outputGraphTuplesSortedAndFiltered;

            // A null sort direction reads as false through GetValueOrDefault, so rows are then
            // sorted descending.
            bool? sortAscending = this.SortAscending;

            if (sortAscending.GetValueOrDefault())
            {
                // OrderBy is a stable sort, so tuples with equal keys keep their outputset order.
                // The query runs lazily when the foreach below enumerates it, and SortField is
                // read at that moment.
                outputGraphTuplesSortedAndFiltered = outputSet.Output_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(this.SortField, Network)); // Sort ascending (default)
            }
            else
            {
                outputGraphTuplesSortedAndFiltered = outputSet.Output_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(this.SortField, Network)); // Sort descending
            }

            foreach (Output_graph_tuple t in outputGraphTuplesSortedAndFiltered)
            {
                // Cells are appended in exactly the order the header blocks added columns, and
                // each block checks the same visibility flag. Adding or moving a column in only
                // one of the two places shifts every later value under the wrong heading.
                TableRow row = new TableRow();

                // Variable cell
                if (analysisMethod == 1)
                {
                    // Methods 1 and 3 show one decimal (for example 105 becomes "105.0") and
                    // method 2 shows whole numbers. For any other method neither the header nor
                    // the row gets a first cell, so the columns still line up.
                    row.Cells.Add(createValueCell(t.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                else if (analysisMethod == 2)
                {
                    row.Cells.Add(createValueCell(t.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                else if (analysisMethod == 3)
                {
                    row.Cells.Add(createValueCell(t.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                else if (analysisMethod == 0)
                {
                    // Same condition as the first header cell: the percentage scale gets one
                    // decimal, while cycle times are shown as whole seconds.
                    if (networkOutput.Single_ccg == 1 && currOutSeq != null && currOutSeq.Cycle_time_option == 4)
                    {
                        row.Cells.Add(createValueCell(t.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(t.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    }
                }

                // TotalDemand cell
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 10).Visible)
                {
                    // N0 formatting rounds to a whole number with group separators from the
                    // current culture. Demand uses the single demand total for every subject
                    // option.
                    row.Cells.Add(createValueCell((t.Demand_flow_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                // Total Flow cell
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 19).Visible)
                {
                    row.Cells.Add(createValueCell((t.Arrival_flow_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                // Delay total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 22).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        // Method 0 always reads the person field. F0 has no group separators, so
                        // 3.2 per hour over 2,500 hours prints as "8000", whereas the N0 columns
                        // would print "8,000".
                        row.Cells.Add(createValueCell((t.Delay_control_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
                    {
                        row.Cells.Add(createValueCell((t.Delay_control_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                    {
                        row.Cells.Add(createValueCell((t.Delay_control_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                    {
                        row.Cells.Add(createValueCell((t.Delay_control_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // A dash keeps the cell count for this column when the subject option is
                        // none of 1, 2 or 3.
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                // Effective Stops
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 23).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        // Stops take the person, vehicle or pedestrian field by the same branching
                        // as delay, and any other option shows a dash.
                        row.Cells.Add(createValueCell((t.Total_stops_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
                    {
                        row.Cells.Add(createValueCell((t.Total_stops_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                    {
                        row.Cells.Add(createValueCell((t.Total_stops_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                    {
                        row.Cells.Add(createValueCell((t.Total_stops_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                // Travel distance
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 24).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        // Distance fields follow the same method-then-option choice, and the unit
                        // row's distance label describes their per-year scale.
                        row.Cells.Add(createValueCell((t.Travel_dist_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
                    {
                        row.Cells.Add(createValueCell((t.Travel_dist_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                    {
                        row.Cells.Add(createValueCell((t.Travel_dist_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                    {
                        row.Cells.Add(createValueCell((t.Travel_dist_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                // Travel time
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 25).Visible)
                {
                    if (analysisMethod == 0)
                    {
                        // Travel time uses the same field choice as delay and stops.
                        row.Cells.Add(createValueCell((t.Travel_time_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
                    {
                        row.Cells.Add(createValueCell((t.Travel_time_total_veh * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
                    {
                        row.Cells.Add(createValueCell((t.Travel_time_total_person * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
                    {
                        row.Cells.Add(createValueCell((t.Travel_time_total_ped * hoursPerYear).ToString("F0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                }

                // Cost total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 11).Visible)
                {
                    // Cost is one operating-cost total for every subject and is formatted with
                    // group separators.
                    row.Cells.Add(createValueCell((t.Operating_cost_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                // Fuel total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 12).Visible)
                {
                    // Fuel and the emission columns below show a dash for non-zero methods whose
                    // subject option is pedestrians (2) or persons (3). Every other combination,
                    // including all of method 0, shows the annual total.
                    if (analysisMethod != 0 && (Network.NetworkResultTarget_DemandSensitivity.Option == 2 || Network.NetworkResultTarget_DemandSensitivity.Option == 3))
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell((t.Fuel_consumption_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                // CO2 total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 13).Visible)
                {
                    if (analysisMethod != 0 && (Network.NetworkResultTarget_DemandSensitivity.Option == 2 || Network.NetworkResultTarget_DemandSensitivity.Option == 3))
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell((t.Carbon_dioxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                // CO total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 14).Visible)
                {
                    if (analysisMethod != 0 && (Network.NetworkResultTarget_DemandSensitivity.Option == 2 || Network.NetworkResultTarget_DemandSensitivity.Option == 3))
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell((t.Carbon_monoxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                // HC total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 15).Visible)
                {
                    if (analysisMethod != 0 && (Network.NetworkResultTarget_DemandSensitivity.Option == 2 || Network.NetworkResultTarget_DemandSensitivity.Option == 3))
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell((t.Hydrocarbons_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                // NOx total
                if (UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == 16).Visible)
                {
                    if (analysisMethod != 0 && (Network.NetworkResultTarget_DemandSensitivity.Option == 2 || Network.NetworkResultTarget_DemandSensitivity.Option == 3))
                    {
                        row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell((t.Nox_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                }

                // The row enters the table only after all of its visible columns have been filled,
                // so each row has one cell per header column.
                tablerowgroupAnnual.Rows.Add(row);
            }

            // A single footer cell is added on each rebuild; ClearReport removes it before the
            // next one.
            rowAnnualFooter.Cells.Add(createValueCellAnnualFooter());
            // Padding is applied after every row exists so that it reaches all of them.
            applyRowLeftRightPadding(tablerowgroupAnnual);

            // An attached user template overrides the standard report setting, even when the
            // template's value is false.
            bool footnotesVisible = UserRepTemplateReportFragment != null ? templateFootnotesVisible : standardFootnotesVisible;

            // Emptied on every rebuild so the no-options message never appears twice and
            // disappears once a column becomes visible.
            paraNoOptions.Inlines.Clear();

            // A header row with at most one cell holds only the variable column, meaning no data
            // column is visible. The message appears only when footnotes are visible.
            if (footnotesVisible && rowAnnualTableHeader.Cells.Count <= 1)
            {
                paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
            }
        }
    }
}
