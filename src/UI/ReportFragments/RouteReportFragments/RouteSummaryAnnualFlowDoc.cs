/*
 * Builds a WPF flow-document table of annual route totals, multiplying each hourly network output
 * figure for vehicles, pedestrians and persons by the network's hours per year.
 * CreateDocumentContent rebuilds the whole table on every call. It runs when the template fragment
 * changes while a route is set, and when either of two user-settings events fires;
 * RoutePropertyChanged subscribes to those events for the current route. Each run trims the
 * header, body and footer rows back to their first cell, then appends a unit column, an
 * all-classes column, one column per selected movement class and optional pedestrian and person
 * columns. It then resizes the columns and refills the footnotes, whose text is collected in a
 * sorted dictionary through addFootnote.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    public partial class RouteSummaryAnnualFlowDoc
    {
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;

        private string _strNA;


        /// <summary>Initializes a new instance of the RouteSummaryAnnualFlowDoc class.</summary>
        public RouteSummaryAnnualFlowDoc()
        {
            // InitializeComponent runs first so the elements and resources declared with this
            // partial class exist before the lookups below. Each lookup uses an as-cast, so a
            // missing or differently typed resource leaves the field null instead of throwing.
            InitializeComponent();
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _strNA = this.TryFindResource("reportValueNAText") as string;

        }

        /// <summary>Handles events when the RouteProperty changes.</summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The handler is detached from the previous route before base processing and attached
            // again only for a non-null new route. Switching routes therefore keeps one
            // subscription per event, and clearing the route leaves none.
            if (args.OldValue != null)
            {
                Classes.UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                Classes.UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            base.RoutePropertyChanged(args);

            if (args.NewValue != null)
            {
                // Both events go to the same handler, which rebuilds the whole table. A change to
                // the pedestrian/person output options or to the standard-report class selection
                // is reflected without any other call.
                Classes.UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                Classes.UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

        }

        /// <summary>
        /// A rebuild happens only when a route is set, because CreateDocumentContent reads Route
        /// throughout. It runs after the base handler has processed the new template fragment.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Route != null) CreateDocumentContent();
        }

        /// <summary>
        /// Shared handler for both user-settings events. The event arguments are ignored because
        /// any change leads to a full rebuild.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Regenerates the table from Output and Route and can safely run again and again. It trims
        /// cells left by an earlier run and appends fresh ones in a fixed column order: unit, all
        /// classes, per-class, pedestrians, persons. It tracks in c how many table columns are used
        /// so the unused ones can be collapsed afterwards.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without output there is nothing to show, and the table keeps whatever cells the last
            // run produced.
            if (Output == null) return;

            // Keys are footnote markers. The dictionary keeps them unique and sorted, and
            // PopulateFootnotes receives it at the end.
            var footnotes = new SortedDictionary<string, string>();

            if (Route.RouteSummaryOption == 1)
                TryFindResource("routesummary_title_movements");
            else if (Route.RouteSummaryOption == 2)
                TryFindResource("routesummary_title_approaches");
            else if (Route.RouteSummaryOption == 3)
                TryFindResource("routesummary_title_sites");

            // Set when any site on the route uses a cost unit different from the network's. It
            // later decides whether the cost note marker is shown.
            bool includeFootNote = false;
            foreach (RouteNwSite s in Route.RouteNwSites)
            {
                if (s.NetworkSite.Site.Costunit != Route.Network.CostUnit)
                {
                    includeFootNote = true;
                    // addFootnote ignores keys it already holds, so several sites with other cost
                    // units still produce a single '*' footnote.
                    addFootnote(footnotes, "*");
                }
            }

            // This removes the cells created by a previous run.
            if (rowAnnualTableHeader.Cells.Count > 1)
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);
            // Body rows get the same trimming. Each row's first cell is kept, so the cells added
            // below always follow a single leading cell, however often the method has run.
            foreach (TableRow row in tablerowgroupAnnual.Rows)
            {
                if (row.Cells.Count > 1)
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
            }
            if (rowAnnualFooter.Cells.Count > 1)
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);

            #region Unit Strings

            // The (string) casts turn a missing resource into null but throw InvalidCastException
            // if a key resolves to a value of another type.
            string unitstring_Vehs = (string)TryFindResource("unitstring_Veh");
            string unitstring_PerVeh = (string)TryFindResource("unitstring_Per_Veh");
            string unitstring_VehsHour = (string)TryFindResource("unitstring_Veh_H");
            string unitstring_VehHours = (string)TryFindResource("unitstring_VehH_H");
            string unitstring_VehValuePerHour = (string)TryFindResource("unitstring_Veh_Y");
            string unitstring_VehHoursValue = (string)TryFindResource("unitstring_VehH_Y");
            // These null distance units, together with unitstring_L, get their text from the
            // unit-system branch below, because it depends on miles versus kilometres.
            string unitstring_VehValue = null;

            string unitstring_Peds = (string)TryFindResource("unitstring_Per_Ped");
            string unitstring_PedsHour = (string)TryFindResource("unitstring_Ped_H");
            string unitstring_PedHours = (string)TryFindResource("unitstring_PedH_H");
            string unitstring_PedValuePerHour = (string)TryFindResource("unitstring_Ped_Y");
            string unitstring_PedHoursValue = (string)TryFindResource("unitstring_PedH_Y");
            string unitstring_PedValue = null;

            string unitstring_Persons = (string)TryFindResource("unitstring_Per_Pers");
            string unitstring_PersonsHour = (string)TryFindResource("unitstring_Pers_H");
            string unitstring_PersonHours = (string)TryFindResource("unitstring_PersH_H");
            string unitstring_PersonValuePerHour = (string)TryFindResource("unitstring_Pers_Y");
            string unitstring_PersonHoursValue = (string)TryFindResource("unitstring_PersH_Y");
            string unitstring_PersValue = null;

            string unitstring_Time_Y = (string)TryFindResource("unitstring_Sec");
            string unitstring_Percentage_Y = (string)TryFindResource("unitstring_Percentage");
            // The cost unit resources are format strings; the network's CostUnit is passed as the
            // argument, so the currency shown follows the network setting.
            string unitstring_Cost_Y = string.Format(TryFindResource("unitstring_Dollar_H") as string, Route.Network.CostUnit);
            string unitstring_FuelConsumption_Y = (string)TryFindResource("unitstring_Kg_H");
            string unitstring_Cost_YearValue = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Route.Network.CostUnit);
            string unitstring_FuelConsumption_YearValue = (string)TryFindResource("unitstring_Kg_Y");
            string unitstring_L = null;

            #endregion

            // Units == 1 selects the mile/gallon resource keys, and any other value selects the
            // kilometre/litre keys. The outer variables assigned in either branch (unitstring_L
            // and the vehicle, pedestrian and person distance units) feed the fuel and
            // travel-distance rows.
            if (Route.Network.Units == 1)
            {
                string unitstring_Ft = (string)TryFindResource("unitstring_Ft");
                string unitstring_Mph = (string)TryFindResource("unitstring_Mph");
                string unitstring_Gal_Y = (string)TryFindResource("unitstring_Gal_H");
                string unitstring_Veh_Y = (string)TryFindResource("unitstring_VehMile_H");
                string unitstring_Ped_Y = (string)TryFindResource("unitstring_PedMile_H");
                string unitstring_Pers_Y = (string)TryFindResource("unitstring_PersMile_H");
                string unitstring_CostPerVehicleMile = (string)TryFindResource("unitstring_FuelEconomy_us");
                string unitstring_VehicleMile = (string)TryFindResource("unitstring_Mi_Y");
                unitstring_L = (string)TryFindResource("unitstring_Gal_Y");
                unitstring_VehValue = (string)TryFindResource("unitstring_VehMile_Y");
                unitstring_PedValue = (string)TryFindResource("unitstring_PedMile_Y");
                unitstring_PersValue = (string)TryFindResource("unitstring_PersMile_Y");
                string unitstring_Time = (string)TryFindResource("unitstring_sec_mi");
                string unitstring_Percentage = (string)TryFindResource("unitstring_pMi");
                string unitstring_Cost = string.Format(TryFindResource("unitstring_dollar_mi") as string, Route.Network.CostUnit);
                string unitstring_ConsumptionValue = (string)TryFindResource("unitstring_gal_mi");
                string unitstring_Emissions = (string)TryFindResource("unitstring_g_mi");
            }
            else
            {
                string unitstring_Ft = (string)TryFindResource("unitstring_M");
                string unitstring_Mph = (string)TryFindResource("unitstring_Km_H");
                string unitstring_Gal_Y = (string)TryFindResource("unitstring_L_H");
                string unitstring_Veh_Y = (string)TryFindResource("unitstring_VehKm_H");
                string unitstring_Ped_Y = (string)TryFindResource("unitstring_PedKm_H");
                string unitstring_Pers_Y = (string)TryFindResource("unitstring_PersKm_H");
                string unitstring_CostPerVehicleMile = (string)TryFindResource("unitstring_FuelEconomy_metric");
                string unitstring_VehicleMile = (string)TryFindResource("unitstring_Km_Y");
                unitstring_L = (string)TryFindResource("unitstring_L_Y");
                unitstring_VehValue = (string)TryFindResource("unitstring_VehKm_Y");
                unitstring_PedValue = (string)TryFindResource("unitstring_PedKm_Y");
                unitstring_PersValue = (string)TryFindResource("unitstring_PersKm_Y");
                string unitstring_Time = (string)TryFindResource("unitstring_sec_km");
                string unitstring_Percentage = (string)TryFindResource("unitstring_pKm");
                string unitstring_Cost = string.Format(TryFindResource("unitstring_dollar_km") as string, Route.Network.CostUnit);
                string unitstring_ConsumptionValue = (string)TryFindResource("unitstring_mL_km");
                string unitstring_Emissions = (string)TryFindResource("unitstring_g_km");
            }

            Route.HasExternalApproaches();

            // Only the first record of each network output collection is read.
            Output_network_vehicle nwvehicle_output = Output.Output_network_vehicles.FirstOrDefault();
            Output_network_pedestrian nwpedestrian_output = null;

            // Pedestrian output is looked up only when at least one route site has both IsSignals
            // and HasRunningMovementPeds true. Otherwise it stays null and no pedestrian columns
            // are added.
            if (Route.RouteNwSites.Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
                nwpedestrian_output = Output.Output_network_pedestrians.FirstOrDefault();

            Output_network_person nwperson_output = Output.Output_network_persons.FirstOrDefault();

            // c counts the table columns in use. The starting 3 covers the row label, the unit
            // column and the All MCs column, and every later column adds to it. Example: two
            // per-class columns plus pedestrians give 3 + 1 + 1 + 2 = 7.
            int c = 3;

            // Every value below is an hourly total times this factor, formatted with N0 in the
            // current culture. For example, an hourly total of 1,250.4 with 3,000 hours per year
            // shows as 3,751,200.
            float convFactor = Route.Network.HoursPerYear;

            // Footnote '1' is always registered, and its text is formatted with HoursPerYear. The
            // braced block then fills the unit column, one cell per row, with blank cells for the
            // separator and footer so every row keeps the same cell count.
            string val = "1"; addFootnote(footnotes, val);
            {
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));

                // The demand and stops rows share the per-year vehicle unit string, while delay
                // and travel time share the vehicle-hours one.
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_VehValuePerHour));
                rowAnnualDelay.Cells.Add(createUnitCell(unitstring_VehHoursValue));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_VehValuePerHour));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_VehValue));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_VehHoursValue));

                rowAnnualSeparator1.Cells.Add(createUnitCell(""));

                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Cost_YearValue));
                rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitstring_L));
                // The carbon dioxide, hydrocarbon, carbon monoxide and NOx rows all use the same
                // annual mass unit string.
                rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitstring_FuelConsumption_YearValue));
                rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitstring_FuelConsumption_YearValue));
                rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitstring_FuelConsumption_YearValue));
                rowAnnualNOx.Cells.Add(createUnitCell(unitstring_FuelConsumption_YearValue));
                rowAnnualFooter.Cells.Add(createUnitCell(""));
            }

            // Classes the user selected for the standard report with ReportID 302. The query is
            // deferred, so the settings are read when it is enumerated below.
            IEnumerable<int> MCList = Classes.UserSettingsManager.Options_StandardReportMCs.
                                      Where(mc => mc.ReportID == 302 &&
                                          mc.IsSelected).Select(mc =>
                                              mc.MC_class);

            // The classes the route allows depend on RouteSummaryOption: 2 and 3 use their own
            // lists, and any other value keeps IncludedMCClasses.
            IEnumerable<int> allowedMCs = Route.IncludedMCClasses;

            if (Route.RouteSummaryOption == 2)
            {
                allowedMCs = Route.IncludedMCClasses_OutputOptionApproach;
            }
            else if (Route.RouteSummaryOption == 3)
            {
                allowedMCs = Route.IncludedMCClasses_OutputOptionSite;
            }
            // Intersect keeps the user's order and drops duplicates. Class 0 is added back
            // whenever the user selected it, even if the route's list lacks it. Example: selected
            // {0, 1, 3} and allowed {1, 2, 3} give [1, 3, 0].
            var intersectedList = MCList.Intersect(allowedMCs).ToList();

            if (MCList.Contains(0))
                intersectedList.Add(0);

            // all movement classes
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
            // The All MCs column is always added and reads its totals straight from the network
            // vehicle record. The blank separator and footer cells keep every row the same length
            // as the header.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((nwvehicle_output.DemandFlowTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createValueCell((nwvehicle_output.DelayControlTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((nwvehicle_output.StopsTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createValueCell((nwvehicle_output.TravelDistanceTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createValueCell((nwvehicle_output.TravelTimeTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell((""), enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createValueCell((nwvehicle_output.OperatingCostTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((nwvehicle_output.FuelConsumptionTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((nwvehicle_output.CarbonDioxideTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((nwvehicle_output.HydrocarbonsTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((nwvehicle_output.CarbonMonoxideTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createValueCell((nwvehicle_output.NoxTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Only the first three characters of GeneratedByVersion are compared, and a shorter
            // value is compared whole. Any value starting with '9.0' therefore matches, and in
            // that case no per-class columns are added and c stays at 3.
            var generatedByVersion = nwvehicle_output.NetworkOutput.GeneratedByVersion;
            if (generatedByVersion.Length >= 3) generatedByVersion = nwvehicle_output.NetworkOutput.GeneratedByVersion.Substring(0, 3);
            var NotAppliable = "-";
            if (generatedByVersion != "9.0")
            {
                foreach (int mc in intersectedList)
                {
                    // An entry of 0 in the list produces no column of its own.
                    if (mc == 0) continue;

                    // The record for this class is picked from
                    // CurrentVersionOutputNetworkVehicleMCs by MC_class.
                    var nv_vehicle_mc_output = nwvehicle_output.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    var mc_converter = new Classes.MCClassAndSitesToNameConverter();

                    // The converter receives the route wrapped in a list, plus the class number,
                    // and returns the header text for this class.
                    object[] parameters = { new List<Route>() { this.Route }, mc };

                    // A class with zero demand flow and zero arrival flow still gets a column. It
                    // shows 0 for demand and '-' for every other figure instead of multiplied
                    // values.
                    if (nv_vehicle_mc_output.DemandFlowTotal != 0.0f || nv_vehicle_mc_output.ArrivalFlowTotal != 0.0f)
                    {
                        rowAnnualTableHeader.Cells.Add(createTableHeaderCell((mc_converter.Convert(parameters, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture)) as string, 1, TextAlignment.Right, false));
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((nv_vehicle_mc_output.DemandFlowTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell((nv_vehicle_mc_output.DelayControlTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((nv_vehicle_mc_output.StopsTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((nv_vehicle_mc_output.TravelDistanceTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell((nv_vehicle_mc_output.TravelTimeTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell((""), enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell((nv_vehicle_mc_output.OperatingCostTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((nv_vehicle_mc_output.FuelConsumptionTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((nv_vehicle_mc_output.CarbonDioxideTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((nv_vehicle_mc_output.HydrocarbonsTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((nv_vehicle_mc_output.CarbonMonoxideTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell((nv_vehicle_mc_output.NoxTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowAnnualTableHeader.Cells.Add(createTableHeaderCell((mc_converter.Convert(parameters, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture)) as string, 1, TextAlignment.Right, false));
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(("0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell((""), enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell((NotAppliable), enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // c grows by one per class column, whichever branch filled it.
                    c++;
                }
            }

            // pedestrians
            if (nwpedestrian_output != null && Classes.UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // Requires both the pedestrian record found above and the IsPedOutput interface
                // option. The header gets a single cell from the one-argument call, while each
                // body row gets a value cell followed by its own unit cell, so this group accounts
                // for two columns.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((nwpedestrian_output.DemandFlowTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PedValuePerHour));
                rowAnnualDelay.Cells.Add(createValueCell((nwpedestrian_output.DelayControlTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitstring_PedHoursValue));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((nwpedestrian_output.StopsTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_PedValuePerHour));
                rowAnnualTravelDistance.Cells.Add(createValueCell((nwpedestrian_output.TravelDistanceTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_PedValue));
                rowAnnualTravelTime.Cells.Add(createValueCell((nwpedestrian_output.TravelTimeTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_PedHoursValue));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                // Operating cost uses the same yearly cost unit as the vehicle rows. The fuel and
                // emission rows below get empty value and unit cells so each row still gains
                // exactly two cells.
                rowAnnualOperatingCost.Cells.Add(createValueCell((nwpedestrian_output.OperatingCostTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Cost_YearValue));
                // not applicable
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

                // Two columns used: value plus unit.
                c = c + 2;
            }

            // persons
            if (nwperson_output != null && Classes.UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // Person columns follow the pedestrian pattern, gated by a person record and the
                // IsPersonOutput option, with the person unit strings.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((nwperson_output.DemandFlowTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_PersonValuePerHour));
                rowAnnualDelay.Cells.Add(createValueCell((nwperson_output.DelayControlTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitstring_PersonHoursValue));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((nwperson_output.StopsTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_PersonValuePerHour));
                rowAnnualTravelDistance.Cells.Add(createValueCell((nwperson_output.TravelDistanceTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_PersValue));
                rowAnnualTravelTime.Cells.Add(createValueCell((nwperson_output.TravelTimeTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_PersonHoursValue));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((nwperson_output.OperatingCostTotal * convFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Cost_YearValue));
                // not applicable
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

                c = c + 2;
            }

            // This sizes the used columns and hides any columns that are not being used.
            for (int i = 2; i < c; i++)
            {
                (tableAnnual.Columns.ElementAt(i) as Controls.TableColumnEnhanced).PreferredWidth = new System.Windows.GridLength(0, System.Windows.GridUnitType.Auto);
            }
            // Columns 2 to c-1 were set to Auto width just above. When fewer than 19 columns are
            // used, columns c through 18 get zero width, which hides them, and column 19 always
            // gets a fixed width of 5. Example: c = 7 hides columns 7 to 18.
            if (c != 19)
            {
                for (int i = c; i <= 18; i++)
                {
                    (tableAnnual.Columns.ElementAt(i) as Controls.TableColumnEnhanced).PreferredWidth = new System.Windows.GridLength(0.0);
                }
            }
            (tableAnnual.Columns.ElementAt(19) as Controls.TableColumnEnhanced).PreferredWidth = new System.Windows.GridLength(5.0);

            // With a user report template, its fragment's FootnotesVisible flag decides whether
            // footnotes are shown. The rows are cleared in every branch so a rebuild never stacks
            // footnotes from an earlier run.
            if (UserRepTemplateReportFragment != null)
            {
                if ((bool)UserRepTemplateReportFragment.FootnotesVisible)
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();

                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnotes);
                }
                else
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }
            else
            {
                // Without a template, the flag comes from the standard report settings entry with
                // ReportID 302 and, within it, the fragment setting with ReportFragmentID 30202.
                if (Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 302)
                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 30202).FootnotesVisible)
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();

                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnotes);
                }
                else
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }

            // The '*' in RunAnnualUnitCostNote appears only when some route site uses a different
            // cost unit, matching the '*' footnote added at the start.
            if (includeFootNote)
                RunAnnualUnitCostNote.Text = "*";
            else
                RunAnnualUnitCostNote.Text = "";
        }

        /// <summary>
        /// Adds a footnote only for a key not yet present, so repeated calls change nothing. '*'
        /// takes its text unchanged from the network summary footnote resource. Any other key reads
        /// the annual footnote resource named after it and formats it with HoursPerYear, so key '1'
        /// looks up reportNetworkSummaryAnnualFootnote_1.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key) == false)
            {
                if (key == "*")
                    fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
                else
                    fnDict.Add(key, string.Format(TryFindResource($"reportNetworkSummaryAnnualFootnote_{key}") as string, Route.Network.HoursPerYear));
            }
        }
    }
}
