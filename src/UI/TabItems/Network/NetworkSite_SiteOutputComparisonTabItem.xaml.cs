/*
 * Builds the pieces of a WPF flow-document table that compares site outputs: styled header, value
 * and unit cells, value cells with a trailing superscript marker, and footnote rows. Every style
 * and brush comes from a resource lookup, so a missing resource leaves that property null.
 * Footnotes are collected into a sorted dictionary keyed by marker with addFootnote, then written
 * out by PopulateFootnotes as one row per footnote.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.TabItems.Network;

public partial class NetworkSite_SiteOutputComparisonTabItem : NetworkSite_SiteOutputBasedTabItem
{
    /// <summary>
    /// Header cell: a bold paragraph using the header style and the caller's alignment, spanning
    /// one column with 5/2 padding.
    /// </summary>
    private TableCell createTableHeaderCell(string text, TextAlignment align)
    {
        Paragraph p = new Paragraph(new Run(text))
        {
            Style = TryFindResource("outputReportStyleParagraphHeader") as Style,
            TextAlignment = align,
            FontWeight = FontWeights.Bold
        };

        return new TableCell(p)
        {
            ColumnSpan = 1,
            Padding = new Thickness(5, 2, 5, 2)
        };
    } //createTableHeaderCell()

    private TableCell createValueCell(string text)
    {
        Paragraph p = new Paragraph(new Run(text))
        {
            Style = TryFindResource("styleBlockValue") as Style,
            Padding = new Thickness(5, 2, 5, 2)
        };

        return new TableCell(p);
    } //createValueCell()

    /// <summary>
    /// Same as createValueCell, but its foreground comes from the footnote brush, so flagged values
    /// share the footnote marker colour.
    /// </summary>
    private TableCell createValueCell_inRed(string text)
    {
        Paragraph p = new Paragraph(new Run(text))
        {
            Style = TryFindResource("styleBlockValue") as Style,
            Padding = new Thickness(5, 2, 5, 2),
            Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground") as System.Windows.Media.Brush       
        };

        return new TableCell(p);
    } //createValueCell_inRed()


    private TableCell createUnitCell(string text)
    {
        Paragraph p = new Paragraph(new Run(text))
        {
            Style = TryFindResource("styleBlockUnit") as Style,
            Padding = new Thickness(5, 2, 5, 2),
        };

        return new TableCell(p);
    } //createUnitCell()


    /// <summary>
    /// Only the first call for a key adds an entry, so repeated keys are ignored. The text comes
    /// from a resource named after the key, and a missing or non-string resource stores null.
    /// </summary>
    private void addFootnote(SortedDictionary<string, string> fnDict, string key)
    {
        if (!fnDict.ContainsKey(key))
        {
            fnDict.Add(key, TryFindResource($"reportOutputComparisonDifferentVersionsFootnote_{key}") as string);
        }
    } // addFootnote()

    private void PopulateFootnotes(TableRowGroup rowgroup, SortedDictionary<string, string> fnDict)
    {
        // The second OrderBy is stable, so rows sort by key length with alphabetical ties. For
        // example, keys "10", "2" and "1" come out as "1", "2", "10". Only all-digit keys are
        // written in this pass.
        foreach (KeyValuePair<string, string> kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
        {
            if (kvp.Key.All(char.IsDigit))
            {
                AddNewFootNoteRow(kvp, rowgroup);
            }
        }

        // All other keys follow every numeric one, in the same ordering.
        foreach (KeyValuePair<string, string> kvp in fnDict.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
        { 
            if (!kvp.Key.All(char.IsDigit))
            {
                AddNewFootNoteRow(kvp, rowgroup);
            }
        }
    } //PopulateFootnotes()

    /// <summary>
    /// Two-cell row: the marker in the footnote brush, then its left-aligned text.
    /// </summary>
    private void AddNewFootNoteRow(KeyValuePair<string, string> kvp, TableRowGroup rowgroup)
    {
        TableRow row = new TableRow();
        Paragraph p = new Paragraph(new Run(kvp.Key))
        {
            Foreground = TryFindResource("outputReportBrushSuperscriptFootNoteForeground")
                as System.Windows.Media.Brush,
            TextAlignment = TextAlignment.Left
        };

        row.Cells.Add(new TableCell(p));

        p = new Paragraph(new Run(kvp.Value))
        {
            TextAlignment = TextAlignment.Left
        };

        row.Cells.Add(new TableCell(p));

        rowgroup.Rows.Add(row);

    } //AddNewFootNoteRow()

    /// <summary>
    /// The value run comes first and the superscript run second in one paragraph, so the marker
    /// trails the value; only right padding is set.
    /// </summary>
    private TableCell createRightSuperscriptCell(string superscript, string value, TextAlignment align)
    {
        Paragraph p = new Paragraph();

        Run r = new Run(value);
        p.Inlines.Add(r);

        r = new Run(superscript)
        {
            Style = TryFindResource("outputReportStyleRunSuperscript") as Style
        };
        p.Inlines.Add(r);

        return new TableCell(p)
        {
            TextAlignment = align,
            Padding = new Thickness(0, 0, 5, 0)
        };
    }
}
