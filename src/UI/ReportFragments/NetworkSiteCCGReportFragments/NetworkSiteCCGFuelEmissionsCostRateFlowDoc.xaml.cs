/*
 * Builds a WPF flow-document table of fuel consumption, emission and operating cost rates for
 * every site in a network, and rebuilds it when the report leg-order setting changes.
 * NetworkPropertyChanged moves a subscription to a static settings event from the old network
 * value to the new one, and the handler simply calls CreateDocumentContent. That method clears the
 * XAML row group and, for each site, appends rows in a fixed order: site header, per-leg heading
 * with movement rows and an approach total, signalised pedestrian rows, a diagonal crossing row, a
 * pedestrian total, an all-vehicles total and an intersection row. Padding is applied to the whole
 * row group only after every site has been added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGFuelEmissionsCostRateFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGFuelEmissionsCostRateFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkCCGOutputFlowDocument
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent creates the XAML elements (the table, its row group and the two unit
        /// runs) that CreateDocumentContent writes into, so it has to run before any content is
        /// built.
        /// </summary>
        public NetworkSiteCCGFuelEmissionsCostRateFlowDoc()
        {
            InitializeComponent();
        }
                
        #endregion
      
        /// <summary>
        /// Keeps at most one subscription per document to the static leg-order event: the handler
        /// is detached whenever an old network existed and attached again only when a new one is
        /// set. Because delegate equality compares target and method, the new delegate passed to -=
        /// removes the one added earlier. Clearing the network therefore leaves no handler, so the
        /// static event stops rebuilding this document.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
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

        /// <summary>
        /// Attached to the leg-order event; it rebuilds the whole table because the leg sort
        /// settings are read only inside CreateDocumentContent.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// When NetworkOutput is null nothing is cleared or rebuilt, so rows from an earlier build
        /// stay in place.
        /// </summary>
        protected override void CreateDocumentContent()
        {            
            if (NetworkCCG.Network.NetworkOutput != null)
            {                
                // Clearing first lets repeated calls from the settings handler replace the table
                // instead of appending duplicate rows.
                tablerowgroupFuelEmissionsCostRateOutput.Rows.Clear();

                // Sites appear in SortedNetworkSites order. A null site or one without an output
                // set gets no rows at all, not even a header.
                foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
                {
                    if (ns == null || ns.SiteOutputset == null)
                        continue;

                    TableRow trSiteName = new TableRow();

                    #region Add site output data to table

                    TableCell approachCell = createSiteNameCell(ns.Site);
                    // Spanning every column makes the header stretch across the table whatever its
                    // column count.
                    approachCell.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                    approachCell.Padding = new Thickness(0, 3, 0, 3);
                    trSiteName.Cells.Add(approachCell);
                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trSiteName);

                    Site s = ns.Site;
                    Outputset outset = ns.SiteOutputset;

                    // Units equal to 1 selects US unit strings and any other value selects metric.
                    // runCostRate and runFuelRate are single header runs shared by all sites and
                    // overwritten on each pass, so the last site processed decides them; sites
                    // with units 1 then 0 leave metric headers.
                    if (s.Units == 1)
                    {
                        // The cost unit is substituted into the resource's format string; if the
                        // resource is missing, the null format makes string.Format throw
                        // ArgumentNullException.
                        runCostRate.Text = string.Format(TryFindResource("unitstring_dollar_mi") as string, s.Costunit);
                        runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_us") as string;
                    }
                    else
                    {
                        runCostRate.Text = string.Format(TryFindResource("unitstring_dollar_km") as string, s.Costunit);
                        runFuelRate.Text = TryFindResource("unitstring_FuelEconomy_metric") as string;
                    }

                    #region Fuel emissions cost rates for each movement

                    // The three report options (order, starting leg, pairing) are the same ones
                    // used for the pedestrian legs further down, so both sections list legs in the
                    // same sequence.
                    var outputLegs = outset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

                    foreach (Output_leg outleg in outputLegs)
                    {
                        // One-way exit legs get no heading, no movement rows and no approach
                        // total.
                        if (outleg.Leg.IsOneWayExit)
                            continue;

                        #region Add each leg fuel emissions cost rates

                        TableRow tr4 = new TableRow();
                        tr4.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        // The heading text comes from a resource key built from the orientation's
                        // integer value, so orientation 2 reads key "enumLegOrientation_2", giving
                        // "<orientation text>: <leg name>". A missing key formats as empty text,
                        // leaving ": <leg name>".
                        TableCell approachCellLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + (int)outleg.Orientation), outleg.Leg.Name))));
                        approachCellLeg.Padding = new Thickness(0, 3, 0, 3);
                        approachCellLeg.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        tr4.Cells.Add(approachCellLeg);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr4);

                        #endregion

                        #region Add movement fuel emission cost rates

                        // Only movements that start on this leg's orientation and are possible and
                        // existing are listed, ordered by LocalDestinationForSorting. The query is
                        // lazy and runs in the foreach below, while outleg still refers to the
                        // current leg.
                        IEnumerable<Output_movement_vehicle_od> omvo = outset.Output_movement_vehicle_ods.Where(delegate (Output_movement_vehicle_od i)
                        {
                            return i.Origin == outleg.Orientation && i.MovVehOD.IsPossibleAndExisting;
                        }).OrderBy(i => i.LocalDestinationForSorting);

                        foreach (Output_movement_vehicle_od o in omvo)
                        {
                            TableRow som1 = new TableRow();
                            // Each movement row has eight cells: id, name, fuel, CO2, CO,
                            // hydrocarbons, NOx and cost. The decimal places (F1, F1, F2, F3, F3,
                            // F2) are repeated in the approach, vehicle and intersection rows so
                            // columns line up; for example, 0.0456 with F3 gives "0.046" in the
                            // current culture.
                            som1.Cells.Add(createValueCell(o.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.Nox_rate.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            som1.Cells.Add(createValueCell(o.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(som1);
                        }

                        // The approach total uses a label spanning two columns plus six values,
                        // matching the eight cells of a movement row.
                        TableRow tr6 = new TableRow();

                        var tc3 = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string);
                        tc3.ColumnSpan = 2;
                        tr6.Cells.Add(tc3);
                        tr6.Cells.Add(createApproachCell(outleg.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                        tr6.Cells.Add(createApproachCell(outleg.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                        tr6.Cells.Add(createApproachCell(outleg.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                        tr6.Cells.Add(createApproachCell(outleg.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                        tr6.Cells.Add(createApproachCell(outleg.Nox_rate.ToString("F3"), TextAlignment.Right));
                        tr6.Cells.Add(createApproachCell(outleg.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr6);

                        #endregion
                    }
                    #endregion

                    #region Fuel emissions cost rates - pedestrians (for peds by leg)

                    // Keeps pedestrian outputs whose movement exists and whose Type is not 4. The
                    // sequence is lazy, so the two Count calls and the per-leg Where each
                    // enumerate the source again.
                    IEnumerable<Output_movement_ped> peds = outset.CurrentVersionOutputMovementPeds.Where(delegate (Output_movement_ped m)
                    {
                        return m.Movement_ped.Exists && (int)m.Type != 4;
                    });

                    // The signalised pedestrian section appears only when such outputs exist, the
                    // site is signalised and the site does not have zebra pedestrian movements
                    // only.
                    if (peds.Count() != 0 && s.IsSignals && !s.HasZebraMovementPedsOnly)
                    {
                        TableRow trPL = new TableRow();
                        trPL.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        TableCell approachCellPL = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                        approachCellPL.Padding = new Thickness(0, 3, 0, 3);
                        approachCellPL.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        trPL.Cells.Add(approachCellPL);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trPL);

                        // Legs without a signalised pedestrian movement get no heading here.
                        IEnumerable<Leg> pedLegs = s.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(delegate (Leg leg)
                        {
                            return leg.HasSignalisedPedMov;
                        });

                        foreach (Leg leg in pedLegs)
                        {
                            TableRow trLeg = new TableRow();
                            trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                            TableCell approachCellPedLeg = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + (int)leg.Orientation), leg.Name))));
                            approachCellPedLeg.Padding = new Thickness(0, 3, 0, 3);
                            approachCellPedLeg.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                            trLeg.Cells.Add(approachCellPedLeg);

                            tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trLeg);

                            IEnumerable<Output_movement_ped> peds_leg;

                            // An output is assigned to a leg when its movement is among that leg's
                            // possible and existing pedestrian movements. Rows keep the order of
                            // peds rather than the leg's own sorted order, and Contains scans the
                            // leg's sequence once for each output.
                            peds_leg = peds.Where(delegate (Output_movement_ped o)
                            {
                                return leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped);
                            });

                            foreach (Output_movement_ped o in peds_leg)
                            {

                                TableRow tr5 = new TableRow();
                                // Pedestrian rows leave the fuel and emission columns blank and
                                // fill only the id, label and operating cost, keeping eight cells
                                // per row.
                                tr5.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                tr5.Cells.Add(createValueCell(o.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr5);
                            }
                        }
                    }
                    #endregion

                    #region Diagonal crossing

                    // The diagonal crossing row depends only on this output being present; unlike
                    // the section above, it does not check for signals or zebra-only crossings.
                    Output_movement_ped diagCross = outset.OutputMovementPed_DiagonalCrossing;

                    if (diagCross != null)
                    {                                    
                        TableRow trPDC = new TableRow();
                        trPDC.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        TableCell approachCellPDC = new TableCell(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                        approachCellPDC.Padding = new Thickness(0, 3, 0, 3);
                        approachCellPDC.ColumnSpan = tableFuelEmissionsCostRate.Columns.Count;
                        trPDC.Cells.Add(approachCellPDC);

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trPDC);

                        #region Specific diagonal crossing pedestrian movement

                        TableRow tr3 = new TableRow();
                        tr3.Cells.Add(createValueCell(diagCross.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tr3.Cells.Add(createValueCell(diagCross.Operating_cost_rate.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr3);
                        #endregion
                    }

                    // FirstOrDefault returns null when the collection is empty, and the block
                    // below dereferences it, so an entry must exist whenever that block's
                    // condition holds.
                    Output_site_pedestrian sitePed = outset.Output_site_pedestrians.FirstOrDefault();

                    // The pedestrian total appears when there are signalised pedestrian outputs or
                    // a diagonal crossing, but only for signalised sites without zebra-only
                    // pedestrian movements. Its only value is the site-level pedestrian cost rate.
                    if ((peds.Count() != 0 || diagCross != null) && s.IsSignals && !s.HasZebraMovementPedsOnly)
                    {
                        TableRow trPDC_All = new TableRow();
                        var approachPDC = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string);
                        approachPDC.ColumnSpan = 2;
                        trPDC_All.Cells.Add(approachPDC);
                        trPDC_All.Cells.Add(createApproachCell("", TextAlignment.Right));
                        trPDC_All.Cells.Add(createApproachCell("", TextAlignment.Right));
                        trPDC_All.Cells.Add(createApproachCell("", TextAlignment.Right));
                        trPDC_All.Cells.Add(createApproachCell("", TextAlignment.Right));
                        trPDC_All.Cells.Add(createApproachCell("", TextAlignment.Right));
                        trPDC_All.Cells.Add(createApproachCell(sitePed.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                        tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(trPDC_All);
                    }
                    #endregion

                    #region Fuel emissions cost rates - vehicles

                    // siteVehicle is dereferenced without a check, so every site that reaches this
                    // point needs at least one vehicle output entry.
                    Output_site_vehicle siteVehicle = outset.Output_site_vehicles.FirstOrDefault();
                    TableRow tr1 = new TableRow();

                    var tc1 = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string);
                    tc1.ColumnSpan = 2;
                    tr1.Cells.Add(tc1);
                    tr1.Cells.Add(createApproachCell(siteVehicle.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                    tr1.Cells.Add(createApproachCell(siteVehicle.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                    tr1.Cells.Add(createApproachCell(siteVehicle.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                    tr1.Cells.Add(createApproachCell(siteVehicle.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                    tr1.Cells.Add(createApproachCell(siteVehicle.Nox_rate.ToString("F3"), TextAlignment.Right));
                    tr1.Cells.Add(createApproachCell(siteVehicle.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr1);
                    #endregion

                    #region Fuel emissions cost rates - intersection

                    // sp supplies only the cost column of the intersection row; the value is read
                    // as a property and dereferenced without a check.
                    Output_site_person sp = outset.OutputSitePerson;

                    TableRow tr2 = new TableRow();
                    tr2.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    var tc2 = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string);
                    tc2.ColumnSpan = 2;
                    tr2.Cells.Add(tc2);
                    // The fuel and emission columns reuse the site vehicle values, so they always
                    // match the all-vehicles row above. Only the cost column differs, being taken
                    // from the person-based site output.
                    tr2.Cells.Add(createIntersectionCell(siteVehicle.Fuel_consumption_rate.ToString("F1"), TextAlignment.Right));
                    tr2.Cells.Add(createIntersectionCell(siteVehicle.Carbon_dioxide_rate.ToString("F1"), TextAlignment.Right));
                    tr2.Cells.Add(createIntersectionCell(siteVehicle.Carbon_monoxide_rate.ToString("F2"), TextAlignment.Right));
                    tr2.Cells.Add(createIntersectionCell(siteVehicle.Hydrocarbons_rate.ToString("F3"), TextAlignment.Right));
                    tr2.Cells.Add(createIntersectionCell(siteVehicle.Nox_rate.ToString("F3"), TextAlignment.Right));
                    tr2.Cells.Add(createIntersectionCell(sp.Operating_cost_rate.ToString("F2"), TextAlignment.Right));

                    tablerowgroupFuelEmissionsCostRateOutput.Rows.Add(tr2);
                    #endregion
                    #endregion
                }

                // Padding is applied once, after all sites are built, and covers every row in the
                // group. Any row added after this call would not get it.
                applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostRateOutput);
            }
        }
    }
}
