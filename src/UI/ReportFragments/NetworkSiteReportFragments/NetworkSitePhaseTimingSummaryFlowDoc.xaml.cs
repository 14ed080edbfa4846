/*
 * Builds a phase timing summary table in a flow document for a network site's current output
 * sequence. The table has one label column plus one column per sorted output phase, with rows for
 * change time, displayed green time, phase time, split and frequency. CreateDocumentContent checks
 * the site, output set and sequence for null, resets the footnote dictionary and calls
 * populatePhaseTimingTable. That method rebuilds the table from scratch, collects frequency-option
 * footnote keys in fnDict through addFootnote, and sets _showFootnoteX when any displayed green
 * time is zero. It then adds or removes the special footnote section, the normal footnote section
 * and the legend paragraph according to the fragment's footnote visibility setting, and refills
 * the footnote rows from fnDict.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSitePhaseTimingSummaryFlowDoc.xaml
    /// </summary>
    public partial class NetworkSitePhaseTimingSummaryFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Keys are the superscript strings "1" to "4" and values are their footnote texts; the
        /// sorted order makes footnote rows come out in ascending key order.
        /// </summary>
        SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

        Style _styleOutputReportParagraphHeader;
        Style _styleBlockValue;
        Style _styleBlockUnit;

        string _valueTrueStr = "Yes";
        string _valueFalseStr = "No";

        /// <summary>
        /// Read once, when the field is initialised, so a later change to the user setting is not
        /// seen by an existing instance.
        /// </summary>
        string _formatTimingResults = AlroVex.SI.UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

        // Data support for junction phase setting list
        List<PhaseDisplay> _listPhaseDisplays = new List<PhaseDisplay>();

        /// <summary>
        /// Registered without metadata, so there is no change callback and setting MovementClass
        /// does not rebuild the document.
        /// </summary>
        public static DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(NetworkSitePhaseTimingSummaryFlowDoc));
        public Movement_class MovementClass
        {
            get { return (Movement_class)GetValue(MovementClassProperty); }
            set { SetValue(MovementClassProperty, value); }
        }

        public NetworkSitePhaseTimingSummaryFlowDoc()
        {
            InitializeComponent();

            // TryFindResource returns null when a key is not found, so these style and text fields
            // may end up null.
            _styleOutputReportParagraphHeader = TryFindResource("outputReportStyleParagraphHeader") as Style;
            _styleBlockValue = TryFindResource("styleBlockValue") as Style;
            _styleBlockUnit = TryFindResource("styleBlockUnit") as Style;
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;
        }


        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Content is only built once a network is assigned; CreateDocumentContent then does
            // its own null checks on the site chain.
            if (Network != null)
                CreateDocumentContent();
        }

        /// <summary>
        /// Rebuilds the whole document content and uses nothing from the sender or the event args.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Set during each populatePhaseTimingTable run when a phase has zero displayed green; it
        /// decides whether the special footnote section is shown.
        /// </summary>
        bool _showFootnoteX = false;

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // After the base class handles the option change, the phase paragraph style is applied
            // again.
            paraPhase.Style = GetSiteOutputOptionParaStyle();
        }

        protected override void CreateDocumentContent()
        {
            if (NetworkSite != null)
            {
                if (NetworkSite.Site != null)
                {
                    // Makes sure movement control data exists before the output is read.
                    if (!NetworkSite.Site.IsMovControlDataInitiated) NetworkSite.Site.ResetMovControlData();

                    Outputset outputSet = NetworkSite.SiteOutputset;

                    if (outputSet != null)
                    {
                        Output_sequence outputSequence = outputSet.CurrentOutputSequence;

                        if (outputSequence != null)
                        {
                            // Data support - this dictionary contains footnote keys (and their content) only if the appear in the section being templated, as only these footnotes are displayed
                            fnDict = new SortedDictionary<string, string>();

                            populatePhaseTimingTable(outputSequence);

                        }
                    }
                }
            }
        }


        private void populatePhaseTimingTable(Output_sequence outputSequence)
        {
            string strTiming = TryFindResource("reportPhasingSummaryTimingAndUnitFormat") as string;
            string strTimeUnit = TryFindResource("unitstring_Sec") as string;
            string strPercentUnit = TryFindResource("unitstring_Percentage") as string;

            // Cleared before the phase loop so that only phases in this rebuild can turn the
            // special footnote on.
            _showFootnoteX = false;

            tableTiming.Columns.Clear();

            tableTiming.RowGroups.Clear();

            // Column count including the label column; for example, 5 phases give 6 columns.
            int totalduration = outputSequence.SortedOutputPhases.Count() + 1;

            GridLength columnWidth1 = new GridLength(140);
            GridLength columnWidth2 = new GridLength(50);

            // Narrower columns when there are many phases
            if (totalduration > 12)
            {
                columnWidth1 = new GridLength(130);
                columnWidth2 = new GridLength(1, GridUnitType.Auto);
            }

            tableTiming.Columns.Add(new TableColumn() { Width = columnWidth1 });
            // Adds totalduration - 1 columns, one for each phase.
            for (int i = 1; i < totalduration; i++)
                tableTiming.Columns.Add(new TableColumn() { Width = columnWidth2 });

            TableRow headerRowPhase = new TableRow();
            TableRow headerRowChangeTime = new TableRow();
            TableRow headerRowGreenTime = new TableRow();
            TableRow headerRowPhaseTime = new TableRow();
            TableRow headerRowPhaseSplit = new TableRow();
            TableRow headerRowPhaseFrequency = new TableRow();

            // Each row starts with a label cell; strTiming combines the label text and the unit
            // through string.Format.
            headerRowPhase.Cells.Add(createRowHeaderCell(TryFindResource("reportPhasingSummaryPhase") as string));
            headerRowChangeTime.Cells.Add(createRowHeaderCell(string.Format(strTiming, TryFindResource("reportPhasingSummaryPhaseChangeTime"), strTimeUnit)));
            headerRowGreenTime.Cells.Add(createRowHeaderCell(string.Format(strTiming, TryFindResource("reportPhasingSummaryGreenTime"), strTimeUnit)));
            headerRowPhaseTime.Cells.Add(createRowHeaderCell(string.Format(strTiming, TryFindResource("numericdataitem_phase_time"), strTimeUnit)));
            headerRowPhaseSplit.Cells.Add(createRowHeaderCell(TryFindResource("reportPhasingSummaryPhaseSplit") as string));
            headerRowPhaseFrequency.Cells.Add(createRowHeaderCell(string.Format(strTiming, TryFindResource("reportPhasingSummaryPhaseFrequency"), strPercentUnit)));

            foreach (Output_phase ph in outputSequence.SortedOutputPhases)
            {

                string XsuperScript = "";

                Phase phase = ph.Phase;

                headerRowPhase.Cells.Add(createPhaseNameHeaderCell(phase.Name));
                headerRowChangeTime.Cells.Add(createBorderedValueCell(ph.Change_time.ToString(_formatTimingResults)));

                // A zero green time is shown as "***" and flags the special footnote section.
                if (ph.Displayed_green_time == 0)
                {   // Displayed green time = 0
                    headerRowGreenTime.Cells.Add(createSpecialValueCell("***"));
                    _showFootnoteX = true;
                }
                else
                {   // Displayed green time != 0
                    headerRowGreenTime.Cells.Add(createBorderedValueCell(ph.Displayed_green_time.ToString(_formatTimingResults)));
                }

                headerRowPhaseTime.Cells.Add(createBorderedValueCell(ph.Phase_time.ToString(_formatTimingResults)));
                // Split is phase time over cycle time, formatted as a whole percentage; for
                // example, 25 / 100 = 0.25 gives "25 %" in the current culture. The cast to double
                // means a zero cycle time produces Infinity or NaN rather than an exception.
                headerRowPhaseSplit.Cells.Add(createBorderedValueCell(((ph.Phase_time / (double)ph.Output_sequence.Cycle_time)).ToString("P0")));

                // Cut to the first three characters, so "9.0.3" and "9.01" both become "9.0";
                // shorter strings are compared as they are.
                string generatedByVersion = outputSequence.Outputset.GeneratedByVersion;
                if (generatedByVersion.Count() >= 3)
                    generatedByVersion = generatedByVersion.Substring(0, 3);

                // Output from "9.0" shows "NA" for frequency, with an empty superscript and no
                // footnote.
                if (generatedByVersion == "9.0")
                {   // Old version with no frequency options
                    headerRowPhaseFrequency.Cells.Add(createValueCellWithSuperScript("NA", XsuperScript));
                }
                else
                {
                    // Options 1 to 4 use the option number as the superscript and register the
                    // matching footnote; any other value leaves the superscript empty and adds no
                    // footnote.
                    switch (ph.Phase_frequency_option)
                    {
                        case 1:
                            XsuperScript = "1";
                            addFootnote(fnDict, XsuperScript);
                            break;
                        case 2:
                            XsuperScript = "2";
                            addFootnote(fnDict, XsuperScript);
                            break;
                        case 3:
                            XsuperScript = "3";
                            addFootnote(fnDict, XsuperScript);
                            break;
                        case 4:
                            XsuperScript = "4";
                            addFootnote(fnDict, XsuperScript);
                            break;
                    }

                    headerRowPhaseFrequency.Cells.Add(createValueCellWithSuperScript(ph.Phase_frequency.ToString("F1"), XsuperScript));
                }

            }

            // All six rows go into one group, in the order the rows were declared.
            TableRowGroup rowgroupHeader = new TableRowGroup();  // To place non-repeated headers

            rowgroupHeader.Rows.Add(headerRowPhase);
            rowgroupHeader.Rows.Add(headerRowChangeTime);
            rowgroupHeader.Rows.Add(headerRowGreenTime);
            rowgroupHeader.Rows.Add(headerRowPhaseTime);
            rowgroupHeader.Rows.Add(headerRowPhaseSplit);
            rowgroupHeader.Rows.Add(headerRowPhaseFrequency);

            applyRowLeftRightPadding(rowgroupHeader);     // Apply cell padding to create spacing

            tableTiming.RowGroups.Add(rowgroupHeader);

            FlowDocument flowDoc;

            // Get footnotes setting for this report fragment
            bool? crntFootnotesVisibilitySetting;
            // The template fragment's setting is used when there is one; otherwise the value comes
            // from the standard report settings entry with ReportID 104 and fragment ID 10401.
            if (UserRepTemplateReportFragment != null)
                crntFootnotesVisibilitySetting = UserRepTemplateReportFragment.FootnotesVisible;
            else
                crntFootnotesVisibilitySetting =
                    AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 104).FirstOrDefault()
                    .StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 10401).FirstOrDefault().FootnotesVisible;

            // Display footnotes if settings show
            if (crntFootnotesVisibilitySetting.Value)
            {
                // The footnote sections are sibling blocks of the results section in the same
                // FlowDocument, so they are inserted and removed through its Blocks collection.
                flowDoc = ((FlowDocument)sectionPhaseTimingResults.Parent);

                if (flowDoc != null)
                {
                    // The special footnote section goes directly after the results section, and
                    // only while the flag is set.
                    if (_showFootnoteX)
                    {
                        if (!flowDoc.Blocks.Contains(sectionSpecialFootnote))
                            flowDoc.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, sectionSpecialFootnote);
                    }
                    else
                    {
                        if (flowDoc.Blocks.Contains(sectionSpecialFootnote))
                            flowDoc.Blocks.Remove(sectionSpecialFootnote);
                    }

                    // When re-added, the normal footnote section follows the special section if
                    // that is shown, otherwise the results section, which keeps the order results,
                    // special, normal. A section that is already present is not moved.
                    if (!(flowDoc.Blocks.Contains(sectionNormalFootnote)))
                    {
                        // Re-instate normal footnotes
                        if (_showFootnoteX)
                            flowDoc.Blocks.InsertAfter(FindName("sectionSpecialFootnote") as Block, sectionNormalFootnote);
                        else
                            flowDoc.Blocks.InsertAfter(FindName("sectionPhaseTimingResults") as Block, sectionNormalFootnote);
                    }
                }

                // The legend paragraph is placed right after the table, inside the results
                // section.
                if (!sectionPhaseTimingResults.Blocks.Contains(paraLegend))
                    sectionPhaseTimingResults.Blocks.InsertAfter(FindName("tableTiming") as Block, paraLegend);

                (FindName("legendText") as Run).Text = TryFindResource("reportFootnote_YellowAndAllRedNote") as string;

                // Erase existing footnote rows
                tablerowgroupFootNote.Rows.Clear();  

                // Check and repopulate footnote Rows + text
                var enumerator = fnDict.GetEnumerator();
                // Each dictionary entry becomes one row with a number cell and a left-aligned text
                // cell.
                while (enumerator.MoveNext())
                {
                    TableRow footnoteRow = new TableRow();

                    footnoteRow.Cells.Add(createFootNoteNumCell(enumerator.Current.Key));
                    Paragraph paragraph = new Paragraph(new Run(enumerator.Current.Value));
                    paragraph.TextAlignment = TextAlignment.Left;
                    footnoteRow.Cells.Add(new TableCell(paragraph));

                    tablerowgroupFootNote.Rows.Add(footnoteRow);
                }
            }
            else
            { // No footnotes
                // With footnotes hidden, both footnote sections and the legend are removed from
                // the document. The named fields still reference these blocks, so a later rebuild
                // with footnotes visible can insert them again.
                flowDoc = ((FlowDocument)sectionPhaseTimingResults.Parent);

                if (flowDoc != null)
                {
                    if (flowDoc.Blocks.Contains(sectionSpecialFootnote))
                        flowDoc.Blocks.Remove(sectionSpecialFootnote);

                    if (flowDoc.Blocks.Contains(sectionNormalFootnote))
                        flowDoc.Blocks.Remove(sectionNormalFootnote);
                }

                if (sectionPhaseTimingResults.Blocks.Contains(paraLegend))
                    sectionPhaseTimingResults.Blocks.Remove(paraLegend);

            }
        }

        /// <summary>
        /// Adds each key only once, so several phases with the same frequency option share a single
        /// footnote. The text comes from a resource named after the key; for example, key "2" looks
        /// up "reportTimingAnalysisPhaseInfoFootnote_2". The fnDict parameter hides the field of
        /// the same name.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource($"reportTimingAnalysisPhaseInfoFootnote_{key}") as string);
        }
    }
}
