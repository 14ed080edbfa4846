/*
 * Builds the body of a flow-document table of fuel use, emissions and operating cost totals for
 * every site in a network, reading the figures from each site's output set of the assigned scheme.
 * CreateDocumentContent clears the dynamic row group and refills it site by site: a site title
 * row, then per leg a header, one row per vehicle origin–destination movement and an approach
 * total. Pedestrian sections, an All Pedestrians row, an All Vehicles row and an Intersection row
 * follow for each site. Leg ordering comes from user settings, so a change to that setting
 * triggers a full rebuild through the event wired when a scheme is assigned.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGFuelEmissionsCostTotalFlowDoc : BaseNetworkCCGOutputFlowDocument
    {

        #region Constructor

        public AssignNetworkSiteCCGFuelEmissionsCostTotalFlowDoc()
        {
            // Loads the XAML that declares the table, its output row group and the unit runs that
            // the builder fills in.
            InitializeComponent();
        }

        #endregion

        #region Dependency Property callbacks

        /// <summary>
        /// The handler is detached from the previous scheme before the base change runs and
        /// attached only when a new scheme exists, so switching schemes leaves one subscription and
        /// clearing the scheme leaves none.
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
        /// Leg order is read only while rows are built, so any change to it means rebuilding the
        /// whole table.
        /// </summary>
        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion

        #region Create document

        /// <summary>
        /// Each site's rows go in a fixed order: title, legs (header, movements, approach),
        /// signalised pedestrians, diagonal pedestrian, All Pedestrians, All Vehicles,
        /// Intersection.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // This return happens before the clear below, so rows from an earlier build stay in
            // place when there is no scheme or network output.
            if (AssignScheme is null || AssignScheme.NetworkOutput is null)
                return;

            // Clear all dynamic rows from any previous build
            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Clear();

            // Sites follow the order of SortedNetworkSites; a null site or a site with no output
            // set adds no rows at all, not even a title.
            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                if (networkSite is null)
                    continue;

                // Get an instance of the outputset for this network site   
                Outputset outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);

                if (outputset is null)
                    continue;

                // Create row for that site
                TableRow trSiteName = new();
                TableCell tcSiteName = createSiteNameCell(networkSite.Site);
                // Spanning every column makes the site title a full-width band above that site's
                // rows.
                tcSiteName.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                tcSiteName.Padding = new Thickness(0, 3, 0, 3);
                trSiteName.Cells.Add(tcSiteName);
                tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trSiteName);
                Site site = networkSite.Site;

                // runFuelTotal and runCostTotal are single header elements, so each site
                // overwrites them and the header ends up with the units of the last site that has
                // an output set.
                if (site.Units == (int)enumUnits.US)
                    runFuelTotal.Text = TryFindResource("unitstring_Gal_H") as string;
                else
                    runFuelTotal.Text = TryFindResource("unitstring_L_H") as string;

                // The site's cost unit fills the {0} placeholder of the resource string;
                // TryFindResource returns null when the key is missing, and string.Format then
                // throws on the null format.
                runCostTotal.Text = string.Format(TryFindResource("unitstring_Dollar_H") as string, site.Costunit);

                // Legs are ordered by the same three report options used for the signalised
                // pedestrian section below, so both sections list legs in the same order.
                foreach (Output_leg outputleg in outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
                {
                    // A one-way exit leg is skipped entirely: no header, no movement rows and no
                    // approach total.
                    if (outputleg.Leg.IsOneWayExit)
                        continue;

                    // Create a row for this leg   
                    TableRow trLeg = new();
                    // The alternate background marks header and title rows; value rows keep the
                    // default background.
                    trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    var enumLegOrientation = outputleg.Orientation;

                    // The orientation label is looked up under "enumLegOrientation_" plus the enum
                    // name, so an orientation whose name is X uses key enumLegOrientation_X; a
                    // missing key returns null, which string.Format prints as an empty string
                    // before the colon.
                    TableCell tcApproachName = new(
                        new Paragraph(
                            new Run(
                                string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + enumLegOrientation.ToString()), outputleg.Leg.Name))));
                    tcApproachName.Padding = new Thickness(0, 3, 0, 3);
                    tcApproachName.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                    trLeg.Cells.Add(tcApproachName);
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trLeg);

                    // Vehicle OD movements starting on the current leg   
                    IEnumerable<Output_movement_vehicle_od> vehicle_od = outputset.Output_movement_vehicle_ods.Where(i => i.Origin == outputleg.Orientation
                        && i.MovVehOD.IsPossibleAndExisting)
                        .OrderBy(i => i.LocalDestinationForSorting);

                    // Produce a row for each the vehicle turns movement on this leg   
                    foreach (Output_movement_vehicle_od od in vehicle_od)
                    {
                        // Rows come from a deferred query keeping only existing, possible
                        // movements whose origin is this leg, ordered by
                        // LocalDestinationForSorting; it runs once when this loop enumerates it.
                        TableRow trMovID = new();
                        // Each movement row has eight cells in this order: ID, movement name,
                        // fuel, carbon dioxide, carbon monoxide, hydrocarbons, NOx and operating
                        // cost.
                        trMovID.Cells.Add(createValueCell(od.MovVehOD.Display_od_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        trMovID.Cells.Add(createValueCell(od.MovVehOD.ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // Decimal places differ per column: one for fuel and CO2, two for CO and
                        // cost, three for HC and NOx; for example 0.12345 formatted with F3 gives
                        // "0.123". ToString uses the current culture, so the decimal separator
                        // follows it.
                        trMovID.Cells.Add(createValueCell(od.Fuel_consumption_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trMovID.Cells.Add(createValueCell(od.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trMovID.Cells.Add(createValueCell(od.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trMovID.Cells.Add(createValueCell(od.Hydrocarbons_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trMovID.Cells.Add(createValueCell(od.Nox_total.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        trMovID.Cells.Add(createValueCell(od.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trMovID);
                    }

                    // Create Approach row for current leg   
                    TableRow trApproach = new();
                    // The title spans two columns to cover the ID and name columns, so the six
                    // totals that follow line up under the movement values.
                    TableCell tcApproachTitle = createApproachCell(TryFindResource("reportMovementSummaryApproach") as string, TextAlignment.Left);
                    tcApproachTitle.ColumnSpan = 2;
                    trApproach.Cells.Add(tcApproachTitle);
                    // Approach figures are read from the leg's own totals, not summed from the
                    // movement rows above.
                    trApproach.Cells.Add(createApproachCell(outputleg.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                    trApproach.Cells.Add(createApproachCell(outputleg.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                    trApproach.Cells.Add(createApproachCell(outputleg.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                    trApproach.Cells.Add(createApproachCell(outputleg.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                    trApproach.Cells.Add(createApproachCell(outputleg.Nox_total.ToString("F3"), TextAlignment.Right));
                    trApproach.Cells.Add(createApproachCell(outputleg.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trApproach);
                }

                // Only signalised pedestrian movements   
                IEnumerable<Output_movement_ped> peds = outputset.CurrentVersionOutputMovementPeds.Where((Output_movement_ped m) => m.Movement_ped.Exists && m.Type != enumSIMovementPedestrianMovementTypeClassification.Diagonal);

                // Create Pedestrian Movements header rows for diagonals and signalised separately   
                if (peds.Count() != 0 && site.IsSignals && site.HasZebraMovementPedsOnly == false)
                {
                    // This section appears only when there is at least one existing non-diagonal
                    // pedestrian movement, the site is signalised and its pedestrian movements are
                    // not all zebra crossings.
                    TableRow trPedestrianMovementSignalisedTitle = new();
                    trPedestrianMovementSignalisedTitle.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    TableCell tcPedestrianMovementSignalisedTitle = new(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsSignalised") as string)));
                    tcPedestrianMovementSignalisedTitle.Padding = new Thickness(0, 3, 0, 3);
                    tcPedestrianMovementSignalisedTitle.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                    trPedestrianMovementSignalisedTitle.Cells.Add(tcPedestrianMovementSignalisedTitle);
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trPedestrianMovementSignalisedTitle);

                    // Only legs flagged with a signalised pedestrian movement get a header; such a
                    // leg still gets its header even if none of the filtered movements match it.
                    foreach (Leg leg in site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
                    {
                        TableRow trLeg = new();
                        trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                        var enumLegOrientation = leg.Orientation;
                        TableCell tcLegTitle = new(
                            new Paragraph(
                                new Run(
                                    string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + enumLegOrientation.ToString()), leg.Name))));
                        tcLegTitle.Padding = new Thickness(0, 3, 0, 3);
                        tcLegTitle.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                        trLeg.Cells.Add(tcLegTitle);
                        tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trLeg);

                        // peds is a deferred query, so this filter and each Count() call run it
                        // again over CurrentVersionOutputMovementPeds; a movement shows under
                        // every leg whose list contains it.
                        foreach (Output_movement_ped movement_ped in peds.Where(o => leg.SortedPossibleAndExistingMovementPeds.Contains(o.Movement_ped)))
                        {
                            // Produce a row for each pedestrian movement   
                            TableRow trPedMovID = new();
                            trPedMovID.Cells.Add(createValueCell(movement_ped.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            trPedMovID.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // Five blank cells fill the fuel and emission columns, so the
                            // pedestrian cost stays in the eighth column with the vehicle costs.
                            trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            trPedMovID.Cells.Add(createValueCell(movement_ped.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trPedMovID);
                        }
                    }
                }

                // Diagonal pedestrian movements rows   
                Output_movement_ped outputMovementPed_DiagonalCrossing = outputset.OutputMovementPed_DiagonalCrossing;

                // The diagonal section depends only on a diagonal crossing output existing, not on
                // the signal and zebra checks used for the section above.
                if (outputMovementPed_DiagonalCrossing is not null)
                {
                    TableRow trSignalisedPedMovement = new();
                    trSignalisedPedMovement.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    // The variable name matches the signalised section, but the text here comes
                    // from the diagonal heading resource.
                    TableCell tcPedestrianMovementSignalisedTitle = new(new Paragraph(new Run(TryFindResource("reportFuelEmissionsCostPedMovementsDiagonal") as string)));
                    tcPedestrianMovementSignalisedTitle.Padding = new Thickness(0, 3, 0, 3);
                    tcPedestrianMovementSignalisedTitle.ColumnSpan = tableFuelEmissionsCostTotal.Columns.Count;
                    trSignalisedPedMovement.Cells.Add(tcPedestrianMovementSignalisedTitle);
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trSignalisedPedMovement);

                    // Produce a row for the diagonal pedestrian movement   
                    TableRow trPedMovID = new();
                    // The diagonal row uses the same eight-column layout as the signalised
                    // pedestrian rows, with only the ID, label and cost filled.
                    trPedMovID.Cells.Add(createValueCell(outputMovementPed_DiagonalCrossing.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell(TryFindResource("reportFuelEmissionsCostTurnPed") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    trPedMovID.Cells.Add(createValueCell(outputMovementPed_DiagonalCrossing.Operating_cost_total.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trPedMovID);
                }

                // Output site for all pedestrians   
                Output_site_pedestrian output_site_pedestrian = outputset.Output_site_pedestrians.FirstOrDefault();

                // The All Pedestrians row is shown when either pedestrian section could have
                // content, under the same signal and non-zebra conditions as the signalised
                // section.
                if ((peds.Count() != 0 || outputMovementPed_DiagonalCrossing is not null) && site.IsSignals && site.HasZebraMovementPedsOnly == false)
                {
                    // Create All Pedestrians row for current site   
                    TableRow trAllPeds = new();
                    TableCell tcAllPedsTitle = createApproachCell(TryFindResource("reportFuelEmissionsCostAllPeds") as string, TextAlignment.Left);
                    tcAllPedsTitle.ColumnSpan = 2;
                    trAllPeds.Cells.Add(tcAllPedsTitle);
                    trAllPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    trAllPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    trAllPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    trAllPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    trAllPeds.Cells.Add(createApproachCell("", TextAlignment.Right));
                    // The pedestrian cost is the site-level total from the first pedestrian
                    // output, not a sum of the rows shown above.
                    trAllPeds.Cells.Add(createApproachCell(output_site_pedestrian.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                    tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trAllPeds);
                }

                // Output site for all vehicles   
                Output_site_vehicle output_site_vehicle = outputset.Output_site_vehicles.FirstOrDefault();

                // Create All Vehicles row for current site
                TableRow trAllVehicles = new();
                // The All Vehicles row is added for every site that has an output set, using the
                // first entry of Output_site_vehicles.
                TableCell tcAllVehiclesTitle = createApproachCell(TryFindResource("reportFuelEmissionsCostAllVehicles") as string, TextAlignment.Left);
                tcAllVehiclesTitle.ColumnSpan = 2;
                trAllVehicles.Cells.Add(tcAllVehiclesTitle);
                // Fuel and emission totals keep the same decimal places as the movement and
                // approach rows in these columns.
                trAllVehicles.Cells.Add(createApproachCell(output_site_vehicle.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                trAllVehicles.Cells.Add(createApproachCell(output_site_vehicle.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                trAllVehicles.Cells.Add(createApproachCell(output_site_vehicle.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                trAllVehicles.Cells.Add(createApproachCell(output_site_vehicle.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                trAllVehicles.Cells.Add(createApproachCell(output_site_vehicle.Nox_total.ToString("F3"), TextAlignment.Right));
                trAllVehicles.Cells.Add(createApproachCell(output_site_vehicle.Operating_cost_total.ToString("F2"), TextAlignment.Right));
                tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trAllVehicles);

                // Create Intersection row for current site   
                TableRow trIntersection = new();
                // Intersection rows use the intersection cell style and the alternate background,
                // which set them apart from the approach-style total rows.
                trIntersection.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                TableCell tcIntersectionTitle = createIntersectionCell(TryFindResource("reportFuelEmissionsCostIntersection") as string, TextAlignment.Left);
                tcIntersectionTitle.ColumnSpan = 2;
                trIntersection.Cells.Add(tcIntersectionTitle);
                // Fuel and emission values repeat the All Vehicles figures because pedestrians
                // carry none of these quantities.
                trIntersection.Cells.Add(createIntersectionCell(output_site_vehicle.Fuel_consumption_total.ToString("F1"), TextAlignment.Right));
                trIntersection.Cells.Add(createIntersectionCell(output_site_vehicle.Carbon_dioxide_total.ToString("F1"), TextAlignment.Right));
                trIntersection.Cells.Add(createIntersectionCell(output_site_vehicle.Carbon_monoxide_total.ToString("F2"), TextAlignment.Right));
                trIntersection.Cells.Add(createIntersectionCell(output_site_vehicle.Hydrocarbons_total.ToString("F3"), TextAlignment.Right));
                trIntersection.Cells.Add(createIntersectionCell(output_site_vehicle.Nox_total.ToString("F3"), TextAlignment.Right));
                // Only the cost column combines both groups, vehicle plus pedestrian; for example
                // 120.50 + 8.25 is shown as "128.75".
                trIntersection.Cells.Add(createIntersectionCell((output_site_vehicle.Operating_cost_total + output_site_pedestrian.Operating_cost_total).ToString("F2"), TextAlignment.Right));
                tablerowgroupFuelEmissionsCostTotalOutput.Rows.Add(trIntersection);
            }

            // Apply the padding value to the column cells in each row
            // to control the width of columns in the innner tables
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostTotalOutput);
        }
        #endregion
    }
}
