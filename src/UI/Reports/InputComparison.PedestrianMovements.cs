/*
 * Builds the pedestrian-movement part of a two-site comparison report, filling a named table row
 * group only with entries where the sites differ. It checks a diagonal crossing first, then walks
 * leg orientations 0 to 7, pairing each site's leg and pedestrian movements and passing each pair
 * to CreateRowWithProperties, whose true result counts as a difference. Rows that differ are added
 * with a separator line. The footer run is set to "No Difference" when nothing was added, or to a
 * not-applicable message when either site has pedestrian data disabled.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        private void populatePedestrianMovementsTable()
        {
            // Both sites must have pedestrian data. Otherwise the method returns before the row
            // group is cleared, so any rows already in it stay.
            if (!_site1.IsPedDataEnabled || !_site2.IsPedDataEnabled)
            {
                (FindName("runPedMovementFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            bool pedDataDifference = false;
            TableRowGroup rowGroup = FindName("rowGroupPedestriansMovements") as TableRowGroup;
            // Clearing first keeps repeated calls from stacking duplicate rows.
            rowGroup.Rows.Clear();
            // The column count sets the span of the leg header cell and the separator cells, so
            // each spans the whole table.
            int tableColumns = ((FindName("tablePedestriansMovements") as Table).Columns.Count);

            // The diagonal-crossing rows are tried only when at least one signalised site has an
            // existing diagonal crossing.
            if ((_site1.IsSignals && (_site1.MovementPedDiagonalCrossing?.Exists ?? false)) || (_site2.IsSignals && (_site2.MovementPedDiagonalCrossing?.Exists ?? false)))
            {
                TableRow siteRow3 = new TableRow();
                TableRow siteRow4 = new TableRow();

                siteRow3.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                siteRow4.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                // The two empty superscript cells fill the columns after the site name before the
                // properties are compared.
                siteRow3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                siteRow4.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                siteRow3.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                siteRow4.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                List<string> properties = new List<string> { "MovementPedType" };
                // A crossing that does not exist is passed as null, so a crossing at only one site
                // is compared against nothing.
                if (CreateRowWithProperties(_site1.MovementPedDiagonalCrossing?.Exists ?? false ? _site1.MovementPedDiagonalCrossing : null, _site2.MovementPedDiagonalCrossing?.Exists ?? false ? _site2.MovementPedDiagonalCrossing : null, siteRow3, siteRow4, properties.ToArray()))
                {
                    pedDataDifference = true;
                    // Both site rows and the line row are added only when a difference was
                    // reported. Otherwise they are discarded.
                    rowGroup.Rows.Add(siteRow3);
                    rowGroup.Rows.Add(siteRow4);

                    TableRow diagonalLineRow = new TableRow();
                    diagonalLineRow.Cells.Add(createLineCell(tableColumns));
                    rowGroup.Rows.Add(diagonalLineRow);
                }
            }

            for (int orientation = 0; orientation < 8; orientation++)
            {
                var ped2 = 1; ;
                var ped4 = 3; ;
                // If several legs share an orientation, only the first in SortedLegs is used.
                Leg legSite1 = _site1.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);
                Leg legSite2 = _site2.SortedLegs.FirstOrDefault(l => (int)l.Orientation == orientation);

                if (legSite1 == null && legSite2 == null)
                    continue;

                TableRow legRow = new TableRow();
                // The header is named from site 1's leg when it has one, else from site 2's.
                legRow.Cells.Add(new TableCell(createLegOrientNameTable(legSite1 ?? legSite2))
                {
                    ColumnSpan = tableColumns,
                    Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                });

                Movement_ped legSite1PedMov1 = legSite1?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == ped4 && p.Stage_no == 0);
                Movement_ped legSite2PedMov1 = legSite2?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == ped4 && p.Stage_no == 0);
                Movement_ped legSite1PedMov2 = legSite1?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == ped4 && p.Stage_no == 1);
                Movement_ped legSite2PedMov2 = legSite2?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == ped4 && p.Stage_no == 1);

                Movement_ped legSite1PedMov3 = legSite1?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == ped2);
                Movement_ped legSite2PedMov3 = legSite2?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == ped2);

                Movement_ped legSite1PedMov0 = legSite1?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == 2);
                Movement_ped legSite2PedMov0 = legSite2?.SortedPedMovs.FirstOrDefault(p => p.Exists && p.Type == 2);

                // The ped2, ped4 and type 2 lookups all count here. A leg with none of them at
                // either site is skipped.
                if (legSite1PedMov3 == null && legSite2PedMov3 == null && legSite1PedMov1 == null && legSite1PedMov2 == null && legSite2PedMov1 == null && legSite2PedMov2 == null && legSite1PedMov0 == null && legSite2PedMov0 == null)
                    continue;

                bool legDifference = false;
                TableRow rowSite1 = new TableRow();
                TableRow rowSite2 = new TableRow();

                rowSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                rowSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                List<string> properties = new List<string> { "MovementPedType" };

                // Each site passes its first non-null movement in the order ped2, ped4 stage 0,
                // ped4 stage 1. For example, a site with only a ped4 stage 1 movement passes it,
                // while the other site passes its ped2 movement if it has one.
                if (CreateRowWithProperties(legSite1PedMov3 != null ? legSite1PedMov3 : legSite1PedMov1 != null ? legSite1PedMov1 : legSite1PedMov2 != null ? legSite1PedMov2 : null, legSite2PedMov3 != null ? legSite2PedMov3 : legSite2PedMov1 != null ? legSite2PedMov1 : legSite2PedMov2 != null ? legSite2PedMov2 : null, rowSite1, rowSite2, properties.ToArray()))
                    legDifference = true;

                // The type 2 movements are compared in a second call that writes into the same two
                // rows. A difference from either call marks the leg.
                if (CreateRowWithProperties(legSite1PedMov0 != null ? legSite1PedMov0 : null, legSite2PedMov0 != null ? legSite2PedMov0 : null, rowSite1, rowSite2, properties.ToArray()))
                    legDifference = true;

                // A leg with no difference is dropped completely, including its header row.
                if (!legDifference)
                    continue;

                pedDataDifference = true;
                rowGroup.Rows.Add(legRow);
                rowGroup.Rows.Add(rowSite1);
                rowGroup.Rows.Add(rowSite2);

                TableRow emptyRow = new TableRow();
                emptyRow.Cells.Add(createLineCell(tableColumns));
                rowGroup.Rows.Add(emptyRow);
            }

            (FindName("runPedMovementFooter") as Run).Text = pedDataDifference ? "" : "No Difference";
            // Padding is applied once, after every row has been added, so it reaches all of them.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
