/*
 * Builds a flow-document table that lists, for each selected origin-destination pair with
 * calculated output, its routes and their performance values, either as totals (MCClass 0) or for
 * one class. Each handler that rebuilds calls CreateDocumentContent, which clears the table and
 * then fills the headers, the body rows and the footnotes, in that order. Headers must come first
 * because that step resizes the table's columns, and each body banner row spans the column count
 * it leaves behind. The footnote dictionary is state shared across the steps: ClearReport empties
 * it, the body adds entries while it writes rows, and the footnote step reads it last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// The report fragment for the route performance of each origin-destination.
    /// </summary>
    public partial class AssignTripODMCRoutesPerformanceFlowDoc : BaseNetworkOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockValue2;
        private Style _styleBlockUnit;

        /// <summary>
        /// Whitelist of performance IDs that may become value columns; a user option shows as a
        /// column only if it is both Visible and in this list.
        /// </summary>
        private enumSIAssignPerformanceIDs[] columnIDsIncluded;
        /// <summary>
        /// Footnote key to footnote text, rebuilt on every refresh: "#" marks routes that have a
        /// Route object, and each route name maps to its description.
        /// </summary>
        private SortedDictionary<string, string> fnDict;

        /// <summary>
        /// Cached at the start of each rebuild from AssignScheme.OutputAssignScheme; the body step
        /// reads the OD results from it.
        /// </summary>
        private OutputAssignScheme outputset;
        /// <summary>
        /// Zero selects the route totals; any other value selects the per-class record whose
        /// MCClass matches. The metadata has no change callback, so setting it alone does not
        /// rebuild the table.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(AssignTripODMCRoutesPerformanceFlowDoc), new PropertyMetadata(0));

        /// <summary>
        /// The constructor, which initialises the component.
        /// </summary>
        public AssignTripODMCRoutesPerformanceFlowDoc()
        {
            // The performance measures the table has value columns for, with the minimum
            // assignment cost (18) and the duality gap (19) of all classes.
            columnIDsIncluded = new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 18, 19 }
                .Select(id => (enumSIAssignPerformanceIDs)id).ToArray();
            // Created before InitializeComponent because a rebuild triggered while the markup sets
            // properties would reach fnDict.Clear() in ClearReport.
            fnDict = new SortedDictionary<string, string>();
            InitializeComponent();
        }
        /// <summary>
        /// Dispatcher.Invoke runs the rebuild synchronously on the thread that owns this document,
        /// so the table is updated from that thread whatever thread raised the event. An exception
        /// from the rebuild is swallowed, leaving whatever rows were built before it.
        /// </summary>
        protected override void NetworkOutputChanged(object sender, EventArgs e)
        {
            base.NetworkOutputChanged(sender, e);
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateDocumentContent();
                }));
            }
            catch { }
        }
        /// <summary>
        /// Same dispatch and exception handling as NetworkOutputChanged, but for a change to the
        /// scheme's assignment output.
        /// </summary>
        protected override void AssignSchemeOutputChanged(object sender, EventArgs e)
        {
            base.AssignSchemeOutputChanged(sender, e);
            try
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateDocumentContent();
                }));
            }
            catch { }
        }
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }
        /// <summary>
        /// The table is rebuilt only when the sort field moves between two non-negative values.
        /// Changes to or from 0, the Route column, also trigger a rebuild from this handler.
        /// </summary>
        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if ((int)args.OldValue >= 0 && (int)args.NewValue >= 0)
                CreateDocumentContent();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unboxing to bool? lets null pass through; a change to or from null does not rebuild,
            // and only a change between true and false does.
            if (((bool?)args.OldValue).HasValue && ((bool?)args.NewValue).HasValue)
                CreateDocumentContent();
        }

        /// <summary>
        /// Removing the handler before adding it keeps successive scheme changes from stacking
        /// subscriptions. If the new scheme has no output yet, the handler stays detached and the
        /// current table is kept unchanged.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                UserSettingsManager.Options_Assign_Performance_ODs_Changed -= UserSettingsManager_Options_ODPerformance_Changed;

            if (e.NewValue != null && AssignScheme != null && AssignScheme.OutputAssignScheme != null)
            {
                UserSettingsManager.Options_Assign_Performance_ODs_Changed += UserSettingsManager_Options_ODPerformance_Changed;
                CreateDocumentContent();
            }
        }
        /// <summary>
        /// Rebuilds on the raising thread directly, with no dispatcher hop and no exception guard,
        /// unlike the output handlers.
        /// </summary>
        private void UserSettingsManager_Options_ODPerformance_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// When there is no output, the table is left fully cleared, with header rows, body and
        /// footnotes all empty. Footnote visibility comes from the user template fragment if one is
        /// set; otherwise it comes from the standard report settings entry selected by the two
        /// fixed IDs.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            outputset = AssignScheme?.OutputAssignScheme;
            ClearReport();

            if (outputset != null)
            {
                PopulateTripPerformanceRoutesTableHeaders();
                PopulateTripPerformanceRoutesTableContent();

                if (UserRepTemplateReportFragment != null)
                {
                    if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                    {
                        // The footnote group is cleared in both branches, so it holds only the
                        // rows that PopulateFootnotes adds from the dictionary filled by the body
                        // step.
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote, fnDict);
                    }
                    else
                        tablerowgroupFootnote.Rows.Clear();
                }
                else
                {
                    StandardReportFragmentSetting standardReportFragmentSetting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 406).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 40602);
                    if (standardReportFragmentSetting.FootnotesVisible)
                    {
                        tablerowgroupFootnote.Rows.Clear();
                        PopulateFootnotes(tablerowgroupFootnote, fnDict);
                    }
                    else
                        tablerowgroupFootnote.Rows.Clear();
                }
            }
        }

        /// <summary>
        /// Releases the cached output and the footnote texts before the base class disposes.
        /// </summary>
        public override void Dispose()
        {
            outputset = null;

            fnDict.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Empties the header, unit and sort-arrow rows, the body and the footnotes, but leaves the
        /// table's columns in place; the header step adjusts the column count on the next build.
        /// </summary>
        private void ClearReport()
        {
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tableRowGroupContent.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
            fnDict.Clear();
        }
        private void PopulateTripPerformanceRoutesTableHeaders()
        {
            int columnCount = tableTripPerformanceRoutes.Columns.Count;
            // Visible whitelisted options plus one for the Route column. For example, visible IDs
            // 1, 2, 8 and 19 give 4 + 1 = 5.
            int countColsIncluded = UserSettingsManager.Options_AssignODsPerformance.Count(i => i.Visible ? columnIDsIncluded.Contains((enumSIAssignPerformanceIDs)i.ODPerformance_id) : false) + 1;

            // For a single class, the minimum assignment cost and duality gap columns are left
            // out, so each one that is visible takes one column off the count. With the example
            // above and MCClass 2, 5 becomes 4: Route, 1, 2 and 8.
            if (columnIDsIncluded.ToList().Contains(enumSIAssignPerformanceIDs.DualityGap))
                if (UserSettingsManager.Options_AssignODsPerformance.FirstOrDefault(m => m.ODPerformance_id == 19).Visible)
                    if (MCClass != 0)
                        countColsIncluded--;

            if (columnIDsIncluded.ToList().Contains(enumSIAssignPerformanceIDs.MinAssignmentCost))
                if (UserSettingsManager.Options_AssignODsPerformance.FirstOrDefault(m => m.ODPerformance_id == 18).Visible)
                    if (MCClass != 0)
                        countColsIncluded--;

            // Removes surplus trailing columns in one pass, or adds one column per pass until the
            // counts match. For example, 8 columns with 5 needed gives RemoveRange(5, 3); 5
            // columns with 7 needed loops twice. The title cell's span is updated on each pass.
            while (countColsIncluded != columnCount)
            {
                if (countColsIncluded < columnCount)
                    tableTripPerformanceRoutes.Columns.RemoveRange(countColsIncluded, columnCount - countColsIncluded);
                else
                {
                    // Added columns get star width 1 and the fixed width value of 45.
                    TableColumnEnhanced column = new TableColumnEnhanced { PreferredWidth = new GridLength(1, GridUnitType.Star), PreferredFixedWidth = new GridLength(45) };
                    tableTripPerformanceRoutes.Columns.Add(column);
                }
                cellTableTitle.ColumnSpan = countColsIncluded;
                columnCount = tableTripPerformanceRoutes.Columns.Count;
            }

            // The Route column uses sort field 0; the body step sorts by route name for that
            // field.
            rowTableHeader.Cells.Add(createSortableTableHeaderCell("Route",
                                                                   TextAlignment.Left,
                                                                   0,
                                                                   false));
            rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("",
                                                                       TextAlignment.Left,
                                                                       0,
                                                                       true));
            rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));

            // Walks the options in list order, and the body step walks them in the same order.
            // Header text comes from a resource keyed by the performance ID.
            foreach (Options_AssignODsPerformance i in UserSettingsManager.Options_AssignODsPerformance.Where(i => i.Visible ? columnIDsIncluded.Contains((enumSIAssignPerformanceIDs)i.ODPerformance_id) : false))
            {
                // Matches the decrements above: for a single class, these two IDs get no header,
                // unit or sort cell.
                if (i.ODPerformance_id == 18 || i.ODPerformance_id == 19)
                    if (MCClass != 0)
                        continue;

                rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportTripSummaryHeader_" + i.ODPerformance_id) as string, TextAlignment.Right, i.ODPerformance_id, false));

                switch (i.ODPerformance_id)
                {
                    case 1:
                    case 2:
                    case 3:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Veh_H") as string, TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    case 6:
                        // VolumeBin.Units equal to 1 selects the mph, ft and gal unit strings; any
                        // other value selects km/h, m and L.
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(AssignScheme.VolumeBin.Units == 1 ? TryFindResource("unitstring_Mph") as string : TryFindResource("unitstring_Km_H") as string, TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    case 7:
                        string mm = AssignScheme.VolumeBin.Units == 1 ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string;
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(mm, TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    case 8:
                    case 9:
                    case 10:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Sec") as string, TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    case 11:
                        // The network's cost unit is formatted into the per-vehicle cost unit
                        // string.
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(String.Format(TryFindResource("unitstring_Dollar_Veh") as string, AssignScheme.Network.CostUnit), TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    case 12:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(AssignScheme.VolumeBin.Units == 1 ? TryFindResource("unitstring_Gal_Veh") as string : TryFindResource("unitstring_L_Veh") as string, TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(TryFindResource("unitstring_Kg_Veh") as string, TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                    // IDs with no unit, such as 4, 18 and 19, get an empty unit cell so that the
                    // unit row keeps one cell per column.
                    default:
                        rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, i.ODPerformance_id, true));
                        break;
                }

                rowTableHeaderSort.Cells.Add(createSortingArrowCell(i.ODPerformance_id, HorizontalAlignment.Right));
            }
        }
        private void PopulateTripPerformanceRoutesTableContent()
        {
            // Only ODs with calculated results, whose origin and destination zones appear together
            // as one pair in the current OD selection, are listed.
            foreach (OutputAssignOD m in outputset.OutputAssignODs.Where(m => m.Calc_exists ? AssignZoneODSelection.AssignZoneODSelectionItems.Any(od => od.OriginZone == m.OriginSchemeZone.Zone && od.DestinationZone == m.DestinationSchemeZone.Zone) : false))
            {
                TableRow rowAssignmentWorkbookPerformance = new TableRow();
                rowAssignmentWorkbookPerformance.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The banner row for each OD spans the column count set by the header step, so the
                // headers must be built first.
                rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(String.Format("Origin: {0}         Destination: {1}", m.OriginSchemeZone.Zone.ID, m.DestinationSchemeZone.Zone.ID), TextAlignment.Left, TryFindResource("outputReportBrushTableRowAlternBackground") as Brush, tableTripPerformanceRoutes.Columns.Count));
                tableRowGroupContent.Rows.Add(rowAssignmentWorkbookPerformance);
                List<OutputAssignODRoute> outputAssignODRoutes = m.OutputAssignODRoutes.ToList();
                // Limits the route rows per OD; a limit of 0 or less shows only the banner,
                // because intCount starts at 1.
                int intMaxNumberRoutesToShow = UserSettingsManager.UserSetting.Option.Max_Number_Routes_Trip_Performance;
                int intCount = 1;
                // Sort field 0 orders by route name. Other fields order by the totals value or by
                // the matching class record's value. The class value is boxed to object so that a
                // route with no record for the class gives a null key instead of throwing; such
                // routes are then dropped below.
                foreach (OutputAssignODRoute outputAssignODRoute in SortAscending.Value
                              ? SortField == 0
                                   ? outputAssignODRoutes.OrderBy(m => m.Name)
                                   : MCClass == 0
                                        ? outputAssignODRoutes.OrderBy(g => g.OutputAssignODRoutePerformance.GetFieldByAssignODPerformanceIDUsingOutputSet(SortField))
                                        : outputAssignODRoutes.OrderBy(g => (object)g.OutputAssignODRoutePerformance.CurrentVersionOutputAssignODRoutePerformanceMCs.FirstOrDefault(m => m.MCClass == MCClass)?.GetFieldByAssignODPerformanceIDUsingOutputSet(SortField))
                              : SortField == 0
                                   ? outputAssignODRoutes.OrderByDescending(m => m.Name)
                                   : MCClass == 0
                                        ? outputAssignODRoutes.OrderByDescending(g => g.OutputAssignODRoutePerformance.GetFieldByAssignODPerformanceIDUsingOutputSet(SortField))
                                        : outputAssignODRoutes.OrderByDescending(g => (object)g.OutputAssignODRoutePerformance.CurrentVersionOutputAssignODRoutePerformanceMCs.FirstOrDefault(m => m.MCClass == MCClass)?.GetFieldByAssignODPerformanceIDUsingOutputSet(SortField)))
                {
                    // intCount rises only after a row is added, so routes skipped for a missing
                    // class record do not use up the limit. With a limit of 3, the first three
                    // kept routes in sort order are shown.
                    if (intCount > intMaxNumberRoutesToShow)
                        break;

                    OutputAssignODRoutePerformance outputAssignODRoutePerformance = outputAssignODRoute.OutputAssignODRoutePerformance;
                    // With MCClass 0, this looks for a record with class 0; the result is not
                    // used, because every cell then reads the totals.
                    OutputAssignODRoutePerformanceMC outputAssignODRoutePerformanceMC = outputAssignODRoute.OutputAssignODRoutePerformance.CurrentVersionOutputAssignODRoutePerformanceMCs.FirstOrDefault(m => m.MCClass == MCClass);
                    if (MCClass != 0 && outputAssignODRoutePerformanceMC == null)
                        continue;

                    rowAssignmentWorkbookPerformance = new TableRow();
                    // A "#" suffix marks routes linked to a Route object and is paired with the
                    // "#" footnote added below.
                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell((outputAssignODRoute.Route != null ? outputAssignODRoute.Name + "#" : outputAssignODRoute.Name), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    if (outputAssignODRoute.Route != null)
                        addFootnote(fnDict, "#", null);
                    addFootnote(fnDict, outputAssignODRoute.Name, outputAssignODRoute);

                    // Cells follow the same filtered option order as the header loop. IDs 18 and
                    // 19 match no case below, so they add no cell.
                    foreach (int columnDataSetID in UserSettingsManager.Options_AssignODsPerformance.Where(i => i.Visible ? columnIDsIncluded.Contains((enumSIAssignPerformanceIDs)i.ODPerformance_id) : false).Select(j => j.ODPerformance_id))
                    {
                        // Each case writes the totals value when MCClass is 0, and otherwise the
                        // class record, which the check above has shown to be non-null. Formats
                        // set the decimals; for example, a degree of saturation of 0.8567 prints
                        // as "0.857" with F3.
                        switch (columnDataSetID)
                        {
                            case 15:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Carbon_monoxide_average.ToString("F2"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Carbon_monoxide_average.ToString("F2"), enumSITableCellSuperscript.None));
                                break;
                            case 13:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Carbon_dioxide_average.ToString("F1"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Carbon_dioxide_average.ToString("F1"), enumSITableCellSuperscript.None));
                                break;
                            case 4:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Deg_satn.ToString("F3"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Deg_satn.ToString("F3"), enumSITableCellSuperscript.None));
                                break;
                            case 9:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Delay_control_average.ToString("F2"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Delay_control_average.ToString("F2"), enumSITableCellSuperscript.None));
                                break;
                            case 10:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.None));
                                break;
                            case 2:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Flow_total_assigned.ToString("F0"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Flow_assigned.ToString("F0"), enumSITableCellSuperscript.None));
                                break;
                            case 3:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Flow_total_fixed.ToString("F0"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Flow_fixed.ToString("F0"), enumSITableCellSuperscript.None));
                                break;
                            case 1:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Flow_total.ToString("F0"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Flow.ToString("F0"), enumSITableCellSuperscript.None));
                                break;
                            case 12:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Fuel_consumption_average.ToString("F1"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Fuel_consumption_average.ToString("F1"), enumSITableCellSuperscript.None));
                                break;
                            case 14:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Hydrocarbons_average.ToString("F3"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Hydrocarbons_average.ToString("F3"), enumSITableCellSuperscript.None));
                                break;
                            case 11:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Operating_cost_average.ToString("F2"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Operating_cost_average.ToString("F2"), enumSITableCellSuperscript.None));
                                break;
                            case 16:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Nox_average.ToString("F3"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Nox_average.ToString("F3"), enumSITableCellSuperscript.None));
                                break;
                            case 7:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.None));
                                break;
                            case 6:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Travel_speed.ToString("F2"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Travel_speed.ToString("F2"), enumSITableCellSuperscript.None));
                                break;
                            case 8:
                                if (MCClass == 0)
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformance.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.None));
                                else
                                    rowAssignmentWorkbookPerformance.Cells.Add(createValueCell(outputAssignODRoutePerformanceMC.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.None));
                                break;
                        }
                    }
                    tableRowGroupContent.Rows.Add(rowAssignmentWorkbookPerformance);
                    intCount++;
                }
            }
            // Padding is applied once to every body row, including the OD banner rows, after all
            // ODs have been added.
            applyRowLeftRightPadding(tableRowGroupContent);
        }
        /// <summary>
        /// The first entry for a key wins, so a route name that appears under several ODs keeps
        /// only the first route's description. The "#" text comes from a resource. Any other key
        /// without a route object is not added.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key, OutputAssignODRoute outputAssignODRoute = null)
        {
            if (!fnDict.ContainsKey(key))
            {
                if (key.Equals("#"))
                    fnDict.Add(key, TryFindResource($"reportAssignTripPerformanceReportFootnote_{key}") as string);
                else if (outputAssignODRoute != null)
                    fnDict.Add(key, outputAssignODRoute.RouteDescription);
            }
        }
    }
}
