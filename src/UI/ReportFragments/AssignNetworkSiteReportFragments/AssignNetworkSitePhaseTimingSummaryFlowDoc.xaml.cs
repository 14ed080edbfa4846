/*
 * Builds a phase timing table in a flow document for the current output sequence of a network
 * site: one header column plus one column per output phase, with rows for change time, green time,
 * phase time, split and frequency. Property-change overrides and a settings handler call
 * CreateDocumentContent, which returns early when the site, scheme, output set or sequence is
 * missing and otherwise rebuilds the table. While the table is built, footnote keys are collected
 * into a sorted dictionary, and a flag records whether any green time was hidden. Afterwards the
 * footnote sections and the legend are inserted into or removed from the parent document,
 * depending on whether footnotes are visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSitePhaseTimingSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Field
        /// <summary>
        /// Maps footnote number to footnote text. It is sorted by key, so footnote rows come out as
        /// "1" to "4" in order. It is recreated in CreateDocumentContent before each table build,
        /// so keys from an earlier build are dropped.
        /// </summary>
        SortedDictionary<string, string> fnDict;

        private Style _styleOutputReportParagraphHeader;
        private Style _styleBlockValue;
        private Style _styleBlockUnit;
        private string _valueTrueStr = "Yes";
        private string _valueFalseStr = "No";

        /// <summary>
        /// Read once, when the instance is created, so a later change of this user option does not
        /// reach an existing document.
        /// </summary>
        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        private List<PhaseDisplay> _listPhaseDisplays = new List<PhaseDisplay>();

        /// <summary>
        /// Set during a table build when any phase has a displayed green time of zero. It decides
        /// whether the special footnote section is shown and where the normal footnote section is
        /// inserted.
        /// </summary>
        private bool _showFootnoteX;

        #endregion

        #region DependencyProperty

        #region Movement_class MovementClass

        /// <summary>
        /// Represents the dependency property for the property <see cref="MovementClass"/>.
        /// </summary>
        public static DependencyProperty MovementClassProperty =
            DependencyProperty.Register(
                name: "MovementClass",
                propertyType: typeof(Movement_class),
                ownerType: typeof(AssignNetworkSitePhaseTimingSummaryFlowDoc),
                typeMetadata: null);

        /// <summary>
        /// Gets or sets the <see cref="Movement_class"/>.
        /// </summary>
        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }


        #endregion



        #endregion

        #region Constructor
        public AssignNetworkSitePhaseTimingSummaryFlowDoc()
        {
            // Runs before the resource lookups so that resources declared in this document's XAML
            // can be found by TryFindResource. A failed lookup yields null through the "as" casts.
            InitializeComponent();

            //create stlyes
            //paragraph style
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;


            // These lookups replace the "Yes"/"No" defaults. A missing resource therefore leaves
            // null rather than the default.
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;
        }
        #endregion
        #region Override Method

        /// <summary>
        /// Handles a change of the assign scheme
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // A change of assign scheme is handled by the same path as a network change.
            NetworkPropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Rebuilt after the base handling because footnote visibility is read from
            // UserRepTemplateReportFragment during the build.
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the content so that the standard footnote setting, used when no template
            // fragment is set, takes effect.
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Only the paragraph style is updated here; the table is not rebuilt.
            base.SiteOutputOptionPropertyChanged(args);

            //update ui
            paraPhase.Style = GetSiteOutputOptionParaStyle();
        }

        /// <summary>
        /// Gets the Output set of the selected network site and creates the flow document content
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Output set for a Network Site
            if (NetworkSite == null) return;
            if (NetworkSite.Site == null) return;
            if (AssignScheme == null) return;

            // Movement control data is reset when it has not yet been set up, before the output
            // set is read.
            if (!NetworkSite.Site.IsMovControlDataInitiated)
                NetworkSite.Site.ResetMovControlData();

            Outputset outputset = SiteOutput;

            if (null == outputset)
                return;

            Output_sequence output_sequence = outputset.CurrentOutputSequence;
            if (output_sequence == null)
                return;

            // A fresh dictionary for each build, so footnotes from a previous sequence do not
            // carry over.
            fnDict = new SortedDictionary<string, string>();

            populatePhaseTimingTable(output_sequence);
        }

        private void populatePhaseTimingTable(Output_sequence outputSequence)
        {
            // A composite format taking the row label as {0} and the unit as {1}, as used in the
            // string.Format calls for the row headers.
            string valueFormatStr = TryFindResource("reportPhasingSummaryTimingAndUnitFormat") as string;
            string phaseChangeTimeUnitStr = TryFindResource("unitstring_Sec") as string;
            string phaseGreenTimeUnitStr = phaseChangeTimeUnitStr;
            string phaseSplitUnitStr = TryFindResource("unitstring_Percentage") as string;


            //reset footnote X
            _showFootnoteX = false;

            // Clears the table first, so that repeated builds replace the columns and rows instead
            // of appending to them.
            tableTiming.Columns.Clear();
            tableTiming.RowGroups.Clear();

            //get the number of column (1 for legend + 1 for each of the output phases)
            int columnNumber = outputSequence.SortedOutputPhases.Count() + 1;
            // Widths are in device-independent pixels. With 5 phases, columnNumber is 6, giving
            // 140 plus 5 × 50.
            GridLength modelColWidth = new GridLength(140);  //column for the first model
            GridLength outputColWidth = new GridLength(50);  //columns for the remaining columns

            //many phases: narrower first column and auto sized phase columns
            if (columnNumber > 12)
            {
                // With 12 phases, columnNumber is 13, so this branch applies: the header column
                // becomes 130 and the phase columns size to their content.
                modelColWidth = new GridLength(130);
                outputColWidth = new GridLength(1, GridUnitType.Auto);
            }

            //first column
            tableTiming.Columns.Add(new TableColumn() { Width = modelColWidth });
            for (int col = 1; col < columnNumber; col++)
            {
                tableTiming.Columns.Add(new TableColumn() { Width = outputColWidth });
            }

            //create rows
            TableRow phaseRow = new TableRow();
            TableRow phaseChangeTimeRow = new TableRow();
            TableRow phaseGreenTimeRow = new TableRow();
            TableRow phaseTimeRow = new TableRow();
            TableRow phaseGSplitRow = new TableRow();
            TableRow phaseFrequencyRow = new TableRow();

            //row headers
            phaseRow.Cells.Add(createRowHeaderCell(TryFindResource("reportPhasingSummaryPhase") as string));
            phaseChangeTimeRow.Cells.Add(createRowHeaderCell(string.Format(valueFormatStr, TryFindResource("reportPhasingSummaryPhaseChangeTime"), phaseChangeTimeUnitStr)));
            phaseGreenTimeRow.Cells.Add(createRowHeaderCell(string.Format(valueFormatStr, TryFindResource("reportPhasingSummaryGreenTime"), phaseGreenTimeUnitStr)));
            phaseTimeRow.Cells.Add(createRowHeaderCell(string.Format(valueFormatStr, TryFindResource("numericdataitem_phase_time"), phaseChangeTimeUnitStr)));
            phaseGSplitRow.Cells.Add(createRowHeaderCell(TryFindResource("reportPhasingSummaryPhaseSplit") as string));
            phaseFrequencyRow.Cells.Add(createRowHeaderCell(string.Format(valueFormatStr, TryFindResource("reportPhasingSummaryPhaseFrequency"), phaseSplitUnitStr)));

            //process each output phase
            string footNoteNumStr;
            // Each pass adds exactly one cell to every row, in SortedOutputPhases order, so the
            // columns stay aligned. The 9.0 branch adds its frequency cell before continuing.
            foreach (Output_phase outPhase in outputSequence.SortedOutputPhases)
            {
                // Reset for each phase so that a footnote number from the previous phase is not
                // attached to this one.
                footNoteNumStr = "";

                Phase phase = outPhase.Phase;

                //add phase name cell
                phaseRow.Cells.Add(createPhaseNameHeaderCell(phase.Name));

                //add other information
                phaseChangeTimeRow.Cells.Add(createBorderedValueCell(outPhase.Change_time.ToString(_formatTimingResults)));

                // A zero green time is shown as "***" instead of a number, and the flag is set so
                // the special footnote explaining it is shown.
                if (outPhase.Displayed_green_time == 0)
                {
                    phaseGreenTimeRow.Cells.Add(createSpecialValueCell("***"));
                    _showFootnoteX = true;
                }
                else
                {
                    phaseGreenTimeRow.Cells.Add(createBorderedValueCell(outPhase.Displayed_green_time.ToString(_formatTimingResults)));
                }
                phaseTimeRow.Cells.Add(createBorderedValueCell(outPhase.Phase_time.ToString(_formatTimingResults)));
                // Split is phase time over cycle time, formatted as a whole percentage. For
                // example, 30 over 90 gives 0.333, shown as about 33 %; the exact form depends on
                // the current culture.
                phaseGSplitRow.Cells.Add(createBorderedValueCell(((double)outPhase.Phase_time / outPhase.Output_sequence.Cycle_time).ToString("P0")));

                //output of version 9.0 always shows "NA" cells for phase frequencies
                string generatedByVersion = outputSequence.Outputset.GeneratedByVersion;
                // Keeps the first three characters, for example "9.0.5" becomes "9.0". Strings
                // shorter than three characters are compared whole.
                string outputVersion = generatedByVersion.Length >= 3 ? generatedByVersion.Substring(0, 3) : generatedByVersion;

                if (outputVersion == "9.0")
                {
                    // footNoteNumStr is still empty here, so the NA cell has no superscript and no
                    // footnote is recorded.
                    phaseFrequencyRow.Cells.Add(createValueCellWithSuperScript("NA", footNoteNumStr));
                    continue;
                }

                //add footnote for the phase frequency option
                if (outPhase.Phase_frequency_option == 1)
                {
                    // Options 1 to 4 each map to the footnote key of the same digit. Any other
                    // option leaves the key empty, so the value gets no superscript and nothing is
                    // added to fnDict.
                    footNoteNumStr = "1";
                    addFootnote(fnDict, footNoteNumStr);
                }
                else if (outPhase.Phase_frequency_option == 2)
                {
                    footNoteNumStr = "2";
                    addFootnote(fnDict, footNoteNumStr);
                }
                else if (outPhase.Phase_frequency_option == 3)
                {
                    footNoteNumStr = "3";
                    addFootnote(fnDict, footNoteNumStr);
                }
                else if (outPhase.Phase_frequency_option == 4)
                {
                    footNoteNumStr = "4";
                    addFootnote(fnDict, footNoteNumStr);
                }

                // Frequency is shown with one decimal, for example 0.5 as "0.5", followed by the
                // superscript key if one was set.
                phaseFrequencyRow.Cells.Add(createValueCellWithSuperScript(outPhase.Phase_frequency.ToString("F1"), footNoteNumStr));
            }

            // The order in which rows are added here is the order they appear in the table.
            TableRowGroup rowGroup = new TableRowGroup();
            rowGroup.Rows.Add(phaseRow);
            rowGroup.Rows.Add(phaseChangeTimeRow);
            rowGroup.Rows.Add(phaseGreenTimeRow);
            rowGroup.Rows.Add(phaseTimeRow);
            rowGroup.Rows.Add(phaseGSplitRow);
            rowGroup.Rows.Add(phaseFrequencyRow);
            applyRowLeftRightPadding(rowGroup);

            tableTiming.RowGroups.Add(rowGroup);

            //show footnote content
            bool footnotesVisible;
            // A template fragment's own footnote setting takes precedence over the standard report
            // settings.
            if (UserRepTemplateReportFragment != null)
            {
                Boolean? isFootnotesVisible = UserRepTemplateReportFragment.FootnotesVisible;
                footnotesVisible = isFootnotesVisible!.Value;
            }
            else
            {
                // Without a template fragment, visibility comes from the standard settings, looked
                // up by fixed report and fragment IDs.
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 104)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 10401)
                    .FootnotesVisible;
            }

            if (footnotesVisible)
            {
                FlowDocument parentDocument = (FlowDocument)this.sectionPhaseTimingResults.Parent;
                if (parentDocument != null)
                {
                    // Insert special footnote content when a green time is not shown, remove it otherwise.
                    if (_showFootnoteX)
                    {
                        // Checking Contains before inserting keeps repeated builds from adding the
                        // same section twice.
                        if (!parentDocument.Blocks.Contains(this.sectionSpecialFootnote))
                        {
                            // The special footnote section is placed directly after the results
                            // section.
                            parentDocument.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, this.sectionSpecialFootnote);
                        }
                    }
                    else
                    {
                        // Don't want footnote content: remove if present.
                        if (parentDocument.Blocks.Contains(this.sectionSpecialFootnote))
                        {
                            parentDocument.Blocks.Remove(this.sectionSpecialFootnote);
                        }
                    }

                    // Add the footnotes section to document, if not already there.
                    if (!parentDocument.Blocks.Contains(this.sectionNormalFootnote))
                    {
                        // The final block order is results, then special footnote (when shown),
                        // then normal footnote, so the normal section anchors on whichever block
                        // precedes it.
                        if (_showFootnoteX)
                        {
                            parentDocument.Blocks.InsertAfter(FindName("sectionSpecialFootnote") as Block, this.sectionNormalFootnote);
                        }
                        else
                        {
                            parentDocument.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, this.sectionNormalFootnote);
                        }
                    }
                }

                // Add paragraph containing legend to section, if not already there.
                if (!this.sectionPhaseTimingResults.Blocks.Contains(this.paraLegend))
                {
                    // The legend paragraph sits directly after the table, inside the results
                    // section.
                    this.sectionPhaseTimingResults.Blocks.InsertAfter(FindName("tableTiming") as Block, this.paraLegend);
                }

                (FindName("legendText") as Run).Text = TryFindResource("reportFootnote_YellowAndAllRedNote") as string;

                // Rows are cleared so that each build lists only the footnotes collected for the
                // current sequence.
                tablerowgroupFootNote.Rows.Clear();

                // The SortedDictionary enumerates keys in string order, so footnotes are listed
                // "1", "2", "3", "4" as far as they occur.
                foreach (var fn in fnDict)
                {
                    TableRow tr = new TableRow();
                    tr.Cells.Add(createFootNoteNumCell(fn.Key));
                    Paragraph par = new Paragraph(new Run(fn.Value));
                    par.TextAlignment = TextAlignment.Left;
                    tr.Cells.Add(new TableCell(par));
                    tablerowgroupFootNote.Rows.Add(tr);
                }
            }
            else
            {
                // Nothing is removed when the section is not yet attached to a document and there
                // is no template fragment.
                if (this.sectionPhaseTimingResults.Parent == null && UserRepTemplateReportFragment == null)
                    return;

                FlowDocument parentDocument = (FlowDocument)this.sectionPhaseTimingResults.Parent;
                if (parentDocument != null)
                {
                    // With footnotes hidden, both footnote sections and the legend are removed
                    // from the document if present, which reverses the insertions above.
                    if (parentDocument.Blocks.Contains(this.sectionSpecialFootnote))
                    {
                        parentDocument.Blocks.Remove(this.sectionSpecialFootnote);
                    }
                    if (parentDocument.Blocks.Contains(this.sectionNormalFootnote))
                    {
                        parentDocument.Blocks.Remove(this.sectionNormalFootnote);
                    }
                }

                // Remove legend content
                if (this.sectionPhaseTimingResults.Blocks.Contains(this.paraLegend))
                {
                    this.sectionPhaseTimingResults.Blocks.Remove(this.paraLegend);
                }
            }
        }


        /// <summary>
        /// Stores each key once: later phases with the same option reuse the existing entry. The
        /// text comes from the resource named with the key as suffix.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                string resString = TryFindResource($"reportTimingAnalysisPhaseInfoFootnote_{key}") as string;

                fnDict.Add(key, resString);
            }
        }
        #endregion

    }
}
