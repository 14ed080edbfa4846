/*
 * Builds the annual-totals table of a network site's summary report and rebuilds it whenever the
 * scheme, the report template fragment or the relevant user options change. CreateDocumentContent
 * does every rebuild. It trims each table row back to its label cell, then appends a vehicle unit
 * column and an "All MCs" column. After those come one column per selected movement class and
 * optional pedestrian and person value/unit pairs, all scaled from hourly figures to yearly ones
 * by the network's hours per year. It then sizes the table's columns to the number filled and
 * refills the footnote row group, which stays empty when footnotes are switched off.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteIntersectionSummaryAnnualFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteIntersectionSummaryAnnualFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// 
        public AssignNetworkSiteIntersectionSummaryAnnualFlowDoc()
        {
            // Builds the element tree declared in markup; the table rows, columns and paragraph
            // used by the other methods exist only after this call.
            InitializeComponent();
        }

        /// <summary>
        /// Moves the two option-change subscriptions from the old scheme to the new one; both
        /// events go to the same handler, which rebuilds the table.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Removing the handlers before resubscribing for a new scheme keeps a scheme swap from
            // attaching a second copy, which would rebuild the table twice per option change. The
            // events are reached through the UserSettingsManager class, so while subscribed they
            // keep this document reachable.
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
        /// Rebuilds after the base handler so that the new template fragment is in place when
        /// CreateDocumentContent reads its footnote setting at the end.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Only restyles the annual row background and paragraph from the base helpers; cell
        /// contents are left as they are until the next rebuild.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            trAnnual.Background = GetSiteOutputOptionBrush();
            paraAnnual.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            // Returns without touching the table while any of the three inputs is missing, so
            // cells from an earlier build remain on screen.
            if (AssignScheme == null || NetworkSite == null || SiteOutput == null) return;

            SI.Data.Site site = NetworkSite.Site;
            // Add footnotes to this dictionary when necessary
            SortedDictionary<string, string> fnDictionary = new SortedDictionary<string, string>();

            // Remove cells of previous output

            if (rowAnnualTableHeader.Cells.Count > 1) rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);

            // Every row, header and footer included, keeps only its first cell (the row label) and
            // loses all cells after it, so each rebuild replaces columns instead of appending to
            // the previous ones.
            foreach (TableRow tr in tablerowgroupAnnual.Rows)
            {
                if (tr.Cells.Count > 1) tr.Cells.RemoveRange(1, tr.Cells.Count - 1);
            }

            if (rowAnnualFooter.Cells.Count > 1) rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);

            // The first vehicle record is taken as the site total; the All MCs column and every
            // per-class lookup below are drawn from it.
            Output_site_vehicle site_vehicle_total = SiteOutput.Output_site_vehicles.FirstOrDefault();

            // Get pedestrian results, if required

            Output_site_pedestrian site_pedestrian_total = null;
            // Pedestrian totals are read only when IsSignals and HasRunningMovementPeds are true
            // and HasZebraMovementPedsOnly is false; otherwise site_pedestrian_total stays null
            // and the pedestrian columns are left out even if pedestrian output is switched on.
            if (NetworkSite.Site.IsSignals && NetworkSite.Site.HasRunningMovementPeds && !NetworkSite.Site.HasZebraMovementPedsOnly)
            {
                site_pedestrian_total = SiteOutput.Output_site_pedestrians.FirstOrDefault();
            }

            // Get person results

            Output_site_person site_person_total = SiteOutput.Output_site_persons.FirstOrDefault();

            // Unit strings

            string vehYear = TryFindResource("unitstring_Veh_Y") as string;
            string vehhYear = TryFindResource("unitstring_VehH_Y") as string;
            string vehkmYear;
            string pedYear = TryFindResource("unitstring_Ped_Y") as string;
            string pedhYear = TryFindResource("unitstring_PedH_Y") as string;
            string pedkmYear;
            string persYear = TryFindResource("unitstring_Pers_Y") as string;
            string perHYear = TryFindResource("unitstring_PersH_Y") as string;
            string perkmYear;
            // The cost unit resource is a format string whose placeholder receives
            // Network.CostUnit.
            string dollarYear = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
            string kgYear = TryFindResource("unitstring_Kg_Y") as string;
            string lYear = null;

            // A Units value of 1 selects the mile and gallon strings; any other value selects the
            // kilometre and litre strings, which then label the distance and fuel rows.
            if (site.Units == 1)
            {
                // Imperial units
                lYear = TryFindResource("unitstring_Gal_Y") as string;
                vehkmYear = TryFindResource("unitstring_VehMile_Y") as string;
                pedkmYear = TryFindResource("unitstring_PedMile_Y") as string;
                perkmYear = TryFindResource("unitstring_PersMile_Y") as string;
            }
            else
            {
                lYear = TryFindResource("unitstring_L_Y") as string;
                vehkmYear = TryFindResource("unitstring_VehKm_Y") as string;
                pedkmYear = TryFindResource("unitstring_PedKm_Y") as string;
                perkmYear = TryFindResource("unitstring_PersKm_Y") as string;
            }

            // Initialise column for output

            int currentColVehicles = 3;

            // Vehicles

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));

            // Each measure row gets its vehicle unit cell at index 1, under the "Vehicles:" header
            // cell; the separator and footer rows get empty cells so that every row keeps the same
            // column count as the header.
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(vehYear));

            rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(vehYear));

            rowAnnualDelay.Cells.Add(createUnitCell(vehhYear));

            rowAnnualEffectiveStops.Cells.Add(createUnitCell(vehYear));

            rowAnnualTravelDistance.Cells.Add(createUnitCell(vehkmYear));

            rowAnnualTravelTime.Cells.Add(createUnitCell(vehhYear));

            rowAnnualSeparator1.Cells.Add(createUnitCell(""));

            rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYear));

            rowAnnualFuelConsumption.Cells.Add(createUnitCell(lYear));

            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(kgYear));

            rowAnnualHydrocarbons.Cells.Add(createUnitCell(kgYear));

            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(kgYear));

            rowAnnualNOx.Cells.Add(createUnitCell(kgYear));

            rowAnnualFooter.Cells.Add(createUnitCell(""));

            // Include only chosen standard report measures of effectiveness

            var mcList = from mc in UserSettingsManager.Options_StandardReportMCs
                         where mc.ReportID == 107 && mc.IsSelected
                         select mc.MC_class;

            // The Intersect below keeps the order of the user's measure list and drops repeats, so
            // class columns follow the order of Options_StandardReportMCs. A class selected for
            // report 107 but not included at the site gets no column. Neither query runs until the
            // class loop enumerates it.
            var mcitems = from m in site.IncludedMovementClassesWithAllMC
                          select m.MC_class;

            // List of movement classes with either data or ID>8

            IEnumerable<int> mcSelected = mcList.Intersect(mcitems);

            // Hours per year

            int hrsPerYear = (int)NetworkSite.Network.HoursPerYear;

            // Footnote for annual

            addFootnote(fnDictionary, "1");

            // All MCs

            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
            // Each annual value is the hourly figure times hrsPerYear, which is HoursPerYear cast
            // to int and so truncated: with HoursPerYear 500.7 and Flow_total 1200, the cell shows
            // 600,000, since N0 gives group separators and no decimals in the current culture.
            // This column is index 2, which is why currentColVehicles starts at 3.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((site_vehicle_total.Flow_total * hrsPerYear).ToString("N0")));
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((site_vehicle_total.Flow_total_capconstr * hrsPerYear).ToString("N0")));
            rowAnnualDelay.Cells.Add(createValueCell((site_vehicle_total.Delay_control_total * hrsPerYear).ToString("N0")));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((site_vehicle_total.Stops_total * hrsPerYear).ToString("N0")));
            rowAnnualTravelDistance.Cells.Add(createValueCell((site_vehicle_total.Travel_distance_total * hrsPerYear).ToString("N0")));
            rowAnnualTravelTime.Cells.Add(createValueCell((site_vehicle_total.Travel_time_total * hrsPerYear).ToString("N0")));
            rowAnnualSeparator1.Cells.Add(createValueCell("")); //separator
            rowAnnualOperatingCost.Cells.Add(createValueCell((site_vehicle_total.Operating_cost_total * hrsPerYear).ToString("N0")));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((site_vehicle_total.Fuel_consumption_total * hrsPerYear).ToString("N0")));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((site_vehicle_total.Carbon_dioxide_total * hrsPerYear).ToString("N0")));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((site_vehicle_total.Hydrocarbons_total * hrsPerYear).ToString("N0")));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((site_vehicle_total.Carbon_monoxide_total * hrsPerYear).ToString("N0")));
            rowAnnualNOx.Cells.Add(createValueCell((site_vehicle_total.Nox_total * hrsPerYear).ToString("N0")));
            rowAnnualFooter.Cells.Add(createValueCell(""));

            // Movement class columns are omitted for output generated by version 9.0

            string generatedByVersion = SiteOutput.GeneratedByVersion.Length >= 3
                ? SiteOutput.GeneratedByVersion.Substring(0, 3)
                : SiteOutput.GeneratedByVersion;
            string notApplic = "-";

            // A version string of three or more characters is cut to its first three, so any value
            // beginning with "9.0" skips the class columns; a shorter string is compared whole.
            if (generatedByVersion != "9.0")
            {
                // MCs only

                foreach (int mc in mcSelected)
                {
                    // Class 0 never gets a column of its own; the All MCs column above already
                    // comes from site_vehicle_total.
                    if (mc == 0) continue;

                    // The column heading comes from this converter, given a one-element list
                    // holding the current network site and the class number; a new converter is
                    // created for each class.
                    var MCClasstoNameConverter = new MCClassAndSitesToNameConverter();
                    object[] MCClasstoNameValues = new object[2];
                    IEnumerable<NetworkSite> nwSites = new List<NetworkSite>() { NetworkSite };
                    MCClasstoNameValues[0] = nwSites;
                    MCClasstoNameValues[1] = mc;

                    rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)MCClasstoNameConverter.Convert(MCClasstoNameValues, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                    // Per-class figures are found by matching MC_class in the site total's
                    // CurrentVersionOutputSiteVehicleMCs.
                    Output_site_vehicle_mc site_vehicle_mc = site_vehicle_total.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);
                    // When both demand and arrival flow are zero, the two flow rows show "0" and
                    // every other measure shows "-". A cell is still added to every row so each
                    // row stays as wide as the header.
                    if (site_vehicle_mc.Flow_total != 0 || site_vehicle_mc.Flow_total_capconstr != 0)
                    {
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((site_vehicle_mc.Flow_total * hrsPerYear).ToString("N0")));
                        rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell((site_vehicle_mc.Flow_total_capconstr * hrsPerYear).ToString("N0")));
                        rowAnnualDelay.Cells.Add(createValueCell((site_vehicle_mc.Delay_control_total * hrsPerYear).ToString("N0")));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((site_vehicle_mc.Stops_total * hrsPerYear).ToString("N0")));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((site_vehicle_mc.Travel_distance_total * hrsPerYear).ToString("N0")));
                        rowAnnualTravelTime.Cells.Add(createValueCell((site_vehicle_mc.Travel_time_total * hrsPerYear).ToString("N0")));
                        rowAnnualSeparator1.Cells.Add(createValueCell("")); //separator
                        rowAnnualOperatingCost.Cells.Add(createValueCell((site_vehicle_mc.Operating_cost_total * hrsPerYear).ToString("N0")));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((site_vehicle_mc.Fuel_consumption_total * hrsPerYear).ToString("N0")));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((site_vehicle_mc.Carbon_dioxide_total * hrsPerYear).ToString("N0")));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((site_vehicle_mc.Hydrocarbons_total * hrsPerYear).ToString("N0")));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((site_vehicle_mc.Carbon_monoxide_total * hrsPerYear).ToString("N0")));
                        rowAnnualNOx.Cells.Add(createValueCell((site_vehicle_mc.Nox_total * hrsPerYear).ToString("N0")));
                    }
                    else
                    {
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0"));
                        rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell("0"));
                        rowAnnualDelay.Cells.Add(createValueCell(notApplic));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell(notApplic));
                        rowAnnualTravelDistance.Cells.Add(createValueCell(notApplic));
                        rowAnnualTravelTime.Cells.Add(createValueCell(notApplic));
                        rowAnnualSeparator1.Cells.Add(createValueCell("")); //separator
                        rowAnnualOperatingCost.Cells.Add(createValueCell(notApplic));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell(notApplic));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell(notApplic));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell(notApplic));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell(notApplic));
                        rowAnnualNOx.Cells.Add(createValueCell(notApplic));
                    }

                    rowAnnualFooter.Cells.Add(createValueCell(""));

                    // One column per class, so currentColVehicles always holds the index of the
                    // next free column.
                    currentColVehicles++;
                }
            }

            // Pedestrians

            if (site_pedestrian_total != null
                && AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsPedOutput)
            {
                // Runs only if pedestrian totals were read above and the pedestrian output option
                // is on. Every row gets a value cell plus its own unit cell, so this block fills
                // two columns; the arrival flow, fuel and emission rows get blank pairs.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPedestrians") as string));

                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((site_pedestrian_total.Demand_flow_total * hrsPerYear).ToString("N0")));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(pedYear));

                rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(""));
                rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(""));

                rowAnnualDelay.Cells.Add(createValueCell((site_pedestrian_total.Delay_control_total * hrsPerYear).ToString("N0")));
                rowAnnualDelay.Cells.Add(createUnitCell(pedhYear));

                rowAnnualEffectiveStops.Cells.Add(createValueCell((site_pedestrian_total.Stops_total * hrsPerYear).ToString("N0")));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(pedYear));

                rowAnnualTravelDistance.Cells.Add(createValueCell((site_pedestrian_total.Travel_distance_total * hrsPerYear).ToString("N0")));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(pedkmYear));

                rowAnnualTravelTime.Cells.Add(createValueCell((site_pedestrian_total.Travel_time_total * hrsPerYear).ToString("N0")));
                rowAnnualTravelTime.Cells.Add(createUnitCell(pedhYear));

                rowAnnualSeparator1.Cells.Add(createValueCell("")); //separator
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));

                rowAnnualOperatingCost.Cells.Add(createValueCell((site_pedestrian_total.Operating_cost_total * hrsPerYear).ToString("N0")));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYear));

                rowAnnualFuelConsumption.Cells.Add(createValueCell("")); //n.a.
                rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));

                rowAnnualCarbonDioxide.Cells.Add(createValueCell("")); //n.a.
                rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));

                rowAnnualHydrocarbons.Cells.Add(createValueCell("")); //n.a.
                rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));

                rowAnnualCarbonMonoxide.Cells.Add(createValueCell("")); //n.a.
                rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));

                rowAnnualNOx.Cells.Add(createValueCell("")); //n.a.
                rowAnnualNOx.Cells.Add(createUnitCell(""));

                rowAnnualFooter.Cells.Add(createValueCell("")); //n.a.
                rowAnnualFooter.Cells.Add(createUnitCell(""));

                // Advances by two because the pedestrian block added a value column and a unit
                // column.
                currentColVehicles += 2;
            }

            // Persons

            if (AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.IsPersonOutput)
            {
                // Uses the same two-column value/unit layout as the pedestrian block, but depends
                // only on the IsPersonOutput option.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPersons") as string));

                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((site_person_total.Demand_flow_total * hrsPerYear).ToString("N0")));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(persYear));

                rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(""));
                rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(""));

                rowAnnualDelay.Cells.Add(createValueCell((site_person_total.Delay_control_total * hrsPerYear).ToString("N0")));
                rowAnnualDelay.Cells.Add(createUnitCell(perHYear));

                rowAnnualEffectiveStops.Cells.Add(createValueCell((site_person_total.Stops_total * hrsPerYear).ToString("N0")));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(persYear));

                rowAnnualTravelDistance.Cells.Add(createValueCell((site_person_total.Travel_distance_total * hrsPerYear).ToString("N0")));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(perkmYear));

                rowAnnualTravelTime.Cells.Add(createValueCell((site_person_total.Travel_time_total * hrsPerYear).ToString("N0")));
                rowAnnualTravelTime.Cells.Add(createUnitCell(perHYear));

                rowAnnualSeparator1.Cells.Add(createValueCell("")); //separator
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));

                rowAnnualOperatingCost.Cells.Add(createValueCell((site_person_total.Operating_cost_total * hrsPerYear).ToString("N0")));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYear));

                rowAnnualFuelConsumption.Cells.Add(createValueCell("")); //n.a.
                rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));

                rowAnnualCarbonDioxide.Cells.Add(createValueCell("")); //n.a.
                rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));

                rowAnnualHydrocarbons.Cells.Add(createValueCell("")); //n.a.
                rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));

                rowAnnualCarbonMonoxide.Cells.Add(createValueCell("")); //n.a.
                rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));

                rowAnnualNOx.Cells.Add(createValueCell("")); //n.a.
                rowAnnualNOx.Cells.Add(createUnitCell(""));

                rowAnnualFooter.Cells.Add(createValueCell("")); //n.a.
                rowAnnualFooter.Cells.Add(createUnitCell(""));

                currentColVehicles += 2;
            }

            // Show the columns in use

            int iCol = 2;

            // Columns 2 up to currentColVehicles − 1 size to their content; columns 0 and 1 are
            // not changed here. Example: All MCs, two classes and persons give 3 + 2 + 2 = 7, so
            // columns 2 to 6 are auto-sized and 7 to 18 collapse.
            while (iCol < currentColVehicles)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(iCol)).PreferredWidth = new GridLength(0, GridUnitType.Auto);
                iCol++;
            }

            // Hide unused columns up to column 18

            iCol = currentColVehicles;

            // Collapsing every column from currentColVehicles through 18 to zero pixels hides
            // columns that a wider earlier build had filled. Column 19 is then set to a fixed
            // width of 5, so the table is indexed up to column 19.
            while (iCol <= 18)
            {
                ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(iCol)).PreferredWidth = new GridLength(0, GridUnitType.Pixel);
                iCol++;
            }

            // Last column keeps a narrow fixed width

            ((TableColumnEnhanced)tableAnnual.Columns.ElementAt(19)).PreferredWidth = new GridLength(5);

            // Populate footnotes

            bool footnoteVisible;

            // A template fragment, when present, decides footnote visibility through its
            // FootnotesVisible value. Otherwise the setting comes from the standard report
            // settings entry with ReportID 107 and its fragment entry with ReportFragmentID 10702.
            if (UserRepTemplateReportFragment != null)
            {
                footnoteVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnoteVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 107).StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10702)
                    .FootnotesVisible;
            }

            // The footnote rows are cleared before the visibility check, so switching footnotes
            // off removes those from a previous build instead of leaving them shown.
            tablerowgroupFootnote.Rows.Clear();

            if (!footnoteVisible)
            {
                return;
            }
            // The dictionary is a SortedDictionary, so footnotes reach PopulateFootnotes ordered
            // by their string keys rather than by the order in which they were added.
            PopulateFootnotes(tablerowgroupFootnote, fnDictionary);
        }

        /// <summary>
        /// Looks up the footnote text by its key (key "1" reads resource
        /// "reportNetworkSummaryAnnualFootnote_1") and stores it under that key in the dictionary.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // SortedDictionary.Add throws on a duplicate key, so this guard lets a footnote be
            // requested more than once but stored only once.
            if (!fnDict.ContainsKey(key))
            {
                // The resource text is formatted with HoursPerYear as stored, whereas the table
                // cells multiply by its int-truncated copy, hrsPerYear.
                fnDict.Add(key, string.Format(TryFindResource($"reportNetworkSummaryAnnualFootnote_{key}") as string, NetworkSite.Network.HoursPerYear));
            }
        }
    }
}
