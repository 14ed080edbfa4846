/*
 * Builds a WPF flow-document table of fuel, emission and operating-cost rates for every site in a
 * network assignment. Each site gets a spanning name row, then per-leg vehicle movement rows, each
 * followed by an approach total row. After the legs come optional signalised and diagonal
 * pedestrian sections, an all-pedestrians row, an all-vehicles row and an intersection summary
 * row. The table rows and the unit labels in the header runs are shared state, which
 * CreateDocumentContent clears and refills on every call. It is called again whenever the
 * leg-order setting raises its change event while a scheme is assigned.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGFuelEmissionsCostRateFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// The named elements used below (the table, its row group and the cost and fuel unit runs)
        /// are generated from the XAML that InitializeComponent loads, so they exist only after
        /// this call.
        /// </summary>
        public AssignNetworkSiteCCGFuelEmissionsCostRateFlowDoc()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the leg-order subscription tied to whether a scheme is assigned: the handler is
        /// removed when an old scheme existed and re-added when a new one is set. Replacing one
        /// scheme with another therefore nets exactly one subscription. Without the removal,
        /// repeated assignments would stack handlers and rebuild the table several times per
        /// setting change.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue is not null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Rebuilds the whole table so rows follow the new leg order, because the leg sorting in
        /// CreateDocumentContent reads the user settings each time it runs.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }


        /// <summary>
        /// Builds rows site by site in NetworkCCG.SortedNetworkSites order. Leg order comes from
        /// the report options for leg order, starting leg and pairing. When the scheme or its
        /// network output is missing, the method returns before clearing, so any rows from an
        /// earlier build stay visible.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (AssignScheme is null || AssignScheme.NetworkOutput is null)
            {
                return;
            }

            // Clearing first lets repeated calls from the settings handler replace the rows
            // instead of appending a second copy.
            tablerowgroupFuelEmissionsCostRateOutput.Rows.Clear();

            foreach (var site in NetworkCCG.SortedNetworkSites)
            {
                // Null sites and sites with no output set are skipped silently, so they contribute
                // no heading or rows.
                if (site is null)
                {
                    continue;
                }

                var outputset = AssignScheme.GetNetworkSiteOutputset(site);
                if (outputset is null)
                {
                    continue;
                }

                TableRow tr = new TableRow();
                TableCell tc = createSiteNameCell(site.Site);
                // The site heading spans every table column so it reads as a section break above
                // that site's rows.
                tc.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                tc.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                tr.Cells.Add(tc);
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr);

                var siteModel = site.Site;

                // Units
                if (siteModel.Units == 1)
                {
                    // Units equal to 1 selects the per-mile cost format and US fuel economy label;
                    // any other value selects per-kilometre and metric. The site's Costunit fills
                    // the {0} placeholder of the chosen format string. These runs are rewritten
                    // for each site in the loop.
                    runCostRate.Text = string.Format(TryFindResource("unitstring_dollar_mi") as string, siteModel.Costunit);
                    runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_us") as string;
                }
                else
                {
                    runCostRate.Text = string.Format(TryFindResource("unitstring_dollar_km") as string, siteModel.Costunit);
                    runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_metric") as string;
                }

                // Legs are ordered by the same three interface options that order the pedestrian
                // legs further down, so vehicle and pedestrian sections list legs in a consistent
                // order.
                var outputLegs = outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

                // Per-leg rows
                foreach (Output_leg outputleg in outputLegs)
                {
                    // One-way exit legs produce nothing at all: no heading, no movement rows and
                    // no approach total.
                    if (outputleg.Leg.IsOneWayExit)
                    {
                        continue;
                    }

                    // Leg header row spanning all columns
                    {
                        var rowLeg = new TableRow();
                        rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        // The orientation label is looked up by a key built from the enum's
                        // integer value. For example, orientation value 2 gives the key
                        // "enumLegOrientation_2", and the row then reads "<label>: <leg name>".
                        var legCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + (int)outputleg.Orientation), outputleg.Leg.Name))));
                        legCell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        legCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        rowLeg.Cells.Add(legCell);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowLeg);
                    }

                    // Vehicle movements for this leg
                    IOrderedEnumerable<Output_movement_vehicle_od> outputMovVeh_Ord = outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting);

                    // Only movements whose Origin equals this leg's orientation and that are
                    // possible and existing are listed, ordered by LocalDestinationForSorting.
                    foreach (var outputmov in outputMovVeh_Ord)
                    {
                        var movementModel = outputmov.MovVehOD;

                        var row = new TableRow();
                        // Eight cells per row: id, movement name, then six right-aligned rates.
                        // Decimal places differ by column. For example, a value of 0.04567 shows
                        // as "0.0" with F1, "0.05" with F2 and "0.046" with F3.
                        row.Cells.Add(createValueCell(movementModel.Display_od_id));
                        row.Cells.Add(createValueCell(movementModel.ODMovName));
                        row.Cells.Add(createValueCell(outputmov.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                        row.Cells.Add(createValueCell(outputmov.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                        row.Cells.Add(createValueCell(outputmov.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                        row.Cells.Add(createValueCell(outputmov.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                        row.Cells.Add(createValueCell(outputmov.Nox_rate.ToString("F3"), TextAlignment.Right));
                        row.Cells.Add(createValueCell(outputmov.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                    }

                    // Per-leg (approach) totals
                    {
                        var legLevelOutput = outputleg;
                        var rowLegTot = new TableRow();

                        // The label cell spans the id and name columns, so this row also fills
                        // eight columns. Its values come from the leg-level output rather than a
                        // sum of the rows above.
                        var apCell = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string);
                        apCell.ColumnSpan = 2;
                        rowLegTot.Cells.Add(apCell);
                        rowLegTot.Cells.Add(createApproachCell(legLevelOutput.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                        rowLegTot.Cells.Add(createApproachCell(legLevelOutput.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                        rowLegTot.Cells.Add(createApproachCell(legLevelOutput.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                        rowLegTot.Cells.Add(createApproachCell(legLevelOutput.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                        rowLegTot.Cells.Add(createApproachCell(legLevelOutput.Nox_rate.ToString("F3"), TextAlignment.Right));
                        rowLegTot.Cells.Add(createApproachCell(legLevelOutput.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowLegTot);
                    }
                }

                // Pedestrian movements (signalised, non-diagonal)
                var outputMovPeds = outputset.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && m.Type != AlroVex.SI.Resources.enumSIMovementPedestrianMovementTypeClassification.Diagonal);

                // The pedestrian query is deferred, so each Count() here and below re-runs the
                // filter. This section appears only at signalised sites that have at least one
                // existing non-diagonal pedestrian movement and do not have only zebra pedestrian
                // movements.
                if (outputMovPeds.Count() != 0 && siteModel.IsSignals && !siteModel.HasZebraMovementPedsOnly)
                {
                    // Header
                    {
                        var rowHeader = new TableRow();
                        rowHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        var headerCell = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                        headerCell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        headerCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        rowHeader.Cells.Add(headerCell);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowHeader);
                    }

                    // Per-leg pedestrian rows
                    var pedLegs = siteModel.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov);

                    // Only legs with a signalised pedestrian movement get a heading. The heading
                    // is still added even if no matching output row follows it.
                    foreach (Leg leg in pedLegs)
                    {
                        var rowLeg = new TableRow();
                        rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        var legCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + (int)leg.Orientation), leg.Name))));
                        legCell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        legCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        rowLeg.Cells.Add(legCell);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowLeg);

                        // Each output pedestrian movement is placed under the leg whose sorted
                        // possible-and-existing pedestrian movements contain it.
                        foreach (var outputMovPed in outputMovPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                        {
                            var row = new TableRow();
                            row.Cells.Add(createValueCell(outputMovPed.Movement_ped.Display_id));
                            row.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string));
                            // Pedestrian rows leave the five fuel and emission columns blank and
                            // fill only the operating cost rate, keeping eight cells so the
                            // columns stay aligned.
                            row.Cells.Add(createValueCell("", TextAlignment.Right));
                            row.Cells.Add(createValueCell("", TextAlignment.Right));
                            row.Cells.Add(createValueCell("", TextAlignment.Right));
                            row.Cells.Add(createValueCell("", TextAlignment.Right));
                            row.Cells.Add(createValueCell("", TextAlignment.Right));
                            row.Cells.Add(createValueCell(outputMovPed.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                        }
                    }
                }

                // Diagonal pedestrian row (single)
                var outputMovPed_Diagonal = outputset.OutputMovementPed_DiagonalCrossing;
                // The diagonal crossing section is independent of the signalised-section check and
                // appears whenever the output set holds a diagonal crossing output.
                if (outputMovPed_Diagonal is not null)
                {
                    // Header: Pedestrian Movements (Diagonal crossing)
                    {
                        var rowHeader = new TableRow();
                        rowHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        var headerCell = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                        headerCell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        headerCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        rowHeader.Cells.Add(headerCell);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowHeader);
                    }

                    // Row: Diagonal crossing
                    {
                        var row = new TableRow();
                        row.Cells.Add(createValueCell(outputMovPed_Diagonal.Movement_ped.Display_id));
                        row.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string));
                        row.Cells.Add(createValueCell("", TextAlignment.Right));
                        row.Cells.Add(createValueCell("", TextAlignment.Right));
                        row.Cells.Add(createValueCell("", TextAlignment.Right));
                        row.Cells.Add(createValueCell("", TextAlignment.Right));
                        row.Cells.Add(createValueCell("", TextAlignment.Right));
                        row.Cells.Add(createValueCell(outputMovPed_Diagonal.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                    }
                }

                // All pedestrians summary row
                if ((outputMovPeds.Count() != 0 || outputMovPed_Diagonal is not null) && siteModel.IsSignals && !siteModel.HasZebraMovementPedsOnly)
                {
                    var row = new TableRow();

                    // The first site pedestrian output supplies only the operating cost rate; the
                    // other value columns are left blank.
                    var siteLevelOutputZebraPeds = outputset.Output_site_pedestrians.FirstOrDefault();

                    var apCell = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string);
                    apCell.ColumnSpan = 2;
                    row.Cells.Add(apCell);
                    row.Cells.Add(createApproachCell("", TextAlignment.Right));
                    row.Cells.Add(createApproachCell("", TextAlignment.Right));
                    row.Cells.Add(createApproachCell("", TextAlignment.Right));
                    row.Cells.Add(createApproachCell("", TextAlignment.Right));
                    row.Cells.Add(createApproachCell("", TextAlignment.Right));
                    row.Cells.Add(createApproachCell(siteLevelOutputZebraPeds.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                }

                // Overall site row
                {
                    // The all-vehicles row takes every rate from the first site-level vehicle
                    // output, using the same decimal places as the movement rows.
                    var siteLevelOutput = outputset.Output_site_vehicles.FirstOrDefault();
                    var rowOverall = new TableRow();

                    var ovApCell = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string);
                    ovApCell.ColumnSpan = 2;
                    rowOverall.Cells.Add(ovApCell);
                    rowOverall.Cells.Add(createApproachCell(siteLevelOutput.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                    rowOverall.Cells.Add(createApproachCell(siteLevelOutput.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                    rowOverall.Cells.Add(createApproachCell(siteLevelOutput.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                    rowOverall.Cells.Add(createApproachCell(siteLevelOutput.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                    rowOverall.Cells.Add(createApproachCell(siteLevelOutput.Nox_rate.ToString("F3"), TextAlignment.Right));
                    rowOverall.Cells.Add(createApproachCell(siteLevelOutput.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowOverall);
                }

                //Summary by Intersection
                {
                    // The intersection row repeats the site vehicle fuel and emission rates but
                    // takes its operating cost rate from the site person output. That lets the
                    // cost column reflect more than vehicles while the other columns stay
                    // vehicle-only.
                    var intersectionTuple = outputset.OutputSitePerson;
                    var siteLevelOutput = outputset.Output_site_vehicles.FirstOrDefault();
                    var rowSummary = new TableRow();
                    rowSummary.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    var interApCell = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string);
                    interApCell.ColumnSpan = 2;
                    rowSummary.Cells.Add(interApCell);
                    rowSummary.Cells.Add(createIntersectionCell(siteLevelOutput.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                    rowSummary.Cells.Add(createIntersectionCell(siteLevelOutput.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                    rowSummary.Cells.Add(createIntersectionCell(siteLevelOutput.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                    rowSummary.Cells.Add(createIntersectionCell(siteLevelOutput.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                    rowSummary.Cells.Add(createIntersectionCell(siteLevelOutput.Nox_rate.ToString("F3"), TextAlignment.Right));
                    rowSummary.Cells.Add(createIntersectionCell(intersectionTuple.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowSummary);
                }
            }

            // Padding is applied after every site's rows are added, so headings, movement rows and
            // summary rows all receive it in one pass.
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostRateOutput);
        }
    }
}
