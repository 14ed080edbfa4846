/*
 * Builds the flow-document pieces of a network output comparison report: header, value and unit
 * cells, cells with a trailing superscript marker, and footnote rows. Footnote texts are collected
 * by key into a dictionary from resource lookups, then written out as two-column rows with
 * digit-only keys first. Level-of-service numbers become display text through resource lookup too.
 */
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.TabItems.Network
{
    /// <summary>
    /// Interaction logic for NetworkOutputComparisonTabItem.xaml
    /// </summary>
    public partial class NetworkOutputComparisonTabItem : TwoNetworkOutputBasedTabItem
    {
        #region Core report variables

        /// <summary>
        /// Produces a bold, single-column cell with 5 horizontal and 2 vertical padding, using the
        /// header paragraph style.
        /// </summary>
        private TableCell createTableHeaderCell(string text, TextAlignment align)
        {
            Paragraph paragraph = new(new Run(text))
            {
                Style = _styleOutputReportParagraphHeader,
                TextAlignment = align,
                FontWeight = FontWeights.Bold
            };

            return new()
            {
                ColumnSpan = 1,
                Padding = new(5, 2, 5, 2),
                Blocks = { paragraph }
            };
        }

        /// <summary>
        /// Padding sits on the paragraph rather than the cell; the default empty text still yields
        /// an empty run.
        /// </summary>
        private TableCell createValueCell(string text = "")
        {
            Paragraph paragraph = new(new Run(text))
            {
                Style = _styleBlockValue,
                Padding = new(5, 2, 5, 2)
            };

            return new()
            {
                Blocks = { paragraph }
            };
        }

        private TableCell createUnitCell(string text = "")
        {
            Paragraph paragraph = new(new Run(text))
            {
                Style = _styleBlockUnit,
                Padding = new(5, 2, 5, 2)
            };

            return new()
            {
                Blocks = { paragraph }
            };
        }

        /// <summary>
        /// Each key is added once; when no string resource exists for it, the stored text is null.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
            {
                fnDict.Add(key, TryFindResource($"reportNetworkOutputComparisonDifferentVersionsFootnote_{key}") as string);
            }
        }

        private void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            // LINQ OrderBy is stable, so the second sort orders by length and keeps alphabetical
            // order within equal lengths: keys "10", "2", "9" come out as "2", "9", "10".
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // An empty key counts as digit-only, since All is true on an empty sequence.
                if (kvp.Key.All(char.IsDigit))
                {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }

            // Keys with any non-digit character follow all digit-only keys, ordered the same way.
            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (!kvp.Key.All(char.IsDigit))
                {
                    AddNewFootNoteRow(kvp, rowgroup);
                }
            }
        }

        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            TableRow newRow = new();

            // The key is shown in the superscript foreground brush so it matches markers placed in
            // the table.
            Paragraph para1 = new(new Run(kvp.Key))
            {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush,
                TextAlignment = TextAlignment.Left
            };

            newRow.Cells.Add(new TableCell(para1));

            Paragraph para2 = new(new Run(kvp.Value))
            {
                TextAlignment = TextAlignment.Left
            };

            newRow.Cells.Add(new TableCell(para2));

            rowgroup.Rows.Add(newRow);
        }

        /// <summary>
        /// The marker run comes after the value, and the cell keeps 5 units of right padding.
        /// </summary>
        private TableCell createRightSuperscriptCell(string superscript, string value, TextAlignment align)
        {
            Paragraph paragraph = new();

            Run runValue = new(value);

            paragraph.Inlines.Add(runValue);

            Run superscriptRun = new(superscript)
            {
                Style = TryFindResource("outputReportStyleRunSuperscript") as Style
            };

            paragraph.Inlines.Add(superscriptRun);

            return new()
            {
                Padding = new(0, 0, 5, 0),
                TextAlignment = align,
                Blocks = { paragraph }
            };
        }

        /// <summary>
        /// Yields null when no string resource exists for that number.
        /// </summary>
        private string LOStoStr_Network(int los)
        {
            return TryFindResource($"enumLOS_Network_{los}") as string;
        }

        #endregion
    }
}
