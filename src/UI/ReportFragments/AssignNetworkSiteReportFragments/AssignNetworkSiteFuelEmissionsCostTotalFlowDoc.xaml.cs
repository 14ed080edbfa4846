/*
 * Builds a printable table of fuel use, emissions and operating cost for one network site's
 * output, filling a table row group declared in the matching XAML. CreateDocumentContent clears
 * the group and rebuilds it in order: for each non-exit leg, a header row, its vehicle movement
 * rows and an approach summary row; then optional signalised and diagonal pedestrian sections, a
 * pedestrian cost total, a vehicle total and a closing intersection row. Leg order comes from
 * UserSettingsManager.Options_Interface, and while a scheme is assigned the class listens for leg
 * order changes and rebuilds the table. Site output option changes only restyle the fuel header
 * row and paragraph.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteFuelEmissionsCostTotalFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteFuelEmissionsCostTotalFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        /// <summary>
        /// Initialises a new instance of the <see cref="AssignNetworkSiteFuelEmissionsCostTotalFlowDoc"/> class. 
        /// </summary>
        public AssignNetworkSiteFuelEmissionsCostTotalFlowDoc() : base()
        {
            // Creates the named XAML elements (runFuelTotal, runCostTotal, trFuel, paraFuel, the
            // table and its row group), so it must run before any method below touches them.
            InitializeComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Called when any property of AssignScheme changes into any state. Calls CreateDocumentContent()     
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class handles the scheme change first; the event wiring below only decides
            // whether this document listens for leg order changes.
            base.AssignSchemePropertyChanged(args);

            //Needed to unsubscribe before obtaining the new scheme to avoid double registering
            if (args.OldValue != null) UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            // Removing a handler that was never added does nothing, so the pair keeps exactly one
            // registration: null to A adds it, A to B removes it and adds it again, and B to null
            // removes it.
            if (args.NewValue != null) UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Executes when the leg order setting changes
        /// </summary>        
        /// <param name="sender">Sender</param>
        /// <param name="e">Event arguments</param>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            // Rebuilds the whole table, because CreateDocumentContent reads the leg order options
            // each time it runs.
            CreateDocumentContent();
        }

        /// <summary>
        /// Called when the Site Output (Movement Summary report) setting changes.
        /// Calls CreateDocumentContent()      
        /// </summary>
        /// <param name="args">Event arguments</param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class runs first; then the fuel header row and its paragraph take the brush
            // and style for the current site output option.
            base.SiteOutputOptionPropertyChanged(args);

            //Apply formatting/styling
            trFuel.Background = GetSiteOutputOptionBrush();
            paraFuel.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Creates document content. Must be called when creating or replacing a document.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            //Check setting
            if (AssignScheme == null) return;
            // If any of the three inputs is missing, the method returns before the clear, so rows
            // from the last build stay on screen.
            if (NetworkSite == null) return;
            if (SiteOutput == null) return;

            TableRowGroup ctrlTgrpFuelEmissionsCostOutput = tablerowgroupFuelEmissionsCostTotalOutput;
            // Clearing first lets the method run again on every change without appending duplicate
            // rows.
            ctrlTgrpFuelEmissionsCostOutput.Rows.Clear();

            var site = NetworkSite.Site;
            var siteOutput = SiteOutput;

            //fuel
            if (site.Units == (int)enumUnits.US)//FuelUnitNumber
            {
                // US units give the gallons-per-hour header and any other units value gives the
                // litres one; a missing resource leaves the text null.
                runFuelTotal.Text = TryFindResource("unitstring_Gal_H") as string;
            }
            else
            {
                runFuelTotal.Text = TryFindResource("unitstring_L_H") as string;
            }

            //Total Cost
            runCostTotal.Text = string.Format(TryFindResource("unitstring_Dollar_H") as string, site.Costunit);

            //Get vehicle movement data
            var legOutput = siteOutput.Output_movement_vehicle_ods;
            // Legs come in the order set by three interface options. Output_movement_vehicle_ods
            // is filtered for each leg below by matching Origin to the leg's Orientation.
            foreach (Output_leg o in siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                //Skip exit legs
                if (o.Leg.IsOneWayExit) continue;

                //Leg header
                var rowLegHeader = new TableRow();
                // The alternate background marks header rows apart from data rows.
                rowLegHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                // The orientation label is looked up by key, so an orientation value X reads
                // resource "enumLegOrientation_X" and the header shows "label: leg name".
                var cellLegHeader = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + o.Orientation) as string, o.Leg.Name))));
                cellLegHeader.Padding = new Thickness(0, 3, 0, 3);
                // Spanning Columns.Count keeps the header across the full width even if the XAML
                // table gains or loses columns.
                cellLegHeader.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                rowLegHeader.Cells.Add(cellLegHeader);
                ctrlTgrpFuelEmissionsCostOutput.Rows.Add(rowLegHeader);

                //Movements
                foreach (Output_movement_vehicle_od i in legOutput.Where(i => i.Origin == o.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                {
                    // Rows come only from movements that start on this leg and are possible and
                    // existing, sorted by LocalDestinationForSorting. Each row has eight cells:
                    // id, name, fuel, CO2, CO, HC, NOx and cost.
                    var row = new TableRow();
                    row.Cells.Add(createValueCell(i.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(i.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Each column keeps a fixed precision: one decimal for fuel and CO2, two for
                    // CO and cost, three for HC and NOx, so a NOx value of 0.12345 shows as
                    // "0.123" in the current culture's number format.
                    row.Cells.Add(createValueCell(i.Fuel_consumption_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(i.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(i.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(i.Hydrocarbons_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(i.Nox_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(i.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    ctrlTgrpFuelEmissionsCostOutput.Rows.Add(row);
                }
                //Leg summary
                var rowLegOutputSummary = new TableRow();
                // The label spans two columns, so the six totals that follow fill columns three to
                // eight under the movement values.
                var cellLegOutputSummary = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
                cellLegOutputSummary.ColumnSpan = 2;
                rowLegOutputSummary.Cells.Add(cellLegOutputSummary);
                rowLegOutputSummary.Cells.Add(createApproachCell(o.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                rowLegOutputSummary.Cells.Add(createApproachCell(o.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                rowLegOutputSummary.Cells.Add(createApproachCell(o.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                rowLegOutputSummary.Cells.Add(createApproachCell(o.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                rowLegOutputSummary.Cells.Add(createApproachCell(o.Nox_total.ToString("F3"), TextAlignment.Right));
                rowLegOutputSummary.Cells.Add(createApproachCell(o.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                ctrlTgrpFuelEmissionsCostOutput.Rows.Add(rowLegOutputSummary);
            }

            //Get pedestrian movement data
            var peds = siteOutput.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && (int)m.Type != 4);
            // The ped query is lazy: it keeps existing ped movements whose Type does not cast to 4
            // and is run again at each Count() and inside the leg loop. The section appears only
            // for signalised sites that do not have zebra crossings alone.
            if (peds.Count() != 0 && site.IsSignals && !site.HasZebraMovementPedsOnly)
            {
                TableRow rowSignalisedPeds = new TableRow();
                rowSignalisedPeds.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell cellSignalisedPeds = new TableCell(new Paragraph(new Run(
                    TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                cellSignalisedPeds.Padding = new Thickness(0, 3, 0, 3);
                cellSignalisedPeds.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                rowSignalisedPeds.Cells.Add(cellSignalisedPeds);
                ctrlTgrpFuelEmissionsCostOutput.Rows.Add(rowSignalisedPeds);

                //get legs with peds
                var legs = site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov);
                // Only legs with a signalised ped movement get a header, in the same user-chosen
                // order as the vehicle legs.
                foreach (Leg leg in legs)
                {
                    //Leg header
                    var rowLegHeader = new TableRow();
                    rowLegHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    var cellLegHeader = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation) as string, leg.Name))));
                    cellLegHeader.Padding = new Thickness(0, 3, 0, 3);
                    cellLegHeader.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                    rowLegHeader.Cells.Add(cellLegHeader);
                    ctrlTgrpFuelEmissionsCostOutput.Rows.Add(rowLegHeader);

                    //Movements
                    foreach (Output_movement_ped o in peds.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                    {
                        // Peds are listed when their movement is one of the leg's possible and
                        // existing peds. Where keeps the order of the ped query, not the order of
                        // the leg's list.
                        var row = new TableRow();
                        row.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Five blank cells leave the fuel and emissions columns empty, because
                        // peds carry only a cost, which lands in the last column.
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row.Cells.Add(createValueCell(o.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        ctrlTgrpFuelEmissionsCostOutput.Rows.Add(row);
                    }
                }
            }
            //get the diag ped data
            Output_movement_ped DiagPedData = siteOutput.OutputMovementPed_DiagonalCrossing;
            // The diagonal crossing section depends only on the data being present, not on the
            // signals checks used for the signalised peds above.
            if (DiagPedData != null)
            {
                TableRow rowDiagonalPeds = new TableRow();
                rowDiagonalPeds.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell cellDiagonalPeds = new TableCell(new Paragraph(new Run(
                    TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                cellDiagonalPeds.Padding = new Thickness(0, 3, 0, 3);
                cellDiagonalPeds.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                rowDiagonalPeds.Cells.Add(cellDiagonalPeds);
                ctrlTgrpFuelEmissionsCostOutput.Rows.Add(rowDiagonalPeds);

                // Uses the same eight-cell layout as the signalised ped rows, with cost as the
                // only value.
                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(DiagPedData.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(DiagPedData.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                ctrlTgrpFuelEmissionsCostOutput.Rows.Add(row);
            }

            // The first site pedestrian record supplies both the ped cost total and the ped share
            // of the intersection cost.
            var sitePedOutput = siteOutput.Output_site_pedestrians.FirstOrDefault();

            //signalised peds total
            if ((peds.Count() != 0 || DiagPedData != null) && site.IsSignals && !site.HasZebraMovementPedsOnly)
            {
                // The total shows when signalised peds or a diagonal crossing exist on a
                // signalised site without zebra-only peds. A diagonal crossing on a site that
                // fails these checks still gets its own rows but no total.
                var SigPedsCostTotal = new TableRow();
                var cellsigPedstotal = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string, TextAlignment.Left);
                cellsigPedstotal.ColumnSpan = 2;
                SigPedsCostTotal.Cells.Add(cellsigPedstotal);
                SigPedsCostTotal.Cells.Add(createApproachCell("", TextAlignment.Right));
                SigPedsCostTotal.Cells.Add(createApproachCell("", TextAlignment.Right));
                SigPedsCostTotal.Cells.Add(createApproachCell("", TextAlignment.Right));
                SigPedsCostTotal.Cells.Add(createApproachCell("", TextAlignment.Right));
                SigPedsCostTotal.Cells.Add(createApproachCell("", TextAlignment.Right));
                // The pedestrian total takes its cost from the site-level record, not from a sum
                // of the rows listed above.
                SigPedsCostTotal.Cells.Add(createApproachCell(sitePedOutput.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                ctrlTgrpFuelEmissionsCostOutput.Rows.Add(SigPedsCostTotal);
            }

            //get the intersection flow data
            var siteVehicleOutput = siteOutput.Output_site_vehicles.FirstOrDefault();
            // Vehicle totals come from the first site vehicle record and fill both this row and
            // the intersection row.
            var SiteCostTotal = new TableRow();
            var cellSitetotal = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string, TextAlignment.Left);
            cellSitetotal.ColumnSpan = 2;
            SiteCostTotal.Cells.Add(cellSitetotal);
            SiteCostTotal.Cells.Add(createApproachCell(siteVehicleOutput.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
            SiteCostTotal.Cells.Add(createApproachCell(siteVehicleOutput.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
            SiteCostTotal.Cells.Add(createApproachCell(siteVehicleOutput.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
            SiteCostTotal.Cells.Add(createApproachCell(siteVehicleOutput.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
            SiteCostTotal.Cells.Add(createApproachCell(siteVehicleOutput.Nox_total.ToString("F3"), TextAlignment.Right));
            SiteCostTotal.Cells.Add(createApproachCell(siteVehicleOutput.Operating_cost_total.ToString("F2"), TextAlignment.Right));
            ctrlTgrpFuelEmissionsCostOutput.Rows.Add(SiteCostTotal);

            //Intersection summary

            var rowCostIntersection = new TableRow();
            // The intersection row repeats the vehicle values for fuel and emissions, since only
            // cost has a pedestrian part.
            rowCostIntersection.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            var cellCostIntersection = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string, TextAlignment.Left);
            cellCostIntersection.ColumnSpan = 2;
            rowCostIntersection.Cells.Add(cellCostIntersection);
            rowCostIntersection.Cells.Add(createIntersectionCell(siteVehicleOutput.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
            rowCostIntersection.Cells.Add(createIntersectionCell(siteVehicleOutput.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
            rowCostIntersection.Cells.Add(createIntersectionCell(siteVehicleOutput.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
            rowCostIntersection.Cells.Add(createIntersectionCell(siteVehicleOutput.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
            rowCostIntersection.Cells.Add(createIntersectionCell(siteVehicleOutput.Nox_total.ToString("F3"), TextAlignment.Right));
            // Only the cost adds pedestrians to vehicles, so a vehicle cost of 1200.50 and a ped
            // cost of 45.25 show as "1245.75".
            rowCostIntersection.Cells.Add(createIntersectionCell((siteVehicleOutput.Operating_cost_total + sitePedOutput.Operating_cost_total).ToString("F2"), TextAlignment.Right));
            ctrlTgrpFuelEmissionsCostOutput.Rows.Add(rowCostIntersection);

            // Called last, once every row for this build has been added to the group.
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostTotalOutput);
        }

        #endregion 
    }
}
