/*
 * Builds the fixed structure of a two-route comparison report as a WPF FlowDocument and reacts
 * when either compared route changes. InitializeLayout assembles the field-held sections, tables,
 * row groups, rows and runs into one document in page order. It then places the document's viewer
 * and a status TextBlock in the tab's content, and the fields keep direct references into that
 * tree. The route-change overrides replace the inherited handling. For a non-null new route they
 * subscribe and populate only when the route already has output, and they reach the base
 * implementation only when the new route is null. Output-change events are run synchronously on
 * the UI thread at Send priority before PopulateReport is called.
 */
using System;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Printing;

namespace AlroVex.SI.UI.TabItems.Route
{
    /// <summary>
    /// Interaction logic for RouteOutputComparisonTabItem.xaml
    /// </summary>
    public partial class RouteOutputComparisonTabItem : TwoRouteOutputBasedTabItem
    {
        #region Layout

        /// <summary>
        /// Set to the instance itself by InitializeLayout; null until that method runs.
        /// </summary>
        internal RouteOutputComparisonTabItem tabitem;
        /// <summary>
        /// Shows report once InitializeLayout assigns it as the Document and places the viewer in
        /// the tab's grid.
        /// </summary>
        internal FlowDocumentScrollViewerEnhanced documentViewer = new FlowDocumentScrollViewerEnhanced();
        /// <summary>
        /// Root of the tree; its top-level blocks are the eight sections added at the end of
        /// InitializeLayout.
        /// </summary>
        internal FlowDocument report = new FlowDocument();

        // Report header
        internal Section sectionHeaderTable = new Section();
        /// <summary>
        /// Groups the header rows in this order: the licence row, one row with both routes' output
        /// options, then rowDifferentRoute. The group sits in an untitled table made by TableOf.
        /// </summary>
        internal TableRowGroup rowgroupReportTitle = new TableRowGroup();
        internal TableRow rowUnlicensed = new TableRow();
        /// <summary>
        /// A TextBlock is a UI element rather than flow content, so it reaches the document through
        /// a BlockUIContainer inside rowUnlicensed's only cell.
        /// </summary>
        internal TextBlock txtBlockLicenseCategory = new TextBlock();
        /// <summary>
        /// This run and runRoute2OutputOption become the two cells of a local row that has no
        /// field, so that row is reachable only through rowgroupReportTitle.
        /// </summary>
        internal Run runRoute1OutputOption = new Run();
        internal Run runRoute2OutputOption = new Run();
        /// <summary>
        /// Its only cell holds runDiffOutputOptionsMessage; it is the last header row.
        /// </summary>
        internal TableRow rowDifferentRoute = new TableRow();
        internal Run runDiffOutputOptionsMessage = new Run();

