/*
 * Builds a table of fuel, emission and operating-cost rates for one site's output. It lists each
 * approach leg's movements with a per-leg summary, then pedestrian movements, then all-vehicle and
 * intersection totals. CreateDocumentContent clears the table's row group and refills it from the
 * assigned scheme, the network site and the site output, and does nothing unless all three are
 * set. The leg order comes from the user's report settings, so the content is rebuilt whenever the
 * leg-order option changes while a scheme is assigned. When the site output option changes, only
 * the fuel row's background and paragraph style are restyled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments

{
    /// <summary>
    /// Interaction logic for ASSIGNNETWORKSITEFUELEMISSIONSCOSTREATEFLOWDOC.xaml
    /// </summary>
    public partial class AssignNetworkSiteFuelEmissionsCostRateFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkSiteOutputFlowDocument
    {
        public AssignNetworkSiteFuelEmissionsCostRateFlowDoc()
        {
            // Creates the named table, row group, runs and row from the markup; every later member
            // relies on them existing.
            InitializeComponent();
        }

        /// <summary>
        /// Moves the leg-order subscription along with the assigned scheme: it is removed for the
        /// old one and added for the new one, so a replaced scheme leaves one handler attached and
        /// a cleared scheme leaves none.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }
            if (args.NewValue != null)
            {
                // Each non-null assignment adds exactly one handler, so one leg-order change
                // triggers only one rebuild.
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// Runs when the leg-order option changes and rebuilds the whole table so its rows follow
        /// the new order.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// The base handler runs first, so the brush and style read afterwards already match the
        /// new option.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trFuel.Background = GetSiteOutputOptionBrush();
            paraFuel.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Rebuilds every row of the output table. Each call replaces the previous rows rather than
        /// adding to them.
        /// </summary>
        protected override void CreateDocumentContent()
		{
			// If the scheme, site or output is missing, the method returns without clearing, so
			// the rows already shown stay in place.
			if (AssignScheme != null && NetworkSite != null && SiteOutput != null)
			{
                // Clearing first keeps repeated rebuilds from stacking duplicate rows.
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Clear();

                Site Site = NetworkSite.Site;

				Outputset Output = SiteOutput;

#region Set Headings for Units	

                // The fuel and cost headings switch between US and metric strings. The site's cost
                // unit is put into the cost heading's format placeholder, so one resource serves
                // every currency.
                if (Site.Units == (int)enumUnits.US)
				{
					runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_us") as string;
                    // TryFindResource returns null for a missing key, and string.Format throws on
                    // a null format, so both unit resources must exist.
                    runCostRate.Text = string.Format(TryFindResource("unitstring_dollar_mi") as string, Site.Costunit);
                }
				else
				{
					runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_metric") as string;
                    runCostRate.Text = string.Format(TryFindResource("unitstring_dollar_km") as string, Site.Costunit);
                }

                #endregion

                #region Approaches

                // Legs are ordered by the report settings for leg order, starting leg and pairing.
                // The same three settings order the pedestrian legs below, so both sections list
                // legs in the same sequence.
                foreach (Output_leg outputleg in Output.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // Legs that are one-way exits carry no approach traffic, so they get no
                    // heading, movement rows or summary row.
                    if (outputleg.Leg.IsOneWayExit)
                        continue;
                    else
                    {
                        #region Approach name

                        TableRow newrowApproachName = new TableRow();
                        newrowApproachName.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                        // The orientation label is looked up under "enumLegOrientation_" plus the
                        // orientation value. If that key is missing, the interpolation yields an
                        // empty label and the cell reads ": " followed by the leg name.
                        TableCell newcellApproachName = new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + outputleg.Orientation)}: {outputleg.Leg.Name}")));
                        newcellApproachName.Padding = new Thickness(0, 3, 0, 3);
                        // Spanning every column of the table lets the heading run across the full
                        // width of the row.
                        newcellApproachName.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        newrowApproachName.Cells.Add(newcellApproachName);
                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(newrowApproachName);

                        #endregion

                        #region Approach data

                        // Takes only movements that start on this leg's orientation and are
                        // possible and existing. They are sorted by their local destination key so
                        // the turns appear in a fixed order within the approach.
                        foreach (var i in Output.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                        {
                            TableRow newrowApproach = new TableRow();
                            // Each movement row has eight cells: the id and the name, then fuel,
                            // CO2, CO, HC, NOx and cost. The summary rows below match this width
                            // with a two-column key cell plus six values.
                            newrowApproach.Cells.Add(createValueCell(i.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            newrowApproach.Cells.Add(createValueCell(i.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // The decimal places differ per column: F1 for fuel and CO2, F2 for CO
                            // and cost, F3 for HC and NOx. For example, 0.12345 shows as "0.1"
                            // under F1 and "0.123" under F3, rounded in the current culture's
                            // number format.
                            newrowApproach.Cells.Add(createValueCell(i.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            newrowApproach.Cells.Add(createValueCell(i.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            newrowApproach.Cells.Add(createValueCell(i.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            newrowApproach.Cells.Add(createValueCell(i.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            newrowApproach.Cells.Add(createValueCell(i.Nox_rate.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            newrowApproach.Cells.Add(createValueCell(i.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(newrowApproach);
                        }

                        #endregion

                        #region Approach summary row

                        // The approach totals come from the leg's own output record rather than
                        // being summed from the rows above. They use the approach cell style to
                        // set them apart from the movement rows.
                        TableRow newrowApproachSummaryLegTurns = new TableRow();
                        TableCell newcellApproachKey = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
                        newcellApproachKey.ColumnSpan = 2;
                        newrowApproachSummaryLegTurns.Cells.Add(newcellApproachKey);
                        newrowApproachSummaryLegTurns.Cells.Add(createApproachCell(outputleg.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                        newrowApproachSummaryLegTurns.Cells.Add(createApproachCell(outputleg.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                        newrowApproachSummaryLegTurns.Cells.Add(createApproachCell(outputleg.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                        newrowApproachSummaryLegTurns.Cells.Add(createApproachCell(outputleg.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                        newrowApproachSummaryLegTurns.Cells.Add(createApproachCell(outputleg.Nox_rate.ToString("F3"), TextAlignment.Right));
                        newrowApproachSummaryLegTurns.Cells.Add(createApproachCell(outputleg.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(newrowApproachSummaryLegTurns);

                        #endregion
                    }
                }

                #endregion

                #region Movements

                // Keeps existing pedestrian movements, excluding Type 4. The query is deferred, so
                // every Count() and Where below runs it again over the current output.
                IEnumerable<Output_movement_ped> existingPedMovements = Output.CurrentVersionOutputMovementPeds
                    .Where(m => m.Movement_ped.Exists && (int)m.Type != 4);

                #region Signalised ped movements (zebra and diagonal)

                // Signalised pedestrian rows appear only at signalised sites that have at least
                // one non-zebra pedestrian movement and at least one such movement left after the
                // filter.
                if (existingPedMovements.Count() != 0 && Site.IsSignals && !Site.HasZebraMovementPedsOnly)
				{
                    TableRow rowMovementTitle = new TableRow();
                    rowMovementTitle.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    TableCell cellMovementTitle = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                    cellMovementTitle.Padding = new Thickness(0, 3, 0, 3);
                    cellMovementTitle.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                    rowMovementTitle.Cells.Add(cellMovementTitle);
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowMovementTitle);

                    //Collect signalised movements together
                    foreach (Leg leg in Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                        UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                        .Where(leg => leg.HasSignalisedPedMov))
                    {
                        TableRow rowMovementData = new TableRow();
                        rowMovementData.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                        TableCell cellMovementLegName = new TableCell(new Paragraph(new Run($"{TryFindResource("enumLegOrientation_" + leg.Orientation)}: {leg.Name}")));
                        cellMovementLegName.Padding = new Thickness(0, 3, 0, 3);
                        cellMovementLegName.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        rowMovementData.Cells.Add(cellMovementLegName);
                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowMovementData);

                        // Matches output movements to the leg by checking membership in the leg's
                        // movement list. The rows follow the order of the output collection, not
                        // the order of the leg's sorted list.
                        foreach (Output_movement_ped o in existingPedMovements.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                        {
                            TableRow rowMovementSignalisedData = new TableRow();
                            // Pedestrian rows fill only the id, the label and the cost. The five
                            // blank cells keep the cost under the cost column, since fuel and
                            // emission rates are not shown for pedestrians.
                            rowMovementSignalisedData.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            rowMovementSignalisedData.Cells.Add(createValueCell(o.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowMovementSignalisedData);
                        }
                    }
                }

                #endregion

                #region Diagonal movements

                // The diagonal crossing gets its own section whenever it exists. Unlike the
                // section above, this one does not depend on the signals or zebra checks.
                Output_movement_ped diagonalCrossing = Output.OutputMovementPed_DiagonalCrossing;
                if (diagonalCrossing != null)
				{
                    TableRow rowMovementTitle = new TableRow();
                    rowMovementTitle.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    TableCell cellMovementTitle = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                    cellMovementTitle.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                    cellMovementTitle.Padding = new Thickness(0, 3, 0, 3);
                    rowMovementTitle.Cells.Add(cellMovementTitle);
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowMovementTitle);

                    TableRow rowMovementData = new TableRow();
					// Uses the same eight-cell layout as the signalised pedestrian rows: id,
					// label, five blanks and the cost.
					rowMovementData.Cells.Add(createValueCell(diagonalCrossing.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					rowMovementData.Cells.Add(createValueCell(diagonalCrossing.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
					tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowMovementData);
                }

                #endregion

                #region All pedestrians

                // Only the first site pedestrian record is read. It is dereferenced without a
                // check, so one must exist whenever the condition below holds.
                Output_site_pedestrian outputSitePedestrian = Output.Output_site_pedestrians.FirstOrDefault();

                // Adds a diagonal crossing to the signalised-movement test, but still requires a
                // signalised site that is not zebra-only. At other sites a diagonal section can
                // therefore appear without this total row.
                if ((existingPedMovements.Count() != 0 || diagonalCrossing != null) && Site.IsSignals && !Site.HasZebraMovementPedsOnly)
                {
                    TableRow rowPedestriansAll = new TableRow();
                    // The key cell spans two columns, followed by five blanks and the cost, which
                    // gives the same eight columns as the movement rows.
                    TableCell cellPedestriansAllKey = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string, TextAlignment.Left);
                    cellPedestriansAllKey.ColumnSpan = 2;
                    rowPedestriansAll.Cells.Add(cellPedestriansAllKey);
                    rowPedestriansAll.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPedestriansAll.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPedestriansAll.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPedestriansAll.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPedestriansAll.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPedestriansAll.Cells.Add(createApproachCell(outputSitePedestrian.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowPedestriansAll);
                }

                #endregion

                #endregion

                #region Intersection

                #region All vehicles

                // The all-vehicle totals come from the first site vehicle record. This row is
                // always written and reads that record without a check, so the output must contain
                // one.
                Output_site_vehicle outputSiteVehicle = Output.Output_site_vehicles.FirstOrDefault();

                TableRow rowVehiclesAll = new TableRow();
                TableCell cellVehiclesAllKey = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string, TextAlignment.Left);
                cellVehiclesAllKey.ColumnSpan = 2;
                rowVehiclesAll.Cells.Add(cellVehiclesAllKey);
                rowVehiclesAll.Cells.Add(createApproachCell(outputSiteVehicle.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                rowVehiclesAll.Cells.Add(createApproachCell(outputSiteVehicle.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                rowVehiclesAll.Cells.Add(createApproachCell(outputSiteVehicle.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                rowVehiclesAll.Cells.Add(createApproachCell(outputSiteVehicle.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                rowVehiclesAll.Cells.Add(createApproachCell(outputSiteVehicle.Nox_rate.ToString("F3"), TextAlignment.Right));
                rowVehiclesAll.Cells.Add(createApproachCell(outputSiteVehicle.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowVehiclesAll);

                #endregion

                #region Intersection total

                // In the intersection row the fuel and emission columns repeat the site vehicle
                // rates, while the cost column comes from the site person record instead.
                Output_site_person OutputSitePerson = Output.OutputSitePerson;

                TableRow rowIntersection = new TableRow();
                rowIntersection.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                // The key and values use the intersection cell style, and the row takes the
                // alternate background, so the final total stands apart from the rows above.
                TableCell cellIntersectionKey = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string, TextAlignment.Left);
                cellIntersectionKey.ColumnSpan = 2;
                rowIntersection.Cells.Add(cellIntersectionKey);
                rowIntersection.Cells.Add(createIntersectionCell(outputSiteVehicle.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                rowIntersection.Cells.Add(createIntersectionCell(outputSiteVehicle.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                rowIntersection.Cells.Add(createIntersectionCell(outputSiteVehicle.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                rowIntersection.Cells.Add(createIntersectionCell(outputSiteVehicle.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                rowIntersection.Cells.Add(createIntersectionCell(outputSiteVehicle.Nox_rate.ToString("F3"), TextAlignment.Right));
                rowIntersection.Cells.Add(createIntersectionCell(OutputSitePerson.Operating_cost_rate.ToString("F2"), TextAlignment.Right));
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(rowIntersection);
                // Padding is applied after the last row is added so every row built in this pass
                // is covered. Applying it earlier would leave later rows unpadded.
                applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostRateOutput);

                #endregion

                #endregion
            }
        }
    }
}
