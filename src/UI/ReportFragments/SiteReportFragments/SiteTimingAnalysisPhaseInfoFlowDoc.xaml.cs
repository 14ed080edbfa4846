/*
 * Builds a flow-document table of per-phase signal timing results for the current output sequence,
 * plus a footnote table beneath it. CreateDocumentContent resets the footnote dictionary and calls
 * GenerateOrUpdateReport. That method fills the phase table first, because populatePhaseInfoTable
 * records each marker it uses in fnDict2. It then decides whether footnotes are visible and writes
 * one footnote row per collected marker. The fields set in the constructor supply the
 * reference-phase flags and the number format for every timing cell.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteTimingAnalysisPhaseInfoFlowDoc.xaml
    /// 
    /// Displays Signal timing results
    /// </summary>
    public partial class SiteTimingAnalysisPhaseInfoFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Keys are markers ("***" and "1" to "4") and values are the resource text found for them;
        /// being sorted, the footnote rows come out in key order whatever order the phases added
        /// them.
        /// </summary>
        SortedDictionary<string, string> fnDict2;       // String dictionary used for footnotes. Holds markers and footnotes.

        string _valueTrueStr;
        string _valueFalseStr;
        /// <summary>
        /// Read once in the constructor, so every later rebuild uses the format that was in effect
        /// when this instance was created.
        /// </summary>
        string _formatTimingResults;
        #region Constructor and cleanup

        public SiteTimingAnalysisPhaseInfoFlowDoc()
        {
            _valueTrueStr = "Y";           // Indicator that this is a reference phase
            _valueFalseStr = "-";          // Indicator that this is NOT a reference phase

            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }
        #endregion

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
        }

        /// <summary>
        /// The document is rebuilt only once a Site is present, since the content depends on its
        /// output set.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Site != null)
            {
                CreateDocumentContent();
            }
        }


        /// <summary>
        /// Rebuilds the whole document, including the footnote dictionary, whenever standard
        /// fragment settings change.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Need our own local version of this function, because the current
        /// appearance of the program when this window is fist loaded is saved in the
        /// RTF file.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            fnDict2 = new SortedDictionary<string, string>();

            GenerateOrUpdateReport();
        }

        /// <summary>
        /// Permits adding columns, implementing sorting, etc.
        /// Creates and populates rows of the table. Note that, although it is possible to
        /// create a Table in code, the Table.Rows.Add is not a valid method; so it is
        /// necessary to declare at least one TableRowGroup on the XAML object and reference
        /// it here.
        /// </summary>
        private void populatePhaseInfoTable(Output_sequence outputSequence)
        {
            string footNoteMarker = "";

            // Any previous rows will have been removed when the template was created. But if the
            // number of displayed options has changed then that template will need to be updated
            // and we should remove leftover rows first.
            tablerowgroupPhaseInfo.Rows.Clear();

            using (IEnumerator<Output_phase> phaseEnumerator = outputSequence.SortedOutputPhases.GetEnumerator()) //Get an enumerator of the phases
            {
                while (phaseEnumerator.MoveNext())
                {
                    Output_phase phase = phaseEnumerator.Current; //Store the phase

                    // Reset for each phase so one phase's frequency marker never carries into the
                    // next row; it stays empty if the option is not 1 to 4 or the output is from
                    // 9.0.
                    footNoteMarker = "";

                    TableRow phaseRow = new TableRow();
                    phaseRow.Cells.Add(createValueCell(phase.Phase.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    phaseRow.Cells.Add(createValueCell(phase.IsReferencePhase ? _valueTrueStr : _valueFalseStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                    phaseRow.Cells.Add(createValueCell(phase.Change_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    phaseRow.Cells.Add(createValueCell(phase.Start_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                    // Every branch adds the same number of cells, twelve per row, so the columns
                    // stay aligned; with no displayed green the three green columns show "***" and
                    // the matching footnote is recorded.
                    if (phase.Displayed_green_time > 0)
                    {
                        phaseRow.Cells.Add(createValueCell(phase.Green_start.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        phaseRow.Cells.Add(createValueCell(phase.Displayed_green_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                        phaseRow.Cells.Add(createValueCell(phase.Green_end.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        phaseRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Right));
                        phaseRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Right));
                        phaseRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Right));
                        // Uses the general timing-analysis footnote resource rather than the
                        // phase-info one used for the numeric markers.
                        addFootnote2(fnDict2, "***");
                    }

                    phaseRow.Cells.Add(createValueCell(phase.Terminating_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                    // Only the first three characters are compared, so "9.0.4" and "9.01" both
                    // become "9.0" and show "NA", while "10.0" becomes "10." and does not; strings
                    // shorter than three characters are compared whole.
                    string generatedByVersion = outputSequence.Outputset.GeneratedByVersion;
                    if (generatedByVersion.Length >= 3)
                    {
                        generatedByVersion = generatedByVersion.Substring(0, 3);
                    }

                    if (generatedByVersion == "9.0")
                    {
                        phaseRow.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                    }
                    else
                    {
                        // Each frequency option from 1 to 4 uses its own number as the marker,
                        // which both labels the superscript cell and selects the footnote text.
                        if (phase.Phase_frequency_option == 1)
                        {
                            footNoteMarker = "1";
                            addFootnote(fnDict2, footNoteMarker);
                        }
                        else if (phase.Phase_frequency_option == 3)
                        {
                            footNoteMarker = "3";
                            addFootnote(fnDict2, footNoteMarker);
                        }
                        else if (phase.Phase_frequency_option == 4)
                        {
                            footNoteMarker = "4";
                            addFootnote(fnDict2, footNoteMarker);
                        }
                        else if (phase.Phase_frequency_option == 2)
                        {
                            footNoteMarker = "2";
                            addFootnote(fnDict2, footNoteMarker);
                        }

                        // Fixed to one decimal place rather than the user format, so a frequency
                        // of 2 shows as "2.0".
                        phaseRow.Cells.Add(createValueCell(phase.Phase_frequency.ToString("F1"), enumSITableCellSuperscript.Superscript));
                    }

                    // Holds the marker chosen above, or an empty superscript when no frequency
                    // option matched.
                    phaseRow.Cells.Add(createSuperscriptCell(footNoteMarker, TextAlignment.Left));
                    phaseRow.Cells.Add(createValueCell(phase.Phase_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    phaseRow.Cells.Add(createValueCell(phase.Phase_split_percent.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                    tablerowgroupPhaseInfo.Rows.Add(phaseRow);
                }
            }
            // Runs after all rows are added so the padding reaches every row.
            applyRowLeftRightPadding(tablerowgroupPhaseInfo);
        }

        /// <summary>
        /// The ContainsKey check keeps each marker to one entry however many phases use it, and it
        /// avoids the exception Add throws on a duplicate key.
        /// </summary>
        private void addFootnote2(SortedDictionary<string, string> fnDict2, string key)
        {
            if (!fnDict2.ContainsKey(key))
            {
                fnDict2.Add(key, this.TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
            }
        }

        /// <summary>
        /// Same once-only rule as addFootnote2, but it looks up the resource key with the
        /// phase-info footnote prefix.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, this.TryFindResource(string.Format("reportTimingAnalysisPhaseInfoFootnote_{0}", key)) as string);
            }
        }

        private void GenerateOrUpdateReport()
        {
            Output_sequence currentSequence;
            bool? optionsOkay;
            bool footnotesVisible;

            // Emptied here as well as in CreateDocumentContent, so a direct call still starts with
            // no markers left from a previous pass.
            fnDict2.Clear();

            if (Outputset != null)
            {
                currentSequence = Outputset.CurrentOutputSequence;
            }
            else
            {
                currentSequence = null;
            }

            // With no current sequence the method returns before touching either table, so rows
            // from an earlier pass stay in place.
            if (currentSequence == null)
            {
                return;
            }

            populatePhaseInfoTable(currentSequence);

            // A template fragment's own setting takes priority, and its FootnotesVisible must hold
            // a value or reading Value throws.
            if (UserRepTemplateReportFragment != null)
            {
                optionsOkay = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesVisible = optionsOkay.Value;
            }
            else
            {
                // Without a template, the stored standard settings must contain report 111 with
                // fragment 11104; otherwise FirstOrDefault returns null and the chained access
                // throws.
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11104).FootnotesVisible;
            }

            //Footnotes
            tablerowgroupFootNote2.Rows.Clear();

            if (footnotesVisible)
            {//if footnotes are showing.
                using (IEnumerator<KeyValuePair<string, string>> enumerator = fnDict2.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        KeyValuePair<string, string> kv = enumerator.Current;

                        TableRow footNoteRow2 = new TableRow();

                        // The marker goes in the first cell and its text in a left-aligned second
                        // cell, mirroring the superscript markers in the phase table.
                        footNoteRow2.Cells.Add(createFootNoteNumCell(kv.Key));
                        Paragraph footNoteNameContent2 = new Paragraph((new Run(kv.Value)));

                        footNoteNameContent2.TextAlignment = TextAlignment.Left;
                        footNoteRow2.Cells.Add(new TableCell(footNoteNameContent2));

                        tablerowgroupFootNote2.Rows.Add(footNoteRow2);
                    }
                }
            }
        }
    }
}
