/*
 * Fills the annual fuel, emissions and cost table of a network report, one block of rows per site,
 * using the network's sorted site list. Each site with an output set gets a spanning name row,
 * then a vehicle row, an optional pedestrian row and a person row, all appended to the same row
 * group in that order. Site totals are multiplied by the network's hours per year before display,
 * and the header unit runs are rewritten from each site's settings as the loop goes. Edge padding
 * is applied once, after every row has been added.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGFuelEmissionsCostAnnualFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGFuelEmissionsCostAnnualFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public NetworkSiteCCGFuelEmissionsCostAnnualFlowDoc()
        {
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        /// <summary>
        /// Does nothing when the network has no output, so the row group keeps only its XAML rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Check if NetworkOutput is not null
            if (NetworkCCG.Network.NetworkOutput != null)
            {
                foreach (NetworkSite siteNetwork in NetworkCCG.SortedNetworkSites)
                {
                    // Sites that are null or have no output set are skipped entirely, including
                    // their name row.
                    if (siteNetwork != null && siteNetwork.SiteOutputset != null)
                    {
                        TableRow siterow = new TableRow();
                        TableCell sitename = createSiteNameCell(siteNetwork.Site);
                        // Spanning every column of the XAML table puts the site name on a row of
                        // its own above that site's figures.
                        sitename.ColumnSpan = tableFuelEmissionsCostAnnual.Columns.Count;
                        sitename.Padding = new Thickness(0.0, 3.0, 0.0, 3.0);
                        siterow.Cells.Add(sitename);
                        tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(siterow);

                        Site node = siteNetwork.Site;
                        Outputset outputset = siteNetwork.SiteOutputset;

                        Output_site_vehicle siteVeh = outputset.OutputSiteVehicle;
                        Output_site_pedestrian sitePed = null;

                        // Pedestrian figures are read only for signalised sites with running
                        // pedestrian movements that are not all zebra crossings; otherwise sitePed
                        // stays null and no pedestrian row is written.
                        if (node.IsSignals && node.HasRunningMovementPeds && !node.HasZebraMovementPedsOnly)
                        {
                            sitePed = outputset.OutputSitePed;
                        }

                        Output_site_person sitePerson = outputset.OutputSitePerson;

                        // A Units value of 1 selects the gallons-per-year label and any other
                        // value selects litres per year; the run is shared, so each site rewrites
                        // it.
                        if (node.Units == 1)
                        {
                            runFuelAnnualTotal.Text = TryFindResource("unitstring_Gal_Y") as string;
                        }
                        else
                        {
                            runFuelAnnualTotal.Text = TryFindResource("unitstring_L_Y") as string;
                        }

                        // The site's cost unit is formatted into the dollar-per-year resource
                        // string; string.Format throws if the resource lookup returns null.
                        runCostAnnualTotal.Text = string.Format(TryFindResource("unitstring_Dollar_Y") as string, node.Costunit);

                        // Every total in the three rows is multiplied by this factor to give the
                        // annual figure; for example, a fuel total of 12.5 with 3000 hours per
                        // year shows as 37,500.
                        float hoursByCostRatio = Network.HoursPerYear;
                        TableRow vehrow = new TableRow();

                        vehrow.Cells.Add(createValueCell("Vehicles", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // "N0" rounds to whole numbers with group separators from the current
                        // culture.
                        vehrow.Cells.Add(createValueCell((siteVeh.Fuel_consumption_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        vehrow.Cells.Add(createValueCell((siteVeh.Carbon_dioxide_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript)); //CO2
                        vehrow.Cells.Add(createValueCell((siteVeh.Carbon_monoxide_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        vehrow.Cells.Add(createValueCell((siteVeh.Hydrocarbons_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        vehrow.Cells.Add(createValueCell((siteVeh.Nox_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        vehrow.Cells.Add(createValueCell((siteVeh.Operating_cost_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));

                        tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(vehrow);

                        if (sitePed != null)
                        {
                            TableRow pedRow = new TableRow();
                            pedRow.Cells.Add(createValueCell("Pedestrians", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // The pedestrian row fills the fuel and four emission columns with
                            // empty cells so it keeps the vehicle row's seven cells and only
                            // operating cost lines up under its column.
                            pedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            pedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            pedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            pedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            pedRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                            pedRow.Cells.Add(createValueCell((sitePed.Operating_cost_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));
                            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(pedRow);
                        }

                        // The person row is written for every site that reaches this point and,
                        // like the pedestrian row, carries only operating cost.
                        TableRow personRow = new TableRow();
                        personRow.Cells.Add(createValueCell("Persons", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        personRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        personRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        personRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        personRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        personRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                        personRow.Cells.Add(createValueCell((sitePerson.Operating_cost_total * hoursByCostRatio).ToString("N0"), enumSITableCellSuperscript.Superscript));
                        tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(personRow);
                    }
                }
                // Called after the loop so the padding reaches every row added above, name rows
                // included.
                applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
            }
        }
    }
}
