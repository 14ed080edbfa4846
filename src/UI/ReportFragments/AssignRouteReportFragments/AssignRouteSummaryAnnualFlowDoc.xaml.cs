/*
 * Builds the annual table of a route summary report page from network output: hourly totals for
 * vehicles, each selected movement class, pedestrians and persons are multiplied by the network's
 * hours per year and written into table rows declared in the page's XAML. Header styles are looked
 * up once in the constructor. Changes to the assigned scheme move subscriptions to static
 * user-setting events, and those events, like template fragment changes, all lead to
 * CreateDocumentContent. Each rebuild strips every cell after the first from the rows, appends the
 * unit column and the value columns in a fixed order, then sizes the columns to match and refills
 * the footnote rows from a sorted footnote dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    /// <summary>
    /// A report page that represents a summary of the route.
    /// The report content is based on the annual (i.e. per year) demand flows, traffic volume and performance measures
    ///   for the route.
    /// </summary>
    public partial class AssignRouteSummaryAnnualFlowDoc : BaseRouteOutputFlowDocument
    {
        /// <summary>
        /// Paragraph style for every header cell made by createTableHeaderCell; TryFindResource
        /// yields null when the key is missing, so headers would then fall back to default
        /// paragraph styling.
        /// </summary>
        Style _styleOutputReportParagraphHeader = null;
        Style _styleBlockValue = null;
        Style _styleBlockUnit = null;
        private string _strNA;

        /// <summary>
        /// Resources are looked up after InitializeComponent so that ones declared in this
        /// document's own XAML, as well as application-level ones, can be found.
        /// </summary>
        public AssignRouteSummaryAnnualFlowDoc()
        {
            InitializeComponent();

            // Get resources
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _strNA = TryFindResource("reportValueNAText") as string;

        }

        /// <summary>
        /// Subscriptions to the two static settings events are tied to the assigned scheme: they
        /// are removed while the old scheme is still set and added only when a new one is set.
        /// Switching from one scheme to another therefore leaves exactly one subscription, and
        /// clearing the scheme leaves none, so the static events stop calling into this page.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // The pedestrian/person option event and the report movement-class selection event
                // share one handler, because both only require a full rebuild.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // The base class handles the scheme change between the unsubscribe and subscribe
            // steps; only the event wiring is specific to this page.
            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Respond to report template fragment changes
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class runs first, and the rebuild then reads UserRepTemplateReportFragment
            // to decide whether footnotes are shown.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Respond to Ped, Person and MC output option changes
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            // The whole table is rebuilt, because whether the pedestrian and person columns exist
            // and which movement-class columns appear both depend on these settings.
            CreateDocumentContent();
        }


        /// <summary>
        /// Respond to Report Fragment Settings change
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the table the same way as the other settings handlers.
            CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the annual table in place. The steps run in this order: collect footnotes,
        /// strip old cells, add the unit column, the All MCs column, the per-class columns, then
        /// the pedestrian and person pairs. After that it sets column widths and refreshes the
        /// footnotes. Each appended cell lands in the next column, so every row must receive the
        /// same number of cells at each step to keep the columns aligned.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without output, a route and a scheme there is nothing to report, so the previous
            // table content is left untouched.
            if (Output == null || Route == null || AssignScheme == null)
                return;

            // SORT FOOTNOTES DICTIONARY
            var sortedFootnotes = new SortedDictionary<string, string>();

            if (Route.RouteSummaryOption == 1)
            {
                // Movement headers
                TryFindResource("routesummary_title_movements");
            }
            else if (Route.RouteSummaryOption == 2)
            {
                // Approach headers
                TryFindResource("routesummary_title_approaches");
            }
            else if (Route.RouteSummaryOption == 3)
            {
                // Site headers
                TryFindResource("routesummary_title_sites");
            }

            // Add the cost unit footnote when a site uses a cost unit other than the network's
            bool hasDifferentCostUnit = false;
            // Each site whose cost unit differs from the network's sets the flag and requests the
            // "*" footnote. addFootnote ignores repeated keys, so if three of five sites differ
            // the dictionary still gets one "*" entry.
            foreach (RouteNwSite routeNwSite in Route.RouteNwSites)
            {
                if (routeNwSite.NetworkSite.Site.Costunit != Route.Network.CostUnit)
                {
                    hasDifferentCostUnit = true;
                    addFootnote(sortedFootnotes, "*");
                }
            }

            // Clear table header, rows and footer
            if (rowAnnualTableHeader.Cells.Count > 1)
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);

            // Each data row keeps only its first cell, the row label from XAML, and drops the
            // rest. For example, a row with 7 cells loses indexes 1 to 6. Without this, every
            // rebuild would append another full set of columns.
            foreach (TableRow row in tablerowgroupAnnual.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            // The footer row is handled on its own because it is not part of tablerowgroupAnnual.
            if (rowAnnualFooter.Cells.Count > 1)
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);

            // ROW HEADERS
            // Construct units to use in Annual row headers
            string veh = (string)TryFindResource("unitstring_Veh");
            // The per-year strings from this list end up in the unit column and in the pedestrian
            // and person unit cells below.
            string persPerVeh = (string)TryFindResource("unitstring_Per_Veh");
            string unitsPerH = (string)TryFindResource("unitstring_Veh_H");
            string sec_h = (string)TryFindResource("unitstring_VehH_H");
            string veh_y = (string)TryFindResource("unitstring_Veh_Y");
            string unit_s_y = (string)TryFindResource("unitstring_VehH_Y");
            // The per-year distance strings and fuel_y start as null and are filled by whichever
            // unit-system branch runs next.
            string vehmi_y = null;

            string ped = (string)TryFindResource("unitstring_Per_Ped");
            string pedPerH = (string)TryFindResource("unitstring_Ped_H");
            string unit_s_h = (string)TryFindResource("unitstring_PedH_H");
            string ped_y = (string)TryFindResource("unitstring_Ped_Y");
            string pedH_y = (string)TryFindResource("unitstring_PedH_Y");
            string pedmi_y = null;

            string pers = (string)TryFindResource("unitstring_Per_Pers");
            string persPerH = (string)TryFindResource("unitstring_Pers_H");
            string units_h = (string)TryFindResource("unitstring_PersH_H");
            string pers_y = (string)TryFindResource("unitstring_Pers_Y");
            string persH_y = (string)TryFindResource("unitstring_PersH_Y");
            string persmi_y = null;

            string unit_s = (string)TryFindResource("unitstring_Sec");
            string parkingBays = (string)TryFindResource("unitstring_Percentage");
            // The cost strings are composite format strings that receive the network's cost unit
            // as their argument.
            string cost_h = String.Format(TryFindResource("unitstring_Dollar_H") as string, Route.Network.CostUnit);
            string dollar_h = (string)TryFindResource("unitstring_Kg_H");
            string cost_y = String.Format(TryFindResource("unitstring_Dollar_Y") as string, Route.Network.CostUnit);
            string co2_y = (string)TryFindResource("unitstring_Kg_Y");
            string fuel_y = null;

            // Units equal to 1 selects the first set of resource keys and any other value selects
            // the second set. The table uses only fuel_y and the three per-year distance strings
            // from this choice.
            if (Route.Network.Units == 1)
            {
                // Construct unit values to use in Annual unit strings
                // US customary
                string length = (string)TryFindResource("unitstring_Ft");
                string speed = (string)TryFindResource("unitstring_Mph");
                string gal_h = (string)TryFindResource("unitstring_Gal_H");
                string vehmi_h = (string)TryFindResource("unitstring_VehMile_H");
                string pedmi_h = (string)TryFindResource("unitstring_PedMile_H");
                string persmi_h = (string)TryFindResource("unitstring_PersMile_H");
                string fuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");
                string mi_y = (string)TryFindResource("unitstring_Mi_Y");
                fuel_y = (string)TryFindResource("unitstring_Gal_Y");
                vehmi_y = (string)TryFindResource("unitstring_VehMile_Y");
                pedmi_y = (string)TryFindResource("unitstring_PedMile_Y");
                persmi_y = (string)TryFindResource("unitstring_PersMile_Y");
                string sec_mi = (string)TryFindResource("unitstring_sec_mi");
                string parkingBays_mi = (string)TryFindResource("unitstring_pMi");
                string cost_mi = String.Format(TryFindResource("unitstring_dollar_mi") as string, Route.Network.CostUnit);
                string dollar_mi = (string)TryFindResource("unitstring_gal_mi");
                string gram_mi = (string)TryFindResource("unitstring_g_mi");
            }
            else
            {
                // Construct unit values to use in Annual unit strings
                // Metric
                string length = (string)TryFindResource("unitstring_M");
                string speed = (string)TryFindResource("unitstring_Km_H");
                string l_h = (string)TryFindResource("unitstring_L_H");
                string vehkm_h = (string)TryFindResource("unitstring_VehKm_H");
                string pedkm_h = (string)TryFindResource("unitstring_PedKm_H");
                string perskm_h = (string)TryFindResource("unitstring_PersKm_H");
                string fuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");
                string km_y = (string)TryFindResource("unitstring_Km_Y");
                fuel_y = (string)TryFindResource("unitstring_L_Y");
                // In this branch the variables named vehmi_y, pedmi_y and persmi_y hold the
                // per-kilometre resources, so their names do not match their contents.
                vehmi_y = (string)TryFindResource("unitstring_VehKm_Y");
                pedmi_y = (string)TryFindResource("unitstring_PedKm_Y");
                persmi_y = (string)TryFindResource("unitstring_PersKm_Y");
                string sec_km = (string)TryFindResource("unitstring_sec_km");
                string parkingBays_km = (string)TryFindResource("unitstring_pKm");
                string cost_km = string.Format(TryFindResource("unitstring_dollar_km") as string, Route.Network.CostUnit);
                string dollar_km = (string)TryFindResource("unitstring_mL_km");
                string gram_km = (string)TryFindResource("unitstring_g_km");
            }

            // ================ CREATE ANNUAL REPORT ================

            Route.HasExternalApproaches();

            // The All MCs column and the per-class lookups read this record without a null check,
            // so the output must contain at least one vehicle record.
            Output_network_vehicle Output_network_vehicle = Output.Output_network_vehicles.FirstOrDefault();
            Output_network_pedestrian Output_network_pedestrian = null;

            // Check that there are data for pedestrians before creating columns
            if (Route.RouteNwSites.Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
            {
                // The pedestrian record is read only when at least one route site is signalised
                // and has running-movement pedestrians. Otherwise it stays null, and the
                // pedestrian columns are skipped even when pedestrian output is switched on.
                Output_network_pedestrian = Output.Output_network_pedestrians.FirstOrDefault();
            }

            // A null person record also suppresses the person columns further down.
            Output_network_person Output_network_person = Output.Output_network_persons.FirstOrDefault();

            // Counts the table columns to make visible. It starts at 3, grows by 1 for each
            // movement-class column and by 2 for each pedestrian or person pair. For example, two
            // classes with pedestrians on and persons off give 3 + 2 + 2 = 7: columns 2 to 6
            // become auto width and columns 7 to 18 get zero width.
            int i_tableCol = 3;
            // Every output value here is an hourly total multiplied by this factor. For example, a
            // demand flow of 1,200 with 8,760 hours per year becomes 10,512,000, and "N0" rounds
            // it to no decimals with culture group separators.
            float fHoursPerYear = Route.Network.HoursPerYear;

            // Vehicles

            // Total row headers & footers
            string annual = "1";
            // The annual footnote with key "1" is added on every rebuild. Its text has the
            // network's hours per year filled in by addFootnote.
            addFootnote(sortedFootnotes, annual);

            // The header spans one column with extra left padding. The unit cells added below
            // become the second cell of each row, forming the unit column next to the row labels.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, System.Windows.TextAlignment.Left, true));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(veh_y));
            rowAnnualDelay.Cells.Add(createUnitCell(unit_s_y));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(veh_y));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(vehmi_y));
            rowAnnualTravelTime.Cells.Add(createUnitCell(unit_s_y));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(cost_y));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(fuel_y));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(co2_y));
            // Hydrocarbons, carbon monoxide and NOx reuse the same per-year kilogram unit string
            // as carbon dioxide.
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(co2_y));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(co2_y));
            rowAnnualNOx.Cells.Add(createUnitCell(co2_y));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            // Select MCs for which to create columns
            var mcSelected = from mc in UserSettingsManager.Options_StandardReportMCs
                             where mc.ReportID == 302 && mc.IsSelected
                             select mc.MC_class;

            // Select MCs with data in the output
            IEnumerable<int> availableMCClasses = Route.IncludedMCClasses;

            // Summary option 2 or 3 replaces the set of classes that have data with the approach-
            // or site-based set; any other option keeps IncludedMCClasses.
            if (Route.RouteSummaryOption == 2)
            {
                availableMCClasses = Route.IncludedMCClasses_OutputOptionApproach;
            }
            else if (Route.RouteSummaryOption == 3)
            {
                availableMCClasses = Route.IncludedMCClasses_OutputOptionSite;
            }

            // Keeps the selected classes that also have data, in selection order, with duplicates
            // dropped. For example, a selection of {0, 1, 3} with available classes {1, 2} gives
            // [1]. mcSelected is a deferred query, so it reads the current settings each time it
            // is enumerated.
            var w = mcSelected.Intersect(availableMCClasses).ToList();

            // Class 0 is put back whenever it is selected, giving [1, 0] in the example above. The
            // column loop skips it, because the All MCs column already covers it.
            if (mcSelected.Contains(0))
            {
                w.Add(0);
            }

            // The All MCs column is added whatever the class selection is, and it uses the
            // network-wide vehicle totals.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, System.Windows.TextAlignment.Right));
            // Each value is the hourly total times hours per year, formatted as a whole number.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((Output_network_vehicle.DemandFlowTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createValueCell((Output_network_vehicle.DelayControlTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((Output_network_vehicle.StopsTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createValueCell((Output_network_vehicle.TravelDistanceTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createValueCell((Output_network_vehicle.TravelTimeTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createValueCell((Output_network_vehicle.OperatingCostTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((Output_network_vehicle.FuelConsumptionTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((Output_network_vehicle.CarbonDioxideTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((Output_network_vehicle.HydrocarbonsTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((Output_network_vehicle.CarbonMonoxideTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createValueCell((Output_network_vehicle.NoxTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Check the version that generated the output before creating MC columns
            string version = (Output.GeneratedByVersion.Count() < 3) ? Output.GeneratedByVersion : Output.GeneratedByVersion.Substring(0, 3);
            // Classes without flows show this dash; the _strNA field loaded in the constructor is
            // not used here.
            string strNA = "-";

            // version holds the first three characters of GeneratedByVersion, or the whole string
            // if it is shorter. For example, "9.0.12" gives "9.0" and no per-class columns are
            // added, while "9.1.0" gives "9.1" and the columns are built.
            if (version != "9.0")
            {
                foreach (int mc in w)
                {
                    // Class 0 stands for the combined total, which the All MCs column already
                    // shows.
                    if (mc == 0)
                        continue;

                    // The class record is matched by MC_class within the current-version
                    // collection of the first vehicle record.
                    Output_network_vehicle_mc Output_network_vehicle_mc = Output_network_vehicle.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    // Add headers for the columns to be displayed
                    var mcToNameConverter = new MCClassAndSitesToNameConverter();
                    // The name converter receives a two-element array of a list holding this route
                    // and the class number, plus true as its parameter. Its result is cast to a
                    // string for the column header.
                    object[] values = new object[2];
                    values[0] = new List<Route>() { Route };
                    values[1] = mc;

                    // Add the columns
                    if (Output_network_vehicle_mc.DemandFlowTotal == 0 && Output_network_vehicle_mc.ArrivalFlowTotal == 0)
                    {
                        // Signified there's no data in output for this MC
                        rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)mcToNameConverter.Convert(values, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, System.Windows.TextAlignment.Right));
                        // When both demand and arrival flow are zero, the column still appears,
                        // but with "0" demand and a dash for every other measure. If either flow
                        // is non-zero, the real values are used instead.
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell(strNA, enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // The regular case -- add the values from output
                        rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)mcToNameConverter.Convert(values, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, System.Windows.TextAlignment.Right));
                        // Same scaling and formatting as the All MCs column, but taken from this
                        // class's record.
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((Output_network_vehicle_mc.DemandFlowTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell((Output_network_vehicle_mc.DelayControlTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((Output_network_vehicle_mc.StopsTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((Output_network_vehicle_mc.TravelDistanceTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell((Output_network_vehicle_mc.TravelTimeTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell((Output_network_vehicle_mc.OperatingCostTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((Output_network_vehicle_mc.FuelConsumptionTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((Output_network_vehicle_mc.CarbonDioxideTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((Output_network_vehicle_mc.HydrocarbonsTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((Output_network_vehicle_mc.CarbonMonoxideTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell((Output_network_vehicle_mc.NoxTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // The counter rises for both the no-data and the regular case, because each
                    // case adds exactly one column.
                    i_tableCol++;
                }
            }

            // Pedestrians
            if (Output_network_pedestrian != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // Add headers column headers
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string, 2));
                // The pedestrian header spans two columns. Each row gets a value cell and its own
                // unit cell, because pedestrian units differ from the shared vehicle unit column.
                // Fuel and emission rows get blank pairs so every row stays the same width.
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((Output_network_pedestrian.DemandFlowTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(ped_y));
                rowAnnualDelay.Cells.Add(createValueCell((Output_network_pedestrian.DelayControlTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(pedH_y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((Output_network_pedestrian.StopsTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(ped_y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((Output_network_pedestrian.TravelDistanceTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(pedmi_y));
                rowAnnualTravelTime.Cells.Add(createValueCell((Output_network_pedestrian.TravelTimeTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(pedH_y));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((Output_network_pedestrian.OperatingCostTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(cost_y));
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
                // Two columns were added: value and unit.
                i_tableCol += 2;
            }

            // Persons
            if (Output_network_person != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // Person columns use the same value-plus-unit layout as pedestrians. They appear
                // only when a person record exists and person output is switched on.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string, 2));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((Output_network_person.DemandFlowTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(pers_y));
                rowAnnualDelay.Cells.Add(createValueCell((Output_network_person.DelayControlTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(persH_y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((Output_network_person.StopsTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(pers_y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((Output_network_person.TravelDistanceTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(persmi_y));
                rowAnnualTravelTime.Cells.Add(createValueCell((Output_network_person.TravelTimeTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(persH_y));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((Output_network_person.OperatingCostTotal * fHoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(cost_y));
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
                i_tableCol += 2;
            }

            // Show the used columns
            // First MC column
            int startIndex = 2;

            // Starts at column 2, so the unit column and every added value column size to their
            // content.
            for (int i = startIndex; i < i_tableCol; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto); // auto;
            }

            // Hide the unused columns
            for (int i = i_tableCol; i < 19; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
            }

            // Set last column preferred width to a small amount
            ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);
            // ================== END ANNUAL REPORT ==================

            // Page footnotes
            if (UserRepTemplateReportFragment != null)
            {
                // When a report template fragment is set, its footnote setting is used and the
                // standard report settings below are ignored.
                Nullable<bool> FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;

                // Footnotes ==============
                if (FootnotesVisible.Value)
                {
                    // Rows are cleared before refilling so that rebuilds do not stack duplicate
                    // footnotes. PopulateFootnotes receives the dictionary already sorted by key.
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, sortedFootnotes);
                }

                // Hide footnotes
                else
                {
                    // With footnotes hidden, the rows are only cleared, so footnotes from an
                    // earlier rebuild do not remain.
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }
            else
            {
                // Without a template fragment, visibility comes from the standard settings entry
                // with report ID 302 and fragment ID 30202. The same report ID is used for the
                // class selection above.
                StandardReportFragmentSetting fragmentSetting = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 302)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 30202);

                // Same clear-then-fill sequence as the template branch, so switching between the
                // two sources gives the same result.
                if (fragmentSetting.FootnotesVisible)
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, sortedFootnotes);
                }
                else
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }

            // Cost unit note
            RunAnnualUnitCostNote.Text = hasDifferentCostUnit ? "*" : "";
        }

        /// <summary>
        /// Builds a bold header cell holding one paragraph in the shared header style. By default
        /// it spans two columns and is centred, which suits the pedestrian and person pairs. The
        /// vehicle and class headers pass a span of 1 and right or left alignment.
        /// </summary>
        private TableCell createTableHeaderCell(string text, int columnspan = 2, System.Windows.TextAlignment align = System.Windows.TextAlignment.Center, bool hasExtraPadding = false)
        {
            TableCell tc = new TableCell(new Paragraph(new Run(text)) { Style = _styleOutputReportParagraphHeader, TextAlignment = align, FontWeight = FontWeights.Bold });
            tc.ColumnSpan = columnspan;

            // Extra padding adds 5 units on the left; both paddings keep 2 units at the top and
            // bottom and none on the right.
            if (hasExtraPadding)
            {
                // specify the padding
                tc.Padding = new System.Windows.Thickness(5, 2, 0, 2);
            }
            else
            {
                // specify the padding
                tc.Padding = new System.Windows.Thickness(0, 2, 0, 2);
            }

            return tc;
        }

        /// <summary>
        /// Adds a footnote with an unique key to the dictionary of footnotes
        /// </summary>
        /// <param name="fnDict">The dicitonary of footnotes</param>
        /// <param name="key">A key, typically a sequential number in a alphabetic or numeric order</param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // The first entry for a key wins, so repeated requests, such as one per differing
            // site, add only one footnote.
            if (fnDict.ContainsKey(key))
                return;

            // "*" uses its resource text as is. Other keys use the annual footnote resource as a
            // format string with hours per year as its argument; for example, key "1" reads
            // "reportNetworkSummaryAnnualFootnote_1".
            if (key == "*")
            {
                fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
            }
            else
            {
                fnDict.Add(key, string.Format(TryFindResource($"reportNetworkSummaryAnnualFootnote_{key}") as string, Route.Network.HoursPerYear));
            }
        }
    }
}
