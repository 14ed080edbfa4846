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
    public class SiteFuelEmissionsCostAnnualFlowDoc : AlroVex.SI.UI.Controls.BaseSiteOutputFlowDocument, System.Windows.Markup.IComponentConnector {
        
        #line 11 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal System.Windows.Documents.Section FuelEmissionsCostAnnual;
        
        #line default
        #line hidden
        
        
        #line 36 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal System.Windows.Documents.Table tableFuelEmissionsCostAnnual;
        
        #line default
        #line hidden
        
        
        #line 40 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnType;
        
        #line default
        #line hidden
        
        
        #line 42 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnFuelTotal;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnCO2Total;
        
        #line default
        #line hidden
        
        
        #line 46 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnCOTotal;
        
        #line default
        #line hidden
        
        
        #line 48 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnHCTotal;
        
        #line default
        #line hidden
        
        
        #line 50 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnNOXTotal;
        
        #line default
        #line hidden
        
        
        #line 52 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal AlroVex.SI.UI.Controls.TableColumnEnhanced columnCostTotal;
        
        #line default
        #line hidden
        
        
        #line 61 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal System.Windows.Documents.Run runFuelAnnualTotal;
        
        #line default
        #line hidden
        
        
        #line 62 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal System.Windows.Documents.Run runCostAnnualTotal;
        
        #line default
        #line hidden
        
        
        #line 66 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
        internal System.Windows.Documents.TableRowGroup tablerowgroupFuelEmissionsCostAnnualOutput;
        
        #line default
        #line hidden
        
        private bool _contentLoaded;
        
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
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.1.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/RALTELOR;V11.0.2.0;component/reportfragments/sitereportfragments/" +
                    "sitefuelemissionscostannualflowdoc.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\ReportFragments\SiteReportFragments\SiteFuelEmissionsCostAnnualFlowDoc.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.1.0")]
        internal System.Delegate _CreateDelegate(System.Type delegateType, string handler) {
            return System.Delegate.CreateDelegate(delegateType, this, handler);
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.1.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.FuelEmissionsCostAnnual = ((System.Windows.Documents.Section)(target));
            return;
            case 2:
            this.tableFuelEmissionsCostAnnual = ((System.Windows.Documents.Table)(target));
            return;
            case 3:
            this.columnType = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 4:
            this.columnFuelTotal = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 5:
            this.columnCO2Total = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 6:
            this.columnCOTotal = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 7:
            this.columnHCTotal = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 8:
            this.columnNOXTotal = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 9:
            this.columnCostTotal = ((AlroVex.SI.UI.Controls.TableColumnEnhanced)(target));
            return;
            case 10:
            this.runFuelAnnualTotal = ((System.Windows.Documents.Run)(target));
            return;
            case 11:
            this.runCostAnnualTotal = ((System.Windows.Documents.Run)(target));
            return;
            case 12:
            this.tablerowgroupFuelEmissionsCostAnnualOutput = ((System.Windows.Documents.TableRowGroup)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore 1591
