/*
 * Rebuilds a flow-document table of phase timings for every selected sequence of each network CCG.
 * Rows of every row group after the first are cleared, but the groups themselves stay in the
 * table. For each CCG in sorted order, only its first sorted site supplies the sequences and unit
 * strings. Each selected sequence adds three row groups: a title row, a three-row header with
 * units, and one row per phase. A footer group with a single empty cell is appended last.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputTabItem : NetworkBasedTabItem
    {
        #region Populate phasing and timing table

        private void populatePhasingTable()
        {
            // Index 0 is skipped, so the first row group keeps its rows. Every later group is
            // emptied but not removed from RowGroups.
            foreach (TableRowGroup group in tablePhasing.RowGroups)
                if (tablePhasing.RowGroups.IndexOf(group) > 0)
                    group.Rows.Clear();

            // The footer is built here but added only at the end of the method, so it always
            // follows every sequence block. Its single row holds one empty cell.
            TableRowGroup trgPhasing = new TableRowGroup();
            trgPhasing.Background = TryFindResource("outputReportBrushTableFooterBackground") as System.Windows.Media.Brush;
            trgPhasing.Rows.Add(new TableRow());
            trgPhasing.Rows[0].Cells.Add(new TableCell());

            foreach (NetworkCCG networkCCG in this.Network.SortedNetworkCCGs)
            {
                // First() throws InvalidOperationException if a CCG has no sites. Sites after the
                // first are ignored for both sequences and units.
                NetworkSite networkSite = networkCCG.SortedNetworkSites.First();
                Site site = networkSite.Site;

                // Only sequences flagged as selected produce a block. A CCG whose first site has
                // none adds nothing.
                foreach (Sequence sequence in networkSite.SortedSequences.Where(s => s.Is_selected))
                {
                    TableRowGroup trgHeader = new TableRowGroup();
                    TableRowGroup trgUnits = new TableRowGroup();
                    TableRowGroup trgValues = new TableRowGroup();

                    trgHeader.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
                    trgHeader.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;
                    trgValues.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    TableRow tr1 = new TableRow();
                    // The CCG ID and name are formatted into the looked-up resource string. The
                    // sequence name goes on a second line through the Inlines initializer. If the
                    // resource is missing, the format string is null and String.Format throws
                    // ArgumentNullException.
                    TableCell tc1 = new TableCell(new Paragraph(new Run(String.Format(TryFindResource("reportInputPhasingAndTimingCCG") as string, networkCCG.NetworkCCGID, networkCCG.Name))) { Inlines = { "\nSequence: " + sequence.Name }, Padding = new Thickness(5, 0, 0, 0) });
                    // The title cell spans every table column, so it stays full width even if the
                    // column count changes.
                    tc1.ColumnSpan = tablePhasing.Columns.Count;
                    tc1.FontWeight = FontWeights.Bold;
                    tr1.Cells.Add(tc1);
                    tr1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                    trgValues.Rows.Add(tr1);

                    // Five cells span two rows each, and the dummy-movement cell spans three
                    // columns, which gives 5 + 3 = 8 columns. This matches the eight cells added
                    // to every phase row.
                    TableRow tr2 = new TableRow();
                    TableCell tc21 = new TableCell(new Paragraph(new Run("Name")) { TextAlignment = TextAlignment.Left });
                    tc21.RowSpan = 2;
                    tc21.Padding = new Thickness(5, 0, 0, 0);
                    TableCell tc22 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingPhaseTime") as string)) { TextAlignment = TextAlignment.Right }) { RowSpan = 2 };
                    TableCell tc23 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingPhaseFrequency") as string)) { TextAlignment = TextAlignment.Right }) { RowSpan = 2 };
                    TableCell tc24 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingYellowTime") as string)) { TextAlignment = TextAlignment.Right }) { RowSpan = 2 };
                    TableCell tc25 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingAllRedTime") as string)) { TextAlignment = TextAlignment.Right }) { RowSpan = 2 };
                    TableCell tc26 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDummyMovementParameters") as string)) { TextAlignment = TextAlignment.Center }) { ColumnSpan = 3 };
                    tr2.Cells.Add(tc21);
                    tr2.Cells.Add(tc22);
                    tr2.Cells.Add(tc23);
                    tr2.Cells.Add(tc24);
                    tr2.Cells.Add(tc25);
                    tr2.Cells.Add(tc26);
                    trgHeader.Rows.Add(tr2);

                    // This row holds just three cells. The first five columns are still covered by
                    // the RowSpan=2 cells above, so these cells fall under the dummy-movement
                    // heading.
                    TableRow tr3 = new TableRow();
                    TableCell tc31 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDMSpecified") as string)) { TextAlignment = TextAlignment.Center });
                    TableCell tc32 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDMMinGreen") as string)) { TextAlignment = TextAlignment.Center });
                    TableCell tc33 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDMMaxGreen") as string)) { TextAlignment = TextAlignment.Center });
                    tr3.Cells.Add(tc31);
                    tr3.Cells.Add(tc32);
                    tr3.Cells.Add(tc33);
                    trgHeader.Rows.Add(tr3);

                    // The units row has one cell per column, eight in all. The name and
                    // dummy-specified columns have no unit, so they get empty runs. Frequency uses
                    // the percentage resource, and the other units come from the site for each
                    // numeric item key.
                    TableRow tr4 = new TableRow();
                    TableCell tc41 = new TableCell(new Paragraph(new Run("")));
                    TableCell tc42 = new TableCell(new Paragraph(new Run(site.GetNumericDataItemsUnitsString("numericdataitem_phase_time"))) { TextAlignment = TextAlignment.Right });
                    TableCell tc43 = new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Percentage") as string)) { TextAlignment = TextAlignment.Right });
                    TableCell tc44 = new TableCell(new Paragraph(new Run(site.GetNumericDataItemsUnitsString("numericdataitem_yellow_time"))) { TextAlignment = TextAlignment.Right });
                    TableCell tc45 = new TableCell(new Paragraph(new Run(site.GetNumericDataItemsUnitsString("numericdataitem_all_red_time"))) { TextAlignment = TextAlignment.Right });
                    TableCell tc46 = new TableCell(new Paragraph(new Run("")));
                    TableCell tc47 = new TableCell(new Paragraph(new Run(site.GetNumericDataItemsUnitsString("numericdataitem_minimum_green_dummy"))) { TextAlignment = TextAlignment.Center });
                    TableCell tc48 = new TableCell(new Paragraph(new Run(site.GetNumericDataItemsUnitsString("numericdataitem_maximum_green_dummy"))) { TextAlignment = TextAlignment.Center });
                    tr4.Cells.Add(tc41);
                    tr4.Cells.Add(tc42);
                    tr4.Cells.Add(tc43);
                    tr4.Cells.Add(tc44);
                    tr4.Cells.Add(tc45);
                    tr4.Cells.Add(tc46);
                    tr4.Cells.Add(tc47);
                    tr4.Cells.Add(tc48);
                    trgHeader.Rows.Add(tr4);

                    foreach (Phase phase in sequence.SortedPhases)
                    {
                        TableRow tr = new TableRow();
                        // Suffixes are appended in a fixed order. For example, a phase "P1" that
                        // is both the reference and variable shows as "P1 (Reference) (Variable)".
                        tr.Cells.Add(createValueSuperscriptCell((phase.Name) + (phase.IsReferencePhase ? " (Reference)" : "") + (phase.Is_variable ? " (Variable)" : ""), TextAlignment.Left));
                        tr.Cells.Add(createNumericValueSuperscriptCell(phase.Phase_time, "numericdataitem_phase_time"));
                        // Frequency is shown only when the user set it, using plain ToString with
                        // no unit formatting. Otherwise the not-applicable string is shown.
                        tr.Cells.Add(createValueSuperscriptCell(phase.Phase_frequency_user ? phase.Phase_frequency.ToString() : _valueNAStr, TextAlignment.Right));
                        tr.Cells.Add(createNumericValueSuperscriptCell(phase.Yellow_time, "numericdataitem_yellow_time"));
                        tr.Cells.Add(createNumericValueSuperscriptCell(phase.All_red_time, "numericdataitem_all_red_time"));
                        tr.Cells.Add(createValueSuperscriptCell(phase.Has_dummy ? _valueTrueStr : _valueFalseStr, TextAlignment.Center));
                        // Both branches add exactly two cells, so every phase row keeps eight
                        // cells aligned with the header. Dummy minimum and maximum green are each
                        // shown only when the phase has a dummy and that value was user-set.
                        if (phase.Has_dummy)
                        {
                            tr.Cells.Add(createValueSuperscriptCell(phase.Dummy_minimum_green_time_user ? numericDataToString(phase.Dummy_minimum_green_time, "numericdataitem_minimum_green_dummy") : _valueNAStr, TextAlignment.Center));
                            tr.Cells.Add(createValueSuperscriptCell(phase.Dummy_maximum_green_time_user ? numericDataToString(phase.Dummy_maximum_green_time, "numericdataitem_maximum_green_dummy") : _valueNAStr, TextAlignment.Center));
                        }
                        else
                        {
                            tr.Cells.Add(createValueSuperscriptCell(_valueNAStr, TextAlignment.Center));
                            tr.Cells.Add(createValueSuperscriptCell(_valueNAStr, TextAlignment.Center));
                        }
                        trgUnits.Rows.Add(tr);
                        // This call is passed the whole trgUnits group after each phase row is
                        // added, not just the new row.
                        applyRowLeftRightPadding(trgUnits);
                    }

                    // The add order here decides the on-screen order: title first, then the column
                    // headers, then the phase rows.
                    this.tablePhasing.RowGroups.Add(trgValues);
                    this.tablePhasing.RowGroups.Add(trgHeader);
                    this.tablePhasing.RowGroups.Add(trgUnits);
                }
            }

            // The footer is added after the loops, so it is the last group. If no CCG has selected
            // sequences, it directly follows the retained and emptied groups.
            this.tablePhasing.RowGroups.Add(trgPhasing);
        }

        #endregion
    }
}
