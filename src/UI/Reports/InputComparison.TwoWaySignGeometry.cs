/*
 * Builds a table in the report that compares two-way sign control geometry adjustments between two
 * sites, one block per adjustment type. Critical gap and follow-up headway adjustments are
 * compared for each type found in either site. The footer ends up showing one of three results:
 * "Data Not Applicable To Both Sites", "No Difference", or blank when at least one block was
 * added.
 */
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputComparison.xaml
    /// </summary>
    public partial class InputComparison : Controls.BaseSite2FlowDocument
    {
        #region Update Paragraph Text
        private void populate2WaySignControlParaAdjsForGeometryTable()
        {
            // Both sites must be sign controlled; otherwise only the footer changes and the
            // table's existing rows are left as they were, because the clear happens after this
            // check.
            if (!_site1.IsSignControlled || !_site2.IsSignControlled)
            {
                (FindName("runGapAcceptAdjsGeomFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            // Updating units in footer
            (FindName("runGapAccpUnitAdjsGeo1") as Run).Text = _site1.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
            (FindName("runGapAccpUnitAdjsGeo2") as Run).Text = _site1.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");

            var isRowAdded = false;
            var tableRowGroup = FindName("rowGroupGapAcceptanceAdjsGeometry") as TableRowGroup;
            // Clearing first means each call rebuilds the table instead of adding to rows left
            // from an earlier call.
            tableRowGroup.Rows.Clear();

            // The column count lets each separator line span the full table width.
            var numCols = (FindName("tableGapAcceptanceAdjsGeometry") as Table).Columns.Count;
            var geoParams = new List<string>() { "Critical_gap_adj", "Followup_headway_adj" };

            // Types 1 through 8 are checked. A type that neither site has is skipped, and when
            // only one site has it, the missing side is passed on as null.
            for (var type = 1; type < 9; type++)
            {
                var siteHCM  = _site1.SortedTwowaySigControlAdjGeoControls.FirstOrDefault(g => g.Type == type);
                var siteEval = _site2.SortedTwowaySigControlAdjGeoControls.FirstOrDefault(g => g.Type == type);

                if ((siteHCM == null) && (siteEval == null))
                    continue;

                // Create headings for the table
                var header1 = new TableRow();
                var header2 = new TableRow();

                header1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                header2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                // For type 1, a site with the Hcm flag set uses the resource key ending in "_HCM".
                // Each site makes this choice on its own.
                if (_site1.Hcm && type == 1)
                    header1.Cells.Add(createValueCell(TryFindResource($"enum2WaySignControlAdjsGeoControlType_{type}_HCM") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else
                    header1.Cells.Add(createValueCell(TryFindResource($"enum2WaySignControlAdjsGeoControlType_{type}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                if (_site2.Hcm && type == 1)
                    header2.Cells.Add(createValueCell(TryFindResource($"enum2WaySignControlAdjsGeoControlType_{type}_HCM") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                else
                    header2.Cells.Add(createValueCell(TryFindResource($"enum2WaySignControlAdjsGeoControlType_{type}") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // The two header rows and their separator are added only when
                // CreateRowWithProperties returns true for this type.
                if (CreateRowWithProperties(siteHCM, siteEval, header1, header2, geoParams.ToArray()))
                {
                    isRowAdded = true;

                    tableRowGroup.Rows.Add(header1);
                    tableRowGroup.Rows.Add(header2);

                    // Horizontal line
                    var headerLine = new TableRow();
                    headerLine.Cells.Add(createLineCell(numCols));
                    tableRowGroup.Rows.Add(headerLine);
                }
            }

            (FindName("runGapAcceptAdjsGeomFooter") as Run).Text = isRowAdded ? "" : "No Difference";
            applyRowLeftRightPadding(tableRowGroup);
        }
        #endregion
    }
}
