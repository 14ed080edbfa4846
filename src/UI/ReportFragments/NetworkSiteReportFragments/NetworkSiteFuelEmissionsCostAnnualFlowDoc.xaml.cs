/*
 * Builds an annual fuel, emissions and operating cost table for one network site by scaling the
 * site's hourly outputs by the network's hours per year. CreateDocumentContent reads the vehicle,
 * pedestrian and person output records from the site's output set, sets the unit labels and
 * appends one row per road user group to the table row group. SiteOutputOptionPropertyChanged
 * restyles the fuel row and paragraph from the current site output option. Both overrides call
 * their base handlers first.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// NetworkSiteFuelEmissionsCostAnnualFlowDoc.xaml
    /// </summary>

    public partial class NetworkSiteFuelEmissionsCostAnnualFlowDoc : BaseNetworkSiteOutputFlowDocument

    {
        public NetworkSiteFuelEmissionsCostAnnualFlowDoc()
        {
            // Creates the XAML elements that the methods below write to, including trFuel,
            // paraFuel, the unit runs and the table row group.
            InitializeComponent();
        }

        #region Set Properties of Output Elements


        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs before the fuel row's background and the paragraph style are
            // read from the current site output option.
            base.SiteOutputOptionPropertyChanged(args);

            // Set properties of output elements
            trFuel.Background = GetSiteOutputOptionBrush();
            paraFuel.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion Set Properties of Output Elements

        #region Create Document Content
        protected override void CreateDocumentContent()
        {
            // With no site or output set, the method returns here, so no rows are built and no
            // padding is applied.
            if ((NetworkSite == null) || NetworkSite.SiteOutputset == null) return;

            Site site = NetworkSite.Site;
            Outputset outputset = NetworkSite.SiteOutputset;

            if (outputset != null)
            {
                Output_site_vehicle outputsitevehicle = outputset.OutputSiteVehicle;
                Output_site_pedestrian outputsitepedestrian = null;

                // The pedestrian row is wanted only for signalised sites with running pedestrian
                // movements that are not all zebra crossings; otherwise the record stays null and
                // that row is skipped.
                if (site.IsSignals && site.HasRunningMovementPeds && !site.HasZebraMovementPedsOnly)
                {
                    outputsitepedestrian = outputset.OutputSitePed;
                }

                Output_site_person outputsiteperson = outputset.OutputSitePerson;

                // A Units value of 1 selects the gallons-per-year label; any other value selects
                // litres per year.
                runFuelAnnualTotal.Text = site.Units == 1 ? TryFindResource("unitstring_Gal_Y") as string : TryFindResource("unitstring_L_Y") as string;

                // The site's cost unit fills the placeholder in the dollars-per-year resource
                // string.
                runCostAnnualTotal.Text = string.Format(TryFindResource("unitstring_Dollar_Y") as string, site.Costunit);

                // For example, an hourly fuel total of 12.5 with HoursPerYear of 8760 gives
                // 109500, shown by N0 as 109,500 with no decimals.
                float outputFactor = Network.HoursPerYear; //factor for converting hourly rate to annual rate

                //Create output content and add to output table
                TableRow tr = new TableRow();

                // The vehicle row fills every column in this order: label, fuel, carbon dioxide,
                // carbon monoxide, hydrocarbons, NOx and operating cost.
                tr.Cells.Add(createValueCell("Vehicles", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsitevehicle.Fuel_consumption_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsitevehicle.Carbon_dioxide_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsitevehicle.Carbon_monoxide_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsitevehicle.Hydrocarbons_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsitevehicle.Nox_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsitevehicle.Operating_cost_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));

                tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(tr);

                if (outputsitepedestrian != null)
                {
                    tr = new TableRow();

                    tr.Cells.Add(createValueCell("Pedestrians", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // Pedestrians have only an operating cost, so five blank cells keep that value
                    // in the last column, in line with the vehicle row.
                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                    tr.Cells.Add(createValueCell((outputsitepedestrian.Operating_cost_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));

                    tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(tr);
                }

                tr = new TableRow();

                // The persons row is added for every site that reaches this point and, like the
                // pedestrian row, carries only the operating cost.
                tr.Cells.Add(createValueCell("Persons", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                tr.Cells.Add(createValueCell((outputsiteperson.Operating_cost_total * outputFactor).ToString("N0"), enumSITableCellSuperscript.Superscript));

                tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(tr);
            }

            // Adds left and right padding to each row in the group once all rows have been added.
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
        }

        #endregion Create Document Content

    }
}
