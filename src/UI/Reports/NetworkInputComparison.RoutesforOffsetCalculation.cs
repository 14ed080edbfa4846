/*
 * Fills the routes-for-offset-calculation comparison table with two rows, the signal offset option
 * and the offset definition, for the two networks. It clears the named row group, writes the
 * network names, and then decides for each network whether any coordination entry is MSignal. Both
 * rows pass a network only when that flag is true. The footer reads "No Difference" unless a
 * CreateRowWithProperties call returned true.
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
        /// Rebuilds the table from scratch on each call. The named row group and runs must exist,
        /// or the "as" casts give null and the first use throws.
        /// </summary>
        void populateSignalOffsetsTable()
        {
            bool foundSomething = false;
            TableRowGroup trg = FindName("tableRoutesForOffsetCalRowGroup") as TableRowGroup;
            trg.Rows.Clear();

            (FindName("runNetworkN1") as Run).Text = _Network1.Name;
            (FindName("runNetworkN2") as Run).Text = _Network2.Name;

            bool n1IsMS = false;
            bool n2IsMS = false;

            // Network 2 is checked before network 1 here, but the order has no effect because each
            // flag depends only on its own network. Without valid CCGs the sites are scanned; with
            // valid CCGs only the sorted CCG list is checked.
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

            TableRow row = null;
            TableCell tc;

            row = new TableRow();
            tc = createValueCell(this.TryFindResource("reportNetworkInputSignalOffsetsColon") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
            tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            row.Cells.Add(tc);

            // There is no branching here: both rows are always attempted, and each gets a network
            // only if that network is MSignal, so neither MSignal passes (null, null).
            if (CreateRowWithProperties((n1IsMS ? _Network1 : null), (n2IsMS ? _Network2 : null), row, trg, new string[] { "SignalOffsetOption|dialogtextNetworkTimingSignalOffsets" }))
                foundSomething = true;

            row = new TableRow();
            tc = createValueCell(this.TryFindResource("reportNetworkInputSignalOffsetDefinitionColon") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = this.TryFindResource("styleParagraphVerticalHeader") as Style;
            tc.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
            row.Cells.Add(tc);

            // A true result from either row sets foundSomething, which clears the footer text.
            if (CreateRowWithProperties((n1IsMS ? _Network1 : null), (n2IsMS ? _Network2 : null), row, trg, new string[] { "OffsetDefinition|dialogtextNetworkTimingOffsetDefinition" }))
                foundSomething = true;

            (FindName("runRoutesForOffsetCalFooter") as Run).Text = (foundSomething ? "" : "No Difference");

            // Called once at the end, after both CreateRowWithProperties calls on trg.
            applyRowLeftRightPadding(trg);
        }
    }
}
