/*
 * Builds styled WPF flow-document table cells and footnote rows for the route output comparison
 * report. Header, value and unit cells share a 5/2 padding and take their styles from fields of
 * the class. Footnotes are gathered with addFootnote into a SortedDictionary, with each text
 * looked up as a resource named after its key. PopulateFootnotes then writes all-digit keys before
 * the other keys. Each group is ordered by key length and then by key, so "2" comes before "10".
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Mapping;

namespace AlroVex.SI.UI.TabItems.Route
{

    /// <summary>Display comparison of results (for programming purposes).</summary>
    public partial class RouteOutputComparisonTabItem : TwoRouteOutputBasedTabItem
    {
        #region Factory methods to create table cells

        /// <summary>
        /// Header text is bold whatever the header style says, and the cell pads 5 left and right
        /// and 2 top and bottom.
        /// </summary>
        private TableCell createTableHeaderCell(string text, TextAlignment align)
        {
            Paragraph par = new Paragraph(new Run(text))
            {
                Style = _styleOutputReportParagraphHeader,
                TextAlignment = align,
                FontWeight = FontWeights.Bold,
            };

            TableCell cell = new TableCell(par)
            {
                ColumnSpan = 1,
                Padding = new Thickness(5, 2, 5, 2),
            };

            return cell;
        }

        /// <summary>
        /// Value and unit cells put their padding on the paragraph, not the cell. An omitted text
        /// gives an empty run, so the cell still takes up its column.
        /// </summary>
        private TableCell createValueCell(string text = "")
        {
            Paragraph par = new Paragraph(new Run(text))
            {
                Style = _styleBlockValue,
                Padding = new Thickness(5, 2, 5, 2),
            };

            TableCell cell = new TableCell(par);

            return cell;
        }

        private TableCell createUnitCell(string text = "")
        {
            Paragraph par = new Paragraph(new Run(text))
            {
                Style = _styleBlockUnit,
                Padding = new Thickness(5, 2, 5, 2),
            };

            TableCell cell = new TableCell(par);

            return cell;
        }

        #endregion Factory methods to create table elements

        #region Factory methods for specific elements

        private void addFootnote(System.Collections.Generic.SortedDictionary<string, string> fnDict, string key)
        {
            // A key that is already present is skipped, so the first text stays. The text comes
            // from the resource named by the format plus the key, so key "3" ends in "Footnote_3".
            // A missing or non-string resource stores null.
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkOutputComparisonDifferentVersionsFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// Populates the footnotes in the table.
        /// </summary>
        private void PopulateFootnotes(TableRowGroup rowgroup, System.Collections.Generic.SortedDictionary<string, string> fnDict)
        {
            // Cyclical footnotes
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
                if (kvp.Key.All(char.IsDigit))
                    AddNewFootNoteRow(kvp, rowgroup);

            // Alphabetic footnotes
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
                if (!kvp.Key.All(char.IsDigit))
                    AddNewFootNoteRow(kvp, rowgroup);
        }

        /// <summary>
        /// Each footnote row has two cells, the key in the footnote brush and then its text, both
        /// left aligned.
        /// </summary>
        private void AddNewFootNoteRow(System.Collections.Generic.KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            TableRow row = new TableRow();

            Paragraph keyPar = new Paragraph(new Run(kvp.Key))
            {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush,
                TextAlignment = TextAlignment.Left,
            };
            row.Cells.Add(new TableCell(keyPar));

            Paragraph valPar = new Paragraph(new Run(kvp.Value))
            {
                TextAlignment = TextAlignment.Left,
            };
            row.Cells.Add(new TableCell(valPar));

            rowgroup.Rows.Add(row);
        }

        /// <summary>
        /// Creates a superscript cell as a table cell.
        /// </summary>
        private TableCell createRightSuperscriptCell(string superscript, string value, TextAlignment align)
        {
            Paragraph par = new Paragraph();
            Run run;
            run = new Run(value);
            par.Inlines.Add(run);
            // The superscript run is added after the value run, so the marker appears after the
            // value.
            run = new Run(superscript)
            {
                Style = TryFindResource("outputReportStyleRunSuperscript") as Style
            };
            par.Inlines.Add(run);

            // Only the right side is padded, by 5.
            TableCell cell = new TableCell(par)
            {
                TextAlignment = align,
                Padding = new Thickness(0, 0, 5, 0),
            };
            return cell;
        }

        /// <summary>
        /// The integer is appended to the resource name, so 3 looks up "enumLOS_Network_3". It
        /// returns null if no string resource matches.
        /// </summary>
        private string LOStoStr_Network(int los)
        => TryFindResource(string.Format("enumLOS_Network_{0}", los)) as string;

        #endregion Factory methods for specific elements
    }
}
