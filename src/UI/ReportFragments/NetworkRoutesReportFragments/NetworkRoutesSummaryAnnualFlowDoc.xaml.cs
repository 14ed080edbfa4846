/*
 * Builds the annual section of a multi-route network summary report as a WPF flow-document table,
 * scaling hourly network totals by the network's hours per year. When the network, the report
 * template fragment, or the pedestrian/person or report MC options change, CreateDocumentContent
 * trims every row back to its first cell. It then appends fresh cells column by column: vehicle
 * units, All MCs, one column per selected MC class, then optional pedestrian and person value/unit
 * pairs. A running column counter, legOffset, then sizes the table so only filled columns show. A
 * sorted footnote dictionary, filled through addFootnote, drives the footnote rows and the
 * cost-unit marker.
 */
using System.Windows;
using System.Windows.Documents;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    public partial class NetworkRoutesSummaryAnnualFlowDoc : BaseNetworkOutputFlowDocument
    {
        #region Instance variables
        /// <summary>
        /// Styles are resolved once in the constructor; TryFindResource followed by "as Style"
        /// leaves a field null when the key is missing or holds another type, so any use of these
        /// fields must tolerate null.
        /// </summary>
        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        private Style _styleBlockRowHeader;

        #endregion
        
        #region Constructors

        /// <summary>Constructor</summary>
        public NetworkRoutesSummaryAnnualFlowDoc()
        {
            // InitializeComponent runs first so the XAML-declared resources and named rows exist
            // before the resource lookups below.
            InitializeComponent();

            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _styleBlockRowHeader = TryFindResource("styleBlockRowHeader") as Style;
        }

        #endregion

        #region Properties

        /// <summary>Output of the multi-routes summary of the network.</summary>
        public NetworkOutput MultiRoutesOutput
        {
            // Null when no network is attached; CreateDocumentContent treats a null result as
            // nothing to build.
            get { return Network == null ? null : Network.NetworkMultiRoutesOutput; }
        }

        #endregion

        #region Methods

        /// <summary>Overloaded method to perform property changed events.</summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Handlers are detached while the old network is still set and reattached only once a
            // new one arrives, so swapping networks never stacks a second subscription that would
            // rebuild the document twice per settings change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                // Both settings events share one handler, because either change alters which
                // columns the table shows.
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Rebuilds after a template fragment change, but only with a network attached, because
        /// CreateDocumentContent dereferences Network throughout.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>Overloaded method that is called when settings is changed</summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, System.EventArgs e)
        {
            // Full rebuild; CreateDocumentContent trims old cells first, so repeated calls do not
            // pile up columns.
            CreateDocumentContent();
        }
        #endregion

        /// <summary>Overloaded method to create report contents.</summary>
        protected override void CreateDocumentContent()
        {
            #region Routes

            // With no multi-route output the existing table content is left as it is.
            if (MultiRoutesOutput != null)
            {
                #region Report options

                // Footnote texts keyed by marker; addFootnote ignores repeat keys, so the site
                // loop below can request "*" many times yet store a single entry.
                var footnotes = new SortedDictionary<string, string>();
                bool unitCostNoteRequired = false;

                // Walks every site of every route included in the summary; a single site whose
                // cost unit differs from the network's cost unit is enough to raise the "*" note.
                foreach (RouteNwSite routeNwSite in Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(i => i.RouteNwSites))
                {
                    if (routeNwSite.NetworkSite.Site.Costunit != Network.CostUnit)
                    {
                        unitCostNoteRequired = true;
                        addFootnote(footnotes, "*");
                    }
                }
                #endregion

                #region Clear all cells except the row titles
                //removes all cells except first in this row, which has the title and total header
                if (rowAnnualTableHeader.Cells.Count > 1)
                    rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);

                // Each body row keeps only its first cell as well; without this trimming, every
                // rebuild would append another full set of columns after the previous ones.
                foreach (TableRow row in tablerowgroupAnnual.Rows)
                {
                    if (row.Cells.Count > 1)
                        row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }

                // The header and footer rows are trimmed on their own, outside the loop over
                // tablerowgroupAnnual.Rows.
                if (rowAnnualFooter.Cells.Count > 1)
                    rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);
                #endregion

                #region Units
                _ = TryFindResource("unitstring_Veh") as string;
                _ = TryFindResource("unitstring_Per_Veh") as string;
                _ = TryFindResource("unitstring_Veh_H") as string;
                _ = TryFindResource("unitstring_VehH_H") as string;
                // Annual unit labels for the vehicle rows; a missing resource key yields null,
                // which then goes into the unit cell as is.
                string unitstring_Veh_Y = TryFindResource("unitstring_Veh_Y") as string;
                string unitstring_VehH_Y = TryFindResource("unitstring_VehH_Y") as string;
                // The distance and fuel labels start null and are filled by the unit-system branch
                // below.
                string unitstring_VehMile_Y = null;
                _ = TryFindResource("unitstring_Per_Ped") as string;
                _ = TryFindResource("unitstring_Ped_H") as string;
                _ = TryFindResource("unitstring_PedH_H") as string;
                string unitstring_Ped_Y = TryFindResource("unitstring_Ped_Y") as string;
                string unitstring_PedH_Y = TryFindResource("unitstring_PedH_Y") as string;
                string unitstring_PedMile_Y = null;
                _ = TryFindResource("unitstring_Per_Pers") as string;
                _ = TryFindResource("unitstring_Pers_H") as string;
                _ = TryFindResource("unitstring_PersH_H") as string;
                string unitstring_Pers_Y = TryFindResource("unitstring_Pers_Y") as string;
                string unitstring_PersH_Y = TryFindResource("unitstring_PersH_Y") as string;
                string unitstring_PersMile_Y = null;
                _ = TryFindResource("unitstring_Sec") as string;
                _ = TryFindResource("unitstring_Percentage") as string;
                string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
                _ = TryFindResource("unitstring_Kg_H") as string;
                // The dollar label resource is a format string whose placeholder receives
                // Network.CostUnit.
                string unitstring_Dollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
                string unitstring_Kg_Y = TryFindResource("unitstring_Kg_Y") as string;
                string unitstring_Gal_Y = null;

                // Units == 1 selects the keys named for miles and gallons; any other value selects
                // the kilometre and litre keys. Both are stored in the same Mile/Gal locals, so
                // the row-building code needs no branching.
                if (Network.Units == 1)
                {
                    _ = TryFindResource("unitstring_Ft") as string;
                    _ = TryFindResource("unitstring_Mph") as string;
                    _ = TryFindResource("unitstring_Gal_H") as string;
                    _ = TryFindResource("unitstring_VehMile_H") as string;
                    _ = TryFindResource("unitstring_PedMile_H") as string;
                    _ = TryFindResource("unitstring_PersMile_H") as string;
                    _ = TryFindResource("unitstring_FuelEconomy_us") as string;
                    _ = TryFindResource("unitstring_Mi_Y") as string;
                    unitstring_Gal_Y = TryFindResource("unitstring_Gal_Y") as string;
                    unitstring_VehMile_Y = TryFindResource("unitstring_VehMile_Y") as string;
                    unitstring_PedMile_Y = TryFindResource("unitstring_PedMile_Y") as string;
                    unitstring_PersMile_Y = TryFindResource("unitstring_PersMile_Y") as string;
                    _ = TryFindResource("unitstring_sec_mi") as string;
                    _ = TryFindResource("unitstring_pMi") as string;
                    string.Format(TryFindResource("unitstring_dollar_mi") as string, Network.CostUnit);
                    _ = TryFindResource("unitstring_gal_mi") as string;
                    _ = TryFindResource("unitstring_g_mi") as string;
                }
                else
                {
                    _ = TryFindResource("unitstring_M") as string;
                    _ = TryFindResource("unitstring_Km_H") as string;
                    _ = TryFindResource("unitstring_L_H") as string;
                    _ = TryFindResource("unitstring_VehKm_H") as string;
                    _ = TryFindResource("unitstring_PedKm_H") as string;
                    _ = TryFindResource("unitstring_PersKm_H") as string;
                    _ = TryFindResource("unitstring_FuelEconomy_metric") as string;
                    _ = TryFindResource("unitstring_Km_Y") as string;
                    unitstring_Gal_Y = TryFindResource("unitstring_L_Y") as string;
                    unitstring_VehMile_Y = TryFindResource("unitstring_VehKm_Y") as string;
                    unitstring_PedMile_Y = TryFindResource("unitstring_PedKm_Y") as string;
                    unitstring_PersMile_Y = TryFindResource("unitstring_PersKm_Y") as string;
                    _ = TryFindResource("unitstring_sec_km") as string;
                    _ = TryFindResource("unitstring_pKm") as string;
                    string.Format(TryFindResource("unitstring_dollar_km") as string, Network.CostUnit);
                    _ = TryFindResource("unitstring_mL_km") as string;
                    _ = TryFindResource("unitstring_g_km") as string;
                }
                #endregion

                // These four calculations on Output run before any total below is read.
                Output.CalculateDemandFlowEntryTotalByRoutes_Veh();
                Output.CalculateMidblockInflowTotalByRoutes_Veh();
                Output.CalculateMidblockOutflowTotalByRoutes_Veh();
                Output.CalculateDemandFlowEntryTotalByRoutes_Pers();

                // legOffset counts the filled table columns. It starts at 3 for the title, vehicle
                // unit and All MCs columns (indices 0 to 2), and later decides which columns are
                // shown or collapsed.
                int legOffset = 3;
                // Vehicle totals come from the first vehicle record of the multi-route output;
                // both the All MCs column and the per-MC lookups read from it.
                Output_network_vehicle OutputNetVeh = MultiRoutesOutput.Output_network_vehicles.FirstOrDefault();
                Output_network_pedestrian OutputNetPed = null;

                #region Pedestrians and bicycles
                // Pedestrian output is fetched only when some included route has a site with both
                // IsSignals and HasRunningMovementPeds set; otherwise OutputNetPed stays null and
                // the pedestrian columns are skipped.
                if (Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).SelectMany(i => i.RouteNwSites)
                    .Any(s => s.NetworkSite.Site.IsSignals && s.NetworkSite.Site.HasRunningMovementPeds))
                {
                    OutputNetPed = MultiRoutesOutput.Output_network_pedestrians.FirstOrDefault();
                }
                #endregion

                // Person output is taken whenever present; whether its columns appear also depends
                // on the IsPersonOutput option.
                Output_network_person OutputNetPers = MultiRoutesOutput.Output_network_persons.FirstOrDefault();
                // Every displayed value is an hourly total multiplied by this factor and formatted
                // "N0" (no decimals, current-culture grouping). For example, a DemandFlowTotal of
                // 1,250 with 2,000 hours per year shows as 2,500,000.
                float Yearfactor = Network.HoursPerYear;
                // Footnote "1" is always registered; addFootnote formats its text with
                // HoursPerYear.
                string unitNote = "1";
                addFootnote(footnotes, unitNote);

                #region Vehicle units
                // The first column after the titles holds one vehicle unit label per row, in the
                // same row order that every later column follows.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_Y));
                rowAnnualDelay.Cells.Add(createUnitCell(unitstring_VehH_Y));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Veh_Y));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_VehMile_Y));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_VehH_Y));
                // Separator and footer rows still receive a blank cell, so every row keeps the
                // same cell count for each column.
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));
                rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitstring_Gal_Y));
                rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitstring_Kg_Y));
                rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitstring_Kg_Y));
                rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitstring_Kg_Y));
                rowAnnualNOx.Cells.Add(createUnitCell(unitstring_Kg_Y));
                rowAnnualFooter.Cells.Add(createUnitCell(""));
                #endregion

                #region Get MCs selected in output options; allow only those included in the summarised routes
                // MC classes ticked for report ID 202 in the output options.
                var selectedMCClassNumbers =
                    UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 202 && mc.IsSelected).Select(mc => mc.MC_class);

                // By default this is the distinct set of classes included by any summarised route;
                // options 2 and 3 swap in the approach-based or site-based class lists.
                var selectedMultiRoutesMCNumbers = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                        .SelectMany(r => r.IncludedMCClasses).Distinct();

                if (Network.MultiRoutesSummaryOption == 2)
                {
                    selectedMultiRoutesMCNumbers = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                        .SelectMany(r => r.IncludedMCClasses_OutputOptionApproach).Distinct();
                }
                else if (Network.MultiRoutesSummaryOption == 3)
                {
                    selectedMultiRoutesMCNumbers = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary)
                    .SelectMany(r => r.IncludedMCClasses_OutputOptionSite).Distinct();
                }

                // Intersect keeps only the classes that are both selected and present in the
                // routes, in the selected list's order and without duplicates. Class 0 is added
                // back whenever it is selected, even if no route lists it.
                var sortedMCClassNumbers = selectedMCClassNumbers.Intersect(selectedMultiRoutesMCNumbers).ToList();
                if(selectedMCClassNumbers.Contains(0)){
                    sortedMCClassNumbers.Add(0);
                }
                #endregion

                #region All MCs
                // All MCs column: network-wide vehicle totals scaled to a year.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((OutputNetVeh.DemandFlowTotal * Yearfactor).ToString("N0")));
                rowAnnualDelay.Cells.Add(createValueCell((OutputNetVeh.DelayControlTotal * Yearfactor).ToString("N0")));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((OutputNetVeh.StopsTotal * Yearfactor).ToString("N0")));
                rowAnnualTravelDistance.Cells.Add(createValueCell((OutputNetVeh.TravelDistanceTotal * Yearfactor).ToString("N0")));
                rowAnnualTravelTime.Cells.Add(createValueCell((OutputNetVeh.TravelTimeTotal * Yearfactor).ToString("N0")));
                rowAnnualSeparator1.Cells.Add(createValueCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((OutputNetVeh.OperatingCostTotal * Yearfactor).ToString("N0")));
                rowAnnualFuelConsumption.Cells.Add(createValueCell((OutputNetVeh.FuelConsumptionTotal * Yearfactor).ToString("N0")));
                rowAnnualCarbonDioxide.Cells.Add(createValueCell((OutputNetVeh.CarbonDioxideTotal * Yearfactor).ToString("N0")));
                rowAnnualHydrocarbons.Cells.Add(createValueCell((OutputNetVeh.HydrocarbonsTotal * Yearfactor).ToString("N0")));
                rowAnnualCarbonMonoxide.Cells.Add(createValueCell((OutputNetVeh.CarbonMonoxideTotal * Yearfactor).ToString("N0")));
                rowAnnualNOx.Cells.Add(createValueCell((OutputNetVeh.NoxTotal * Yearfactor).ToString("N0")));
                rowAnnualFooter.Cells.Add(createValueCell(""));
                #endregion

                // statistic holds the first three characters of GeneratedByVersion, or the whole
                // string when it is shorter than three characters.
                string generatedByVersion = OutputNetVeh.NetworkOutput.GeneratedByVersion;
                string statistic = generatedByVersion.Length >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;

                string notApplicable = "-";

                #region Selected MCs
                // When statistic equals "9.0", no per-MC columns are added and legOffset is
                // unchanged, so those column slots are collapsed later.
                if (statistic != "9.0")
                {
                    //Get Annual data for selected MCs in turn
                    foreach (int mc in sortedMCClassNumbers)
                    {
                        // Class 0 gets no column here, and legOffset is not advanced for it.
                        if (mc == 0)
                            continue;

                        // Finds this class's record in CurrentVersionOutputNetworkVehicleMCs by
                        // MC_class.
                        Output_network_vehicle_mc networkVehicleMCOutput =
                                OutputNetVeh.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);
                        // The converter builds the column heading from the included routes and the
                        // class number passed in parameters.
                        MCClassAndSitesToNameConverter converter = new MCClassAndSitesToNameConverter();
                        object[] parameters = new object[2];
                        parameters[0] = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);
                        parameters[1] = mc;

                        // A class with any demand or arrival flow gets scaled values; otherwise
                        // demand shows "0" and every other measure shows notApplicable ("-").
                        if (networkVehicleMCOutput.DemandFlowTotal != 0 || networkVehicleMCOutput.ArrivalFlowTotal != 0)
                        {
                            rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(parameters, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((networkVehicleMCOutput.DemandFlowTotal * Yearfactor).ToString("N0")));
                            rowAnnualDelay.Cells.Add(createValueCell((networkVehicleMCOutput.DelayControlTotal * Yearfactor).ToString("N0")));
                            rowAnnualEffectiveStops.Cells.Add(createValueCell((networkVehicleMCOutput.StopsTotal * Yearfactor).ToString("N0")));
                            rowAnnualTravelDistance.Cells.Add(createValueCell((networkVehicleMCOutput.TravelDistanceTotal * Yearfactor).ToString("N0")));
                            rowAnnualTravelTime.Cells.Add(createValueCell((networkVehicleMCOutput.TravelTimeTotal * Yearfactor).ToString("N0")));
                            rowAnnualSeparator1.Cells.Add(createValueCell(""));
                            rowAnnualOperatingCost.Cells.Add(createValueCell((networkVehicleMCOutput.OperatingCostTotal * Yearfactor).ToString("N0")));
                            rowAnnualFuelConsumption.Cells.Add(createValueCell((networkVehicleMCOutput.FuelConsumptionTotal * Yearfactor).ToString("N0")));
                            rowAnnualCarbonDioxide.Cells.Add(createValueCell((networkVehicleMCOutput.CarbonDioxideTotal * Yearfactor).ToString("N0")));
                            rowAnnualHydrocarbons.Cells.Add(createValueCell((networkVehicleMCOutput.HydrocarbonsTotal * Yearfactor).ToString("N0")));
                            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((networkVehicleMCOutput.CarbonMonoxideTotal * Yearfactor).ToString("N0")));
                            rowAnnualNOx.Cells.Add(createValueCell((networkVehicleMCOutput.NoxTotal * Yearfactor).ToString("N0")));
                            rowAnnualFooter.Cells.Add(createValueCell(""));
                        }
                        else
                        {
                            rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(parameters, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0"));
                            rowAnnualDelay.Cells.Add(createValueCell(notApplicable));
                            rowAnnualEffectiveStops.Cells.Add(createValueCell(notApplicable));
                            rowAnnualTravelDistance.Cells.Add(createValueCell(notApplicable));
                            rowAnnualTravelTime.Cells.Add(createValueCell(notApplicable));
                            rowAnnualSeparator1.Cells.Add(createValueCell(""));
                            rowAnnualOperatingCost.Cells.Add(createValueCell(notApplicable));
                            rowAnnualFuelConsumption.Cells.Add(createValueCell(notApplicable));
                            rowAnnualCarbonDioxide.Cells.Add(createValueCell(notApplicable));
                            rowAnnualHydrocarbons.Cells.Add(createValueCell(notApplicable));
                            rowAnnualCarbonMonoxide.Cells.Add(createValueCell(notApplicable));
                            rowAnnualNOx.Cells.Add(createValueCell(notApplicable));
                            rowAnnualFooter.Cells.Add(createValueCell(""));
                        }

                        // One column per processed class, whichever branch ran, keeps legOffset in
                        // step with the cells just added.
                        legOffset++;
                    }
                }
                #endregion

                #region Pedestrian output
                // The pedestrian value/unit column pair needs both the output found above and
                // IsPedOutput. The fuel and emission rows get blank cells so every row still gains
                // two cells.
                if (OutputNetPed != null && UserSettingsManager.Options_Interface.IsPedOutput)
                {
                    rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));

                    rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((OutputNetPed.DemandFlowTotal * Yearfactor).ToString("N0")));
                    rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Ped_Y));
                    rowAnnualDelay.Cells.Add(createValueCell((OutputNetPed.DelayControlTotal * Yearfactor).ToString("N0")));
                    rowAnnualDelay.Cells.Add(createUnitCell(unitstring_PedH_Y));
                    rowAnnualEffectiveStops.Cells.Add(createValueCell((OutputNetPed.StopsTotal * Yearfactor).ToString("N0")));
                    rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Ped_Y));
                    rowAnnualTravelDistance.Cells.Add(createValueCell((OutputNetPed.TravelDistanceTotal * Yearfactor).ToString("N0")));
                    rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_PedMile_Y));
                    rowAnnualTravelTime.Cells.Add(createValueCell((OutputNetPed.TravelTimeTotal * Yearfactor).ToString("N0")));
                    rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_PedH_Y));
                    rowAnnualSeparator1.Cells.Add(createValueCell(""));
                    rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                    rowAnnualOperatingCost.Cells.Add(createValueCell((OutputNetPed.OperatingCostTotal * Yearfactor).ToString("N0")));
                    rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));
                    rowAnnualFuelConsumption.Cells.Add(createValueCell(""));
                    rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));
                    rowAnnualCarbonDioxide.Cells.Add(createValueCell(""));
                    rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));
                    rowAnnualHydrocarbons.Cells.Add(createValueCell(""));
                    rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));
                    rowAnnualCarbonMonoxide.Cells.Add(createValueCell(""));
                    rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));
                    rowAnnualNOx.Cells.Add(createValueCell(""));
                    rowAnnualNOx.Cells.Add(createUnitCell(""));
                    rowAnnualFooter.Cells.Add(createValueCell(""));
                    rowAnnualFooter.Cells.Add(createUnitCell(""));

                    // Two columns were added: the value and its unit.
                    legOffset += 2;
                }
                #endregion

                #region Person output
                // Person columns need person output and the user option, not any site condition.
                if (OutputNetPers != null && UserSettingsManager.Options_Interface.IsPersonOutput)
                {
                    rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));

                    // Person values scale by the same yearly factor and use the Pers unit labels.
                    rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((OutputNetPers.DemandFlowTotal * Yearfactor).ToString("N0")));
                    rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_Y));
                    rowAnnualDelay.Cells.Add(createValueCell((OutputNetPers.DelayControlTotal * Yearfactor).ToString("N0")));
                    rowAnnualDelay.Cells.Add(createUnitCell(unitstring_PersH_Y));
                    rowAnnualEffectiveStops.Cells.Add(createValueCell((OutputNetPers.StopsTotal * Yearfactor).ToString("N0")));
                    rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_Y));
                    rowAnnualTravelDistance.Cells.Add(createValueCell((OutputNetPers.TravelDistanceTotal * Yearfactor).ToString("N0")));
                    rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_PersMile_Y));
                    rowAnnualTravelTime.Cells.Add(createValueCell((OutputNetPers.TravelTimeTotal * Yearfactor).ToString("N0")));
                    rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_PersH_Y));
                    rowAnnualSeparator1.Cells.Add(createValueCell(""));
                    rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                    rowAnnualOperatingCost.Cells.Add(createValueCell((OutputNetPers.OperatingCostTotal * Yearfactor).ToString("N0")));
                    rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_Y));
                    // Fuel and emission rows get blank value and unit cells, keeping all rows
                    // aligned with the header's columns.
                    rowAnnualFuelConsumption.Cells.Add(createValueCell(""));
                    rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));
                    rowAnnualCarbonDioxide.Cells.Add(createValueCell(""));
                    rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));
                    rowAnnualHydrocarbons.Cells.Add(createValueCell(""));
                    rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));
                    rowAnnualCarbonMonoxide.Cells.Add(createValueCell(""));
                    rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));
                    rowAnnualNOx.Cells.Add(createValueCell(""));
                    rowAnnualNOx.Cells.Add(createUnitCell(""));
                    rowAnnualFooter.Cells.Add(createValueCell(""));
                    rowAnnualFooter.Cells.Add(createUnitCell(""));

                    // Two columns were added: the value and its unit.
                    legOffset += 2;
                }
                #endregion

                #region Column widths; show used columns, hide the rest
                // Columns 2 up to legOffset − 1 hold content and size to fit it. For example, two
                // classes, pedestrians shown and no persons give legOffset = 3 + 2 + 2 = 7, so
                // columns 2 to 6 auto-size and columns 7 to 18 collapse.
                for (int i = 2; i < legOffset; i++)
                {
                    (tableAnnual.Columns.ElementAt(i) as TableColumnEnhanced).PreferredWidth = new GridLength(0, GridUnitType.Auto);
                }

                // Unfilled slots up to column 18 get zero width. The table must define at least 20
                // columns, each a TableColumnEnhanced; otherwise ElementAt throws, or the cast
                // yields null and the assignment throws.
                for (int i = legOffset; i <= 18; i++)
                {
                    (tableAnnual.Columns.ElementAt(i) as TableColumnEnhanced).PreferredWidth = new GridLength(0);
                }

                (tableAnnual.Columns.ElementAt(19) as TableColumnEnhanced).PreferredWidth = new GridLength(5);
                #endregion

                #region Hide footnotes if they are not visible
                // Visibility comes from the user report template fragment when one is set,
                // otherwise from the standard report settings for report 202, fragment 20202.
                bool footnotesVisible;
                if (UserRepTemplateReportFragment != null)
                    footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
                else
                    footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 202)
                        .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20202).FootnotesVisible;

                // Old footnote rows are cleared on every build, so turning footnotes off removes
                // them and rebuilding does not duplicate them.
                tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                if (footnotesVisible)
                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnotes);
                #endregion

                // The "*" marker beside the cost row appears only when a site with a differing
                // cost unit was found; otherwise the text is cleared.
                if (unitCostNoteRequired)
                    RunAnnualUnitCostNote.Text = "*";
                else
                    RunAnnualUnitCostNote.Text = "";
            }
            #endregion
        }
        #region Footnotes

        /// <summary>
        /// Stores a footnote text under the key only once; a later call with the same key returns
        /// early and keeps the first text.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;

            // "*" reads a fixed resource text. Any other key reads
            // "reportNetworkSummaryAnnualFootnote_" plus the key, formatted with HoursPerYear; for
            // example, key "1" reads reportNetworkSummaryAnnualFootnote_1.
            if (key == "*")
            {
                fnDict.Add(key, TryFindResource("reportNetworkSummaryFootnote_*") as string);
            }
            else
            {
                fnDict.Add(key, string.Format(TryFindResource("reportNetworkSummaryAnnualFootnote_" + key) as string, Network.HoursPerYear));
            }
        }

        #endregion

    }
}
