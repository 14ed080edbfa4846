/*
 * Builds WPF FlowDocument pieces for the network input report: two-cell label/value rows, table
 * cells that end in a small superscript run, one-row heading tables for phases, CCGs and sites,
 * and footnote number cells. Styles and brushes come from TryFindResource, which gives null rather
 * than throwing when a key is missing. Numeric cells are formatted through SIResourceManager using
 * the network model's base model id. Every superscript cell gets its run from
 * createSuperscriptRun, so changing its size or colour changes all of them.
 */
using Microsoft.Extensions.Logging;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Mapping;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Windows.Xps.Packaging;

namespace AlroVex.SI.UI.TabItems.Network
{
    /// <summary>
    /// Interaction logic for NetworkInputTabItem.xaml
    /// </summary>
    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
        /// <summary>
        /// Returns a two-cell row: the header paragraph, then the value paragraph. When a unit is
        /// given it follows a space in its own run with the unit brush, so value "12" and unit "s"
        /// read "12 s" with only "s" recoloured. A null paddingHeader leaves whatever padding the
        /// header style sets.
        /// </summary>
        TableRow createVerticalHeaderRow(string header, Thickness? paddingHeader, string value, string unit)
        {
            Style stlyeParagraphVerticalHeader = TryFindResource("styleParagraphVerticalHeader") as Style;
            Style stlyeParagraphVerticalValue = TryFindResource("styleParagraphVerticalValue") as Style;
            Brush brushUnitForeground = TryFindResource("outputReportBrushUnitForeground") as Brush;

            TableRow r = new TableRow();

            Paragraph paraHeader = new Paragraph(new Run(header));
            paraHeader.Style = stlyeParagraphVerticalHeader;
            if (paddingHeader != null)
                paraHeader.Padding = (Thickness)paddingHeader;

            r.Cells.Add(new TableCell(paraHeader));

            Paragraph paraValue = new Paragraph(new Run(value));
            paraValue.Style = stlyeParagraphVerticalValue;
            // A null or empty unit adds neither the space nor the unit run, leaving the value text
            // alone.
            if (!string.IsNullOrEmpty(unit))
            {
                paraValue.Inlines.Add(new Run(" "));
                Run run = new Run(unit);
                run.Foreground = brushUnitForeground;
                paraValue.Inlines.Add(run);
            }
            r.Cells.Add(new TableCell(paraValue));

            return r;
        }

