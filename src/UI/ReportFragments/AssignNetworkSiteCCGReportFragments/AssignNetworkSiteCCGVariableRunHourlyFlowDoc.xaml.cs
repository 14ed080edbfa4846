/*
 * Rebuilds a variable-run hourly flow report whenever its inputs change: the sort field, the sort
 * direction, the assigned scheme, the template fragment, or the variable-run options. Each of
 * these change paths ends in CreateReport. While a scheme is assigned, the document listens to the
 * shared static variable-run options event. ClearReport empties the header, unit and sort rows,
 * the hourly body rows, the footnote and the footer.
 */
using AlroVex.SI.UI.Controls;
using System.Windows.Controls.Ribbon;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGVariableRunHourlyFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructor

        public AssignNetworkSiteCCGVariableRunHourlyFlowDoc()
        {
            InitializeComponent();

            SortField = 0;
            SortAscending = true;
        }

        #endregion

        #region Dependency Properties

        protected override void SortFieldPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, System.EventArgs e)
        {
            CreateReport();
        }

        protected override void AssignSchemePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            // Detaching on the old value and attaching on the new one keeps a single subscription
            // when one scheme replaces another. Clearing the scheme leaves the document
            // unsubscribed from the static event.
            if (args.OldValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
            }

            if (args.NewValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The base class handles the new template fragment first, and then the content is
            // rebuilt.
            CreateDocumentContent();
        }

        #endregion

        #region Methods

        private void NwCCG_OutputsetChanged(object sender, System.EventArgs e)
        {
            try
            {
                // Invoke runs CreateReport synchronously on the thread that owns the document,
                // whichever thread raises the event. Any exception from the rebuild is discarded.
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new System.Action(() => { CreateReport(); }));
            }
            catch
            { }
        }

        protected override void CreateDocumentContent()
        {
            CreateReport();
        }

        public void ClearReport()
        {
            // Clear existing rows or elements that may have been written from this or scheme template report fragments
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            // Hourly data rows are removed along with the headers, so a rebuild does not append to
            // old rows.
            tablerowgroupHourly.Rows.Clear();
            paragHourlyTableFootNote.Inlines.Clear();
            rowHourlyFooter.Cells.Clear();
        }

        #endregion
    }
}
