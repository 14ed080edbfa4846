/*
 * Builds a phase timing summary table for the current output sequence, with one column per sorted
 * output phase and six fixed rows: name, change time, green time, phase time, split and frequency.
 * CreateDocumentContent resets the footnote dictionary and rebuilds the table, and it is called
 * after the template fragment property changes and from the settings-changed handler. While it
 * fills the cells, the build records whether any displayed green time is zero and collects
 * frequency-option footnotes. It then adds or removes the footnote sections in the parent flow
 * document and the legend, depending on whether footnotes are visible.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Documents;
	using Data;
	using Classes;
	using Controls;
	using UserSettings;

    /// <summary>
    /// Interaction logic for NetworkSiteCCGPhaseTimingSummaryFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteCCGPhaseTimingSummaryFlowDoc : BaseNetworkCCGOutputFlowDocument {

        #region Private Variables

        /// <summary>
        /// Maps a footnote key to its resource text. It is sorted by key, so the footnote rows come
        /// out in key order ("1" to "4"), and it is recreated on each rebuild.
        /// </summary>
        SortedDictionary<string, string> fnDict;
        /// <summary>
        /// Number format for the change, green and phase times. It is read once in the constructor,
        /// so a later change to the setting only applies to a new instance.
        /// </summary>
        string _formatTimingResults;

        List<PhaseDisplay> currentPhaseDisplays = new List<PhaseDisplay>();

        /// <summary>
        /// Set when any phase shows "***" for a zero green time, and it decides whether the special
        /// footnote section is placed in the document.
        /// </summary>
        bool _showFootnoteX = false;

        #endregion

        /// <summary>
		/// Constructor
		/// </summary>
		public NetworkSiteCCGPhaseTimingSummaryFlowDoc() {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            InitializeComponent();
		}

		#region OnNetworkPropertyChanged and OnReportFragmentPropertyChanged

		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {
			var oldNetwork = args.OldValue as NetworkSite;
			base.NetworkPropertyChanged(args);
			var newNetwork = args.NewValue as NetworkSite;
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args) {
			base.UserReportTemplateReportFragmentPropertyChanged(args);
			// A rebuild runs only once a network is set, and CreateDocumentContent also returns
			// early when NetworkCCG is null.
			if (Network == null) return;
            CreateDocumentContent();
		}

		void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) {
			CreateDocumentContent();
		}

		#endregion

		protected override void CreateDocumentContent() {
            if (NetworkCCG == null) return;
            // A fresh dictionary per rebuild keeps footnotes collected for an earlier sequence
            // from reappearing.
            fnDict = new SortedDictionary<string, string>();
            populatePhaseTimingTable();
        }

        #region populate tables

        private void populatePhaseTimingTable() {

            // make column buckets, implicitly this sets number of columns
            timingResultsTable.Columns.Clear();
            timingResultsTable.RowGroups.Clear();

            // The columns and rows are cleared before this check, so with no output sequence the
            // table stays empty and the footnote sections are left as they were.
            if (currentOutputSequence == null) return;

            string unit = (string)TryFindResource("reportPhasingSummaryTimingAndUnitFormat");
            string secs = (string)TryFindResource("unitstring_Sec");
            string percentage = TryFindResource("unitstring_Percentage") as string;

            _showFootnoteX = false;

            // The phase count sets the column widths: up to 11 phases get a 140-wide header column
            // and fixed 50-wide phase columns, while 12 phases give a 130-wide header and
            // auto-width phase columns.
            var count = currentOutputSequence.SortedOutputPhases.Count();

            timingResultsTable.Columns.Add(new TableColumn() { Width = new GridLength((count <= 11) ? 140 : 130) });
            if (count <= 11) {
                for (int i = 0; i < count; i++) {
                    timingResultsTable.Columns.Add(new TableColumn() { Width = new GridLength(50) });
                }
            }
            else {
                for (int i = 0; i < count; i++) {
                    timingResultsTable.Columns.Add(new TableColumn() { Width = GridLength.Auto });
                }
            }

            // Each row gets its header cell here, and the phase loop then appends exactly one cell
            // per row for each phase, which keeps all six rows aligned column by column.
            var tableRowGroupOutputPhasing = new TableRowGroup();

            var row1 = new TableRow();
            row1.Cells.Add(createRowHeaderCell((string)TryFindResource("reportPhasingSummaryPhase")));
            tableRowGroupOutputPhasing.Rows.Add(row1);

            var row2 = new TableRow();
            // The unit resource is a format string that combines a label with its unit, here
            // seconds.
            row2.Cells.Add(createRowHeaderCell(string.Format(unit,
                    TryFindResource("reportPhasingSummaryPhaseChangeTime"),
                    secs)));
            tableRowGroupOutputPhasing.Rows.Add(row2);

            var row3 = new TableRow();
            row3.Cells.Add(createRowHeaderCell(string.Format(unit,
                    TryFindResource("reportPhasingSummaryGreenTime"),
                    secs)));
            tableRowGroupOutputPhasing.Rows.Add(row3);

            var row4 = new TableRow();
            row4.Cells.Add(createRowHeaderCell(string.Format(unit,
                    TryFindResource("numericdataitem_phase_time"),
                    secs)));
            tableRowGroupOutputPhasing.Rows.Add(row4);

            var row5 = new TableRow();
            row5.Cells.Add(createRowHeaderCell((string)TryFindResource("reportPhasingSummaryPhaseSplit")));
            tableRowGroupOutputPhasing.Rows.Add(row5);

            var row6 = new TableRow();
            row6.Cells.Add(createRowHeaderCell(string.Format(unit,
                    TryFindResource("reportPhasingSummaryPhaseFrequency"),
                    percentage)));
            tableRowGroupOutputPhasing.Rows.Add(row6);

            string footNoteIdent = "";
            foreach (var displayPhase in currentOutputSequence.SortedOutputPhases) {

                Phase phaseObject = displayPhase.Phase;
                // Reset for each phase, so a phase without a recognised frequency option gets no
                // superscript.
                footNoteIdent = "";

                // Phase ID, Change Time and Green Time rows are the same for all cases

                row1.Cells.Add(createPhaseNameHeaderCell(phaseObject.Name));
                row2.Cells.Add(createBorderedValueCell(displayPhase.Change_time.ToString(_formatTimingResults)));
                // A zero green time is shown as "***" instead of a number and turns on the special
                // footnote.
                if (displayPhase.Displayed_green_time == 0) {
                    row3.Cells.Add(createSpecialValueCell("***"));
                    _showFootnoteX = true;
                }
                else {
                    row3.Cells.Add(createBorderedValueCell(displayPhase.Displayed_green_time.ToString(_formatTimingResults)));
                }

                // Phase time and Phase split rows:
                row4.Cells.Add(createBorderedValueCell(displayPhase.Phase_time.ToString(_formatTimingResults)));
                // The split is phase time divided by the cycle time of the phase's own output
                // sequence, and the cast makes this floating-point division. For example, a phase
                // time of 30 with a cycle of 120 gives 0.25, which P0 formats as 25 % in the
                // current culture's style.
                row5.Cells.Add(createBorderedValueCell(((double)displayPhase.Phase_time / displayPhase.Output_sequence.Cycle_time).ToString("P0")));

                // Phase frequency row:
                string version = currentOutputSequence.Outputset.GeneratedByVersion;
                // Only the first three characters are compared, so a version string starting "9.0"
                // matches. Strings shorter than three characters are compared whole.
                if (version.Length >= 3) {
                    version = version.Substring(0, 3);
                }

                // For these outputs the frequency cell shows "NA" with an empty superscript, and
                // continue skips the frequency-option footnotes for this phase.
                if (version == "9.0") {
                    row6.Cells.Add(createValueCellWithSuperScript("NA", footNoteIdent));
                    continue;
                }

                // Options 1 to 4 each register a footnote whose key is the same digit. Any other
                // value leaves the identifier empty, so no footnote is added.
                switch (displayPhase.Phase_frequency_option) {
                    case 1:
                        footNoteIdent = "1";
                        addFootnote(fnDict, footNoteIdent);
                        break;
                    case 3:
                        footNoteIdent = "3";
                        addFootnote(fnDict, footNoteIdent);
                        break;
                    case 4:
                        footNoteIdent = "4";
                        addFootnote(fnDict, footNoteIdent);
                        break;
                    case 2:
                        footNoteIdent = "2";
                        addFootnote(fnDict, footNoteIdent);
                        break;
                }

                row6.Cells.Add(createValueCellWithSuperScript(displayPhase.Phase_frequency.ToString("F1"), footNoteIdent));
            }

            applyRowLeftRightPadding(tableRowGroupOutputPhasing);
            timingResultsTable.RowGroups.Add(tableRowGroupOutputPhasing);

            // do footnotes
            bool doFootnote;
            // The template fragment's own footnote setting takes priority. Without a template, the
            // setting comes from the standard report settings entry matched by these IDs.
            if (UserRepTemplateReportFragment != null) {
                bool? templateFootnote = UserRepTemplateReportFragment.FootnotesVisible;
                doFootnote = templateFootnote.Value;
            }
            else {
                doFootnote = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 104)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10401)
                    .FootnotesVisible;
            }

            // When footnotes are hidden, both footnote sections are taken out of the parent
            // document and the legend is removed from the results section. The method then
            // returns, leaving the footnote table rows as they were.
            if (!doFootnote) {
                if (sectionPhaseTimingResults.Parent != null) {
                    FlowDocument fd1 = (FlowDocument)sectionPhaseTimingResults.Parent;
                    if (fd1 != null) {
                        if (fd1.Blocks.Contains(sectionSpecialFootnote)) {
                            fd1.Blocks.Remove(sectionSpecialFootnote);
                        }
                        if (fd1.Blocks.Contains(sectionNormalFootnote)) {
                            fd1.Blocks.Remove(sectionNormalFootnote);
                        }
                    }
                }
                if (sectionPhaseTimingResults.Blocks.Contains(paraLegend)) {
                    sectionPhaseTimingResults.Blocks.Remove(paraLegend);
                }
                return;
            }

            // The footnote sections are siblings of the results section in the parent flow
            // document, so they are placed relative to it there.
            FlowDocument fd = (FlowDocument)sectionPhaseTimingResults.Parent;
            if (fd != null) {

                // setup special footnote
                if (!fd.Blocks.Contains(sectionSpecialFootnote)) {
                    if (_showFootnoteX) {
                        fd.Blocks.InsertAfter(this.FindName("sectionPhaseTimingResults") as System.Windows.Documents.Block, sectionSpecialFootnote);
                    }
                }
                else if (!_showFootnoteX) {
                    fd.Blocks.Remove(sectionSpecialFootnote);
                }

                // setup normal footnote position
                if (!fd.Blocks.Contains(sectionNormalFootnote)) {
                    if (_showFootnoteX) {
                        fd.Blocks.InsertAfter(this.FindName("sectionSpecialFootnote") as System.Windows.Documents.Block, sectionNormalFootnote);
                    }
                    else {
                        fd.Blocks.InsertAfter(this.FindName("sectionPhaseTimingResults") as System.Windows.Documents.Block, sectionNormalFootnote);
                    }
                }
            }

            // setup legend
            if (!sectionPhaseTimingResults.Blocks.Contains(paraLegend)) {
                // The legend sits inside the results section, directly after the timing table.
                sectionPhaseTimingResults.Blocks.InsertAfter(this.FindName("timingResultsTable") as System.Windows.Documents.Block, paraLegend);
            }
            legendText.Text = TryFindResource("reportFootnote_YellowAndAllRedNote") as string;

            // setup normal footnote
            tablerowgroupFootNote.Rows.Clear();
            // Walks the sorted dictionary, so each collected footnote becomes one row holding its
            // number cell and its left-aligned text.
            var ie = fnDict.GetEnumerator();

            while (ie.MoveNext()) {

                var current = ie.Current;
                var row = new TableRow();
                row.Cells.Add(createFootNoteNumCell(current.Key));
                Paragraph para = new Paragraph(new Run(current.Value));
                para.TextAlignment = TextAlignment.Left;
                row.Cells.Add(new TableCell(para));
                tablerowgroupFootNote.Rows.Add(row);
            }
        }

        /// <summary>
        /// Adds each key only once, however many phases use that option. The text comes from the
        /// resource named with the key as suffix, and TryFindResource yields null when no such
        /// resource is found.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key) {
            if(!fnDict.ContainsKey(key)) {
                fnDict.Add(key, TryFindResource(string.Format("reportTimingAnalysisPhaseInfoFootnote_{0}", key)) as string);
            }
        }

        #endregion
    }


}
