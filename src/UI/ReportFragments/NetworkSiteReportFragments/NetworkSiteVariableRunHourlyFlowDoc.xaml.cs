/*
 * Keeps a flow-document report of hourly variable-run flows for a network site in step with its
 * inputs, redrawing through CreateReport when the sort field or direction, the site, the site's
 * output set, a variable-run user option or the template fragment changes. Handlers move from the
 * old site to the new one when the NetworkSite property changes. Output-set events are passed to
 * the UI thread before the redraw. ClearReport empties the table's header, body and footer.
 */
#undef _MIMEVIA_DEBUG_

using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteVariableRunHourlyFlowDoc: BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteVariableRunHourlyFlowDoc()
        {
            InitializeComponent();

            // Set defaults for any missing property values
            SortField       = 0;
            SortAscending   = true;
        }

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Redraw the report
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Redraw the report
            CreateReport();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Update background and style
            trVariable.Background                       = GetSiteOutputOptionBrush();
            paraVariable.Style                          = GetSiteOutputOptionParaStyle();
        }

        void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            // Redraw the report
            CreateReport();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkSitePropertyChanged(args);

            // Handlers are removed only if a site was attached before, so the old site no longer
            // redraws this report and the option handler is not added a second time below.
            if(args.OldValue is not null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed   -= new System.EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
                (args.OldValue as NetworkSite).OutputsetChanged     -= new System.EventHandler(NwSite_OutputsetChanged);
            }

            if(NetworkSite is not null)
            {
                // With a site present, the handlers are attached and the report is drawn at once
                // for it; with no site, the report stays as it was.
                UserSettingsManager.Options_Variable_Runs_Changed   += new System.EventHandler(UserSettingsManager_Options_Variable_Run_Changed);
                NetworkSite.OutputsetChanged                        += new System.EventHandler(NwSite_OutputsetChanged);

                CreateReport();
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Document content is rebuilt only once a network is set.
            if(Network is not null)
            {
                CreateDocumentContent();
            }
        }

        private void NwSite_OutputsetChanged(object sender, EventArgs e)
        {
            // The output-set event may be raised off the UI thread, so Dispatcher.Invoke runs
            // CreateReport there synchronously at DataBind priority. Any exception from the call
            // or the redraw is written to debug output and not passed back to the event's raiser.
            try
            {
                // Marshal call to correct thread
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.DataBind, new Action(
                delegate
                {
                    // Redraw the report
                    CreateReport();
                }
                ));

            }
            catch (Exception ex)
            {
                Debug.Print("Exception: " + ex.Message);
            }
        }

        protected override void CreateDocumentContent()
        {
            // Redraw the report
            CreateReport();
        }

        #region Methods

        public void ClearReport()
        {
            // Clears the cells of the three header rows while the rows themselves stay in the
            // table for refilling.
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();

            tablerowgroupHourly.Rows.Clear();

            // The footnote text and footer cells are emptied as well, leaving only the bare table
            // structure.
            paragHourlyTableFootNote.Inlines.Clear();
            rowHourlyFooter.Cells.Clear();
        }

        #endregion
    }
}
