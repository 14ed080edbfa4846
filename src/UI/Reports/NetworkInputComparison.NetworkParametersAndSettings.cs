/*
 * Builds two tables in a flow document that compare the networks _Network1 and _Network2, showing
 * only what differs between them. The first table gets one labelled row per network parameter. A
 * row is kept only when CreateRowWithProperties reports a difference, and the footer run is set to
 * "No Difference" when none is kept. The second table covers the speed efficiency level-of-service
 * limits for levels A to F. It first probes the five stored limits and, only if one differs,
 * writes a full-width header and six rows for each network, highlighting differing cells in red
 * for the first network and blue for the second. Both methods clear their row group first, so
 * calling them again rebuilds the tables.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Every parameter goes through the same steps: a new row gets a label cell from a resource
        /// string, then CreateRowWithProperties compares the named property on both networks. The
        /// row joins the group only when that call returns true, so a table with no differences
        /// ends up with no rows. Property names carrying a "|" suffix are passed on as they stand.
        /// </summary>
        private void populateNetworkParametersOverrideSiteDataTable()
        {
            // Set to true when any row is added, and decides the footer text at the end.
            bool differencesExist = false;
            TableRowGroup rowGroup = FindName("rowGroupOverrideSiteData") as TableRowGroup;
            // Cleared first so that a repeated call does not append a second set of rows.
            rowGroup.Rows.Clear();
            // Both network names are written into the header runs even when no row ends up
            // differing.
            Run run = FindName("runFirstNetwork") as Run;
            run.Text = _Network1.Name;
            run = FindName("runSecondNetwork") as Run;
            run.Text = _Network2.Name;
            TableRow row = new TableRow();
            TableCell cell = createValueCell(TryFindResource("numericdataitem_peak_flow_period") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            // The same row object is passed twice; when the call returns false, the row and its
            // label cell are simply dropped.
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Peakflowperiod" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextAMSLOSMethod") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Site_los_method|enumSILOSMethods" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextAMSQueueInOutput") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Percentile_queue_option|dialogtextAMSPercentileQueue" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("numericdataitem_percentile_queue") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Percentile_queue" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataHoursperyear") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "HoursPerYear" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataCostUnit") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "CostUnit" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataExcludeGeometricDelay") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Is_geometric_delay_excluded" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataHCMDelayFormula") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Is_hcm_delay_formula_applied" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataHCMQueueFormula") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "Is_hcm_queue_formula_applied" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            row = new TableRow();
            cell = createValueCell(TryFindResource("dialogtextNetworkDataIncludeShortLanesCheckboxContent") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            row.Cells.Add(cell);
            if (CreateRowWithProperties(_Network1, _Network2, row, row, new string[] { "IsShortlaneQueueStorageRatioIncl" }))
            {
                differencesExist = true;
                rowGroup.Rows.Add(row);
            }
            run = FindName("runOverrideSiteDataFooter") as Run;
            // Empty when at least one row was added; otherwise the footer reports "No Difference".
            run.Text = differencesExist ? "" : "No Difference";

            // Called after the last row, so every kept row is already in the group it receives.
            applyRowLeftRightPadding(rowGroup);
        }

        /// <summary>
        /// Compares the speed efficiency upper limits for levels B to F on both networks. If none
        /// differ, it sets the footer and leaves the table empty; otherwise it writes a header and
        /// six rows, A to F, for each network.
        /// </summary>
        private void populateNetworkSettingsTable()
        {
            TableRowGroup rowGroup = FindName("tableNetworkSettingsRowGroup") as TableRowGroup;
            // Clearing up front means the early return below leaves an empty table rather than
            // rows from an earlier call.
            if (rowGroup.Rows.Any())
            {
                rowGroup.Rows.Clear();
            }
            // Each network header cell spans this many columns so that it covers the full table
            // width.
            int columnCount = (FindName("tableNetworkSettings") as Table).Columns.Count;
            TableRow headerRow;
            TableCell headerCell;
            // This row only serves as a target for the probe loop; it is replaced before any row
            // is added to the group, so it is never shown.
            TableRow row = new TableRow();
            bool differencesExist = false;
            int index = 0;
            List<string> losLevels = new List<string>
            {
                "A", "B", "C", "D", "E", "F"
            };
            // Indexed in step with losLevels. Level A has no stored limit, so its entry is empty
            // and the probe skips it.
            List<string> limitProperties = new List<string>
            {
                "", "SpeedEfficiencyLOSUpperLimit_B", "SpeedEfficiencyLOSUpperLimit_C", "SpeedEfficiencyLOSUpperLimit_D", "SpeedEfficiencyLOSUpperLimit_E", "SpeedEfficiencyLOSUpperLimit_F"
            };
            // There are seven entries for six levels: entry i is the upper limit of level i and
            // entry i+1 is its lower bound. Level A therefore runs from the fixed 1 down to the B
            // limit, and level F runs from its own limit down to the trailing 0, e.g. an F limit
            // of 0.30 prints "0.00 < Rₑ ≤ 0.30".
            List<float> thresholdModuleOneVal = new List<float>
            {
                1, _Network1.SpeedEfficiencyLOSUpperLimit_B, _Network1.SpeedEfficiencyLOSUpperLimit_C, _Network1.SpeedEfficiencyLOSUpperLimit_D, _Network1.SpeedEfficiencyLOSUpperLimit_E, _Network1.SpeedEfficiencyLOSUpperLimit_F, 0
            };
            List<float> thresholdModuleTwoVal = new List<float>
            {
                1, _Network2.SpeedEfficiencyLOSUpperLimit_B, _Network2.SpeedEfficiencyLOSUpperLimit_C, _Network2.SpeedEfficiencyLOSUpperLimit_D, _Network2.SpeedEfficiencyLOSUpperLimit_E, _Network2.SpeedEfficiencyLOSUpperLimit_F, 0
            };
            foreach (string level in losLevels)
            {
                // Skips level A, whose upper limit is the constant 1 on both networks and has no
                // property to compare.
                if (index == 0)
                {
                    index++;
                    continue;
                }
                // Stops at the first limit that differs, since one difference is enough to show
                // both full blocks.
                if (CreateRowWithProperties(_Network1, _Network2, row, row, new[] { limitProperties[index] }))
                {
                    differencesExist = true;
                    break;
                }
                index++;
            }
            // The row group was already cleared, so returning here leaves only the footer message.
            if (!differencesExist)
            {
                (FindName("runNetworkSettingsFooter") as Run).Text = "No Difference";
                return;
            }
            headerRow = new TableRow();
            // The header text is the prefix, a space, the network ID, then the name passed through
            // the report format string, with an empty name shown as "NA".
            headerCell = new TableCell(createMessageCellTable(
                   (TryFindResource("reportHeaderNetwork1Prefix") as string) + @" " + _Network1.NetworkID + string.Format(TryFindResource("stringReportNameStringFormat") as string,
                                                                                                                           _Network1.Name == "" ? "NA" : _Network1.Name)))
            {
                ColumnSpan = columnCount,
                Style = TryFindResource("outputReportStyleTableCellLeg") as Style,
                Padding = new Thickness(0)
            };
            headerRow.Cells.Add(headerCell);
            headerRow.Foreground = Brushes.Black;
            rowGroup.Rows.Add(headerRow);
            index = 0;
            // Both lists are read by position; index+1 reaches 6 at level F, which is why the
            // lists carry the trailing 0.
            foreach (string level in losLevels)
            {
                row = new TableRow();
                rowGroup.Rows.Add(row);
                row.Cells.Add(createValueCell(level, enumSITableCellSuperscript.Superscript));
                // This is a raw float comparison, so any difference highlights the value cell,
                // even one that rounds away in the two-decimal text, e.g. 0.851 against 0.849,
                // which both print as "0.85".
                if (thresholdModuleOneVal[index] != thresholdModuleTwoVal[index])
                {
                    row.Cells.Add(createHighLightedCellExtraPadding(thresholdModuleOneVal[index].ToString("F2"), TextAlignment.Left, Brushes.Red, true));
                }
                else
                {
                    row.Cells.Add(createValueCell(thresholdModuleOneVal[index].ToString("F2"), enumSITableCellSuperscript.Superscript));
                }
                // The ranges are compared as formatted text, so the range cell is marked when
                // either bound differs at two decimals. For example, B limits of 0.85 and 0.80
                // give "0.85 < Rₑ ≤ 1.00" against "0.80 < Rₑ ≤ 1.00" on row A, and also mark row
                // B's value and range, because the B limit is A's lower bound and B's upper one.
                if (string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleOneVal[index + 1].ToString("F2"), thresholdModuleOneVal[index].ToString("F2")) != string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleTwoVal[index + 1].ToString("F2"), thresholdModuleTwoVal[index].ToString("F2")))
                {
                    row.Cells.Add(createHighLightedCellExtraPadding(string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleOneVal[index + 1].ToString("F2"), thresholdModuleOneVal[index].ToString("F2")), TextAlignment.Left, Brushes.Red, true));
                }
                else
                {
                    row.Cells.Add(createValueCell(string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleOneVal[index + 1].ToString("F2"), thresholdModuleOneVal[index].ToString("F2")), enumSITableCellSuperscript.Superscript));
                }
                index++;
            }
            // The second block mirrors the first using network 2 values in blue. Its highlight
            // tests still compare both lists, so the same cells are marked in both blocks.
            headerRow = new TableRow();
            headerCell = new TableCell(createMessageCellTable(
                   (TryFindResource("reportHeaderNetwork2Prefix") as string) + @" " + _Network2.NetworkID + string.Format(TryFindResource("stringReportNameStringFormat") as string,
                                                                                                                           _Network2.Name == "" ? "NA" : _Network2.Name)))
            {
                ColumnSpan = columnCount,
                Style = TryFindResource("outputReportStyleTableCellLeg") as Style
            };
            headerRow.Cells.Add(headerCell);
            headerRow.Foreground = Brushes.Black;
            rowGroup.Rows.Add(headerRow);
            index = 0;
            foreach (string level in losLevels)
            {
                row = new TableRow();
                rowGroup.Rows.Add(row);
                row.Cells.Add(createValueCell(level, enumSITableCellSuperscript.Superscript));
                if (thresholdModuleOneVal[index] != thresholdModuleTwoVal[index])
                {
                    row.Cells.Add(createHighLightedCellExtraPadding(thresholdModuleTwoVal[index].ToString("F2"), TextAlignment.Left, Brushes.Blue, true));
                }
                else
                {
                    row.Cells.Add(createValueCell(thresholdModuleTwoVal[index].ToString("F2"), enumSITableCellSuperscript.Superscript));
                }
                // The test is the same as for network 1, so a range highlighted in red above is
                // highlighted in blue here.
                if (string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleOneVal[index + 1].ToString("F2"), thresholdModuleOneVal[index].ToString("F2")) != string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleTwoVal[index + 1].ToString("F2"), thresholdModuleTwoVal[index].ToString("F2")))
                {
                    row.Cells.Add(createHighLightedCellExtraPadding(string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleTwoVal[index + 1].ToString("F2"), thresholdModuleTwoVal[index].ToString("F2")), TextAlignment.Left, Brushes.Blue, true));
                }
                else
                {
                    row.Cells.Add(createValueCell(string.Format(@"{0} < Rₑ ≤ {1}", thresholdModuleTwoVal[index + 1].ToString("F2"), thresholdModuleTwoVal[index].ToString("F2")), enumSITableCellSuperscript.Superscript));
                }
                index++;
            }
        }
        
    }
}