        // Hourly table
        internal Section sectionHourlyTable = new Section();
        /// <summary>
        /// Gets the six columns below, added in declaration order. The annual table and both person
        /// tables repeat the same six-column shape.
        /// </summary>
        internal Table tableHourly = new Table();
        internal TableColumnEnhanced columnPerformanceMeasure = new TableColumnEnhanced();
        internal TableColumnEnhanced columnVehiclesUnits = new TableColumnEnhanced();
        internal TableColumnEnhanced columnRoute1Vehicles = new TableColumnEnhanced();
        internal TableColumnEnhanced columnRoute2Vehicles = new TableColumnEnhanced();
        internal TableColumnEnhanced columnDifference = new TableColumnEnhanced();
        internal TableColumnEnhanced columnDifferencePerRoute1 = new TableColumnEnhanced();
        /// <summary>
        /// Sole cell of a title row that shares a leading row group with rowTableHeader, so title
        /// and header stay above tablerowgroupHourly.
        /// </summary>
        internal TableCell cellHourlyTableTitle = new TableCell();
        internal TableRow rowTableHeader = new TableRow();
        internal TableRowGroup tablerowgroupHourly = new TableRowGroup();
        /// <summary>
        /// Rows from here to rowHourlyFooter are appended to tablerowgroupHourly in declaration
        /// order, which is their order on the page. Apart from the three travel rows and the
        /// operating cost row, they get no cells during layout.
        /// </summary>
        internal TableRow rowOutputVersion = new TableRow();
        internal TableRow rowHourlySeparatorVersion = new TableRow();
        internal TableRow rowCycleTime = new TableRow();
        internal TableRow rowHourlySeparator = new TableRow();
        internal TableRow rowNetworkLOS = new TableRow();
        internal TableRow rowSpeedEfficiency = new TableRow();
        internal TableRow rowTravelTimeIndex = new TableRow();
        internal TableRow rowCongestionCoefficient = new TableRow();
        internal TableRow rowHourlySeparator1 = new TableRow();
        internal TableRow rowTravelSpeed = new TableRow();
        /// <summary>
        /// Placed as the first cell of rowTravelSpeed. The distance and time title runs open their
        /// rows the same way, so any cell later appended to those rows follows the title.
        /// </summary>
        internal Run runRouteTravelSpeedTitle = new Run();
        internal TableRow rowTravelDistanceTotal = new TableRow();
        internal Run runRouteTravelDistanceTitle = new Run();
        internal TableRow rowTravelTimeTotal = new TableRow();
        internal Run runRouteTravelTimeTitle = new Run();
        internal TableRow rowHourlySeparator2 = new TableRow();
        internal TableRow rowDemandFlowsTotal = new TableRow();
        internal TableRow rowArrivalFlowsTotal = new TableRow();
        internal TableRow rowDemandFlowEntryTotal = new TableRow();
        internal TableRow rowMidblockInflowTotal = new TableRow();
        internal TableRow rowMidblockOutflowTotal = new TableRow();
        internal TableRow rowPercentHV = new TableRow();
        internal TableRow rowPercentHV_Arrival = new TableRow();
        internal TableRow rowDegSat = new TableRow();
        internal TableRow rowHourlySeparator3 = new TableRow();
        internal TableRow rowControlDelayTotal = new TableRow();
        internal TableRow rowControlDelayAverage = new TableRow();
        internal TableRow rowControlDelayWorstLane = new TableRow();
        internal TableRow rowControlDelayWorstMovement = new TableRow();
        internal TableRow rowGeometricDelayAverage = new TableRow();
        internal TableRow rowStoplineDelayAverage = new TableRow();
        internal TableRow rowHourlySeparator4 = new TableRow();
        internal TableRow rowQueueStorageRatioMax = new TableRow();
        internal TableRow rowTotalEffectiveStops = new TableRow();
        internal TableRow rowEffectiveStopRate = new TableRow();
        internal TableRow rowProportionQueued = new TableRow();
        internal TableRow rowSummaryPerformanceIndex = new TableRow();
        internal TableRow rowHourlySeparator5 = new TableRow();
        internal TableRow rowOperatingCostTotal = new TableRow();
        /// <summary>
        /// Opens rowOperatingCostTotal as its first cell, like the travel title runs do for their
        /// rows.
        /// </summary>
        internal Run RunHourlyUnitCostNote = new Run();
        internal TableRow rowFuelConsumptionTotal = new TableRow();
        internal TableRow rowFuelEconomy = new TableRow();
        internal TableRow rowCarbonDioxideTotal = new TableRow();
        internal TableRow rowHydrocarbonsTotal = new TableRow();
        internal TableRow rowCarbonMonoxideTotal = new TableRow();
        internal TableRow rowNOxTotal = new TableRow();
        /// <summary>
        /// Last row of tablerowgroupHourly.
        /// </summary>
        internal TableRow rowHourlyFooter = new TableRow();

        // Footnotes
        internal Section sectionHourlyFixedFootnotes = new Section();
        /// <summary>
        /// Wrapped in a new untitled table by TableOf, while the numbered footnotes go into
        /// tableNumberedFootnote, which is kept as a field.
        /// </summary>
        internal TableRowGroup tablerowgroupFootnote = new TableRowGroup();
        internal Section sectionNumberedFootnotes = new Section();
        internal Table tableNumberedFootnote = new Table();
        internal TableRowGroup tablerowgroupNumberedFootnote = new TableRowGroup();

