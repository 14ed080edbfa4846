/*
 * Builds the movement timing report for the current output sequence. GenerateOrUpdateReport clears
 * the shared fnDict, calls populateMovTimingDataTable, and then, if footnotes are visible, writes
 * one footnote row for each fnDict entry plus an optional turn-on-red row. addFootnote adds a key
 * to fnDict at most once, with text from a resource chosen by that key. Because fnDict is a
 * SortedDictionary, footnote rows come out in key order rather than insertion order.
 */
using System.Windows;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using System.Windows.Markup;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments

{
    /// <summary>
    /// Interaction logic for SiteTimingAnalysisMovDataFlowDoc.xaml
    /// </summary>
    public partial class SiteTimingAnalysisMovDataFlowDoc : BaseSiteOutputFlowDocument
    {

        #region Methods

        /// <summary>
        /// Returns a names cell for a specified movement row.
        /// </summary>
        /// <param name="leg"></param>
        /// <returns></returns>
        private Table createLegOrientationNameTable(Leg leg)
        {
            TableRowGroup rowgroup = new TableRowGroup();
            TableRow tablerow;

            Table nameTbl = new Table();
            nameTbl.Margin = new Thickness(0);
            nameTbl.Padding = new Thickness(0);
            nameTbl.Columns.Add(new TableColumn() { Width = new GridLength(150) });

            tablerow = new TableRow();
            // The resource key is built from the enum member's name, so each LegOrientation value
            // needs a matching "enumLegOrientation_" resource. FindResource throws when the key is
            // missing.
            tablerow.Cells.Add(new TableCell(new Paragraph(new Run((string)FindResource(@"enumLegOrientation_" + leg.Orientation.ToString()) + @": " + leg.Name))));
            rowgroup.Rows.Add(tablerow);
            nameTbl.RowGroups.Add(rowgroup);

            return nameTbl;
        }

        /// <summary>
        /// Method to add footnote into dictionary if not already there.
        /// </summary>
        /// <param name="fnDict"></param>
        /// <param name="key"></param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Without this early return, SortedDictionary.Add would throw on a repeated key, so
            // the text stored first for a key is kept.
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "^":
                    // The "^" text depends on the cycle time option: OTHER uses the "^1" resource
                    // and any other option uses "^".
                    if (Outputset.CurrentOutputSequence.Cycle_time_option != (int)enumSignalTimingOptions.OTHER)
                        fnDict.Add(key, TryFindResource(@"reportTimingAnalysisFootnote_^") as string);
                    else
                        fnDict.Add(key, TryFindResource(@"reportTimingAnalysisFootnote_^1") as string);
                    break;

                // All six Min keys share the movement timing information prefix. For example,
                // "MinA" looks up "reportTimingAnalysisMovementTimingInformationFootnote_MinA".
                case "MinA":
                case "MinD":
                case "MinU":
                case "MinX":
                case "MinV":
                case "MinP":
                    fnDict.Add(key, TryFindResource(string.Format(@"reportTimingAnalysisMovementTimingInformationFootnote_{0}",
                        key)) as string); break;

                // Any other key uses the general prefix. TryFindResource gives null for a missing
                // resource, so the stored text can be null.
                default:
                    fnDict.Add(key, TryFindResource(string.Format(@"reportTimingAnalysisFootnote_{0}", key)) as string); break;
            }
        }

        /// <summary>
        /// Method to add data to the flow document
        /// </summary>
        private void GenerateOrUpdateReport()
        {
            // Cleared on every rebuild so footnotes from an earlier sequence do not carry over.
            // The dictionary is read again after populateMovTimingDataTable.
            fnDict.Clear();

            Output_sequence sequence = Outputset != null ? Outputset.CurrentOutputSequence : null;

            // With no output set or sequence, the method returns here and leaves the existing
            // footnote rows untouched.
            if (sequence == null)
                return;

            populateMovTimingDataTable(sequence);

            bool showFootnotes;
            // A report template fragment's setting overrides the standard settings for the timing
            // analysis movement footnote fragment.
            if (UserRepTemplateReportFragment != null)
                showFootnotes = (bool)UserRepTemplateReportFragment.FootnotesVisible;
            else
                showFootnotes = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == (int)enumReportType.TIMING_ANALYSIS).
                    StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == (int)enumReportFragmentType.TIMING_FOOTNOTE_MOVEMENT).FootnotesVisible;

            if (showFootnotes)
            {
                runFootnoteFixed.Text = TryFindResource(@"reportTimingAnalysisFootnote_adj") as string;
                // Existing rows are removed first so that repeated updates do not duplicate
                // footnotes.
                tablerowgroupFootNote.Rows.Clear();

                // Each entry becomes a row holding a numbered key cell and a left-aligned text
                // cell.
                foreach (var item in fnDict)
                {
                    TableRow fnItem = new TableRow();
                    fnItem.Cells.Add(createFootNoteNumCell(item.Key));

                    Paragraph rtFN = new Paragraph(new Run(item.Value));
                    rtFN.TextAlignment = TextAlignment.Left;
                    fnItem.Cells.Add(new TableCell(rtFN));
                    tablerowgroupFootNote.Rows.Add(fnItem);
                }

                // The turn-on-red row group is looked up by its XAML name and emptied on each
                // update.
                TableRowGroup tablerowgroupTOR = FindName(@"rowgroupTORfootnote") as TableRowGroup;
                tablerowgroupTOR.Rows.Clear();

                if (_showTORfootnote)
                {
                    Paragraph pTOR = new Paragraph();
                    pTOR.Inlines.Clear();
                    Run runTORtxt = new Run();
                    TableRow tableRowTOR;

                    // Sites with drive-on-left get "LTOR", and all others get "RTOR", inserted
                    // into the resource format string.
                    runTORtxt.Text = string.Format(TryFindResource(@"reportTimingAnalysisTOR") as string,
                    Site.Driveonleft ? @"LTOR" : @"RTOR");
                    pTOR.Inlines.Add(runTORtxt);
                    tableRowTOR = new TableRow();
                    tableRowTOR.Cells.Add(new TableCell(pTOR));
                    tablerowgroupTOR.Rows.Add(tableRowTOR);
                }
            }
            else
            {
                // When footnotes are hidden, the fixed text and both row groups are emptied.
                runFootnoteFixed.Text = "";
                tablerowgroupFootNote.Rows.Clear();
                TableRowGroup tablerowgroupTOR = FindName(@"rowgroupTORfootnote") as TableRowGroup;
                tablerowgroupTOR.Rows.Clear();
            }
        }

        #endregion
    }
}
