/*
 * Builds the rows of a WPF flow-document table that lists fuel, emission and operating-cost rates
 * from one network site's output set. For each leg that is not a one-way exit, it adds a title
 * row, one row per existing vehicle movement starting on that leg, and a leg summary row. After
 * the legs come the pedestrian sections, the diagonal-crossing section, an all-pedestrians row, an
 * all-vehicles row and an intersection row. CreateDocumentContent clears and rebuilds the row
 * group on every call. NetworkPropertyChanged keeps a leg-order-changed subscription in step with
 * the bound network, so that a change to the leg order triggers a rebuild.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteFuelEmissionsCostRateFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// InitializeComponent creates the named XAML elements that the other methods write into:
        /// trFuel, paraFuel, runFuelRate, runCostRate, the table and its row group.
        /// </summary>
        public NetworkSiteFuelEmissionsCostRateFlowDoc()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base runs first. The handler is removed when there was an old network and added when
        /// there is a new one. Swapping one network for another therefore keeps a single
        /// subscription, and setting the network to null leaves none.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Any leg-order change rebuilds the whole table, because the row order is read from the
        /// user settings inside CreateDocumentContent.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Each time the output option changes, the fuel header row and its paragraph are restyled
        /// with the brush and style the base returns for the current option.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trFuel.Background = GetSiteOutputOptionBrush();
            paraFuel.Style    = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rebuilds the whole table from NetworkSite. If there is no site or no output set, it
        /// returns before clearing, so any rows from an earlier build stay on screen.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            Site NetworkSitebyID;
            Outputset NetSiteOutputModel;

            if (NetworkSite == null || NetworkSite.SiteOutputset == null)
                return;

            // ***************
            NetworkSitebyID = NetworkSite.Site;
            NetSiteOutputModel = NetworkSite.SiteOutputset;

            // Clearing first is what keeps a rebuild from appending a second copy of every row.
            tablerowgroupFuelEmissionsCostRateOutput.Rows.Clear();

            //*************
            //Set Measurement Units
            if (NetworkSitebyID.Units == (int)enumUnits.US)
            {
                // Only the US unit value selects these strings; any other Units value takes the
                // metric branch. The cost-rate header is a resource format string with the site's
                // Costunit put into its placeholder.
                runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_us") as string;
                runCostRate .Text = string.Format(TryFindResource("unitstring_dollar_mi") as string, NetworkSitebyID.Costunit);
            }
            else
            {
                runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_metric") as string;
                runCostRate .Text = string.Format(TryFindResource("unitstring_dollar_km") as string, NetworkSitebyID.Costunit);
            }

            // ***************
            foreach (Output_leg outputleg in NetSiteOutputModel.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                               UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                               UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // Legs flagged as one-way exits get no title, movement rows or summary row. All
                // other legs appear in the order given by the three leg-order options in the user
                // settings.
                if (!outputleg.Leg.IsOneWayExit)
                {
                    // Row for leg
                    {
                        var legRow = new TableRow();
                        // Title rows, the pedestrian section headers and the intersection row use
                        // the alternate background brush. Movement and summary rows keep the
                        // table's default.
                        legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        // The orientation label comes from a resource key built as
                        // "enumLegOrientation_" followed by the enum name. If the key is missing,
                        // TryFindResource returns null and string.Format prints nothing before the
                        // colon.
                        TableCell legTitleCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
                        legTitleCell.Padding = new Thickness(0, 3, 0, 3);
                        // Spanning every column stretches the title across the full table width,
                        // whatever number of columns the XAML defines.
                        legTitleCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        legRow.Cells.Add(legTitleCell);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(legRow);
                    }

                    // display row for each Vehicle OD (unsignalised) / movement
                    IEnumerable<Output_movement_vehicle_od> outputvehmovements = NetSiteOutputModel.Output_movement_vehicle_ods
                                                                                                   .Where(i => (i.Origin == outputleg.Orientation) && i.MovVehOD.IsPossibleAndExisting)
                                                                                                   .OrderBy(i => i.LocalDestinationForSorting);
                    // Only movements whose Origin equals this leg's orientation and whose MovVehOD
                    // is possible and existing are listed, ordered by LocalDestinationForSorting.
                    // A leg with no such movement gets its title and summary row only.
                    foreach (Output_movement_vehicle_od outputvehmov in outputvehmovements)
                    {
                        TableRow VehiclesApproachRow = new TableRow();

                        // The eight cells follow the column order: id, movement name, fuel, CO2,
                        // CO, HC, NOx, cost. Fuel and CO2 use one decimal, CO and cost two, HC and
                        // NOx three. For example, 0.12345 in the HC column shows as "0.123".
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.MovVehOD.Display_od_id,  TextAlignment.Left,   enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.MovVehOD.ODMovName,      TextAlignment.Left,   enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.Fuel_consumption_rate.ToString("F1"),    TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.Carbon_dioxide_rate.ToString("F1"),      TextAlignment.Center,   enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.Carbon_monoxide_rate.ToString("F2"),     TextAlignment.Center,   enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.Hydrocarbons_rate.ToString("F3"),         TextAlignment.Center,   enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.Nox_rate.ToString("F3"),                  TextAlignment.Center,   enumSITableCellSuperscript.Superscript));
                        VehiclesApproachRow.Cells.Add(createValueCell(outputvehmov.Operating_cost_rate.ToString("F2"),       TextAlignment.Center,   enumSITableCellSuperscript.Superscript));

                        // Rows appear in the order they are added, so each movement row lands
                        // under its leg's title row.
                        this.tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(VehiclesApproachRow);
                    }

                    // legs summary row
                    var row = new TableRow();

                    // The label spans two columns, so the six rate cells that follow line up under
                    // the same columns as the eight-cell movement rows.
                    TableCell TCApproachTitle               = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
                    TCApproachTitle.ColumnSpan              = 2;

                    row.Cells.Add( TCApproachTitle );
                    row.Cells.Add( createApproachCell(outputleg.Fuel_consumption_rate.ToString("F1"), TextAlignment.Center) );
                    row.Cells.Add( createApproachCell(outputleg.Carbon_dioxide_rate.ToString("F1"),  TextAlignment.Center) );
                    row.Cells.Add( createApproachCell(outputleg.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Center) );
                    row.Cells.Add( createApproachCell(outputleg.Hydrocarbons_rate.ToString("F3"),    TextAlignment.Center) );
                    row.Cells.Add( createApproachCell(outputleg.Nox_rate.ToString("F3"),             TextAlignment.Center) );
                    row.Cells.Add( createApproachCell(outputleg.Operating_cost_rate.ToString("F2"),  TextAlignment.Center) );

                    // Added after the loop so the summary closes each leg's block, and before the
                    // next leg's title row.
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(row);
                }
            }

            // Keeps only pedestrian movements that exist and whose Type does not cast to 4. The
            // query is lazy, so each Count() below runs the filter again.
            IEnumerable<Output_movement_ped> outputpedmov = NetSiteOutputModel.CurrentVersionOutputMovementPeds
                                                                              .Where(m => m.Movement_ped.Exists && (int)m.Type != 4);

            // *************** Ped Movements
            if (outputpedmov.Count() != 0 && NetworkSitebyID.IsSignals && !NetworkSitebyID.HasZebraMovementPedsOnly)
            {
                {
                    // The signalised pedestrian section is shown only when at least one movement
                    // passes the filter, the site has signals and the site does not have zebra
                    // pedestrian movements only.
                    TableRow signalisedRow = new TableRow();
                    signalisedRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    TableCell pedFixedLegRow = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                    pedFixedLegRow.Padding = new Thickness(0, 3, 0, 3);
                    pedFixedLegRow.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                    signalisedRow.Cells.Add(pedFixedLegRow);

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(signalisedRow);
                }

                // Row for each leg with signalised pedestrian movements
                {
                    // Legs use the same three ordering options as the vehicle section. Legs
                    // without signalised pedestrian movements get no title row here.
                    IEnumerable<Leg> outputLegs = NetworkSitebyID.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                                                   UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                                                   UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                                                                    .Where(leg => leg.HasSignalisedPedMov);
                    foreach (Leg leg in outputLegs)
                    {
                        var legRow = new TableRow();
                        legRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        TableCell legTitleCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))));
                        legTitleCell.Padding = new Thickness(0, 3, 0, 3);
                        legTitleCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        legRow.Cells.Add(legTitleCell);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(legRow);

                        // A pedestrian output is listed under this leg when its Movement_ped is in
                        // the leg's SortedPossibleAndExistingMovementPeds. Rows keep the order of
                        // the filtered output list, not the leg's sorted list.
                        IEnumerable<Output_movement_ped> outputPedMovementsToLeg = outputpedmov.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped));
                        foreach (Output_movement_ped outputPedMov in outputPedMovementsToLeg)
                        {
                            var VehiclesApproachRow = new TableRow();
                            // Pedestrian rows fill only the id, the pedestrian label and the cost.
                            // Five empty cells keep the cost value in the eighth column.
                            VehiclesApproachRow.Cells.Add(createValueCell(outputPedMov.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            VehiclesApproachRow.Cells.Add(createValueCell(outputPedMov.Operating_cost_rate.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(VehiclesApproachRow);
                        }
                    }
                }
            }

            // The diagonal-crossing section depends only on this property being non-null. Unlike
            // the signalised section, it does not check IsSignals or the zebra-only flag.
            Output_movement_ped diagonalPedMov = NetSiteOutputModel.OutputMovementPed_DiagonalCrossing;
            if (diagonalPedMov != null)
            {
                {
                    TableRow diagonalCrossRow = new TableRow();
                    diagonalCrossRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    var pedFixedLegRow = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                    pedFixedLegRow.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                    pedFixedLegRow.Padding = new Thickness(0, 3, 0, 3);
                    diagonalCrossRow.Cells.Add(pedFixedLegRow);

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(diagonalCrossRow);

                }

                var pedestrianRow = new TableRow();
                // Same eight-cell layout as the signalised pedestrian rows: only the id, label and
                // cost are filled.
                pedestrianRow.Cells.Add(createValueCell(diagonalPedMov.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                pedestrianRow.Cells.Add(createValueCell(diagonalPedMov.Operating_cost_rate.ToString("F2"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(pedestrianRow);
            }

            // Only the first pedestrian site output is used. Its cost rate is read solely inside
            // the all-pedestrians row below.
            Output_site_pedestrian overallPedSiteOutput = NetSiteOutputModel.Output_site_pedestrians.FirstOrDefault();

            // Row for all pedestrians
            if ((outputpedmov.Count() != 0 || diagonalPedMov != null) && NetworkSitebyID.IsSignals && !NetworkSitebyID.HasZebraMovementPedsOnly)
            {
                // Unlike the signalised section, this row also counts the diagonal crossing. A
                // signalised site whose only pedestrian output is a diagonal crossing therefore
                // still gets this total.
                var subHeaderRow = new TableRow();

                TableCell TCApproachHeader  = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string, TextAlignment.Left);
                TCApproachHeader.ColumnSpan = 2;

                subHeaderRow.Cells.Add(TCApproachHeader);
                // Five blank approach cells leave the fuel and emission columns empty, so the
                // pedestrian cost lines up under the cost column.
                subHeaderRow.Cells.Add( createApproachCell("", TextAlignment.Center) );
                subHeaderRow.Cells.Add( createApproachCell("", TextAlignment.Center) );
                subHeaderRow.Cells.Add( createApproachCell("", TextAlignment.Center) );
                subHeaderRow.Cells.Add( createApproachCell("", TextAlignment.Center) );
                subHeaderRow.Cells.Add( createApproachCell("", TextAlignment.Center) );
                subHeaderRow.Cells.Add( createApproachCell(overallPedSiteOutput.Operating_cost_rate.ToString("F2"), TextAlignment.Center) );
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(subHeaderRow);
            }

            // The first vehicle site output feeds the all-vehicles row and also the fuel and
            // emission cells of the intersection row.
            Output_site_vehicle overallVehSiteOutput  = NetSiteOutputModel.Output_site_vehicles.FirstOrDefault();

            // Row - for all vehicles
            {
                // Unlike the pedestrian rows, this row is added on every build that gets past the
                // early return.
                TableRow trOutputHeader = new TableRow();

                TableCell TCApproachHeader               = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string, TextAlignment.Left);
                TCApproachHeader.ColumnSpan              = 2;

                trOutputHeader.Cells.Add( TCApproachHeader );
                trOutputHeader.Cells.Add( createApproachCell(overallVehSiteOutput.Fuel_consumption_rate.ToString("F1"), TextAlignment.Center) );
                trOutputHeader.Cells.Add( createApproachCell(overallVehSiteOutput.Carbon_dioxide_rate.ToString("F1"),  TextAlignment.Center) );
                trOutputHeader.Cells.Add( createApproachCell(overallVehSiteOutput.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Center) );
                trOutputHeader.Cells.Add( createApproachCell(overallVehSiteOutput.Hydrocarbons_rate.ToString("F3"),   TextAlignment.Center) );
                trOutputHeader.Cells.Add( createApproachCell(overallVehSiteOutput.Nox_rate.ToString("F3"),            TextAlignment.Center) );
                trOutputHeader.Cells.Add( createApproachCell(overallVehSiteOutput.Operating_cost_rate.ToString("F2"), TextAlignment.Center) );

                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trOutputHeader);
            }

            // The person-level site output supplies only the intersection row's cost rate. All
            // other intersection values come from the vehicle output.
            Output_site_person personSiteOutput       = NetSiteOutputModel.OutputSitePerson;

            // Row - for intersection
            {
                // The intersection row repeats the all-vehicles fuel and emission rates. It
                // differs in its alternate background, its intersection cells and its person-based
                // cost.
                TableRow trOutputHeader = new TableRow();
                trOutputHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                TableCell TCApproachHeader  = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string, TextAlignment.Left);
                TCApproachHeader.ColumnSpan = 2;

                trOutputHeader.Cells.Add( TCApproachHeader );
                trOutputHeader.Cells.Add( createIntersectionCell(overallVehSiteOutput.Fuel_consumption_rate.ToString("F1"), TextAlignment.Center) );
                trOutputHeader.Cells.Add( createIntersectionCell(overallVehSiteOutput.Carbon_dioxide_rate.ToString("F1"),  TextAlignment.Center) );
                trOutputHeader.Cells.Add( createIntersectionCell(overallVehSiteOutput.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Center) );
                trOutputHeader.Cells.Add( createIntersectionCell(overallVehSiteOutput.Hydrocarbons_rate.ToString("F3"),   TextAlignment.Center) );
                trOutputHeader.Cells.Add( createIntersectionCell(overallVehSiteOutput.Nox_rate.ToString("F3"),            TextAlignment.Center) );
                // This is the only cell whose value does not come from the vehicle site output.
                trOutputHeader.Cells.Add( createIntersectionCell(personSiteOutput.Operating_cost_rate.ToString("F2"),     TextAlignment.Center) );

                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trOutputHeader);
            }

            // Padding is applied after the last row is added so that it reaches every row. A row
            // appended after this call would keep the default padding.
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostRateOutput);
        }

    }
}
