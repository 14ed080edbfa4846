/*
 * Builds the annual network summary table of a report document. It takes network totals from the
 * output, multiplies them by the network's hours per year and writes them as columns of cells into
 * table rows declared in markup. Each rebuild runs through CreateDocumentContent, which strips the
 * cells a previous run added and picks unit labels for the network's unit system. It then writes a
 * unit column and an all-classes column, one column per selected movement class, and optional
 * pedestrian and person blocks, and finally sizes the table columns and fills the footnotes. The
 * property-change overrides keep the document subscribed to two settings events on
 * UserSettingsManager, and those events trigger the same rebuild.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Documents;
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;

    public partial class AssignNetworkSummaryAnnualFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Only loads the markup, which declares the rows, the columns and the label cell that each
        /// row keeps across rebuilds.
        /// </summary>
        public AssignNetworkSummaryAnnualFlowDoc() { InitializeComponent(); }

        #region Protected methods (overrides the base parent)
        /// <summary>
        /// Moves the two settings-event subscriptions from the old network value to the new one.
        /// Handlers are removed when a previous value existed and added when the new value is
        /// non-null, so setting the network to null leaves these handlers detached. Swapping one
        /// network for another removes and re-adds the same pair rather than stacking a second pair
        /// from this method.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }

            // The base call runs between the detach and attach steps, so this method's handlers
            // are not attached while the base class processes the change.
            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            }
        }

        /// <summary>
        /// Uses the same detach-then-attach pattern as the network override, keyed on the
        /// assignment scheme value. Both events go to a single handler that rebuilds the table.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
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
        /// CreateDocumentContent reads footnote visibility from UserRepTemplateReportFragment, so
        /// the table is rebuilt after the base class has taken the new value.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// Shared handler for the pedestrian/person output option and the standard-report
        /// movement-class selection. Both change which columns CreateDocumentContent writes, so the
        /// whole table is rebuilt.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Rebuilds the whole table in place, and the order of steps matters. Old cells are removed
        /// first, and the unit column and the All MCs column go in before any per-class column.
        /// colIndex is counted as columns are appended, so the width loops at the end can show the
        /// filled columns and collapse the rest. Each data row gets one cell per column, with
        /// blanks for separators, the footer and measures a block lacks, so row lengths stay
        /// aligned.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Without both an output and an assignment scheme there is nothing to read, so the
            // table keeps whatever cells it already has.
            if (Output == null || AssignScheme == null)
            {
                return;
            }

            Network network = AssignScheme.Network;
            // Collects the footnotes for this run, keyed by marker. The sorted dictionary orders
            // them by key with the default string comparer before PopulateFootnotes prints them at
            // the end.
            SortedDictionary<string, string> footnoteDict = new SortedDictionary<string, string>();

            bool hasDifferentCostUnit = false;

            // Any site whose cost unit differs from the network's sets the flag and requests the
            // "*" footnote. The loop does not stop early, and addFootnote ignores repeated keys,
            // so three such sites still give one footnote.
            foreach (NetworkSite networkSite in network.NetworkSites)
            {
                if (networkSite.Site.Costunit != network.CostUnit)
                {
                    hasDifferentCostUnit = true;
                    addFootnote(footnoteDict, "*");
                }
            }

            // clear the cells added by a previous run
            if (rowAnnualTableHeader.Cells.Count > 1)
            {
                // Cell 0 of each row is kept and only cells from index 1 on are removed. Without
                // this, a second run would append a second set of columns after the first.
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);
            }

            // Rows in the annual row group are trimmed the same way; the header and footer rows
            // are trimmed on their own.
            foreach (TableRow row in tablerowgroupAnnual.Rows)
            {
                if (row.Cells.Count > 1)
                {
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);
                }
            }

            if (rowAnnualFooter.Cells.Count > 1)
            {
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);
            }

            // units cells
            string unitString_Veh = (string)TryFindResource("unitstring_Veh");
            string unitString_Per_Veh = (string)TryFindResource("unitstring_Per_Veh");
            string unitString_Veh_H = (string)TryFindResource("unitstring_Veh_H");
            string unitString_VehH_H = (string)TryFindResource("unitstring_VehH_H");

            string unitString_Veh_Y = (string)TryFindResource("unitstring_Veh_Y");
            string unitString_VehH_Y = (string)TryFindResource("unitstring_VehH_Y");
            // The per-year distance strings for vehicles, pedestrians and persons, and the
            // per-year fuel string, start as null. Both branches of the unit-system check below
            // then assign them.
            string unitString_VehMile_Y = null;

            string unitString_Per_Ped = (string)TryFindResource("unitstring_Per_Ped");
            string unitString_Ped_H = (string)TryFindResource("unitstring_Ped_H");
            string unitString_PedH_H = (string)TryFindResource("unitstring_PedH_H");

            string unitString_Ped_Y = (string)TryFindResource("unitstring_Ped_Y");
            string unitString_PedH_Y = (string)TryFindResource("unitstring_PedH_Y");
            string unitString_PedMile_Y = null;

            string unitString_Per_Pers = (string)TryFindResource("unitstring_Per_Pers");
            string unitString_Pers_H = (string)TryFindResource("unitstring_Pers_H");
            string unitString_PersH_H = (string)TryFindResource("unitstring_PersH_H");

            string unitString_Pers_Y = (string)TryFindResource("unitstring_Pers_Y");
            string unitString_PersH_Y = (string)TryFindResource("unitstring_PersH_Y");
            string unitString_PersMile_Y = null;

            string unitString_Sec = (string)TryFindResource("unitstring_Sec");
            string unitString_Percentage = (string)TryFindResource("unitstring_Percentage");
            // The cost labels are format strings whose placeholder is filled with
            // network.CostUnit, so the currency label follows the network setting rather than
            // being fixed in the resource.
            string unitString_Dollar_H = string.Format(TryFindResource("unitstring_Dollar_H") as string, network.CostUnit);
            string unitString_Kg_H = (string)TryFindResource("unitstring_Kg_H");
            string unitString_Dollar_Y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, network.CostUnit);
            string unitString_Kg_Y = (string)TryFindResource("unitstring_Kg_Y");
            string unitString_Gal_Y = null;

            string unitString_Length;
            string unitString_Speed;
            string unitString_Fuel_H;
            string unitString_VehMile_H;
            string unitString_PedMile_H;
            string unitString_PersMile_H;
            string unitString_FuelEconomy;
            string unitString_Distance_Y;
            string unitString_Delay_Distance;
            string unitString_Stops_Distance;
            string unitString_Cost_Distance;
            string unitString_Fuel_Distance;
            string unitString_Emission_Distance;

            // A Units value of 1 selects the feet, miles-per-hour and gallons resources. Any other
            // value falls to the metre, kilometre and litre set.
            if (network.Units == 1)
            {
                unitString_Length = (string)TryFindResource("unitstring_Ft");
                unitString_Speed = (string)TryFindResource("unitstring_Mph");
                unitString_Fuel_H = (string)TryFindResource("unitstring_Gal_H");
                unitString_VehMile_H = (string)TryFindResource("unitstring_VehMile_H");
                unitString_PedMile_H = (string)TryFindResource("unitstring_PedMile_H");
                unitString_PersMile_H = (string)TryFindResource("unitstring_PersMile_H");

                unitString_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_us");

                unitString_Distance_Y = (string)TryFindResource("unitstring_Mi_Y");
                unitString_Gal_Y = (string)TryFindResource("unitstring_Gal_Y");
                unitString_VehMile_Y = (string)TryFindResource("unitstring_VehMile_Y");
                unitString_PedMile_Y = (string)TryFindResource("unitstring_PedMile_Y");
                unitString_PersMile_Y = (string)TryFindResource("unitstring_PersMile_Y");

                unitString_Delay_Distance = (string)TryFindResource("unitstring_sec_mi");
                unitString_Stops_Distance = (string)TryFindResource("unitstring_pMi");
                unitString_Cost_Distance = string.Format(TryFindResource("unitstring_dollar_mi") as string, network.CostUnit);
                unitString_Fuel_Distance = (string)TryFindResource("unitstring_gal_mi");
                unitString_Emission_Distance = (string)TryFindResource("unitstring_g_mi");
            }
            else
            {
                unitString_Length = (string)TryFindResource("unitstring_M");
                unitString_Speed = (string)TryFindResource("unitstring_Km_H");
                unitString_Fuel_H = (string)TryFindResource("unitstring_L_H");
                unitString_VehMile_H = (string)TryFindResource("unitstring_VehKm_H");
                unitString_PedMile_H = (string)TryFindResource("unitstring_PedKm_H");
                unitString_PersMile_H = (string)TryFindResource("unitstring_PersKm_H");

                unitString_FuelEconomy = (string)TryFindResource("unitstring_FuelEconomy_metric");

                unitString_Distance_Y = (string)TryFindResource("unitstring_Km_Y");
                unitString_Gal_Y = (string)TryFindResource("unitstring_L_Y");
                unitString_VehMile_Y = (string)TryFindResource("unitstring_VehKm_Y");
                unitString_PedMile_Y = (string)TryFindResource("unitstring_PedKm_Y");
                unitString_PersMile_Y = (string)TryFindResource("unitstring_PersKm_Y");

                unitString_Delay_Distance = (string)TryFindResource("unitstring_sec_km");
                unitString_Stops_Distance = (string)TryFindResource("unitstring_pKm");
                unitString_Cost_Distance = string.Format(TryFindResource("unitstring_dollar_km") as string, network.CostUnit);
                unitString_Fuel_Distance = (string)TryFindResource("unitstring_mL_km");
                unitString_Emission_Distance = (string)TryFindResource("unitstring_g_km");
            }

            // Counts the table columns written so far. It starts at 3 to cover the kept label
            // cell, the unit column and the All MCs column. Each shown movement class adds 1, and
            // each pedestrian or person block adds 2 (value plus unit); for example, two classes
            // plus pedestrians give 3 + 2 + 2 = 7.
            int colIndex = 3;
            // Every printed total is multiplied by this factor and formatted with "N0", a
            // culture-formatted number with no decimals. For example, a demand total of 1,200 with
            // 3,000 hours per year prints as 3,600,000, and a product of 12.6 would print as 13.
            float hourFactor = network.HoursPerYear;

            // Footnote "1" is requested on every run; its text is a resource format string filled
            // with the network's hours per year.
            addFootnote(footnoteDict, "1");

            // The first appended column carries the "Vehicles:" heading and, in the data rows, the
            // per-year unit label of each measure. The separator and footer rows get empty unit
            // cells so every row has the same length.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Veh_Y));
            rowAnnualDelay.Cells.Add(createUnitCell(unitString_VehH_Y));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitString_Veh_Y));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(unitString_VehMile_Y));
            rowAnnualTravelTime.Cells.Add(createUnitCell(unitString_VehH_Y));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(unitString_Dollar_Y));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitString_Gal_Y));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualNOx.Cells.Add(createUnitCell(unitString_Kg_Y));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            #region all movement classes
            // Keeps the movement-class options that are ticked for report 202 and projects them to
            // their class numbers. Entries for other report IDs are dropped whatever their
            // selection state.
            var selectedMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc =>
            {
                if (mc.ReportID.Equals(202))
                {
                    return mc.IsSelected;
                }
                return false;
            }).Select(mc => mc.MC_class);

            var reportMCs = Output.AssignScheme.Network.IncludedMCClassesWithAllMC;

            // Only classes that are both selected and included in the network get a column.
            // Intersect also drops duplicates and keeps the order of the selected list. The query
            // is deferred and runs only when the loop below enumerates it.
            var showMCs = selectedMCs.Intersect(reportMCs);

            // The first vehicle output record supplies the all-classes totals. It also holds the
            // per-class records that the loop below searches.
            var mc_total = Output.Output_network_vehicles.FirstOrDefault();
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
            // The All MCs column prints the totals record directly. The separator and footer rows
            // get empty value cells to keep the row lengths equal.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((mc_total.DemandFlowTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createValueCell((mc_total.DelayControlTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((mc_total.StopsTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createValueCell((mc_total.TravelDistanceTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createValueCell((mc_total.TravelTimeTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createValueCell((mc_total.OperatingCostTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((mc_total.FuelConsumptionTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((mc_total.CarbonDioxideTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((mc_total.HydrocarbonsTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((mc_total.CarbonMonoxideTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createValueCell((mc_total.NoxTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            #endregion

            // Takes the first three characters of the version string that generated the output, or
            // the whole string if it is shorter. A two-character string is kept whole, which keeps
            // Substring from throwing on short input.
            string versionPrefix = Output.GeneratedByVersion.Length >= 3 ? Output.GeneratedByVersion.Substring(0, 3) : Output.GeneratedByVersion;

            // This placeholder stands in for every measure except demand when a class has neither
            // demand nor arrivals.
            string naString = "-";

            #region vehicle movement classes
            // Outputs whose version prefix equals "9.0" get no per-class columns, so colIndex
            // stays at 3 for the vehicle part.
            if (versionPrefix != "9.0")
            {
                foreach (int mc in showMCs)
                {
                    // Class 0 gets no column of its own here; the All MCs column above already
                    // comes from mc_total.
                    if (mc == 0)
                    {
                        continue;
                    }

                    // The converter builds the column heading from the sorted network sites and
                    // the class number, with true passed as its parameter argument.
                    MCClassAndSitesToNameConverter converter = new MCClassAndSitesToNameConverter();

                    object[] values = new object[] { network.SortedNetworkSites, mc };

                    // The class record is matched by MC_class within the current-version per-class
                    // list of the totals record.
                    var v = mc_total.CurrentVersionOutputNetworkVehicleMCs.FirstOrDefault(o => o.MC_class == mc);

                    // A class with zero demand and zero arrivals shows "0" for demand and the dash
                    // for every other measure. If either total is non-zero, the else branch prints
                    // every scaled value, zeros included.
                    if (v.DemandFlowTotal == 0 && v.ArrivalFlowTotal == 0)
                    {
                        rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(values, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell(naString, enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(values, typeof(string), true, CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((v.DemandFlowTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell((v.DelayControlTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((v.StopsTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((v.TravelDistanceTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell((v.TravelTimeTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell((v.OperatingCostTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((v.FuelConsumptionTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((v.CarbonDioxideTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((v.HydrocarbonsTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((v.CarbonMonoxideTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell((v.NoxTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    }

                    // Each shown class uses one column, whichever branch ran.
                    colIndex++;
                }
            }
            #endregion

            Output_network_pedestrian pedestrian = null;

            // Pedestrian output is only looked for when some site is signalised and has running
            // movement pedestrians. Otherwise pedestrian stays null and the block below is
            // skipped, even if the output holds pedestrian records.
            if (network.NetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds))
            {
                pedestrian = Output.Output_network_pedestrians.FirstOrDefault();
            }

            // The block also needs the pedestrian output option to be on. Pedestrians get their
            // own unit labels in a second cell per row. Only demand, delay, stops, distance, time
            // and cost are printed for them, so the fuel and emission rows get blank value and
            // unit cells.
            if (pedestrian != null && UserSettingsManager.Options_Interface.IsPedOutput)
            {
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPedestrians") as string));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((pedestrian.DemandFlowTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Ped_Y));
                rowAnnualDelay.Cells.Add(createValueCell((pedestrian.DelayControlTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitString_PedH_Y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((pedestrian.StopsTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitString_Ped_Y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((pedestrian.TravelDistanceTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitString_PedMile_Y));
                rowAnnualTravelTime.Cells.Add(createValueCell((pedestrian.TravelTimeTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitString_PedH_Y));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((pedestrian.OperatingCostTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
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
                // The pedestrian block uses two columns, value and unit.
                colIndex += 2;
            }

            // Unlike pedestrians, person output is taken without any site check. FirstOrDefault
            // gives null when there are no person records, and that skips the block.
            Output_network_person person = Output.Output_network_persons.FirstOrDefault();

            // The person block mirrors the pedestrian block: two cells per row and blank fuel and
            // emission cells. It needs the person output and the interface option.
            if (person != null && UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportNetworkSummaryPersons") as string));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((person.DemandFlowTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitString_Pers_Y));
                rowAnnualDelay.Cells.Add(createValueCell((person.DelayControlTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitString_PersH_Y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((person.StopsTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitString_Pers_Y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((person.TravelDistanceTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitString_PersMile_Y));
                rowAnnualTravelTime.Cells.Add(createValueCell((person.TravelTimeTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitString_PersH_Y));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((person.OperatingCostTotal * hourFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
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
                // The person block takes the same two-column step, so with both blocks shown
                // colIndex rises by 4.
                colIndex += 2;
            }

            // show the used columns, hide the rest
            for (int i = 2; i < colIndex; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
            }

            // Columns from colIndex up to index 18 get zero width, hiding slots that received no
            // cells in this run. For example, with colIndex 7, columns 2 to 6 size to their
            // content and columns 7 to 18 collapse. Column 19 then gets a fixed width of 5
            // whatever was written.
            for (int i = colIndex; i <= 18; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(i)).PreferredWidth = new GridLength(0);
            }

            ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);

            // When a user report template fragment is present, it decides footnote visibility;
            // otherwise the standard report settings decide. In each branch the footnote rows are
            // cleared first, so a rebuild never stacks a second set, and they are refilled only
            // when footnotes are visible.
            if (UserRepTemplateReportFragment != null)
            {
                if (UserRepTemplateReportFragment.FootnotesVisible.Value)
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnoteDict);
                }
                else
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }
            else
            {
                // Takes the first settings entry with report ID 202 and, within it, the first
                // fragment with ID 20202.
                if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 202).
                    StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 20202).FootnotesVisible)
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                    PopulateFootnotes(tablerowgroupAnnualSpecialFootNote, footnoteDict);
                }
                else
                {
                    tablerowgroupAnnualSpecialFootNote.Rows.Clear();
                }
            }

            // The cost-unit marker run is set to "*" when any site's cost unit differed from the
            // network's and emptied otherwise. That way a rebuild after the units agree clears a
            // marker left by an earlier run.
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
        /// Stores a footnote text under a key only once. Later calls with the same key return
        /// without touching the dictionary, which keeps SortedDictionary.Add from throwing on a
        /// duplicate key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
            {
                return;
            }

            // The "*" key reads the network-summary footnote resource named after it, unchanged.
            // Every other key reads an annual footnote resource named after the key and fills its
            // placeholder with Network.HoursPerYear; for example, key "1" reads
            // "reportNetworkSummaryAnnualFootnote_1".
            if (key == "*")
            {
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkSummaryFootnote_{0}", key)) as string);
            }
            else
            {
                fnDict.Add(key, string.Format(TryFindResource(string.Format("reportNetworkSummaryAnnualFootnote_{0}", key)) as string, Network.HoursPerYear));
            }
        }
        #endregion
    }
}
