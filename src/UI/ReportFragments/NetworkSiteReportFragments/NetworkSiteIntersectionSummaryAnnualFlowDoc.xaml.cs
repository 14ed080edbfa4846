/*
 * Builds a yearly summary table for one network site inside a WPF flow document by multiplying
 * each hourly result by the network's hours per year. Each rebuild trims every row back to its
 * first cell. It then appends columns from left to right: vehicle units and all-class totals, one
 * column per chosen movement class, and value-and-unit pairs for pedestrians and persons when they
 * are enabled. Column widths are then set from the number of columns used, and the footnotes are
 * refilled. A rebuild runs when the report template fragment changes or when either watched user
 * setting raises its change event, and those subscriptions move with the assigned network.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments;

/// <summary>
/// Interaction logic for NetworkSiteIntersectionSummaryAnnualFlowDoc.xaml
/// </summary>
public partial class NetworkSiteIntersectionSummaryAnnualFlowDoc : BaseNetworkSiteOutputFlowDocument
{
    public NetworkSiteIntersectionSummaryAnnualFlowDoc()
    {
        // Loads the table, rows and paragraph declared in the markup; CreateDocumentContent fills
        // those named elements and expects them to exist.
        InitializeComponent();
    }

    /// <summary>
    /// Moves the two settings subscriptions from the old network to the new one. Detaching when the
    /// old value is non-null and attaching when the new value is non-null keeps one handler per
    /// event while a network is assigned, so a settings change causes one rebuild rather than one
    /// per earlier assignment. Clearing the network leaves this document unsubscribed.
    /// </summary>
    protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        if (args.OldValue is not null)
        {
            UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
        }

        base.NetworkPropertyChanged(args);

        if (args.NewValue is not null)
        {
            UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
            UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
        }
    }

    /// <summary>
    /// Rebuilds only once a network is assigned, because the build reads Network for the cost unit
    /// strings and would throw a null reference without it.
    /// </summary>
    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.UserReportTemplateReportFragmentPropertyChanged(args);

        if (Network is not null)
        {
            CreateDocumentContent();
        }
    }

    /// <summary>
    /// Both subscribed settings events land here. Either change rebuilds the whole table, because
    /// the selected classes and the output switches decide which columns exist.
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
    /// Only restyles the annual row background and its paragraph from the current output option;
    /// table content is untouched, so no rebuild happens here.
    /// </summary>
    protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.SiteOutputOptionPropertyChanged(args);

        trAnnual.Background = GetSiteOutputOptionBrush();
        paraAnnual.Style = GetSiteOutputOptionParaStyle();
    }

    /// <summary>
    /// Regenerates every cell after the first in each row from the site's output set. It returns
    /// early when there is no site or no output set, leaving whatever the table last showed. The
    /// vehicle record is the first entry of the vehicle outputs and is read without a null check,
    /// so it must exist. Each section gives every row the same number of cells, blank where a
    /// measure does not apply, so the columns stay aligned across rows.
    /// </summary>
    protected override void CreateDocumentContent()
    {
        if (NetworkSite is null) return;

        if (NetworkSite.SiteOutputset is null) return;

        Site Site = NetworkSite.Site;

        // Maps footnote key to footnote text, kept sorted by key so the footnotes print in key
        // order.
        var footnotes = new System.Collections.Generic.SortedDictionary<string, string>();
        string notAvailableString = TryFindResource("reportValueNAText") as string;

        // Remove the cells added by a previous run
        if (rowAnnualTableHeader.Cells.Count > 1)
        {
            // Cell 0 holds the fixed label from the markup. Everything after it came from an
            // earlier build, so dropping those cells stops columns from piling up on each rebuild.
            rowAnnualTableHeader.Cells.RemoveRange(1, rowAnnualTableHeader.Cells.Count - 1);
        }

        foreach (TableRow r in tablerowgroupAnnual.Rows)
        {
            // Same trim for every row in the annual row group, keeping only the label cell.
            if (r.Cells.Count > 1)
                r.Cells.RemoveRange(1, r.Cells.Count - 1);
        }

        if (rowAnnualFooter.Cells.Count > 1)
        {
            rowAnnualFooter.Cells.RemoveRange(1, rowAnnualFooter.Cells.Count - 1);
        }

        Output_site_vehicle outSiteVeh = NetworkSite.SiteOutputset.Output_site_vehicles.FirstOrDefault();
        Output_site_pedestrian outSitePed = null;
        // Pedestrian results are looked up only for signalised sites that have running pedestrian
        // movements and are not zebra-only. Otherwise outSitePed stays null, and the pedestrian
        // columns are skipped later whatever the user option says.
        if (Site.IsSignals && Site.HasRunningMovementPeds && !Site.HasZebraMovementPedsOnly)
        {
            // The first pedestrian record stands for the site; it can still be null if the set has
            // none, and the pedestrian section checks for that.
            outSitePed = NetworkSite.SiteOutputset.Output_site_pedestrians.FirstOrDefault();
        }

        // Personal transit output
        Output_site_person outSitePer = NetworkSite.SiteOutputset.Output_site_persons.FirstOrDefault();

        // The following string representations are independent of the selected unit set
        string vehicleString = TryFindResource("unitstring_Veh") as string;
        string personVehicleString = TryFindResource("unitstring_Per_Veh") as string;
        string vehicleHourString = TryFindResource("unitstring_Veh_H") as string;
        string vehicleHourHourString = TryFindResource("unitstring_VehH_H") as string;
        string vehicleYearString = TryFindResource("unitstring_Veh_Y") as string;
        string vehicleHourYearString = TryFindResource("unitstring_VehH_Y") as string;
        string pedestrianString = TryFindResource("unitstring_Per_Ped") as string;
        string pedestrianHourString = TryFindResource("unitstring_Ped_H") as string;
        string pedestrianHourHourString = TryFindResource("unitstring_PedH_H") as string;
        string pedestrianYearString = TryFindResource("unitstring_Ped_Y") as string;
        string pedestrianHourYearString = TryFindResource("unitstring_PedH_Y") as string;
        string personString = TryFindResource("unitstring_Per_Pers") as string;
        string personHourString = TryFindResource("unitstring_Pers_H") as string;
        string personHourHourString = TryFindResource("unitstring_PersH_H") as string;
        string personYearString = TryFindResource("unitstring_Pers_Y") as string;
        string personHourYearString = TryFindResource("unitstring_PersH_Y") as string;
        string actualSecondsString = TryFindResource("unitstring_Sec") as string;
        string percentString = TryFindResource("unitstring_Percentage") as string;
        // The cost unit resources contain a format placeholder that is filled with the network's
        // cost unit; the yearly version below is built the same way.
        string dollarHourString = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
        string kgHourString = TryFindResource("unitstring_Kg_H") as string;
        string dollarYearString = string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
        string kgYearString = TryFindResource("unitstring_Kg_Y") as string;
        string metresString, kmHourString, literHourString, vehicleKmHourString, pedestrianKmHourString, personKmHourString;
        string kmYearString, literYearString, vehicleKmYearString, pedestrianKmYearString, personKmYearString;
        // A Units value of 1 selects the imperial strings; any other value falls through to
        // metric. Only the distance, speed, fuel and distance-based flow labels differ between the
        // two sets.
        if (Site.Units == 1)
        {
            // Imperial
            metresString = TryFindResource("unitstring_Ft") as string;
            kmHourString = TryFindResource("unitstring_Mph") as string;
            literHourString = TryFindResource("unitstring_Gal_H") as string;
            vehicleKmHourString = TryFindResource("unitstring_VehMile_H") as string;
            pedestrianKmHourString = TryFindResource("unitstring_PedMile_H") as string;
            personKmHourString = TryFindResource("unitstring_PersMile_H") as string;
            kmYearString = TryFindResource("unitstring_Mi_Y") as string;
            literYearString = TryFindResource("unitstring_Gal_Y") as string;
            vehicleKmYearString = TryFindResource("unitstring_VehMile_Y") as string;
            pedestrianKmYearString = TryFindResource("unitstring_PedMile_Y") as string;
            personKmYearString = TryFindResource("unitstring_PersMile_Y") as string;
        }
        else
        {
            // Metric
            metresString = TryFindResource("unitstring_M") as string;
            kmHourString = TryFindResource("unitstring_Km_H") as string;
            literHourString = TryFindResource("unitstring_L_H") as string;
            vehicleKmHourString = TryFindResource("unitstring_VehKm_H") as string;
            pedestrianKmHourString = TryFindResource("unitstring_PedKm_H") as string;
            personKmHourString = TryFindResource("unitstring_PersKm_H") as string;
            kmYearString = TryFindResource("unitstring_Km_Y") as string;
            literYearString = TryFindResource("unitstring_L_Y") as string;
            vehicleKmYearString = TryFindResource("unitstring_VehKm_Y") as string;
            pedestrianKmYearString = TryFindResource("unitstring_PedKm_Y") as string;
            personKmYearString = TryFindResource("unitstring_PersKm_Y") as string;
        }

        // Number of columns in use: performance measure, vehicle units and all MCs
        int columnCount = 3;

        #region Vehicles

        // Scratch value reused for each annual figure: an hourly total multiplied by hoursPerYear.
        float flowValue;

        // Vehicle units
        rowAnnualTableHeader.Cells.Add(createTableHeaderCell("Vehicles:", 1, TextAlignment.Left, true));
        // Vehicle unit column: each row gets one unit cell, with blank ones on the separator and
        // footer rows, so every row gains exactly one cell here, matching the header cell.
        rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(vehicleYearString));
        rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(vehicleYearString));
        rowAnnualDelay.Cells.Add(createUnitCell(vehicleHourYearString));
        rowAnnualEffectiveStops.Cells.Add(createUnitCell(vehicleYearString));
        rowAnnualTravelDistance.Cells.Add(createUnitCell(vehicleKmYearString));
        rowAnnualTravelTime.Cells.Add(createUnitCell(vehicleHourYearString));
        rowAnnualSeparator1.Cells.Add(createUnitCell(""));
        rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYearString));
        rowAnnualFuelConsumption.Cells.Add(createUnitCell(literYearString));
        rowAnnualCarbonDioxide.Cells.Add(createUnitCell(kgYearString));
        rowAnnualHydrocarbons.Cells.Add(createUnitCell(kgYearString));
        rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(kgYearString));
        rowAnnualNOx.Cells.Add(createUnitCell(kgYearString));
        rowAnnualFooter.Cells.Add(createUnitCell(""));

        // Add selected MCs from reports options menu
        var included_mcs_list_1 = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 107 && mc.IsSelected).Select(mc => mc.MC_class);

        // Add all possible Movement Classes for this site
        var included_mcs_list_2 = Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class);

        // Only MCs that are both selected in the report options and available at all for this site so leave out nonsensical combinations of site type & MC
        var included_mcs_list = included_mcs_list_1.Intersect(included_mcs_list_2);

        // The cast truncates a fractional hours-per-year value; for example, 2999.6 becomes 2999.
        // The footnote text formats the untruncated network value instead.
        int hoursPerYear = (int)NetworkSite.Network.HoursPerYear;

        // mandatory additional footnote
        string footnoteText = "1";
        // Footnote 1 is added on every build; its text is the footnote resource for key 1, filled
        // with the hours per year.
        addFootnote(footnotes, footnoteText);

        // Demans Flow Total
        rowAnnualTableHeader.Cells.Add(createTableHeaderCell("All MCs", 1, TextAlignment.Center, false));
        // Example: an hourly demand total of 1,200 with hoursPerYear of 3,000 gives 3,600,000,
        // which N0 prints with no decimals and with group separators from the current culture.
        flowValue = outSiteVeh.Flow_total * hoursPerYear;
        rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // Arrival flow total - additional output
        flowValue = outSiteVeh.Flow_total_capconstr * hoursPerYear;
        rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // Control Delay
        flowValue = outSiteVeh.Delay_control_total * hoursPerYear;
        // Annualised the same way; the unit cell added earlier for this row is the
        // vehicle-hours-per-year string.
        rowAnnualDelay.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // Effective Stops
        flowValue = outSiteVeh.Stops_total * hoursPerYear;
        rowAnnualEffectiveStops.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // Travel Distance
        flowValue = outSiteVeh.Travel_distance_total * hoursPerYear;
        rowAnnualTravelDistance.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // Travel Time
        flowValue = outSiteVeh.Travel_time_total * hoursPerYear;
        rowAnnualTravelTime.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // The separator row gets an empty value cell so it keeps the same column count as the data
        // rows.
        rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

        // Operating Cost
        flowValue = outSiteVeh.Operating_cost_total * hoursPerYear;
        // Operating cost is annualised like the other measures; its unit cell carries the
        // cost-per-year string with the network cost unit.
        rowAnnualOperatingCost.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // Fuel Consumption
        flowValue = outSiteVeh.Fuel_consumption_total * hoursPerYear;
        rowAnnualFuelConsumption.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // CO2
        flowValue = outSiteVeh.Carbon_dioxide_total * hoursPerYear;
        rowAnnualCarbonDioxide.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // HC
        flowValue = outSiteVeh.Hydrocarbons_total * hoursPerYear;
        rowAnnualHydrocarbons.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // CO
        flowValue = outSiteVeh.Carbon_monoxide_total * hoursPerYear;
        rowAnnualCarbonMonoxide.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // NOx
        flowValue = outSiteVeh.Nox_total * hoursPerYear;
        rowAnnualNOx.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

        // total of CO2, CH, CO and NOx for all vehicle classes - additional output
        rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

        // Takes at most the first three characters of the generating version string; a shorter
        // string is compared whole. When that prefix equals the literal below, no per-class
        // columns are built, and vehicles show only the All MCs column.
        string platformVersion = outSiteVeh.Outputset.GeneratedByVersion.Length >= 3 ? outSiteVeh.Outputset.GeneratedByVersion.Substring(0, 3) : outSiteVeh.Outputset.GeneratedByVersion;
        // Placeholder text shown for the measures of a class that has no flow.
        string versionString = "-";

        if (platformVersion != "9.0")
        {
            // Movement Classes
            foreach (int mc in included_mcs_list)
            {
                // Class 0 is the all-classes value, which is already in the All MCs column.
                if (mc == 0) continue; // skip All MC value

                // Column header
                var converter = new MCClassAndSitesToNameConverter();
                object[] values = new object[2];
                values[0] = new System.Collections.Generic.List<NetworkSite>() { NetworkSite };
                values[1] = mc;
                rowAnnualTableHeader.Cells.Add(createTableHeaderCell((string)converter.Convert(values, typeof(string), true, System.Globalization.CultureInfo.CurrentCulture), 1, TextAlignment.Center, false));

                // The per-class record is matched by class number; if several share the number,
                // the first one is used.
                var aimsunVMC = outSiteVeh.CurrentVersionOutputSiteVehicleMCs.FirstOrDefault(m => m.MC_class == mc);

                // A class with no output record, or with both demand and arrival flow equal to
                // zero, gets "0" for demand and arrival and "-" for the other measures.
                if (aimsunVMC is null || (aimsunVMC.Flow_total == 0.0f && aimsunVMC.Flow_total_capconstr == 0.0f))
                {
                    rowAnnualDemandFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                    rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell("0", enumSITableCellSuperscript.Superscript));
                    // From delay onward, the measures show the dash placeholder rather than 0.
                    rowAnnualDelay.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualEffectiveStops.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualTravelDistance.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualTravelTime.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    rowAnnualOperatingCost.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualFuelConsumption.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualCarbonDioxide.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualHydrocarbons.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualCarbonMonoxide.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                    rowAnnualNOx.Cells.Add(createValueCell(versionString, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Demans Flow Total
                    flowValue = aimsunVMC.Flow_total * hoursPerYear;
                    // Same annualisation as the All MCs column, but using this class's own totals.
                    rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // Arrival flow total - additional output
                    flowValue = aimsunVMC.Flow_total_capconstr * hoursPerYear;
                    rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // Control Delay
                    flowValue = aimsunVMC.Delay_control_total * hoursPerYear;
                    rowAnnualDelay.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // Effective Stops
                    flowValue = aimsunVMC.Stops_total * hoursPerYear;
                    rowAnnualEffectiveStops.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // Travel Distance
                    flowValue = aimsunVMC.Travel_distance_total * hoursPerYear;
                    rowAnnualTravelDistance.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // Travel Time
                    flowValue = aimsunVMC.Travel_time_total * hoursPerYear;
                    rowAnnualTravelTime.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                    // Operating Cost
                    flowValue = aimsunVMC.Operating_cost_total * hoursPerYear;
                    rowAnnualOperatingCost.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // Fuel Consumption
                    flowValue = aimsunVMC.Fuel_consumption_total * hoursPerYear;
                    rowAnnualFuelConsumption.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // CO2
                    flowValue = aimsunVMC.Carbon_dioxide_total * hoursPerYear;
                    rowAnnualCarbonDioxide.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // HC
                    flowValue = aimsunVMC.Hydrocarbons_total * hoursPerYear;
                    rowAnnualHydrocarbons.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // CO
                    flowValue = aimsunVMC.Carbon_monoxide_total * hoursPerYear;
                    rowAnnualCarbonMonoxide.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));

                    // NOx
                    flowValue = aimsunVMC.Nox_total * hoursPerYear;
                    rowAnnualNOx.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
                }

                // Adds a blank footer cell, then counts one more used column so the width pass
                // below knows how many columns hold data.
                rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));

                columnCount++;
            }
        }

        #endregion

        // Needs both a pedestrian record and the interface option to be set. This section adds two
        // cells per row, a value and then a unit, so it counts as two columns.
        if (outSitePed is not null && UserSettingsManager.Options_Interface.IsPedOutput)
        {
            #region Pedestrians

            // Pedestrian Demand Flow Total
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPedestrians") as string));
            // The pedestrian header is a single cell placed after all the vehicle columns; each
            // data row then gets a value cell and a unit cell.
            flowValue = outSitePed.Demand_flow_total * hoursPerYear;
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(pedestrianYearString));

            // Arrival flow total - additional output
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            // Blank value-and-unit pair for arrival flow. The fuel, emission and footer rows below
            // are filled the same way, so every row still gains two cells.
            rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(""));

            // Control Delay
            flowValue = outSitePed.Delay_control_total * hoursPerYear;
            rowAnnualDelay.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createUnitCell(pedestrianHourYearString));

            // Effective Stops
            flowValue = outSitePed.Stops_total * hoursPerYear;
            rowAnnualEffectiveStops.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(pedestrianYearString));

            // Travel Distance
            flowValue = outSitePed.Travel_distance_total * hoursPerYear;
            rowAnnualTravelDistance.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(pedestrianKmYearString));

            // Travel Time
            flowValue = outSitePed.Travel_time_total * hoursPerYear;
            rowAnnualTravelTime.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createUnitCell(pedestrianHourYearString));

            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));

            // Operating Cost
            flowValue = outSitePed.Operating_cost_total * hoursPerYear;
            rowAnnualOperatingCost.Cells.Add(createValueCell(flowValue.ToString("N0"), enumSITableCellSuperscript.Superscript));
            // Pedestrian operating cost uses the same cost-per-year unit as vehicles.
            rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYearString));

            // Fuel Consumption
            rowAnnualFuelConsumption.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));

            // CO2
            rowAnnualCarbonDioxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));

            // HC
            rowAnnualHydrocarbons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));

            // CO
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));

            // NOx
            rowAnnualNOx.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createUnitCell(""));

            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            columnCount += 2;
            #endregion
        }

        // Same two-cell layout as pedestrians, driven by the person record and the person output
        // option. Both sections can appear together, with pedestrians first.
        if (outSitePer is not null && UserSettingsManager.Options_Interface.IsPersonOutput)
        {
            #region Persons

            float valuePerson;

            // Flow total
            rowAnnualTableHeader.Cells.Add(createTableHeaderCell(TryFindResource("reportIntersectionSummaryPersons") as string));
            // Person figures are annualised the same way, from the site's person totals.
            valuePerson = outSitePer.Demand_flow_total * hoursPerYear;
            rowAnnualDemandFlowsTotal.Cells.Add(createValueCell(valuePerson.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDemandFlowsTotal.Cells.Add(createUnitCell(personYearString));

            // Arrival flow total - additional output
            rowAnnualArrivalFlowsTotal.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualArrivalFlowsTotal.Cells.Add(createUnitCell(""));

            // Control Delay
            valuePerson = outSitePer.Delay_control_total * hoursPerYear;
            rowAnnualDelay.Cells.Add(createValueCell(valuePerson.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualDelay.Cells.Add(createUnitCell(personHourYearString));

            // Effective Stops
            valuePerson = outSitePer.Stops_total * hoursPerYear;
            rowAnnualEffectiveStops.Cells.Add(createValueCell(valuePerson.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualEffectiveStops.Cells.Add(createUnitCell(personYearString));

            // Travel Distance
            valuePerson = outSitePer.Travel_distance_total * hoursPerYear;
            rowAnnualTravelDistance.Cells.Add(createValueCell(valuePerson.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelDistance.Cells.Add(createUnitCell(personKmYearString));

            // Travel Time
            valuePerson = outSitePer.Travel_time_total * hoursPerYear;
            rowAnnualTravelTime.Cells.Add(createValueCell(valuePerson.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualTravelTime.Cells.Add(createUnitCell(personHourYearString));

            // Seperators
            rowAnnualSeparator1.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualSeparator1.Cells.Add(createUnitCell(""));

            // Operating Cost
            valuePerson = outSitePer.Operating_cost_total * hoursPerYear;
            rowAnnualOperatingCost.Cells.Add(createValueCell(valuePerson.ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowAnnualOperatingCost.Cells.Add(createUnitCell(dollarYearString));

            // Fuel Consumption
            rowAnnualFuelConsumption.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualFuelConsumption.Cells.Add(createUnitCell(""));

            // CO2
            rowAnnualCarbonDioxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonDioxide.Cells.Add(createUnitCell(""));

            // HC
            rowAnnualHydrocarbons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualHydrocarbons.Cells.Add(createUnitCell(""));

            // CO
            rowAnnualCarbonMonoxide.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualCarbonMonoxide.Cells.Add(createUnitCell(""));

            // NOx
            rowAnnualNOx.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualNOx.Cells.Add(createUnitCell(""));

            rowAnnualFooter.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowAnnualFooter.Cells.Add(createUnitCell(""));

            columnCount += 2;
            #endregion
        }

        // Sort out column widths: used columns size to content, unused columns are hidden
        for (int i = 2; i < columnCount; i++)
        {
            ((TableColumnEnhanced)tableAnnual.Columns[i]).PreferredWidth = new GridLength(0, GridUnitType.Auto);
        }

        // Columns 2 up to columnCount minus 1 were set to size to their content. Columns from
        // columnCount through 18 hold no data on this build and get zero width, and column 19 is
        // then given a fixed width of 5. Example: two classes with pedestrians on and persons off
        // give 3 + 2 + 2 = 7, so columns 2 to 6 size automatically and 7 to 18 are hidden. The
        // table must define at least 20 columns of type TableColumnEnhanced for these casts and
        // indexes to work.
        if (columnCount != 19)
        {
            for (int i = columnCount; i <= 18; i++)
            {
                ((TableColumnEnhanced)tableAnnual.Columns[i]).PreferredWidth = new GridLength(0);
            }
        }

        ((TableColumnEnhanced)tableAnnual.Columns[19]).PreferredWidth = new GridLength(5);

        // Footnotes
        bool hasFootnotes = UserRepTemplateReportFragment?.FootnotesVisible ??
                            UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 107)
                                .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10702).FootnotesVisible;

        // The footnote flag comes from the user template fragment when one is assigned. Otherwise
        // it comes from the standard report settings for report 107, fragment 10702, which are
        // read without null checks. Old footnote rows are always cleared first, so turning
        // footnotes off removes them.
        tablerowgroupFootnote.Rows.Clear();
        if (hasFootnotes)
        {
            // Writes the collected footnotes, in key order, into the footnote row group.
            PopulateFootnotes(tablerowgroupFootnote, footnotes);
        }
    }


    /// <summary>
    /// Adds a footnote once per key and ignores a repeated key, so the same footnote can be
    /// requested from several places. The text is the resource whose name ends with the key,
    /// formatted with the untruncated hours per year.
    /// </summary>
    private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
    {
        if (fnDict.ContainsKey(key)) return;
        fnDict.Add(key, string.Format(TryFindResource($"reportNetworkSummaryAnnualFootnote_{key}") as string, NetworkSite.Network.HoursPerYear));
    }
}