        // Annual table
        internal Section sectionAnnualTable = new Section();
        /// <summary>
        /// Unlike the hourly table, it holds four row groups in this order: title, the two
        /// hours-per-year rows, column header, then data.
        /// </summary>
        internal Table tableAnnual = new Table();
        internal TableColumnEnhanced columnAnnualPerformanceMeasure = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualVehiclesUnits = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualRoute1Vehicles = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualRoute2Vehicles = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualDifference = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualDifferencePerRoute1 = new TableColumnEnhanced();
        internal TableCell cellAnnualTableTitle = new TableCell();
        /// <summary>
        /// Keeps the two hours-per-year rows as a group of their own between the title group and
        /// the header group.
        /// </summary>
        internal TableRowGroup tablerowgroupAnnualHoursPerYear = new TableRowGroup();
        internal TableRow rowAnnualHoursPerYear1 = new TableRow();
        /// <summary>
        /// This run and runHoursPerYear2 are the first cells of their hours-per-year rows.
        /// </summary>
        internal Run runHoursPerYear1 = new Run();
        internal TableRow rowAnnualHoursPerYear2 = new TableRow();
        internal Run runHoursPerYear2 = new Run();
        internal TableRow rowAnnualTableHeader = new TableRow();
        internal TableRowGroup tablerowgroupAnnual = new TableRowGroup();
        internal TableRow rowAnnualDemandFlowsTotal = new TableRow();
        internal TableRow rowAnnualDelay = new TableRow();
        internal TableRow rowAnnualEffectiveStops = new TableRow();
        internal TableRow rowAnnualTravelDistance = new TableRow();
        internal TableRow rowAnnualTravelTime = new TableRow();
        internal TableRow rowAnnualSeparator1 = new TableRow();
        internal TableRow rowAnnualOperatingCost = new TableRow();
        internal TableRow rowAnnualFuelConsumption = new TableRow();
        internal TableRow rowAnnualCarbonDioxide = new TableRow();
        internal TableRow rowAnnualHydrocarbons = new TableRow();
        internal TableRow rowAnnualCarbonMonoxide = new TableRow();
        internal TableRow rowAnnualNOx = new TableRow();
        internal TableRow rowAnnualFooter = new TableRow();

        // Hourly person table
        internal Section sectionHourlyPersTable = new Section();
        /// <summary>
        /// Person-based hourly table, with title and header sharing a leading group as in
        /// tableHourly.
        /// </summary>
        internal Table tableHourlyPers = new Table();
        internal TableColumnEnhanced columnPersPerformanceMeasure = new TableColumnEnhanced();
        internal TableColumnEnhanced columnPersUnits = new TableColumnEnhanced();
        internal TableColumnEnhanced columnNetwork1Pers = new TableColumnEnhanced();
        internal TableColumnEnhanced columnNetwork2Pers = new TableColumnEnhanced();
        internal TableColumnEnhanced columnPersDifference = new TableColumnEnhanced();
        internal TableColumnEnhanced columnPersDifferencePerNetwork1 = new TableColumnEnhanced();
        internal TableCell cellHourlyPersTableTitle = new TableCell();
        internal TableRow rowTableHeaderPers = new TableRow();
        internal TableRowGroup tablerowgroupHourlyPers = new TableRowGroup();
        internal TableRow rowPersTravelSpeed = new TableRow();
        internal TableRow rowPersTravelDistanceTotal = new TableRow();
        internal TableRow rowPersTravelTimeTotal = new TableRow();
        internal TableRow rowHourlyPersSeparator1 = new TableRow();
        internal TableRow rowPersDemandFlowsTotal = new TableRow();
        internal TableRow rowPersArrivalFlowsTotal = new TableRow();
        internal TableRow rowHourlyPersSeparator2 = new TableRow();
        internal TableRow rowPersControlDelayTotal = new TableRow();
        internal TableRow rowPersControlDelayAverage = new TableRow();
        internal TableRow rowPersControlDelayWorstMovement = new TableRow();
        internal TableRow rowHourlyPersSeparator3 = new TableRow();
        internal TableRow rowPersTotalEffectiveStops = new TableRow();
        internal TableRow rowPersEffectiveStopRate = new TableRow();
        internal TableRow rowPersProportionQueued = new TableRow();
        internal TableRow rowPersPerformanceIndex = new TableRow();
        internal TableRow rowHourlyPersSeparator4 = new TableRow();
        internal TableRow rowPersOperatingCostTotal = new TableRow();

