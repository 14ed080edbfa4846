/*
 * Builds the cells and footnote rows of a WPF flow-document table, styling each cell from style
 * fields or from resources looked up at run time. Footnote keys are collected into a sorted
 * dictionary with their resource text as cells reference them, then written out as two-column
 * rows, numeric keys first.
 */
#region Imports

using AlroVex.SI.Resources;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

#endregion



namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkRouteOutputComparisonTabItem
    {

        #region Outputs

        private TableCell createTableHeaderCell(string text, TextAlignment align)
        {
            var paragraph = new Paragraph(new Run(text))
            {
                Style = _styleOutputReportParagraphHeader,
                TextAlignment = align,
                FontWeight = FontWeights.Bold
            };

            // Header cells get 5 units of horizontal and 2 of vertical padding, matching the value
            // and unit paragraphs below.
            return new TableCell(paragraph)
            {
                ColumnSpan = 1,
                Padding = new Thickness(5, 2, 5, 2)
            };
        }


        private TableCell createValueCell(string text = "")
        {
            var paragraph = new Paragraph(new Run(text))
            {
                Style = _styleBlockValue,
                Padding = new Thickness(5, 2, 5, 2)
            };

            return new TableCell(paragraph);
        }


        private TableCell createUnitCell(string text = "")
        {
            var paragraph = new Paragraph(new Run(text))
            {
                Style = _styleBlockUnit,
                Padding = new Thickness(5, 2, 5, 2)
            };

            return new TableCell(paragraph);
        }


        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key already present is skipped, so each footnote is stored once and keeps the text
            // it was first given.
            if (fnDict.ContainsKey(key)) return;

            var fnResource = $"reportNetworkOutputComparisonDifferentVersionsFootnote_{key}";
            // The resource name is formed from the key; TryFindResource gives null when nothing
            // matches, and a non-string resource also becomes null here, so the stored text may be
            // null.
            var text = TryFindResource(fnResource) as string;

            fnDict.Add(key, text);
        }


        /// <summary>
        /// The second OrderBy is stable, so keys end up sorted by length and then alphabetically:
        /// keys "10" and "2" come out as "2", "10", whereas plain string order would give "10",
        /// "2".
        /// </summary>
        private void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
        {
            // Add footnotes with numeric keys first, then the others

            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                // An empty key also passes All(char.IsDigit) and is written with the numeric
                // group.
                if (kvp.Key.All(char.IsDigit)) AddNewFootNoteRow(kvp, rowgroup);
            }

            foreach (var kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
            {
                if (!kvp.Key.All(char.IsDigit)) AddNewFootNoteRow(kvp, rowgroup);
            }
        }


        private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
        {
            var row = new TableRow();
            // The first cell shows the key in the footnote-marker brush; the second shows the
            // footnote text.
            var c1 = new Paragraph(new Run(kvp.Key))
            {
                Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as Brush,
                TextAlignment = TextAlignment.Left
            };
            row.Cells.Add(new TableCell(c1));

            var c2 = new Paragraph(new Run(kvp.Value))
            {
                TextAlignment = TextAlignment.Left
            };
            row.Cells.Add(new TableCell(c2));

            rowgroup.Rows.Add(row);
        }


        private TableCell createRightSuperscriptCell(string superscript, string value, TextAlignment align)
        {
            var paragraph = new Paragraph();

            var v = new Run(value);
            paragraph.Inlines.Add(v);

            // The superscript run follows the value run in the same paragraph, so it renders to
            // the right of the value.
            var s = new Run(superscript)
            {
                Style = TryFindResource("outputReportStyleRunSuperscript") as Style
            };
            paragraph.Inlines.Add(s);

            return new TableCell(paragraph)
            {
                TextAlignment = align,
                Padding = new Thickness(0, 0, 5, 0)
            };
        }


        private string LOStoStr_Network(int los)
        {
            // Returns null when no resource exists for the given number.
            return TryFindResource($"enumLOS_Network_{los}") as string;
        }

        #endregion

    }

}
