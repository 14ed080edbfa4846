/*
 * Fills the two-way sign control sections of the input report from the site's model settings and
 * its sorted adjustment lists. Each method finds named elements in the document by name, writes
 * setting values or unit strings into text runs, and then (except for calibration) clears and
 * rebuilds a table's rows. Every method ends by applying left/right padding to its row group,
 * after all rows are in place. The methods share no state beyond the document elements and the
 * site data they read.
 */
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Only two text runs are written here; the calibration row group's rows are not rebuilt,
        /// so the padding applies to whatever rows it already holds.
        /// </summary>
        private void populate2WaySignControlCalibrationTable()
        {
            TableRowGroup rowGroup;

            rowGroup = null;
            rowGroup = FindName("rowgroup2WaySignControlCalibration") as TableRowGroup;

            (FindName("runGapAcceptanceLevelOfReductionOppFlowRate") as Run).Text = TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_ReductOppFlowRateLevel_" + Site.ModelSetting.Reduct_opposing_flow_rate_level) as string;
            (FindName("runGapAcceptanceMajorRdTurnFlowFactor") as Run).Text = Site.ModelSetting.Major_road_turn_flow_factor.ToString();

            applyRowLeftRightPadding(rowGroup);
        }

        /// <summary>
        /// Builds four fixed rows (minor left, minor through, minor right, major turn). Each row
        /// holds a label cell, then one critical gap cell per list entry, then one follow-up
        /// headway cell per entry.
        /// </summary>
        private void populate2WaySignControlParaAdjsForMjorRdNumOfLanesTable()
        {
            #region Set units

            (FindName("runGapAccpUnit1") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
            (FindName("runGapAccpUnit2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
            (FindName("runGapAccpUnit3") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
            (FindName("runGapAccpUnit4") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
            (FindName("runGapAccpUnit5") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
            (FindName("runGapAccpUnit6") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
            (FindName("runGapAccpUnit7") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
            (FindName("runGapAccpUnit8") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");

            #endregion

            TableRowGroup rowGroup;

            rowGroup = FindName("rowGroupGapAcceptanceAdjsMajorRdNoOfLanes") as TableRowGroup;
            // Clearing first keeps a repeated call from appending a second copy of every row.
            rowGroup.Rows.Clear();
            Table table = FindName("tableGapAcceptanceAdjsMajorRdNoOfLanes") as Table;
            int columnCount = table.Columns.Count;

            TableRow TableRow;

            TableRow = new TableRow();
            #region Minor road left

            TableRow.Cells.Add(createValueCell(TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdLeft") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            // The same list is walked twice so values are grouped by quantity rather than
            // interleaved. Entries for 2 and 4 lanes give: label, gap(2), gap(4), headway(2),
            // headway(4).
            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_MinorLeft)
            {
                TableRow.Cells.Add(createNumericValueCell(item.Critical_gap_adj, "numericdataitem_critical_gap_adj"));
            }

            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_MinorLeft)
            {
                TableRow.Cells.Add(createNumericValueCell(item.Followup_headway_adj, "numericdataitem_followup_headway_adj"));
            }
            rowGroup.Rows.Add(TableRow);
            #endregion

            #region Minor road through
            TableRow = new TableRow();
            TableRow.Cells.Add(createValueCell(TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdThru") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
            // The same two-pass layout as the minor left row, so the columns line up with the row
            // above.
            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_MinorThrough)
            {
                TableRow.Cells.Add(createNumericValueCell(item.Critical_gap_adj, "numericdataitem_critical_gap_adj"));
            }

            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_MinorThrough)
            {
                TableRow.Cells.Add(createNumericValueCell(item.Followup_headway_adj, "numericdataitem_followup_headway_adj"));
            }
            rowGroup.Rows.Add(TableRow);
            #endregion

            #region Minor road right
            TableRow = new TableRow();
            TableRow.Cells.Add(createValueCell(TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MinorRdRight") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            // The same two-pass layout again; each row's cell count follows the length of its own
            // list.
            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_MinorRight)
            {
                TableRow.Cells.Add(createNumericValueCell(item.Critical_gap_adj, "numericdataitem_critical_gap_adj"));
            }

            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_MinorRight)
            {
                TableRow.Cells.Add(createNumericValueCell(item.Followup_headway_adj, "numericdataitem_followup_headway_adj"));
            }
            rowGroup.Rows.Add(TableRow);
            #endregion

            #region Major road 
            TableRow = new TableRow();
            TableRow.Cells.Add(createValueCell(TryFindResource("dialogGapAcceptanceTabItemTwoWaySignControl_AdjForMajorRdNumOfLanes_MajorTurn") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));

            // Entries for 3 or 5 major-road lanes still get a cell, showing the not-applicable
            // text, so this row keeps the same cell count as the minor rows. For example, an entry
            // with 3 lanes shows the not-applicable text instead of its critical gap.
            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_Major)
            {
                if (item.Major_num_lane == 3 || item.Major_num_lane == 5) TableRow.Cells.Add(createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else TableRow.Cells.Add(createNumericValueCell(item.Critical_gap_adj, "numericdataitem_critical_gap_adj"));
            }

            foreach (var item in Site.SortedTwowaySigControlAdjNumLanes_Major)
            {
                if (item.Major_num_lane == 3 || item.Major_num_lane == 5) TableRow.Cells.Add(createValueCell(_valueNAStr, System.Windows.TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                else TableRow.Cells.Add(createNumericValueCell(item.Followup_headway_adj, "numericdataitem_followup_headway_adj"));
            }
            rowGroup.Rows.Add(TableRow);
            // Padding is applied once, after all four rows are added, so it reaches every cell.
            applyRowLeftRightPadding(rowGroup);
            #endregion
        }

        /// <summary>
        /// Builds one row per geometry/control adjustment item: a type label, the critical gap
        /// adjustment and the follow-up headway adjustment. Only two unit runs are needed because
        /// each quantity has a single column.
        /// </summary>
        private void populate2WaySignControlParaAdjsForGeometryTable()
        {
            #region Set units
            (FindName("runGapAccpUnitAdjsGeo1") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_critical_gap_adj");
            (FindName("runGapAccpUnitAdjsGeo2") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_followup_headway_adj");
            #endregion
            TableRowGroup rowGroup;

            rowGroup = FindName("rowGroupGapAcceptanceAdjsGeometry") as TableRowGroup;
            // Clearing first lets repeated calls rebuild the table instead of appending to it.
            rowGroup.Rows.Clear();
            Table table = FindName("tableGapAcceptanceAdjsGeometry") as Table;
            int columnCount = table.Columns.Count;

            foreach (var item in Site.SortedTwowaySigControlAdjGeoControls)
            {
                TableRow TableRow;

                TableRow = new TableRow();
                // In HCM mode, type 1 uses a separate label with an "_HCM" suffix. Type 1 then
                // looks up "enum2WaySignControlAdjsGeoControlType_1_HCM", while type 2 uses
                // "enum2WaySignControlAdjsGeoControlType_2" in either mode.
                if (Site.Hcm && item.Type == 1)
                {
                    TableRow.Cells.Add(createValueCell(TryFindResource("enum2WaySignControlAdjsGeoControlType_" + item.Type + "_HCM") as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }else
                {
                    TableRow.Cells.Add(createValueCell(TryFindResource("enum2WaySignControlAdjsGeoControlType_" + item.Type) as string, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                // Each value goes through the numeric cell builder with its data item name, which
                // ties the value to the unit shown in the header runs.
                TableRow.Cells.Add(createNumericValueCell(item.Critical_gap_adj, "numericdataitem_critical_gap_adj"));
                TableRow.Cells.Add(createNumericValueCell(item.Followup_headway_adj, "numericdataitem_followup_headway_adj"));
                rowGroup.Rows.Add(TableRow);
            }
            // Padding is applied after the loop, so with an empty item list it runs on an empty
            // row group.
            applyRowLeftRightPadding(rowGroup);
        }
    }
}
