/*
 * Builds the report layout of the tab in code as a WPF flow document that compares two network
 * outputs side by side. Each section, table, column, row, cell and run is created empty as a
 * field, so other code in the class can fill it later by reference. InitializeComponent puts them
 * together in a fixed order: a title table, then hourly and annual tables for vehicles,
 * pedestrians and persons, two footnote sections and a footer table. It then shows the document in
 * the viewer, stacked with ProcessMessage in a grid that becomes the tab content.
 * BuildTableSection assembles one table, and AddRows and AddRunCell are small helpers it shares
 * with InitializeComponent. Calling InitializeComponent a second time on the same instance would
 * re-add elements that already have a parent, which WPF rejects.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems.Network;

/// <summary>
/// Interaction logic for NetworkOutputComparisonTabItem.xaml.
/// </summary>
public partial class NetworkOutputComparisonTabItem : TwoNetworkOutputBasedTabItem
{
    #region Layout Elements

    /// <summary>
    /// InitializeComponent sets this to the instance itself before any layout is built.
    /// </summary>
    internal NetworkOutputComparisonTabItem tabitem;
    /// <summary>
    /// Receives the assembled document as its Document only after every block has been added.
    /// </summary>
    internal FlowDocumentScrollViewerEnhanced documentViewer = new();
    internal FlowDocument document = new();
    internal TableRowGroup rowgroupReportTitle = new();
    /// <summary>
    /// Holds a single cell that wraps txtBlockLicenseCategory in a BlockUIContainer. It is the only
    /// row of the untitled report title table.
    /// </summary>
    internal TableRow rowUnlicensed = new();
    internal TextBlock txtBlockLicenseCategory = new();

    // Hourly vehicle table
    internal Section sectionHourlyTable = new();
    /// <summary>
    /// Gets the six columns below, in order: measure, units, network 1, network 2, difference, and
    /// difference relative to network 1.
    /// </summary>
    internal Table tableHourly = new();
    internal TableColumnEnhanced columnPerformanceMeasure = new();
    internal TableColumnEnhanced columnVehiclesUnits = new();
    internal TableColumnEnhanced columnNetwork1Vehicles = new();
    internal TableColumnEnhanced columnNetwork2Vehicles = new();
    internal TableColumnEnhanced columnDifference = new();
    internal TableColumnEnhanced columnDifferencePerNetwork1 = new();
    /// <summary>
    /// BuildTableSection puts this cell alone in a new first row of the table's header group.
    /// </summary>
    internal TableCell cellHourlyTableTitle = new();
    /// <summary>
    /// The only header row passed for the hourly vehicle table, so it sits right under the title
    /// row in the same group.
    /// </summary>
    internal TableRow rowTableHeader = new();
    /// <summary>
    /// Body rows are added in the order InitializeComponent lists them. The separator rows are
    /// interleaved there to split the measures into blocks, so reordering the AddRows arguments
    /// reorders the printed report.
    /// </summary>
    internal TableRowGroup tablerowgroupHourly = new();
    internal TableRow rowOutputVersion = new();
    internal TableRow rowHourlySeparatorVersion = new();
    internal TableRow rowCycleTime = new();
    internal TableRow rowHourlySeparator = new();
    internal TableRow rowNetworkLOS = new();
    internal TableRow rowSpeedEfficiency = new();
    internal TableRow rowTravelTimeIndex = new();
    internal TableRow rowCongestionCoefficient = new();
    internal TableRow rowHourlySeparator1 = new();
    internal TableRow rowTravelSpeed = new();
    internal TableRow rowTravelDistanceTotal = new();
    internal TableRow rowTravelTimeTotal = new();
    internal TableRow rowDesiredSpeed = new();
    internal TableRow rowHourlySeparator2 = new();
    internal TableRow rowDemandFlowsTotal = new();
    internal TableRow rowArrivalFlowsTotal = new();
    internal TableRow rowDemandFlowEntryTotal = new();
    internal TableRow rowMidblockInflowTotal = new();
    internal TableRow rowMidblockOutflowTotal = new();
    internal TableRow rowPercentHV = new();
    internal TableRow rowPercentHV_Arrival = new();
    internal TableRow rowDegSat = new();
    internal TableRow rowHourlySeparator3 = new();
    internal TableRow rowControlDelayTotal = new();
    internal TableRow rowControlDelayAverage = new();
    internal TableRow rowControlDelayWorstLane = new();
    internal TableRow rowControlDelayWorstMovement = new();
    internal TableRow rowGeometricDelayAverage = new();
    internal TableRow rowStoplineDelayAverage = new();
    internal TableRow rowHourlySeparator4 = new();
    internal TableRow rowQueueStorageRatioMax = new();
    internal TableRow rowTotalEffectiveStops = new();
    internal TableRow rowEffectiveStopRate = new();
    internal TableRow rowProportionQueued = new();
    internal TableRow rowSummaryPerformanceIndex = new();
    internal TableRow rowHourlySeparator5 = new();
    internal TableRow rowOperatingCostTotal = new();
    internal TableRow rowFuelConsumptionTotal = new();
    internal TableRow rowFuelEconomy = new();
    internal TableRow rowCarbonDioxideTotal = new();
    internal TableRow rowHydrocarbonsTotal = new();
    internal TableRow rowCarbonMonoxideTotal = new();
    internal TableRow rowNOxTotal = new();
    internal TableRow rowHourlyFooter = new();
    /// <summary>
    /// Appended as the last row group of the hourly vehicle table, after the body group.
    /// InitializeComponent adds no rows to it.
    /// </summary>
    internal TableRowGroup tablerowgroupFootnote = new();

    // Numbered footnotes
    internal Section sectionNumberedFootnotes = new();
    /// <summary>
    /// Has no columns and no title. Its only row group is tablerowgroupNumberedFootnote, and its
    /// section follows the hourly vehicle table.
    /// </summary>
    internal Table tableNumberedFootnote = new();
    internal TableRowGroup tablerowgroupNumberedFootnote = new();

    // Annual vehicle table
    internal Section sectionAnnualTable = new();
    internal Table tableAnnual = new();
    internal TableColumnEnhanced columnAnnualPerformanceMeasure = new();
    internal TableColumnEnhanced columnAnnualVehiclesUnits = new();
    internal TableColumnEnhanced columnAnnualNetwork1Vehicles = new();
    internal TableColumnEnhanced columnAnnualNetwork2Vehicles = new();
    internal TableColumnEnhanced columnAnnualDifference = new();
    internal TableColumnEnhanced columnAnnualDifferencePerNetwork1 = new();
    internal TableCell cellAnnualTableTitle = new();
    /// <summary>
    /// Placed directly after the title group, because the annual table passes no header rows to
    /// BuildTableSection. It holds the two hours-per-year rows followed by rowAnnualTableHeader, so
    /// the column header of this table lives here rather than in the header group.
    /// </summary>
    internal TableRowGroup tablerowgroupAnnualHoursPerYear = new();
    internal TableRow rowAnnualHoursPerYear1 = new();
    /// <summary>
    /// AddRunCell puts this run, inside a Paragraph, into the only cell of rowAnnualHoursPerYear1.
    /// Its text is not set in this file.
    /// </summary>
    internal Run runHoursPerYear1 = new();
    internal TableRow rowAnnualHoursPerYear2 = new();
    internal Run runHoursPerYear2 = new();
    internal TableRow rowAnnualTableHeader = new();
    /// <summary>
    /// Body of the annual vehicle table, added after the hours-per-year group. rowAnnualFooter is
    /// its last row.
    /// </summary>
    internal TableRowGroup tablerowgroupAnnual = new();
    internal TableRow rowAnnualDemandFlowsTotal = new();
    internal TableRow rowAnnualDelay = new();
    internal TableRow rowAnnualEffectiveStops = new();
    internal TableRow rowAnnualTravelDistance = new();
    internal TableRow rowAnnualTravelTime = new();
    internal TableRow rowAnnualSeparator1 = new();
    internal TableRow rowAnnualOperatingCost = new();
    internal TableRow rowAnnualFuelConsumption = new();
    internal TableRow rowAnnualCarbonDioxide = new();
    internal TableRow rowAnnualHydrocarbons = new();
    internal TableRow rowAnnualCarbonMonoxide = new();
    internal TableRow rowAnnualNOx = new();
    internal TableRow rowAnnualFooter = new();

    // Hourly pedestrian table
    internal Section sectionHourlyPedTable = new();
    internal Table tableHourlyPed = new();
    internal TableColumnEnhanced columnPedPerformanceMeasure = new();
    internal TableColumnEnhanced columnPedUnits = new();
    internal TableColumnEnhanced columnNetwork1Ped = new();
    internal TableColumnEnhanced columnNetwork2Ped = new();
    internal TableColumnEnhanced columnPedDifference = new();
    internal TableColumnEnhanced columnPedDifferencePerNetwork1 = new();
    internal TableCell cellHourlyPedTableTitle = new();
    internal TableRow rowTableHeaderPed = new();
    /// <summary>
    /// Unlike the vehicle table, the hourly pedestrian table gets only this body group after its
    /// header, with no footnote group.
    /// </summary>
    internal TableRowGroup tablerowgroupHourlyPed = new();
    internal TableRow rowPedTravelSpeed = new();
    internal TableRow rowPedTravelDistanceTotal = new();
    internal TableRow rowPedTravelTimeTotal = new();
    internal TableRow rowHourlyPedSeparator1 = new();
    internal TableRow rowPedDemandFlowsTotal = new();
    internal TableRow rowPedArrivalFlowsTotal = new();
    internal TableRow rowHourlyPedSeparator2 = new();
    internal TableRow rowPedControlDelayTotal = new();
    internal TableRow rowPedControlDelayAverage = new();
    internal TableRow rowPedControlDelayWorstMovement = new();
    internal TableRow rowHourlyPedSeparator3 = new();
    internal TableRow rowPedTotalEffectiveStops = new();
    internal TableRow rowPedEffectiveStopRate = new();
    internal TableRow rowPedProportionQueued = new();
    internal TableRow rowPedPerformanceIndex = new();
    internal TableRow rowHourlyPedSeparator4 = new();
    internal TableRow rowPedOperatingCostTotal = new();

    // Annual pedestrian table
    internal Section sectionAnnualPedTable = new();
    internal Table tableAnnualPed = new();
    internal TableColumnEnhanced columnAnnualPedPerformanceMeasure = new();
    internal TableColumnEnhanced columnAnnualPedUnits = new();
    internal TableColumnEnhanced columnAnnualNetwork1Ped = new();
    internal TableColumnEnhanced columnAnnualNetwork2Ped = new();
    internal TableColumnEnhanced columnAnnualPedDifference = new();
    internal TableColumnEnhanced columnAnnualPedDifferencePerNetwork1 = new();
    internal TableCell cellAnnualPedTableTitle = new();
    /// <summary>
    /// Laid out like the annual vehicle table: two run rows and then the header row, placed right
    /// after the title group.
    /// </summary>
    internal TableRowGroup tablerowgroupAnnualPedHoursPerYear = new();
    internal TableRow rowAnnualPedHoursPerYear1 = new();
    internal Run runPedHoursPerYear1 = new();
    internal TableRow rowAnnualPedHoursPerYear2 = new();
    internal Run runPedHoursPerYear2 = new();
    internal TableRow rowAnnualPedTableHeader = new();
    internal TableRowGroup tablerowgroupAnnualPed = new();
    internal TableRow rowAnnualPedDemandFlowsTotal = new();
    internal TableRow rowAnnualPedDelay = new();
    internal TableRow rowAnnualPedEffectiveStops = new();
    internal TableRow rowAnnualPedTravelDistance = new();
    internal TableRow rowAnnualPedTravelTime = new();
    internal TableRow rowAnnualPedSeparator1 = new();
    internal TableRow rowAnnualPedOperatingCost = new();

    // Hourly person table
    internal Section sectionHourlyPersTable = new();
    internal Table tableHourlyPers = new();
    internal TableColumnEnhanced columnPersPerformanceMeasure = new();
    internal TableColumnEnhanced columnPersUnits = new();
    internal TableColumnEnhanced columnNetwork1Pers = new();
    internal TableColumnEnhanced columnNetwork2Pers = new();
    internal TableColumnEnhanced columnPersDifference = new();
    internal TableColumnEnhanced columnPersDifferencePerNetwork1 = new();
    internal TableCell cellHourlyPersTableTitle = new();
    internal TableRow rowTableHeaderPers = new();
    /// <summary>
    /// The person tables mirror the pedestrian tables row for row. The separators fall in the same
    /// places.
    /// </summary>
    internal TableRowGroup tablerowgroupHourlyPers = new();
    internal TableRow rowPersTravelSpeed = new();
    internal TableRow rowPersTravelDistanceTotal = new();
    internal TableRow rowPersTravelTimeTotal = new();
    internal TableRow rowHourlyPersSeparator1 = new();
    internal TableRow rowPersDemandFlowsTotal = new();
    internal TableRow rowPersArrivalFlowsTotal = new();
    internal TableRow rowHourlyPersSeparator2 = new();
    internal TableRow rowPersControlDelayTotal = new();
    internal TableRow rowPersControlDelayAverage = new();
    internal TableRow rowPersControlDelayWorstMovement = new();
    internal TableRow rowHourlyPersSeparator3 = new();
    internal TableRow rowPersTotalEffectiveStops = new();
    internal TableRow rowPersEffectiveStopRate = new();
    internal TableRow rowPersProportionQueued = new();
    internal TableRow rowPersPerformanceIndex = new();
    internal TableRow rowHourlyPersSeparator4 = new();
    internal TableRow rowPersOperatingCostTotal = new();

    // Second numbered footnotes
    internal Section sectionNumberedFootnotes2 = new();
    /// <summary>
    /// Its section comes after the hourly person table and before the annual person table, so these
    /// footnotes sit between the two person tables.
    /// </summary>
    internal Table tableNumberedFootnote2 = new();
    internal TableRowGroup tablerowgroupNumberedFootnote2 = new();

    // Annual person table
    internal Section sectionAnnualPersTable = new();
    internal Table tableAnnualPers = new();
    internal TableColumnEnhanced columnAnnualPersPerformanceMeasure = new();
    internal TableColumnEnhanced columnAnnualPersUnits = new();
    internal TableColumnEnhanced columnAnnualNetwork1Pers = new();
    internal TableColumnEnhanced columnAnnualNetwork2Pers = new();
    internal TableColumnEnhanced columnAnnualPersDifference = new();
    internal TableColumnEnhanced columnAnnualPersDifferencePerNetwork1 = new();
    internal TableCell cellAnnualPersTableTitle = new();
    /// <summary>
    /// Same pattern as the other annual tables: two hours-per-year run rows, then the header row.
    /// </summary>
    internal TableRowGroup tablerowgroupAnnualPersHoursPerYear = new();
    internal TableRow rowAnnualPersHoursPerYear1 = new();
    internal Run runPersHoursPerYear1 = new();
    internal TableRow rowAnnualPersHoursPerYear2 = new();
    internal Run runPersHoursPerYear2 = new();
    internal TableRow rowAnnualPersTableHeader = new();
    internal TableRowGroup tablerowgroupAnnualPers = new();
    internal TableRow rowAnnualPersDemandFlowsTotal = new();
    internal TableRow rowAnnualPersDelay = new();
    internal TableRow rowAnnualPersEffectiveStops = new();
    internal TableRow rowAnnualPersTravelDistance = new();
    internal TableRow rowAnnualPersTravelTime = new();
    internal TableRow rowAnnualPersSeparator1 = new();
    internal TableRow rowAnnualPersOperatingCost = new();

    // Report footer
    internal Table tableFooterReport = new();
    /// <summary>
    /// Becomes the first cell of the footer row. runProjectsFileName becomes the second.
    /// </summary>
    internal Run runTimestamp = new();
    internal Run runProjectsFileName = new();

    /// <summary>
    /// Added to the grid after the viewer. A Grid with no row or column definitions puts both in
    /// the same cell, and the later child is drawn on top.
    /// </summary>
    internal TextBlock ProcessMessage = new();

    #endregion

    #region Public Methods

    /// <summary>
    /// Builds the report layout of this tab item.
    /// </summary>
    public void InitializeComponent()
    {
        tabitem = this;

        // Report title
        rowUnlicensed.Cells.Add(new TableCell(new BlockUIContainer(txtBlockLicenseCategory)));
        AddRows(rowgroupReportTitle, rowUnlicensed);
        var tableReportTitle = new Table();
        tableReportTitle.RowGroups.Add(rowgroupReportTitle);
        document.Blocks.Add(tableReportTitle);

        // Hourly vehicle table
        AddRows(tablerowgroupHourly,
            rowOutputVersion, rowHourlySeparatorVersion, rowCycleTime, rowHourlySeparator,
            rowNetworkLOS, rowSpeedEfficiency, rowTravelTimeIndex, rowCongestionCoefficient, rowHourlySeparator1,
            rowTravelSpeed, rowTravelDistanceTotal, rowTravelTimeTotal, rowDesiredSpeed, rowHourlySeparator2,
            rowDemandFlowsTotal, rowArrivalFlowsTotal, rowDemandFlowEntryTotal, rowMidblockInflowTotal,
            rowMidblockOutflowTotal, rowPercentHV, rowPercentHV_Arrival, rowDegSat, rowHourlySeparator3,
            rowControlDelayTotal, rowControlDelayAverage, rowControlDelayWorstLane, rowControlDelayWorstMovement,
            rowGeometricDelayAverage, rowStoplineDelayAverage, rowHourlySeparator4,
            rowQueueStorageRatioMax, rowTotalEffectiveStops, rowEffectiveStopRate, rowProportionQueued,
            rowSummaryPerformanceIndex, rowHourlySeparator5,
            rowOperatingCostTotal, rowFuelConsumptionTotal, rowFuelEconomy, rowCarbonDioxideTotal,
            rowHydrocarbonsTotal, rowCarbonMonoxideTotal, rowNOxTotal, rowHourlyFooter);
        BuildTableSection(sectionHourlyTable, tableHourly,
            new TableColumn[] { columnPerformanceMeasure, columnVehiclesUnits, columnNetwork1Vehicles, columnNetwork2Vehicles, columnDifference, columnDifferencePerNetwork1 },
            cellHourlyTableTitle, new[] { rowTableHeader },
            tablerowgroupHourly, tablerowgroupFootnote);
        document.Blocks.Add(sectionHourlyTable);

        // Numbered footnotes
        tableNumberedFootnote.RowGroups.Add(tablerowgroupNumberedFootnote);
        sectionNumberedFootnotes.Blocks.Add(tableNumberedFootnote);
        document.Blocks.Add(sectionNumberedFootnotes);

        // Annual vehicle table
        AddRows(tablerowgroupAnnualHoursPerYear,
            AddRunCell(rowAnnualHoursPerYear1, runHoursPerYear1),
            AddRunCell(rowAnnualHoursPerYear2, runHoursPerYear2),
            rowAnnualTableHeader);
        AddRows(tablerowgroupAnnual,
            rowAnnualDemandFlowsTotal, rowAnnualDelay, rowAnnualEffectiveStops, rowAnnualTravelDistance,
            rowAnnualTravelTime, rowAnnualSeparator1, rowAnnualOperatingCost, rowAnnualFuelConsumption,
            rowAnnualCarbonDioxide, rowAnnualHydrocarbons, rowAnnualCarbonMonoxide, rowAnnualNOx, rowAnnualFooter);
        BuildTableSection(sectionAnnualTable, tableAnnual,
            new TableColumn[] { columnAnnualPerformanceMeasure, columnAnnualVehiclesUnits, columnAnnualNetwork1Vehicles, columnAnnualNetwork2Vehicles, columnAnnualDifference, columnAnnualDifferencePerNetwork1 },
            cellAnnualTableTitle, Array.Empty<TableRow>(),
            tablerowgroupAnnualHoursPerYear, tablerowgroupAnnual);
        document.Blocks.Add(sectionAnnualTable);

        // Hourly pedestrian table
        AddRows(tablerowgroupHourlyPed,
            rowPedTravelSpeed, rowPedTravelDistanceTotal, rowPedTravelTimeTotal, rowHourlyPedSeparator1,
            rowPedDemandFlowsTotal, rowPedArrivalFlowsTotal, rowHourlyPedSeparator2,
            rowPedControlDelayTotal, rowPedControlDelayAverage, rowPedControlDelayWorstMovement, rowHourlyPedSeparator3,
            rowPedTotalEffectiveStops, rowPedEffectiveStopRate, rowPedProportionQueued, rowPedPerformanceIndex,
            rowHourlyPedSeparator4, rowPedOperatingCostTotal);
        BuildTableSection(sectionHourlyPedTable, tableHourlyPed,
            new TableColumn[] { columnPedPerformanceMeasure, columnPedUnits, columnNetwork1Ped, columnNetwork2Ped, columnPedDifference, columnPedDifferencePerNetwork1 },
            cellHourlyPedTableTitle, new[] { rowTableHeaderPed },
            tablerowgroupHourlyPed);
        document.Blocks.Add(sectionHourlyPedTable);

        // Annual pedestrian table
        AddRows(tablerowgroupAnnualPedHoursPerYear,
            AddRunCell(rowAnnualPedHoursPerYear1, runPedHoursPerYear1),
            AddRunCell(rowAnnualPedHoursPerYear2, runPedHoursPerYear2),
            rowAnnualPedTableHeader);
        AddRows(tablerowgroupAnnualPed,
            rowAnnualPedDemandFlowsTotal, rowAnnualPedDelay, rowAnnualPedEffectiveStops, rowAnnualPedTravelDistance,
            rowAnnualPedTravelTime, rowAnnualPedSeparator1, rowAnnualPedOperatingCost);
        BuildTableSection(sectionAnnualPedTable, tableAnnualPed,
            new TableColumn[] { columnAnnualPedPerformanceMeasure, columnAnnualPedUnits, columnAnnualNetwork1Ped, columnAnnualNetwork2Ped, columnAnnualPedDifference, columnAnnualPedDifferencePerNetwork1 },
            cellAnnualPedTableTitle, Array.Empty<TableRow>(),
            tablerowgroupAnnualPedHoursPerYear, tablerowgroupAnnualPed);
        document.Blocks.Add(sectionAnnualPedTable);

        // Hourly person table
        AddRows(tablerowgroupHourlyPers,
            rowPersTravelSpeed, rowPersTravelDistanceTotal, rowPersTravelTimeTotal, rowHourlyPersSeparator1,
            rowPersDemandFlowsTotal, rowPersArrivalFlowsTotal, rowHourlyPersSeparator2,
            rowPersControlDelayTotal, rowPersControlDelayAverage, rowPersControlDelayWorstMovement, rowHourlyPersSeparator3,
            rowPersTotalEffectiveStops, rowPersEffectiveStopRate, rowPersProportionQueued, rowPersPerformanceIndex,
            rowHourlyPersSeparator4, rowPersOperatingCostTotal);
        BuildTableSection(sectionHourlyPersTable, tableHourlyPers,
            new TableColumn[] { columnPersPerformanceMeasure, columnPersUnits, columnNetwork1Pers, columnNetwork2Pers, columnPersDifference, columnPersDifferencePerNetwork1 },
            cellHourlyPersTableTitle, new[] { rowTableHeaderPers },
            tablerowgroupHourlyPers);
        document.Blocks.Add(sectionHourlyPersTable);

        // Second numbered footnotes
        tableNumberedFootnote2.RowGroups.Add(tablerowgroupNumberedFootnote2);
        sectionNumberedFootnotes2.Blocks.Add(tableNumberedFootnote2);
        document.Blocks.Add(sectionNumberedFootnotes2);

        // Annual person table
        AddRows(tablerowgroupAnnualPersHoursPerYear,
            AddRunCell(rowAnnualPersHoursPerYear1, runPersHoursPerYear1),
            AddRunCell(rowAnnualPersHoursPerYear2, runPersHoursPerYear2),
            rowAnnualPersTableHeader);
        AddRows(tablerowgroupAnnualPers,
            rowAnnualPersDemandFlowsTotal, rowAnnualPersDelay, rowAnnualPersEffectiveStops, rowAnnualPersTravelDistance,
            rowAnnualPersTravelTime, rowAnnualPersSeparator1, rowAnnualPersOperatingCost);
        BuildTableSection(sectionAnnualPersTable, tableAnnualPers,
            new TableColumn[] { columnAnnualPersPerformanceMeasure, columnAnnualPersUnits, columnAnnualNetwork1Pers, columnAnnualNetwork2Pers, columnAnnualPersDifference, columnAnnualPersDifferencePerNetwork1 },
            cellAnnualPersTableTitle, Array.Empty<TableRow>(),
            tablerowgroupAnnualPersHoursPerYear, tablerowgroupAnnualPers);
        document.Blocks.Add(sectionAnnualPersTable);

        // Report footer
        var rowFooterReport = new TableRow();
        AddRunCell(rowFooterReport, runTimestamp);
        AddRunCell(rowFooterReport, runProjectsFileName);
        var rowgroupFooterReport = new TableRowGroup();
        AddRows(rowgroupFooterReport, rowFooterReport);
        tableFooterReport.RowGroups.Add(rowgroupFooterReport);
        document.Blocks.Add(tableFooterReport);

        documentViewer.Document = document;

        var grid = new Grid();
        grid.Children.Add(documentViewer);
        grid.Children.Add(ProcessMessage);
        Content = grid;
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Fills the table in this order: columns, then a new header group, then each body group, and
    /// finally the table is appended to the section. For example, the hourly vehicle table passes
    /// one header row and two groups, giving three row groups. The annual tables pass no header
    /// rows, so their header group holds only the title row. The number of columns is not checked
    /// against the cells in each row.
    /// </summary>
    private static void BuildTableSection(Section section, Table table, TableColumn[] columns, TableCell titleCell, TableRow[] headerRows, params TableRowGroup[] rowGroups)
    {
        // Columns are added in array order, which fixes their left-to-right position.
        foreach (TableColumn column in columns)
        {
            table.Columns.Add(column);
        }

        // A new row is made for each call. The title cell itself is the caller's field, so each
        // call must get a different cell.
        var titleRow = new TableRow();
        titleRow.Cells.Add(titleCell);

        var headerGroup = new TableRowGroup();
        headerGroup.Rows.Add(titleRow);
        // An empty array adds nothing here and leaves the title row alone in the group.
        AddRows(headerGroup, headerRows);
        table.RowGroups.Add(headerGroup);

        // The params order is the display order, so the caller's argument order decides which
        // group appears first below the header.
        foreach (TableRowGroup rowGroup in rowGroups)
        {
            table.RowGroups.Add(rowGroup);
        }

        // The section is only filled here. The caller still has to add the section to the
        // document.
        section.Blocks.Add(table);
    }

    /// <summary>
    /// Appends the rows in argument order to the end of the group. Because of params, the caller
    /// can pass one row, several rows or an existing array such as headerRows.
    /// </summary>
    private static void AddRows(TableRowGroup group, params TableRow[] rows)
    {
        foreach (TableRow row in rows)
        {
            group.Rows.Add(row);
        }
    }

    /// <summary>
    /// Adds a single cell to whatever cells the row already has. Calling it twice on the footer row
    /// gives two cells side by side.
    /// </summary>
    private static TableRow AddRunCell(TableRow row, Run run)
    {
        row.Cells.Add(new TableCell(new Paragraph(run)));
        // Returning the same row lets the calls nest as arguments to AddRows, so a row can be
        // filled and placed in its group in one expression.
        return row;
    }

    #endregion
}
