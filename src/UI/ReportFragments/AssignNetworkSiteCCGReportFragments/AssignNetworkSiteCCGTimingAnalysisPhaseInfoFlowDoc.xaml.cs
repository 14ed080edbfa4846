/*
 * Builds a flow-document table of phase timing results for the first site of the network's
 * assigned scheme, plus a footnote table beneath it. CreateDocumentContent rebuilds both whenever
 * the report template fragment changes or the signal timing output options change; the
 * scheme-change override keeps the options event subscribed only while a scheme is assigned.
 * populatePhaseInfoTable writes one row per output phase and collects footnote keys into a sorted
 * dictionary. CreateDocumentContent then turns that dictionary into footnote rows if footnotes are
 * visible, with each footnote's text looked up from resources by its key.
 */
#region Using directives

using System;
using System.Windows;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

#endregion

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    public partial class AssignNetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructor etc

        /// <summary>
        /// Marker strings shown in the reference-phase column: the first for the reference phase,
        /// the second for every other phase.
        /// </summary>
        private string _valueTrueStr = "Y";
        private string _valueFalseStr = "-";
        /// <summary>
        /// The format is read when the document is constructed. Later changes to the option
        /// read it again before the content is rebuilt.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        public AssignNetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removing the handler before the base call and adding it afterwards keeps a single
        /// subscription when one scheme replaces another, and leaves none once the scheme is
        /// cleared.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
        }

        /// <summary>
        /// Footnote visibility is read from the template fragment, so the content is rebuilt each
        /// time the fragment changes.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The format is read again before the rebuild so that every timing cell uses the new
            // number format.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();

        protected override void CreateDocumentContent()
        {
            /* Object pointers and formatting strings
             */
            var fnDict2 = new SortedDictionary<string, string>();
            Output_sequence outputSequence;
            bool? FootnotesVisible;

            // Returns before any table is cleared, so rows from an earlier build stay in place
            // while no output is available.
            if ((AssignScheme == null) || (AssignScheme.NetworkOutput == null))
                return;

            // Clearing first stops a rebuild from appending a second copy of every phase row.
            tablerowgroupPhaseInfo.Rows.Clear();
            // Only the first site in SortedNetworkSites is reported; First() throws if the network
            // has no sites.
            outputSequence = AssignScheme.GetNetworkSiteOutputset(NetworkCCG.SortedNetworkSites.First()).CurrentOutputSequence;
            if (outputSequence != null)
                populatePhaseInfoTable(outputSequence, fnDict2);

            // When the document has a template fragment, that fragment decides footnote
            // visibility. Otherwise the standard report settings entry matched by report and
            // fragment ID decides it.
            if (UserRepTemplateReportFragment != null)
            {
                FootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;

                // FootnotesVisible is nullable, and reading Value requires it to hold a value.
                if (FootnotesVisible.Value)
                {
                    tablerowgroupFootNote2.Rows.Clear();

                    // The dictionary is sorted, so footnotes are listed in key order, each key
                    // once, however many phases raised it.
                    foreach (KeyValuePair<String, String> kvp1 in fnDict2)
                    {
                        TableRow row = new TableRow();
                        row.Cells.Add(createFootNoteNumCell(kvp1.Key));
                        Paragraph p = new Paragraph(new Run(kvp1.Value)) { TextAlignment = TextAlignment.Left };
                        row.Cells.Add(new TableCell(p));
                        tablerowgroupFootNote2.Rows.Add(row);
                    }
                }
                else
                {
                    // Clearing here removes footnotes left from an earlier build when footnotes
                    // are now hidden.
                    tablerowgroupFootNote2.Rows.Clear();
                }
            }
            else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11104).FootnotesVisible)
            {
                tablerowgroupFootNote2.Rows.Clear();

                foreach (KeyValuePair<String, String> kvp1 in fnDict2)
                {
                    TableRow row = new TableRow();
                    row.Cells.Add(createFootNoteNumCell(kvp1.Key));
                    Paragraph p = new Paragraph(new Run(kvp1.Value)) { TextAlignment = TextAlignment.Left };
                    row.Cells.Add(new TableCell(p));
                    tablerowgroupFootNote2.Rows.Add(row);
                }
            }
            else
            {
                tablerowgroupFootNote2.Rows.Clear();
            }
        }

        /// <summary>
        /// Fills tablerowgroupPhaseInfo and records in fnDict2 each footnote key the rows refer to,
        /// for CreateDocumentContent to render.
        /// </summary>
        private void populatePhaseInfoTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict2)
        {
            Outputset outputSet = outputSequence.Outputset;

            String fnStr;

            /* Iteration through output phases
             */
            using var sortedOutputPhase = outputSequence.SortedOutputPhases.GetEnumerator();

            while (sortedOutputPhase.MoveNext())
            {
                Output_phase phase = sortedOutputPhase.Current;

                // Reset for each phase so that a phase without a frequency footnote gets an empty
                // superscript cell, not the previous phase's key.
                fnStr = String.Empty;

                var pRow = new TableRow();
                pRow.Cells.Add(createValueCell(phase.Phase.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                pRow.Cells.Add(createValueCell(phase.IsReferencePhase ? _valueTrueStr : _valueFalseStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                pRow.Cells.Add(createValueCell(phase.Change_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                pRow.Cells.Add(createValueCell(phase.Start_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                // A displayed green of zero or less replaces green start, duration and end with
                // three "***" cells and registers the matching footnote. Either branch adds three
                // cells, so every row keeps twelve columns.
                if (phase.Displayed_green_time > 0)
                {
                    pRow.Cells.Add(createValueCell(phase.Green_start.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    pRow.Cells.Add(createValueCell(phase.Displayed_green_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    pRow.Cells.Add(createValueCell(phase.Green_end.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    pRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Center));
                    pRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Center));
                    pRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Center));
                    addFootnote2(fnDict2, "***");
                }

                pRow.Cells.Add(createValueCell(phase.Terminating_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                string versionNumberExtra;
                // Keeps the first three characters of the generating version: "9.0.2" gives "9.0",
                // and a shorter string is used as it is.
                if (outputSet.GeneratedByVersion.Length >= 3)
                    versionNumberExtra = outputSet.GeneratedByVersion.Substring(0,3);
                else
                    versionNumberExtra = outputSet.GeneratedByVersion;                

                // For output generated by a version beginning "9.0", the frequency column shows
                // "NA" and no frequency footnote is added.
                if (versionNumberExtra == "9.0")
                {
                    pRow.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Options 1 to 4 each use their own number as the footnote key, e.g. option 3
                    // adds footnote "3". Any other value adds nothing and leaves fnStr empty.
                    switch (phase.Phase_frequency_option)
                    {
                        case 1:
                            fnStr = "1";
                            addFootnote(fnDict2, fnStr);
                            break;
                        case 3:
                            fnStr = "3";
                            addFootnote(fnDict2, fnStr);
                            break;
                        case 4:
                            fnStr = "4";
                            addFootnote(fnDict2, fnStr);
                            break;
                        case 2:
                            fnStr = "2";
                            addFootnote(fnDict2, fnStr);
                            break;
                    }
                    // Frequency always uses one decimal place and ignores the user's timing number
                    // format.
                    pRow.Cells.Add(createValueCell(phase.Phase_frequency.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                // The footnote superscript cell is added in both branches, so the columns stay
                // aligned with the header.
                pRow.Cells.Add(createSuperscriptCell(fnStr, TextAlignment.Left));
                pRow.Cells.Add(createValueCell(phase.Phase_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                pRow.Cells.Add(createValueCell(phase.Phase_split_percent.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                tablerowgroupPhaseInfo.Rows.Add(pRow);
            }
            // Padding is applied once, after every phase row has been added.
            applyRowLeftRightPadding(tablerowgroupPhaseInfo);
        }

        /// <summary>
        /// Adds a key only on its first use; the text comes from the resource named with the
        /// frequency footnote prefix and the key.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key)) fnDict.Add(key, TryFindResource($"reportTimingAnalysisPhaseInfoFootnote_{key}") as string);
        }

        /// <summary>
        /// Same as addFootnote, but looks the text up under a different resource prefix, which is
        /// used for the "***" green-time marker.
        /// </summary>
        private void addFootnote2(SortedDictionary<string, string> fnDict2, string key)
        {
            if (!fnDict2.ContainsKey(key)) fnDict2.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
        }

        #endregion
    }
}
