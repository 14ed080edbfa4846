/*
 * Builds a report fragment that lists, for the current output sequence of a network site, one
 * table row per phase with its timing values, plus a footnote table explaining any markers used in
 * those rows. CreateDocumentContent is the single rebuild path. The network, user report template
 * and signal timing option change handlers all call it, and it fills the phase table first, then
 * the footnote table from the keys collected along the way. The number format for timing values is
 * held in a field and refreshed from user settings before each rebuild triggered by an options
 * change.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteTimingAnalysisPhaseInfoFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteTimingAnalysisPhaseInfoFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Member variables

        /// <summary>
        /// Text shown in the reference phase column for reference and non-reference phases.
        /// </summary>
        private string _valueTrueStr;
        private string _valueFalseStr;
        /// <summary>
        /// Format string passed to ToString for most timing columns, e.g. with "F0" a value of 12.6
        /// is shown as "13".
        /// </summary>
        private string _formatTimingResults;

        #endregion
        #region Constructor

        /// <summary>
        /// Site movement flow document constructor
        /// </summary>
        public NetworkSiteTimingAnalysisPhaseInfoFlowDoc() : base()
        {
            _valueTrueStr = "Y";
            _valueFalseStr = "-";

            // Read once here; afterwards it is refreshed only by the signal timing output options
            // handler.
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

            InitializeComponent();
        }

        #endregion
        #region Properties for flow documents

        /// <summary>
        /// Get/set network and recalc report fragment
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The settings event lives on UserSettingsManager, not on the network, so the handler
            // is removed when a network is replaced or cleared and re-added only for a non-null
            // new one; swapping network A for B thus leaves exactly one subscription.
            if (args.OldValue is not null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }

            base.NetworkPropertyChanged(args);

            if (args.NewValue is not null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
            }
        }

        /// <summary>
        /// Get/set site output option
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Row background and paragraph style follow the site output option through the base
            // class helpers.
            trTiming.Background = GetSiteOutputOptionBrush();
            paraTiming.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Get/set users report template and recalc report fragment
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // A template can arrive before a network is set; CreateDocumentContent reads
            // NetworkSite, so building is deferred until a network exists.
            if (Network is null)
            {
                return;
            }

            CreateDocumentContent();
        }

        #endregion
        #region EventHandlers

        /// <summary>
        /// Eventhandler for signal timing output options changed
        /// </summary>
        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object? sender, EventArgs e)
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            // Rebuilding here makes existing rows pick up the new number format immediately.
            CreateDocumentContent();
        }

        /// <summary>
        /// Recalculate the report fragment if the StandardReportSettings change
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object? sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Create the content of the report fragment
        /// </summary>
        protected override void CreateDocumentContent()
        {
            SortedDictionary<string, string> fnDict2;
            Output_sequence outputSequence;
            bool footnotesVisible;

            // With no output set or current sequence the method returns without clearing, so any
            // previously built rows stay on screen.
            var siteOutputset = NetworkSite.SiteOutputset;
            if (siteOutputset is null)
            {
                return;
            }
            outputSequence = siteOutputset.CurrentOutputSequence;
            if (outputSequence is null)
            {
                return;
            }

            fnDict2 = new SortedDictionary<string, string>();

            // The phase table is always filled and footnote keys collected, even when footnotes
            // will be hidden.
            populatePhaseInfoTable(outputSequence, fnDict2);

            if (UserRepTemplateReportFragment is not null)
            {
                // A user report template, when present, decides footnote visibility; otherwise the
                // standard Signal Timing report settings for this fragment are used.
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                var siSetting = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == (int)enumStandardReportNames.SignalTiming)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumNetworkSiteReportFragmentId.TimingAnalysisPhaseInfo);
                footnotesVisible = siSetting.FootnotesVisible;
            }

            // Footnote rows are cleared before the visibility check, so hiding footnotes leaves
            // the table empty rather than stale.
            tablerowgroupFootNote2.Rows.Clear();
            if (!footnotesVisible)
            {
                return;
            }

            // Each footnote becomes a row of its number cell and left-aligned text; the dictionary
            // keeps them sorted by key under its default string comparer.
            foreach (var footnote in fnDict2)
            {
                var row = new TableRow();
                row.Cells.Add(createFootNoteNumCell(footnote.Key));
                var para = new Paragraph(new Run(footnote.Value));
                para.TextAlignment = TextAlignment.Left;
                row.Cells.Add(new TableCell(para));
                tablerowgroupFootNote2.Rows.Add(row);
            }
        }

        #endregion
        #region Populate Tables

        /// <summary>
        /// Populate the outputSequence (phase info) table
        /// </summary>
        private void populatePhaseInfoTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict2)
        {
            // Cleared first so a rebuild replaces rather than appends rows.
            tablerowgroupPhaseInfo.Rows.Clear();
            TableRow row;
            string fn;

            foreach (var outputPhase in outputSequence.SortedOutputPhases)
            {
                // Reset per phase so the superscript column shows only this phase's footnote key,
                // or nothing.
                fn = "";

                row = new TableRow();
                // Cells are added in column order: name, reference flag, change time, start
                // intergreen, green start, green time, green end, terminating intergreen,
                // frequency, footnote marker, phase time, split percent; the order must match the
                // table's columns.
                row.Cells.Add(createValueCell(outputPhase.Phase.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                row.Cells.Add(createValueCell(outputPhase.IsReferencePhase ? _valueTrueStr : _valueFalseStr,
                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Change_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Start_intergreen.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                // When displayed green time is zero or less, the three green columns show "***"
                // and the "***" footnote is recorded through addFootnote2 instead of numeric
                // values.
                if (outputPhase.Displayed_green_time > 0f)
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

                var generatedByVersion = outputSequence.Outputset.GeneratedByVersion;
                // Only the first three characters of the version are compared: "9.0.2" gives "9.0"
                // and shows "NA", "9.1.0" gives "9.1" and shows the frequency, and a short value
                // such as "9" is compared whole and does not match.
                if ((generatedByVersion.Count() >= 3 ? generatedByVersion[..3] : generatedByVersion) == "9.0")
                {
                    // defensive as .Phase_frequency was only added to the data model in V9.1
                    row.Cells.Add(createValueCell("NA", enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Frequency options 1 to 4 each map to the footnote key of the same digit; any
                    // other value records no footnote and leaves the marker cell empty.
                    if (outputPhase.Phase_frequency_option == 1)
                    {
                        fn = "1";
                        addFootnote(fnDict2, fn);
                    }
                    else if (outputPhase.Phase_frequency_option == 3)
                    {
                        fn = "3";
                        addFootnote(fnDict2, fn);
                    }
                    else if (outputPhase.Phase_frequency_option == 4)
                    {
                        fn = "4";
                        addFootnote(fnDict2, fn);
                    }
                    else if (outputPhase.Phase_frequency_option == 2)
                    {
                        fn = "2";
                        addFootnote(fnDict2, fn);
                    }
                    // The frequency always uses one decimal place, independent of the user's
                    // timing format.
                    row.Cells.Add(createValueCell(outputPhase.Phase_frequency.ToString("F1"), enumSITableCellSuperscript.Superscript));
                }

                row.Cells.Add(createSuperscriptCell(fn, TextAlignment.Left));
                row.Cells.Add(createValueCell(outputPhase.Phase_time.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(outputPhase.Phase_split_percent.ToString(_formatTimingResults), enumSITableCellSuperscript.Superscript));

                tablerowgroupPhaseInfo.Rows.Add(row);
            }

            // Padding is applied once after all rows exist so every row gets it.
            applyRowLeftRightPadding(tablerowgroupPhaseInfo);
        }

        /// <summary>
        /// Add a suitable footnote to the footnote dictionary
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Add would throw on a duplicate key, so a footnote shared by several phases is stored
            // once, with its text looked up from the "reportTimingAnalysisPhaseInfoFootnote_"
            // resource for that key.
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource(string.Format("reportTimingAnalysisPhaseInfoFootnote_{0}", key)) as string);
            }
        }

        /// <summary>
        /// Add a suitable footnote to the footnote dictionary
        /// </summary>
        private void addFootnote2(SortedDictionary<string, string> fnDict2, string key)
        {
            // Same once-only rule as addFootnote, but the text comes from the general
            // "reportTimingAnalysisFootnote_" resource family, used here for the "***" marker.
            if (!fnDict2.ContainsKey(key))
            {
                fnDict2.Add(key, TryFindResource(string.Format("reportTimingAnalysisFootnote_{0}", key)) as string);
            }
        }

        #endregion
    }

}
