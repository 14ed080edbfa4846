/*
 * Builds a WPF flow-document table of fixed routes for one MC class, showing each route's
 * origin-destination demand, its volume factor and the volume that factor yields. The method
 * styles the table it is given, adds eight columns and four row groups (title, column headers,
 * data, footer), then writes one data row per route that is flagged to use its volume factor. Each
 * route is matched by origin and destination zone ID to a zone pair in the trip matrix of the
 * selected demand scenario's first volume set. When that pair or its entry for the class is
 * absent, the row shows zero demand and zero volume. All captions and most styles come from
 * application resources looked up by key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using Block = System.Windows.Documents.Block;
using TableRow = System.Windows.Documents.TableRow;

namespace AlroVex.SI.UI.Reports
{
  internal static partial class ReportCommon
  {
    /// <summary>
    /// Fills and returns the same table instance it receives. It expects a table with no columns or
    /// row groups, because widths are set by index 0 to 7 and rows are placed into groups by index
    /// 0 to 3, so anything already present would shift those positions.
    /// </summary>
    public static Table AddSelectedFixedRoutesByODMCTable(Network network,
      IEnumerable<Route> routes,
      int MCClass,
      Table table)
    {
      // Set properties of data table
      table.Style = (Style)Application.Current.TryFindResource("outputReportStyleTable");
      // A one-unit outer border and a 15-unit top margin separate this table from content above it
      // in the report.
      table.BorderThickness = new Thickness(1);
      table.Margin = new Thickness(0, 15, 0, 0);
      table.Padding = new Thickness(0);
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      table.Columns.Add(new TableColumn());
      // Widths are in device-independent units and add up to 720 (80+80+90+110+80+80+100+100);
      // their order must match the eight header keys and the eight cells written per data row.
      table.Columns[0].Width = new GridLength(80);
      table.Columns[1].Width = new GridLength(80);
      table.Columns[2].Width = new GridLength(90);
      table.Columns[3].Width = new GridLength(110);
      table.Columns[4].Width = new GridLength(80);
      table.Columns[5].Width = new GridLength(80);
      table.Columns[6].Width = new GridLength(100);
      table.Columns[7].Width = new GridLength(100);
      // Group 0 holds the title row, group 1 the column headers, group 2 the route rows and group
      // 3 the footer; later code adds rows by these indices, so the groups must exist before any
      // row is added.
      table.RowGroups.Add(new TableRowGroup());
      table.RowGroups.Add(new TableRowGroup());
      table.RowGroups.Add(new TableRowGroup());
      table.RowGroups.Add(new TableRowGroup());

      // Add column title headings
      TableRow rowHeaderNode = new TableRow();
      table.RowGroups[0].Rows.Add(rowHeaderNode);
      rowHeaderNode.Background = Application.Current.TryFindResource("outputReportBrushSuperscriptForegroundAssign") as Brush;
      var columnHeaderHeading = new TableCell();
      rowHeaderNode.Cells.Add(columnHeaderHeading);
      // Count() here is the LINQ count over the column collection, which is eight, so the title
      // cell spans the full table width.
      columnHeaderHeading.ColumnSpan = table.Columns.Count();

      var paragraphColumnHeaderFixedRoute = new Paragraph();
      columnHeaderHeading.Blocks.Add(paragraphColumnHeaderFixedRoute);
      paragraphColumnHeaderFixedRoute.Style = (Style)Application.Current.TryFindResource("outputReportStyleParagraphTitleNetwork");
      // The title text is a resource string; if the key is not found, the as-cast yields null
      // rather than throwing.
      paragraphColumnHeaderFixedRoute.Inlines.Add(new Run(Application.Current.TryFindResource("tabTitleAssignDisplay_SelectedFixedRoutesData") as string));

      // Add headers

      TableRow rowHeaderFixedRoute = new TableRow();
      table.RowGroups[1].Rows.Add(rowHeaderFixedRoute);
      rowHeaderFixedRoute.Background = Application.Current.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;

      // One style object is shared by every data cell in both row paths, giving each a black
      // border brush and 2-unit padding.
      Style outputStyle = new Style(typeof(TableCell));
      outputStyle.Setters.Add(new Setter(TableCell.BorderBrushProperty, Brushes.Black));
      outputStyle.Setters.Add(new Setter(TableCell.PaddingProperty, new Thickness(2)));

      // Each entry is a resource key whose string becomes a bold header caption; the list order
      // fixes the column order that both data-row paths follow.
      foreach (string column in new List<string>()
      {
        "reportFixedRouteTableHeaderOrigin",
        "reportFixedRouteTableHeaderDestination",
        "reportFixedRouteTableHeaderMC",
        "reportFixedRouteTableHeaderBaseVolume",
        "reportFixedRouteTableHeaderRouteID",
        "reportFixedRouteTableHeaderRouteName",
        "reportFixedRouteTableHeaderVolumeProportion",
        "reportFixedRouteTableHeaderRouteVolume"
      })
      {
        var cell = new TableCell();
        cell.Padding = new Thickness(5, 2, 0, 2);
        rowHeaderFixedRoute.Cells.Add(cell);
        var headerParagraph = new Paragraph();
        cell.Blocks.Add(headerParagraph);
        headerParagraph.Style = Application.Current.TryFindResource("outputReportStyleParagraphHeader") as Style;
        headerParagraph.FontWeight = FontWeights.Bold;
        headerParagraph.Inlines.Add(new Run(Application.Current.TryFindResource(column) as string));
      }

      // Add rows with values

      foreach (var route in routes)
      {
        // Only routes whose route-MC entry for the requested class has UseAssignRouteVolumeFactor
        // set are listed; all others are left out of the table.
        if (route.CurrentVersionRouteMCs.FirstOrDefault(x => x.MCClass == MCClass).UseAssignRouteVolumeFactor == false)
          continue;

        // A route is matched to the first sorted zone pair running from the route's origin zone
        // to its destination zone.
        AssignTripMatrixZoneOD zoneOD = network.AssignScheme.SelectedSchemeDemandScenario.FirstSchemeVolumeSet.VolumeSet.TripMatrix.SortedZoneODs.FirstOrDefault(x => x.OriginZone?.ID == route.OriginSchemeZone?.Zone?.ID && x.DestinationZone?.ID == route.DestinationSchemeZone?.Zone?.ID);

        // ODMC is null either when no zone pair matched the route (zoneOD is null) or when the
        // matched pair has no entry for this MC class; both cases take the zero-demand path.
        AssignTripMatrixZoneODMC ODMC = zoneOD?.SortedMatrixZoneODMCs.FirstOrDefault(x => x.MCClass == MCClass);
        if (ODMC == null) // Use this path to report route to by-zero demand
        {
          // Zero-demand row: the base volume and route volume are written as fixed "0", while
          // route ID, name and factor still come from the route.
          TableRow rowODRouteNoDemand = new TableRow();
          table.RowGroups[2].Rows.Add(rowODRouteNoDemand);

          // Every cellNN variable in this block refers to the same Cells collection, so each
          // cell's position is set purely by the order of the Add calls.
          var cell01 = rowODRouteNoDemand.Cells;
          // When no zone pair matched, zoneOD?. makes the text null, so the origin and destination
          // cells are left blank instead of failing.
          Paragraph paraOrg = new Paragraph(new Run() { Text = zoneOD?.OriginZone.ID });
          paraOrg.TextAlignment = TextAlignment.Center;
          paraOrg.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellOrg = new TableCell(paraOrg);
          cellOrg.Style = outputStyle;
          cell01.Add(cellOrg);

          var cell02 = rowODRouteNoDemand.Cells;
          Paragraph paraDest = new Paragraph(new Run() { Text = zoneOD?.DestinationZone.ID });
          paraDest.TextAlignment = TextAlignment.Center;
          paraDest.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellDest = new TableCell(paraDest);
          cellDest.Style = outputStyle;
          cell02.Add(cellDest);

          var cell03 = rowODRouteNoDemand.Cells;
          // The MC caption is read from a resource key built from the class number, e.g. class 2
          // looks up "mc_shortname_2".
          Paragraph paraMC = new Paragraph(new Run() { Text = Application.Current.TryFindResource($"mc_shortname_{MCClass}") as string });
          paraMC.TextAlignment = TextAlignment.Center;
          paraMC.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellMC = new TableCell(paraMC);
          cellMC.Style = outputStyle;
          cell03.Add(cellMC);

          var cell04 = rowODRouteNoDemand.Cells;
          Paragraph paraBasePA = new Paragraph(new Run() { Text = "0" });
          paraBasePA.TextAlignment = TextAlignment.Center;
          paraBasePA.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellBasePA = new TableCell(paraBasePA);
          cellBasePA.Style = outputStyle;
          cell04.Add(cellBasePA);

          var cell05 = rowODRouteNoDemand.Cells;
          Paragraph paraRouteID = new Paragraph(new Run() { Text = route.RouteID });
          paraRouteID.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellRouteID = new TableCell(paraRouteID);
          cellRouteID.Style = outputStyle;
          cell05.Add(cellRouteID);

          var cell06 = rowODRouteNoDemand.Cells;
          Paragraph paraRouteName = new Paragraph(new Run() { Text = route.Name });
          paraRouteName.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellRouteName = new TableCell(paraRouteName);
          cellRouteName.Style = outputStyle;
          cell06.Add(cellRouteName);

          var cell07 = rowODRouteNoDemand.Cells;
          // The factor is held as a percentage and shown to one decimal with a percent sign, e.g.
          // 25 becomes "25.0 %".
          Paragraph paraRouteFactor = new Paragraph(new Run() { Text = $"{route.CurrentVersionRouteMCs.FirstOrDefault(x => x.MCClass == MCClass).AssignRouteVolumeFactor:F1} %" });
          paraRouteFactor.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellRouteVolume = new TableCell(paraRouteFactor);
          cellRouteVolume.Style = outputStyle;
          cell07.Add(cellRouteVolume);

          var cell08 = rowODRouteNoDemand.Cells;
          Paragraph paraRouteVolume = new Paragraph(new Run() { Text = "0" });
          paraRouteVolume.TextAlignment = TextAlignment.Right;
          paraRouteVolume.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
          TableCell cellRouteVolumePA = new TableCell(paraRouteVolume);
          cellRouteVolumePA.Style = outputStyle;
          cell08.Add(cellRouteVolumePA);

          continue;
        }

        // Route volume is the factor taken as a fraction of the pair's volume for this class; for
        // example a factor of 25 and a RouteVolume of 1200 give 0.25 × 1200 = 300.
        var routeVolume = route.CurrentVersionRouteMCs.FirstOrDefault(x => x.MCClass == MCClass).AssignRouteVolumeFactor / 100d * ODMC.RouteVolume;

        TableRow rowOD = new TableRow();
        table.RowGroups[2].Rows.Add(rowOD);

        var cell1 = rowOD.Cells;
        // This repeats the zoneOD lookup with the same predicate, so it finds the zone pair
        // already held in zoneOD; a non-null ODMC means that pair was found.
        Paragraph paraOrigin1 = new Paragraph(new Run() { Text = network.AssignScheme.SelectedSchemeDemandScenario.FirstSchemeVolumeSet.VolumeSet.TripMatrix.SortedZoneODs.FirstOrDefault(x => x.OriginZone?.ID == route.OriginSchemeZone?.Zone?.ID && x.DestinationZone?.ID == route.DestinationSchemeZone?.Zone?.ID).OriginZone.ID });
        paraOrigin1.TextAlignment = TextAlignment.Center;
        paraOrigin1.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellOrigin1 = new TableCell(paraOrigin1);
        cellOrigin1.Style = outputStyle;
        cell1.Add(cellOrigin1);

        var cell2 = rowOD.Cells;
        Paragraph paraDestination2 = new Paragraph(new Run() { Text = network.AssignScheme.SelectedSchemeDemandScenario.FirstSchemeVolumeSet.VolumeSet.TripMatrix.SortedZoneODs.FirstOrDefault(x => x.OriginZone?.ID == route.OriginSchemeZone?.Zone?.ID && x.DestinationZone?.ID == route.DestinationSchemeZone?.Zone?.ID).DestinationZone.ID });
        paraDestination2.TextAlignment = TextAlignment.Center;
        paraDestination2.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellDestination2 = new TableCell(paraDestination2);
        cellDestination2.Style = outputStyle;
        cell2.Add(cellDestination2);

        var cell3 = rowOD.Cells;
        Paragraph paraMC3 = new Paragraph(new Run() { Text = Application.Current.TryFindResource($"mc_shortname_{MCClass}") as string });
        paraMC3.TextAlignment = TextAlignment.Center;
        paraMC3.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellMC3 = new TableCell(paraMC3);
        cellMC3.Style = outputStyle;
        cell3.Add(cellMC3);

        var cell4 = rowOD.Cells;
        // The base volume column shows the pair's unscaled RouteVolume rounded to a whole number,
        // e.g. 1234.6 is shown as "1235".
        Paragraph paraBasePA4 = new Paragraph(new Run() { Text = ODMC.RouteVolume.ToString("F0") });
        paraBasePA4.TextAlignment = TextAlignment.Center;
        paraBasePA4.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellBasePA4 = new TableCell(paraBasePA4);
        cellBasePA4.Style = outputStyle;
        cell4.Add(cellBasePA4);

        var cell5 = rowOD.Cells;
        Paragraph paraRouteID5 = new Paragraph(new Run() { Text = route.RouteID });
        paraRouteID5.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellRouteID5 = new TableCell(paraRouteID5);
        cellRouteID5.Style = outputStyle;
        cell5.Add(cellRouteID5);

        var cell6 = rowOD.Cells;
        Paragraph paraRouteName6 = new Paragraph(new Run() { Text = route.Name });
        paraRouteName6.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellRouteName6 = new TableCell(paraRouteName6);
        cellRouteName6.Style = outputStyle;
        cell6.Add(cellRouteName6);

        var cell7 = rowOD.Cells;
        // The same percentage text as in the zero-demand path, so both kinds of row format the
        // factor identically.
        Paragraph paraRouteFactor7 = new Paragraph(new Run() { Text = $"{route.CurrentVersionRouteMCs.FirstOrDefault(x => x.MCClass == MCClass).AssignRouteVolumeFactor:F1} %" });
        paraRouteFactor7.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellRouteVolume7 = new TableCell(paraRouteFactor7);
        cellRouteVolume7.Style = outputStyle;
        cell7.Add(cellRouteVolume7);

        var cell8 = rowOD.Cells;
        // The scaled volume is rounded to a whole number and right-aligned, unlike the centred
        // identifier columns.
        Paragraph paraRouteVolume8 = new Paragraph(new Run() { Text = routeVolume.ToString("F0") });
        paraRouteVolume8.TextAlignment = TextAlignment.Right;
        paraRouteVolume8.Style = Application.Current.TryFindResource("styleBlockRowHeader") as Style;
        TableCell cellRouteVolumePA8 = new TableCell(paraRouteVolume8);
        cellRouteVolumePA8.Style = outputStyle;
        cell8.Add(cellRouteVolumePA8);
      }

      // Add Footer
      TableRow rowFooter = new TableRow();
      // The footer is a single empty cell spanning every column, used only to show the footer
      // background band below the data.
      table.RowGroups[3].Rows.Add(rowFooter);
      rowFooter.Background = Application.Current.TryFindResource("outputReportBrushTableFooterBackground") as Brush;

      var cellFooter = new TableCell();
      rowFooter.Cells.Add(cellFooter);
      cellFooter.ColumnSpan = table.Columns.Count();

      // The caller's table object is returned after being filled in place, so the call can be
      // chained or its result ignored.
      return table;
    }
  }
}
