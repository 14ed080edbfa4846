/*
 * Builds the per-phase timing table and its footnote table for the current output sequence of the
 * site's output set. The content is rebuilt when the report template fragment changes and when the
 * signal timing output options change. The handler for the options change is attached or detached
 * as the assign scheme is set or cleared. populatePhaseInfoTable fills the phase rows and collects
 * footnote keys and texts into a sorted dictionary. CreateDocumentContent then turns that
 * dictionary into footnote rows, unless the template fragment or the standard fragment setting
 * hides footnotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Representation of a standard report.
    /// </summary>
    public partial class AssignNetworkSiteTimingAnalysisPhaseInfoFlowDoc
        : Controls.BaseNetworkSiteOutputFlowDocument
    {
        #region  Private Constants and Variables

        /// <summary>
        /// Texts shown in the reference phase column: the true text for the reference phase, the
        /// false text for every other phase.
        /// </summary>
        private string _valueTrueStr;
        private string _valueFalseStr;
        /// <summary>
        /// Number format string that is passed to ToString for each timing value in the table; the
        /// phase frequency column does not use it.
        /// </summary>
        private string _formatTimingResults;

        #endregion
        #region  Public Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public AssignNetworkSiteTimingAnalysisPhaseInfoFlowDoc()
        {
            _valueTrueStr = "Y";
            _valueFalseStr = "-";
            // The number format is read here and read again when the signal timing output
            // options change.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            // Creates the named document elements (trTiming, paraTiming and the table row groups)
            // that the other methods fill or style.
            InitializeComponent();
        }

        #endregion

        #region  Protected Methods

        /// <summary>
        /// AssignSchemeProperty has changed.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Detaching on the old value and attaching on the new one keeps one handler when one
            // scheme replaces another; clearing the scheme leaves it detached, so option changes
            // no longer rebuild this document.
            if (args.OldValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        }

        /// <summary>
        /// Network_site_output_type has changed.
        /// </summary>
        /// <param name="args">The args.</param>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, and only then are the brush and paragraph style for the
            // new option read and applied.
            base.SiteOutputOptionPropertyChanged(args);

            // set block colour according to network site output option
            trTiming.Background = GetSiteOutputOptionBrush();
            paraTiming.Style = GetSiteOutputOptionParaStyle();

        }


        /// <summary>
        /// UserRepTemplateReportFragment has changed.
        /// </summary>
        /// <param name="args">The args.</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Any change of template fragment can change footnote visibility, so the whole content
            // is rebuilt.
            CreateDocumentContent();
        }

        #endregion

        #region  Private Methods

        /// <summary>
        /// Event that signals that the signal timing output options have changed
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The format must be read again before the rebuild, or the table would keep the old
            // number format.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        /// <summary>
        /// Event that signals that settings for standard fragment have changed
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// creation of user output report template
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // get site data and current output set
            Site site = NetworkSite.Site;
            Outputset outputSet = SiteOutput;

            // Each early return leaves any rows from an earlier build unchanged; this happens when
            // there is no output set, no assign scheme or no current output sequence.
            if (outputSet == null)
                return;

            if (AssignScheme == null)
                return;

            // Footnote keys collected while the phase rows are built; the sorted dictionary
            // removes duplicates and sets the order of the footnote rows.
            SortedDictionary<string, string> fnDict2 = new SortedDictionary<string, string>();

            Output_sequence outputSequence = outputSet.CurrentOutputSequence;

            if (outputSequence == null)
                return;

            // Phase rows are always rebuilt; the visibility checks below only decide whether
            // footnote rows are written.
            populatePhaseInfoTable(outputSequence, fnDict2, outputSet);

            // check to see if this fragment is visible
            if (UserRepTemplateReportFragment != null)
            {
                // When a template fragment is set, its setting decides alone, and the stored
                // standard setting is not consulted.
                if (UserRepTemplateReportFragment.FootnotesVisible.Value == false)
                {
                    tablerowgroupFootNote2.Rows.Clear();
                    return;
                }
            }
            else
            {
                // With no template fragment, visibility comes from the standard report fragment
                // setting found by report ID and fragment ID.
                StandardReportFragmentSetting standardFragment = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 111).FirstOrDefault().StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 11104).FirstOrDefault();
                if (!standardFragment.FootnotesVisible)
                {
                    tablerowgroupFootNote2.Rows.Clear();
                    return;
                }
            }

            // One row per collected footnote: a footnote number cell made from the key, then the
            // left-aligned text.
            tablerowgroupFootNote2.Rows.Clear();
            foreach (KeyValuePair<string, string> entry in fnDict2)
            {

                TableRow row = new TableRow();
                row.Cells.Add(createFootNoteNumCell(entry.Key));

                Paragraph paragraph1 = new Paragraph(new Run(entry.Value));
                paragraph1.TextAlignment = TextAlignment.Left;
                row.Cells.Add(new TableCell(paragraph1));

                tablerowgroupFootNote2.Rows.Add(row);
            }
        }



        /// <summary>
        /// populate phase info table
        /// </summary>
        private void populatePhaseInfoTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict2, Outputset Outputset)
        {
            // Clearing first stops repeated rebuilds from adding the rows again.
            tablerowgroupPhaseInfo.Rows.Clear();
            foreach (var outputPhase in outputSequence.SortedOutputPhases)
            {
                // Stays empty unless the frequency option is 1 to 4, so the superscript cell of
                // the row is then blank.
                String fnKeyStr = "";
                TableRow row = new TableRow();
                row.Cells.Add(createValueCell(outputPhase.Phase.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                row.Cells.Add(createValueCell(outputPhase.IsReferencePhase ? _valueTrueStr : _valueFalseStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Change_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Start_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                // A phase with a displayed green time of zero or less shows "***" in its three
                // green columns. The "***" footnote is registered, and the dictionary keeps only
                // one entry for it however many phases hit this case.
                if (outputPhase.Displayed_green_time > 0.0)
                {
                    row.Cells.Add(createValueCell(outputPhase.Green_start.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(outputPhase.Displayed_green_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(outputPhase.Green_end.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    row.Cells.Add(createValueAlMCCell("***", TextAlignment.Right));
                    row.Cells.Add(createValueAlMCCell("***", TextAlignment.Right));
                    row.Cells.Add(createValueAlMCCell("***", TextAlignment.Right));

                    addFootnote2(fnDict2, "***");
                }

                row.Cells.Add(createValueCell(outputPhase.Terminating_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                // Only the first three characters of the version are compared, e.g. "9.0.2"
                // becomes "9.0"; a shorter version string is compared as it stands.
                string generatedByReleaseNumber = Outputset.GeneratedByVersion;

                if (Outputset.GeneratedByVersion.Count() >= 3)
                    generatedByReleaseNumber = Outputset.GeneratedByVersion.Substring(0, 3);

                // For output produced by release 9.0 the frequency shows "NA" and no frequency
                // footnote key is set.
                if (generatedByReleaseNumber == "9.0")
                {
                    row.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Options 1 to 4 each use their own digit as the footnote key; any other value
                    // adds no footnote.
                    switch (outputPhase.Phase_frequency_option)
                    {
                        case 1:
                            fnKeyStr = "1";
                            addFootnote(fnDict2, fnKeyStr);
                            break;
                        case 2:
                            fnKeyStr = "2";
                            addFootnote(fnDict2, fnKeyStr);
                            break;
                        case 3:
                            fnKeyStr = "3";
                            addFootnote(fnDict2, fnKeyStr);
                            break;
                        case 4:
                            fnKeyStr = "4";
                            addFootnote(fnDict2, fnKeyStr);
                            break;
                    }

                    // Frequency always shows one decimal, e.g. 2.5 gives "2.5", whatever the
                    // user's number format.
                    row.Cells.Add(createValueCell(outputPhase.Phase_frequency.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                // Added in both branches so every row has the same number of cells; the cell is
                // blank when fnKeyStr is empty.
                row.Cells.Add(createSuperscriptCell(fnKeyStr, TextAlignment.Left));
                row.Cells.Add(createValueCell(outputPhase.Phase_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Phase_split_percent.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                tablerowgroupPhaseInfo.Rows.Add(row);
            }

            // apply left and right padding to the rows
            applyRowLeftRightPadding(tablerowgroupPhaseInfo);
        }



        /// <summary>
        /// add footnote initially use single char footnote references
        /// 
        /// get footnote correponsing to key
        /// 
        /// if it does not exist add it
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // The first text stored for a key is kept. Key "2" looks up resource
            // "reportTimingAnalysisPhaseInfoFootnote_2", and a missing or non-string resource
            // gives a null text.
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource("reportTimingAnalysisPhaseInfoFootnote_" + key) as string);
            }

        }

        /// <summary>
        ///  Add footnote for two-part value in cell
        /// </summary>
        /// <param name="fnDict2"></param>
        /// <param name="key"></param>
        private void addFootnote2(SortedDictionary<string, string> fnDict2, string key)
        {
            // Uses a different resource prefix from addFootnote, so key "***" looks up
            // "reportTimingAnalysisFootnote_***".
            if (!fnDict2.ContainsKey(key))
            {
                fnDict2.Add(key, TryFindResource("reportTimingAnalysisFootnote_" + key) as string);
            }
        }

        /// <summary>
        /// create TableCell that carries the value followed by an empty run, with the given alignment
        /// </summary>
        /// <param name="firstValue"></param>
        /// <param name="align"></param>
        /// <returns></returns>
        private TableCell createValueAlMCCell(string firstValue, TextAlignment align)
        {
            Paragraph paragraph1;

            Run rightRun;
            Run leftRun;

            paragraph1 = new Paragraph();

            // The value goes in the left run with the left superscript style, and the empty right
            // run that follows uses the superscript style.
            leftRun = new Run(firstValue);
            leftRun.Style = TryFindResource("outputReportStyleRunLeftSuperscript") as Style;
            paragraph1.Inlines.Add(leftRun);

            // This is done so that the same amount of space is used as other values in the report
            rightRun = new Run("");
            rightRun.Style = TryFindResource("outputReportStyleRunSuperscript") as Style;
            paragraph1.Inlines.Add(rightRun);


            // The alignment applies to the whole paragraph; the green columns pass Right so "***"
            // lines up with the numbers.
            paragraph1.TextAlignment = align;
            return new TableCell(paragraph1);
        }



        #endregion
    }
}
