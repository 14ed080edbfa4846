/*
 * Builds the lane change rows of a report table from the site's sorted legs and their items
 * ordered by position. Each qualifying exit lane adds a header row spanning every column, followed
 * by one row per included movement class with its left and right change percentages. The rows are
 * then padded, or the table's container is removed when nothing qualified.
 */
using System.Linq;
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Code behind class for the output file
    /// </summary>
    public partial class InputReport
    {
        #region Populate lane change data table

        /// <summary>
        /// Populates the table.
        /// </summary>
        void populateLaneChangeDataTable()
        {
            // Ensure the table is empty

            var rowGroup = FindName("rowGroupLaneChangeData") as TableRowGroup;
            // Clearing first stops rows piling up if the table is populated again.
            rowGroup.Rows.Clear();
            // The column count lets each lane header cell span the full table width.
            int colIndex = (FindName("tableLaneChangeData") as Table).Columns.Count;

            foreach (var leg in Site.SortedLegs)
                foreach (var legItem in leg.Leg_items.OrderBy(i => i.Position))
                {
                    // Only items with an exit lane, no approach lane, and an exit lane configured
                    // as APPR produce rows.
                    if (legItem.ExitLane == null || legItem.ApproachLane != null || legItem.ExitLane.Configuration != Lane.Lane_configuration.APPR) continue;

                    var exitLane = legItem.ExitLane;

                    var row = new TableRow();
                    var cell = new TableCell(createLaneNameWithOriginAndSegTable(exitLane));
                    cell.ColumnSpan = colIndex;
                    cell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                    row.Cells.Add(cell);
                    rowGroup.Rows.Add(row);

                    foreach (var mc in Site.IncludedMovementClasses)
                    {
                        // Takes the first sorted entry on the lane's first segment whose MC_class
                        // matches this movement class ID.
                        var lseg = exitLane.Segment1.SortedLaneSegmentMCs.Where(ss => ss.MC_class == mc.ID).FirstOrDefault();

                        var row1 = new TableRow();

                        row1.Cells.Add(createValueCell(mc.LongName_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        // A percentage shows only when flagged applicable; otherwise the NA text
                        // fills the cell.
                        row1.Cells.Add(createValueCell(lseg.IsPercent_change_to_left_applicable ? lseg.Percent_change_to_left.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        row1.Cells.Add(createValueCell(lseg.IsPercent_change_to_right_applicable ? lseg.Percent_change_to_right.ToString() : _valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        rowGroup.Rows.Add(row1);
                    }
                }

            // With no qualifying lanes the whole table container is dropped rather than shown
            // empty.
            if (rowGroup.Rows.Count > 0)
                applyRowLeftRightPadding(rowGroup);
            else
                Blocks.Remove(FindName("tableLaneChangeDataContainer") as Block);
        }

        #endregion
    }
}
