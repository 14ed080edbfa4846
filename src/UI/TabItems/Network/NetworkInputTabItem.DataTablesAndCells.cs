/*
 * Builds pieces of a WPF flow document for the network input report. There are three kinds:
 * one-cell banner tables that head a site, assignment zone or route block; a one-cell message
 * table; and single TableCell helpers for headers and values. Banners and name cells pair a label
 * from resources with a BindableRun bound to the source object's Name, so the shown name can
 * follow later changes instead of being copied once. Value cells share the styleBlockValue
 * paragraph style. applyRowLeftRightPadding can be run on a finished row group to pad the outer
 * edges of each row. Resources are looked up with TryFindResource, so a missing key leaves a
 * style, brush or label null rather than throwing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using Microsoft.Extensions.Logging;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
        #region Other tables

        /// <summary>
        /// Returns a one-column, one-row table whose single cell holds two lines: the site ID label
        /// and value, then the name label and the bound site name. The table carries the header
        /// brush and white text, so the cell needs no styling of its own.
        /// </summary>
        private Table createNetworkSiteDataTable(SI.Data.NetworkSite nsite)
        {
            // Zero margin and padding keep the banner flush with the blocks around it; if the
            // brush resource is absent, Background stays null.
            var table = new Table { Margin = new Thickness(0), Padding = new Thickness(0), 
                Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush, 
                Foreground = Brushes.White 
            };
            var p = new Paragraph { Padding = new Thickness(5, 0, 0, 0) };
            p.Inlines.Add(new Run(TryFindResource("reportNetworkInputSiteIDColon") as string));
            // Intersectionid is copied once as plain text, unlike the name below, so later changes
            // to it are not shown.
            p.Inlines.Add(new Run(nsite.Site.Intersectionid));
            p.Inlines.Add(new LineBreak());
            p.Inlines.Add(new Run(TryFindResource("reportNetworkInputSiteName") as string));
            // The name is bound to Site.Name with an explicit Source, so it does not depend on any
            // DataContext in the document.
            var nameRun = new BindableRun();
            nameRun.SetBinding(BindableRun.BoundTextProperty, 
                new System.Windows.Data.Binding("Name") { Source = nsite.Site });
            p.Inlines.Add(nameRun);

            // The nesting runs from table to row group to row to cell; with one column, the single
            // cell spans the full table width.
            table.Columns.Add(new TableColumn());
            var rowGroup = new TableRowGroup();
            var row = new TableRow();
            var cell = new TableCell(p);
            row.Cells.Add(cell);
            rowGroup.Rows.Add(row);
            table.RowGroups.Add(rowGroup);

            return table;
        }

        /// <summary>
        /// Same layout as the site banner, labelled for an assigned zone: Zone.ID is copied as text
        /// and Zone.Name is bound.
        /// </summary>
        private Table createAssignSchemeZoneDataTable(SI.Data.AssignSchemeZone schemeZone)
        {
            var table = new Table { Margin = new Thickness(0), Padding = new Thickness(0), 
                Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush, 
                Foreground = Brushes.White 
            };
            var p = new Paragraph { Padding = new Thickness(5, 0, 0, 0) };
            p.Inlines.Add(new Run(TryFindResource("reportAssignNetworkInputZoneIDColon") as string));
            p.Inlines.Add(new Run(schemeZone.Zone.ID));
            p.Inlines.Add(new LineBreak());
            p.Inlines.Add(new Run(TryFindResource("reportAssignNetworkInputZoneName") as string));
            var nameRun = new BindableRun();
            nameRun.SetBinding(BindableRun.BoundTextProperty, 
                new System.Windows.Data.Binding("Name") { Source = schemeZone.Zone });
            p.Inlines.Add(nameRun);

            table.Columns.Add(new TableColumn());
            var rowGroup = new TableRowGroup();
            var row = new TableRow();
            var cell = new TableCell(p);
            row.Cells.Add(cell);
            rowGroup.Rows.Add(row);
            table.RowGroups.Add(rowGroup);

            return table;
        }

        /// <summary>
        /// Same layout again for a route: RouteID is copied as text and Name is bound directly on
        /// the route object rather than on a nested property.
        /// </summary>
        private Table createRouteDataTable(SI.Data.Route route)
        {
            var table = new Table { Margin = new Thickness(0), Padding = new Thickness(0), 
                Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush, 
                Foreground = Brushes.White 
            };
            var p = new Paragraph { Padding = new Thickness(5, 0, 0, 0) };
            p.Inlines.Add(new Run(TryFindResource("reportNetworkInputRouteIDColon") as string));
            p.Inlines.Add(new Run(route.RouteID));
            p.Inlines.Add(new LineBreak());
            p.Inlines.Add(new Run(TryFindResource("reportNetworkInputRouteNameColon") as string));
            var nameRun = new BindableRun();
            nameRun.SetBinding(BindableRun.BoundTextProperty, 
                new System.Windows.Data.Binding("Name") { Source = route });
            p.Inlines.Add(nameRun);

            table.Columns.Add(new TableColumn());
            var rowGroup = new TableRowGroup();
            var row = new TableRow();
            var cell = new TableCell(p);
            row.Cells.Add(cell);
            rowGroup.Rows.Add(row);
            table.RowGroups.Add(rowGroup);

            return table;
        }

        /// <summary>
        /// Include a text string in a single table cell 
        /// </summary>
        private Table createMessageCellTable(string str)
        {
            // Uses the alternate-row brush and a 4-unit left padding instead of the
            // white-on-header look, and leaves Foreground to be inherited.
            var table = new Table { Margin = new Thickness(0), 
                Padding = new Thickness(4, 0, 0, 0), 
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush 
            };

            table.Columns.Add(new TableColumn());
            var rowGroup = new TableRowGroup();
            var row = new TableRow();
            // The text goes in without a paragraph style; an empty string gives an empty shaded
            // row.
            var cell = new TableCell(new Paragraph(new Run(str)));
            row.Cells.Add(cell);
            rowGroup.Rows.Add(row);
            table.RowGroups.Add(rowGroup);
            return table;
        }
        #endregion

        /// <summary>
        /// Pads only the outer edges of every row. The first block of the first cell gets Left = 5
        /// and the last block of the last cell gets Right = 5; other sides and inner cells keep
        /// their padding. In a one-cell row, both edits hit the same cell, and if that cell has one
        /// block, that block ends with both Left and Right at 5.
        /// </summary>
        private void applyRowLeftRightPadding(TableRowGroup rowgroup)
        {
            foreach (var row in rowgroup.Rows)
            {
                // Rows with no cells are skipped, so the last-cell index below never becomes -1.
                if (row.Cells.Count > 0)
                {
                    var cell = row.Cells[0];
                    if (cell.Blocks != null
                        && cell.Blocks.FirstBlock != null)
                    {
                        var block = cell.Blocks.FirstBlock;
                        // Thickness is a struct, so it is copied, changed and assigned back;
                        // setting block.Padding.Left directly would not compile.
                        var padding = block.Padding;
                        padding.Left = 5;
                        block.Padding = padding;
                    }

                    cell = row.Cells[row.Cells.Count - 1];
                    if (cell.Blocks != null
                        && cell.Blocks.LastBlock != null)
                    {
                        var block = cell.Blocks.LastBlock;
                        var padding = block.Padding;
                        padding.Right = 5;
                        block.Padding = padding;
                    }
                }
            }
        }

        #region Cell helpers

        /// <summary>
        /// For use in row group header
        /// </summary>
        private TableCell createTableHeaderCell(string text)
        {
            // The style is looked up in application resources rather than on this element; the
            // local TextAlignment and FontWeight set here take precedence over any setters in that
            // style.
            var p = new Paragraph(new Run(text)) 
                { 
                    Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphHeader"),
                    TextAlignment = TextAlignment.Left,
                    FontWeight = FontWeights.Bold
                };

            // Only 2 units of vertical padding and no horizontal padding, unlike the value cells.
            return new TableCell(p) { ColumnSpan = 1, Padding = new Thickness(0, 2, 0, 2) };
        }
   
        /// <summary>
        /// Puts a 12×12 icon chosen from site.Sitetype, a space and the bound site name in one
        /// left-aligned value cell.
        /// </summary>
        private TableCell createValueCellName(SI.Data.Site site)
        {
            var img = new Image
            {
                Width = 12,
                Height = 12,
                Stretch = Stretch.Uniform,
                Source = GUIResources.Classes.SvgHelper.GetSiteTypeIcon(site.Sitetype)
            };

            // The preferred copy heights are all the image height of 12; the widths depend on the
            // site test below.
            var imgui = new BitmappableInlineUIContainer(img) { 
                PreferredCopyHeight = img.Height, 
                PreferredCopySourceHeight = img.Height, 
                PreferredCopyMaxHeight = img.Height 
            };

            // Sites with IsSignals set and neither IsPedCrossing nor IsSPUI get a copy width of 7
            // instead of 12. For example, such a site copies at 7×12, while one with IsPedCrossing
            // set copies at 12×12.
            if (site.IsSignals
                && !site.IsPedCrossing
                && !site.IsSPUI)
            {
                imgui.PreferredCopyWidth = 7;
                imgui.PreferredCopySourceWidth = 7;
                imgui.PreferredCopyMaxWidth = 7;
            }
            else
            {
                imgui.PreferredCopyWidth = img.Width;
                imgui.PreferredCopySourceWidth = img.Width;
                imgui.PreferredCopyMaxWidth = img.Width;
            }

            var p = new Paragraph();
            p.Inlines.Add(imgui);
            // The plain string is added as an implicit Run that separates the icon from the name.
            p.Inlines.Add(" ");
            var run = new BindableRun();
            run.SetBinding(BindableRun.BoundTextProperty, 
                new System.Windows.Data.Binding("Name") { Source = site });
            p.Inlines.Add(run);

            // The style is assigned after the inlines are added; a missing styleBlockValue
            // resource leaves the paragraph without a style.
            p.Style = (Style)Application.Current.TryFindResource("styleBlockValue");
            p.TextAlignment = TextAlignment.Left;

            return new TableCell(p) { Padding = new Thickness(5, 2, 0, 2) };
        }
        
        /// <summary>
        /// Creates a table cell using a textblock containing the text input
        /// </summary>
        private TableCell createValueCell(string text)
        {
            var p = new Paragraph(new Run(text)) 
            {
                Style = (Style)Application.Current.TryFindResource("styleBlockValue"),
                TextAlignment = TextAlignment.Left
            };
            return new TableCell(p) { Padding = new Thickness(5, 2, 0, 2) };
        }

        /// <summary>
        /// Creates a table cell using a textblock containing the text input
        /// </summary>
        private TableCell createGreyValueCell(string text)
        {
            // Grey variant: takes its paragraph style from outputReportStyleTableCellLeg and
            // shades the cell with the alternate-row brush. It keeps the same 5-left, 2-vertical
            // padding as the value cells.
            var p = new Paragraph(new Run(text)) 
            {
                Style = (Style)Application.Current.TryFindResource("outputReportStyleTableCellLeg"),
                TextAlignment = TextAlignment.Left
            };
            return new TableCell(p) { 
                Padding = new Thickness(5, 2, 0, 2),
                Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
            };
        }

        /// <summary>
        /// Creates a table cell containing the site's bound name
        /// </summary>
        private TableCell createSiteNameCell(SI.Data.Site site)

        {
            // Like createValueCellName but without the icon, so only the bound Name appears.
            var p = new Paragraph
            {
                Style = (Style)Application.Current.TryFindResource("styleBlockValue"),
                TextAlignment = TextAlignment.Left
            };

            var run = new BindableRun();
            run.SetBinding(BindableRun.BoundTextProperty,
                new System.Windows.Data.Binding("Name") { Source = site });
            p.Inlines.Add(run);

            return new TableCell(p) { Padding = new Thickness(5, 2, 0, 2) };
        }

        /// <summary>
        /// Creates a table cell using a textblock containing the text input
        /// </summary>
        private TableCell createValueCell(string text, int columnSpan)
        {
            var p = new Paragraph(new Run(text)) 
            {
                Style = (Style)Application.Current.TryFindResource("styleBlockValue"), 
                TextAlignment = TextAlignment.Left
            };
            // columnSpan is passed through unchecked, letting one value cover several columns of
            // the caller's table.
            return new TableCell(p) { ColumnSpan = columnSpan, Padding = new Thickness(5, 2, 0, 2) };
        }

        /// <summary>
        /// Creates a table cell using a textblock containing the text input
        /// </summary>
        private TableCell createValueCell(string text, TextAlignment align)
        {
            var p = new Paragraph(new Run(text)) 
            {
                Style = (Style)Application.Current.TryFindResource("styleBlockValue"), 
                TextAlignment = align
            };
            // Unlike the other value overloads, this one has no left padding, only 2 units above
            // and below.
            return new TableCell(p) { Padding = new Thickness(0, 2, 0, 2) };
        }

        /// <summary>
        /// Creates a table cell using a textblock containing the text input
        /// </summary>
        private TableCell createNumericValueCell(object data, string dataItemName)
        {
            // Formats data through numericDataToString with dataItemName, then shows the result
            // left-aligned through the overload that has no left padding.
            return createValueCell(numericDataToString(data, dataItemName), TextAlignment.Left);
        }
        #endregion
    }
}
