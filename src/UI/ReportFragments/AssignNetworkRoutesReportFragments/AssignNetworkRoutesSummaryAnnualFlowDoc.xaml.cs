/*
 * Builds the annual (per-year) table of a multi-route network summary report from the assigned
 * scheme's multi-route output. Each rebuild first strips every generated cell, leaving only each
 * row's first cell. It then appends a unit column and an "All MCs" column. Unless the output
 * version is "9.0", it adds one column per selected movement class, then optional pedestrian and
 * person value-and-unit column pairs. Every figure is an hourly total multiplied by
 * Network.HoursPerYear. Column widths follow a running column count, and footnotes and a cost-unit
 * marker are set last.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkRoutesSummaryAnnualFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkRoutesSummaryAnnualFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Null when no scheme is assigned or the scheme has no multi-route output;
        /// CreateDocumentContent then returns at once and leaves whatever the table already holds.
        /// </summary>
        public NetworkOutput MultiRoutesOutput => AssignScheme != null && AssignScheme.HasNetworkMultiRoutesOutput ? AssignScheme.NetworkMultiRoutesOutput : null;

        /// <summary>
        /// Removing the handlers for the old scheme before adding them for the new one means
        /// replacing one scheme with another does not stack subscriptions, so each settings change
        /// triggers a single rebuild.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // Both settings events share one handler, so either change leads to the same full
                // rebuild.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// The base handler runs first, so the rebuild below already sees the new template fragment
        /// when it reads its footnote setting.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Ignores the sender and the event data and regenerates the whole table.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
            => CreateDocumentContent();

        /// <summary>
        /// The styles are looked up after InitializeComponent so that resources declared in the
        /// XAML are in reach; a missing key, or a resource that is not a Style, leaves the field
        /// null.
        /// </summary>
        public AssignNetworkRoutesSummaryAnnualFlowDoc()
        {
            InitializeComponent();

            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _styleBlockRowHeader = TryFindResource("styleBlockRowHeader") as Style;
        }

        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        private Style _styleBlockRowHeader;

        /// <summary>
        /// Rebuilds the annual table in place: clears generated cells, fills columns row by row in
        /// a fixed order, sizes the columns from colIndex, then refreshes the footnotes. Each
        /// branch that adds a column adds exactly one cell (or one value/unit pair) to every row,
        /// which keeps the columns aligned across rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (MultiRoutesOutput == null)
                return;

            // Footnote markers mapped to their text, kept in key order; addFootnote ignores a
            // marker already present.
            var footnotes = new SortedDictionary<string, string>();
            bool hasDifferentCostUnit = false;

            // Sites whose cost unit differs from the network's
            foreach (var routeNwSite in Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(i => i.RouteNwSites))
            {
                // Any included site whose cost unit differs from the network's sets the flag and
                // adds the "*" footnote; further mismatches add nothing because the key already
                // exists.
                if (routeNwSite.NetworkSite.Site.Costunit != Network.CostUnit)
                {
                    hasDifferentCostUnit = true;
                    addFootnote(footnotes, "*");
                }
            }

            // Keeps only the first cell, the label defined in the XAML, so repeated rebuilds start
            // from the same state instead of appending a second set of columns.
            if (rowAnnualTableHeader.Cells.Count > 1)
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);

            // The same reset applies to every data row of the annual group.
            foreach (TableRow rowHeader in tablerowgroupAnnual.Rows)
            {
                if (rowHeader.Cells.Count > 1)
                    rowHeader.Cells.RemoveRange(1, rowHeader.Cells.Count - 1);
            }

            // The footer row is reset the same way.
            if (rowAnnualFooter.Cells.Count > 1)
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);

            // Summary annual data (i.e. per year)

            string vehhrS = TryFindResource("unitstring_Veh") as string;
            string vehhrm = TryFindResource("unitstring_Per_Veh") as string;
            string vehhrH = TryFindResource("unitstring_Veh_H") as string;
            string vehphrH = TryFindResource("unitstring_VehH_H") as string;
            string vehphrY = TryFindResource("unitstring_Veh_Y") as string;
            string vehphrj = TryFindResource("unitstring_VehH_Y") as string;
            // The distance, fuel, pedestrian-distance and person-distance unit strings are
            // declared here and set inside the unit-system branch below; only these four values
            // are carried out of that branch.
            string dsnY = null;

            string pedhhrm = TryFindResource("unitstring_Per_Ped") as string;
            string pedhhrH = TryFindResource("unitstring_Ped_H") as string;
            string pedphrH = TryFindResource("unitstring_PedH_H") as string;
            string pedphrY = TryFindResource("unitstring_Ped_Y") as string;
            string pedphrj = TryFindResource("unitstring_PedH_Y") as string;
            string pednY = null;

            string perhhrm = TryFindResource("unitstring_Per_Pers") as string;
            string perhhrH = TryFindResource("unitstring_Pers_H") as string;
            string perphrH = TryFindResource("unitstring_PersH_H") as string;
            string perphrY = TryFindResource("unitstring_Pers_Y") as string;
            string perphrj = TryFindResource("unitstring_PersH_Y") as string;
            string persnY = null;

            string tpers = TryFindResource("unitstring_Sec") as string;
            string pper = TryFindResource("unitstring_Percentage") as string;
            // The resource string is used as a format with the network's cost unit as its
            // argument; string.Format throws if the resource is missing and the cast yields null.
            string currH = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
            string CO2H = TryFindResource("unitstring_Kg_H") as string;
            string currY = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string CO2Y = TryFindResource("unitstring_Kg_Y") as string;
            string fuelHY = null;

            // US units pick mile and gallon unit strings; any other unit setting takes the metric
            // branch with kilometre and litre strings.
            if (Network.Units == (int)enumUnits.US)
            {
                string vehmimhrmi = TryFindResource("unitstring_Ft") as string;
                string vehmimphr = TryFindResource("unitstring_Mph") as string;
                string fuelgalhr = TryFindResource("unitstring_Gal_H") as string;
                string vehpmihr = TryFindResource("unitstring_VehMile_H") as string;
                string pedpmihr = TryFindResource("unitstring_PedMile_H") as string;
                string perpmihr = TryFindResource("unitstring_PersMile_H") as string;
                string fuelconsMPG = TryFindResource("unitstring_FuelEconomy_us") as string;
                string vehmiyr = TryFindResource("unitstring_Mi_Y") as string;
                fuelHY = TryFindResource("unitstring_Gal_Y") as string;
                dsnY = TryFindResource("unitstring_VehMile_Y") as string;
                pednY = TryFindResource("unitstring_PedMile_Y") as string;
                persnY = TryFindResource("unitstring_PersMile_Y") as string;
                string timesec100mi = TryFindResource("unitstring_sec_mi") as string;
                string perkmperkmperhr = TryFindResource("unitstring_pMi") as string;
                string currper100mi = string.Format(TryFindResource("unitstring_dollar_mi") as string, Network.CostUnit);
                string fuelmLHYperkmperkmphr = TryFindResource("unitstring_gal_mi") as string;
                string co2galmi = TryFindResource("unitstring_g_mi") as string;
            }
            else
            {
                string vehkmhrM = TryFindResource("unitstring_M") as string;
                string vehKMHY = TryFindResource("unitstring_Km_H") as string;
                string fuelLhr = TryFindResource("unitstring_L_H") as string;
                string vehpkmhr = TryFindResource("unitstring_VehKm_H") as string;
                string pedpkmhr = TryFindResource("unitstring_PedKm_H") as string;
                string perpkmhr = TryFindResource("unitstring_PersKm_H") as string;
                string fuelconsL100Km = TryFindResource("unitstring_FuelEconomy_metric") as string;
                string vehkmyr = TryFindResource("unitstring_Km_Y") as string;
                fuelHY = TryFindResource("unitstring_L_Y") as string;
                dsnY = TryFindResource("unitstring_VehKm_Y") as string;
                pednY = TryFindResource("unitstring_PedKm_Y") as string;
                persnY = TryFindResource("unitstring_PersKm_Y") as string;
                string timesec100km = TryFindResource("unitstring_sec_km") as string;
                string perkmperkmpper = TryFindResource("unitstring_pKm") as string;
                string currper100km = string.Format(TryFindResource("unitstring_dollar_km") as string, Network.CostUnit);
                string fuelmLHYperkmperkmphr = TryFindResource("unitstring_mL_km") as string;
                string co2gkm = TryFindResource("unitstring_g_km") as string;
            }

            // check for external approaches
            bool hasExternalApproach = Network.Routes.Any(r => r.HasExternalApproaches() && r.IsIncludedInMultiRoutesSummary);

            Output.CalculateDemandFlowEntryTotalByRoutes_Veh();
            Output.CalculateMidblockInflowTotalByRoutes_Veh();
            Output.CalculateMidblockOutflowTotalByRoutes_Veh();
            Output.CalculateDemandFlowEntryTotalByRoutes_Pers();

            // Next free column index: column 0 holds the row label, column 1 the vehicle units and
            // column 2 "All MCs", so 3 comes next. Each movement-class column adds 1, and the
            // pedestrian and person blocks add 2 each. For example, two classes plus persons gives
            // 3 + 2 + 2 = 7.
            int colIndex = 3;
            // The first vehicle record supplies the totals for the "All MCs" column and the
            // per-class records searched in the loop.
            var mov = MultiRoutesOutput.Output_network_vehicles.FirstOrDefault();
            Output_network_pedestrian ped = null;

            // Pedestrian output is read only when some included route has a signalised site with
            // running pedestrian movements. Otherwise ped stays null, and no pedestrian columns
            // appear even when pedestrian output is enabled.
            if (Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                .SelectMany(i => i.RouteNwSites)
                .Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
            {
                ped = MultiRoutesOutput.Output_network_pedestrians.FirstOrDefault();
            }

            var per = MultiRoutesOutput.Output_network_persons.FirstOrDefault();
            // The multiplier that turns hourly totals into yearly ones. For example, a demand of
            // 1200 per hour with 3000 hours per year gives 3600000, printed with "N0" as a whole
            // number with culture-dependent group separators.
            float hrYr = Network.HoursPerYear;

            // Footnote index
            string fr = "1";
            // Footnote "1" is always present; its text is formatted with the hours-per-year value
            // (see addFootnote).
            addFootnote(footnotes, fr);

            // The first appended cell of each row lands in column 1 and holds the vehicle units.
            // All four emission rows share the same per-year mass unit, and the separator and
            // footer rows get empty cells.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(vehphrY));
            rowAnnualDelay.Cells.Add(createUnitCell(vehphrj));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(vehphrY));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(dsnY));
            rowAnnualTravelTime.Cells.Add(createUnitCell(vehphrj));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(currY));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(fuelHY));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(CO2Y));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(CO2Y));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(CO2Y));
            rowAnnualNOx.Cells.Add(createUnitCell(CO2Y));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            // Movement classes the user selected for report 202. The query is lazy, so it is
            // re-evaluated by both Intersect and Contains below.
            var selectedMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 202 && mc.IsSelected).Select((mc) =>
            {
                return mc.MC_class;
            });

            // The summary option chooses which set of route classes counts: option 2 uses the
            // approach-level classes, option 3 the site-level classes, and any other value the
            // default included classes; duplicates across routes are removed.
            var midblockMCs = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(r => r.IncludedMCClasses).Distinct();

            if (Network.MultiRoutesSummaryOption == 2)
            {
                midblockMCs = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(r => r.IncludedMCClasses_OutputOptionApproach).Distinct();
            }
            else if (Network.MultiRoutesSummaryOption == 3)
            {
                midblockMCs = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(r => r.IncludedMCClasses_OutputOptionSite).Distinct();
            }

            // Keeps selected classes that occur on an included route, in selection order and
            // without duplicates.
            var allMCs = selectedMCs.Intersect(midblockMCs).ToList();

            // Class 0 is re-added when selected even if no route lists it, but the per-class loop
            // skips 0 because the "All MCs" column already covers it.
            if (selectedMCs.Contains(0))
            {
                allMCs.Add(0);
            }

            // The "All MCs" column is always added, taking its values from the network-wide
            // vehicle totals.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((mov.DemandFlowTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createValueCell((mov.DelayControlTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((mov.StopsTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createValueCell((mov.TravelDistanceTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createValueCell((mov.TravelTimeTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createValueCell((mov.OperatingCostTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((mov.FuelConsumptionTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((mov.CarbonDioxideTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((mov.HydrocarbonsTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((mov.CarbonMonoxideTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createValueCell((mov.NoxTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Only the first three characters of the version are compared (for example "9.0.2"
            // becomes "9.0"); shorter strings are used as they are.
            string version = Output.GeneratedByVersion;
            if (Output.GeneratedByVersion.Count() >= 3)
            {
                version = Output.GeneratedByVersion.Substring(0, 3);
            }

            // Placeholder shown for every measure of a class that has no flow.
            string noFootnote = @"-";

            // Output generated by version "9.0" gets no per-class columns, leaving only "All MCs"
            // for vehicles.
            switch (version)
            {
                case "9.0":
                    break;
                default:
                    foreach (int mc in allMCs)
                    {
                        if (mc == 0)
                            continue;

                        // Per-class totals are matched by class number in the current-version
                        // class records.
                        var mov1 = mov.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);
                        // The converter turns the included routes and the class number into the
                        // column heading.
                        AlroVex.SI.UI.Classes.MCClassAndSitesToNameConverter converter = new AlroVex.SI.UI.Classes.MCClassAndSitesToNameConverter();
                        object[] parameters = new object[2];
                        parameters[0] = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);
                        parameters[1] = mc;

                        // A class gets real figures when either its demand or its arrival flow is
                        // non-zero. Otherwise its demand shows "0" and every other measure shows
                        // "-". The heading, separator and footer cells are added in both cases so
                        // the row lengths stay equal.
                        if (mov1.DemandFlowTotal != 0 || mov1.ArrivalFlowTotal != 0)
                        {
                            rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(parameters, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((mov1.DemandFlowTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualDelay.Cells.Add(createValueCell((mov1.DelayControlTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualEffectiveStops.Cells.Add(createValueCell((mov1.StopsTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualTravelDistance.Cells.Add(createValueCell((mov1.TravelDistanceTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualTravelTime.Cells.Add(createValueCell((mov1.TravelTimeTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            rowAnnualOperatingCost.Cells.Add(createValueCell((mov1.OperatingCostTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualFuelConsumption.Cells.Add(createValueCell((mov1.FuelConsumptionTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualCarbonDioxide.Cells.Add(createValueCell((mov1.CarbonDioxideTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualHydrocarbons.Cells.Add(createValueCell((mov1.HydrocarbonsTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((mov1.CarbonMonoxideTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualNOx.Cells.Add(createValueCell((mov1.NoxTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(parameters, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                            rowAnnualDelay.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualEffectiveStops.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualTravelDistance.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualTravelTime.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            rowAnnualOperatingCost.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualFuelConsumption.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualCarbonDioxide.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualHydrocarbons.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualNOx.Cells.Add(createValueCell(noFootnote, enumSITableCellSuperscript.Superscript));
                            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        }

                        // Counts only classes that reached this point, so class 0 never takes a
                        // column.
                        colIndex++;
                    }
                    break;
            }

            // Pedestrian and person blocks each add a value cell and their own unit cell to every
            // row, unlike the class columns, which share the vehicle unit column. Fuel and
            // emission rows stay blank for them.
            if (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsPedOutput)
            {
                if (ped != null)
                {
                    rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));
                    rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(((ped.DemandFlowTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                    rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(pedphrY));
                    rowAnnualDelay.Cells.Add(createValueCell(((ped.DelayControlTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                    rowAnnualDelay.Cells.Add(createUnitCell(pedphrj));
                    rowAnnualEffectiveStops.Cells.Add(createValueCell(((ped.StopsTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                    rowAnnualEffectiveStops.Cells.Add(createUnitCell(pedphrY));
                    rowAnnualTravelDistance.Cells.Add(createValueCell(((ped.TravelDistanceTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                    rowAnnualTravelDistance.Cells.Add(createUnitCell(pednY));
                    rowAnnualTravelTime.Cells.Add(createValueCell((ped.TravelTimeTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    rowAnnualTravelTime.Cells.Add(createUnitCell(pedphrj));
                    rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                    rowAnnualOperatingCost.Cells.Add(createValueCell((ped.OperatingCostTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    rowAnnualOperatingCost.Cells.Add(createUnitCell(currY));
                    rowAnnualFuelConsumption.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));
                    rowAnnualCarbonDioxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));
                    rowAnnualHydrocarbons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));
                    rowAnnualCarbonMonoxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));
                    rowAnnualNOx.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualNOx.Cells.Add(createUnitCell(""));
                    rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualFooter.Cells.Add(createUnitCell(""));
                    // Two cells were added per row, so the column count grows by two.
                    colIndex = colIndex + 2;
                }
            }

            // The person block depends only on person output existing and being enabled,
            // independently of the pedestrian block.
            if (per != null && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(((per.DemandFlowTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(perphrY));
                rowAnnualDelay.Cells.Add(createValueCell(((per.DelayControlTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(perphrj));
                rowAnnualEffectiveStops.Cells.Add(createValueCell(((per.StopsTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(perphrY));
                rowAnnualTravelDistance.Cells.Add(createValueCell(((per.TravelDistanceTotal * hrYr).ToString("N0")), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(persnY));
                rowAnnualTravelTime.Cells.Add(createValueCell((per.TravelTimeTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(perphrj));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((per.OperatingCostTotal * hrYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(currY));
                rowAnnualFuelConsumption.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));
                rowAnnualCarbonDioxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));
                rowAnnualHydrocarbons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));
                rowAnnualCarbonMonoxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));
                rowAnnualNOx.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualNOx.Cells.Add(createUnitCell(""));
                rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualFooter.Cells.Add(createUnitCell(""));
                // Value and unit cells make two more columns.
                colIndex = colIndex + 2;
            }

            // Used columns size to their content
            for (int i = 2; i < colIndex; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Columns from colIndex through 18 get zero width, hiding the slots no block filled.
            // When all 19 are in use nothing is collapsed; column 19 is then set to a fixed width
            // of 5.
            if (colIndex != 19)
            {
                // Unused columns collapsed
                for (int i = colIndex; i <= 18; i++)
                {
                    ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
                }
            }

            ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(19)).PreferredWidth = new GridLength(5.0);

            // A template fragment's own footnote setting takes precedence. Without one, the
            // setting for fragment 20202 of standard report 202 is used. Every path clears the
            // footnote rows first, so footnotes from an earlier rebuild never remain.
            if (UserRepTemplateReportFragment != null)
            {
                bool? footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                if (footnotesVisible.Value)
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnotes);
                }
                else
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 202).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20202).FootnotesVisible)
            {
                tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnotes);
            }
            else
            {
                tablerowgroupAnnualSpecialFootNote.Rows.Clear();
            }

            // The "*" marker next to the cost unit pairs with the "*" footnote added when a site's
            // cost unit differs from the network's.
            if (hasDifferentCostUnit)
            {
                RunAnnualUnitCostNote.Text = "*";
            }
            else
            {
                RunAnnualUnitCostNote.Text = "";
            }
        }

        /// <summary>
        /// Adds a footnote only if its key is new. The "*" key takes its text unchanged from
        /// reportNetworkSummaryFootnote_*.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                if (key != "*")
                {
                    // Any other key looks up reportNetworkSummaryAnnualFootnote_{key} and formats
                    // it with the hours per year; for example, key "1" reads
                    // reportNetworkSummaryAnnualFootnote_1.
                    fnDict.Add(key, string.Format(TryFindResource($"reportNetworkSummaryAnnualFootnote_{key}") as string, Network.HoursPerYear));
                    return;
                }
                fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
            }
        }
    }
}
