/*
 * Builds a report table listing each movement class included in the network site with its
 * passenger car equivalent. The table is rebuilt whenever the shared signal timing output options
 * change, through a static event subscription that follows the bound network. The paragraph style
 * follows the site output option.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteSaturationFlowsPCUEquivFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSaturationFlowsPCUEquivFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteSaturationFlowsPCUEquivFlowDoc()
        {
            InitializeComponent();
        }

        #region NetworkProperty

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribing for the old network before subscribing for the new keeps a single
            // handler attached when the network is replaced, so one option change triggers one
            // rebuild.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            paraSatFlows.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Any change to the signal timing output options regenerates the table from the current
        /// site.
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            Site site = NetworkSite.Site;

            // Without an output set the table is left untouched and keeps any rows it already had.
            if (NetworkSite.SiteOutputset != null)
            {
                // Clearing first stops each rebuild from appending a second copy of every row.
                tableRowGroupPassengerCarEquivalents.Rows.Clear();

                foreach (var item in site.IncludedMovementClasses)
                {
                    TableRow row = new TableRow();

                    row.Cells.Add(createValueCell(item.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    // "F2" fixes two decimals, so 1.5 displays as "1.50".
                    row.Cells.Add(createValueCell(item.Pc_equivalent.ToString("F2"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                    tableRowGroupPassengerCarEquivalents.Rows.Add(row);
                }

                applyRowLeftRightPadding(tableRowGroupPassengerCarEquivalents);
            }
        }

        #endregion
    }
}
