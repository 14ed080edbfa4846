/*
 * Builds report tables in WPF flow documents listing routes tied to an assignment scheme. Each
 * public method takes the caller's Table, styles it, adds two pixel-width columns and four row
 * groups (header, column titles, data, footer), fills the data group from the scheme and returns
 * that same Table. Styles, brushes and caption strings are looked up by key through
 * Application.Current.TryFindResource, so a missing key or a resource of another type becomes null
 * rather than an exception. The two assigned-path methods list OD routes whose Route is null or
 * not a valid assign route, while the fixed-path method lists network routes chosen in the
 * scheme's route picker.
 */
using Serilog;
using AlroVex.SI.Data;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    static partial class ReportCommon
    {

        /// <summary>
        /// Collects the OD routes of every OD that GetOutputAssignODsFromODSelection returns for
        /// the selection, keeping only routes with no Route or with one that is not a valid assign
        /// route. Each kept route gets one row. If a network route with the same RouteID exists,
        /// the row shows that network route's ID and name. Otherwise it shows the assign path's own
        /// ID and name.
        /// </summary>
        public static Table AddSelectedAssignedPathsTableFromSelection(AssignScheme scheme,
                                                                     AssignZoneODSelection ODSelection,
                                                                     Table table)
        {
            // The passed-in table is changed in place: style, a one-unit border, a top margin of
            // 15 and no padding.
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1);
            table.Margin = new Thickness(0, 15, 0, 0); // Margin top
            table.Padding = new Thickness(0);

            // Table columns
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            // Assumes an empty table. The widths go to Columns[0] and Columns[1], which are the
            // two columns just added only if the table had none before. With existing columns they
            // would land on those, and the spans below would cover every column.
            table.Columns[0].Width = new GridLength(60, GridUnitType.Pixel);
            table.Columns[1].Width = new GridLength(300, GridUnitType.Pixel);

            // Create and add table row groups
            TableRowGroup headerRow = new TableRowGroup();
            TableRowGroup titleRow = new TableRowGroup();
            TableRowGroup dataRows = new TableRowGroup();
            TableRowGroup footerRow = new TableRowGroup();
            // Row groups are rendered in the order they are added, so header, titles, data and
            // footer appear top to bottom. They are filled later through the local references.
            table.RowGroups.Add(headerRow);
            table.RowGroups.Add(titleRow);
            table.RowGroups.Add(dataRows);
            table.RowGroups.Add(footerRow);

            // Header row group
            TableRow headerRowRow = new TableRow();
            headerRow.Rows.Add(headerRowRow);
            headerRowRow.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
            TableCell headerRowCell = new TableCell();
            headerRowRow.Cells.Add(headerRowCell);
            // Count() here is the LINQ count over the column collection: with the two columns
            // above it is 2, so the caption cell spans the full table width.
            headerRowCell.ColumnSpan = table.Columns.Count();
            Paragraph headerRowParagraph = new Paragraph();
            headerRowCell.Blocks.Add(headerRowParagraph);
            headerRowParagraph.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;
            headerRowParagraph.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedAssignRoutes") as string));

            // Title row group 
            TableRow titleRowRow = new TableRow();
            titleRow.Rows.Add(titleRowRow);
            titleRowRow.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            // Route ID
            TableCell titleRowCellRouteID = new TableCell();
            // Padding is left 5, top 2, right 0, bottom 2, so the title text is inset from the
            // column's left edge.
            titleRowCellRouteID.Padding = new Thickness(5, 2, 0, 2);
            titleRowRow.Cells.Add(titleRowCellRouteID);
            Paragraph titleRowParagraphRouteID = new Paragraph();
            titleRowCellRouteID.Blocks.Add(titleRowParagraphRouteID);
            titleRowParagraphRouteID.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            titleRowParagraphRouteID.FontWeight = FontWeights.Bold;
            titleRowParagraphRouteID.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedAssignedRoutesID") as string));
            // Route Name
            TableCell titleRowCellRouteName = new TableCell();
            titleRowCellRouteName.Padding = new Thickness(5, 2, 0, 2);
            titleRowRow.Cells.Add(titleRowCellRouteName);
            Paragraph titleRowParagraphRouteName = new Paragraph();
            titleRowCellRouteName.Blocks.Add(titleRowParagraphRouteName);
            titleRowParagraphRouteName.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            titleRowParagraphRouteName.FontWeight = FontWeights.Bold;
            titleRowParagraphRouteName.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedAssignedRoutesName") as string));

            // Data rows group (one row per selected route)
            foreach (var route in (from od in scheme.OutputAssignScheme.GetOutputAssignODsFromODSelection(ODSelection)
                                   from r in od.OutputAssignODRoutes
                                   where r.Route == null || !r.Route.IsValidAssignRoute
                                   select r))
            {
                // When route.Route is null, the comparison is against null, so it matches only a
                // network route whose RouteID is null. Such a route normally falls through to the
                // assign-path branch. When several network routes share the ID, FirstOrDefault
                // picks the first in network order.
                Route scheme_route = scheme.Network.Routes.FirstOrDefault(scheme_route => scheme_route.RouteID == route.Route?.RouteID);
                if (scheme_route == null)
                {
                    // No matching network route: both cells are built from the OD route itself.
                    TableRow dataRow = new TableRow();
                    dataRow.Cells.Add(createAssignPathIDCell(route));
                    dataRow.Cells.Add(createAssignPathNameCell(route));
                    dataRows.Rows.Add(dataRow);
                }
                else 
                {
                    // A matching network route: both cells come from the network route, so its ID
                    // and name replace the OD route's.
                    TableRow dataRow = new TableRow();
                    dataRow.Cells.Add(createRouteIDCell(scheme_route));
                    dataRow.Cells.Add(createRouteNameCell(scheme_route));
                    dataRows.Rows.Add(dataRow);
                }
            }

            // Footer row group
            TableRow footerRowRow = new TableRow();
            footerRow.Rows.Add(footerRowRow);
            // The footer row holds one empty cell spanning all columns; it only draws the footer
            // background band under the data.
            footerRowRow.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            TableCell footerRowCell = new TableCell();
            footerRowCell.ColumnSpan = table.Columns.Count();
            footerRowRow.Cells.Add(footerRowCell);

            // Returns the same instance that was passed in, so the caller may use either
            // reference.
            return table;
        }

        /// <summary>
        /// Lists the qualifying routes of a single OD pair, chosen by matching OriginZone and
        /// DestinationZone with the == operator. Unlike the selection-based method, it does no
        /// network lookup: every row is built from the OD route itself. FirstOrDefault picks the
        /// first matching OD. If none matches it yields null, and reading OutputAssignODRoutes then
        /// throws NullReferenceException, so the caller must pass a pair that exists in
        /// OutputAssignODs.
        /// </summary>
        public static Table AddSelectedAssignedPathsTable(AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone destination, Table table)
        {
            // Same table setup as the selection-based method, so the two outputs look alike.
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1);
            table.Margin = new Thickness(0,15,0,0); // Margin top
            table.Padding = new Thickness(0);

            // Table columns
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            // Same precondition as above: the table must have no columns yet for 60 and 300 pixels
            // to reach the ID and name columns.
            table.Columns[0].Width = new GridLength(60, GridUnitType.Pixel);
            table.Columns[1].Width = new GridLength(300, GridUnitType.Pixel);

            // Create and add table row groups
            TableRowGroup headerRow = new TableRowGroup();
            TableRowGroup titleRow = new TableRowGroup();
            TableRowGroup dataRows = new TableRowGroup();
            TableRowGroup footerRow = new TableRowGroup();
            table.RowGroups.Add(headerRow);
            table.RowGroups.Add(titleRow);
            table.RowGroups.Add(dataRows);
            table.RowGroups.Add(footerRow);

            // Header row group
            TableRow headerRowRow = new TableRow();
            headerRow.Rows.Add(headerRowRow);
            // The header caption and column titles use the same resource keys as the
            // selection-based method.
            headerRowRow.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
            TableCell headerRowCell = new TableCell();
            headerRowRow.Cells.Add(headerRowCell);
            headerRowCell.ColumnSpan = table.Columns.Count();
            Paragraph headerRowParagraph = new Paragraph();
            headerRowCell.Blocks.Add(headerRowParagraph);
            headerRowParagraph.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;
            headerRowParagraph.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedAssignRoutes") as string));

            // Title row group 
            TableRow titleRowRow = new TableRow();
            titleRow.Rows.Add(titleRowRow);
            titleRowRow.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            // Route ID
            TableCell titleRowCellRouteID = new TableCell();
            titleRowCellRouteID.Padding = new Thickness(5, 2, 0, 2);
            titleRowRow.Cells.Add(titleRowCellRouteID);
            Paragraph titleRowParagraphRouteID = new Paragraph();
            titleRowCellRouteID.Blocks.Add(titleRowParagraphRouteID);
            titleRowParagraphRouteID.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            titleRowParagraphRouteID.FontWeight = FontWeights.Bold;
            titleRowParagraphRouteID.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedAssignedRoutesID") as string));
            // Route Name
            TableCell titleRowCellRouteName = new TableCell();
            titleRowCellRouteName.Padding = new Thickness(5, 2, 0, 2);
            titleRowRow.Cells.Add(titleRowCellRouteName);
            Paragraph titleRowParagraphRouteName = new Paragraph();
            titleRowCellRouteName.Blocks.Add(titleRowParagraphRouteName);
            titleRowParagraphRouteName.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            titleRowParagraphRouteName.FontWeight = FontWeights.Bold;
            titleRowParagraphRouteName.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedAssignedRoutesName") as string));

            // Data rows group (one row per selected route)

            foreach ( var route in scheme.OutputAssignScheme.OutputAssignODs.Where(od=>od.OriginZone == origin && od.DestinationZone == destination).FirstOrDefault().OutputAssignODRoutes
                .Where(r => r.Route == null || !r.Route.IsValidAssignRoute))
            {
                // One row per OD route whose Route is null or not a valid assign route, in the
                // order the OD stores its routes. An OD with no such routes leaves the data group
                // empty, with the titles and footer still shown.
                TableRow dataRow = new TableRow();
                dataRow.Cells.Add(createAssignPathIDCell(route));
                dataRow.Cells.Add(createAssignPathNameCell(route));
                dataRows.Rows.Add(dataRow);
            }

            // Footer row group
            TableRow footerRowRow = new TableRow();
            footerRow.Rows.Add(footerRowRow);
            footerRowRow.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            TableCell footerRowCell = new TableCell();
            // Spans both columns, so the footer band matches the header width.
            footerRowCell.ColumnSpan = table.Columns.Count();
            footerRowRow.Cells.Add(footerRowCell);

            return table;
        }
        /// <summary>
        /// Lists the fixed routes picked in the scheme's route picker: every network route whose
        /// RouteID is in AssignSchemeRoutePickerSelectedRoutesIDs. The loop runs over the network
        /// routes, not over the ID list, so rows follow network order. An ID listed twice still
        /// gives one row, and an ID with no network route gives none. If the ID list is null, the
        /// where clause rejects every route and the table has no data rows.
        /// </summary>
        public static Table AddInputSelectedFixedPathsTable(AssignScheme scheme, Table table)
        {
            // Same setup as the assigned-path tables; the same empty-table precondition holds for
            // the column widths.
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1);
            table.Margin = new Thickness(0, 15, 0, 0); // Margin top
            table.Padding = new Thickness(0);

            // Table columns
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns[0].Width = new GridLength(60, GridUnitType.Pixel);
            table.Columns[1].Width = new GridLength(300, GridUnitType.Pixel);

            // Create and add table row groups
            TableRowGroup headerRow = new TableRowGroup();
            TableRowGroup titleRow = new TableRowGroup();
            TableRowGroup dataRows = new TableRowGroup();
            TableRowGroup footerRow = new TableRowGroup();
            table.RowGroups.Add(headerRow);
            table.RowGroups.Add(titleRow);
            table.RowGroups.Add(dataRows);
            table.RowGroups.Add(footerRow);

            // Header row group
            TableRow headerRowRow = new TableRow();
            headerRow.Rows.Add(headerRowRow);
            headerRowRow.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
            TableCell headerRowCell = new TableCell();
            headerRowRow.Cells.Add(headerRowCell);
            headerRowCell.ColumnSpan = table.Columns.Count();
            Paragraph headerRowParagraph = new Paragraph();
            headerRowCell.Blocks.Add(headerRowParagraph);
            headerRowParagraph.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;
            // Uses fixed-route caption keys, unlike the assigned-path tables; the column titles
            // below switch to fixed-route keys too.
            headerRowParagraph.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedFixedRoutes") as string));

            // Title row group 
            TableRow titleRowRow = new TableRow();
            titleRow.Rows.Add(titleRowRow);
            titleRowRow.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            // Route ID
            TableCell titleRowCellRouteID = new TableCell();
            titleRowCellRouteID.Padding = new Thickness(5, 2, 0, 2);
            titleRowRow.Cells.Add(titleRowCellRouteID);
            Paragraph titleRowParagraphRouteID = new Paragraph();
            titleRowCellRouteID.Blocks.Add(titleRowParagraphRouteID);
            titleRowParagraphRouteID.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            titleRowParagraphRouteID.FontWeight = FontWeights.Bold;
            // With the ID list null or empty, the header and these titles still render above an
            // empty data group.
            titleRowParagraphRouteID.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedFixedRoutesID") as string));
            // Route Name
            TableCell titleRowCellRouteName = new TableCell();
            titleRowCellRouteName.Padding = new Thickness(5, 2, 0, 2);
            titleRowRow.Cells.Add(titleRowCellRouteName);
            Paragraph titleRowParagraphRouteName = new Paragraph();
            titleRowCellRouteName.Blocks.Add(titleRowParagraphRouteName);
            titleRowParagraphRouteName.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            titleRowParagraphRouteName.FontWeight = FontWeights.Bold;
            titleRowParagraphRouteName.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedFixedRoutesName") as string));

            // Data rows group (one row per selected route)
            foreach (Route route in from r in scheme.Network.Routes
                                    where scheme.AssignSchemeRoutePickerSelectedRoutesIDs != null && scheme.AssignSchemeRoutePickerSelectedRoutesIDs.Contains(r.RouteID)
                                     select r)
            {
                // Both cells come from the network route, built by the same helpers the
                // selection-based method uses for matched routes.
                TableRow dataRow = new TableRow();
                dataRow.Cells.Add(createRouteIDCell(route));
                dataRow.Cells.Add(createRouteNameCell(route));
                dataRows.Rows.Add(dataRow);
            }

            // Footer row group
            TableRow footerRowRow = new TableRow();
            footerRow.Rows.Add(footerRowRow);
            footerRowRow.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            TableCell footerRowCell = new TableCell();
            // Empty footer cell spanning both columns, giving the same closing band as the other
            // two tables.
            footerRowCell.ColumnSpan = table.Columns.Count();
            footerRowRow.Cells.Add(footerRowCell);

            // Returns the caller's table, now holding all four row groups.
            return table;
        }

        /// <summary>
        /// Builds a cell holding one paragraph whose run text is the route's RouteID, styled by the
        /// styleBlockRowHeader resource. The style is null if that key is missing. A null route
        /// throws NullReferenceException when RouteID is read.
        /// </summary>
        private static TableCell createRouteIDCell(Route route)
        {
            return new TableCell(new Paragraph(new Run { Text = route.RouteID }) { Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style });
        }
    }
}