        // Annual person table
        internal Section sectionAnnualPersTable = new Section();
        /// <summary>
        /// Person-based annual table, built from the same four row groups in the same order as
        /// tableAnnual.
        /// </summary>
        internal Table tableAnnualPers = new Table();
        internal TableColumnEnhanced columnAnnualPersPerformanceMeasure = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualPersUnits = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualNetwork1Pers = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualNetwork2Pers = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualPersDifference = new TableColumnEnhanced();
        internal TableColumnEnhanced columnAnnualPersDifferencePerNetwork1 = new TableColumnEnhanced();
        internal TableCell cellAnnualPersTableTitle = new TableCell();
        internal TableRowGroup tablerowgroupAnnualPersHoursPerYear = new TableRowGroup();
        internal TableRow rowAnnualPersHoursPerYear1 = new TableRow();
        internal Run runPersHoursPerYear1 = new Run();
        internal TableRow rowAnnualPersHoursPerYear2 = new TableRow();
        internal Run runPersHoursPerYear2 = new Run();
        internal TableRow rowAnnualPersTableHeader = new TableRow();
        internal TableRowGroup tablerowgroupAnnualPers = new TableRowGroup();
        internal TableRow rowAnnualPersDemandFlowsTotal = new TableRow();
        internal TableRow rowAnnualPersDelay = new TableRow();
        internal TableRow rowAnnualPersEffectiveStops = new TableRow();
        internal TableRow rowAnnualPersTravelDistance = new TableRow();
        internal TableRow rowAnnualPersTravelTime = new TableRow();
        internal TableRow rowAnnualPersSeparator1 = new TableRow();
        internal TableRow rowAnnualPersOperatingCost = new TableRow();

        // Report footer
        internal Section sectionReportFooter = new Section();
        /// <summary>
        /// Holds a single row group built by GroupOf.
        /// </summary>
        internal Table tableFooterReport = new Table();
        /// <summary>
        /// This run and ProjectFileNameBindableRun become the first and second cells of a footer
        /// row that has no field.
        /// </summary>
        internal Run runTimestamp = new Run();
        internal BindableRun ProjectFileNameBindableRun = new BindableRun();

        /// <summary>
        /// Status text that shares the grid with documentViewer.
        /// </summary>
        internal TextBlock ProcessMessage = new TextBlock();

