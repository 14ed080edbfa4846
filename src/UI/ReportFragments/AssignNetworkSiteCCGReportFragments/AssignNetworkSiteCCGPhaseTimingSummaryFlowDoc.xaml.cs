/*
 * Builds a phase timing summary table in a flow document for the current output sequence of a
 * network CCG. The table has one column per phase and rows for change time, green time, total
 * time, cycle split and frequency. CreateDocumentContent resets the footnote dictionary and then
 * calls populatePhaseTimingTable. While the table is filled, frequency options add footnote keys
 * to fnDict, and a zero displayed green sets _showFootnoteX. Afterwards these two decide which
 * footnote sections and which legend paragraph are inserted into or removed from the document, and
 * the footnote table is refilled from fnDict.
 */
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Resources;
using static AlroVex.SI.UI.Controls.PhaseDisplay;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGPhaseTimingSummaryFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGPhaseTimingSummaryFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        /// <summary>
        /// Maps footnote number to footnote text. Because it is sorted, the footnote rows come out
        /// in ascending key order. It is recreated on every CreateDocumentContent call.
        /// </summary>
        private SortedDictionary<string, string> fnDict;
        /// <summary>
        /// Number format for the change, green and total times. It is read once in the constructor,
        /// so a later change to the user setting is not seen by an existing instance.
        /// </summary>
        private string _formatTimingResults;
        private List<PhaseDisplay> currentPhaseDisplays;
        /// <summary>
        /// True when at least one phase has a zero displayed green. It is reset at the start of
        /// each table build and controls whether the special footnote section is shown.
        /// </summary>
        private bool _showFootnoteX;

        public AssignNetworkSiteCCGPhaseTimingSummaryFlowDoc()
        {
            _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
            currentPhaseDisplays = new List<PhaseDisplay>();
            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds the content after the base class has handled the new template fragment.
            CreateDocumentContent();
        }
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            // Rebuilds the whole document whenever the event is raised, the same way a template
            // change does.
            CreateDocumentContent();
        }
        protected override void CreateDocumentContent()
        {
            // With no NetworkCCG, nothing is rebuilt and the table keeps whatever it showed
            // before.
            if (NetworkCCG == null) return;

            // A fresh dictionary keeps footnotes from an earlier build from carrying over.
            fnDict = new SortedDictionary<string, string>();
            populatePhaseTimingTable();
        }

        private void populatePhaseTimingTable()
        {
            // The table is cleared before the null check, so with no output sequence it is left
            // empty.
            timingResultsTable.Columns.Clear();
            timingResultsTable.RowGroups.Clear();

            if (currentOutputSequence == null) return;

            string unitFormat = (string)TryFindResource("reportPhasingSummaryTimingAndUnitFormat");
            string unitSec = (string)TryFindResource("unitstring_Sec");
            string unitPercent = TryFindResource("unitstring_Percentage") as string;
            _showFootnoteX = false;
            var numPhases = currentOutputSequence.SortedOutputPhases.Count();

            // The first column holds the row headers. With 11 phases or fewer, widths are fixed: 8
            // phases give 140 + 8 × 50 = 540. With more phases the header column is 130 wide and
            // the phase columns size automatically.
            timingResultsTable.Columns.Add(new TableColumn() { Width = new GridLength(numPhases <= 11 ? 140 : 130) });
            for (int n = 0; n < numPhases; n++)
            {
                timingResultsTable.Columns.Add(new TableColumn() { Width = numPhases <= 11 ? new GridLength(50) : GridLength.Auto });
            }

            // The six rows are added in a fixed order. Each row gets its header cell first and
            // then one cell per phase, so the cells line up with the columns.
            TableRowGroup rowGroup = new TableRowGroup();

            TableRow headerRow = new TableRow();
            rowGroup.Rows.Add(headerRow);

            TableRow timeToChangeRow = new TableRow();
            rowGroup.Rows.Add(timeToChangeRow);

            TableRow greenTimeRow = new TableRow();
            rowGroup.Rows.Add(greenTimeRow);

            TableRow totalTimeRow = new TableRow();
            rowGroup.Rows.Add(totalTimeRow);

            TableRow splitTimeRow = new TableRow();
            rowGroup.Rows.Add(splitTimeRow);

            TableRow frequencyRow = new TableRow();
            rowGroup.Rows.Add(frequencyRow);

            headerRow.Cells.Add(createRowHeaderCell((string)TryFindResource("reportPhasingSummaryPhase")));
            timeToChangeRow.Cells.Add(createRowHeaderCell(string.Format(unitFormat,
                TryFindResource("reportPhasingSummaryPhaseChangeTime"), unitSec)));
            greenTimeRow.Cells.Add(createRowHeaderCell(string.Format(unitFormat,
                TryFindResource("reportPhasingSummaryGreenTime"), unitSec)));
            totalTimeRow.Cells.Add(createRowHeaderCell(string.Format(unitFormat,
                TryFindResource("numericdataitem_phase_time"), unitSec)));
            splitTimeRow.Cells.Add(createRowHeaderCell((string)TryFindResource("reportPhasingSummaryPhaseSplit")));
            frequencyRow.Cells.Add(createRowHeaderCell(string.Format(unitFormat,
                TryFindResource("reportPhasingSummaryPhaseFrequency"), unitPercent)));

            foreach (var outputPhase in currentOutputSequence.SortedOutputPhases)
            {
                var phase = outputPhase.Phase;
                // Reset for each phase, so the superscript stays empty unless this phase's
                // frequency option sets it.
                string superScript = "";

                headerRow.Cells.Add(createPhaseNameHeaderCell(phase.Name));

                // Change time
                timeToChangeRow.Cells.Add(createBorderedValueCell(outputPhase.Change_time.ToString(_formatTimingResults)));

                // green time will be a special value if lost time adjustment option is set to all red yellow
                if (outputPhase.Displayed_green_time == 0)
                {
                    // Shows the placeholder instead of a number and flags that the special
                    // footnote section is needed.
                    greenTimeRow.Cells.Add(createSpecialValueCell("***"));
                    _showFootnoteX = true;
                }
                else
                {
                    greenTimeRow.Cells.Add(createBorderedValueCell(outputPhase.Displayed_green_time.ToString(_formatTimingResults)));
                }

                // Total time
                totalTimeRow.Cells.Add(createBorderedValueCell(outputPhase.Phase_time.ToString(_formatTimingResults)));

                // Split of cycle
                splitTimeRow.Cells.Add(createBorderedValueCell(((double)outputPhase.Phase_time / outputPhase.Output_sequence.Cycle_time).ToString("P0")));

                // Read again for every phase. It is trimmed to its first three characters, so
                // "9.0.2" becomes "9.0"; shorter strings are kept as they are.
                var generatedByVersion = currentOutputSequence.Outputset.GeneratedByVersion;
                if (generatedByVersion.Count() >= 3)
                {
                    generatedByVersion = generatedByVersion.Substring(0, 3);
                }

                // Frequency
                if (generatedByVersion == "9.0")
                {
                    // For output generated by "9.0", the frequency is shown as NA with an empty
                    // superscript, and no footnote is added.
                    frequencyRow.Cells.Add(createValueCellWithSuperScript("NA", superScript));
                }
                else
                {
                    // Options 1 to 4 each set a superscript of the same digit and register that
                    // footnote once. Any other option value leaves the superscript empty.
                    if (outputPhase.Phase_frequency_option == 1)
                    {
                        superScript = "1";
                        addFootnote(fnDict, superScript);
                    }
                    else if (outputPhase.Phase_frequency_option == 3)
                    {
                        superScript = "3";
                        addFootnote(fnDict, superScript);
                    }
                    else if (outputPhase.Phase_frequency_option == 4)
                    {
                        superScript = "4";
                        addFootnote(fnDict, superScript);
                    }
                    else if (outputPhase.Phase_frequency_option == 2)
                    {
                        superScript = "2";
                        addFootnote(fnDict, superScript);
                    }

                    // One decimal place, so 33.333 is shown as "33.3".
                    frequencyRow.Cells.Add(createValueCellWithSuperScript(outputPhase.Phase_frequency.ToString("F1"), superScript));
                }
            }

            // Padding is applied only after every row has all its cells.
            applyRowLeftRightPadding(rowGroup);
            timingResultsTable.RowGroups.Add(rowGroup);

            bool footnotesVisible;
            // Without a template fragment, the visibility setting comes from the standard report
            // settings (report 104, fragment 10401).
            if (UserRepTemplateReportFragment == null)
            {
                footnotesVisible = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 104)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10401)
                    .FootnotesVisible;
            }
            else
            {
                // Uses the template fragment's own footnote visibility flag.
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            }

            // The parent flow document. When it is null, only the legend paragraph is managed.
            FlowDocument document = sectionPhaseTimingResults.Parent as FlowDocument;

            // When footnotes are hidden, both footnote sections and the legend are removed. The
            // method returns before the legend text and footnote rows are set.
            if (!footnotesVisible)
            {
                if (document != null)
                {
                    if (document.Blocks.Contains(sectionSpecialFootnote))
                        document.Blocks.Remove(sectionSpecialFootnote);
                    if (document.Blocks.Contains(sectionNormalFootnote))
                        document.Blocks.Remove(sectionNormalFootnote);
                }
                if (sectionPhaseTimingResults.Blocks.Contains(paraLegend))
                    sectionPhaseTimingResults.Blocks.Remove(paraLegend);
                return;
            }

            if (document != null)
            {
                // The special footnote goes directly after the timing section, and it is removed
                // again when no phase needs it.
                if (_showFootnoteX)
                {
                    if (!document.Blocks.Contains(sectionSpecialFootnote))
                    {
                        document.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, sectionSpecialFootnote);
                    }
                }
                else if (document.Blocks.Contains(sectionSpecialFootnote))
                {
                    document.Blocks.Remove(sectionSpecialFootnote);
                }

                // The normal footnote is inserted only when it is missing: after the special
                // section if that is shown, otherwise after the timing section. If it is already
                // present, its position is not changed.
                if (!document.Blocks.Contains(sectionNormalFootnote))
                {
                    if (_showFootnoteX)
                    {
                        document.Blocks.InsertAfter(FindName("sectionSpecialFootnote") as Block, sectionNormalFootnote);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, sectionNormalFootnote);
                    }
                }
            }

            // Puts the legend back after the table if an earlier hidden-footnote build removed it.
            if (!sectionPhaseTimingResults.Blocks.Contains(paraLegend))
            {
                sectionPhaseTimingResults.Blocks.InsertAfter(FindName("timingResultsTable") as Block, paraLegend);
            }

            (FindName("legendText") as Run).Text = TryFindResource("reportFootnote_YellowAndAllRedNote") as string;
            // Old rows are cleared, then one row is added per dictionary entry. If options 3 and 1
            // were both used, the rows read "1" and then "3".
            tablerowgroupFootNote.Rows.Clear();
            foreach (var item in fnDict)
            {
                TableRow tableRow = new TableRow();
                tableRow.Cells.Add(createFootNoteNumCell(item.Key));
                Paragraph paragraph = new Paragraph(new Run(item.Value));
                paragraph.TextAlignment = TextAlignment.Left;
                tableRow.Cells.Add(new TableCell(paragraph));
                tablerowgroupFootNote.Rows.Add(tableRow);
            }
        }

        /// <summary>
        /// Builds a centered, bordered cell with the value run followed by a superscript run in the
        /// network superscript style. The superscript run is added even when its text is empty.
        /// </summary>
        private TableCell createValueCellWithSuperScript(string text, string superScript)
        {
            Paragraph paragraph = new Paragraph();
            Run run = new Run(text);
            paragraph.Inlines.Add(run);

            Style styleRunSuperscriptNetwork = TryFindResource("outputReportStyleRunSuperscriptNetwork") as Style;

            Run superScriptRun = new Run(superScript)
            {
                Style = styleRunSuperscriptNetwork
            };
            paragraph.Inlines.Add(superScriptRun);
            paragraph.TextAlignment = TextAlignment.Center;

            return new TableCell(paragraph)
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = TryFindResource("brushDialogGroupBoxBorder") as Brush,
            };
        }

        /// <summary>
        /// Adds each key only once. Its text comes from the resource named with the key as suffix,
        /// and it is null when no such string resource is found.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource($"reportTimingAnalysisPhaseInfoFootnote_{key}") as string);
            }
        }
    }
}
