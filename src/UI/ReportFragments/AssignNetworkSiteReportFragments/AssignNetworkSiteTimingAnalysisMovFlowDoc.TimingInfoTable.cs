/*
 * Builds WPF flow-document table content for a site's movement timing report. A shared row builder
 * fills the movement timing row group, and this code passes it callbacks for centred value cells,
 * full-width heading rows and footnote registration. Footnotes go into a caller-owned sorted
 * dictionary keyed by marker. A one-cell leg label table is also built here.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteTimingAnalysisMovFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteTimingAnalysisMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        private Table createLegOrientNameTable(Leg leg)
        {
            // Returns a one-column, 150-unit-wide table holding a single cell with the leg's
            // localised orientation and its name.
            Table tabLegName = new Table();
            tabLegName.Margin = new System.Windows.Thickness(0);
            tabLegName.Padding = new System.Windows.Thickness(0);

            var colWidth = 150;

            tabLegName.Columns.Add(new TableColumn() { Width = new System.Windows.GridLength(colWidth) });

            var rowGrp = new TableRowGroup();
            var tr = new TableRow();

            // For an orientation value X, the resource key is "enumLegOrientation_X". FindResource
            // throws if that resource is missing, unlike the TryFindResource calls below.
            tr.Cells.Add(new TableCell(new Paragraph(new Run($"{FindResource($"enumLegOrientation_{leg.Orientation}")}: {leg.Name}"))));
            rowGrp.Rows.Add(tr);

            tabLegName.RowGroups.Add(rowGrp);

            return tabLegName;
        }

        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Repeated markers are ignored, so the first text stays and Add never throws on a
            // duplicate key.
            if (fnDict.ContainsKey(key))
                return;

            switch (key)
            {
                case "^":
                    // The "^" marker picks the "^1" text variant only when the current sequence's
                    // Cycle_time_option is 3.
                    fnDict.Add(key, SiteOutput.CurrentOutputSequence.Cycle_time_option == 3 ? TryFindResource("reportTimingAnalysisFootnote_^1") as string : TryFindResource("reportTimingAnalysisFootnote_^") as string);
                    break;

                case "MinP":
                case "MinU":
                case "MinX":
                case "MinV":
                case "MinD":
                case "MinA":
                    // The Min markers read a movement-specific resource prefix; TryFindResource
                    // with "as string" adds null when a resource is missing.
                    fnDict.Add(key, TryFindResource($"reportTimingAnalysisMovementTimingInformationFootnote_{key}") as string);
                    break;

                default:
                    fnDict.Add(key, TryFindResource($"reportTimingAnalysisFootnote_{key}") as string);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the movement timing information rows of the site from the scheme's output set.
        /// </summary>
        private void populateMovTimingInfoTable(Output_sequence outputSequence, SortedDictionary<string, string> fnDict, Outputset outputset)
        {
            // Clearing first keeps repeated calls from stacking duplicate rows.
            tablerowgroupMovTimingInfo.Rows.Clear();
            if (NetworkSiteReportFragments.MovementTimingInformationTable.AddRows(tablerowgroupMovTimingInfo, NetworkSite.Site, outputset, outputSequence, _formatTimingResults,
                    value => createValueCell(value, System.Windows.TextAlignment.Center),
                    createHeadingRow,
                    key => addFootnote(fnDict, key)))
            {
                // The flag is only ever set here, never reset.
                _showTORfootnote = true;
            }
        }

        private TableRow createHeadingRow(string text)
        {
            TableCell cell = createMessageCell(text);
            // Spans every column of the shared table so the heading crosses the full row width.
            cell.ColumnSpan = NetworkSiteReportFragments.MovementTimingInformationTable.Columns;
            cell.Padding = new System.Windows.Thickness(0, 3, 0, 3);
            TableRow row = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
            row.Cells.Add(cell);
            return row;
        }
    }
}
