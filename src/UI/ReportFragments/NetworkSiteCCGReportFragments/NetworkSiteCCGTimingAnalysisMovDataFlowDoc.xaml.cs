using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGTimingAnalysisMovDataFlowDoc.
    /// </summary>
    public partial class NetworkSiteCCGTimingAnalysisMovDataFlowDoc : UI.Controls.BaseNetworkCCGOutputFlowDocument
    {
        #region Fields
        private string _valueHighPriorityStr;
        private string _valueUndetectedStr;
        private string _valueOpposedStr;
        private string _valueDummyStr;
        private string _valueShortPedStr;
        private string _valueShortMinStr;
        private string _valueShortMaxStr;
        private string _valueShortMinPStr;
        private string _valueShortMinUStr;
        private string _valueShortMinXStr;
        private string _valueShortMinVStr;
        private string _valueShortMinDStr;
        private string _valueShortMinAStr;
        private string _valueSlipStr;

        private string _formatTimingResults;
        private string _formatPracticalDegSat;
        private bool _showTORfootnote;
        #endregion

        /// <summary>
        /// Initializes a new instance of the NetworkSiteCCGTimingAnalysisMovDataFlowDoc class.
        /// </summary>
        public NetworkSiteCCGTimingAnalysisMovDataFlowDoc()
        {
            _valueHighPriorityStr = "Y";
            _valueUndetectedStr = "Y";
            _valueOpposedStr = "Y";
            _valueDummyStr = "Dummy";
            _valueShortPedStr = "Ped";
            _valueShortMinStr = "Min";
            _valueShortMaxStr = "Max";
            _valueShortMinPStr = "MinP";
            _valueShortMinUStr = "MinU";
            _valueShortMinXStr = "MinX";
            _valueShortMinVStr = "MinV";
            _valueShortMinDStr = "MinD";
            _valueShortMinAStr = "MinA";
            _valueSlipStr = "";

            _formatTimingResults = UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // "F2" shows two decimals, for example 0.956 becomes "0.96".
            _formatPracticalDegSat = "F2";
            InitializeComponent();
        }

        /// <summary>
        /// Event that fires whenever the Network property of the Network CCG changes.
        /// </summary>
        /// <param name="args">
        /// The DependencyPropertyChangedEventArgs that came with the NetworkCCGPropertyChanged event.
        /// </param>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribing before base and subscribing after keeps exactly one handler per event
            // while a network is attached. Without this, each network change would add another
            // handler and rebuild the document repeatedly. The settings events are static, so this
            // also ties the document's lifetime to having a network.
            if (args.OldValue != null)
            {
                Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed -= this.UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // The leg-order change goes to the same handler because either setting alters the
                // timing table.
                Classes.UserSettingsManager.Options_LegOrder_Changed -= this.UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
            base.NetworkCCGPropertyChanged(args);
            if (args.NewValue != null)
            {
                Classes.UserSettingsManager.Options_Signal_Timing_Output_Changed += this.UserSettingsManager_Options_Signal_Timing_Output_Changed;
                Classes.UserSettingsManager.Options_LegOrder_Changed += this.UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Event that gets fired when the UserReportTemplateReportFragment is updated.
        /// </summary>
        /// <param name="args">
        /// The DependencyPropertyChangedEventArgs that came with the ReportFragmentPropertyChanged event.
        /// </param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // A rebuild needs a network, so template changes made before one is attached are
            // ignored.
            if (Network != null) CreateDocumentContent();
        }

        /// <summary>
        /// Handles the event that the UserSettingsManager has raised to indicate mimevia output format has been changed.
        /// </summary>
        /// <param name="sender">The object that sent the event (in this case the UserSettingsManager</param>
        /// <param name="e">The EventArgs that were passed with the event </param>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            _formatTimingResults = UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles the event that the UserSettingsManager has raised to indicate mimevia output format has been changed.
        /// </summary>
        /// <param name="sender">The object that sent the event (in this case the UserSettingsManager</param>
        /// <param name="e">The EventArgs that were passed with the event </param>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Populates the document with content.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // With no network output, the method returns before clearing, so the existing rows
            // stay as they are.
            if (NetworkCCG.Network.NetworkOutput == null) return;

            // Footnotes from all sites are collected in this one dictionary, so a key added by
            // several sites is listed once. Keys sort as strings, so "10" comes before "2".
            SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();
            // The flag is reset before the site loop, because population may set it and a stale
            // true would keep the turn-on-red note after a rebuild.
            _showTORfootnote = false;
            // Rows are cleared so that each rebuild replaces the table instead of appending to it.
            tablerowgroupMovTimingInfo.Rows.Clear();

            foreach (var networkSite in NetworkCCG.SortedNetworkSites)
            {
                populateMovTimingDataTable(networkSite, footnotes);
            }

            // A report template's setting takes precedence over the standard report preferences.
            bool footnotesVisible;
            if (UserRepTemplateReportFragment != null)
            {
                // the dialog decides whether the footnotes are shown
                footnotesVisible = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            }
            else
            {
                // otherwise the prefs decide whether the footnotes are shown
                footnotesVisible = UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11106).FootnotesVisible;
            }

            // When footnotes are hidden, the fixed note, the numbered footnotes and the
            // turn-on-red row are all emptied. The method then returns so none of them is rebuilt.
            if (!footnotesVisible)
            {
                // turn off the footnotes:
                runFootnoteFixed.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                ((TableRowGroup)FindName("rowgroupTORfootnote")).Rows.Clear();
                return;
            }

            // The as cast yields null if the resource is missing or is not a string.
            runFootnoteFixed.Text = TryFindResource("reportTimingAnalysisFootnote_adj") as string;

            // This clears the group again before refilling it, so rebuilding never duplicates
            // footnote rows.
            tablerowgroupFootNote.Rows.Clear();
            foreach (KeyValuePair<string, string> footnote in footnotes)
            {
                TableRow footnoteRow = new TableRow();
                footnoteRow.Cells.Add(createFootNoteNumCell(footnote.Key));
                Paragraph paragraph = new Paragraph(new Run(footnote.Value));
                paragraph.TextAlignment = TextAlignment.Left;
                footnoteRow.Cells.Add(new TableCell(paragraph));
                tablerowgroupFootNote.Rows.Add(footnoteRow);
            }

            TableRowGroup rowgroupTOR = (TableRowGroup)FindName("rowgroupTORfootnote");
            rowgroupTOR.Rows.Clear();

            // The turn-on-red row is added only when some site raised the flag during population.
            if (_showTORfootnote)
            {
                Paragraph TORParagraph = new Paragraph();
                TORParagraph.Inlines.Clear();
                Run TORtext = new Run();
                // DriveOnLeft picks "LTOR" for left-hand traffic and "RTOR" otherwise. The choice
                // is inserted into the resource text at {0}.
                TORtext.Text = string.Format(TryFindResource("reportTimingAnalysisTOR") as string, Network.DriveOnLeft ? "LTOR" : "RTOR");
                TORParagraph.Inlines.Add(TORtext);
                TableRow TORrow = new TableRow();
                TORrow.Cells.Add(new TableCell(TORParagraph));
                rowgroupTOR.Rows.Add(TORrow);
            }
        }
    }
}
