/*
 * Builds a flow-document table of fuel, emissions and operating-cost totals, one block per network
 * site with output. CreateDocumentContent clears the table's output row group, then for each
 * sorted site adds a heading row, vehicle movements and an approach total per leg, pedestrian and
 * diagonal-crossing rows where present, and site-wide vehicle, pedestrian and intersection totals.
 * The leg order comes from the user's report settings. NetworkPropertyChanged subscribes to the
 * static leg-order-changed event, so a change of that setting rebuilds the whole table.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using Data = AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Displays a flow document of fuel consumption, emissions and operating cost totals for every site on a network.
    /// </summary>
    public partial class NetworkSiteCCGFuelEmissionsCostTotalFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Displays a flow document of fuel consumption, emissions and operating cost totals for every site on a network.
        /// </summary>
        public NetworkSiteCCGFuelEmissionsCostTotalFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unsubscribes from the old network before the base handling runs and subscribes only once
        /// a new network is set. While a network is attached, at most one handler from this
        /// document stays on the static event, and replacing the network does not add a second one.
        /// Because the event is static, it holds a reference to this document for as long as the
        /// handler is subscribed.
        /// </summary>
        protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
            }
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            // Rebuilds every row from scratch, so the leg and pedestrian sections pick up the new
            // leg order from UserSettingsManager.
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Without network output nothing is cleared or rebuilt, and any rows from an earlier
            // build stay as they were.
            if (NetworkCCG.Network.NetworkOutput != null)
            {
                // Clearing first matters because this method runs again on every leg-order change;
                // without it each rebuild would append a second copy of all sites.
                this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Clear();
                foreach (SI.Data.NetworkSite ns in this.NetworkCCG.SortedNetworkSites)
                {
                    // Sites that are null or have no output set get no rows at all, not even a
                    // heading.
                    if (ns == null || ns.SiteOutputset == null)
                        continue;

                    // Create site row
                    System.Windows.Documents.TableRow siteNameRow;
                    System.Windows.Documents.TableCell siteNameCell;

                    siteNameRow = new System.Windows.Documents.TableRow();

                    siteNameCell = createSiteNameCell(ns.Site);

                    // Spanning every column of the table makes the site name a full-width heading
                    // above that site's rows.
                    siteNameCell.ColumnSpan = this.tableFuelEmissionsCostTotal.Columns.Count;
                    siteNameCell.Padding = new System.Windows.Thickness(0, 3, 0, 3);

                    siteNameRow.Cells.Add(siteNameCell);

                    this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(siteNameRow);

                    SI.Data.Site s = ns.Site;
                    SI.Data.Outputset rc = ns.SiteOutputset;

                    // Site Legs
                    if (s.Units == (int)AlroVex.SI.Resources.enumSIUnits.US)
                    {
                        // The fuel column header follows the site's unit system: US sites use the
                        // gallon label and all others the litre label.
                        this.runFuelTotal.Text = this.TryFindResource("unitstring_Gal_H") as string;
                    }
                    else
                    {
                        this.runFuelTotal.Text = this.TryFindResource("unitstring_L_H") as string;
                    }

                    // The cost header is a resource format string with the site's cost unit
                    // inserted into it. Each site overwrites this text and the fuel text above,
                    // because both are single header runs shared by every site. After the loop
                    // they hold the values set for the last site that had output.
                    this.runCostTotal.Text = string.Format(this.TryFindResource("unitstring_Dollar_H") as string, s.Costunit);

                    // Legs are listed in the order set by the user's report options. The same
                    // three settings are used again for the pedestrian section, so both sections
                    // list legs in the same sequence.
                    foreach (SI.Data.Output_leg outputleg in rc.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                    {
                        // One-way exit legs get no heading, movements or approach total.
                        if (outputleg.Leg.IsOneWayExit)
                            continue;

                        System.Windows.Documents.TableRow legrow;
                        System.Windows.Documents.TableCell legcell;
                        legrow = new System.Windows.Documents.TableRow();
                        // Leg heading rows use the alternate background brush, while the movement
                        // rows below them keep the default background.
                        legrow.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        // The heading reads "orientation: leg name", where the orientation text is
                        // looked up as a resource keyed by the orientation value. If that resource
                        // is missing, TryFindResource returns null and string.Format renders it as
                        // empty, leaving ": name".
                        legcell = new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(string.Format("{0}: {1}", (this.TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString())), outputleg.Leg.Name))));
                        legcell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        legcell.ColumnSpan = this.tableFuelEmissionsCostTotal.Columns.Count;

                        legrow.Cells.Add(legcell);

                        this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(legrow);

                        // Movements
                        foreach (SI.Data.Output_movement_vehicle_od om in rc.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation && i.MovVehOD.IsPossibleAndExisting).OrderBy(i => i.LocalDestinationForSorting))
                        {
                            // Only movements whose origin is this leg's orientation and which are
                            // possible and existing reach this point. They are ordered by their
                            // local destination sort key.
                            legrow = new System.Windows.Documents.TableRow();

                            // Each row has eight cells: id, movement name, fuel, CO2, CO,
                            // hydrocarbons, NOx and cost. This matches the two-column label plus
                            // six values of the approach rows below.
                            legrow.Cells.Add(createValueCell(om.MovVehOD.Display_od_id, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            legrow.Cells.Add(createValueCell(om.MovVehOD.ODMovName, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // The precision varies by column. Fuel and CO2 use one decimal, CO and
                            // cost two, and hydrocarbons and NOx three, so 0.12345 shows as "0.1"
                            // in F1 and "0.123" in F3.
                            legrow.Cells.Add(createValueCell(om.Fuel_consumption_total.ToString("F1"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            legrow.Cells.Add(createValueCell(om.Carbon_dioxide_total.ToString("F1"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            legrow.Cells.Add(createValueCell(om.Carbon_monoxide_total.ToString("F2"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            legrow.Cells.Add(createValueCell(om.Hydrocarbons_total.ToString("F3"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            legrow.Cells.Add(createValueCell(om.Nox_total.ToString("F3"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                            legrow.Cells.Add(createValueCell(om.Operating_cost_total.ToString("F2"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                            this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(legrow);
                        }

                        // Approach totals
                        legrow = new System.Windows.Documents.TableRow();

                        // The approach label spans the id and name columns, so the six leg totals
                        // line up under the movement values.
                        legcell = createApproachCell(this.TryFindResource("reportMovementSummaryApproach") as string, System.Windows.TextAlignment.Left);
                        legcell.ColumnSpan = 2;

                        legrow.Cells.Add(legcell);
                        legrow.Cells.Add(createApproachCell(outputleg.Fuel_consumption_total.ToString("F1"), System.Windows.TextAlignment.Center));
                        legrow.Cells.Add(createApproachCell(outputleg.Carbon_dioxide_total.ToString("F1"), System.Windows.TextAlignment.Center));
                        legrow.Cells.Add(createApproachCell(outputleg.Carbon_monoxide_total.ToString("F2"), System.Windows.TextAlignment.Center));
                        legrow.Cells.Add(createApproachCell(outputleg.Hydrocarbons_total.ToString("F3"), System.Windows.TextAlignment.Center));
                        legrow.Cells.Add(createApproachCell(outputleg.Nox_total.ToString("F3"), System.Windows.TextAlignment.Center));
                        legrow.Cells.Add(createApproachCell(outputleg.Operating_cost_total.ToString("F2"), System.Windows.TextAlignment.Center));

                        this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(legrow);
                    }

                    // This query is deferred. Each Count() and Where() on it later re-runs the
                    // filter over CurrentVersionOutputMovementPeds. It keeps only existing
                    // pedestrian movements whose type is not Restricted, comparing both sides as
                    // integers.
                    IEnumerable<SI.Data.Output_movement_ped> pedMovements = rc.CurrentVersionOutputMovementPeds.Where(m =>
                    {
                        if (!m.Movement_ped.Exists)
                            return false;

                        return ((int)m.Type != (int)enumMovementType.Restricted);
                    });

                    // Signalised pedestrian movements
                    if (pedMovements.Count() != 0 && s.IsSignals && !s.HasZebraMovementPedsOnly)
                    {
                        // The signalised pedestrian section appears only when at least one
                        // pedestrian movement passes the filter and the site has signals and is
                        // not limited to zebra pedestrian movements.
                        System.Windows.Documents.TableRow pedrow;
                        System.Windows.Documents.TableCell pedcell;

                        pedrow = new System.Windows.Documents.TableRow();
                        pedrow.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        pedcell = new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(this.TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                        pedcell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        pedcell.ColumnSpan = this.tableFuelEmissionsCostTotal.Columns.Count;

                        pedrow.Cells.Add(pedcell);

                        this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(pedrow);

                        // Only legs flagged as having a signalised pedestrian movement get a
                        // sub-heading here.
                        foreach (SI.Data.Leg dleg in s.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                        {
                            pedrow = new System.Windows.Documents.TableRow();
                            pedrow.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                            pedcell = new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(string.Format("{0}: {1}", (this.TryFindResource("enumLegOrientation_" + dleg.Orientation.ToString())), dleg.Name))));
                            pedcell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                            pedcell.ColumnSpan = this.tableFuelEmissionsCostTotal.Columns.Count;

                            pedrow.Cells.Add(pedcell);

                            this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(pedrow);

                            // Movements
                            foreach (SI.Data.Output_movement_ped om in pedMovements.Where(o => dleg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                            {
                                // A movement appears under this leg when the leg's
                                // possible-and-existing pedestrian list contains it. A movement
                                // held in two legs' lists would therefore be listed under both.
                                pedrow = new System.Windows.Documents.TableRow();

                                pedrow.Cells.Add(createValueCell(om.Movement_ped.Display_id, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                pedrow.Cells.Add(createValueCell(this.TryFindResource("reportFuelEmissionsCostTurnPed") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                // Pedestrians carry no fuel or emission figures. Empty cells fill
                                // those five columns so the cost stays in the last column.
                                pedrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                pedrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                pedrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                pedrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                pedrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                                pedrow.Cells.Add(createValueCell(om.Operating_cost_total.ToString("F2"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                                this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(pedrow);
                            }
                        }
                    }

                    // Diagonal crossing
                    SI.Data.Output_movement_ped diagonal = rc.OutputMovementPed_DiagonalCrossing;

                    // The diagonal crossing is not gated by the signal or zebra checks. It is
                    // shown whenever the output set provides one, even if no other pedestrian
                    // movement passed the filter.
                    if (diagonal != null)
                    {
                        System.Windows.Documents.TableRow diagrow;
                        System.Windows.Documents.TableCell diagcell;

                        diagrow = new System.Windows.Documents.TableRow();
                        diagrow.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                        diagcell = new System.Windows.Documents.TableCell(new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(this.TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                        diagcell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
                        diagcell.ColumnSpan = this.tableFuelEmissionsCostTotal.Columns.Count;

                        diagrow.Cells.Add(diagcell);

                        this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(diagrow);

                        // The diagonal crossing gets exactly one row under its heading, laid out
                        // like the pedestrian movement rows with only the cost filled in.
                        diagrow = new System.Windows.Documents.TableRow();

                        diagrow.Cells.Add(createValueCell(diagonal.Movement_ped.Display_id, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell(this.TryFindResource("reportFuelEmissionsCostTurnPed") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell("", System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                        diagrow.Cells.Add(createValueCell(diagonal.Operating_cost_total.ToString("F2"), System.Windows.TextAlignment.Center, enumSITableCellSuperscript.Superscript));

                        this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(diagrow);
                    }

                    // Only the first site pedestrian record is read. Its cost feeds both the
                    // all-pedestrians row and the intersection total below.
                    SI.Data.Output_site_pedestrian osp = rc.Output_site_pedestrians.FirstOrDefault();

                    // Site Peds
                    if ((pedMovements.Count() != 0 || diagonal != null) && s.IsSignals && !s.HasZebraMovementPedsOnly)
                    {
                        // The all-pedestrians total is shown if either signalised pedestrian
                        // movements or a diagonal crossing exist, but only for signalised sites
                        // that are not zebra-only.
                        System.Windows.Documents.TableRow allpedrow;
                        System.Windows.Documents.TableCell allpedcell;

                        allpedrow = new System.Windows.Documents.TableRow();

                        // Its label spans the id and name columns, and the five blank cells keep
                        // the pedestrian cost aligned under the cost column.
                        allpedcell = createApproachCell(this.TryFindResource("reportFuelEmissionsCostAllPeds") as string, System.Windows.TextAlignment.Left);
                        allpedcell.ColumnSpan = 2;
                        allpedrow.Cells.Add(allpedcell);
                        allpedrow.Cells.Add(createApproachCell("", System.Windows.TextAlignment.Center));
                        allpedrow.Cells.Add(createApproachCell("", System.Windows.TextAlignment.Center));
                        allpedrow.Cells.Add(createApproachCell("", System.Windows.TextAlignment.Center));
                        allpedrow.Cells.Add(createApproachCell("", System.Windows.TextAlignment.Center));
                        allpedrow.Cells.Add(createApproachCell("", System.Windows.TextAlignment.Center));
                        allpedrow.Cells.Add(createApproachCell(osp.Operating_cost_total.ToString("F2"), System.Windows.TextAlignment.Center));

                        this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(allpedrow);
                    }

                    // Only the first site vehicle record is read. It supplies both the
                    // all-vehicles row and the intersection row.
                    SI.Data.Output_site_vehicle sov = rc.Output_site_vehicles.FirstOrDefault();

                    // Site Vehicles
                    System.Windows.Documents.TableRow vehrow;
                    System.Windows.Documents.TableCell vehcell;

                    vehrow = new System.Windows.Documents.TableRow();

                    // Unlike the pedestrian total, the all-vehicles row is added for every site
                    // with output, with no condition.
                    vehcell = createApproachCell(this.TryFindResource("reportFuelEmissionsCostAllVehicles") as string, System.Windows.TextAlignment.Left);
                    vehcell.ColumnSpan = 2;
                    vehrow.Cells.Add(vehcell);
                    vehrow.Cells.Add(createApproachCell(sov.Fuel_consumption_total.ToString("F1"), System.Windows.TextAlignment.Center));
                    vehrow.Cells.Add(createApproachCell(sov.Carbon_dioxide_total.ToString("F1"), System.Windows.TextAlignment.Center));
                    vehrow.Cells.Add(createApproachCell(sov.Carbon_monoxide_total.ToString("F2"), System.Windows.TextAlignment.Center));
                    vehrow.Cells.Add(createApproachCell(sov.Hydrocarbons_total.ToString("F3"), System.Windows.TextAlignment.Center));
                    vehrow.Cells.Add(createApproachCell(sov.Nox_total.ToString("F3"), System.Windows.TextAlignment.Center));
                    vehrow.Cells.Add(createApproachCell(sov.Operating_cost_total.ToString("F2"), System.Windows.TextAlignment.Center));

                    this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(vehrow);

                    // Intersection
                    System.Windows.Documents.TableRow introw;
                    System.Windows.Documents.TableCell intcell;

                    introw = new System.Windows.Documents.TableRow();
                    introw.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    // In the intersection row, fuel and emissions repeat the vehicle figures
                    // because pedestrians contribute none to those columns.
                    intcell = createIntersectionCell(this.TryFindResource("reportFuelEmissionsCostIntersection") as string, System.Windows.TextAlignment.Left);
                    intcell.ColumnSpan = 2;
                    introw.Cells.Add(intcell);
                    introw.Cells.Add(createIntersectionCell(sov.Fuel_consumption_total.ToString("F1"), System.Windows.TextAlignment.Center));
                    introw.Cells.Add(createIntersectionCell(sov.Carbon_dioxide_total.ToString("F1"), System.Windows.TextAlignment.Center));
                    introw.Cells.Add(createIntersectionCell(sov.Carbon_monoxide_total.ToString("F2"), System.Windows.TextAlignment.Center));
                    introw.Cells.Add(createIntersectionCell(sov.Hydrocarbons_total.ToString("F3"), System.Windows.TextAlignment.Center));
                    introw.Cells.Add(createIntersectionCell(sov.Nox_total.ToString("F3"), System.Windows.TextAlignment.Center));
                    // The intersection cost is vehicle cost plus pedestrian cost, so 150.25 and
                    // 20.5 give 170.75, shown as "170.75".
                    introw.Cells.Add(createIntersectionCell((sov.Operating_cost_total + osp.Operating_cost_total).ToString("F2"), System.Windows.TextAlignment.Center));

                    this.tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(introw);
                }

                // Padding is applied once over the whole row group, after every site's rows have
                // been added.
                this.applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostTotalOutput);
            }
        }
    }
}