        /// <summary>
        /// Assembles the whole report tree from the fields and sets the tab's Content. Each field
        /// element is given a parent here, and WPF text elements take only one parent, so the tree
        /// is built once per instance.
        /// </summary>
        private void InitializeLayout()
        {
            tabitem = this;

            // Report header
            rowUnlicensed.Cells.Add(new TableCell(new BlockUIContainer(txtBlockLicenseCategory)));
            var rowOutputOptions = new TableRow();
            AddCell(rowOutputOptions, runRoute1OutputOption);
            AddCell(rowOutputOptions, runRoute2OutputOption);
            AddCell(rowDifferentRoute, runDiffOutputOptionsMessage);
            // Group order is display order: licence row, output options, then the different-route
            // message.
            AddRows(rowgroupReportTitle, rowUnlicensed, rowOutputOptions, rowDifferentRoute);
            // TableOf wraps the group in a new Table with no columns declared.
            sectionHeaderTable.Blocks.Add(TableOf(rowgroupReportTitle));

            // Hourly table
            AddColumns(tableHourly,
                columnPerformanceMeasure, columnVehiclesUnits, columnRoute1Vehicles,
                columnRoute2Vehicles, columnDifference, columnDifferencePerRoute1);
            var rowHourlyTitle = new TableRow();
            rowHourlyTitle.Cells.Add(cellHourlyTableTitle);
            // GroupOf makes a fresh group for title and header. It is added before
            // tablerowgroupHourly so both rows stay above the data rows.
            tableHourly.RowGroups.Add(GroupOf(rowHourlyTitle, rowTableHeader));
            AddCell(rowTravelSpeed, runRouteTravelSpeedTitle);
            AddCell(rowTravelDistanceTotal, runRouteTravelDistanceTitle);
            AddCell(rowTravelTimeTotal, runRouteTravelTimeTitle);
            // These four AddCell calls put the title cells in place before any other cell of their
            // rows.
            AddCell(rowOperatingCostTotal, RunHourlyUnitCostNote);
            AddRows(tablerowgroupHourly,
                rowOutputVersion, rowHourlySeparatorVersion, rowCycleTime, rowHourlySeparator,
                rowNetworkLOS, rowSpeedEfficiency, rowTravelTimeIndex, rowCongestionCoefficient,
                rowHourlySeparator1, rowTravelSpeed, rowTravelDistanceTotal, rowTravelTimeTotal,
                rowHourlySeparator2, rowDemandFlowsTotal, rowArrivalFlowsTotal, rowDemandFlowEntryTotal,
                rowMidblockInflowTotal, rowMidblockOutflowTotal, rowPercentHV, rowPercentHV_Arrival,
                rowDegSat, rowHourlySeparator3, rowControlDelayTotal, rowControlDelayAverage,
                rowControlDelayWorstLane, rowControlDelayWorstMovement, rowGeometricDelayAverage,
                rowStoplineDelayAverage, rowHourlySeparator4, rowQueueStorageRatioMax,
                rowTotalEffectiveStops, rowEffectiveStopRate, rowProportionQueued,
                rowSummaryPerformanceIndex, rowHourlySeparator5, rowOperatingCostTotal,
                rowFuelConsumptionTotal, rowFuelEconomy, rowCarbonDioxideTotal, rowHydrocarbonsTotal,
                rowCarbonMonoxideTotal, rowNOxTotal, rowHourlyFooter);
            // Added after the heading group, so RowGroups order is heading then data.
            tableHourly.RowGroups.Add(tablerowgroupHourly);
            sectionHourlyTable.Blocks.Add(tableHourly);

            // Footnotes
            sectionHourlyFixedFootnotes.Blocks.Add(TableOf(tablerowgroupFootnote));
            // Unlike the fixed footnote table, this table is a field and can be reached directly,
            // not only through its section.
            tableNumberedFootnote.RowGroups.Add(tablerowgroupNumberedFootnote);
            sectionNumberedFootnotes.Blocks.Add(tableNumberedFootnote);

            // Annual table
            AddColumns(tableAnnual,
                columnAnnualPerformanceMeasure, columnAnnualVehiclesUnits, columnAnnualRoute1Vehicles,
                columnAnnualRoute2Vehicles, columnAnnualDifference, columnAnnualDifferencePerRoute1);
            var rowAnnualTitle = new TableRow();
            rowAnnualTitle.Cells.Add(cellAnnualTableTitle);
            // The annual title group goes first; the hours-per-year and header groups follow as
            // separate groups.
            tableAnnual.RowGroups.Add(GroupOf(rowAnnualTitle));
            AddCell(rowAnnualHoursPerYear1, runHoursPerYear1);
            AddCell(rowAnnualHoursPerYear2, runHoursPerYear2);
            AddRows(tablerowgroupAnnualHoursPerYear, rowAnnualHoursPerYear1, rowAnnualHoursPerYear2);
            tableAnnual.RowGroups.Add(tablerowgroupAnnualHoursPerYear);
            // Added after the hours-per-year group, so those two rows sit between the title and
            // the column header.
            tableAnnual.RowGroups.Add(GroupOf(rowAnnualTableHeader));
            AddRows(tablerowgroupAnnual,
                rowAnnualDemandFlowsTotal, rowAnnualDelay, rowAnnualEffectiveStops,
                rowAnnualTravelDistance, rowAnnualTravelTime, rowAnnualSeparator1,
                rowAnnualOperatingCost, rowAnnualFuelConsumption, rowAnnualCarbonDioxide,
                rowAnnualHydrocarbons, rowAnnualCarbonMonoxide, rowAnnualNOx, rowAnnualFooter);
            tableAnnual.RowGroups.Add(tablerowgroupAnnual);
            sectionAnnualTable.Blocks.Add(tableAnnual);

            // Hourly person table
            AddColumns(tableHourlyPers,
                columnPersPerformanceMeasure, columnPersUnits, columnNetwork1Pers,
                columnNetwork2Pers, columnPersDifference, columnPersDifferencePerNetwork1);
            var rowHourlyPersTitle = new TableRow();
            rowHourlyPersTitle.Cells.Add(cellHourlyPersTableTitle);
            tableHourlyPers.RowGroups.Add(GroupOf(rowHourlyPersTitle, rowTableHeaderPers));
            AddRows(tablerowgroupHourlyPers,
                rowPersTravelSpeed, rowPersTravelDistanceTotal, rowPersTravelTimeTotal,
                rowHourlyPersSeparator1, rowPersDemandFlowsTotal, rowPersArrivalFlowsTotal,
                rowHourlyPersSeparator2, rowPersControlDelayTotal, rowPersControlDelayAverage,
                rowPersControlDelayWorstMovement, rowHourlyPersSeparator3, rowPersTotalEffectiveStops,
                rowPersEffectiveStopRate, rowPersProportionQueued, rowPersPerformanceIndex,
                rowHourlyPersSeparator4, rowPersOperatingCostTotal);
            tableHourlyPers.RowGroups.Add(tablerowgroupHourlyPers);
            sectionHourlyPersTable.Blocks.Add(tableHourlyPers);

            // Annual person table
            AddColumns(tableAnnualPers,
                columnAnnualPersPerformanceMeasure, columnAnnualPersUnits, columnAnnualNetwork1Pers,
                columnAnnualNetwork2Pers, columnAnnualPersDifference, columnAnnualPersDifferencePerNetwork1);
            var rowAnnualPersTitle = new TableRow();
            rowAnnualPersTitle.Cells.Add(cellAnnualPersTableTitle);
            tableAnnualPers.RowGroups.Add(GroupOf(rowAnnualPersTitle));
            AddCell(rowAnnualPersHoursPerYear1, runPersHoursPerYear1);
            AddCell(rowAnnualPersHoursPerYear2, runPersHoursPerYear2);
            AddRows(tablerowgroupAnnualPersHoursPerYear, rowAnnualPersHoursPerYear1, rowAnnualPersHoursPerYear2);
            tableAnnualPers.RowGroups.Add(tablerowgroupAnnualPersHoursPerYear);
            tableAnnualPers.RowGroups.Add(GroupOf(rowAnnualPersTableHeader));
            AddRows(tablerowgroupAnnualPers,
                rowAnnualPersDemandFlowsTotal, rowAnnualPersDelay, rowAnnualPersEffectiveStops,
                rowAnnualPersTravelDistance, rowAnnualPersTravelTime, rowAnnualPersSeparator1,
                rowAnnualPersOperatingCost);
            tableAnnualPers.RowGroups.Add(tablerowgroupAnnualPers);
            sectionAnnualPersTable.Blocks.Add(tableAnnualPers);

            // Report footer
            var rowFooter = new TableRow();
            AddCell(rowFooter, runTimestamp);
            AddCell(rowFooter, ProjectFileNameBindableRun);
            tableFooterReport.RowGroups.Add(GroupOf(rowFooter));
            sectionReportFooter.Blocks.Add(tableFooterReport);

            // Block order here is page order: header, hourly, fixed footnotes, numbered footnotes,
            // annual, hourly person, annual person, footer.
            report.Blocks.Add(sectionHeaderTable);
            report.Blocks.Add(sectionHourlyTable);
            report.Blocks.Add(sectionHourlyFixedFootnotes);
            report.Blocks.Add(sectionNumberedFootnotes);
            report.Blocks.Add(sectionAnnualTable);
            report.Blocks.Add(sectionHourlyPersTable);
            report.Blocks.Add(sectionAnnualPersTable);
            report.Blocks.Add(sectionReportFooter);

            // Hands the completed tree to the viewer.
            documentViewer.Document = report;

            // With no row or column definitions, both children share one grid cell and
            // ProcessMessage, added later, is layered over the viewer.
            var grid = new Grid();
            grid.Children.Add(documentViewer);
            grid.Children.Add(ProcessMessage);
            // Replaces the tab's content with the grid.
            Content = grid;
        }

