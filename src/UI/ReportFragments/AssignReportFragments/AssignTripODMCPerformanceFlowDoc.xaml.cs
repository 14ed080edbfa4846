/*
 * Builds a flow-document table of trip performance for each origin-destination pair of the current
 * assignment scheme's output, with one row per route and movement class. Any change to network
 * output, scheme output, the scheme itself, or the related user settings triggers a full rebuild
 * on the UI thread. Each rebuild clears the rows, resizes the columns to the visible performance
 * measures, writes a header row and a unit row, then adds a banner row per OD followed by that
 * OD's route and class rows. Percentage columns compare route flow with OD flow. When an OD's
 * route flows do not add up to its total, a superscript marker and a footnote are added, collected
 * in a sorted dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignReportFragments
{
    /// <summary>
    /// Interaction logic for AssignTripODMCPerformanceFlowDoc.xaml
    /// </summary>
    public partial class AssignTripODMCPerformanceFlowDoc : BaseNetworkOutputFlowDocument
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockValue2;
        private Style _styleBlockUnit;

        /// <summary>
        /// Performance ids that can become value columns. Settings entries with any other id are
        /// left out by the header filter and by the content filter alike, so header and value cells
        /// stay aligned.
        /// </summary>
        private enumSIAssignPerformanceIDs[] columnIDsIncluded;

        /// <summary>
        /// Output of the current assign scheme, captured at the start of each rebuild. When it is
        /// null, nothing beyond an empty table is rendered. It is released in Dispose.
        /// </summary>
        private OutputAssignScheme outputset;

        public AssignTripODMCPerformanceFlowDoc()
        {
            // The performance measures the table has value columns for.
            columnIDsIncluded = new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 20, 21, 22 }
                .Select(id => (enumSIAssignPerformanceIDs)id).ToArray();
            // The id array is built before the XAML loads. The tables and rows named in this class
            // come from InitializeComponent, so no rebuild can run before this call.
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the report when the network output changes. Dispatcher.Invoke is synchronous,
        /// so the caller waits until the rebuild has finished on the UI thread.
        /// </summary>
        protected override void NetworkOutputChanged(object sender, EventArgs e)
        {
            base.NetworkOutputChanged(sender, e);
            try
            {
                // The empty catch discards any exception from the rebuild, so the document keeps
                // whatever rows had been added before the throw.
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    this.CreateDocumentContent();
                }));
            }
            catch { }
        }

        /// <summary>
        /// Same rebuild path as the network output handler, triggered when the scheme's own output
        /// changes.
        /// </summary>
        protected override void AssignSchemeOutputChanged(object sender, EventArgs e)
        {
            base.AssignSchemeOutputChanged(sender, e);
            try
            {
                this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                new Action(() =>
                {
                    this.CreateDocumentContent();
                }));
            }
            catch { }
        }

        /// <summary>
        /// Updates the report if the AssignScheme is changed
        /// </summary>
        /// <param name="e"></param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Detaches the settings handlers tied to the previous scheme before anything else, so
            // a handler is attached at most once across scheme switches. Removing a handler that
            // was never attached is a no-op for .NET events, so this is harmless even when the
            // previous scheme had no output.
            if (e.OldValue != null)
            {
                UserSettingsManager.Options_Assign_Performance_ODs_Changed -= new EventHandler(UserSettingsManager_Options_ODPerformance_Changed);
                UserSettingsManager.Options_StandardReportMCs_Changed -= new EventHandler(UserSettingsManager_Options_ODPerformance_Changed);
            }

            base.AssignSchemePropertyChanged(e);

            // When the new scheme or its output is missing, the method returns without
            // resubscribing and without a rebuild. The document then keeps its previous content
            // until another change event arrives.
            if (e.NewValue == null) return;
            if (AssignScheme == null) return;
            if (AssignScheme.OutputAssignScheme == null) return;

            // Both settings events go to the same handler. A change to the visible measures or to
            // the selected movement classes alters columns or rows, so either one needs a full
            // rebuild.
            UserSettingsManager.Options_Assign_Performance_ODs_Changed += new EventHandler(UserSettingsManager_Options_ODPerformance_Changed);
            UserSettingsManager.Options_StandardReportMCs_Changed += new EventHandler(UserSettingsManager_Options_ODPerformance_Changed);
            this.CreateDocumentContent();
        }

        private void UserSettingsManager_Options_ODPerformance_Changed(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        /// <summary>
        /// Rebuild order matters: clear, check for output, check that at least one OD qualifies,
        /// write the headers, write the content, then write the footnotes. The content reads the
        /// column count set by the header step. The SortedDictionary keeps footnotes ordered by
        /// their key text.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

            outputset = AssignScheme?.OutputAssignScheme;
            // Clearing comes before the null check, so a scheme without output leaves an emptied
            // table rather than stale rows.
            ClearReport();

            if (outputset == null) return;

            // An OD qualifies when its calculation exists and either no zone pair is selected or
            // its origin and destination zones match one selected pair. The content method applies
            // the same test. If no OD qualifies, the whole table section is taken out of the
            // document's blocks.
            if (!outputset.OutputAssignODs.Any(m => m.Calc_exists && (!AssignZoneODSelection.AssignZoneODSelectionItems.Any() || AssignZoneODSelection.AssignZoneODSelectionItems.Any(od => od.OriginZone == m.OriginSchemeZone.Zone && od.DestinationZone == m.DestinationSchemeZone.Zone))))
            {
                Blocks.Remove(sectionTripPerformanceODMCTable);
                return;
            }

            PopulateTripODMCPerformanceTableHeaders();
            PopulateTripODMCPerformanceTableContent(ref fnDict);
            // Footnotes are only written when at least one percentage cell was marked during
            // content generation.
            if (fnDict.Count > 0)
            {
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }
        }

        public override void Dispose()
        {
            // Drops the reference to the output set so this document no longer holds it after
            // disposal.
            outputset = null;
            base.Dispose();
        }

        /// <summary>
        /// Clears the contents of the Report.  Used when there are no network results.
        /// </summary>
        private void ClearReport()
        {
            // Header cells are cleared along with the rows because both header rows are rebuilt on
            // every pass. Columns are not cleared here; the header method resizes them instead.
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            tableRowGroupContent.Rows.Clear();
            tablerowgroupFootnote.Rows.Clear();
        }

        /// <summary>
        /// Populate table headers
        /// </summary>
        private void PopulateTripODMCPerformanceTableHeaders()
        {
            //
            // Adjust column structure based on user selections
            //
            int columnCount = tableTripPerformanceODMC.Columns.Count;

            // Two fixed columns, Route and Mov Class, plus one column per visible measure whose id
            // is in the included list. For example, six visible entries where one has id 5, which
            // is not included, give 5 + 2 = 7 columns.
            int columnsNeeded = UserSettingsManager.Options_AssignODsPerformance.Count(m => m.Visible && columnIDsIncluded.Contains((enumSIAssignPerformanceIDs)m.ODPerformance_id)) + 2;

            // A surplus is removed in a single RemoveRange from the end. A shortfall is filled one
            // auto-width column at a time, with a fixed width of 45 as the fallback. The loop ends
            // when the counts match.
            while (columnsNeeded != columnCount)
            {
                if (columnsNeeded < columnCount)
                    tableTripPerformanceODMC.Columns.RemoveRange(columnsNeeded, columnCount - columnsNeeded);
                else
                {
                    tableTripPerformanceODMC.Columns.Add(new TableColumnEnhanced()
                    {
                        PreferredWidth = new GridLength(1, GridUnitType.Auto),
                        PreferredFixedWidth = new GridLength(45)
                    });
                }

                columnCount = tableTripPerformanceODMC.Columns.Count;
            }

            //
            // Table title
            //
            cellTableTitle.ColumnSpan = columnsNeeded;

            // The two fixed columns get header text. The unit row gets empty cells in the same
            // positions so its cells line up with the header row.
            rowTableHeader.Cells.Add(createTableHeaderCell("Route", TextAlignment.Left));
            rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding("", TextAlignment.Left));
            rowTableHeader.Cells.Add(createTableHeaderCellNoRightPadding("Mov Class", TextAlignment.Left));
            rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding("", TextAlignment.Left));

            // Visible included measures, ordered by Position. The content method repeats this
            // exact filter and ordering, so the nth header cell describes the nth value cell of
            // every row.
            var list = UserSettingsManager.Options_AssignODsPerformance.Where(i =>
            {
                if (!i.Visible) return false;
                else return columnIDsIncluded.Contains((enumSIAssignPerformanceIDs)i.ODPerformance_id);
            }).OrderBy(i => i.Position);

            foreach (var j in list)
            {
                // Header text comes from a resource keyed by the measure id. TryFindResource
                // returns null when the key is absent, and the cast then passes null text to the
                // cell.
                rowTableHeader.Cells.Add(createTableHeaderCellNoRightPadding(TryFindResource("reportTripSummaryHeader_" + j.ODPerformance_id.ToString()) as string, TextAlignment.Right));

                // Exactly one unit cell is added per measure, keeping the unit row the same length
                // as the header row. Flow measures share one unit, times share seconds, and the
                // emission measures share one per-vehicle unit.
                switch (j.ODPerformance_id)
                {
                    case 1:
                    case 2:
                    case 3:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(TryFindResource("unitstring_Veh_H") as string, TextAlignment.Right));
                        break;

                    case 6:
                        // A VolumeBin.Units value of 1 selects mph here, feet for id 7 and gallons
                        // for id 12. Any other value selects km/h, metres and litres.
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(AssignScheme.VolumeBin.Units == 1 ?
                            TryFindResource("unitstring_Mph") as string :
                            TryFindResource("unitstring_Km_H") as string, TextAlignment.Right));
                        break;

                    case 7:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(AssignScheme.VolumeBin.Units == 1 ?
                            TryFindResource("unitstring_Ft") as string :
                            TryFindResource("unitstring_M") as string, TextAlignment.Right));
                        break;

                    case 8:
                    case 9:
                    case 10:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(TryFindResource("unitstring_Sec") as string, TextAlignment.Right));
                        break;

                    case 11:
                        // The network's cost unit is inserted into the format placeholder of the
                        // cost-per-vehicle resource string.
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(string.Format(TryFindResource("unitstring_Dollar_Veh") as string, AssignScheme.Network.CostUnit), TextAlignment.Right));
                        break;

                    case 12:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(AssignScheme.VolumeBin.Units == 1 ?
                            TryFindResource("unitstring_Gal_Veh") as string :
                            TryFindResource("unitstring_L_Veh") as string, TextAlignment.Right));
                        break;

                    case 13:
                    case 14:
                    case 15:
                    case 16:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(TryFindResource("unitstring_Kg_Veh") as string, TextAlignment.Right));
                        break;

                    case 20:
                    case 21:
                    case 22:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding(TryFindResource("unitstring_Percentage") as string, TextAlignment.Right));
                        break;

                    // Among the included ids, only 4 reaches this branch. Degree of saturation has
                    // no unit, so it gets a blank cell.
                    default:
                        rowTableHeaderUnit.Cells.Add(createTableHeaderCellNoRightPadding("", TextAlignment.Right));
                        break;
                }

            }
        }

        private void PopulateTripODMCPerformanceTableContent(ref SortedDictionary<string, string> fnDict)
        {
            // Movement classes that appear both in the volume bin's included classes and in the
            // network's included classes. Class 0 is then added; the code below treats it as the
            // row of route totals. A duplicate 0 would do no harm, because only the Contains test
            // reads this list.
            var intersect = outputset.AssignScheme.VolumeBin.SortedIncludedVolumeMCs.Select(m => m.MCClass).Distinct().ToList().Intersect(outputset.AssignScheme.Network.IncludedMCClassesWithAllMC.Distinct().ToList()).ToList();
            intersect.Add(0);

            // Classes selected in the standard report settings whose ReportID is 406, kept only
            // when they passed the intersection above. The order follows the settings list, so
            // rows for each route appear in that order.
            var mcList = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 406 && mc.IsSelected)
                .Select(mc => mc.MC_class)
                .Where(mc => intersect.Contains(mc))
                .ToList();

            // Uses the same qualifying-OD test as CreateDocumentContent, so the early exit there
            // and the rows here agree on which ODs exist.
            foreach (var m in outputset.OutputAssignODs.Where(m => m.Calc_exists && (!AssignZoneODSelection.AssignZoneODSelectionItems.Any() || AssignZoneODSelection.AssignZoneODSelectionItems.Any(od => od.OriginZone == m.OriginSchemeZone.Zone && od.DestinationZone == m.DestinationSchemeZone.Zone))))
            {
                OutputAssignODPerformance odp = m.OutputAssignODPerformance;

                // Banner row naming the origin and destination zones. Its single cell spans all
                // current columns, which is why the headers must be sized first.
                TableRow trF = new TableRow();

                trF.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                string t = "Origin: " + m.OriginSchemeZone.Zone.ID + "         " + "Destination: " + m.DestinationSchemeZone.Zone.ID;
                trF.Cells.Add(createValueCell(t, TextAlignment.Left, TryFindResource("outputReportBrushTableRowAlternBackground") as Brush, tableTripPerformanceODMC.Columns.Count));

                tableRowGroupContent.Rows.Add(trF);

                // Flags marking a mismatch between an OD's total and the sum of its route values:
                // L_0 for assigned flow, L_1 for fixed flow and L_2 for total flow. They are reset
                // for each OD.
                bool L_0 = false, L_1 = false, L_2 = false;

                // The 0.1 tolerance absorbs rounding. For example, routes of 40.0 and 59.8 summing
                // to 99.8 against an OD total of 100.0 differ by 0.2, so the flag is set.
                if (Math.Abs(m.OutputAssignODRoutes.Sum(odr => odr.OutputAssignODRoutePerformance.Flow_total_assigned) - m.OutputAssignODPerformance.Flow_total_assigned) > 0.1) L_0 = true;

                if (Math.Abs(m.OutputAssignODRoutes.Sum(odr => odr.OutputAssignODRoutePerformance.Flow_total_fixed) - m.OutputAssignODPerformance.Flow_total_fixed) > 0.1) L_1 = true;

                if (Math.Abs(m.OutputAssignODRoutes.Sum(odr => odr.OutputAssignODRoutePerformance.Flow_total) - m.OutputAssignODPerformance.Flow_total) > 0.1) L_2 = true;

                foreach (var od in m.OutputAssignODRoutes)
                {
                    OutputAssignODRoutePerformance odrp = od.OutputAssignODRoutePerformance;
                    // The route label appears only on the first class row of each route. It is
                    // blanked after that first row so later rows of the group show an empty Route
                    // cell.
                    string originzone = od.RouteID_ForReports;

                    foreach (int mc in mcList)
                    {
                        TableRow tr2 = new TableRow();

                        tr2.Cells.Add(createValueCell(originzone, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        originzone = "";

                        // The class name comes from a resource keyed by class number, including
                        // key 0 for the totals row.
                        tr2.Cells.Add(createValueCell(TryFindResource(string.Format("mc_shortname_assign_{0}", mc)) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                        // Per-class records for the route and for the whole OD, found by class
                        // number. FirstOrDefault yields null when the class is absent, and the
                        // percentage branches check odpm for null before dividing.
                        OutputAssignODRoutePerformanceMC odrpm = odrp.CurrentVersionOutputAssignODRoutePerformanceMCs.FirstOrDefault(m => m.MCClass == mc);
                        OutputAssignODPerformanceMC odpm = odp.CurrentVersionOutputAssignODPerformanceMCs.FirstOrDefault(m => m.MCClass == mc);

                        // Same filter and order as the header, and every included id has a case
                        // below. Each row therefore gets exactly one value cell per measure
                        // column.
                        foreach (var id in UserSettingsManager.Options_AssignODsPerformance.Where(i =>
                        {
                            if (!i.Visible) return false;
                            else return columnIDsIncluded.Contains((enumSIAssignPerformanceIDs)i.ODPerformance_id);
                        }).OrderBy(i => i.Position).Select(j => j.ODPerformance_id))
                        {
                            switch (id)
                            {
                                // The flow columns take route totals on the class 0 row and the
                                // class's own flows on other rows. They are rounded to whole
                                // numbers with F0.
                                case 1:
                                    if (mc == 0) tr2.Cells.Add(createValueCell(odrp.Flow_total.ToString("F0"), enumSITableCellSuperscript.None));
                                    else tr2.Cells.Add(createValueCell(odrpm.Flow.ToString("F0"), enumSITableCellSuperscript.None));
                                    break;

                                case 2:
                                    if (mc == 0) tr2.Cells.Add(createValueCell(odrp.Flow_total_assigned.ToString("F0"), enumSITableCellSuperscript.None));
                                    else tr2.Cells.Add(createValueCell(odrpm.Flow_assigned.ToString("F0"), enumSITableCellSuperscript.None));
                                    break;

                                case 3:
                                    if (mc == 0) tr2.Cells.Add(createValueCell(odrp.Flow_total_fixed.ToString("F0"), enumSITableCellSuperscript.None));
                                    else tr2.Cells.Add(createValueCell(odrpm.Flow_fixed.ToString("F0"), enumSITableCellSuperscript.None));
                                    break;

                                // For this and the average measures below, a dash replaces the
                                // value whenever the row's flow is not positive. Decimal places
                                // vary per measure, from F1 to F3.
                                case 4:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Deg_satn.ToString("F3"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Deg_satn.ToString("F3"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 6:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Travel_speed.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Travel_speed.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 7:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Travel_distance_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 8:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Travel_time_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 9:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Delay_control_average.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Delay_control_average.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 10:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Delay_stopline_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                // Operating cost and fuel use, ids 11 and 12, are only shown for
                                // route totals. Class rows always show a dash in these columns.
                                case 11:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Operating_cost_average.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    else tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                    break;

                                case 12:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Fuel_consumption_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    else tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                    break;

                                case 13:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Carbon_dioxide_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Carbon_dioxide_average.ToString("F1"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 14:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Hydrocarbons_average.ToString("F3"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Hydrocarbons_average.ToString("F3"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 15:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Carbon_monoxide_average.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Carbon_monoxide_average.ToString("F2"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                case 16:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrp.Nox_average.ToString("F3"), enumSITableCellSuperscript.None));
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("-", enumSITableCellSuperscript.None));
                                        else tr2.Cells.Add(createValueCell(odrpm.Nox_average.ToString("F3"), enumSITableCellSuperscript.None));
                                    }
                                    break;

                                // Share of the OD's total flow carried by this route, as a
                                // percentage. A route flow of 30 against an OD flow of 120 gives
                                // 30 * 100 / 120 = 25, shown as 25.0. A row without flow shows 0.
                                case 20:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("0", enumSITableCellSuperscript.None));
                                        else
                                        {
                                            // A zero OD total yields 0 instead of a division by
                                            // zero.
                                            float x = odp.Flow_total > 0 ? odrp.Flow_total * 100 / odp.Flow_total : 0;
                                            addPercentageCell(tr2, x, ref L_2, fnDict);
                                        }
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("0", enumSITableCellSuperscript.None));
                                        else
                                        {
                                            // The class may have no OD-level record, or that
                                            // record may have zero flow; either case yields 0.
                                            float x = odpm != null && odpm.Flow > 0 ? odrpm.Flow * 100 / odpm.Flow : 0;
                                            addPercentageCell(tr2, x, ref L_2, fnDict);
                                        }
                                    }
                                    break;

                                // Assigned-flow share, checked against the assigned-flow mismatch
                                // flag L_0.
                                case 21:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total <= 0) tr2.Cells.Add(createValueCell("0", enumSITableCellSuperscript.None));
                                        else
                                        {
                                            float x = odp.Flow_total_assigned > 0 ? odrp.Flow_total_assigned * 100 / odp.Flow_total_assigned : 0;
                                            addPercentageCell(tr2, x, ref L_0, fnDict);
                                        }
                                    }
                                    else
                                    {
                                        if (odrpm.Flow <= 0) tr2.Cells.Add(createValueCell("0", enumSITableCellSuperscript.None));
                                        else
                                        {
                                            float x = odpm != null && odpm.Flow_assigned > 0 ? odrpm.Flow_assigned * 100 / odpm.Flow_assigned : 0;
                                            addPercentageCell(tr2, x, ref L_0, fnDict);
                                        }
                                    }
                                    break;

                                // Fixed-flow share, checked against the fixed-flow mismatch flag
                                // L_1. The class 0 row shows 0 when the route has no fixed flow.
                                case 22:
                                    if (mc == 0)
                                    {
                                        if (odrp.Flow_total_fixed <= 0) tr2.Cells.Add(createValueCell("0", enumSITableCellSuperscript.None));
                                        else
                                        {
                                            float x = odp.Flow_total_fixed > 0 ? odrp.Flow_total_fixed * 100 / odp.Flow_total_fixed : 0;
                                            addPercentageCell(tr2, x, ref L_1, fnDict);
                                        }
                                    }
                                    else
                                    {
                                        if (odrpm.Flow_fixed <= 0) tr2.Cells.Add(createValueCell("0", enumSITableCellSuperscript.None));
                                        else
                                        {
                                            float x = odpm != null && odpm.Flow_fixed > 0 ? odrpm.Flow_fixed * 100 / odpm.Flow_fixed : 0;
                                            addPercentageCell(tr2, x, ref L_1, fnDict);
                                        }
                                    }
                                    break;

                                default:
                                    break;
                            }
                        }

                        tableRowGroupContent.Rows.Add(tr2);
                    }
                }
            }

            // Padding is applied to the row group after all rows are in, so every banner and value
            // row is covered.
            applyRowLeftRightPadding(tableRowGroupContent);
        }

        /// <summary>
        /// Adds a percentage cell with one decimal place. When the OD's mismatch flag is set, the
        /// cell carries the superscript marker "1" and the flag is cleared through the ref
        /// parameter. Because the flag is shared by all routes and classes of one OD, only the
        /// first cell of that kind in the OD's block is marked.
        /// </summary>
        private void addPercentageCell(TableRow tr, float value, ref bool flowMismatch, SortedDictionary<string, string> fnDict)
        {
            if (flowMismatch)
            {
                tr.Cells.Add(createValueCell(value.ToString("F1"), "1", false));
                flowMismatch = false;
                // Registers the footnote that explains the marker, so the footnote section is
                // produced after the table.
                addFootnote(fnDict, "1");
            }
            else tr.Cells.Add(createValueCell(value.ToString("F1"), enumSITableCellSuperscript.None));
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Only key "1" has footnote text here, and it is added once no matter how many cells
            // are marked. Any other key is ignored.
            if (key == "1" && !fnDict.ContainsKey(key))
            {
                // The footnote text comes from a resource, so TryFindResource gives null text if
                // the resource is not found.
                fnDict.Add(key, TryFindResource("reportAssignTripPerformanceReportTripPercentage") as string);
            }
        }
    }
}
