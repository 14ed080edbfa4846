/*
 * Builds a flow document of movement timing information for every network site of the assigned
 * scheme, with footnotes below it. Setting a scheme subscribes the document to
 * signal-timing-output and leg-order setting changes, and both go to one handler. That handler, or
 * a change of the user report template fragment, rebuilds the content. CreateDocumentContent
 * clears the movement table and adds rows for each sorted network site while collecting footnote
 * text. It then fills or empties the footnote sections according to the footnote-visibility
 * setting.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{       
    public partial class AssignNetworkSiteCCGTimingAnalysisMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        private string _valueHighPriorityStr;
        private string _valueUndetectedStr;
        private string _valueOpposedStr;
        private string _valueSlipStr;
        private string _valueDummyStr;
        private string _valueRADStr;
        private string _valueShortPedStr;
        private string _valueShortMinStr;
        private string _valueShortMaxStr;
        private string _valueShortMinPStr;
        private string _valueShortMinUStr;
        private string _valueShortMinXStr;
        private string _valueShortMinVStr;
        private string _valueShortMinDStr;
        private string _valueShortMinAStr;
        /// <summary>
        /// Number format for timing values. It is read at construction and read again whenever
        /// signal timing output settings change.
        /// </summary>
        private string _formatTimingResults;
        /// <summary>
        /// Reset to false at the start of every rebuild and possibly set while the rows are filled.
        /// When it is true and footnotes are visible, one extra row is added to the
        /// rowgroupTORfootnote group.
        /// </summary>
        private bool _showTORfootnote;

        public AssignNetworkSiteCCGTimingAnalysisMovFlowDoc()
        {
            InitializeComponent();

            _valueHighPriorityStr = "H";
            _valueUndetectedStr = "U";
            _valueOpposedStr = "Y";
            _valueSlipStr = "Slip/Bypass";
            _valueDummyStr = "Dummy";
            _valueRADStr = "Y";
            _valueShortPedStr = "Ped";
            _valueShortMinStr = "Min";
            _valueShortMaxStr = "Max";
            _valueShortMinPStr = "MinP";
            _valueShortMinUStr = "MinU";
            _valueShortMinXStr = "MinX";
            _valueShortMinVStr = "MinV";
            _valueShortMinDStr = "MinD";
            _valueShortMinAStr = "MinA";

            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Both events are static, so handlers from the old scheme must be removed. Otherwise
            // each scheme change adds another subscription and one settings change would rebuild
            // the document several times. A new delegate instance still removes the old one,
            // because delegates compare equal by target and method.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }

            base.AssignSchemePropertyChanged(args);

            // A null new scheme leaves the document unsubscribed, so settings changes no longer
            // rebuild it.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Rebuilds after the base call, because footnote visibility is read from the template
            // fragment.
            CreateDocumentContent();
        }

        void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The format is refreshed before the rebuild so that the new rows use it.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Without a scheme and its network output the method returns before clearing anything,
            // so earlier rows stay in place.
            if (AssignScheme == null)
                return;
            if (AssignScheme.NetworkOutput == null)
                return;

            // Footnotes are collected here and later listed in key order, using the default string
            // comparer. For example, keys "1", "10" and "2" print in that order.
            SortedDictionary<string, string> footnoteStrings = new SortedDictionary<string, string>();
            _showTORfootnote = false;

            // Cleared first so that a rebuild replaces the rows instead of adding to them.
            tablerowgroupMovTimingInfo.Rows.Clear();
            foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
            {
                populateMovTimingInfoTable(networkSite, footnoteStrings);
            }

            bool footnotesVisible;
            // A template fragment, when present, decides visibility ahead of the standard report
            // settings.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11101).FootnotesVisible;
            }

            // When footnotes are hidden, the fixed text, the numbered footnotes and the TOR group
            // are all emptied, so nothing from an earlier rebuild stays visible.
            if (!footnotesVisible)
            {
                runFootnoteFixed.Text = "";
                tablerowgroupFootNote.Rows.Clear();

                TableRowGroup hiddenFootNoteRowGroup = FindName(@"rowgroupTORfootnote") as TableRowGroup;
                hiddenFootNoteRowGroup.Rows.Clear();
                return;
            }

            runFootnoteFixed.Text = TryFindResource(@"reportTimingAnalysisFootnote_adj") as string;
            tablerowgroupFootNote.Rows.Clear();
            // Each footnote becomes a two-cell row: a number cell built from the key and
            // left-aligned text.
            foreach (KeyValuePair<string, string> kvPair in footnoteStrings)
            {
                TableRow tr = new TableRow();
                tr.Cells.Add(createFootNoteNumCell(kvPair.Key));
                Paragraph ptr = new Paragraph(new Run(kvPair.Value));
                ptr.TextAlignment = TextAlignment.Left;
                tr.Cells.Add(new TableCell(ptr));
                tablerowgroupFootNote.Rows.Add(tr);
            }

            TableRowGroup tableFootNoteRowGroup = FindName(@"rowgroupTORfootnote") as TableRowGroup;
            tableFootNoteRowGroup.Rows.Clear();

            if (_showTORfootnote)
            {
                Paragraph pTOR = new Paragraph();
                pTOR.Inlines.Clear();
                Run rTOR = new Run();
                // The resource string is formatted with one argument, LTOR for drive-on-left
                // networks and RTOR otherwise.
                rTOR.Text = string.Format(TryFindResource(@"reportTimingAnalysisTOR") as string, Network.DriveOnLeft ? @"LTOR" : @"RTOR");
                pTOR.Inlines.Add(rTOR);
                TableRow tr = new TableRow();
                tr.Cells.Add(new TableCell(pTOR));
                tableFootNoteRowGroup.Rows.Add(tr);
            }
        }
    }
}
