/*
 * Fills a WPF flow-document table with fuel consumption, emission and operating cost rates from a
 * site's output set, and rebuilds the table when the leg-order user setting changes.
 * SitePropertyChanged attaches the rebuild handler to Options_LegOrder_Changed while a site is
 * set, and the handler just calls CreateDocumentContent. That method clears the row group, sets
 * the unit labels, then appends rows in a fixed order: vehicle movements grouped by leg with an
 * approach total, signalised pedestrian movements per leg, a diagonal crossing, an all-pedestrians
 * total, an all-vehicles total and an intersection row. Padding is applied to the rows once they
 * have all been added.
 */
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Displays fuel, emissions and cost rate as part of the output report for a site.
    /// </summary>
    public partial class SiteFuelEmissionsCostRateFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteFuelEmissionsCostRateFlowDoc()
        {
            // Loads the markup-defined elements, such as runFuelRate, runCostRate,
            // tableFuelEmissionsCostRate and its row group, which CreateDocumentContent writes
            // into.
            InitializeComponent();
        }

        /// <summary>
        /// Checks whether property-specific stuff should be done when a site scenario is being loaded.
        /// </summary>
        /// <param name="args"></param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Removing the handler for an old site and adding it for a new one keeps it attached
            // at most once. When one site replaces another, it is removed and re-added. When the
            // site is cleared, it is only removed. When the first site is set, it is only added.
            base.SitePropertyChanged(args);

            // Unsubscribe from previously subscribed events
            if (args.OldValue != null)
                Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            // Subscribe to events
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Update output if user settings changed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            // The whole table is rebuilt rather than patched, because the leg order setting
            // affects the ordering of both the vehicle leg sections and the signalised pedestrian
            // leg sections.
            CreateDocumentContent();
        }

        /// <summary>
        /// Table rows with output values are created here.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // This method runs again on every setting change, so old rows must be dropped first or
            // each rebuild would append a second copy of the table.
            tablerowgroupFuelEmissionsCostRateOutput.Rows.Clear();

            // Units is stored as an int and compared with the cast enum value. US mode selects
            // per-mile label resources, and any other value selects the metric per-kilometre ones.
            if (Site.Units == (int) enumUnitsMode.US)
            {
                runFuelRate.Text = (string) TryFindResource("unitstring_FuelEconomy_us");
                // The cost unit is inserted into the resource text through string.Format, so that
                // resource is expected to carry a {0} placeholder. If the resource is missing, the
                // format string is null and string.Format throws.
                runCostRate.Text = string.Format((string) TryFindResource("unitstring_dollar_mi"), Site.Costunit);
            }
            else
            {
                runFuelRate.Text = (string) TryFindResource("unitstring_FuelEconomy_metric");
                runCostRate.Text = string.Format((string) TryFindResource("unitstring_dollar_km"), Site.Costunit);
            }

            #region Movements

            // Legs come from the output set, ordered by three user options: the leg order, the
            // starting leg and whether legs are paired together.
            foreach (var leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // One-way exit legs are skipped entirely, with no header, movement rows or
                // approach total.
                if (!leg.Leg.IsOneWayExit)
                {
                    var rowHeader = new TableRow {Background = (Brush) TryFindResource("outputReportBrushTableRowAlternBackground")};
                    // The header reads "orientation: leg name". The orientation text is looked up
                    // with a resource key built from its value, so orientation X uses key
                    // enumLegOrientation_X.
                    var cellHeader = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", (string) TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Leg.Name))))
                    {
                        // Spanning every table column lets the header fill the full row width.
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tableFuelEmissionsCostRate.Columns.Count
                    };
                    rowHeader.Cells.Add(cellHeader);
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowHeader);
                    // Only movements that start at this leg's orientation and are both possible
                    // and existing are listed, ordered by LocalDestinationForSorting.
                    foreach (var i in Outputset.Output_movement_vehicle_ods.Where(i => i.Origin == leg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                    {
                        var row = new TableRow();
                        // The eight cells match the table's columns: ID, movement name, fuel, CO2,
                        // CO, HC, NOx and cost. Precision differs by column. Fuel and CO2 use one
                        // decimal, CO and cost two, and HC and NOx three. For example, 0.0456
                        // shows as 0.046 under F3 and 0.05 under F2, with the current culture's
                        // decimal separator.
                        row.Cells.Add(createValueCell(i.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.Nox_rate.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(i.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                    }
                    var approachTotalRow = new TableRow();
                    var cellApproachTotal = createApproachCell((string) TryFindResource("reportMovementSummaryApproach"), TextAlignment.Left);
                    // The label cell spans the ID and name columns, so one cell plus six numeric
                    // cells fill the same eight columns as a movement row.
                    cellApproachTotal.ColumnSpan = 2;
                    approachTotalRow.Cells.Add(cellApproachTotal);
                    // Approach totals are read from the leg's own rate properties rather than
                    // summed from the rows above.
                    approachTotalRow.Cells.Add(createApproachCell(leg.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                    approachTotalRow.Cells.Add(createApproachCell(leg.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                    approachTotalRow.Cells.Add(createApproachCell(leg.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                    approachTotalRow.Cells.Add(createApproachCell(leg.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                    approachTotalRow.Cells.Add(createApproachCell(leg.Nox_rate.ToString("F3"), TextAlignment.Right));
                    approachTotalRow.Cells.Add(createApproachCell(leg.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(approachTotalRow);
                }
            }

            // Existing pedestrian movements that are not diagonal. The query is deferred, so the
            // Count calls and the per-leg Where below each enumerate it again.
            var signalised = Outputset.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && m.Type != enumSIMovementPedestrianMovementTypeClassification.Diagonal);

            // The signalised pedestrian section appears only if at least one such movement exists,
            // the site is signalised and it does not have zebra pedestrian movements only.
            if (signalised.Count() != 0 && Site.IsSignals && Site.HasZebraMovementPedsOnly == false)
            {
                var hAllPeds = new TableRow {Background = (Brush) TryFindResource("outputReportBrushTableRowAlternBackground")};
                var cell = new TableCell(new Paragraph(new Run((string) TryFindResource("reportFuelEmissionsCostPedMovementsSignalised"))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tableFuelEmissionsCostRate.Columns.Count
                };
                hAllPeds.Cells.Add(cell);
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(hAllPeds);

                // These legs come from the site rather than the output set and are filtered by
                // HasSignalisedPedMov. Unlike the vehicle section, one-way exit legs are not
                // excluded here.
                foreach (var leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                {
                    var header = new TableRow();
                    var cellHeader = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", (string) TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name))))
                    {
                        Padding = new Thickness(0, 3, 0, 3),
                        ColumnSpan = tableFuelEmissionsCostRate.Columns.Count
                    };
                    header.Background = (Brush) TryFindResource("outputReportBrushTableRowAlternBackground");
                    header.Cells.Add(cellHeader);
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(header);
                    // A pedestrian movement is placed under a leg by membership in that leg's
                    // SortedPossibleAndExistingMovementPeds. Rows follow the order of the
                    // signalised query, and a movement in no leg's list appears under no leg.
                    foreach (var o in signalised.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                    {
                        var row = new TableRow();
                        row.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell((string) TryFindResource("reportFuelEmissionsCostTurnPed"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Pedestrian rows carry only an operating cost, so five empty cells keep
                        // the cost value aligned in the last column.
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(o.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                    }
                }
            }

            // The diagonal crossing section depends only on the output set having a diagonal
            // crossing, not on the signals and zebra conditions used above, and it produces a
            // header and a single row.
            var diagonal = Outputset.OutputMovementPed_DiagonalCrossing;
            if (diagonal != null)
            {
                var header2 = new TableRow {Background = (Brush) TryFindResource("outputReportBrushTableRowAlternBackground")};
                var cell = new TableCell(new Paragraph(new Run((string) TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal"))))
                {
                    Padding = new Thickness(0, 3, 0, 3),
                    ColumnSpan = tableFuelEmissionsCostRate.Columns.Count
                };
                header2.Cells.Add(cell);
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(header2);

                var row1 = new TableRow();
                row1.Cells.Add(createValueCell(diagonal.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell((string) TryFindResource("reportFuelEmissionsCostTurnPed"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row1.Cells.Add(createValueCell(diagonal.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row1);
            }

            // The all-pedestrians total uses the first site pedestrian output entry.
            var pedestrian = Outputset.Output_site_pedestrians.FirstOrDefault();
            // The total needs a signalised or diagonal movement plus the signals and
            // non-zebra-only test. For example, a non-signalised site with a diagonal crossing
            // shows the diagonal section but no all-pedestrians row.
            if ((signalised.Count() != 0 || diagonal != null) && Site.IsSignals && Site.HasZebraMovementPedsOnly == false)
            {
                var allPedsRow = new TableRow();
                var cellAllPeds = createApproachCell((string) TryFindResource("reportFuelEmissionsCostAllPeds"), TextAlignment.Left);
                cellAllPeds.ColumnSpan = 2;
                allPedsRow.Cells.Add(cellAllPeds);
                allPedsRow.Cells.Add(createApproachCell("", TextAlignment.Right));
                allPedsRow.Cells.Add(createApproachCell("", TextAlignment.Right));
                allPedsRow.Cells.Add(createApproachCell("", TextAlignment.Right));
                allPedsRow.Cells.Add(createApproachCell("", TextAlignment.Right));
                allPedsRow.Cells.Add(createApproachCell("", TextAlignment.Right));
                allPedsRow.Cells.Add(createApproachCell(pedestrian.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(allPedsRow);
            }

            #endregion // Movements

            #region General
            // The all-vehicles row is added unconditionally, from the first site vehicle output
            // entry.
            var vehicle = Outputset.Output_site_vehicles.FirstOrDefault();
            var allVehiclesRow = new TableRow();
            var cellAllVehicles = createApproachCell((string) TryFindResource("reportFuelEmissionsCostAllVehicles"), TextAlignment.Left);
            cellAllVehicles.ColumnSpan = 2;
            allVehiclesRow.Cells.Add(cellAllVehicles);
            allVehiclesRow.Cells.Add(createApproachCell(vehicle.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
            allVehiclesRow.Cells.Add(createApproachCell(vehicle.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
            allVehiclesRow.Cells.Add(createApproachCell(vehicle.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
            allVehiclesRow.Cells.Add(createApproachCell(vehicle.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
            allVehiclesRow.Cells.Add(createApproachCell(vehicle.Nox_rate.ToString("F3"), TextAlignment.Right));
            allVehiclesRow.Cells.Add(createApproachCell(vehicle.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(allVehiclesRow);

            // The intersection row's cost comes from the site person output, while its other
            // figures come from the vehicle output.
            var person = Outputset.OutputSitePerson;
            var intersectionRow = new TableRow {Background = (Brush) TryFindResource("outputReportBrushTableRowAlternBackground")};
            var cellIntersection = createIntersectionCell((string) TryFindResource("reportFuelEmissionsCostIntersection"), TextAlignment.Left);
            cellIntersection.ColumnSpan = 2;
            intersectionRow.Cells.Add(cellIntersection);
            // Fuel and emission columns repeat the all-vehicles rates, so these five figures match
            // the row above.
            intersectionRow.Cells.Add(createIntersectionCell(vehicle.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
            intersectionRow.Cells.Add(createIntersectionCell(vehicle.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
            intersectionRow.Cells.Add(createIntersectionCell(vehicle.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
            intersectionRow.Cells.Add(createIntersectionCell(vehicle.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
            intersectionRow.Cells.Add(createIntersectionCell(vehicle.Nox_rate.ToString("F3"), TextAlignment.Right));
            // Only this cost column differs from the all-vehicles row, because it takes
            // OutputSitePerson's operating cost rate.
            intersectionRow.Cells.Add(createIntersectionCell(person.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(intersectionRow);
            #endregion // General

            // Padding is applied after every row has been added, so all header, value and total
            // rows receive it on each rebuild.
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostRateOutput);
        }
    }
}
