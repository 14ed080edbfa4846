/*
 * Fills two tables in a side-by-side report of two sites, _site1 and _site2, and finds each
 * table's row group by name and clears it first. Each method builds candidate rows and passes them
 * to CreateRowWithProperties with the property names to compare. A row is added to the group only
 * when that call returns true. A footer run then shows empty text if any rows were added and "No
 * Difference" if none were. Both methods read the sites' current selections, so _site1 and _site2
 * must be set before either runs.
 */
using Serilog;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        #region Methods

        void populateVolumeScenariosTable()
        {
            bool any_different = false;

            TableRowGroup group = FindName("rowGroupVolumeScenarios") as TableRowGroup;
            // Clearing first lets repeated calls rebuild the table without stale rows, and the
            // early return below leaves it empty.
            group.Rows.Clear();

            int col_span = (FindName("tableVolumeScenarios") as Table).Columns.Count;
            List<string> field_ids = null;

            // When the underlying model is compared, scenario selections are not compared: the
            // footer reads NA and no rows are built.
            if (_compareUnderlyingModel)
            {
                (FindName("runVolScenarioFooter") as Run).Text = "NA";
                return;
            }

            // A Maximum volume type has no selected bin to compare, so that site gets null. For
            // example, site 1 on Maximum and site 2 with a bin gives sb1 null and sb2 that bin.
            SiteVolumeBin sb1 = _site1.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Maximum ? null : _site1.SelectedSiteScenario.SelectedVolumeBin;
            SiteVolumeBin sb2 = _site2.SelectedSiteScenario.VolumeType == enumSISiteScenarioVolumeTypes.Maximum ? null : _site2.SelectedSiteScenario.SelectedVolumeBin;

            TableRow row1 = new TableRow();

            // This heading row spans every column of the table so it reads as a title over the two
            // site rows.
            TableCell group_cell = createSiteCell("Site Scenarios - Selected", TextAlignment.Left, FontWeights.Bold);
            group_cell.ColumnSpan = col_span;
            group_cell.Background = TryFindResource("outputReportBrushTableFooterBackground") as SolidColorBrush;
            row1.Cells.Add(group_cell);

            bool different = false;

            TableRow row2 = new TableRow();
            TableRow row3 = new TableRow();

            // Row2 and row3 each hold one site. Both comparisons below append to the same pair, so
            // each site's scenario fields and bin fields sit on one line.
            row2.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
            row3.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

            field_ids = new List<string> { "ID", "Name" };
            if (CreateRowWithProperties((_site1.SelectedSiteScenario), (_site2.SelectedSiteScenario), row2, row3, field_ids.ToArray()))
                different = true;

            field_ids = new List<string> { "ID", "Name" };
            if (CreateRowWithProperties(sb1, sb2, row2, row3, field_ids.ToArray()))
                different = true;

            // The heading and both site rows are added together or not at all, so the heading
            // never appears alone.
            if (different)
            {
                any_different = true;
                group.Rows.Add(row1);
                group.Rows.Add(row2);
                group.Rows.Add(row3);
            }

            (FindName("runVolScenarioFooter") as Run).Text = any_different ? "" : "No Difference";

            // Padding is applied after the rows are added so it reaches every cell in the group.
            applyRowLeftRightPadding(group);
        }

        void populateVolumeDataSettingsTable()
        {
            bool different = false;

            TableRowGroup group = FindName("rowGroupVolumeDataSettings") as TableRowGroup;
            group.Rows.Clear();

            (FindName("runVolumeDataSettingsSite1") as Run).Text = _site1.Name;
            (FindName("runVolumeDataSettingsSite2") as Run).Text = _site2.Name;

            TableRow row = new TableRow();

            TableCell cell = createValueCell(TryFindResource("numericdataitem_unit_time_for_volumes") as String, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);

            // The same row is passed for both sites, so both values land beside the header cell in
            // a single row.
            if (CreateRowWithProperties(_site1, _site2, row, row, new string[] { "Unittimeforvolumes" }))
            {
                different = true;
                // A row with no difference is built but never added, so the table lists only the
                // settings that differ.
                group.Rows.Add(row);
            }

            row = new TableRow();
            cell = createValueCell(TryFindResource("numericdataitem_peak_flow_period") as String, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);

            if (CreateRowWithProperties(_site1, _site2, row, row, new string[] { "Peakflowperiod" }))
            {
                different = true;
                group.Rows.Add(row);
            }

            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextVolumesSettingsTabVolDataMethod") as String, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);

            if (CreateRowWithProperties(_site1, _site2, row, row, new string[] { "Volume_data_method|dialogtextSettingsVolDataMethodForDisplays" }))
            {
                different = true;
                group.Rows.Add(row);
            }

            (FindName("runVolumeDataSettingsFooter") as Run).Text = different ? "" : "No Difference";
        }
        #endregion
    }
}
