/*
 * Builds an annual fuel, emissions and operating-cost table for one network site by multiplying
 * each total in the site's output set by the network's hours per year. When the site output option
 * changes, the fuel row and fuel paragraph are restyled from brushes and styles the base class
 * provides. CreateDocumentContent reads the vehicle, pedestrian and person outputs and sets the
 * fuel and cost unit labels from resources looked up by key. It then appends a vehicle row, an
 * optional pedestrian row and a person row to the row group declared in XAML, and pads the rows
 * once all of them are in place.
 */
using Serilog;
using System.Windows;
using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.GUIResources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteFuelEmissionsCostAnnualFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteFuelEmissionsCostAnnualFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        public AssignNetworkSiteFuelEmissionsCostAnnualFlowDoc()
        {
            InitializeComponent();
        }

        #endregion


        /// <summary>
        /// Adds nothing to the base handling; the override only passes the change through.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }


        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // Both values are fetched fresh on every option change, so the fuel row and paragraph
            // follow whichever option is current.
            trFuel.Background = GetSiteOutputOptionBrush();
            paraFuel.Style = GetSiteOutputOptionParaStyle();
        }

        #region main method

        protected override void CreateDocumentContent()
        {
            // If the scheme, site or output is missing, the method returns before adding rows or
            // applying padding, leaving the table as it was.
            if (AssignScheme is null) return;
            if (NetworkSite is null) return;
            if (SiteOutput is null) return;

            Site site = NetworkSite.Site;
            Outputset outputs = SiteOutput;
            if (outputs is null)
            {
                applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
                return;
            }

            // Annual totals from these outputs:
            // ===================================================================
            // output_site_vehicle.Fuel_consumption_total
            // output_site_vehicle.Carbon_dioxide_total
            // output_site_vehicle.Carbon_monoxide_total
            // output_site_vehicle.Hydrocarbons_total
            // output_site_vehicle.Nox_total
            // output_site_vehicle.Operating_cost_total
            // ===================================================================
            Output_site_vehicle    v   = outputs.OutputSiteVehicle;

            // Pedestrian outputs are read only for signalised sites that have running pedestrian
            // movements and not only zebra ones; in every other case ped stays null and the
            // pedestrian row is left out.
            Output_site_pedestrian ped = null;
            if ((true == site.IsSignals) && (true == site.HasRunningMovementPeds) && (false == site.HasZebraMovementPedsOnly))
                ped = outputs.OutputSitePed;

            Output_site_person person = outputs.OutputSitePerson;

            // Fuel unit string depends on the site units
            if (site.Units == 1)
                runFuelAnnualTotal.Text = TryFindResource("unitstring_Gal_Y") as string;
            else
                runFuelAnnualTotal.Text = TryFindResource("unitstring_L_Y") as string;

            // Currency to use
            runCostAnnualTotal.Text = string.Format(TryFindResource("unitstring_Dollar_Y") as string, site.Costunit);

            // Every total is scaled by this one factor. For example, a fuel total of 2.5 with 8760
            // hours gives 21900, which N0 rounds to a whole number and prints with the current
            // culture's group separator, such as "21,900".
            float totalTimeHours = Network.HoursPerYear;

            // Round row values to nearest integer
            TableRow trVehicles = new TableRow();
            // The label cell comes first, followed by six values in the order fuel, carbon
            // dioxide, carbon monoxide, hydrocarbons, NOx and operating cost, which fixes the
            // column each value appears in.
            trVehicles.Cells.Add(createValueCell("Vehicles", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            // The product is calculated as a float before formatting, so rounding happens only
            // once, in N0.
            trVehicles.Cells.Add(createValueCell((v.Fuel_consumption_total*totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            trVehicles.Cells.Add(createValueCell((v.Carbon_dioxide_total*totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            trVehicles.Cells.Add(createValueCell((v.Carbon_monoxide_total*totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            trVehicles.Cells.Add(createValueCell((v.Hydrocarbons_total*totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            trVehicles.Cells.Add(createValueCell((v.Nox_total*totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            trVehicles.Cells.Add(createValueCell((v.Operating_cost_total*totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(trVehicles);

            // - Pedestrians
            // --------------------------------------------------------------------
            if (null != ped)
            {
                // Round row values to nearest integer
                TableRow trPeds = new TableRow();
                trPeds.Cells.Add(createValueCell("Pedestrians", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // These five empty cells stand in for fuel and the four emissions, which keeps the
                // pedestrian cost in the seventh column under the vehicle cost.
                trPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                trPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                trPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                trPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                trPeds.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                trPeds.Cells.Add(createValueCell((ped.Operating_cost_total * totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(trPeds);
            }

            // - Persons
            // --------------------------------------------------------------------
            // Round row values to nearest integer
            TableRow trPersons = new TableRow();
            // The person row is always added and, like the pedestrian row, fills only the cost
            // column.
            trPersons.Cells.Add(createValueCell("Persons", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            trPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            trPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            trPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            trPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            trPersons.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            trPersons.Cells.Add(createValueCell((person.Operating_cost_total * totalTimeHours).ToString("N0"), enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(trPersons);

            // Padding is applied after the last row is added, so every row in the group receives
            // it.
            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
        }

        #endregion
    }
}
