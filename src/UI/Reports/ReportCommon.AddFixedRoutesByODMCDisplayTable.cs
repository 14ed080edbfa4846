/*
 * Builds a flow-document table that lists, for each route flagged as a possible fixed route, the
 * assigned volume of each selected MC class. The main method styles the caller's table, adds seven
 * columns and four row groups (title, column headers, body, footer) and fills them in that order.
 * Each route is matched to an OD pair by its origin and destination zone IDs. Its identifying
 * cells span one row per selected class that has an OD entry. Every cell is built with the
 * AddParagraph extension, and text, styles and brushes come from application resources by key.
 */
using CommunityToolkit.Mvvm.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Table = System.Windows.Documents.Table;
using System.Windows.Media.TextFormatting;

namespace AlroVex.SI.UI.Reports
{
    static internal partial class ReportCommon
    {
        #region Forecast things
        public static Table AddFixedRoutesByODMCDisplayTable(Network network, IEnumerable<AssignTripMatrixZoneOD> odPairs, IEnumerable<int> MCClasses, Table table)
        {
            // TryFindResource returns null for a missing key, so the `as` casts leave the style or
            // brush unset rather than throwing.
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1.0);
            table.Margin = new Thickness(0, 15, 0, 0);
            table.Padding = new Thickness(0);

            // Seven columns, one for each header key listed below; the widths set next and the
            // spans computed from Columns.Count() depend on them being added first.
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());

            table.Columns[0].Width = new GridLength(80);
            table.Columns[1].Width = new GridLength(80);
            table.Columns[2].Width = new GridLength(80);
            table.Columns[3].Width = new GridLength(80);
            table.Columns[4].Width = new GridLength(120);
            table.Columns[5].Width = new GridLength(80);
            table.Columns[6].Width = new GridLength(80);