        /// <summary>
        /// The numeric data is formatted under dataItemName for the current network's base model
        /// id, so the same item can render differently when the model changes.
        /// </summary>
        private string numericDataToString(object data, string dataItemName)
        {
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, Network.Model.Base_model_id);
        }

        /// <summary>
        /// Appends an empty superscript run after the text, so these cells have the same inline
        /// layout as createSuperscriptCell cells but show no marker.
        /// </summary>
        private TableCell createValueSuperscriptCell(string text, TextAlignment align)
        {
            Paragraph p = new Paragraph(new Run(text));
            p.TextAlignment = align;
            p.Inlines.Add(createSuperscriptRun(""));
            return new TableCell(p);
        }

        /// <summary>
        /// Right alignment is the default for value cells.
        /// </summary>
        private TableCell createValueSuperscriptCell(string text)
        {
            return createValueSuperscriptCell(text, TextAlignment.Right);
        }

        /// <summary>
        /// Unlike the value cells, this one is padded 5 on the left and 2 above and below, with no
        /// right padding.
        /// </summary>
        private TableCell createSuperscriptCell(string text, string superscript, TextAlignment align)
        {
            Paragraph p = new Paragraph(new Run(text));
            p.TextAlignment = align;
            p.Inlines.Add(createSuperscriptRun(superscript));
            return new TableCell(p) { Padding = new Thickness(5, 2, 0, 2) };
        }

        /// <summary>
        /// The superscript is drawn at font size 9 on the superscript baseline, in the report's
        /// main colour, the same brush used by createFootNoteNumCell.
        /// </summary>
        private Run createSuperscriptRun(string text)
        {
            Run r = new Run(text);
            r.FontSize = 9;
            r.BaselineAlignment = BaselineAlignment.Superscript;
            r.Foreground = TryFindResource("reportBrushSI5MainColor") as Brush;
            return r;
        }

        /// <summary>
        /// Numbers are right-aligned unless the overload that takes an alignment is used.
        /// </summary>
        private TableCell createNumericValueSuperscriptCell(object data, string dataItemName)
        {
            return createValueSuperscriptCell(numericDataToString(data, dataItemName), TextAlignment.Right);
        }

        private TableCell createNumericValueSuperscriptCell(object data, string dataItemName, TextAlignment align)
        {
            return createValueSuperscriptCell(numericDataToString(data, dataItemName), align);
        }

        /// <summary>
        /// Returns a one-column, one-row table used as a phase heading on the alternate row
        /// background.
        /// </summary>
        private Table createPhaseLongNameTable(Phase phase)
        {
            Table t = new Table();
            t.Margin = new Thickness(0);
            t.Padding = new Thickness(0);
            t.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            t.Columns.Add(new TableColumn());
            
            TableRowGroup trg = new TableRowGroup();
            TableRow r = new TableRow();

            // Flags are appended in a fixed order: a reference phase named "A" that is also
            // variable reads "Phase A (Reference) (Variable)".
            r.Cells.Add(new TableCell(new Paragraph(new Run($"Phase {phase.Name}{(phase.IsReferencePhase ? " (Reference)" : "")}{(phase.Is_variable ? " (Variable)" : "")}"))));
            trg.Rows.Add(r);

            t.RowGroups.Add(trg);

            return t;
        }

        /// <summary>
        /// Returns a bold CCG heading whose text comes from resource format strings, with the CCG
        /// id as {0} and its name as {1}.
        /// </summary>
        private Table createCCGLongNameTable(NetworkCCG ccg)
        {
            Table t = new Table();
            t.Margin = new Thickness(0);
            t.Padding = new Thickness(0);
            t.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            t.Columns.Add(new TableColumn());

            TableRowGroup trg = new TableRowGroup();
            TableRow r = new TableRow();

            r.Cells.Add(new TableCell(
                new Paragraph(new Run(string.Format(TryFindResource("reportInputPhasingAndTimingCCG") as string, ccg.NetworkCCGID, ccg.Name)))
                {
                    // The second line shows the selected sequence of the first sorted site.
                    // First() throws when the CCG has no sites. If no sequence is selected,
                    // FirstOrDefault passes null and that slot formats as empty.
                    Inlines =
                {
                    "\n" + string.Format(TryFindResource("reportInputCCGPhasingCurrentSequence") as string,
                        ccg.SortedNetworkSites.First().SortedSequences.FirstOrDefault(s => s.Is_selected))
                }
                })
            { FontWeight = FontWeights.Bold });
            trg.Rows.Add(r);

            t.RowGroups.Add(trg);

            return t;
        }

        /// <summary>
        /// Heading for a network site, read through its Site, as "Site: &lt;id&gt; [&lt;name&gt;]",
        /// bold on the dark alternate background and indented 5 on the left.
        /// </summary>
        private Table createNwSiteLongNameTable(NetworkSite nSite)
        {
            Table t = new Table();
            t.Margin = new Thickness(0);
            t.Padding = new Thickness(0);
            t.Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush;
            t.Columns.Add(new TableColumn());

            TableRowGroup trg = new TableRowGroup();
            TableRow r = new TableRow();
            r.Cells.Add(new TableCell(new Paragraph(new Run($"Site: {nSite.Site.Intersectionid} [{nSite.Site.Name}]")) { Padding = new Thickness(5, 0, 0, 0) })
            { FontWeight = FontWeights.Bold });
            trg.Rows.Add(r);

            t.RowGroups.Add(trg);

            return t;
        }

        /// <summary>
        /// Same heading as createNwSiteLongNameTable but taken directly from a Site.
        /// </summary>
        private Table createSiteLongNameTable(Site site)
        {
            Table t = new Table();
            t.Margin = new Thickness(0);
            t.Padding = new Thickness(0);
            t.Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush;
            t.Columns.Add(new TableColumn());

            TableRowGroup trg = new TableRowGroup();
            TableRow r = new TableRow();
            r.Cells.Add(new TableCell(new Paragraph(new Run($"Site: {site.Intersectionid} [{site.Name}]")) { Padding = new Thickness(5, 0, 0, 0) })
            { FontWeight = FontWeights.Bold });
            trg.Rows.Add(r);

            t.RowGroups.Add(trg);

            return t;
        }

        /// <summary>
        /// Footnote numbers are left-aligned and use the same main-colour brush as the superscript
        /// markers, so they match visually.
        /// </summary>
        private TableCell createFootNoteNumCell(string text)
        {
            Paragraph pCell = new Paragraph(new Run(text));
            pCell.Foreground = TryFindResource("reportBrushSI5MainColor") as Brush;
            pCell.TextAlignment = TextAlignment.Left;
            return new TableCell(pCell);
        }
    }
}
