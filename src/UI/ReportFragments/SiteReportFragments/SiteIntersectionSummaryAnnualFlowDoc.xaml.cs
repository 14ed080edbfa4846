/*
 * Builds a yearly-totals table for one site inside a flow document, then rebuilds it whenever the
 * report template fragment or either of two user-settings events changes. Each build first strips
 * every generated cell and keeps only the first label cell of each row. It then adds a units
 * column and an "All MCs" vehicle column. After those come one column per selected movement class
 * and optional two-column pedestrian and person blocks, with each value multiplied by the site's
 * hours per year. Finally it sizes the used columns automatically, collapses the unused ones, and
 * rewrites the footnote rows from a sorted key-to-text dictionary.
 */
#pragma warning disable CS1591

using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using System.Collections.Generic;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows.Media.Effects;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    //********************************************

    /// <summary>
    /// Interaction logic for IntersectionSummaryAnnualFlowDoc
    /// </summary>
    public partial class SiteIntersectionSummaryAnnualFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// InitializeComponent creates the named table, row and row-group elements that
        /// CreateDocumentContent fills, so no other member can run usefully before it.
        /// </summary>
        public SiteIntersectionSummaryAnnualFlowDoc()
        {
            InitializeComponent();
        }

        // Handles changes in the Site property.
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching from the previous site before attaching for the new one leaves exactly one
            // subscription per event when Site changes from one non-null value to another; both
            // events route to the same rebuild handler.
            if (args.OldValue != null)
                {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                }

            base.SitePropertyChanged(args);

            // Handlers are attached only for a non-null site, so once Site is cleared, later
            // settings changes no longer trigger CreateDocumentContent on this document.
            if (args.NewValue != null)
                {
                UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
                }
            }


        /// <summary>
        /// Rebuilds after the base class has processed the new template fragment, because footnote
        /// visibility is read from that fragment when one is set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // CreateDocumentContent reads members of Site right after its Outputset check, so the
            // build is skipped until a site is present.
            if (Site != null)
                CreateDocumentContent();
        }


        /// <summary>
        /// Shared by both subscribed events; a full rebuild is needed because the pedestrian/person
        /// switches and the selected movement classes decide which columns exist at all.
        /// </summary>
        private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
            }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(sender, e);
        }


        /// <summary>
        /// Works in one pass over fixed rows declared in markup: every row gets cells appended in
        /// the same column order, so each row must receive exactly one cell per spanned column or
        /// later values would shift under the wrong header. The leading clean-up keeps cell 0 of
        /// each row, which makes repeated calls idempotent instead of appending duplicate columns.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Dictionary of key-value pairs used to build the footnotes.
            var fnDict = new SortedDictionary<string, string>();

            // Remove cells from header row, apart from first cell
            if (rowAnnualTableHeader.Cells.Count > 1)
                rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);

            // Remove all cells other than the first from every row!
            foreach (var row in tablerowgroupAnnual.Rows)
                if (row.Cells.Count > 1)
                    row.Cells.RemoveRange(1, row.Cells.Count - 1);

            // Remove cells from footer row, apart from first cell
            if (rowAnnualFooter.Cells.Count > 1)
                rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);

            // Returning here leaves only the label cells; column widths and footnote rows keep
            // whatever the previous build set.
            if (Outputset == null)
                return;

            // The pedestrian output is taken only for signalised sites with running-movement
            // pedestrians that are not zebra-only; otherwise owp stays null, which suppresses the
            // pedestrian block later even when pedestrian output is switched on.
            Output_site_vehicle owv = Outputset.OutputSiteVehicle;
            Output_site_pedestrian owp = null;
            if (Site.IsSignals && Site.HasRunningMovementPeds && !Site.HasZebraMovementPedsOnly)
                owp = Outputset.OutputSitePed;
            // Person output is always fetched but only used when the person-output option is on.
            Output_site_person owpr = Outputset.OutputSitePerson;

            // Initialize some strings we will need.
            string unitstring_Veh_y = TryFindResource("unitstring_Veh_Y") as string;
            // TryFindResource returns null when a key is not found, and "as string" also yields
            // null for a non-string resource, so any unit label here can reach createUnitCell as
            // null.
            string unitstring_VehH_y = TryFindResource("unitstring_VehH_Y") as string;
            string unitstring_VehDist_y = null;
            string unitstring_Ped_y = TryFindResource("unitstring_Ped_Y") as string;
            string unitstring_PedH_y = TryFindResource("unitstring_PedH_Y") as string;
            string unitstring_PedDist_y = null;
            string unitstring_Pers_y = TryFindResource("unitstring_Pers_Y") as string;
            string unitstring_PersH_y = TryFindResource("unitstring_PersH_Y") as string;
            string unitstring_PersDist_y = null;
            // The resource is used as a format string with the site's cost unit as argument {0}; a
            // missing resource makes the format null, and string.Format then throws
            // ArgumentNullException.
            string unitstring_Dollar_y = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Site.Costunit);
            string unitstring_Kg_y = TryFindResource("unitstring_Kg_Y") as string;
            string unitstring_Fuel_y = null;

            // Only Units == 1 selects gallon and mile labels; every other value, including 0,
            // falls through to litre and kilometre labels.
            if (Site.Units == 1)
                {
                unitstring_Fuel_y = TryFindResource("unitstring_Gal_Y") as string;
                unitstring_VehDist_y = TryFindResource("unitstring_VehMile_Y") as string;
                unitstring_PedDist_y = TryFindResource("unitstring_PedMile_Y") as string;
                unitstring_PersDist_y = TryFindResource("unitstring_PersMile_Y") as string;
                }
            else
                {
                unitstring_Fuel_y = TryFindResource("unitstring_L_Y") as string;
                unitstring_VehDist_y = TryFindResource("unitstring_VehKm_Y") as string;
                unitstring_PedDist_y = TryFindResource("unitstring_PedKm_Y") as string;
                unitstring_PersDist_y = TryFindResource("unitstring_PersKm_Y") as string;
                }

            // Units column for vehicles
            int numberColumnsForResults = 3;
            // Column layout is 0 = row label, 1 = units, 2 = All MCs, which is why the
            // result-column count starts at 3; "Vehicles:" is the header over the units column.
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Veh_y));
            rowAnnualDelay.Cells.Add(createUnitCell(unitstring_VehH_y));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Veh_y));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_VehDist_y));
            rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_VehH_y));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_y));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(unitstring_Fuel_y));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(unitstring_Kg_y));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(unitstring_Kg_y));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(unitstring_Kg_y));
            rowAnnualNOx.Cells.Add(createUnitCell(unitstring_Kg_y));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            // Variables that will be set once in the loop
            int hours_per_year = Site.AreLocalVolumesSelected ? Site.ModelSetting.Hours_per_year : Site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear;
            // Footnote 1 is referenced by every value cell through the superscript flag, so it is
            // added unconditionally; the dictionary is sorted by string key, so "10" would order
            // before "2".
            addFootnote(fnDict, "1");

            // Movement classes selected for this report and included in the site
            var mcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => (mc.ReportID == 107 && mc.IsSelected == true)).Select(mc => mc.MC_class);
            // Intersect removes duplicates and keeps the order of the selected-options sequence,
            // so movement-class columns appear in option order, not site order; the query is lazy
            // and is evaluated when the loop below enumerates it.
            var mcs2 = Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class);
            var mcsIntersect = mcs.Intersect(mcs2);

            // All movement classes
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Right, false));
            // Each figure is the site total times hours_per_year, formatted "N0" in the current
            // culture: for example 1,250 × 2,000 hours gives "2,500,000", with fractions rounded
            // away.
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((owv.Flow_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createValueCell((owv.Delay_control_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createValueCell((owv.Stops_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createValueCell((owv.Travel_distance_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createValueCell((owv.Travel_time_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createValueCell((owv.Operating_cost_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createValueCell((owv.Fuel_consumption_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createValueCell((owv.Carbon_dioxide_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createValueCell((owv.Hydrocarbons_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell((owv.Carbon_monoxide_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createValueCell((owv.Nox_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

            // Individual movement classes are not shown for results generated by version 9.0
            string generatedByVersion = owv.Outputset.GeneratedByVersion.Count() >= 3 ? owv.Outputset.GeneratedByVersion.Substring(0, 3) : owv.Outputset.GeneratedByVersion;
            // Placeholder shown in place of a value for movement classes that carry no flow.
            string naText = "-";

            // Only the first three characters of the version are compared, so "9.0.2" is treated
            // as "9.0" and gets no movement-class columns; a version string shorter than three
            // characters is compared whole.
            if (generatedByVersion != "9.0")
            {
                // Loop through movement classes
                foreach (int mc in mcsIntersect)
                {
                    // Class 0 never gets a column of its own here, even when it is selected and
                    // included in the site.
                    if (mc == 0)
                        continue;

                    // The converter takes an object array of {sites, class number} and returns the
                    // header text; a one-element list holding only this site is built for each
                    // class.
                    var mcuc = new MCClassAndSitesToNameConverter();
                    var mcuco = new object[2];
                    IEnumerable<Site> sites = new List<Site>();
                    ((List<Site>)sites).Add(Site);
                    mcuco[0] = sites;
                    mcuco[1] = mc;

                    rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)mcuc.Convert(mcuco, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, TextAlignment.Right, false));

                    // Vehicle data for appropriate movement classes
                    Output_site_vehicle_mc results = owv.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);
                    // A class counts as carrying traffic when either flow figure is non-zero, yet
                    // the displayed demand uses Flow_total alone, so a class with only
                    // capacity-constrained flow shows 0 in the scaled branch too.
                    if (results.Flow_total != 0 || results.Flow_total_capconstr != 0)
                    {
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((results.Flow_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell((results.Delay_control_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell((results.Stops_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell((results.Travel_distance_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell((results.Travel_time_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell((results.Operating_cost_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell((results.Fuel_consumption_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell((results.Carbon_dioxide_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell((results.Hydrocarbons_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell((results.Carbon_monoxide_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell((results.Nox_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Classes with no flow show "0" demand and the dash placeholder elsewhere,
                        // keeping one cell per row in this column.
                        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                        rowAnnualDelay.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualEffectiveStops.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelDistance.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualTravelTime.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        rowAnnualOperatingCost.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualFuelConsumption.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonDioxide.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualHydrocarbons.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualCarbonMonoxide.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                        rowAnnualNOx.Cells.Add(createValueCell(naText, enumSITableCellSuperscript.Superscript));
                    }

                    // Footer and separator rows also get one empty cell per class so the table
                    // stays rectangular.
                    rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Each movement class occupies exactly one column, matching the single value
                    // cell added to each row.
                    numberColumnsForResults++;
                }
            }

            // Pedestrians
            if (owp != null && UserSettingsManager.Options_Interface.IsPedOutput)
                {
                // Pedestrians use a two-column block, a value plus its own unit, so the header
                // spans 2; fuel and emission rows get empty pairs because only operating cost and
                // the travel measures are reported for them.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPedestrians") as string, 2, TextAlignment.Center, false));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((owp.Demand_flow_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Ped_y));
                rowAnnualDelay.Cells.Add(createValueCell((owp.Delay_control_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitstring_PedH_y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((owp.Stops_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Ped_y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((owp.Travel_distance_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_PedDist_y));
                rowAnnualTravelTime.Cells.Add(createValueCell((owp.Travel_time_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_PedH_y));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((owp.Operating_cost_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_y));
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
                // Advancing by 2 keeps the count in step with the value-and-unit pair just added
                // to each row.
                numberColumnsForResults += 2;
                }

            // Person
            if (UserSettingsManager.Options_Interface.IsPersonOutput)
                {
                // The person block follows the same two-column pattern and is independent of the
                // pedestrian condition, so it can appear without the pedestrian block.
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPersons") as string, 2, TextAlignment.Center, false));
                rowAnnualDemandFlowsTotal.Cells.Add(createValueCell((owpr.Demand_flow_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(unitstring_Pers_y));
                rowAnnualDelay.Cells.Add(createValueCell((owpr.Delay_control_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualDelay.Cells.Add(createUnitCell(unitstring_PersH_y));
                rowAnnualEffectiveStops.Cells.Add(createValueCell((owpr.Stops_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualEffectiveStops.Cells.Add(createUnitCell(unitstring_Pers_y));
                rowAnnualTravelDistance.Cells.Add(createValueCell((owpr.Travel_distance_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelDistance.Cells.Add(createUnitCell(unitstring_PersDist_y));
                rowAnnualTravelTime.Cells.Add(createValueCell((owpr.Travel_time_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualTravelTime.Cells.Add(createUnitCell(unitstring_PersH_y));
                rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowAnnualSeparator1.Cells.Add(createUnitCell(""));
                rowAnnualOperatingCost.Cells.Add(createValueCell((owpr.Operating_cost_total * hours_per_year).ToString("N0"), enumSITableCellSuperscript.Superscript));
                rowAnnualOperatingCost.Cells.Add(createUnitCell(unitstring_Dollar_y));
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
                // Trace: two movement classes plus both blocks gives 3 + 2 + 2 + 2 = 9, so columns
                // 2 to 8 are auto-sized, 9 to 18 get zero width, and column 19 keeps a fixed width
                // of 5; ElementAt(19) requires the table to define at least 20 columns.
                numberColumnsForResults += 2;
                }

            // Size the columns in use to their content
            for (int i = 2; i < numberColumnsForResults; i++)
                (tableAnnual.Columns.ElementAt(i) as TableColumnEnhanced).PreferredWidth = new GridLength(0, GridUnitType.Auto);

            // Remove empty columns
            for (int i = numberColumnsForResults; i <= 18; i++)
                (tableAnnual.Columns.ElementAt(i) as TableColumnEnhanced).PreferredWidth = new GridLength(0);

            (tableAnnual.Columns.ElementAt(19) as TableColumnEnhanced).PreferredWidth = new GridLength(5);

            // If the footnotes in this report fragment are not visible, hide the Footnotes table
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? (bool)UserRepTemplateReportFragment.FootnotesVisible
                : (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 107)).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10702).FootnotesVisible;

            // Rows are cleared before the visibility test so that hiding footnotes also removes
            // those written by an earlier build; visibility comes from the template fragment when
            // set, otherwise from standard report 107, fragment 10702.
            tablerowgroupFootnote.Rows.Clear();
            if (footnotesVisible)
                PopulateFootnotes(tablerowgroupFootnote, fnDict);
            }

        /// <summary>
        /// A repeated key is ignored, so each footnote appears once however often it is requested.
        /// The text comes from the resource "reportIntersectionSummaryAnnualFootnote_" plus the
        /// key, formatted with the same hours-per-year choice CreateDocumentContent uses, so the
        /// note states the multiplier applied to the table. A missing resource makes string.Format
        /// throw.
        /// </summary>
        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, string.Format(TryFindResource($"reportIntersectionSummaryAnnualFootnote_{key}") as string, Site.AreLocalVolumesSelected ? Site.ModelSetting.Hours_per_year : Site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear));
        }
    }
}