            // The four groups are used by index: 0 holds the title, 1 the column headers, 2 one
            // block of rows per route, 3 the footer.
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());

            // One shared cell style for every body cell, giving black borders and 2-unit padding.
            Style styleCell = new Style(typeof(TableCell));
            styleCell.Setters.Add(new Setter(TableCell.BorderBrushProperty, System.Windows.Media.Brushes.Black));
            styleCell.Setters.Add(new Setter(TableCell.PaddingProperty, new Thickness(2)));

            TableRow tableheaderrow = new TableRow();
            table.RowGroups[0].Rows.Add(tableheaderrow);
            tableheaderrow.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
            TableCell tableheaderrowFirstCell = new TableCell();

            tableheaderrow.Cells.Add(tableheaderrowFirstCell);
            // Columns.Count() is 7 here because all columns were added above, so the title cell
            // spans the whole table width.
            tableheaderrowFirstCell.ColumnSpan = table.Columns.Count();

            Paragraph tableheaderrowFirstCellParagraph = new Paragraph();
            tableheaderrowFirstCell.Blocks.Add(tableheaderrowFirstCellParagraph);
            tableheaderrowFirstCellParagraph.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;
            tableheaderrowFirstCellParagraph.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedFixedRoutesData") as string));

            // header row
            TableRow tableheaders = new TableRow();
            table.RowGroups[1].Rows.Add(tableheaders);
            tableheaders.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;

            // The keys must stay in column order, because each one becomes the next header cell
            // from left to right.
            foreach (string headerText in
                new List<string>()
                {
                    "reportFixedRouteTableHeaderRouteID",
                    "reportFixedRouteTableHeaderRouteName",
                    "reportFixedRouteTableHeaderOrigin",
                    "reportFixedRouteTableHeaderDestination",
                    "reportFixedRouteTableHeaderMC",
                    "reportFixedRouteTableHeaderVolumeProportion",
                    "reportFixedRouteTableHeaderRouteVolume"
                })
            {
                TableCell cell = new TableCell();
                tableheaders.Cells.Add(cell);
                cell.Padding = new Thickness(5, 2, 0, 2);

                Paragraph cellParagraph = new Paragraph();
                cell.Blocks.Add(cellParagraph);
                cellParagraph.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
                cellParagraph.TextAlignment = TextAlignment.Center;
                cellParagraph.FontWeight = FontWeights.Bold;
                // Each header's text is the resource string stored under the key, not the key
                // itself.
                cellParagraph.Inlines.Add(new Run(Application.Current.TryFindResource(headerText) as string));
            }

            // Only routes marked as possible fixed routes are listed, in RouteID order.
            foreach (var assignRoute in
                    network.Routes.Where(n => n.IsPossbleFixedRoute).OrderBy(r => r.RouteID))
            {
                // Only the first OD pair whose origin and destination zone IDs both match the
                // route is used, even if several match.
                var odmcvolume = odPairs.Where(k => k.OriginZone.ID == assignRoute.OriginSchemeZone?.Zone?.ID && k.DestinationZone.ID == assignRoute.DestinationSchemeZone?.Zone?.ID).FirstOrDefault();
                // Routes with none of the selected classes in their current version add no rows at
                // all.
                if (assignRoute.CurrentVersionRouteMCs.Any(s => MCClasses.Contains(s.MC_class)))
                {


                    // This is the number of the route's selected classes that have an OD entry, as
                    // only those add a row below. It becomes the RowSpan of the four route cells, so
                    // that they cover one row per class, and at least the route's own row.
                    var rowcount = System.Math.Max(1, assignRoute.CurrentVersionRouteMCs.Count(s => MCClasses.Contains(s.MC_class) && odmcvolume.SortedMatrixZoneODMCs.Any(o => o.MCClass == s.MC_class)));
                    // The first class with an OD entry is written into the route's own row, and
                    // each later one gets a row of its own.
                    bool first = true;

                    List<TableRow> newrow = new List<TableRow>();
                    TableRow header = new TableRow();
                    table.RowGroups[2].Rows.Add(header);
                    newrow.Add(header);
                    // These four cells span rowcount rows, so they also fill columns 0 to 3 of the
                    // class rows added below.
                    header.Cells.Add(new TableCell() { Style = styleCell, RowSpan = rowcount }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = assignRoute.RouteID }); r.TextAlignment = TextAlignment.Center; }));
                    header.Cells.Add(new TableCell() { Style = styleCell, RowSpan = rowcount }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = assignRoute.Name }); r.TextAlignment = TextAlignment.Center; }));
                    header.Cells.Add(new TableCell() { Style = styleCell, RowSpan = rowcount }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = odmcvolume.OriginZone.ID }); r.TextAlignment = TextAlignment.Center; }));
                    header.Cells.Add(new TableCell() { Style = styleCell, RowSpan = rowcount }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = odmcvolume.DestinationZone.ID }); r.TextAlignment = TextAlignment.Center; }));

                    foreach (var routemc in
                        assignRoute.CurrentVersionRouteMCs.Where(s => MCClasses.Contains(s.MC_class)))
                    {
                        // A selected class with no entry in this OD pair is skipped and gets no
                        // row, matching how rowcount was counted.
                        var od = odmcvolume.SortedMatrixZoneODMCs.FirstOrDefault(s => s.MCClass == routemc.MC_class);
                        if (od == null)
                            continue;
                        // AssignRouteVolumeFactor is a percentage, which is why it is shown with "
                        // %" in the next cells. With a RouteVolume of 400 and a factor of 25.0,
                        // vol is 400 * 25.0 / 100 = 100, shown as "100", and the factor is shown
                        // as "25.0 %".
                        var vol = od.RouteVolume * routemc.AssignRouteVolumeFactor / 100.0;
                        if (first == true)
                        {
                            // Completes the route's row: these three cells fall into columns 4 to
                            // 6, after the four spanning cells.
                            header.Cells.Add(new TableCell() { Style = styleCell }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = Application.Current.TryFindResource($"mc_longname_{routemc.MC_class}") as string }); r.TextAlignment = TextAlignment.Center; }));
                            header.Cells.Add(new TableCell() { Style = styleCell }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = string.Format("{0} %", routemc.AssignRouteVolumeFactor.ToString("F1")) }); r.TextAlignment = TextAlignment.Center; }));
                            header.Cells.Add(new TableCell() { Style = styleCell }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = vol.ToString("F0") }); r.TextAlignment = TextAlignment.Center; }));
                            first = false;

                        }
                        else
                        {
                            // This row gets only three cells. Columns 0 to 3 are still covered by
                            // the route's spanning cells, so the cells land under the MC,
                            // proportion and volume headers. With three selected classes of which
                            // two have OD entries, rowcount is 2: the first class fills the
                            // route's row and the second fills this row.
                            TableRow row = new TableRow();
                            table.RowGroups[2].Rows.Add(row);
                            newrow.Add(row);
                            row.Cells.Add(new TableCell() { Style = styleCell }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = Application.Current.TryFindResource($"mc_longname_{routemc.MC_class}") as string }); r.TextAlignment = TextAlignment.Center; }));
                            row.Cells.Add(new TableCell() { Style = styleCell }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = string.Format("{0} %", routemc.AssignRouteVolumeFactor.ToString("F1")) }); r.TextAlignment = TextAlignment.Center; }));
                            row.Cells.Add(new TableCell() { Style = styleCell }.AddParagraph(r => { r.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style; r.Inlines.Add(new Run() { Text = vol.ToString("F0") }); r.TextAlignment = TextAlignment.Center; }));
                        }
                       
                    }
                    
                }
                
            }

            // The footer is a single empty cell across all columns, carrying only the footer
            // background.
            TableRow rowFooter = new TableRow();
            table.RowGroups[3].Rows.Add(rowFooter);
            rowFooter.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;

            TableCell cellFooter = new TableCell();
            cellFooter.ColumnSpan = table.Columns.Count();
            rowFooter.Cells.Add(cellFooter);

            return table;
        }

        /// <summary>
        /// Adds a new paragraph to the cell, lets the caller fill it and returns the cell, so that
        /// a cell can be built and added in one expression.
        /// </summary>
        public static TableCell AddParagraph(this TableCell cell, System.Action<Paragraph> fill)
        {
            Paragraph paragraph = new Paragraph();
            // The caller's action runs before the paragraph joins the cell, so its style, inlines
            // and alignment are all set by the time it is added.
            fill(paragraph);
            cell.Blocks.Add(paragraph);
            // Returning the same cell lets the call sit inside Cells.Add, as the table code above
            // does.
            return cell;
        }


        #endregion


    }
}
