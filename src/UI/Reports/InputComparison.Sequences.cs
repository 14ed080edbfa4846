/*
 * Fills the report's "tableSequence" table with a side-by-side comparison of traffic signal
 * sequence settings for two sites. When both sites are signalised, it empties the rows of every
 * row group after the first. It then adds a note when the multi-sequence flags differ. For each
 * selected sequence of the first site that has a same-named sequence in the second, it appends a
 * header group, a body group of property rows and a footer group. Each property row is kept only
 * when CreateRowWithProperties returns true, and the footer reads "No Difference" when none was
 * kept. Sites that are not both signalised get a single explanatory note instead.
 */
namespace AlroVex.SI.UI.Reports
{
    using AlroVex.SI.Data;
    using AlroVex.SI.UI.Controls;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Documents;

    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Expects FindName to resolve "tableSequence" to a Table and both site fields to be set,
        /// since both are dereferenced without checks. The method can be called again on the same
        /// document: rows from a previous run are cleared first, and then new groups are appended.
        /// </summary>
        private void populateSequenceTable()
        {
            // Sequence data is only compared when both sites are signalised; any other combination
            // falls through to the "Data Not Applicable" branch at the end.
            if (_site1.IsSignals && _site2.IsSignals)
            {
                // Tracks, for the sequence currently being built, whether any property row was
                // added. It is reset at the start of each sequence and decides the footer text.
                var sequenceComparison = false;
                // Becomes true if at least one selected sequence of the first site has a name
                // match in the second site. It is computed up front so the table can show a single
                // message and stop before any per-sequence groups are built.
                var sequenceFound = false;

                var OneSequence = FindName("tableSequence") as Table;

                // The counter lets the loop skip the first row group, which holds the table's
                // fixed leading content.
                var counter = 1;

                foreach (TableRowGroup group in OneSequence.RowGroups)
                {
                    if (counter == 1)
                    {
                        counter++;
                        continue;
                    }

                    // Only the rows are removed, so row groups appended by an earlier call remain
                    // in the table as empty groups, and the new groups follow after them.
                    group.Rows.Clear();
                }

                // Names are compared with string equality, so the match is exact and
                // case-sensitive. Unselected sequences of the first site are ignored, while every
                // sequence of the second site counts regardless of its selection.
                foreach (Sequence seq1 in from s in _site1.SortedSequences where s.Is_selected select s)
                {
                    if (_site2.SortedSequences.Any(who => who.Name == seq1.Name))
                        sequenceFound = true;
                }

                // The multi-sequence note is added before the match check. It therefore still
                // appears when no sequence names match and the method returns at the next step.
                if (_site1.Is_multi_sequence_enabled != _site2.Is_multi_sequence_enabled)
                {
                    var trg = new TableRowGroup
                    {
                        Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush
                    };

                    var row = new TableRow();

                    // The three runs form one paragraph separated by line breaks: a bold title,
                    // then the first site's Yes/No in red and the second site's in blue, both on
                    // yellow.
                    var p = new Paragraph();

                    p.Inlines.Add(new Run("Multiple Sequence Analysis: \n") { FontWeight = FontWeights.Bold });
                    p.Inlines.Add(new Run(_site1.Name + ": " + (_site1.Is_multi_sequence_enabled ? "Yes" : "No") + "\n") { Background = Brushes.Yellow, Foreground = Brushes.Red });
                    p.Inlines.Add(new Run(_site2.Name + ": " + (_site2.Is_multi_sequence_enabled ? "Yes" : "No")) { Background = Brushes.Yellow, Foreground = Brushes.Blue });

                    p.Padding = new Thickness(5, 0, 0, 0);

                    TableCell cell = new TableCell(p);
                    // Spanning every column keeps the note as a single full-width line whatever
                    // the table's column count.
                    cell.ColumnSpan = OneSequence.Columns.Count;

                    row.Cells.Add(cell);
                    trg.Rows.Add(row);

                    OneSequence.RowGroups.Add(trg);
                }

                // Example: the first site has selected sequences "AM" and "PM" and the second has
                // only "OFF". No name matches, so only this message (plus any multi-sequence note)
                // is added and no per-sequence groups are built.
                if (sequenceFound == false)
                {
                    var newRow = new TableRowGroup {Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush };
                    newRow.Rows.Add(new TableRow());
                    newRow.Rows[0].Cells.Add(new TableCell(
                        new Paragraph(
                            new Run(
                                "Both Sites do not have a Sequence with the same Name for Input Comparison")))
                    {
                        // This message spans a fixed three columns, matching the label, site one
                        // and site two cells built for each sequence below.
                        ColumnSpan = 3,
                        TextAlignment = TextAlignment.Center
                    });
                    OneSequence.RowGroups.Add(newRow);
                    return;
                }

                // Sequences are visited in the first site's SortedSequences order, so the report
                // follows that site's ordering, not the second site's.
                foreach (Sequence seq1 in from s in _site1.SortedSequences where s.Is_selected select s)
                {
                    if (!_site2.SortedSequences.Any(who => who.Name == seq1.Name))
                        continue;

                    // Reset per sequence so one sequence with rows does not hide "No Difference"
                    // for the next.
                    sequenceComparison = false;

                    // If the second site holds several sequences with this name, only the first
                    // one found is compared. The Any check above guarantees this is not null.
                    var seq2 = _site2.SortedSequences.FirstOrDefault(who => who.Name == seq1.Name);

                    // The footer group is created now with a placeholder cell but added to the
                    // table last, after the header and body groups, once sequenceComparison is
                    // known.
                    var newRow = new TableRowGroup { Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush };
                    newRow.Rows.Add(new TableRow());
                    newRow.Rows[0].Cells.Add(new TableCell());

                    // trg collects the column-title row and every property row that is kept for
                    // this sequence.
                    var trg = new TableRowGroup();
                    var trgHeader = new TableRowGroup { Background = TryFindResource("outputReportBrushTableHeaderForeground") as Brush };


                    #region Table Header
                    // The title row gives the sequence name in one cell spanning all columns.
                    var newTableRow = new TableRow();

                    {
                        var rP = new Paragraph();

                        rP.Inlines.Add(new Run("Sequence:     ") { FontWeight = FontWeights.Bold });
                        rP.Inlines.Add(new Run(seq1.Name));

                        rP.Padding = new Thickness(5, 0, 0, 0);

                        TableCell headerCell = new TableCell(rP);
                        headerCell.ColumnSpan = OneSequence.Columns.Count;


                        newTableRow.Cells.Add(headerCell);
                        trgHeader.Rows.Add(newTableRow);
                    }

                    // Three cells: the vertical-header label, then the first and second site
                    // names. This fixes the three-column layout used by every property row below.
                    var headerTableRow = new TableRow();
                    {
                        var p = new Paragraph { Style = TryFindResource("styleParagraphVerticalHeader") as Style };
                        var r = new Run(TryFindResource("reportSiteUpperCase") as string);

                        p.Inlines.Add(r);

                        TableCell tableCell = new TableCell(p);
                        headerTableRow.Cells.Add(tableCell);
                    }

                    {
                        var p = new Paragraph();
                        var r = new Run(_site1.Name);

                        p.Inlines.Add(r);

                        var tableCell = new TableCell(p)
                        {
                            Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                            Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                        };

                        headerTableRow.Cells.Add(tableCell);
                    }

                    {
                        var p = new Paragraph();
                        var r = new Run(_site2.Name);

                        p.Inlines.Add(r);

                        var tableCell = new TableCell(p)
                        {
                            Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                            Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                        };

                        headerTableRow.Cells.Add(tableCell);
                    }

                    // The column-title row is always added, even when no property row follows. The
                    // footer's "No Difference" then appears under bare headers.
                    trg.Rows.Add(headerTableRow);

                    #endregion Table Header 

                    var unitsS = TryFindResource("reportUnitSec") as string;
                    var row = new TableRow();
                    // Each property row follows the same pattern: a label cell styled as a
                    // vertical header, then CreateRowWithProperties is given the two objects, the
                    // row and a property name, optionally followed by '|' and a resource key. The
                    // row joins the body only when the call returns true, and that also marks the
                    // sequence as differing.
                    var cell = createValueCell(TryFindResource("reportInputSequenceSignalAnalysisMethod") as string);
                    {
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }

                    // This row reads the analysis method from the two sites, not from the
                    // sequences, so the same site-level comparison is repeated under every matched
                    // sequence.
                    if (CreateRowWithProperties(_site1, _site2, row, row, "Signal_analysis_method|dialogtextIntersectionSignalControl"))
                    {
                        sequenceComparison = true;
                        trg.Rows.Add(row);
                    }

                    row = new TableRow();
                    cell = createValueCell(TryFindResource("reportInputSequenceCycleTimeOption") as string);
                    {
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }

                    // Only when the cycle time option row is not kept are detail rows built. Those
                    // rows follow seq2's option value.
                    if (CreateRowWithProperties(seq1, seq2, row, row, "Cycle_time_option|dialogtextSequenceDataCycleTimeOption"))
                    {
                        sequenceComparison = true;
                        trg.Rows.Add(row);
                    }
                    else
                    {
                        // Cases 0, 1, 2 and 4 each add their own rows; any other option value adds
                        // no detail rows. Example: both sequences use option 2, the option row is
                        // not kept, so only the user-given cycle time row is tried.
                        switch (seq2.Cycle_time_option)
                        {
                            case 0:
                                row = new TableRow();
                                cell = createValueCell(TryFindResource("reportInputSequenceMaxCycleTime") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Practical_max_cycle_time"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }

                                row = new TableRow();
                                // This label is built with left alignment and the superscript
                                // option, unlike the other labels, which use the defaults of
                                // createValueCell.
                                cell = createValueCell(TryFindResource("numericdataitem_cycle_rounding") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Practical_cycle_rounding"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }
                                break;

                            case 1:
                                row = new TableRow();
                                cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                // A sequence is passed only when its Optimum_cycle_time_lower_user
                                // flag is set; otherwise null goes in its place. Example: flag
                                // true for seq1 and false for seq2 gives (seq1, null).
                                if (CreateRowWithProperties(seq1.Optimum_cycle_time_lower_user ? seq1 : null, seq2.Optimum_cycle_time_lower_user ? seq2 : null, row, row, "Optimum_cycle_time_lower"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }

                                row = new TableRow();
                                cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Optimum_cycle_time_upper"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }

                                row = new TableRow();
                                cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Optimum_cycle_time_increment"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }
                                break;

                            case 2:
                                row = new TableRow();
                                cell = createValueCell(TryFindResource("numericdataitem_cycle_time_user_given") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Usergiven_cycle_time"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }
                                break;

                            // Option 4 reuses the optimum cycle time lower, upper and increment
                            // labels, but the values compared are the max green percent
                            // properties.
                            case 4:
                                row = new TableRow();
                                cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Optimum_max_green_percent_lower"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }

                                row = new TableRow();
                                cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Optimum_max_green_percent_upper"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }

                                row = new TableRow();
                                cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string);
                                {
                                    cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                                    row.Cells.Add(cell);
                                }

                                if (CreateRowWithProperties(seq1, seq2, row, row, "Optimum_max_green_percent_increment"))
                                {
                                    sequenceComparison = true;
                                    trg.Rows.Add(row);
                                }
                                break;
                        }
                    }

                    // From here the rows are built for every matched sequence, whatever its cycle
                    // time option.
                    row = new TableRow();
                    cell = createValueCell(TryFindResource("reportInputSequenceIncludeLaneBlockageEffects_site") as string);
                    {
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }

                    if (CreateRowWithProperties(seq1, seq2, row, row, "Lane_blockage_effect_option|boolTextYesNo"))
                    {
                        sequenceComparison = true;
                        trg.Rows.Add(row);
                    }

                    row = new TableRow();
                    cell = createValueCell(TryFindResource("reportInputSequenceGreenSplitPriority") as string);
                    {
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }

                    if (CreateRowWithProperties(seq1, seq2, row, row, "Green_split_priority_option|dialogtextSequenceDataGreenSplitPriority"))
                    {
                        sequenceComparison = true;
                        trg.Rows.Add(row);
                    }

                    row = new TableRow();
                    // The label is the two resources joined by " - "; string.Concat takes them as
                    // objects, so the lookup results are not cast to string.
                    cell = createValueCell(string.Concat(TryFindResource("dialogtextSequenceDataEDZL"), " - ", TryFindResource("dialogtextSequenceDataMajorMovement")));
                    {
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }

                    if (CreateRowWithProperties(seq1, seq2, row, row, "Eff_det_zone_len_major_mov"))
                    {
                        sequenceComparison = true;
                        trg.Rows.Add(row);
                    }

                    row = new TableRow();
                    cell = createValueCell(string.Concat(TryFindResource("dialogtextSequenceDataEDZL"), " - ", TryFindResource("dialogtextSequenceDataMinorMovement")));
                    {
                        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                        row.Cells.Add(cell);
                    }

                    if (CreateRowWithProperties(seq1, seq2, row, row, "Eff_det_zone_len_minor_mov"))
                    {
                        sequenceComparison = true;
                        trg.Rows.Add(row);
                    }

                    // The four actuated rows (max green and gap for the major and minor movements)
                    // are only built when both sites use the Actuated analysis method. If only one
                    // does, they are skipped entirely rather than shown as differing.
                    if (_site1.Signal_analysis_method == AlroVex.SI.Resources.enumSISignalAnalysisMethods.Actuated && _site2.Signal_analysis_method == AlroVex.SI.Resources.enumSISignalAnalysisMethods.Actuated)
                    {
                        row = new TableRow();
                        cell = createValueCell(string.Concat(TryFindResource("dialogtextSequenceDataMaximumGreenTime"), " - ", TryFindResource("dialogtextSequenceDataMajorMovement")));
                        {
                            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                            row.Cells.Add(cell);
                        }

                        if (CreateRowWithProperties(seq1, seq2, row, row, "Actuated_max_green_major_mov"))
                        {
                            sequenceComparison = true;
                            trg.Rows.Add(row);
                        }

                        row = new TableRow();
                        cell = createValueCell(string.Concat(TryFindResource("dialogtextSequenceDataMaximumGreenTime"), " - ", TryFindResource("dialogtextSequenceDataMinorMovement")));
                        {
                            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                            row.Cells.Add(cell);
                        }

                        if (CreateRowWithProperties(seq1, seq2, row, row, "Actuated_max_green_minor_mov"))
                        {
                            sequenceComparison = true;
                            trg.Rows.Add(row);
                        }

                        row = new TableRow();
                        cell = createValueCell(string.Concat(TryFindResource("dialogtextSequenceDataGapSetting"), " - ", TryFindResource("dialogtextSequenceDataMajorMovement")));
                        {
                            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                            row.Cells.Add(cell);
                        }

                        if (CreateRowWithProperties(seq1, seq2, row, row, "Actuated_gap_major_mov"))
                        {
                            sequenceComparison = true;
                            trg.Rows.Add(row);
                        }

                        row = new TableRow();
                        cell = createValueCell(string.Concat(TryFindResource("dialogtextSequenceDataGapSetting"), " - ", TryFindResource("dialogtextSequenceDataMinorMovement")));
                        {
                            cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                            row.Cells.Add(cell);
                        }

                        if (CreateRowWithProperties(seq1, seq2, row, row, "Actuated_gap_minor_mov"))
                        {
                            sequenceComparison = true;
                            trg.Rows.Add(row);
                        }
                    }

                    // The order header, body, footer is what places each sequence's title above
                    // its rows and its summary below them.
                    OneSequence.RowGroups.Add(trgHeader);

                    OneSequence.RowGroups.Add(trg);

                    // The placeholder cell is swapped for the summary. The cell is empty when any
                    // property row was kept and reads "No Difference" otherwise.
                    newRow.Rows[0].Cells.Clear();
                    newRow.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run(sequenceComparison ? "" : "No Difference")))
                    {
                        ColumnSpan = 3,
                        TextAlignment = TextAlignment.Center
                    });

                    OneSequence.RowGroups.Add(newRow);
                }
            }
            else
            {
                // For sites that are not both signalised, every row group after the fixed leading
                // group is dropped before adding the note.
                while ((FindName("tableSequence") as Table).RowGroups.Count > 1)
                {
                    (FindName("tableSequence") as Table).RowGroups.RemoveAt((FindName("tableSequence") as Table).RowGroups.Count - 1);
                }

                // The note spans the same three columns as the comparison rows and is the only
                // group added after the leading one in this branch.
                var newRow = new TableRowGroup { Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush };
                newRow.Rows.Add(new TableRow());
                newRow.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Sites")))
                {
                    ColumnSpan = 3,
                    TextAlignment = TextAlignment.Center
                });
                (FindName("tableSequence") as Table).RowGroups.Add(newRow);
            }
        }
    }
}
