/*
 * Fills a WPF flow-document table with one row per movement class included in the network site,
 * showing its display name and passenger car equivalent to two decimal places. The table is
 * rebuilt whenever the signal timing output settings change; that subscription is held only while
 * an assign scheme is set. When the site output option changes, the paragraph style is re-read.
 */
using AlroVex.SI.UI.Classes;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteSaturationFlowsPCUEquivFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteSaturationFlowsPCUEquivFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Constructor

        /// <summary>
        /// Create the flow documet
        /// </summary>
        public AssignNetworkSiteSaturationFlowsPCUEquivFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Public & Protected Methods

        /// <summary>
        /// Handler for the assign scheme property changed
        /// </summary>
        /// <param name="args"></param>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unhooks the settings event only when a scheme was set before, so replacing one
            // scheme with another leaves exactly one subscription.
            if (null != args.OldValue)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.AssignSchemePropertyChanged(args);

            // Subscribes only while a scheme is present; clearing the scheme leaves the handler
            // detached.
            if (null != args.NewValue)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Handler when the site output option has changed
        /// </summary>
        /// <param name="args"></param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Re-assign the resource if the option has changed
            paraSatFlows.Style = GetSiteOutputOptionParaStyle();
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
        {
            // Rebuilds the whole table rather than patching rows.
            CreateDocumentContent();
        }

        #endregion

        #region Document Creation

        protected override void CreateDocumentContent()
        {
            // If either is missing, existing rows are left as they are, not cleared.
            if (null == SiteOutput) return;
            if (null == AssignScheme) return;

            // Clearing first keeps repeated rebuilds from appending duplicate rows.
            tableRowGroupPassengerCarEquivalents.Rows.Clear();

            Site Site = NetworkSite.Site;

            // An empty collection leaves the table body empty.
            foreach (Movement_class MOVEMENT_CLASS in Site.IncludedMovementClasses)
            {
                TableRow Row = new TableRow();

                Row.Cells.Add(createValueCell(MOVEMENT_CLASS.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                // "F2" rounds to two decimals in the current culture, e.g. 1.5 becomes "1.50".
                Row.Cells.Add(createValueCell(MOVEMENT_CLASS.Pc_equivalent.ToString("F2"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                tableRowGroupPassengerCarEquivalents.Rows.Add(Row);
            }

            // Runs after all rows are added so the padding reaches each new row.
            applyRowLeftRightPadding(tableRowGroupPassengerCarEquivalents);
        }

        #endregion
    }
}
