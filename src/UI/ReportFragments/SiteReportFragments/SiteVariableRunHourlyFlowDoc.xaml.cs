/*
 * Rebuilds an hourly variable-run report whenever its sort field, sort direction, report fragment,
 * the site's output set or the variable-run options change, with every trigger ending in
 * CreateReport. Subscriptions to the site's output-set event and the global options event follow
 * the Site property, moving from the old site to the new one. Output-set notifications are
 * marshalled onto the dispatcher thread before the rebuild.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SiteVariableRunHourlyFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteVariableRunHourlyFlowDoc()
        {
            InitializeComponent();

            // Defaults to the first sort field in ascending order.
            SortField = 0;
            SortAscending = true;
        }

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateReport();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Handlers are removed only when a previous site existed, so the global options
            // handler is added once per non-null site rather than stacked across reassignments.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= new EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
                (args.OldValue as Site).OutputsetChanged -= new EventHandler(Site_OutputsetChanged);
            }

            if (Site == null) return;

            UserSettingsManager.Options_Variable_Runs_Changed += new EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
            Site.OutputsetChanged += new EventHandler(Site_OutputsetChanged);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Without a site there is nothing to report, so the fragment change is ignored.
            if (Site == null) return;

            CreateDocumentContent();
        }

        protected override void Site_OutputsetChanged(object sender, EventArgs e)
        {
            base.Site_OutputsetChanged(sender, e);

            try
            {
                // Invoke blocks until CreateReport finishes on the dispatcher thread, and the
                // empty catch discards any exception it raises.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() => { CreateReport(); }));
            }
            catch
            {
            }
        }

        protected override void CreateDocumentContent()
        {
            CreateReport();
        }

        public void ClearReport()
        {
            // Empties the three header rows, the hourly body rows, the footnote text and the
            // footer row, leaving the table structure itself in place.
            rowTableHeader.Cells.Clear();

            rowTableHeaderUnit.Cells.Clear();

            rowTableHeaderSort.Cells.Clear();

            tablerowgroupHourly.Rows.Clear();
            paragHourlyTableFootNote.Inlines.Clear();
            rowHourlyFooter.Cells.Clear();
        }
    }
}
