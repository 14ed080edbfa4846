/*
 * Fills the cycle-time and phase-times comparison table of the network input comparison report,
 * with one row per setting for the two networks side by side. The method clears the named row
 * group and writes both network names into the header runs. It then works out for each network
 * whether any coordination entry is MSignal, and that flag gates every data row. Each row gets a
 * header cell built from a resource string and is handed, together with the property names to
 * compare, to CreateRowWithProperties. A true result from any call counts as a difference, and the
 * footer reads "No Difference" only when every call returned false.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : Controls.BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Rebuilds the table from scratch on each call, so repeated calls do not stack rows. Each
        /// FindName result goes through an "as" cast, so a missing or renamed element becomes null
        /// and throws at its first use.
        /// </summary>
        void populateNetworkTimingDataTable()
        {
            // Set by any CreateRowWithProperties call that returns true, and read only at the end
            // to pick the footer text.
            bool foundSomething = false;
            TableRowGroup trg = FindName("rowgroupCycleTimeAndPhaseTimesData") as TableRowGroup;
            trg.Rows.Clear();

            (FindName("runNetworkName1") as Run).Text = _Network1.Name;
            (FindName("runNetworkName2") as Run).Text = _Network2.Name;

            // True when the network has at least one MSignal coordination entry. A network whose
            // flag stays false is passed as null to the gated option row below.
            bool n1IsMS = false;
            bool n2IsMS = false;

            // Without valid CCGs, the sites are scanned and the loop stops at the first MSignal
            // site. With valid CCGs, only the sorted CCG list is checked and the sites are
            // ignored.
            if (!_Network1.HasValidCCGs)
            {
                foreach (NetworkSite ns in _Network1.NetworkSites)
                {
                    if (ns.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                    {
                        n1IsMS = true;
                        break;
                    }
                }
            }
            else
            {
                n1IsMS = _Network1.SortedNetworkCCGs.Any(n => n.CoordinatedOption == (int)enumSignalCoordination.MSignal);
            }

            if (!_Network2.HasValidCCGs)
            {
                foreach (NetworkSite ns in _Network2.NetworkSites)
                {
                    if (ns.CoordinatedOption == (int)enumSignalCoordination.MSignal)
                    {
                        n2IsMS = true;
                        break;
                    }
                }
            }
            else
            {
                n2IsMS = _Network2.SortedNetworkCCGs.Any(n => n.CoordinatedOption == (int)enumSignalCoordination.MSignal);
            }

            TableRow row = null;
            TableCell tc;

            // Every row starts with the same kind of header cell: a label from resources, styled
            // as a vertical header and given the header background brush.
            row = new TableRow();
            tc = createValueCell(this.TryFindResource("reportNetworkInputNetworkCycleTimeColon") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
            tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            row.Cells.Add(tc);

            // Each network is passed only if it is MSignal, so n1IsMS true and n2IsMS false passes
            // (_Network1, null). The detail rows below are built only when this call returns false
            // and both networks are MSignal.
            if (CreateRowWithProperties((n1IsMS ? _Network1 : null), (n2IsMS ? _Network2 : null), row, trg, new string[] { "Cycle_time_option|dialogtextSequenceDataCycleTimeOption" }))
                foundSomething = true;
            else if (n1IsMS && n2IsMS)
            {
                // Since the option row reported no difference, network 1's Cycle_time_option alone
                // chooses the detail rows. A value of 0 adds Practical_max_cycle_time and
                // Practical_cycle_rounding, 1 adds the optimum lower, upper and increment, and 2
                // adds NetworkCycleTime and SitePhaseTimeOption. Any other value adds nothing.
                if (_Network1.Cycle_time_option == 0)
                {
                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("reportNetworkInputCycleTime_Max") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    if (CreateRowWithProperties(_Network1, _Network2, row, trg, new string[] { "Practical_max_cycle_time" }))
                        foundSomething = true;

                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("reportNetworkInputCycleTime_Rounding") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    if (CreateRowWithProperties(_Network1, _Network2, row, trg, new string[] { "Practical_cycle_rounding" }))
                        foundSomething = true;
                }
                else if (_Network1.Cycle_time_option == 1)
                {
                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    // The lower bound is compared only for a network whose
                    // Optimum_cycle_time_lower_user flag is set, and the other side goes in as
                    // null. The upper bound and increment rows always get both networks.
                    if (CreateRowWithProperties((_Network1.Optimum_cycle_time_lower_user ? _Network1 : null), (_Network2.Optimum_cycle_time_lower_user ? _Network2 : null), row, trg, new string[] { "Optimum_cycle_time_lower" }))
                        foundSomething = true;

                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    if (CreateRowWithProperties(_Network1, _Network2, row, trg, new string[] { "Optimum_cycle_time_upper" }))
                        foundSomething = true;

                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    if (CreateRowWithProperties(_Network1, _Network2, row, trg, new string[] { "Optimum_cycle_time_increment" }))
                        foundSomething = true;
                }
                else if (_Network1.Cycle_time_option == 2)
                {
                    // Unlike the options 0 and 1, this branch compares a fixed network cycle time
                    // and then how site phase times are set.
                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("reportNetworkInputCycleTimeColon") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    if (CreateRowWithProperties(_Network1, _Network2, row, trg, new string[] { "NetworkCycleTime" }))
                        foundSomething = true;

                    row = new TableRow();
                    tc = createValueCell(this.TryFindResource("reportNetworkInputSitePhaseTimesColon") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
                    tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    row.Cells.Add(tc);

                    // Like the option entry at the top, this entry pairs a property name with a
                    // second name after a pipe.
                    if (CreateRowWithProperties(_Network1, _Network2, row, trg, new string[] { "SitePhaseTimeOption|reportSitePhaseTimeOption" }))
                        foundSomething = true;
                }
            }

            (FindName("runCycleTimeAndPhaseTimesDataFooter") as Run).Text = (foundSomething ? "" : "No Difference");

            // Called once, after the last CreateRowWithProperties call on trg, whichever branch
            // ran.
            applyRowLeftRightPadding(trg);
        }
    }
}
