/*
 * Rebuilds an hourly variable-run report in a WPF flow document whenever one of its inputs
 * changes: the sort field or direction, the variable-run options, the network's output, or the
 * report template fragment. Each of these paths ends in CreateReport. When the network is
 * replaced, the options and output handlers are removed using the old value and attached again for
 * the current one before rebuilding. Output notifications go through the Dispatcher so the rebuild
 * runs on the document's thread. ClearReport empties the header rows, the hourly row group, the
 * footer and the footnote paragraph.
 */
using AlroVex.SI.Data;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Threading;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using System.Windows.Documents.Serialization;
using Color = System.Windows.Media.Color;
using System.Data.Common;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// NetworkSiteCCGVariableRunHourlyFlowDoc.xaml 的交互逻辑
    /// </summary>
    public partial class NetworkSiteCCGVariableRunHourlyFlowDoc : BaseNetworkCCGOutputFlowDocument
    {

        #region Constructor

        public NetworkSiteCCGVariableRunHourlyFlowDoc() : base()
        {
            InitializeComponent();
            // Sorting starts on field index 0, ascending, and later changes to either property
            // rebuild the report through the overrides below.
            SortField = 0;
            SortAscending = true;
        }

        #endregion

        #region Inheritance

        protected override void SortFieldPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        protected override void SortAscendingPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateReport();
        }

        /// <summary>
        /// When Variable Run settings change.
        /// </summary>
        private void UserSettingsManager_Options_Variable_Run_Changed(object sender, EventArgs e)
        {
            CreateReport();
        }


        /// <summary>
        /// When Network property changes
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Base handling runs first, and the check on NetworkCCG below reads state after it.
            base.NetworkPropertyChanged(args);

            if (args.OldValue != null)
            {
                // Removing both handlers before adding them again keeps each handler attached
                // once, so a replaced network no longer triggers rebuilds.
                UserSettingsManager.Options_Variable_Runs_Changed -= UserSettingsManager_Options_Variable_Run_Changed;
                (args.OldValue as Network).NetworkOutputChanged -= NwCCG_OutputsetChanged;
            }

            if (NetworkCCG != null)
            {
                UserSettingsManager.Options_Variable_Runs_Changed += UserSettingsManager_Options_Variable_Run_Changed;
                NetworkCCG.Network.NetworkOutputChanged += NwCCG_OutputsetChanged;
                CreateReport();
            }
        }


        /// <summary>
        /// Define content of report, including parts of the report that are not data-dependent.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Content is only built once a network is set, and a template change alone does
            // nothing before that.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }
        #endregion

        #region Event Once log completed, re-create document
        private void NwCCG_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Invoke waits until CreateReport finishes on the dispatcher thread, and any
                // exception is dropped here instead of reaching whoever raised the event.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    CreateReport();
                }));
            }
            catch
            {

            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Create document content specific to this network node.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Creating content here is the same full rebuild that every change handler triggers.
            CreateReport();
        }

        /// <summary>
        /// Clear the table headers, rows, footer and footnotes of the report.
        /// </summary>
        public void ClearReport()
        {
            // The header, unit and sort rows are each emptied cell by cell.
            rowTableHeader.Cells.Clear();
            rowTableHeaderUnit.Cells.Clear();
            rowTableHeaderSort.Cells.Clear();
            tablerowgroupHourly.Rows.Clear();

            paragHourlyTableFootNote.Inlines.Clear();
            rowHourlyFooter.Cells.Clear();
        }
        #endregion

    }
}