        /// <summary>
        /// Appends columns in argument order; no arguments leaves the table unchanged.
        /// </summary>
        private static void AddColumns(Table table, params TableColumn[] columns)
        {
            foreach (var column in columns)
                table.Columns.Add(column);
        }

        /// <summary>
        /// Appends rows in argument order, which is the order they appear within the group.
        /// </summary>
        private static void AddRows(TableRowGroup group, params TableRow[] rows)
        {
            foreach (var row in rows)
                group.Rows.Add(row);
        }

        /// <summary>
        /// Returns a new group on each call, so groups built this way have no field and are
        /// reachable only through their table.
        /// </summary>
        private static TableRowGroup GroupOf(params TableRow[] rows)
        {
            var group = new TableRowGroup();
            AddRows(group, rows);
            return group;
        }

        /// <summary>
        /// Creates a table holding just the given group, with no columns declared.
        /// </summary>
        private static Table TableOf(TableRowGroup group)
        {
            var table = new Table();
            table.RowGroups.Add(group);
            return table;
        }

        /// <summary>
        /// Each call adds one cell at the end of the row. The inline is wrapped in a new Paragraph
        /// because a TableCell holds blocks, not inlines.
        /// </summary>
        private static void AddCell(TableRow row, Inline inline)
        {
            row.Cells.Add(new TableCell(new Paragraph(inline)));
        }

