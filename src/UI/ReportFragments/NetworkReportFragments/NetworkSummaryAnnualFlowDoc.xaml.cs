/*
 * Builds the annual network summary table by taking per-network output totals, multiplying each by
 * the network's hours per year, and writing the results as rounded numbers into rows that are
 * declared in XAML. Each rebuild first strips every row back to its label cell. It then appends,
 * in this order, a vehicle unit column, an "All MCs" column, one column per selected movement
 * class, and a value-plus-unit column pair each for pedestrians and for persons when they apply.
 * The running column count in sixRow then decides which table columns size to their content and
 * which collapse. Footnotes are gathered in a sorted dictionary during the build and written at
 * the end. Network changes, template fragment changes and two user settings events all funnel into
 * the same rebuild.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkSummaryAnnualFlowDoc
    {
        /// <summary>
        /// These three styles are resolved once in the constructor through TryFindResource; each is
        /// null when its key cannot be found, because the "as Style" cast yields null rather than
        /// throwing.
        /// </summary>
        private readonly Style _styleOutputReportParagraphHeader;
        private readonly Style _styleBlockValue;
        private readonly Style _styleBlockUnit;

        public NetworkSummaryAnnualFlowDoc()
        {
            // InitializeComponent runs first so that resources declared in this element's own XAML
            // are in scope for the TryFindResource lookups below.
            InitializeComponent();

            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue                  = TryFindResource("styleBlockValue")                  as Style;
            _styleBlockUnit                   = TryFindResource("styleBlockUnit")                   as Style;
        }


        /// <summary>
        /// Moves the settings subscriptions from the old network to the new one. Both events are
        /// routed to the same handler, which rebuilds the content. Removing only when the old value
        /// is non-null and adding only when the new value is non-null keeps one subscription per
        /// attached network, including when one network directly replaces another.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribe from settings changed events
            if(args.OldValue is not null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed        -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }


            base.NetworkPropertyChanged(args);


            // Subscribe to settings changed events
            if(args.NewValue is not null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed        += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }


        /// <summary>
        /// The rebuild is skipped while Network is null, because CreateDocumentContent reads
        /// Network properties throughout and only checks Output itself.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if(Network is not null)
            {
                CreateDocumentContent();
            }
        }


        /// <summary>
        /// Shared handler for both the pedestrian/person output option and the standard report MC
        /// selection, since either one changes which columns the table shows.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }


        /// <summary>
        /// Rebuilds every data cell of the annual table and its footnotes from Output and Network.
        /// It must be able to run repeatedly, so it starts by removing what the previous run added.
        /// Apart from the Output null check it expects Network and a first vehicle output row to be
        /// present.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Nothing to show without results
            if(Output == null)
            {
                return;
            }

            // Keyed by footnote marker and ordered by the default string comparer. addFootnote
            // ignores keys that are already present, so each marker appears once however many
            // times it is requested.
            var fnDict = new SortedDictionary<string, string>();
            // Set when at least one site's cost unit differs from the network's. It controls the
            // "*" marker written to RunAnnualUnitCostNote at the end.
            var spcfn  = false;
            var starFn = "*";


            // Sites whose cost unit differs from the network's get a footnote
            foreach(var networkSite in Network.NetworkSites)
            {
                // Several sites may match, but the footnote is added only once because addFootnote
                // skips existing keys.
                if(networkSite.Site.Costunit != Network.CostUnit)
                {
                    spcfn = true;
                    addFootnote(fnDict, starFn);
                }
            }


            // Remove the previous content (the first cell of each row holds the label)
            if(rowAnnualTableHeader.Cells.Count > 1)
            {
                // Index 0 holds the label cell from XAML and is kept. Without this removal, each
                // rebuild would append another full set of columns after the previous ones.
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);
            }

            // The data rows in tablerowgroupAnnual are cleared here. The header and footer rows
            // are cleared separately next to this loop.
            foreach(var row in tablerowgroupAnnual.Rows)
            {
                if(row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            if(rowAnnualFooter.Cells.Count > 1)
            {
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);
            }


            // Unit strings
            string unitString_Veh_Y    = TryFindResource("unitstring_Veh_Y")    as string;
            string unitString_VehH_Y   = TryFindResource("unitstring_VehH_Y")   as string;
            string unitString_Ped_Y    = TryFindResource("unitstring_Ped_Y")    as string;
            string unitString_PedH_Y   = TryFindResource("unitstring_PedH_Y")   as string;
            string unitString_Pers_Y   = TryFindResource("unitstring_Pers_Y")   as string;
            string unitString_PersH_Y  = TryFindResource("unitstring_PersH_Y")  as string;
            // The resource is a format string, and Network.CostUnit fills its first placeholder,
            // so the currency label follows the network's own cost unit.
            string unitString_Dollar_Y = string.Format((TryFindResource("unitstring_Dollar_Y") as string)!, Network.CostUnit);
            string unitString_Kg_Y     = TryFindResource("unitstring_Kg_Y")     as string;
            string unitString_Fuel_Y;
            string unitString_VehDistance_Y;
            string unitString_PedDistance_Y;
            string unitString_PersDistance_Y;

            // A Units value of 1 selects the gallon and mile labels. Any other value falls to the
            // litre and kilometre labels.
            if(Network.Units == 1)
            {
                unitString_Fuel_Y         = TryFindResource("unitstring_Gal_Y")      as string;
                unitString_VehDistance_Y  = TryFindResource("unitstring_VehMile_Y")  as string;
                unitString_PedDistance_Y  = TryFindResource("unitstring_PedMile_Y")  as string;
                unitString_PersDistance_Y = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                unitString_Fuel_Y         = TryFindResource("unitstring_L_Y")        as string;
                unitString_VehDistance_Y  = TryFindResource("unitstring_VehKm_Y")    as string;
                unitString_PedDistance_Y  = TryFindResource("unitstring_PedKm_Y")    as string;
                unitString_PersDistance_Y = TryFindResource("unitstring_PersKm_Y")   as string;
            }


            // Index of the first table column not yet in use. Column 0 holds labels, column 1 the
            // vehicle units and column 2 "All MCs", so 3 is the start. Each MC column adds 1, and
            // the pedestrian and person blocks add 2 each. For example, two MC columns with
            // pedestrians on and persons off give 3 + 2 + 2 = 7.
            var          sixRow    = 3;
            // Every displayed total is multiplied by this factor. For example, a total of 250 with
            // 2000 hours per year gives 500000, printed by "N0" with grouping and no decimals in
            // the current culture.
            var          hrsPerYr  = Network.HoursPerYear;
            const string linkFn1   = "1";
            // Shown in place of numbers for a movement class that has neither demand nor arrival
            // flow.
            const string missValue = "-";

            // Footnote "1" is always added. Its text has Network.HoursPerYear formatted into it
            // (see addFootnote).
            addFootnote(fnDict, linkFn1);


            //
            // First the vehicles
            //
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            // Each block below adds the same number of cells to each of the 14 rows (header, 12
            // measure rows and footer), and in the same row order. Leaving out a row in a block
            // would shift that row's later cells one column to the left.
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Veh_Y));
            rowAnnualDelay.Cells.Add(createUnitCell(unitString_VehH_Y));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitString_Veh_Y));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(unitString_VehDistance_Y));
            rowAnnualTravelTime.Cells.Add(createUnitCell(unitString_VehH_Y));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(unitString_Dollar_Y));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitString_Fuel_Y));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualNOx.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualFooter.Cells.Add(createUnitCell(""));


            // The MCs selected for this report that are present in the network
            var mcClasses = UserSettingsManager.Options_StandardReportMCs
                                               .Where(mc => mc.ReportID == 202 && mc.IsSelected)
                                               .Select(mc => mc.MC_class)
                                               .Intersect(Output.Network.IncludedMCClassesWithAllMC);

            // ... and the all MC value
            var outputNetworkVehicleAllMc = Output.Output_network_vehicles.FirstOrDefault();

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
            // Output_network_vehicles must hold at least one entry. Its first entry supplies the
            // all-MC totals, the per-class records and the generating version read further down.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((outputNetworkVehicleAllMc.DemandFlowTotal     * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createValueCell((outputNetworkVehicleAllMc.DelayControlTotal             * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((outputNetworkVehicleAllMc.StopsTotal           * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createValueCell((outputNetworkVehicleAllMc.TravelDistanceTotal  * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createValueCell((outputNetworkVehicleAllMc.TravelTimeTotal          * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createValueCell((outputNetworkVehicleAllMc.OperatingCostTotal    * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((outputNetworkVehicleAllMc.FuelConsumptionTotal* hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((outputNetworkVehicleAllMc.CarbonDioxideTotal    * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((outputNetworkVehicleAllMc.HydrocarbonsTotal      * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((outputNetworkVehicleAllMc.CarbonMonoxideTotal  * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createValueCell((outputNetworkVehicleAllMc.NoxTotal                        * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));


            // Which version generated these results (based on the first three characters)
            string generatedByVersion = outputNetworkVehicleAllMc.NetworkOutput.GeneratedByVersion;
            // The length check keeps Substring from throwing on short strings. For example,
            // "9.0.5" becomes "9.0", while "9" is compared unchanged.
            if(generatedByVersion.Length >= 3)
            {
                generatedByVersion = generatedByVersion.Substring(0, 3);
            }


            // The MC columns (not for results generated by version 9.0)
            if(generatedByVersion != "9.0")
            {
                // mcClasses is a deferred query that is evaluated here. Intersect yields the
                // selected class numbers for report 202 in settings order, without duplicates,
                // keeping only those also listed in IncludedMCClassesWithAllMC. Class 0 can pass
                // through this filter and is skipped inside the loop.
                foreach(var mcClass in mcClasses)
                {
                    // The all MC value is already shown
                    if(mcClass == 0)
                    {
                        continue;
                    }

                    // The converter's Convert method is called directly with a values array of
                    // sorted sites followed by the class, and its result is cast to string for the
                    // column header.
                    var mcNameConverter = new MCClassAndSitesToNameConverter();
                    var mcNameValues    = new object[] { Network.SortedNetworkSites, mcClass };
                    // A record for this class is expected to exist in
                    // CurrentVersionOutputNetworkVehicleMCs, because mc is dereferenced
                    // immediately below.
                    var mc              = outputNetworkVehicleAllMc.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mcClass);
                    var mcName          = (string)mcNameConverter.Convert(mcNameValues, typeof(string), true, CultureInfo.CurrentCulture);

                    rowAnnualTableHeader.Cells.Add(createTableHeaderCell(mcName, 1, TextAlignment.Right, false));

                    // The class is treated as absent only when both demand and arrival flow are
                    // zero. It then shows "0" demand and the missing-value marker for the other
                    // measures. If either flow is non-zero, all measures are printed as numbers.
                    if(mc.DemandFlowTotal == 0 && mc.ArrivalFlowTotal == 0)
                    {
                        // No flow for this MC
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0",       enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell(missValue,            enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell(missValue,   enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell(missValue,   enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell(missValue,       enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("",              enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell(missValue,    enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell(missValue,  enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell(missValue,    enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell(missValue,     enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell(missValue,   enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell(missValue,              enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("",                  enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((mc.DemandFlowTotal     * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell((mc.DelayControlTotal           * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((mc.StopsTotal         * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((mc.TravelDistanceTotal* hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell((mc.TravelTimeTotal        * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell((mc.OperatingCostTotal  * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((mc.FuelConsumptionTotal*hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((mc.CarbonDioxideTotal  * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((mc.HydrocarbonsTotal    * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((mc.CarbonMonoxideTotal* hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell((mc.NoxTotal                      * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // Each MC class adds exactly one value column. This matches the one cell per
                    // row added in either branch above.
                    sixRow++;
                }
            }


            //
            // Then the pedestrians (only where signals have running movement pedestrians and the setting is on)
            //
            Output_network_pedestrian outputNetworkPed = null;
            // Pedestrian results are fetched only when at least one site is signalised and has
            // running movement pedestrians. Otherwise outputNetworkPed stays null, and the
            // pedestrian columns are omitted even if the pedestrian output setting is on.
            if(Network.NetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds))
            {
                outputNetworkPed = Output.Output_network_pedestrians.FirstOrDefault();
            }

            // This block adds a value cell and a unit cell to each measure row, so it takes two
            // columns. The fuel and emission rows receive empty cells because no pedestrian
            // figures are shown for them.
            if(outputNetworkPed is not null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // TableHeader
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));

                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((outputNetworkPed.DemandFlowTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Ped_Y));
                rowAnnualDelay.Cells.Add(createValueCell((outputNetworkPed.DelayControlTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitString_PedH_Y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((outputNetworkPed.StopsTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitString_Ped_Y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((outputNetworkPed.TravelDistanceTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitString_PedDistance_Y));
                rowAnnualTravelTime.Cells.Add(createValueCell((outputNetworkPed.TravelTimeTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitString_PedH_Y));

                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((outputNetworkPed.OperatingCostTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitString_Dollar_Y));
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

                // Two columns were added (value and unit), matching the width accounting explained
                // at sixRow's declaration.
                sixRow += 2;
            }


            //
            // ... And finally the persons (only if the setting is on)
            //
            var outputNetworkPerson = Output.Output_network_persons.FirstOrDefault();

            // Unlike the pedestrian block, this one depends only on a person output record
            // existing and the person output setting being on. It does not check the type of any
            // site.
            if(outputNetworkPerson != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // TableHeader
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((outputNetworkPerson!.DemandFlowTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Pers_Y));

                rowAnnualDelay.Cells.Add(createValueCell((outputNetworkPerson.DelayControlTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitString_PersH_Y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((outputNetworkPerson.StopsTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitString_Pers_Y));

                rowAnnualTravelDistance.Cells.Add(createValueCell((outputNetworkPerson.TravelDistanceTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitString_PersDistance_Y));
                rowAnnualTravelTime.Cells.Add(createValueCell((outputNetworkPerson.TravelTimeTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitString_PersH_Y));

                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));

                rowAnnualOperatingCost.Cells.Add(createValueCell((outputNetworkPerson.OperatingCostTotal * hrsPerYr).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitString_Dollar_Y));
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

                // Two more columns are used, for the person values and their units.
                sixRow += 2;
            }


            // Used columns size to their content, unused ones collapse
            for(var i = 2; i < sixRow; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Columns from sixRow through 18 get zero width so they collapse. Column 19 is then
            // fixed at width 5. tableAnnual therefore needs at least 20 columns, or ElementAt
            // throws.
            for(var i = sixRow; i <= 18; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
            }

            ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);


            // Determine whether to add footnotes
            bool footnotesVisible;
            // A report template fragment's own setting takes precedence and its nullable
            // FootnotesVisible must hold a value. Otherwise the standard report settings must
            // contain report 202 with fragment 20202, because both FirstOrDefault results are
            // dereferenced.
            if(UserRepTemplateReportFragment is not null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                                                      .FirstOrDefault(s => s.ReportID == 202)
                                                      .StandardReportFragmentSettings
                                                      .FirstOrDefault(s => s.ReportFragmentID == 20202)
                                                      .FootnotesVisible;
            }


            // Remove previous footnotes and add new
            tablerowgroupAnnualSpecialFootNote.Rows.Clear();

            // The footnote rows are cleared on every rebuild before this check, so turning
            // footnotes off also removes those shown previously.
            if(footnotesVisible)
            {
                // At this point fnDict always holds "1", and holds "*" only when some site's cost
                // unit differs from the network's.
                PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, fnDict);
            }


            // The asterisk next to the unit cost note is shown exactly when the "*" footnote was
            // collected above.
            RunAnnualUnitCostNote.Text = spcfn ? "*" : "";
        }


        /// <summary>
        /// Adds a footnote text under key and keeps the first text added for any key. The "*" key
        /// uses the general network summary footnote resource as it stands. Any other key uses the
        /// annual footnote resource, with Network.HoursPerYear formatted into its first
        /// placeholder. For example, key "1" reads "reportNetworkSummaryAnnualFootnote_1".
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if(fnDict.ContainsKey(key))
            {
                return;
            }

            switch (key)
            {
                case "*":
                    fnDict.Add(key, TryFindResource($"reportNetworkSummaryFootnote_{key}") as string);
                    break;
                default:
                    fnDict.Add(key, string.Format((TryFindResource($"reportNetworkSummaryAnnualFootnote_{key}") as string)!, Network.HoursPerYear));
                    break;
            }
        }
    }
}
