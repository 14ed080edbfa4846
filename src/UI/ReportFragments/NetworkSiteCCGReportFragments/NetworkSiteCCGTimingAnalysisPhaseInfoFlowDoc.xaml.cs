/*
 * Fills a flow document's phase table with one row per output phase of the first sorted network
 * site's current output sequence, and a second table with the footnotes those rows cite.
 * CreateDocumentContent clears and rebuilds both tables. It runs when the report template fragment
 * changes while a network is set, and when the signal timing output setting changes, which also
 * refreshes the cached number format. populatePhaseInfoTable builds the rows and records each
 * cited footnote once in a sorted dictionary that the footnote loop then reads, so footnotes are
 * listed in key order however many phases cite them.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ReportFragments;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc.xaml
    /// </summary>

    public partial class NetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Text for the reference-phase column: "Y" when the phase is the reference phase, "-"
        /// otherwise.
        /// </summary>
        private string _valueTrueStr = "Y";
        private string _valueFalseStr = "-";
        private string _formatTimingResults;
        public NetworkSiteCCGTimingAnalysisPhaseInfoFlowDoc() : base()
        {
            InitializeComponent();
            // The number format is read at construction and again when the timing output setting
            // changes, and used for every timing value;
            // frequency uses a fixed one-decimal format instead.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
        }

        /// <summary>
        /// Moves the settings-change subscription along with the bound network. The handler is
        /// detached when an old value existed and attached when a new one is set, so replacing one
        /// network with another does not add a second subscription, and unbinding stops the
        /// refreshes.
        /// </summary>
        protected override void NetworkCCGPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkCCGPropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged (DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Template changes are only applied to the content once a network exists.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            // The cached format is refreshed before the rebuild so the new table already uses the
            // changed setting.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Returning here happens before anything is cleared, so a network without output keeps
            // whatever content was built earlier.
            if (NetworkCCG.Network.NetworkOutput == null)
            {
                return;
            }

            // Maps footnote key to footnote text for this rebuild only. populatePhaseInfoTable
            // fills it and the loop below reads it back in key order.
            SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();
            this.tablerowgroupPhaseInfo.Rows.Clear();
            // Only the first site in sorted order is reported. Without a current output sequence
            // the phase table stays empty and no footnotes are collected.
            var outputSequence = NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;
            if (outputSequence != null)
            {
                populatePhaseInfoTable(outputSequence, fnDict);
            }

            bool showFootnotes;
            // A user template fragment's FootnotesVisible decides, with null counting as hidden.
            // Otherwise the standard setting for report 111, fragment 11104, is used.
            if (UserRepTemplateReportFragment != null)
            {
                showFootnotes = UserRepTemplateReportFragment.FootnotesVisible == true;
            }
            else
            {
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 111).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11104).FootnotesVisible;
            }

            // Cleared even when footnotes are hidden, so footnotes from an earlier build do not
            // remain on screen.
            tablerowgroupFootNote2.Rows.Clear();

            if (showFootnotes)
            {
                foreach (var entry in fnDict)
                {
                    var newRow = new TableRow();

                    // Each footnote row has the key as a marker cell followed by the left-aligned
                    // footnote text.
                    newRow.Cells.Add(createFootNoteNumCell(entry.Key));

                    var paraFootNote = new Paragraph(new Run(entry.Value));

                    paraFootNote.TextAlignment = TextAlignment.Left;


                    newRow.Cells.Add(new TableCell(paraFootNote));

                    tablerowgroupFootNote2.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// Appends one row per phase in SortedOutputPhases order. The cell order must match the
        /// table's columns: name, reference flag, change time, starting intergreen, green start,
        /// displayed green, green end, terminating intergreen, frequency, footnote marker, phase
        /// time and split percent.
        /// </summary>
        private void populatePhaseInfoTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict2)
        {
            _ = outputSequence.Sequence.Site;
            _ = outputSequence.Outputset;
            _ = this.tablePhaseInfo.Columns.Count;

            foreach (var phase in outputSequence.SortedOutputPhases)
            {
                var name = phase.Phase.Name;

                // Marker for the footnote column; it stays empty unless a frequency option from 1
                // to 4 sets it.
                string fn2 = "";

                var newRow = new TableRow();
                newRow.Cells.Add(createValueCell(name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                newRow.Cells.Add(createValueCell(phase.IsReferencePhase ? _valueTrueStr : _valueFalseStr, TextAlignment.Left, enumSITableCellSuperscript.Superscript));


                newRow.Cells.Add(createValueCell(phase.Change_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                newRow.Cells.Add(createValueCell(phase.Start_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                // A phase whose displayed green is not positive gets "***" in all three green
                // cells and cites the "***" footnote. For example, three phases with zero
                // displayed green give nine "***" cells but only one "***" footnote entry.
                if (phase.Displayed_green_time > 0)
                {
                    newRow.Cells.Add(createValueCell(phase.Green_start.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                    newRow.Cells.Add(createValueCell(phase.Displayed_green_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                    newRow.Cells.Add(createValueCell(phase.Green_end.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    newRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Center));
                    newRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Center));
                    newRow.Cells.Add(createValueAlMCCell("***", TextAlignment.Center));
                    addFootnote2(fnDict2, "***");
                }

                newRow.Cells.Add(createValueCell(phase.Terminating_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                // Only the first three characters of the generating version are compared, so
                // "9.0.1" becomes "9.0" and shows NA for frequency. A version shorter than three
                // characters is compared whole.
                var test2 = outputSequence.Outputset.GeneratedByVersion;
                if (test2.Count() >= 3)
                {
                    test2 = outputSequence.Outputset.GeneratedByVersion.Substring(0, 3);
                }

                switch (test2)
                {
                    case "9.0":
                        {
                            newRow.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                            break;
                        }

                    default:
                        {
                            // Options 1 to 4 become both this row's marker and a footnote key,
                            // with the text taken from the reportTimingAnalysisPhaseInfoFootnote_
                            // resource for that number. Any other option leaves the marker empty,
                            // as does the 9.0 case above.
                            switch (phase.Phase_frequency_option)
                            {
                                case 1:
                                    {
                                        fn2 = "1";
                                        addFootnote(fnDict2, fn2);
                                        break;
                                    }

                                case 2:
                                    {
                                        fn2 = "2";
                                        addFootnote(fnDict2, fn2);
                                        break;
                                    }

                                case 3:
                                    {
                                        fn2 = "3";
                                        addFootnote(fnDict2, fn2);
                                        break;
                                    }

                                case 4:
                                    {
                                        fn2 = "4";
                                        addFootnote(fnDict2, fn2);
                                        break;
                                    }

                                default:
                                    break;
                            }

                            // Frequency always uses one decimal, e.g. 12.34 is shown as "12.3",
                            // whatever the timing format.
                            newRow.Cells.Add(createValueCell(phase.Phase_frequency.ToString("F1"), enumSITableCellSuperscript.Superscript));
                            break;
                        }
                }

                // The marker cell is added for every row, even when empty, so each row keeps the
                // same number of cells as the table has columns.
                newRow.Cells.Add(createSuperscriptCell(fn2, TextAlignment.Left));

                newRow.Cells.Add(createValueCell(phase.Phase_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                newRow.Cells.Add(createValueCell(phase.Phase_split_percent.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                this.tablerowgroupPhaseInfo.Rows.Add(newRow);
            }
            // Padding is applied once, after all rows exist, so it reaches every row that was
            // built.
            applyRowLeftRightPadding(tablerowgroupPhaseInfo);
        }

        /// <summary>
        /// Each key is added only once. Its text is the resource found for the key, or null when no
        /// resource is found or the resource is not a string, because TryFindResource returns null
        /// and "as string" yields null in those cases.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource($"reportTimingAnalysisPhaseInfoFootnote_{key}") as string);
            }
        }

        /// <summary>
        /// Works like addFootnote but uses the general reportTimingAnalysisFootnote_ resource
        /// prefix. Both write into the same dictionary, so their keys share one sorted order in the
        /// footnote table.
        /// </summary>
        private void addFootnote2(SortedDictionary<string, string> fnDict2, string key)
        {
            if (!fnDict2.ContainsKey(key))
            {
                fnDict2.Add(key, base.TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
            }
        }
    }
}
