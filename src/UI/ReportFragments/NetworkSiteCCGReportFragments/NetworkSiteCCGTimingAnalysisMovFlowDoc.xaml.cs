/*
 * Builds a report fragment: a flow document table of movement timing information for every site of
 * a network CCG, followed by footnotes. The constructor sets the code strings and number format
 * and then loads the XAML. When the NetworkCCG property changes, the settings-event subscriptions
 * move from the old value to the new one. Each of those settings events rereads the number format
 * and rebuilds the content. CreateDocumentContent clears the movement table and refills it site by
 * site, gathering footnote references into one shared dictionary. It then shows or clears the
 * footnote rows depending on the template fragment or the standard report settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Primitives;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Resources;
using Si = AlroVex.SI;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGTimingAnalysisMovFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public NetworkSiteCCGTimingAnalysisMovFlowDoc()
        {
            _valueHighPriorityStr = "H";
            _valueUndetectedStr = "U";
            _valueOpposedStr = "Y";
            _valueTORStr = "Y";
            _valueDummyStr = "Dummy";
            _valueRADStr = "Y";

            // Short report timing codes
            _valueShortPedStr = "Ped";          // Pedestrian
            _valueShortMinStr = "Min";          // Minimum Green Time
            _valueShortMaxStr = "Max";          // Maximum Green Time
            _valueShortMinPStr = "MinP";        // Minimum Green to first Pedestrian arrival time (P)
            _valueShortMinUStr = "MinU";        // Minimum Green to first undetected vehicle arrival time (U)
            _valueShortMinXStr = "MinX";        // Minimum Green to first opposed vehicle arrival time (X)
            _valueShortMinVStr = "MinV";        // Minimum Green to first detected vehicle arrival time (V)
            _valueShortMinDStr = "MinD";        // Minimum Green (Dynamic)
            _valueShortMinAStr = "MinA";        // Minimum Green (Added)
            // The number format is read once here and is refreshed only when the settings-changed
            // handler runs.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        #region "Protected Methods"

        /// <summary>
        /// The handler is removed before the base call when there was an old value and added after
        /// it when there is a new one, so reassigning the property does not stack duplicate
        /// subscriptions.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribe from event
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
                // Leg order changes share the timing-output handler, so they also reread the
                // number format and rebuild the document.
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkCCGPropertyChanged(args);

            // Subscribe to event
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // With no network there is nothing to render, so the template change does not trigger
            // a rebuild.
            if (Network == null)
                return;
            CreateDocumentContent();
        }

        #endregion

        private string _valueHighPriorityStr;

        private string _valueUndetectedStr;

        private string _valueOpposedStr;

        private string _valueTORStr;

        private string _valueDummyStr;

        private string _valueRADStr;

        // Short report timing codes
        private string _valueShortPedStr;

        private string _valueShortMinStr;

        private string _valueShortMaxStr;

        private string _valueShortMinPStr;

        private string _valueShortMinUStr;

        private string _valueShortMinXStr;

        private string _valueShortMinVStr;

        private string _valueShortMinDStr;

        private string _valueShortMinAStr;

        private string _formatTimingResults;

        /// <summary>
        /// Set to false at the start of each build and read at the end of that build to decide
        /// whether the turn-on-red footnote row is added.
        /// </summary>
        private bool _showTORfootnote;

        #region Event Handlers

        /// <summary>
        /// Re-create the document content for the report fragment.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The format is reread before the rebuild so the new number format applies to the
            // regenerated rows.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Handles the StandardReportFragmentSettingsChanged event of the UserSettingsManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion


        #region Generating Content

        protected override void CreateDocumentContent()
        {
            // Returning here leaves whatever rows the previous build produced in place.
            if (NetworkCCG.Network.NetworkOutput == null)
                return;

            // One dictionary is shared by every site, so each footnote key appears once and the
            // rows come out in key order.
            SortedDictionary<string, string> dicFootNoteReferences = new SortedDictionary<string, string>();
            // Clearing the flag stops a value from an earlier build from carrying over into this
            // one.
            _showTORfootnote = false;  // Reset Y footnote flag
            tablerowgroupMovTimingInfo.Rows.Clear();
            foreach (NetworkSite s in NetworkCCG.SortedNetworkSites)
            {
                populateMovTimingInfoTable(s, dicFootNoteReferences);
            }

            bool footnotesVisible;
            // A fragment placed in a user report template uses its own footnote setting; otherwise
            // the setting comes from the matching standard report fragment entry.
            if (this.UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(r => r.ReportID == 111)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(f => f.ReportFragmentID == 11101)
                    .FootnotesVisible;
            }

            // When footnotes are hidden, the fixed text and both footnote row groups are emptied,
            // so an earlier visible build leaves nothing behind.
            if (!footnotesVisible)
            {
                runFootnoteFixed.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                (this.FindName("rowgroupTORfootnote") as TableRowGroup).Rows.Clear();
                return;
            }

            // TryFindResource yields null rather than throwing when the key is missing.
            runFootnoteFixed.Text = this.TryFindResource("reportTimingAnalysisFootnote_adj") as string;

            tablerowgroupFootNote.Rows.Clear();

            // Each key/value pair becomes one row: the key in a numbered cell and the text
            // left-aligned beside it.
            foreach (var ir in dicFootNoteReferences)
            {
                TableRow trFN = new TableRow();
                trFN.Cells.Add(createFootNoteNumCell(ir.Key));
                Paragraph p2FN = new Paragraph(new Run(ir.Value));
                p2FN.TextAlignment = TextAlignment.Left;
                trFN.Cells.Add(new TableCell(p2FN));
                tablerowgroupFootNote.Rows.Add(trFN);
            }

            TableRowGroup trg2 = this.FindName("rowgroupTORfootnote") as TableRowGroup;
            trg2.Rows.Clear();

            if (_showTORfootnote)
            {
                // Set the text for the footnote
                Paragraph p1TOR = new Paragraph();
                p1TOR.Inlines.Clear();
                Run r1TOR = new Run();
                // The resource text is a format string whose placeholder receives "LTOR" when the
                // network drives on the left and "RTOR" otherwise.
                r1TOR.Text = string.Format((this.TryFindResource("reportTimingAnalysisTOR") as string), (Network.DriveOnLeft ? "LTOR" : "RTOR"));
                p1TOR.Inlines.Add(r1TOR);
                TableRow tr1 = new TableRow();
                tr1.Cells.Add(new TableCell(p1TOR));
                trg2.Rows.Add(tr1);
            }
        }
        #endregion
    }
}
