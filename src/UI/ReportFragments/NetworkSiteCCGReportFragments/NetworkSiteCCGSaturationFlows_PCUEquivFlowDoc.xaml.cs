/*
 * Builds a report table of passenger car equivalent factors for a network, one section per site.
 * Sites are taken in their sorted order. Each section starts with a header row naming the site,
 * followed by one row per included movement class giving its display name and PCU equivalent. The
 * table is rebuilt whenever the signal timing output settings change, and that subscription
 * follows the network property from its old value to its new one.
 */
using System;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using System.Windows.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {
    /// <summary>
    /// Interaction logic for NetworkSiteCCGSaturationFlowsPCUEquivFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGSaturationFlowsPCUEquivFlowDoc : BaseNetworkCCGOutputFlowDocument {
        public NetworkSiteCCGSaturationFlowsPCUEquivFlowDoc() : base() {
            InitializeComponent();
        }

        /// <summary>
        /// Removing the handler before the base call and adding it after keeps only one
        /// subscription while a network is set; without the removal each network change would stack
        /// another handler and rebuild the table again.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
            if (args.OldValue != null) {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null) {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e) {
            CreateDocumentContent();
        }

        /// <summary>
        /// Nothing happens when network output is null, so rows from an earlier build stay;
        /// otherwise rows are cleared first so a rebuild never duplicates them.
        /// </summary>
        protected override void CreateDocumentContent() {
            if (NetworkCCG.Network.NetworkOutput != null) {
                // PCU equivalent factors Table
                tableRowGroupPassengerCarEquivalents.Rows.Clear();
                foreach (var netSite in NetworkCCG.SortedNetworkSites ) {
                    TableRow tableRowLeg = new();
                    TableCell tc = createSiteNameCell(netSite.Site);
                    // With two columns, the site header spans both.
                    tc.ColumnSpan = tablePassengerCarEquivalentsContainer.Columns.Count;
                    tc.Style = base.TryFindResource("outputReportStyleTableCellLeg") as Style;
                    tableRowLeg.Cells.Add(tc);
                    tableRowGroupPassengerCarEquivalents.Rows.Add(tableRowLeg);

                    // A site without an output set still gets its header row, just no movement
                    // rows.
                    if (netSite.SiteOutputset != null) {
                        // add PCU equivalent factors
                        foreach (Movement_class mc in netSite.Site.IncludedMovementClasses) {
                            TableRow tableRowPCU = new();
                            tableRowPCU.Cells.Add(createValueCell(mc.LongName_ForDisplay,TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            // F2 gives two decimals, e.g. 1.5 becomes "1.50".
                            tableRowPCU.Cells.Add(createValueCell(mc.Pc_equivalent.ToString("F2"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                            tableRowGroupPassengerCarEquivalents.Rows.Add(tableRowPCU);
                        }
                    }
                }
                // Padding is applied once, after all rows are added, so it covers every row.
                applyRowLeftRightPadding(tableRowGroupPassengerCarEquivalents);
            }
        }
    }
}
