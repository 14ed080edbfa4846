using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// The cells and small tables of the network input comparison, built as the site input
    /// comparison builds its own.
    /// </summary>
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Compares the listed properties of both networks with their values side by side in one
        /// row, and adds the row to the row group when any value differs.
        /// </summary>
        private bool CreateRowWithProperties(object firstObject, object secondObject, TableRow tablerow, TableRowGroup rowGroup,
             params string[] propertyNameList)
        {
            if (!CreateRowWithProperties(firstObject, secondObject, tablerow, tablerow, propertyNameList))
                return false;

            rowGroup.Rows.Add(tablerow);
            return true;
        }

        /// <summary>
        /// A plain text cell with the given alignment and weight and no paragraph padding, so the
        /// text sits flush with the cell edges (the network name column of a compared row).
        /// </summary>
        private TableCell createNetworkCell(string text, TextAlignment align, FontWeight weight)
        {
            Paragraph paragraph = new Paragraph(new Run(text))
            {
                TextAlignment = align,
                FontWeight = weight,
                Padding = new Thickness(0)
            };

            return new TableCell(paragraph);
        }

        /// <summary>
        /// A one-column table showing a free message on the darker alternate background.
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternDarkBackground") as Brush
            };
            table.Columns.Add(new TableColumn());

            TableRowGroup tableRowGroup = new TableRowGroup();
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run(str))));
            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// A one-column heading reading "Phase " followed by the phase name.
        /// </summary>
        private Table createPhaseLongNameTable(Phase phase)
        {
            Table table = new Table
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
            table.Columns.Add(new TableColumn());

            TableRowGroup tableRowGroup = new TableRowGroup();
            TableRow tableRow = new TableRow();
            tableRow.Cells.Add(new TableCell(new Paragraph(new Run("Phase " + phase.Name))));
            tableRowGroup.Rows.Add(tableRow);
            table.RowGroups.Add(tableRowGroup);

            return table;
        }

        /// <summary>
        /// A thin dark grey separator cell spanning the given number of columns.
        /// </summary>
        private TableCell createLineCell(int colspan)
        {
            // The tiny font size keeps the empty cell's line height small, so the cell draws as a
            // thin rule rather than a blank row.
            return new TableCell
            {
                Background = Brushes.DarkGray,
                FontSize = 0.75,
                ColumnSpan = colspan
            };
        }

        /// <summary>
        /// A small superscript mark placed above the value text.
        /// </summary>
        private Run createSuperscriptRun(string text)
        {
            return new Run(text)
            {
                FontSize = 9,
                BaselineAlignment = BaselineAlignment.Superscript,
                Foreground = TryFindResource("reportBrushSI5MainColor") as Brush
            };
        }

        /// <summary>
        /// The name cell of a network site: the icon of its site type, a space, then the site's
        /// name, bound to the site so that a rename updates the report.
        /// </summary>
        private TableCell createValueCellName(Site site)
        {
            var img = new Image
            {
                Width = 12,
                Height = 12,
                Stretch = Stretch.Uniform,
                Source = GUIResources.Classes.SvgHelper.GetSiteTypeIcon(site.Sitetype)
            };
            // The sizes the icon takes when the content is copied.
            var imgUiContainer = new BitmappableInlineUIContainer(img)
            {
                PreferredCopyHeight = img.Height,
                PreferredCopySourceHeight = img.Height
            };

            // Signal icons other than pedestrian crossings and SPUI use a copy width of 7 instead
            // of the full 12.
            if (site.IsSignals && !site.IsPedCrossing && !site.IsSPUI)
            {
                imgUiContainer.PreferredCopyWidth = 7;
                imgUiContainer.PreferredCopySourceWidth = 7;
            }
            else
            {
                imgUiContainer.PreferredCopyWidth = img.Width;
                imgUiContainer.PreferredCopySourceWidth = img.Width;
            }

            var par = new Paragraph();
            par.Inlines.Add(imgUiContainer);
            par.Inlines.Add(" ");

            var parRun = new Classes.BindableRun();
            parRun.SetBinding(Classes.BindableRun.BoundTextProperty, new System.Windows.Data.Binding("Name") { Source = site });
            par.Inlines.Add(parRun);

            par.Style = (Style)Application.Current.TryFindResource("styleBlockValue");
            par.TextAlignment = TextAlignment.Left;

            return new TableCell(par)
            {
                Padding = new Thickness(5, 2, 0, 2)
            };
        }
    }
}
