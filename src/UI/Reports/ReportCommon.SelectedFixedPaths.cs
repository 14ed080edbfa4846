/*
 * Builds WPF flow-document tables that list the routes stored in an assignment scheme's output,
 * either for one origin-destination zone pair or for every OD pair an ODSelection covers. Both
 * methods fill a caller-supplied Table with two columns and four row groups in a fixed order:
 * title, header, one body row per route, and an empty footer. Styles, brushes and caption text
 * come from application resources through TryFindResource, which returns null for a missing key
 * rather than throwing. Body cells come from createRouteIDCell and createRouteNameCell, so both
 * tables render routes the same way.
 */
using System.Windows;
using System.Windows.Controls.Ribbon;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {

        #region Display specified routes in the three formats
        /// <summary>
        /// Fills the table with the routes of the first OD record whose origin and destination zone
        /// numbers match the two given zones.
        /// </summary>
        public static Table AddSelectedFixedPathsTable(AssignScheme scheme, AssignSchemeZone origin, AssignSchemeZone destination, Table table)
        {
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1);
            table.Margin = new Thickness(0, 15, 0, 0);
            table.Padding = new Thickness(0);
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns[0].Width = new GridLength(60);                        //  ID
            table.Columns[1].Width = new GridLength(300);                       //  Name
            // The indices used below (0 title, 1 header, 2 body, 3 footer) point at these four
            // groups only if the table has no row groups on entry.
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());

            //  Add title row
            TableRow rowTitle = new();
            table.RowGroups[0].Rows.Add(rowTitle);
            // A missing brush resource makes this null, which leaves the row with no background.
            rowTitle.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
            TableCell cellTitle = new();
            rowTitle.Cells.Add(cellTitle);
            // Count() runs after both columns are added, so this is 2 and the title spans the full
            // width; moving it above the column setup would give 0.
            cellTitle.ColumnSpan = table.Columns.Count();
            Paragraph paraTitle = new();
            cellTitle.Blocks.Add(paraTitle);
            paraTitle.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;
            paraTitle.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedFixedRoutes") as string));

            //  Add header row
            TableRow row = new();
            table.RowGroups[1].Rows.Add(row);
            row.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            TableCell cell = new();
            // The padding is 5 on the left, 2 on top and bottom, and 0 on the right, so the header
            // text lines up with the body cells.
            cell.Padding = new Thickness(5, 2, 0, 2);
            row.Cells.Add(cell);
            Paragraph para = new();
            cell.Blocks.Add(para);
            para.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            // The bold weight is set locally after the style, so it wins over any weight the style
            // sets.
            para.FontWeight = FontWeights.Bold;
            para.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedFixedRoutesID") as string));
            TableCell cell2 = new();
            cell2.Padding = new Thickness(5, 2, 0, 2);
            row.Cells.Add(cell2);
            Paragraph para2 = new();
            cell2.Blocks.Add(para2);
            para2.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para2.FontWeight = FontWeights.Bold;
            para2.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedFixedRoutesName") as string));

            //  Find selected Routes
            IEnumerable<Route> selectedFixedRoutes = scheme.OutputAssignScheme.OutputAssignODs
                .FirstOrDefault(od => od.Origin_Zone_Number == origin.Number && od.Destination_Zone_Number == destination.Number)
                .OutputAssignODRoutes
                .Where(r => r.Route != null)
                .Select(r => r.Route);

            // One row is added per non-null route, in the order of OutputAssignODRoutes. If the
            // list is empty, the table still gets its title, header and footer.
            foreach (Route route in selectedFixedRoutes)
            {
                TableRow rowContent = new();
                // The ID cell is added before the name cell to match the column order: 60 for the
                // ID and 300 for the name.
                rowContent.Cells.Add(createRouteIDCell(route));
                rowContent.Cells.Add(createRouteNameCell(route));
                table.RowGroups[2].Rows.Add(rowContent);
            }

            // The footer is a single empty cell that spans both columns and carries only the
            // footer brush, so it visually closes the table.
            TableRow footingRow = new();
            table.RowGroups[3].Rows.Add(footingRow);
            footingRow.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            TableCell footingCell = new();
            footingCell.ColumnSpan = table.Columns.Count();
            footingRow.Cells.Add(footingCell);

            // The same instance that was passed in is returned, so callers can pass in a new Table
            // and use the result directly.
            return table;
        }

        /// <summary>
        /// Adds a blank <see cref="Table"/> with Routes based on an <see cref="AssignZoneODSelection"/>
        /// </summary>
        /// <param name="scheme"> the selected <see cref="AssignScheme"/></param>
        /// <param name="ODSelection"> the <see cref="AssignZoneODSelection"/> with the selected OD <see cref="Zone"/>s</param>
        /// <param name="table"> the <see cref="Table"/> to be modified</param>
        /// <returns> the <paramref name="table"/> updated with all routes relevant to the <paramref name="ODSelection"/> </returns>
        public static Table AddSelectedFixedPathsTableFromODSelection(AssignScheme scheme, AssignZoneODSelection ODSelection, Table table)
        {
            // The layout from here down to the header row matches the single-pair method; only the
            // route query below differs.
            table.Style = Application.Current.TryFindResource("outputReportStyleTable") as Style;
            table.BorderThickness = new Thickness(1);
            table.Margin = new Thickness(0, 15, 0, 0);
            table.Padding = new Thickness(0);
            table.Columns.Add(new TableColumn());
            table.Columns.Add(new TableColumn());
            table.Columns[0].Width = new GridLength(60);                        //  ID
            table.Columns[1].Width = new GridLength(300);                       //  Name
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());
            table.RowGroups.Add(new TableRowGroup());

            //  Add title row
            TableRow rowTitle = new();
            table.RowGroups[0].Rows.Add(rowTitle);
            rowTitle.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
            TableCell cellTitle = new();
            rowTitle.Cells.Add(cellTitle);
            // As in the other method, this counts the two columns added above.
            cellTitle.ColumnSpan = table.Columns.Count();
            Paragraph paraTitle = new();
            cellTitle.Blocks.Add(paraTitle);
            paraTitle.Style = Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;      // use the style for network title, just without the bottom border and specified style for the other format doesn't exist
            paraTitle.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedFixedRoutes") as string));

            //  Add header row
            TableRow row = new();
            table.RowGroups[1].Rows.Add(row);
            row.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            TableCell cell = new();
            cell.Padding = new Thickness(5, 2, 0, 2);
            row.Cells.Add(cell);
            Paragraph para = new();
            cell.Blocks.Add(para);
            para.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para.FontWeight = FontWeights.Bold;
            para.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedFixedRoutesID") as string));
            TableCell cell2 = new();
            cell2.Padding = new Thickness(5, 2, 0, 2);
            row.Cells.Add(cell2);
            Paragraph para2 = new();
            cell2.Blocks.Add(para2);
            para2.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
            para2.FontWeight = FontWeights.Bold;
            para2.Inlines.Add(new Run(Application.Current.TryFindResource("reportAssignDisplay_SelectedFixedRoutesName") as string));

            //  Find selected Routes
            IEnumerable<Route> selectedFixedRoutes = scheme.OutputAssignScheme.GetOutputAssignODsFromODSelection(ODSelection)
                .SelectMany(ods => ods.OutputAssignODRoutes)
                .Where(r => r.Route != null && r.Route.IsValidAssignRoute)      // this filter ensures we don't create rows for none-routes
                .Select(r => r.Route);

            // The routes come from every OD record returned for the selection, flattened in the
            // order the records are returned. Unlike the single-pair table, each route must also
            // pass IsValidAssignRoute. No de-duplication is done, so a route listed under two OD
            // records gets two rows.
            foreach (Route route in selectedFixedRoutes)
            {
                TableRow rowContent = new TableRow();
                rowContent.Cells.Add(createRouteIDCell(route));
                rowContent.Cells.Add(createRouteNameCell(route));
                // All route rows go into group 2, so they stay between the header and the footer
                // whatever their count.
                table.RowGroups[2].Rows.Add(rowContent);
            }

            // The footer is added after the loop but into its own group 3, so it stays last even
            // if rows are later added to group 2.
            TableRow footingRow = new();
            table.RowGroups[3].Rows.Add(footingRow);
            footingRow.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            TableCell footingCell = new();
            footingCell.ColumnSpan = table.Columns.Count();
            footingRow.Cells.Add(footingCell);

            // The caller's table is returned, now holding the rows for the whole selection.
            return table;
        }
        #endregion
    }
}
