/*
 * Builds the sequence-data section of a report that compares two networks, writing into a table
 * declared elsewhere and found by name. For each CCG in the first network that has a same-named
 * CCG in the second, only the first site of each is compared, and each selected sequence there is
 * paired with the same-named sequence in the other site. Each pair gets three fixed rows (CCG
 * names, multiple-sequence flag, sequence names), then property rows that appear only when
 * CreateRowWithProperties returns true, then a footer row. Afterwards a footer row group explains
 * an empty result. The method reads the _Network1 and _Network2 fields and clears its row group
 * first, so running it again rebuilds the section rather than appending to it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
 public partial class NetworkInputComparison : Controls.BaseNetwork2FlowDocument
 {
  #region "Sequence Data"
  /// <summary>
  /// Walks both networks by name matching and fills rowGroupSequenceData with one block of rows per
  /// matching sequence pair. It then sets the table's trailing footer group. Any property row whose
  /// CreateRowWithProperties call returns false is built but never added, so a block can shrink to
  /// its three fixed rows plus a footer.
  /// </summary>
  private void populateSequenceDataTable()
  {
   // different is per sequence pair and decides the pair's footer text. foundSequence and
   // foundEnabledNetworkCCG span the whole run and choose which summary footer, if any, is added
   // at the end.
   Boolean different = false, foundSequence = false, foundEnabledNetworkCCG = false;
   Table table;
   TableRowGroup rowGroup, footerRowGroup;
   NetworkSite enabledNetworkSite1, enabledNetworkSite2;
   TableRow row, headerRow, multiSequenceRow, nameRow, footerRow;
   TableCell cell;

   // Every lookup here uses a name from the markup and is cast with "as". A missing or renamed
   // element leaves null, and the first member access then throws NullReferenceException.
   table = FindName("tableSequence") as Table;
   rowGroup = FindName("rowGroupSequenceData") as TableRowGroup;
   // Clearing first keeps a rerun from adding a second copy of every block.
   rowGroup.Rows.Clear();
   (FindName("runNetwork1Name") as Run).Text = _Network1.Name;
   (FindName("runNetwork2Name") as Run).Text = _Network2.Name;

   // Network 1 drives the comparison. A CCG that exists only in network 2 never produces rows.
   foreach (NetworkCCG networkCCG1 in _Network1.SortedNetworkCCGs)
   {
    Boolean found = false;
    // Matching uses string.Equals, which is case-sensitive and ordinal. If network 2 has several
    // CCGs with this name, only the first in its sorted order is used.
    NetworkCCG networkCCG2 = (from n in _Network2.SortedNetworkCCGs where (n.Name.Equals(networkCCG1.Name)) select n).FirstOrDefault();
    if (networkCCG2 == null)
    {
     // An unmatched CCG adds nothing and does not affect the summary flags.
     continue;
    }

    // This flag is set as soon as one CCG name matches, even if no sequence matches later. That is
    // what separates the two summary messages at the end.
    foundEnabledNetworkCCG = true;
    // Only the first site in sort order is compared on each side. First() throws
    // InvalidOperationException if a matched CCG has no sites.
    enabledNetworkSite1 = networkCCG1.SortedNetworkSites.First();
    enabledNetworkSite2 = networkCCG2.SortedNetworkSites.First();

    // ****************************************************************************
    // Find the matching Sequences
    // ****************************************************************************
    foreach (Sequence sequence in from s in enabledNetworkSite1.SortedSequences where (s.Is_selected) select s)
    {
     // This pass only records whether any selected sequence has a same-named partner. The partner
     // does not need to be selected itself. It sets both the per-CCG found flag and the run-wide
     // foundSequence flag.
     if (enabledNetworkSite2.SortedSequences.Any((Sequence s) => s.Name.Equals(sequence.Name)))
     {
      foundSequence = true;
      found = true;
     }
    }
    // Without a matching pair, the CCG is skipped before any header row is written.
    if (found == false)
    {
     continue;
    }

    // ****************************************************************************
    // ****************************************************************************
    // Walk the hierarchy and find selected Sequences 
    // ****************************************************************************
    // ****************************************************************************
    foreach (Sequence sequence1 in from s in enabledNetworkSite1.SortedSequences where (s.Is_selected) select s)
    {
     // The same filter as the first pass: only selected sequences of site 1 that have a same-named
     // sequence in site 2 produce a block.
     if (enabledNetworkSite2.SortedSequences.Any((Sequence s) => s.Name.Equals(sequence1.Name)) == false)
     {
      continue;
     }
     // If site 2 holds duplicate names, the first one in sorted order is the partner.
     Sequence sequence2 = enabledNetworkSite2.SortedSequences.FirstOrDefault((Sequence s) => s.Name.Equals(sequence1.Name));
     if (sequence1 == null || sequence2 == null)
     {
      continue;
     }

     // Reset for each pair, so one pair's differences never mark the next pair's footer.
     different = false;

     // ========================================================================
     // Network CCG
     // ========================================================================
     headerRow = new TableRow();
     // The three header rows share one style: a white label cell on the header-background brush,
     // then one value cell per network. They are added unconditionally.
     headerRow.Background = System.Windows.Media.Brushes.White;
     cell = createValueCell("Network CCG", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Foreground = System.Windows.Media.Brushes.White;
     cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
     headerRow.Cells.Add(cell);
     cell = createValueCell(networkCCG1.LongName_ForDisplay, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     headerRow.Cells.Add(cell);
     cell = createValueCell(networkCCG2.LongName_ForDisplay, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     headerRow.Cells.Add(cell);
     rowGroup.Rows.Add(headerRow);

     // A mismatch in the multiple-sequence flag counts as a difference, even though its row is
     // shown whether or not the values differ.
     if (networkCCG1.Is_multi_sequence_enabled != networkCCG2.Is_multi_sequence_enabled)
     {
      different = true;
     }

     // ===========================================================================
     // Multiple Sequence Analysis
     // ===========================================================================
     multiSequenceRow = new TableRow();
     multiSequenceRow.Background = System.Windows.Media.Brushes.White;
     cell = createValueCell("Multiple Sequence Analysis", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Foreground = System.Windows.Media.Brushes.White;
     cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
     multiSequenceRow.Cells.Add(cell);
     cell = createValueCell(networkCCG1.Is_multi_sequence_enabled ? "Yes" : "No", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     // On a mismatch, the network 1 value is red on yellow and the network 2 value blue on yellow.
     // For example, Yes against No highlights both cells.
     if (networkCCG1.Is_multi_sequence_enabled != networkCCG2.Is_multi_sequence_enabled)
     {
      cell.Foreground = System.Windows.Media.Brushes.Red;
      cell.Background = System.Windows.Media.Brushes.Yellow;
     }
     multiSequenceRow.Cells.Add(cell);
     cell = createValueCell(networkCCG2.Is_multi_sequence_enabled ? "Yes" : "No", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     if (networkCCG1.Is_multi_sequence_enabled != networkCCG2.Is_multi_sequence_enabled)
     {
      cell.Foreground = System.Windows.Media.Brushes.Blue;
      cell.Background = System.Windows.Media.Brushes.Yellow;
     }
     multiSequenceRow.Cells.Add(cell);
     rowGroup.Rows.Add(multiSequenceRow);

     // ========================================================================
     // Sequence Name
     // ========================================================================
     nameRow = new TableRow();
     nameRow.Background = System.Windows.Media.Brushes.White;
     cell = createValueCell("Sequence Name", System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Foreground = System.Windows.Media.Brushes.White;
     cell.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
     nameRow.Cells.Add(cell);
     cell = createValueCell(sequence1.Name, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     nameRow.Cells.Add(cell);
     cell = createValueCell(sequence2.Name, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     nameRow.Cells.Add(cell);
     rowGroup.Rows.Add(nameRow);

     // ===========================================================================
     // Signal Analysis Method
     // ===========================================================================
     row = new TableRow();
     // Each property row follows the same pattern: a vertical-header label cell first, then the
     // same row passed to CreateRowWithProperties in both row arguments. A true return marks the
     // pair as different and adds the row. The property spec is a property name, sometimes
     // followed by a second bar-separated part that the call handles.
     cell = createValueCell(TryFindResource("reportInputSequenceSignalAnalysisMethod") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     // This comparison reads the CCG objects, not the sequences, so the signal analysis method is
     // repeated in every sequence block of the same CCG.
     if (CreateRowWithProperties(networkCCG1, networkCCG2, row, row, new[] { "Signal_analysis_method|dialogtextIntersectionSignalControl" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }

     // ===========================================================================
     // Current Sequence
     // ===========================================================================
     row = new TableRow();
     cell = createValueCell(TryFindResource("reportInputSequenceCurrentSequence") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Name" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }

     // ===========================================================================
     // Cycle Time Option
     // ===========================================================================
     row = new TableRow();
     cell = createValueCell(TryFindResource("reportInputSequenceCycleTimeOption") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     // If the cycle time options differ, only the option row is shown and the option-specific rows
     // are skipped.
     if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Cycle_time_option|dialogtextSequenceDataCycleTimeOption" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }
     else
     {
      // This branch is reached when the option comparison returned false, and the switch uses
      // sequence1's option value. For example, option 1 on both sides compares the optimum lower,
      // upper and increment values. Options 3 and any value other than 0 through 4 add no further
      // rows.
      switch (sequence1.Cycle_time_option)
      {
       case 0:
        row = new TableRow();
        cell = createValueCell(TryFindResource("reportInputSequenceMaxCycleTime") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Practical_max_cycle_time" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        row = new TableRow();
        cell = createValueCell(TryFindResource("numericdataitem_cycle_rounding") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Practical_cycle_rounding" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        break;
       case 1:
        // ---------------------------------------------------------------------------
        // Optimum Cycle Time 
        // ---------------------------------------------------------------------------
        row = new TableRow();
        cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        // A side whose lower bound is not user-set is passed as null instead of the sequence. The
        // comparison of Optimum_cycle_time_lower is then driven by those user flags as well as the
        // stored values.
        if (CreateRowWithProperties(sequence1.Optimum_cycle_time_lower_user ? sequence1 : null, sequence2.Optimum_cycle_time_lower_user ? sequence2 : null, row, row, new[] { "Optimum_cycle_time_lower" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        row = new TableRow();
        cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Optimum_cycle_time_upper" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        row = new TableRow();
        cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Optimum_cycle_time_increment" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        break;
       case 2:
        row = new TableRow();
        cell = createValueCell(TryFindResource("numericdataitem_cycle_time_user_given") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Usergiven_cycle_time" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        break;
       case 3:
        break;
       case 4:
        // ---------------------------------------------------------------------------
        // Max Green Time 
        // ---------------------------------------------------------------------------
        row = new TableRow();
        // Option 4 compares the maximum green percent bounds but reuses the lower, upper and
        // increment labels from option 1.
        cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Optimum_max_green_percent_lower" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        row = new TableRow();
        cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Optimum_max_green_percent_upper" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        row = new TableRow();
        cell = createValueCell(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
        cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
        row.Cells.Add(cell);
        if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Optimum_max_green_percent_increment" }))
        {
         different = true;
         rowGroup.Rows.Add(row);
        }
        break;
       default:
        break;
      }
     }

     // ===========================================================================
     // Lane Blockage Effects
     // ===========================================================================
     row = new TableRow();
     // The rows from here down to the detection zone lengths are compared for every pair, whatever
     // the cycle time option.
     cell = createValueCell(TryFindResource("reportInputSequenceIncludeLaneBlockageEffects") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Lane_blockage_effect_option|boolTextYesNo" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }

     // ===========================================================================
     // Green Split Priority
     // ===========================================================================
     row = new TableRow();
     cell = createValueCell(TryFindResource("reportInputSequenceGreenSplitPriority") as String, System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Green_split_priority_option|dialogtextSequenceDataGreenSplitPriority" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }

     // ===========================================================================
     // Effective Detection Zone Length
     // ===========================================================================
     row = new TableRow();
     // The two resources are joined with a separator. If the second lookup returns null, string
     // concatenation treats it as empty, and the label ends with the separator.
     cell = createValueCell(TryFindResource("dialogtextSequenceDataEDZL") as String + " - " + TryFindResource("dialogtextSequenceDataMajorMovement"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Eff_det_zone_len_major_mov" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }

     row = new TableRow();
     cell = createValueCell(TryFindResource("dialogtextSequenceDataEDZL") as String + " - " + TryFindResource("dialogtextSequenceDataMinorMovement"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
     cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
     row.Cells.Add(cell);
     if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Eff_det_zone_len_minor_mov" }))
     {
      different = true;
      rowGroup.Rows.Add(row);
     }

     // ===========================================================================
     // Actuated Maximum Green Time and Gap Setting
     // ===========================================================================
     if (networkCCG1.Signal_analysis_method == enumSISignalAnalysisMethods.dtSadSActuatedDiagramWithUserSpecifiedMaximumGreenTimes
      && networkCCG2.Signal_analysis_method == enumSISignalAnalysisMethods.dtSadSActuatedDiagramWithUserSpecifiedMaximumGreenTimes)
     {
      row = new TableRow();
      cell = createValueCell(TryFindResource("dialogtextSequenceDataMaximumGreenTime") as String + " - " + TryFindResource("dialogtextSequenceDataMajorMovement"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
      cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
      row.Cells.Add(cell);
      if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Actuated_max_green_major_mov" }))
      {
       different = true;
       rowGroup.Rows.Add(row);
      }

      row = new TableRow();
      cell = createValueCell(TryFindResource("dialogtextSequenceDataMaximumGreenTime") as String + " - " + TryFindResource("dialogtextSequenceDataMinorMovement"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
      cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
      row.Cells.Add(cell);
      if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Actuated_max_green_minor_mov" }))
      {
       different = true;
       rowGroup.Rows.Add(row);
      }

      row = new TableRow();
      cell = createValueCell(TryFindResource("dialogtextSequenceDataGapSetting") as String + " - " + TryFindResource("dialogtextSequenceDataMajorMovement"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
      cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
      row.Cells.Add(cell);
      if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Actuated_gap_major_mov" }))
      {
       different = true;
       rowGroup.Rows.Add(row);
      }

      row = new TableRow();
      cell = createValueCell(TryFindResource("dialogtextSequenceDataGapSetting") as String + " - " + TryFindResource("dialogtextSequenceDataMinorMovement"), System.Windows.TextAlignment.Left, enumSITableCellSuperscript.Superscript);
      cell.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
      row.Cells.Add(cell);
      if (CreateRowWithProperties(sequence1, sequence2, row, row, new[] { "Actuated_gap_minor_mov" }))
      {
       different = true;
       rowGroup.Rows.Add(row);
      }
     }

     // ---------------------------------------------------------------------------
     footerRow = new TableRow();
     // The footer row spans the three columns. It is blank when any difference was recorded for
     // this pair and reads "No Difference" otherwise.
     footerRow.Cells.Add(new TableCell(new Paragraph(new Run(different ? "" : "No Difference"))) { ColumnSpan = 3, TextAlignment = System.Windows.TextAlignment.Center });
     footerRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
     rowGroup.Rows.Add(footerRow);
    }
   }

   // Padding is applied once, after every block is in place, so it covers all rows added above.
   applyRowLeftRightPadding(rowGroup);

   // When the table holds four row groups, the last one is dropped before a new footer group may
   // be added. This keeps a rerun that previously added a footer group from stacking a second one.
   if (table.RowGroups.Count == 4)
   {
    table.RowGroups.RemoveAt(table.RowGroups.Count - 1);
   }

   // The footer group is always built with one empty row. It is attached only in the two cases
   // below, and is otherwise discarded, leaving the table without a trailing footer group.
   footerRowGroup = new TableRowGroup();
   footerRowGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
   footerRowGroup.Rows.Add(new TableRow());

   // No CCG name matched at all. This message takes priority and the method returns, because
   // foundSequence must also be false here.
   if (foundEnabledNetworkCCG == false)
   {
    footerRowGroup.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Networks"))) { ColumnSpan = 3, TextAlignment = System.Windows.TextAlignment.Center });
    table.RowGroups.Add(footerRowGroup);
    return;
   }

   // At least one CCG matched, but none of those CCGs had a selected sequence whose name also
   // exists in the other network's first site.
   if (foundSequence == false)
   {
    footerRowGroup.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Both Networks do not have a Sequence with the same Name in a CCG"))) { ColumnSpan = 3, TextAlignment = System.Windows.TextAlignment.Center });
    table.RowGroups.Add(footerRowGroup);
   }
  }
  #endregion

 }
}
