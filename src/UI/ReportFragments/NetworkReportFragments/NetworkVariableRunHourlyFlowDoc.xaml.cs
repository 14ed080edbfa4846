/*
 * Builds an hourly flow report document for a network's variable runs and rebuilds it whenever the
 * sort field, the sort direction, the variable-run options, the network or its output change.
 * Every change handler, and CreateDocumentContent, leads to CreateReport. When the network
 * changes, the event subscriptions move from the old network to the new one, so only the current
 * network triggers rebuilds. Output changes are sent through the dispatcher before the report is
 * rebuilt.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;
using System.Windows.Threading;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkVariableRunHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
        public NetworkVariableRunHourlyFlowDoc()
        {
            InitializeComponent();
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

        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateReport();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
            // Detach from the previous network before attaching to the new one, so handlers are
            // not registered twice and the old network stops rebuilding this report.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
                (args.OldValue as Network).NetworkOutputChanged -= NetworkOutputChanged;
            }
            if (Network != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
                Network.NetworkOutputChanged += NetworkOutputChanged;
            }
        }
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // A template change with no network has no data to show, so no content is built.
            if (Network == null)
                return;

            CreateDocumentContent();
        }
        protected override void NetworkOutputChanged(object sender, EventArgs e)
        {
            base.NetworkOutputChanged(sender, e);
            try
            {
                // Invoke runs the rebuild synchronously on the dispatcher thread, because the
                // report's elements belong to that thread even when the output event is raised
                // elsewhere.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateReport();
                }));
            }
            catch { }

        }
        protected override void CreateDocumentContent()
        {
            CreateReport();
        }
        

        /// <summary>
        /// Empties the header, unit and sort rows, the hourly rows, the footnote and the footer so
        /// that a rebuild starts from a blank table.
        /// </summary>
        private void ClearReport()
        {
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tablerowgroupHourly.Rows.Clear();
            paragHourlyTableFootNote.Inlines.Clear();
            rowHourlyFooter.Cells.Clear();
        }

    }
}
