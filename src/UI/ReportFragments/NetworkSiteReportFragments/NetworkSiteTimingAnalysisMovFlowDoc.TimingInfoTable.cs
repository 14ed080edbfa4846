/*
 * Builds parts of a WPF flow-document timing report: a small table that labels a leg, and the
 * movement timing information rows. MovementTimingInformationTable.AddRows fills the rows, using
 * callbacks from this class to make value cells, full-width heading rows and footnote entries.
 * Footnote text comes from resources and is gathered, keyed by marker, into the sorted dictionary
 * the caller passes in.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteTimingAnalysisMovFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteTimingAnalysisMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Methods 

        /// <summary>
        /// Returns a one-column, one-row table with no margin or padding whose single cell reads
        /// "&lt;localized orientation&gt;: &lt;leg name&gt;".
        /// </summary>
        private Table createLegOrientNameTable(Leg leg)
        {
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            table.Columns.Add(new TableColumn { Width = new GridLength(150) });

            TableRowGroup tableRowGroup = new TableRowGroup();

            TableRow tr = new TableRow();

            // The orientation text comes from a resource key built from the enum value;
            // FindResource throws if that key is missing, unlike TryFindResource used elsewhere.
            tr.Cells.Add(new TableCell(new Paragraph(new Run(
            (string)FindResource($"enumLegOrientation_{leg.Orientation}") + ": " + leg.Name))));

            tableRowGroup.Rows.Add(tr);

            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// Rebuilds the movement timing information rows of the site from its output sequence.
        /// </summary>
        private void populateMovTimingInfoTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict)
        {
            // Clearing first keeps repeated calls from adding a second set of rows.
            tablerowgroupMovTimingInfo.Rows.Clear();
            if (MovementTimingInformationTable.AddRows(tablerowgroupMovTimingInfo, NetworkSite, outputSequence, _formatTimingResults,
                    value => createValueCell(value, TextAlignment.Center),
                    createHeadingRow,
                    key => addFootnote(fnDict, key)))
            {
                // A false result from AddRows leaves the flag as it was.
                _showTORfootnote = true;
            }
        }

        private TableRow createHeadingRow(string text)
        {
            TableCell cell = createMessageCell(text);
            // Spanning MovementTimingInformationTable.Columns makes the heading run across the
            // full table width.
            cell.ColumnSpan = MovementTimingInformationTable.Columns;
            cell.Padding = new Thickness(0, 3, 0, 3);
            // If the brush resource is missing, the cast gives null and the row has no background
            // of its own.
            TableRow row = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
            row.Cells.Add(cell);
            return row;
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // The first text stored for a key is kept and later requests for it are ignored, so
            // each footnote is listed once.
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                // These six keys use the movement-timing footnote resource prefix.
                case "MinA":
                case "MinD":
                case "MinX":
                case "MinV":
                case "MinU":
                case "MinP":
                    fnDict.Add(key, TryFindResource($"reportTimingAnalysisMovementTimingInformationFootnote_{key}") as string);
                    break;
                case "^":
                    // The caret footnote text depends on the cycle time option of the site's
                    // current output sequence.
                    if (NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time_option == 3)
                        fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^1") as string);
                    else
                        fnDict.Add(key, TryFindResource("reportTimingAnalysisFootnote_^") as string);
                    break;
                default:
                    // Any other key maps to a general footnote resource; if that resource is
                    // missing, null is stored as the text.
                    fnDict.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
                    break;
            }
        }

        #endregion
    }
}