        #endregion

        protected void DataPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Response to DataProperty has changed: no response required
        }

        /// <summary>
        /// Replaces the inherited handling instead of extending it. For any non-null new Route the
        /// method returns before base.RoutePropertyChanged, so the base chain, including
        /// TwoRouteBasedTabItem's handling, runs only when Route is null.
        /// </summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Here Route_RouteOutputChanged names the handler declared in this class, not the base
            // class's virtual one.
            if (args.OldValue != null)
                (args.OldValue as AlroVex.SI.Data.Route).RouteOutputChanged -= Route_RouteOutputChanged;

            if (Route != null)
            {
                if (Route.RouteOutput != null)
                {
                    // The old route was detached above, so the new route holds the handler once.
                    // A route with no output yet is not subscribed and does not populate the
                    // report.
                    Route.RouteOutputChanged += Route_RouteOutputChanged;
                    PopulateReport();
                }
                // Skips the base call for every non-null route, whether or not it had output.
                return;
            }

            // Reached only for a null Route. The base then detaches its own handler from the old
            // route and, with Route null, subscribes nothing.
            base.RoutePropertyChanged(args);
        }

        /// <summary>
        /// Mirrors RoutePropertyChanged for the second route, with the same early return before the
        /// base call.
        /// </summary>
        protected override void Route2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
                (args.OldValue as AlroVex.SI.Data.Route).RouteOutputChanged -= Route2_RouteOutputChanged;

            if (Route2 != null)
            {
                if (Route2.RouteOutput != null)
                {
                    // Subscribed only when output already exists, as for the first route.
                    Route2.RouteOutputChanged += Route2_RouteOutputChanged;
                    PopulateReport();
                }
                return;
            }

            base.Route2PropertyChanged(args);
        }

        /// <summary>
        /// Has the same name and signature as the base class's virtual handler but is not an
        /// override, so it hides it. This is the method the overrides above attach.
        /// </summary>
        void Route_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke is synchronous, so the raising thread waits until PopulateReport returns.
                // Send is the highest dispatcher priority, so the call runs ahead of other queued
                // work. The empty catch discards any exception from the dispatch or from
                // PopulateReport, so the event raiser never sees it.
                Dispatcher.Invoke(
                    DispatcherPriority.Send,
                    (Action)
                    (() =>
                    {
                        PopulateReport();
                    }));
            }
            catch { }
        }

        void Route2_RouteOutputChanged(object sender, EventArgs e)
        {
            try
            {
                Dispatcher.Invoke(
                    DispatcherPriority.Send,
                    (Action)
                    (() =>
                    {
                        // Route2 is read again on the UI thread, so a route cleared before the
                        // call ran skips the populate.
                        if (Route2 != null)
                            PopulateReport();
                    }));
            }
            catch { }
        }
    }
}
