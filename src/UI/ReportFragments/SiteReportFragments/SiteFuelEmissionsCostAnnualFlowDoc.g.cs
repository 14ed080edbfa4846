#pragma warning disable 1591

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments {
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;
    using System;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Automation;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Documents;
    using System.Windows.Ink;
    using System.Windows.Markup;
    using System.Windows.Media.Animation;
    using System.Windows.Media.Effects;
    using System.Windows.Media.Media3D;
    using System.Windows.Media.TextFormatting;
    
    
    /// <summary>
    /// SiteFuelEmissionsCostAnnualFlowDoc
    /// </summary>
    public partial class SiteFuelEmissionsCostAnnualFlowDoc : AlroVex.SI.UI.Controls.BaseSiteOutputFlowDocument, System.Windows.Markup.IComponentConnector {
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        
        #line default
        #line hidden
        
        public SiteFuelEmissionsCostAnnualFlowDoc() {
            this.InitializeComponent();
        }
        
        protected override void CreateDocumentContent()
        {
            #region Table body
            TableRow row;
            Output_site_vehicle vehicleOutput = null;
            Output_site_pedestrian pedOutput = null;
            Output_site_person personOutput = null;

            if (Outputset == null)
            {
                applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
                return;
            }

            vehicleOutput = Outputset.OutputSiteVehicle;

            if (Site.IsSignals && Site.HasRunningMovementPeds && !Site.HasZebraMovementPedsOnly)
            {
                pedOutput = Outputset.OutputSitePed;
            }

            personOutput = Outputset.OutputSitePerson;

            if (Site.Units == 1)
            {
                runFuelAnnualTotal.Text = TryFindResource("unitstring_Gal_Y") as string;
            }
            else
            {
                runFuelAnnualTotal.Text = TryFindResource("unitstring_L_Y") as string;
            }
            runCostAnnualTotal.Text = String.Format(TryFindResource("unitstring_Dollar_Y") as string, Site.Costunit);

            int multiplier;
            if (!Site.AreLocalVolumesSelected)
            {
                multiplier = Site.SelectedSiteScenario.SelectedVolumeBin.HoursPerYear;
            }
            else
            {
                multiplier = Site.ModelSetting.Hours_per_year;
            }
      
            // Vehicle output
            row = new TableRow();
            row.Cells.Add(createValueCell("Vehicles", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((vehicleOutput.Fuel_consumption_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((vehicleOutput.Carbon_dioxide_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((vehicleOutput.Carbon_monoxide_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((vehicleOutput.Hydrocarbons_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((vehicleOutput.Nox_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((vehicleOutput.Operating_cost_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(row);

            // Pedestrian output
            if (pedOutput != null)
            {
                row = new TableRow();
                row.Cells.Add(createValueCell("Pedestrians", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell((pedOutput.Operating_cost_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
                tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(row);
            }

            // Person output
            row = new TableRow();
            row.Cells.Add(createValueCell("Persons", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
            row.Cells.Add(createValueCell((personOutput.Operating_cost_total * multiplier).ToString("N0"), enumSITableCellSuperscript.Superscript));
            tablerowgroupFuelEmissionsCostAnnualOutput.Rows.Add(row);

            applyRowLeftRightPadding(tablerowgroupFuelEmissionsCostAnnualOutput);
            #endregion
        }
        
    }
}

#pragma warning restore 1591
