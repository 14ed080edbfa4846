/*
 * Builds the phasing and timing section of a report that compares two networks, writing into the
 * tablePhasing table. For each CCG found by ID in both networks, it takes the first site of each
 * and pairs their selected sequences by name. For each pair it walks phase positions 0 to 19 and
 * adds a pair of network rows only where a property comparison reports a difference. Each rendered
 * sequence adds four row groups in a fixed order: CCG heading, three-row column header, difference
 * rows, and a footer that reads No Difference when nothing differed. A last footer explains the
 * case where no CCG or no named sequence is shared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Populates the Phasing and Timing Report in the UI
        /// </summary>
        private void populatePhasingTable()
        {
            bool CCGExists = false; // Used to check if a CCG exists in both networks
            bool DifferenceExists = false; // Used to check if a phase differs between the networks
            bool SequenceExists = false; // Used to check if a Sequence with the same Name exists in both networks

            // The cast yields null if the element is not found or is not a Table, and the loop
            // below would then throw, so the table must be registered under this name.
            var table = this.FindName("tablePhasing") as Table;

            /* Clear the rows of all but the first row group before regenerating output data */
            var rowGroupNumber = 1;
            // The first row group is left intact; every later group has its rows emptied, but the
            // groups themselves stay in the table, which the count check after the main loop
            // depends on.
            foreach (var rowgroup in table.RowGroups)
            {
                if (rowGroupNumber != 1)
                    rowgroup.Rows.Clear();
                rowGroupNumber++;
            }

            TableRowGroup tblgrpPhasing;

            // CCGs are paired by NetworkCCGID, not by position or name; a CCG present only in the
            // second network is never visited because iteration runs over the first network.
            foreach (NetworkCCG ccg1 in _Network1.SortedNetworkCCGs)
            {
                // If the second network holds several CCGs with the same ID, only the first in
                // sorted order is compared.
                NetworkCCG ccg2 = _Network2.SortedNetworkCCGs.Where(s => s.NetworkCCGID == ccg1.NetworkCCGID).FirstOrDefault();
                bool sequenceMatched = false;

                if (ccg2 == null)
                    continue;

                // Set as soon as an ID match is found, even if no sequence later matches, so the
                // final footer can tell the two empty cases apart.
                CCGExists = true;

                if (ccg1 == null)
                    continue;

                // The column count sets the span of the CCG heading, the separator line and the
                // footer, so these cells stretch across the full table width.
                int cols = table.Columns.Count;

                // Only the first site of each CCG is compared; First throws
                // InvalidOperationException if a matched CCG has no sites.
                NetworkSite NetworkSite1 = ccg1.SortedNetworkSites.First();
                NetworkSite NetworkSite2 = ccg2.SortedNetworkSites.First();

                // First pass to check that a Sequence with the same Name exists in both Networks
                foreach (var seq1 in NetworkSite1.SortedSequences.Where(s => s.Is_selected))
                {
                    // Only selected sequences of the first network are considered, while the
                    // second network's sequences match by name whether selected or not.
                    if (NetworkSite2.SortedSequences.Any(s => s.Name == seq1.Name))
                    {
                        SequenceExists = true;
                        sequenceMatched = true;
                    }
                }

                // A CCG with no name-matched sequence adds nothing to the table, not even its
                // heading.
                if (!sequenceMatched)
                    continue;

                foreach (Sequence Sequence1 in NetworkSite1.SortedSequences.Where(s => s.Is_selected))
                {
                    // If Sequences are not matched properly
                    if (!NetworkSite2.SortedSequences.Any(s => s.Name == Sequence1.Name))
                        continue;

                    // With duplicate names in the second site the first in sorted order wins; the
                    // Any check above guarantees this is not null.
                    Sequence Sequence2 = NetworkSite2.SortedSequences.FirstOrDefault(s => s.Name == Sequence1.Name);

                    // Reset for each sequence, so the No Difference footer reflects only this
                    // sequence's phases.
                    DifferenceExists = false;

                    // The footer group starts with an empty cell as a placeholder, replaced once
                    // the phase loop knows whether anything differed.
                    tblgrpPhasing = new TableRowGroup();
                    tblgrpPhasing.Background = this.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                    tblgrpPhasing.Rows.Add(new TableRow());
                    tblgrpPhasing.Rows[0].Cells.Add(new TableCell());

                    var phasingTable = new TableRowGroup();
                    var tblgrpPhasingHeaderCCG = new TableRowGroup();
                    var tblgrpPhasingHeaderSite = new TableRowGroup();
                    tblgrpPhasingHeaderSite.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tblgrpPhasingHeaderSite.Foreground = this.TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    // Sorting CCG Sequence Header
                    tblgrpPhasingHeaderCCG.Background = this.TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    var tableRow = new TableRow();
                    // The resource string is used as a format with the CCG ID as argument 0 and
                    // the name as argument 1, and the sequence name is appended on a new line
                    // through the paragraph's Inlines; string.Format throws if the resource is
                    // missing and the cast gives null.
                    tableRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format(this.TryFindResource("reportInputPhasingAndTimingCCG") as string, ccg1.NetworkCCGID, ccg1.Name))) { Inlines = { "\nSequence: " + Sequence1.Name }, Padding = new Thickness(5, 0, 0, 0) }) { ColumnSpan = cols });
                    tblgrpPhasingHeaderCCG.Rows.Add(tableRow);

                    // Name for red time and all         
                    var tblRow1 = new TableRow();
                    // Network, name, variable and reference span all three header rows, the four
                    // timing columns span two so their units sit in row three, and the dummy
                    // movement caption spans its three sub-columns.
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportNetworkUpperCase") as string)) { TextAlignment = TextAlignment.Left }) { RowSpan = 3, Padding = new Thickness(5, 0, 0, 0) });
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run("Name")) { TextAlignment = TextAlignment.Center }) { RowSpan = 3 });

                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run("Variable Phase")) { TextAlignment = TextAlignment.Center }) { RowSpan = 3 });
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run("Reference Phase")) { TextAlignment = TextAlignment.Center }) { RowSpan = 3 });

                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingPhaseTime") as string)) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingPhaseFrequency") as string)) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingYellowTime") as string)) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingAllRedTime") as string)) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                    tblRow1.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingDummyMovementParameters") as string)) { TextAlignment = TextAlignment.Center }) { ColumnSpan = 3 });

                    tblgrpPhasingHeaderSite.Rows.Add(tblRow1);

                    // Dummy Movement Parameters labels
                    var tblRow2 = new TableRow();
                    tblRow2.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingDMSpecified") as string)) { TextAlignment = TextAlignment.Center }));
                    tblRow2.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingDMMinGreen") as string)) { TextAlignment = TextAlignment.Center }));
                    tblRow2.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportInputPhasingDMMaxGreen") as string)) { TextAlignment = TextAlignment.Center }));

                    tblgrpPhasingHeaderSite.Rows.Add(tblRow2);

                    // Units for time fields
                    var tblRow3 = new TableRow();
                    // Units come from the first network's site only; the fifth cell is blank
                    // because the specified flag under the dummy caption has no unit.
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(NetworkSite1.Site.GetNumericDataItemsUnitsString("numericdataitem_phase_time"))) { TextAlignment = TextAlignment.Center }));
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("unitstring_Percentage") as string)) { TextAlignment = TextAlignment.Center }));
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(NetworkSite1.Site.GetNumericDataItemsUnitsString("numericdataitem_yellow_time"))) { TextAlignment = TextAlignment.Center }));
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(NetworkSite1.Site.GetNumericDataItemsUnitsString("numericdataitem_all_red_time"))) { TextAlignment = TextAlignment.Center }));
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(""))));
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(NetworkSite1.Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_green_dummy"))) { TextAlignment = TextAlignment.Center }));
                    tblRow3.Cells.Add(new TableCell(new Paragraph(new Run(NetworkSite1.Site.GetNumericDataItemsUnitsString("numericdataitem_maximum_green_dummy"))) { TextAlignment = TextAlignment.Center }));

                    tblgrpPhasingHeaderSite.Rows.Add(tblRow3);

                    // Positions 0 through 19 are scanned; a phase whose Position falls outside
                    // that range is never compared.
                    for (var pos = 0; pos < 20; pos++)
                    {
                        bool phaseDifference = false;

                        Phase phase1 = Sequence1.SortedPhases.FirstOrDefault(ph => ph.Position == pos);
                        Phase phase2 = Sequence2.SortedPhases.FirstOrDefault(ph => ph.Position == pos);

                        // When only one side has a phase at this position, the other side is
                        // passed as null to the comparisons below.
                        if (phase1 == null && phase2 == null)
                            continue;

                        var row1 = new TableRow();
                        var row2 = new TableRow();

                        row1.Cells.Add(createNetworkCell(_Network1.Name, TextAlignment.Left, FontWeights.Bold));
                        row2.Cells.Add(createNetworkCell(_Network2.Name, TextAlignment.Left, FontWeights.Bold));

                        // The property lists, in call order, follow the header columns after the
                        // network cell: name, variable, reference, phase time, frequency, yellow,
                        // all red, dummy specified, dummy minimum and maximum green. Any true
                        // result marks the position as differing.
                        if (CreateRowWithProperties(phase1, phase2, row1, row2, new List<string>() { "Name", "Is_variable", "IsReferencePhase" }.ToArray()))
                            phaseDifference = true;

                        // Phase time is passed only for a phase whose own sequence has
                        // Cycle_time_option equal to 3; otherwise that side is null, so a phase
                        // with option 1 on one side and 3 on the other is compared as null against
                        // a value.
                        if (CreateRowWithProperties(
                            phase1 != null && phase1.Sequence.Cycle_time_option == 3 ? phase1 : null,
                            phase2 != null && phase2.Sequence.Cycle_time_option == 3 ? phase2 : null,
                            row1,
                            row2,
                            new string[] { "Phase_time" }))
                            phaseDifference = true;

                        // When Phase_frequency_user is false on a side, that side is passed as
                        // null instead of the phase.
                        if (CreateRowWithProperties(
                            phase1 != null && phase1.Phase_frequency_user ? phase1 : null,
                            phase2 != null && phase2.Phase_frequency_user ? phase2 : null,
                            row1,
                            row2,
                            new string[] { "Phase_frequency" }))
                            phaseDifference = true;

                        // Yellow, all red and the dummy flag are passed unconditionally, while the
                        // dummy green times below are passed only when the phase has a dummy and
                        // the matching user flag is set.
                        if (CreateRowWithProperties(phase1, phase2, row1, row2, new List<string>() { "Yellow_time", "All_red_time", "Has_dummy" }.ToArray()))
                            phaseDifference = true;

                        // Only show Dummy Minimum Green parameters if they are specified by the user
                        if (CreateRowWithProperties(
                            phase1 != null && phase1.Has_dummy && phase1.Dummy_minimum_green_time_user ? phase1 : null,
                            phase2 != null && phase2.Has_dummy && phase2.Dummy_minimum_green_time_user ? phase2 : null,
                            row1,
                            row2,
                            new string[] { "Dummy_minimum_green_time" }))
                            phaseDifference = true;

                        // Only show Dummy Maximum Green parameters if they are specified by the user
                        if (CreateRowWithProperties(
                            phase1 != null && phase1.Has_dummy && phase1.Dummy_maximum_green_time_user ? phase1 : null,
                            phase2 != null && phase2.Has_dummy && phase2.Dummy_maximum_green_time_user ? phase2 : null,
                            row1,
                            row2,
                            new string[] { "Dummy_maximum_green_time" }))
                            phaseDifference = true;

                        // Rows for positions without a difference are discarded, so the table
                        // lists only differing phases, each pair followed by a full-width
                        // separator line.
                        if (phaseDifference)
                        {
                            DifferenceExists = true;
                            phasingTable.Rows.Add(row1);
                            phasingTable.Rows.Add(row2);
                            var r3 = new TableRow();
                            r3.Cells.Add(createLineCell(cols));
                            phasingTable.Rows.Add(r3);
                        }
                    }

                    // Replaces the placeholder cell with a centred message: empty when at least
                    // one phase differed, No Difference otherwise.
                    tblgrpPhasing.Rows[0].Cells.Clear();
                    tblgrpPhasing.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run(DifferenceExists ? "" : "No Difference"))) { ColumnSpan = cols, TextAlignment = TextAlignment.Center });
                    // Padding is applied only to the difference rows; the header and footer groups
                    // are not passed here.
                    applyRowLeftRightPadding(phasingTable);
                    // Groups are appended in this order so each sequence reads heading, column
                    // header, differing rows, footer; a CCG with several matched sequences repeats
                    // both headers for each.
                    table.RowGroups.Add(tblgrpPhasingHeaderCCG);
                    table.RowGroups.Add(tblgrpPhasingHeaderSite);
                    table.RowGroups.Add(phasingTable);
                    table.RowGroups.Add(tblgrpPhasing);
                }
            }

            // Each rendered sequence adds four groups to those kept from before, so a count of
            // exactly two can only occur when nothing was rendered in this call; the last group is
            // then dropped, and any other count leaves the groups untouched.
            if (table.RowGroups.Count == 2)
                table.RowGroups.RemoveAt(table.RowGroups.Count - 1);

            // A closing footer group is appended in every case; its single row gets a message only
            // when no CCG ID or no selected sequence name is shared, and otherwise stays without
            // cells.
            tblgrpPhasing = new TableRowGroup();
            tblgrpPhasing.Background = this.TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            tblgrpPhasing.Rows.Add(new TableRow());
            var colCount = table.Columns.Count;

            // CCGExists is checked first, so when no CCG matches, the sequence message never
            // appears even though SequenceExists is also false.
            if (CCGExists == false)
            {
                tblgrpPhasing.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Networks"))) { ColumnSpan = colCount, TextAlignment = TextAlignment.Center });
            }
            else if (SequenceExists == false)
            {
                tblgrpPhasing.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Both Networks do not have a Sequence with the same Name in a CCG"))) { ColumnSpan = colCount, TextAlignment = TextAlignment.Center });
            }

            table.RowGroups.Add(tblgrpPhasing);
        }    
    }
}
