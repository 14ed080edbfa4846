/*
 * Builds styled cells for the network site output comparison report's flow-document tables, and
 * renders its footnotes. Each style and brush is looked up by resource key, and a key that is not
 * found leaves that property unset. Footnote text is gathered in a sorted dictionary keyed by
 * marker, then written out as two-cell rows.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Linq;
using System.Windows.Media;

namespace AlroVex.SI.UI.TabItems.Network {
    /// <summary>
    /// Interaction logic for NetworkSiteOutputComparisonTabItem.xaml
    /// </summary>
    public partial class NetworkSiteOutputComparisonTabItem {

        /// <summary>
        /// Alignment and bold go on the paragraph, while the cell adds 5 units of horizontal and 2
        /// units of vertical padding.
        /// </summary>
        private TableCell createTableHeaderCell(string text, TextAlignment align) {
            Paragraph p = new(new Run(text)) {
                Style = TryFindResource("outputReportStyleParagraphHeader") as Style,
                TextAlignment = align,
                FontWeight = FontWeights.Bold
            };
            return new(p) {
                ColumnSpan = 1,
                Padding = new Thickness(5, 2, 5, 2)
            };
        }

        private TableCell createValueCell(string text) {
            Paragraph p = new(new Run(text)) {
                Style = TryFindResource("styleBlockValue") as Style,
                Padding = new Thickness(5, 2, 5, 2)
            };
            return new(p);
        }       
        /// <summary>
        /// Same as createValueCell, but the text takes the footnote-marker brush so the value shows
        /// in the same colour as the markers.
        /// </summary>
        private TableCell createValueCell_inRed(string text) {
            Paragraph p = new(new Run(text)) {
                Style = TryFindResource("styleBlockValue") as Style,
                Padding = new Thickness(5, 2, 5, 2),
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush
            };
            return new(p);
        }

        private TableCell createUnitCell(string text) {
            Paragraph p = new(new Run(text)) {
                Style = TryFindResource("styleBlockUnit") as Style,
                Padding = new Thickness(5, 2, 5, 2)
            };
            return new(p);
        }

        /// <summary>
        /// Each marker is added only once, so repeated calls are harmless; marker "3" reads the
        /// resource ending "_3", and a missing resource stores null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key) {
            if (!fnDict.ContainsKey(key)) {
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkOutputComparisonDifferentVersionsFootnote_{0}", key)) as string);
            }
        }

        /// <summary>
        /// The second OrderBy is a stable sort, so rows end up ordered by key length, then
        /// alphabetically: keys "10", "2", "1" give "1", "2", "10". An empty key counts as numeric
        /// because All is true on an empty string.
        /// </summary>
        private void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict) {
            // first, put all the *numeric* keys
            foreach (KeyValuePair<string, string> kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length)) {
                if (kvp.Key.All(char.IsDigit)) {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }
            // then all the alphanumeric keys
            foreach (KeyValuePair<string, string> kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length)) {
                if (!kvp.Key.All(char.IsDigit)) {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }

        }

        /// <summary>
        /// Rows are appended to the end of the group, so the order of calls sets the footnote
        /// order.
        /// </summary>
        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup) {
            TableRow row = new();
            Paragraph p0 = new(new Run(kvp.Key)) {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush,
                TextAlignment = TextAlignment.Left
            };
            row.Cells.Add(new(p0));
            Paragraph p1 = new(new Run(kvp.Value)) {
                TextAlignment = TextAlignment.Left
            };
            row.Cells.Add(new(p1));
            rowgroup.Rows.Add(row);
        }

        /// <summary>
        /// Puts the superscript after the value; alignment and 5 units of right padding are set on
        /// the cell, not the paragraph.
        /// </summary>
        private TableCell createRightSuperscriptCell(string superscript, string value, TextAlignment align) {
            Paragraph p = new();
            Run run1 = new(value);
            p.Inlines.Add(run1);
            Run sup = new(superscript) {
                Style = TryFindResource("outputReportStyleRunSuperscript") as Style
            };
            p.Inlines.Add(sup);
            return new(p) {
                TextAlignment = align,
                Padding = new Thickness(0, 0, 5, 0)
            };
        }
    }
}
