/*
 * Fills a network site report table with fuel use, emissions and operating cost totals, rebuilding
 * every body row from the site's output set each time CreateDocumentContent runs. Output legs are
 * taken in the user's report leg order. Each one that isn't a one-way exit gets a heading, one row
 * per vehicle movement and a summary row. After the legs come signalised and diagonal pedestrian
 * crossing rows, then pedestrian, vehicle and intersection totals. The static leg-order option
 * event is hooked and unhooked as the Network property changes, so changing that option rebuilds
 * the table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteFuelEmissionsCostTotalFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// No body rows are added here; the table body is filled only by CreateDocumentContent.
        /// </summary>
        public NetworkSiteFuelEmissionsCostTotalFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the subscription to the static leg-order event in step with the Network property.
        /// A non-null old value removes the handler and a non-null new value adds it, so clearing
        /// the network leaves the document unsubscribed. Removing a handler that was never added
        /// does nothing in C#, so the first assignment is harmless.
        /// </summary>
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Unhooking before hooking means switching from one network to another nets one
            // subscription rather than two, so the table is not rebuilt twice per option change.
            if (args.OldValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            if (args.NewValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
            }
        }

        /// <summary>
        /// Handles the leg-order option change despite its name. Rebuilding the whole table
        /// re-sorts the leg sections and the pedestrian leg headings by the new setting.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only the header row trFuel and its paragraph are restyled when the site output option
        /// changes; body rows built by CreateDocumentContent are not touched here.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            trFuel.Background = GetSiteOutputOptionBrush();
            paraFuel.Style = GetSiteOutputOptionParaStyle();
        }
        
        /// <summary>
        /// Rows are appended in a fixed sequence: the per-leg vehicle sections, the signalised
        /// pedestrian section, the diagonal crossing, then the pedestrian, vehicle and intersection
        /// totals, and finally padding. Each data row has eight cells: id, movement, fuel, CO2, CO,
        /// HC, NOx and cost. Each total row has a label spanning two columns plus six values, so it
        /// also fills eight columns.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no network site or no output set there is nothing to show. The clear below is
            // then skipped, so any rows from an earlier build stay in place.
            if (NetworkSite == null || NetworkSite.SiteOutputset == null)
            {
                return;
            }

            // Clearing first makes repeated calls, such as those from the leg-order handler,
            // replace the rows rather than append a second copy.
            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Clear();

            // Prepare data for document content
            Site site = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;

            // A Units value of 1 selects the unitstring_Gal_H fuel header resource; any other
            // value, including 0, falls back to unitstring_L_H.
            switch (site.Units)
                {
                    case 1:
                        {
                            runFuelTotal.Text = TryFindResource("unitstring_Gal_H") as string;
                            break;
                        }
                    default:
                        {
                            runFuelTotal.Text = TryFindResource("unitstring_L_H") as string;
                            break;
                        }
                }

                // The cost header resource is a format string whose placeholder receives the
                // site's Costunit. If the resource is not found, TryFindResource yields null and
                // string.Format throws ArgumentNullException.
                runCostTotal.Text = string.Format(TryFindResource("unitstring_Dollar_H") as string, site.Costunit);

                // Outyput legs
                foreach (Output_leg outputleg in outputset.SortedOutput_Legs_User_Settings(
                        AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.LegOrderInReports,
                        AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.StartingLegInReports,
                         AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {

                    #region Approach rows

                    // One-way exit legs get nothing at all, neither heading nor movement rows nor
                    // summary, because the whole section including the summary row sits inside
                    // this check.
                    if (!outputleg.Leg.IsOneWayExit)
                    {
                        TableRow rowApproach = new TableRow();
                        rowApproach.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // The heading reads "orientation: leg name", with the orientation text
                        // looked up as a resource whose key is "enumLegOrientation_" followed by
                        // the orientation value. A failed lookup is rendered as empty by
                        // string.Format, giving ": Name".
                        TableCell cellApproach = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation),
                                   outputleg.Leg.Name))));
        
                        cellApproach.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        // Spanning every column of the table turns the heading into a full-width
                        // band, whatever number of columns the table declares.
                        cellApproach.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                        rowApproach.Cells.Add(cellApproach);
                        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowApproach);

                    // Output movement - MVODs
                    IEnumerable<Output_movement_vehicle_od> outputMovementVehicleODs_Sorted = outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting);
                    
                    // Only vehicle movements whose origin is this leg's orientation and that are
                    // marked possible and existing are listed, ordered by their local destination
                    // sort key. Each movement therefore appears under the leg it starts from.
                    foreach (Output_movement_vehicle_od o in outputMovementVehicleODs_Sorted)
                            {
                                TableRow row = new TableRow();
                                row.Cells.Add(createValueCell(o.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(o.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                // Precision differs by column: fuel and CO2 get one decimal, CO
                                // and cost two, HC and NOx three. For example 0.12345 shows as
                                // "0.1", "0.12" or "0.123". ToString uses the current culture, so
                                // the decimal separator follows the user's locale.
                                row.Cells.Add(createValueCell(o.Fuel_consumption_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(o.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(o.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(o.Hydrocarbons_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(o.Nox_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                row.Cells.Add(createValueCell(o.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(row);
                                
                            }

                    #endregion

                    #region Movement summary rows

                    // The summary values come from the output leg's own totals, not from adding up
                    // the movement rows above.
                    TableRow rowMovementSummary = new TableRow();
                    TableCell cellMovementSummary = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
                    // Spanning the id and movement columns puts the six totals under the six value
                    // columns.
                    cellMovementSummary.ColumnSpan = 2;
                    rowMovementSummary.Cells.Add(cellMovementSummary);
                    rowMovementSummary.Cells.Add(createApproachCell(outputleg.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                    rowMovementSummary.Cells.Add(createApproachCell(outputleg.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                    rowMovementSummary.Cells.Add(createApproachCell(outputleg.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                    rowMovementSummary.Cells.Add(createApproachCell(outputleg.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                    rowMovementSummary.Cells.Add(createApproachCell(outputleg.Nox_total.ToString("F3"), TextAlignment.Right));
                    rowMovementSummary.Cells.Add(createApproachCell(outputleg.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowMovementSummary);

                    #endregion
                    }
                }

                // Ped movements
                IEnumerable<Output_movement_ped> outputMovementPeds = outputset.CurrentVersionOutputMovementPeds.Where(m => m.Movement_ped.Exists && (int)m.Type != (int)enumSIMovement_ped_type.Diagonal);

                #region Ped movements
                
                // If we have signalised ped movements, create a heading row and loop through those peds
                if (outputMovementPeds.Count() != 0 && site.IsSignals && !site.HasZebraMovementPedsOnly)
                {
                    // This section appears only when at least one existing non-diagonal pedestrian
                    // movement is present and the site is signalised without being zebra-only.
                    // outputMovementPeds is a deferred LINQ query, so each Count() call and each
                    // per-leg filter below re-runs it over the output set.
                    TableRow rowSignalPedMovements = new TableRow();
                    rowSignalPedMovements.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell cellSignalPedMovements = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                    cellSignalPedMovements.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    cellSignalPedMovements.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                    rowSignalPedMovements.Cells.Add(cellSignalPedMovements);
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowSignalPedMovements);

                    // Legs come in the same user-chosen order as the vehicle sections, but only
                    // legs flagged as having a signalised pedestrian movement get a heading.
                    foreach (Leg leg in 
                            site.SortedLegs_Sort_By_User_Settings(
                                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.LegOrderInReports,
                                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.StartingLegInReports,
                                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                            .Where(l => l.HasSignalisedPedMov))
                    {
                        TableRow rowLeg = new TableRow();
                        rowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        TableCell cellLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation),
                                   leg.Name))));
                        cellLeg.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        cellLeg.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                        rowLeg.Cells.Add(cellLeg);
                        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowLeg);

                        // Output pedestrian movements for this leg
                        IEnumerable<Output_movement_ped> outputMovementPedsForLeg = outputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped));

                        // Rows keep the order of outputMovementPeds, not the order of the leg's
                        // sorted list, which serves only as a membership test through Contains. A
                        // pedestrian movement not found in any flagged leg's list gets no row
                        // here.
                        foreach (Output_movement_ped o in outputMovementPedsForLeg)
                        {
                            TableRow row = new TableRow();

                            row.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // The five fuel and emission cells are left blank and only operating
                            // cost is filled, keeping all eight columns occupied.
                            row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            row.Cells.Add(createValueCell(o.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(row);
                        }
                    }
                }

                #endregion

                #region Ped movements, diagonal

                // The diagonal crossing is a single output record rather than a list, so at most
                // one heading and one row are written, and null means none. Unlike the signalised
                // section, this one is not gated on the site being signalised.
                Output_movement_ped outputMovementPedDiagonal = outputset.OutputMovementPed_DiagonalCrossing;

                // If there are diagonal movements, create a heading row
                if (outputMovementPedDiagonal != null)
                {
                    TableRow rowPedMovementsDiagonal = new TableRow();
                    rowPedMovementsDiagonal.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell cellPedMovementsDiagonal = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                    cellPedMovementsDiagonal.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                    cellPedMovementsDiagonal.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                    rowPedMovementsDiagonal.Cells.Add(cellPedMovementsDiagonal);
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowPedMovementsDiagonal);

                    TableRow row = new TableRow();

                    // Uses the same layout as the signalised pedestrian rows: id, crossing label,
                    // five blank cells, then cost.
                    row.Cells.Add(createValueCell(outputMovementPedDiagonal.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(outputMovementPedDiagonal.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(row);
                }

                #endregion

                #region Approach columns

                // Site output - Pedestrians
                Output_site_pedestrian outputSitePedestrian = outputset.Output_site_pedestrians.FirstOrDefault();

                // The pedestrian total is shown when either a signalised or a diagonal pedestrian
                // row is possible, but still only for signalised sites that are not zebra-only. A
                // diagonal crossing on any other site therefore gets its own row but no total.
                if ((outputMovementPeds.Count() != 0 || outputMovementPedDiagonal != null) && site.IsSignals && !site.HasZebraMovementPedsOnly)
                {
                    TableRow rowPeds = new TableRow();
                    TableCell cellPeds = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string, TextAlignment.Left);
                    cellPeds.ColumnSpan = 2;
                    rowPeds.Cells.Add(cellPeds);
                    rowPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    rowPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    // The cost comes from the first site pedestrian record, not from summing the
                    // pedestrian rows above.
                    rowPeds.Cells.Add(createApproachCell(outputSitePedestrian.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowPeds);
                }

                     // Site output - Vehicles
                        Output_site_vehicle outputSiteVehicle = outputset.Output_site_vehicles.FirstOrDefault();

                            // The vehicle total row is written unconditionally, using the totals
                            // of the first site vehicle record.
                            TableRow rowVehs = new TableRow();
                            TableCell cellVehs = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string, TextAlignment.Left);
                            cellVehs.ColumnSpan = 2;
                            rowVehs.Cells.Add(cellVehs);
                            rowVehs.Cells.Add(createApproachCell(outputSiteVehicle.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                            rowVehs.Cells.Add(createApproachCell(outputSiteVehicle.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                            rowVehs.Cells.Add(createApproachCell(outputSiteVehicle.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                            rowVehs.Cells.Add(createApproachCell(outputSiteVehicle.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                            rowVehs.Cells.Add(createApproachCell(outputSiteVehicle.Nox_total.ToString("F3"), TextAlignment.Right));
                            rowVehs.Cells.Add(createApproachCell(outputSiteVehicle.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(rowVehs);

                        #endregion

                        #region Intersection columns

                            // The intersection row repeats the vehicle figures for fuel and
                            // emissions and is shaded with the alternate row background.
                            TableRow row2 = new TableRow();
                            row2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            TableCell cellIntersection = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string, TextAlignment.Left);
                            cellIntersection.ColumnSpan = 2;
                            row2.Cells.Add(cellIntersection);
                            row2.Cells.Add(createIntersectionCell(outputSiteVehicle.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                            row2.Cells.Add(createIntersectionCell(outputSiteVehicle.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                            row2.Cells.Add(createIntersectionCell(outputSiteVehicle.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                            row2.Cells.Add(createIntersectionCell(outputSiteVehicle.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                            row2.Cells.Add(createIntersectionCell(outputSiteVehicle.Nox_total.ToString("F3"), TextAlignment.Right));
                            // The intersection cost adds vehicle and pedestrian operating costs;
                            // for example 120.50 + 3.25 gives "123.75". The pedestrian part is
                            // added even when the pedestrian total row above was not shown.
                            row2.Cells.Add(createIntersectionCell((outputSiteVehicle.Operating_cost_total + outputSitePedestrian.Operating_cost_total).ToString("F2"), TextAlignment.Right));
                            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(row2);

                        
                    #endregion

                        // This runs once after every row has been added, so the complete row group
                        // is passed to it.
                        applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostTotalOutput);
        }
    }
}
