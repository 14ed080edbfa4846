/*
 * Builds an annual fuel, emissions and operating-cost table with one block of rows per network
 * site: a full-width site-name row, a vehicles row, an optional pedestrians row and a persons row.
 * Each figure is an hourly total from the site's output set, multiplied by the network's hours per
 * year and shown as a whole number. The fuel and cost column headers are filled from unit-string
 * resources picked by the site's unit settings. A site is skipped when it is null or has no output
 * set.
 */
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments;

/// <summary>
/// Interaction logic for AssignNetworkSiteCCGFuelEmissionsCostAnnualFlowDoc.xaml
/// </summary>
public partial class AssignNetworkSiteCCGFuelEmissionsCostAnnualFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkCCGOutputFlowDocument
{
    public AssignNetworkSiteCCGFuelEmissionsCostAnnualFlowDoc()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Adds nothing to the base handling; it only forwards the change.
    /// </summary>
    protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.AssignSchemePropertyChanged(args);
    }

    /// <summary>
    /// Exits without adding rows when no scheme or no network output is assigned. Otherwise it
    /// appends rows to the XAML row group in the order of the sorted sites.
    /// </summary>
    protected override void CreateDocumentContent()
    {
        if (AssignScheme == null) return;
        if (AssignScheme.NetworkOutput == null) return;

        foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
        {
            if (networkSite == null) continue;
            Outputset outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);

            // A site without an output set gets no rows at all, not even its name row.
            if (outputset == null) continue;

            TableRow tableRowSiteName = new();
            TableCell tableCellSiteName = createSiteNameCell(networkSite.Site);
            // Spanning every column makes the name act as a heading over that site's block.
            tableCellSiteName.ColumnSpan = tableFuelEmissionsCostAnnual.Columns.Count;
            tableCellSiteName.Padding = new Thickness(0, 3, 0, 3);
            tableRowSiteName.Cells.Add(tableCellSiteName);
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(tableRowSiteName);

            Site site = networkSite.Site;
            Output_site_vehicle outputsitevehicle = outputset.OutputSiteVehicle;
            Output_site_pedestrian outputsiteped = null;
            // The pedestrian row is only shown for signal sites that have running pedestrian
            // movements and are not limited to zebra crossings; otherwise outputsiteped stays null
            // and the row is left out.
            if (site.IsSignals && site.HasRunningMovementPeds && !site.HasZebraMovementPedsOnly)
            {
                outputsiteped = outputset.OutputSitePed;
            }
            Output_site_person outputsiteperson = outputset.OutputSitePerson;

            // A Units value of 1 selects gallons per year; any other value selects litres per
            // year.
            if (site.Units == 1)
            {
                runFuelAnnualTotal.Text = TryFindResource("unitstring_Gal_Y") as string;
            }
            else
            {
                runFuelAnnualTotal.Text = TryFindResource("unitstring_L_Y") as string;
            }
            // The cost unit resource is a format string, and the site's cost unit is placed into
            // its first slot.
            runCostAnnualTotal.Text = string.Format(TryFindResource("unitstring_Dollar_Y") as string, site.Costunit);
            float hoursPerYear = Network.HoursPerYear;

            var rowVehicles = new TableRow();
            rowVehicles.Cells.Add(createValueCell("Vehicles", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            // Hourly totals become annual ones. For example, 2.5 per hour over 4000 hours per year
            // gives 10000, which N0 shows as "10,000" in a culture that groups digits with commas.
            rowVehicles.Cells.Add(createValueCell((outputsitevehicle.Fuel_consumption_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowVehicles.Cells.Add(createValueCell((outputsitevehicle.Carbon_dioxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowVehicles.Cells.Add(createValueCell((outputsitevehicle.Carbon_monoxide_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowVehicles.Cells.Add(createValueCell((outputsitevehicle.Hydrocarbons_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowVehicles.Cells.Add(createValueCell((outputsitevehicle.Nox_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            rowVehicles.Cells.Add(createValueCell((outputsitevehicle.Operating_cost_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(rowVehicles);

            if (outputsiteped != null)
            {
                var rowPeds = new TableRow();
                rowPeds.Cells.Add(createValueCell("Pedestrians", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // The blank cells keep the row aligned under the five fuel and emission columns,
                // which do not apply to pedestrians. Only the cost column holds a value.
                rowPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                rowPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                float value = outputsiteped.Operating_cost_total * hoursPerYear;
                rowPeds.Cells.Add(createValueCell(value.ToString("N0"), enumSITableCellSuperscript.Superscript));
                tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(rowPeds);
            }

            // The persons row is added for every site that has an output set. Like the pedestrian
            // row, it fills only the cost column.
            var rowPersons = new TableRow();
            rowPersons.Cells.Add(createValueCell("Persons", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            rowPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            rowPersons.Cells.Add(createValueCell((outputsiteperson.Operating_cost_total * hoursPerYear).ToString("N0"), enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(rowPersons);
        }

        // Padding is applied once to the whole row group after all sites have been added.
        applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
    }

}
