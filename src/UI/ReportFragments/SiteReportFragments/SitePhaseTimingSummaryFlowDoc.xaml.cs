/*
 * Builds a WPF flow-document table that summarises timing for each phase of the site's current
 * output sequence. The table has a header column plus one column per phase, and six rows: name,
 * change time, displayed green time, phase time, split and frequency. CreateDocumentContent
 * rebuilds everything whenever the movement class, template fragment or Refresh triggers it. While
 * the rows are filled, the _showFootnoteX flag and the fnDict footnote keys are collected.
 * Afterwards they decide which footnote sections and legend are placed in the document, and which
 * numbered footnote rows are rendered.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    public partial class SitePhaseTimingSummaryFlowDoc : BaseSiteOutputFlowDocument
    {
        private List<PhaseDisplay> _listPhaseDisplays = new List<PhaseDisplay>();

        /// <summary>
        /// Defaults that CreateDocumentContent replaces from resources on every build; a missing
        /// resource leaves null here.
        /// </summary>
        private string _valueTrueStr = "Yes";
        private string _valueFalseStr = "No";

        /// <summary>
        /// Read once when the instance is constructed, so a later change to the user setting does
        /// not reach an existing instance.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        /// <summary>
        /// Recreated on each build so stale footnotes disappear. It is sorted by string key, so
        /// footnotes render in order "1" to "4".
        /// </summary>
        private SortedDictionary<string, string> fnDict;

        /// <summary>
        /// Set when any phase shows a zero displayed green time; controls whether the special
        /// footnote section is inserted.
        /// </summary>
        private bool _showFootnoteX;

        /// <summary>
        /// WPF calls the change callback only when the value actually changes, and each change
        /// rebuilds the whole document through Refresh.
        /// </summary>
        public static DependencyProperty MovementClassProperty = DependencyProperty.Register(
            "MovementClass", typeof(Movement_class), typeof(SitePhaseTimingSummaryFlowDoc), new PropertyMetadata((s, e) => ((SitePhaseTimingSummaryFlowDoc)s).OnMovementClassChanged(e)));

        public SitePhaseTimingSummaryFlowDoc() : base()
        {
            InitializeComponent();
        }

        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }

        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
// Old Value 
            Outputset _oldVal = args.OldValue as Outputset;

            base.SitePropertyChanged(args);

// New Value 
            Outputset _newVal = args.NewValue as Outputset;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Only Site is checked here; CreateDocumentContent also returns early when Outputset
            // is null.
            if (base.Site != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        protected override void CreateDocumentContent()
        {
            if (Site == null || Outputset == null)
                return;

            // Movement control data is initialised before the phases are read, so the timing
            // values below come from prepared data.
            if (Site.IsMovControlDataInitiated == false)
                Site.ResetMovControlData();

            // Get current Output Sequence and generate report
            Output_sequence outputSequence = Outputset.CurrentOutputSequence;

            // A null sequence returns before any clearing, so the previously built table stays on
            // screen unchanged.
            switch (outputSequence)
            {
                case null:
                    return;

                default:
                    _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
                    _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;

                    fnDict = new SortedDictionary<string, string>();

                    populatePhaseTimingTable(outputSequence);
                    break;
            }
        }

        /// <summary>
        /// Fills tableTiming column by column, one phase per iteration, then arranges the footnote
        /// sections, legend and footnote rows.
        /// </summary>
        private void populatePhaseTimingTable(Output_sequence outputSequence)
        {
            // *******************************************************
            // Get resource strings
            // *******************************************************
            string strPhaseTimingResultsFormat = TryFindResource("reportPhasingSummaryTimingAndUnitFormat") as string;
            string timingUnitStr = TryFindResource("unitstring_Sec") as string;
            string frequencyUnitStr = TryFindResource("unitstring_Percentage") as string;

            // ***************************************************
            // Refresh Footnote
            // ***************************************************
            // Only show X if necessary.
            _showFootnoteX = false;

            // Clearing first keeps repeated builds from stacking extra columns and row groups onto
            // the old table.
            tableTiming.Columns.Clear();
            tableTiming.RowGroups.Clear();

            // Number of columns (1 additional for phase title)
            int numberOfColumns = outputSequence.SortedOutputPhases.Count() + 1;
            GridLength tableColumnFirstWidth = new GridLength(140.0);
            GridLength dummyColumnWidth = new GridLength(50.0);

            // More than 12 columns means 12 or more phases. For example, 11 phases give 12 columns
            // and keep fixed 140/50 widths, while 12 phases give 13 columns, narrow the header to
            // 130 and size phase columns to their content.
            if (numberOfColumns > 12)
            {
                tableColumnFirstWidth = new GridLength(130.0);

                dummyColumnWidth = new GridLength(1.0, GridUnitType.Auto);
            }

            // Adding desired column
            tableTiming.Columns.Add(new TableColumn() { Width = tableColumnFirstWidth });

            // Starts at 1 because column 0 is the row-header column added just above.
            for (int j = 1; j < numberOfColumns; j++)
                tableTiming.Columns.Add(new TableColumn() { Width = dummyColumnWidth });

            // Create table
            TableRow headerRowPhase = new TableRow();
            TableRow headerRowTiming = new TableRow();
            TableRow headerRowGreenTime = new TableRow();
            TableRow headerRowTotalPhaseTime = new TableRow();
            TableRow headerRowSplit = new TableRow();
            TableRow headerRowFrequency = new TableRow();

            headerRowPhase.Cells.Add(createRowHeaderCell(TryFindResource("reportPhasingSummaryPhase") as string));
            // The format resource receives the label and the unit as its two arguments.
            headerRowTiming.Cells.Add(createRowHeaderCell(string.Format(strPhaseTimingResultsFormat, TryFindResource("reportPhasingSummaryPhaseChangeTime"), timingUnitStr)));
            headerRowGreenTime.Cells.Add(createRowHeaderCell(string.Format(strPhaseTimingResultsFormat, TryFindResource("reportPhasingSummaryGreenTime"), timingUnitStr)));
            headerRowTotalPhaseTime.Cells.Add(createRowHeaderCell(string.Format(strPhaseTimingResultsFormat, TryFindResource("numericdataitem_phase_time"), timingUnitStr)));
            headerRowSplit.Cells.Add(createRowHeaderCell(TryFindResource("reportPhasingSummaryPhaseSplit") as string));
            headerRowFrequency.Cells.Add(createRowHeaderCell(string.Format(strPhaseTimingResultsFormat, TryFindResource("reportPhasingSummaryPhaseFrequency"), frequencyUnitStr)));

            // Every path through this loop adds exactly one cell to each of the six rows, so the
            // columns stay aligned.
            foreach (Output_phase outputPhase in outputSequence.SortedOutputPhases)
            {
                // Reset footnote text for every row processed.
                string fnStr = string.Empty;

                // Get phase
                Phase phase = outputPhase.Phase;

                // Display name of Phase
                headerRowPhase.Cells.Add(createPhaseNameHeaderCell(phase.Name));

                // Display phase times
                headerRowTiming.Cells.Add(createBorderedValueCell(outputPhase.Change_time.ToString(_formatTimingResults)));

                // Green time
                switch (outputPhase.Displayed_green_time)
                {
                    // A zero displayed green time is shown as "***" instead of a number and
                    // triggers the special footnote section.
                    case 0:
                        headerRowGreenTime.Cells.Add(createSpecialValueCell("***"));
                        _showFootnoteX = true;
                        break;

                    default:
                        headerRowGreenTime.Cells.Add(createBorderedValueCell(outputPhase.Displayed_green_time.ToString(_formatTimingResults)));
                        break;
                }

                //totla phase time column
                headerRowTotalPhaseTime.Cells.Add(createBorderedValueCell(outputPhase.Phase_time.ToString(_formatTimingResults)));

                // The cast makes the division floating-point, and P0 renders a whole percentage.
                // For example, a phase time of 30 in a 120 cycle gives 0.25, shown as 25 %.
                headerRowSplit.Cells.Add(createBorderedValueCell(((double)outputPhase.Phase_time / outputPhase.Output_sequence.Cycle_time).ToString("P0")));

                // Check the version that generated the results
                string majorVersion;

                // Count() here counts characters. Versions shorter than three characters are used
                // whole; otherwise the first three are taken, so "9.0.4" becomes "9.0".
                if (outputSequence.Outputset.GeneratedByVersion.Count() < 3)
                {
                    majorVersion = outputSequence.Outputset.GeneratedByVersion;
                }
                else
                {
                    majorVersion = outputSequence.Outputset.GeneratedByVersion.Substring(0, 3);
                }

                // For results from 9.0, frequency is shown as "NA" with no footnote. The continue
                // is harmless because the other five rows already got their cell in this
                // iteration.
                if (majorVersion == "9.0")
                {
                    headerRowFrequency.Cells.Add(createValueCellWithSuperScript("NA", fnStr));
                    continue;
                }

                // Options 1 to 4 map to the footnote key with the same digit. Any other value
                // leaves fnStr empty, so the frequency appears without a superscript or footnote.
                switch (outputPhase.Phase_frequency_option)
                {
                    case 1:
                        fnStr = "1";

                        addFootnote(fnDict, fnStr);

                        break;

                    case 2:
                        fnStr = "2";

                        addFootnote(fnDict, fnStr);

                        break;

                    case 3:
                        fnStr = "3";

                        addFootnote(fnDict, fnStr);

                        break;

                    case 4:
                        fnStr = "4";

                        addFootnote(fnDict, fnStr);

                        break;
                }

                // Display phase frequency
                headerRowFrequency.Cells.Add(createValueCellWithSuperScript(outputPhase.Phase_frequency.ToString("F1"), fnStr));
            }

            // Add label header
            TableRowGroup myHeaderGroup = new TableRowGroup();

            // The order of these adds fixes the top-to-bottom order of the rows in the rendered
            // table.
            myHeaderGroup.Rows.Add(headerRowPhase); // 0
            myHeaderGroup.Rows.Add(headerRowTiming);
            myHeaderGroup.Rows.Add(headerRowGreenTime);
            myHeaderGroup.Rows.Add(headerRowTotalPhaseTime);
            myHeaderGroup.Rows.Add(headerRowSplit);
            myHeaderGroup.Rows.Add(headerRowFrequency);

            applyRowLeftRightPadding(myHeaderGroup);

            tableTiming.RowGroups.Add(myHeaderGroup);

            // ******************************************
            // Show or hide footnotes
            // ******************************************
            bool footnotesVisible;

            // A template fragment's own setting takes precedence; without one, the standard
            // settings for report 104, fragment 10401, decide.
            if (UserRepTemplateReportFragment != null)
            {
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 104).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 10401).FootnotesVisible;
            }

            // When footnotes are hidden, both footnote sections and the legend are removed, and
            // the method returns before the footnote rows are refilled.
            if (footnotesVisible == false)
            {
                // Remove footnotes and legend
                FlowDocument fDocSpecial = sectionSpecialFootnotes.Parent as FlowDocument;

                // Checking the parent and membership lets repeated builds run safely after the
                // section has already been removed.
                if (fDocSpecial != null && fDocSpecial.Blocks.Contains(sectionSpecialFootnotes))
                {
                    fDocSpecial.Blocks.Remove(sectionSpecialFootnotes);
                }

                FlowDocument fDocNormal = sectionNormalFootnote.Parent as FlowDocument;

                if (fDocNormal != null && fDocNormal.Blocks.Contains(sectionNormalFootnote))
                {
                    fDocNormal.Blocks.Remove(sectionNormalFootnote);
                }

                if (sectionPhaseTimingResults.Blocks.Contains(paraLegend))
                {
                    sectionPhaseTimingResults.Blocks.Remove(paraLegend);
                }

                return;
            }

            // The document is taken from the results section's parent. If that section is
            // not in a FlowDocument, neither footnote section is added or removed here.
            FlowDocument fDoc = sectionPhaseTimingResults.Parent as FlowDocument;

            if (fDoc != null)
            {
                // Add or remove X
                if (_showFootnoteX)
                {
                    // A block can belong to only one collection, so the section is inserted only
                    // when absent, directly after the results section.
                    if (fDoc.Blocks.Contains(sectionSpecialFootnotes) == false)
                    {
                        fDoc.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, sectionSpecialFootnotes);
                    }
                }
                else if (fDoc.Blocks.Contains(sectionSpecialFootnotes))
                {
                    fDoc.Blocks.Remove(sectionSpecialFootnotes);
                }

                // Add normal footnote
                if (fDoc.Blocks.Contains(sectionNormalFootnote) == false)
                {
                    // When the special section is present, the normal footnote follows it;
                    // otherwise it follows the results section directly. An already present normal
                    // section keeps its position.
                    if (_showFootnoteX)
                    {
                        fDoc.Blocks.InsertAfter(FindName("sectionSpecialFootnotes") as Block, sectionNormalFootnote);
                    }
                    else
                    {
                        fDoc.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, sectionNormalFootnote);
                    }
                }
            }

            // The legend is shown when the results section sits in a document or a template
            // fragment is set.
            if (fDoc != null || UserRepTemplateReportFragment != null)
            {
                // Show legend paragraph
                if (sectionPhaseTimingResults.Blocks.Contains(paraLegend) == false)
                {
                    // The legend is placed directly under the timing table.
                    sectionPhaseTimingResults.Blocks.InsertAfter(FindName("tableTiming") as Block, paraLegend);
                }

                (FindName("legendText") as System.Windows.Documents.Run).Text = TryFindResource("reportFootnote_YellowAndAllRedNote") as string;
            }

            // Display footnotes
            tablerowgroupFootNote.Rows.Clear();

            // Rows follow fnDict's sorted key order. Each row holds the footnote number cell and
            // the left-aligned footnote text.
            foreach (var fn in fnDict)
            {
                TableRow rowFn = new TableRow();

                rowFn.Cells.Add(createFootNoteNumCell(fn.Key));

                var para = new Paragraph(new Run(fn.Value));
                para.TextAlignment = TextAlignment.Left;

                rowFn.Cells.Add(new TableCell(para));

                tablerowgroupFootNote.Rows.Add(rowFn);
            }
        }

        /// <summary>
        /// Each key is added once, however many phases use it. The text comes from a resource named
        /// with the key as suffix, so key "2" looks up "reportTimingAnalysisPhaseInfoFootnote_2",
        /// and a missing resource stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(
                    string.Format("reportTimingAnalysisPhaseInfoFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// Rebuilds the whole document; used by the movement-class change callback and the
        /// settings-changed handler.
        /// </summary>
        internal void Refresh()
        {
            CreateDocumentContent();
        }
    }
}
