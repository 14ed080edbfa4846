/*
 * Fills the flow-document table named "tablePhasing" with a side-by-side comparison of the phasing
 * inputs of two sites, one sequence at a time. If either site is not signalised, or no selected
 * site-1 sequence has a same-named sequence in site 2, the table body is replaced by a single
 * centred message row and the method stops. Otherwise, for each selected site-1 sequence that site
 * 2 also has, four row groups are appended in order: the sequence name, a three-row column header,
 * a pair of site rows for every phase position where a difference was found, and a footer. The
 * table's first row group, the header defined in XAML, is always kept.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.GUIResources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        #region Private Methods
        /// <summary> Creates the Comparison report that is shown in bitmap format </summary>
        private void populatePhasingTable()
        {
            // Both sites must be signalised for the phasing comparison
            if (!_site1.IsSignals || !_site2.IsSignals)
            {
                // Get rid of data Table created in XAML
                while ((FindName("tablePhasing") as Table).RowGroups.Count > 1)
                {
                    (FindName("tablePhasing") as Table).RowGroups.RemoveAt(
                        (FindName("tablePhasing") as Table).RowGroups.Count - 1);
                }

                // The message sits in a new row group holding one row with a single cell, so it
                // can span the table's full width.
                TableRowGroup notApplicableGroup = new();
                notApplicableGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                notApplicableGroup.Rows.Add(new TableRow());
                notApplicableGroup.Rows[0].Cells.Add(new TableCell(
                    new Paragraph(new Run("Data Not Applicable To Both Sites.")))
                {
                    // The column count is read from the table itself, so the message cell stays as
                    // wide as the table even if the XAML changes.
                    ColumnSpan = (FindName("tablePhasing") as Table).Columns.Count,
                    TextAlignment = TextAlignment.Center
                });
                (FindName("tablePhasing") as Table).RowGroups.Add(notApplicableGroup);
                // The table is left holding only its XAML header and the message row.
                return;
            }

            int count = 0;
            bool hasDifferences = false;
            // Set as soon as any selected site-1 sequence has a same-named sequence in site 2; it
            // decides between the message path and the comparison path.
            bool hasMatchingSequence = false;

            Table table = FindName("tablePhasing") as Table;

            // Keeps track of the first header row group for the phasing table
            int firstGroup = 1;
            // A counter starting at 1 skips only the first group in enumeration order. Later
            // groups are emptied of rows but left in the table. Clearing a group's rows does not
            // change the RowGroups collection being enumerated.
            foreach (TableRowGroup group in table.RowGroups)
            {
                // The first row group is the header and keeps its rows
                if (firstGroup != 1)
                {
                    group.Rows.Clear();
                }
                firstGroup++;
            }

            // Check if Site 2 (reference site) has a sequence with the same name as any
            // of the ones selected by the user
            foreach (Sequence seq in _site1.SortedSequences.Where((Sequence s) => { return s.Is_selected; }))
            {
                // Names are matched with string ==, which is exact and case-sensitive, so "AM" and
                // "am" are treated as different sequences.
                if (_site2.SortedSequences.Any(s => s.Name == seq.Name))
                {
                    hasMatchingSequence = true;
                    count++;
                }
            }

            // Creates a new Table Row Group that says that both sites do not have Sequences with the same
            // name in this control
            if (!hasMatchingSequence)
            {
                // This uses the same single full-width cell layout as the non-signalised message,
                // but the stale groups are only emptied here, not removed.
                TableRowGroup noMatchGroup = new();
                noMatchGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                noMatchGroup.Rows.Add(new TableRow());
                noMatchGroup.Rows[0].Cells.Add(new TableCell(
                    new Paragraph(new Run("Both Sites do not have a Sequence with the same Name for Input Comparison")))
                {
                    ColumnSpan = (FindName("tablePhasing") as Table).Columns.Count,
                    TextAlignment = TextAlignment.Center
                });
                table.RowGroups.Add(noMatchGroup);
                return;
            }

            // Check each selected Sequence
            foreach (Sequence seq1 in _site1.SortedSequences.Where((Sequence s) => { return s.Is_selected; }))
            {
                // Check if Site 2 (reference site) has a sequence with the same name as the 
                // one selected by the user
                if (!_site2.SortedSequences.Any(s => s.Name == seq1.Name))
                {
                    // Selected sequences with no site-2 counterpart produce no output at all. The
                    // same name test as the pass above is repeated here, so the two passes always
                    // agree.
                    continue;
                }

                // If so get the sequence and save its reference
                Sequence seq2 = _site2.SortedSequences.FirstOrDefault(s => s.Name == seq1.Name);
                // This is reset for each sequence, so the footer of one sequence never reflects
                // differences found in another.
                hasDifferences = false;

                // Footer row group that shows whether differences were found
                TableRowGroup rowGroupPhases = new();
                rowGroupPhases.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                rowGroupPhases.Rows.Add(new TableRow());
                // The placeholder cell is replaced further down, once the outcome for this
                // sequence is known.
                rowGroupPhases.Rows[0].Cells.Add(new TableCell());

                // Count the number of columns in the table being populated
                int columnCount = (FindName("tablePhasing") as Table).Columns.Count;

                // Create new Table row groups: phase rows, sequence name and header
                TableRowGroup sequenceSitesGroup = new();
                // The three groups are filled separately, but they are only attached to the table
                // at the end, in the order name, header, phase rows.
                TableRowGroup sequenceValuesGroup = new();
                TableRowGroup sequenceHeaderGroup = new();
                sequenceHeaderGroup.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                sequenceHeaderGroup.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                // The header foreground brush is used as the background of the sequence-name band.
                sequenceValuesGroup.Background = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                // Sequence name
                TableRow sequenceName = new();
                Paragraph sequenceNameParagraph = new();
                // A bold label is followed by the sequence name in normal weight.
                sequenceNameParagraph.Inlines.Add(new Run("Sequence:     ") { FontWeight = FontWeights.Bold });
                sequenceNameParagraph.Inlines.Add(new Run(seq1.Name));
                sequenceNameParagraph.Padding = new Thickness(5, 0, 0, 0);
                sequenceName.Cells.Add(new TableCell(sequenceNameParagraph)
                {
                    ColumnSpan = table.Columns.Count
                });
                // The name row spans every column, so it reads as a band above this sequence's
                // header.
                sequenceValuesGroup.Rows.Add(sequenceName);

                // Header row 1
                TableRow row1 = new();
                // The header is eleven columns wide. Site, Name, Variable Phase and Reference
                // Phase span all three header rows. The four timing columns span two rows, so
                // their units land in the third row. The dummy movement heading spans three
                // columns.
                row1.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportSiteUpperCase") as string))
                {
                    TextAlignment = TextAlignment.Left
                })
                {
                    RowSpan = 3,
                    Padding = new Thickness(5, 0, 0, 0)
                });
                row1.Cells.Add(new TableCell(new Paragraph(new Run("Name"))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    RowSpan = 3,
                });
                row1.Cells.Add(new TableCell(new Paragraph(new Run("Variable Phase"))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    RowSpan = 3
                });
                row1.Cells.Add(new TableCell(new Paragraph(new Run("Reference Phase"))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    RowSpan = 3
                });
                row1.Cells.Add(new TableCell(
                    new Paragraph(new Run(TryFindResource("reportInputPhasingPhaseTime") as string)) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                row1.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingPhaseFrequency") as string))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    RowSpan = 2
                });
                row1.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingYellowTime") as string))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    RowSpan = 2
                });
                row1.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingAllRedTime") as string))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    RowSpan = 2
                });
                row1.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDummyMovementParameters") as string))
                {
                    TextAlignment = TextAlignment.Center
                })
                {
                    ColumnSpan = 3
                });
                sequenceHeaderGroup.Rows.Add(row1);

                // Header row 2
                TableRow row3 = new();
                // This second header row has only three cells. The columns held by row spans from
                // the first row are skipped, so these cells fall under the three dummy movement
                // columns.
                row3.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDMSpecified") as string))
                {
                    TextAlignment = TextAlignment.Center
                }));
                row3.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDMMinGreen") as string))
                {
                    TextAlignment = TextAlignment.Center
                }));
                row3.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingDMMaxGreen") as string))
                {
                    TextAlignment = TextAlignment.Center
                }));
                sequenceHeaderGroup.Rows.Add(row3);

                // Header row 3 (units)
                TableRow row4 = new();
                // The third header row gives units. Its seven cells fill the phase time,
                // frequency, yellow and all-red columns plus the three dummy columns, since the
                // first four columns are still spanned.
                row4.Cells.Add(new TableCell(new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_phase_time")))
                {
                    TextAlignment = TextAlignment.Center
                }));
                row4.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Percentage") as string))
                {
                    TextAlignment = TextAlignment.Center
                }));
                row4.Cells.Add(new TableCell(new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_yellow_time")))
                {
                    TextAlignment = TextAlignment.Center
                }));
                row4.Cells.Add(new TableCell(new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_all_red_time")))
                {
                    TextAlignment = TextAlignment.Center
                }));
                // The dummy-specified column is a flag and has no unit, so it gets an empty cell
                // to keep the later cells aligned.
                row4.Cells.Add(new TableCell(new Paragraph(new Run(""))));
                row4.Cells.Add(new TableCell(new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_green_dummy")))
                {
                    TextAlignment = TextAlignment.Center
                }));
                row4.Cells.Add(new TableCell(new Paragraph(new Run(Site.GetNumericDataItemsUnitsString("numericdataitem_maximum_green_dummy")))
                {
                    TextAlignment = TextAlignment.Center
                }));
                sequenceHeaderGroup.Rows.Add(row4);

                // Check each Phase position of the selected Sequence in both sites
                for (int position = 0; position < 20; position++)
                {
                    bool foundDifference = false;

                    Phase phase1 = seq1.SortedPhases.FirstOrDefault(p => p.Position == position);
                    Phase phase2 = seq2.SortedPhases.FirstOrDefault(p => p.Position == position);

                    // Positions missing from both sequences produce no rows. If only one side has
                    // a phase, the other side is passed on as null.
                    if (phase1 == null && phase2 == null)
                    {
                        continue;
                    }

                    // Each compared position yields two rows, one per site, each starting with
                    // that site's name in bold.
                    TableRow siteRow1 = new();
                    TableRow siteRow2 = new();
                    siteRow1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                    siteRow2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                    // A true result from CreateRowWithProperties counts as a difference. The
                    // property lists across these calls run in the same order as the header
                    // columns, from Name through Dummy_maximum_green_time.
                    if (CreateRowWithProperties(phase1, phase2, siteRow1, siteRow2, new[] { "Name", "Is_variable", "IsReferencePhase" }))
                    {
                        foundDifference = true;
                    }
                    // Phase time is compared only for a phase whose sequence has Cycle_time_option
                    // 3. Otherwise that side is passed as null. For example, if only site 1's
                    // sequence uses option 3, phase1 is passed and phase2 becomes null.
                    if (CreateRowWithProperties(phase1 != null && phase1.Sequence.Cycle_time_option == 3 ? phase1 : null, phase2 != null && phase2.Sequence.Cycle_time_option == 3 ? phase2 : null, siteRow1, siteRow2, new[] { "Phase_time" }))
                    {
                        foundDifference = true;
                    }
                    // Frequency is passed only for a phase whose Phase_frequency_user flag is set.
                    if (CreateRowWithProperties(phase1 != null && phase1.Phase_frequency_user ? phase1 : null, phase2 != null && phase2.Phase_frequency_user ? phase2 : null, siteRow1, siteRow2, new[] { "Phase_frequency" }))
                    {
                        foundDifference = true;
                    }
                    if (CreateRowWithProperties(phase1, phase2, siteRow1, siteRow2, new[]
                    {
                        "Yellow_time",
                        "All_red_time",
                        "Has_dummy"
                    }))
                    {
                        foundDifference = true;
                    }
                    // Dummy minimum green needs both Has_dummy and its user flag on that side. The
                    // maximum green check below follows the same rule with its own flag.
                    if (CreateRowWithProperties(phase1 != null && phase1.Has_dummy && phase1.Dummy_minimum_green_time_user ? phase1 : null, phase2 != null && phase2.Has_dummy && phase2.Dummy_minimum_green_time_user ? phase2 : null, siteRow1, siteRow2, new[] { "Dummy_minimum_green_time" }))
                    {
                        foundDifference = true;
                    }
                    if (CreateRowWithProperties(phase1 != null && phase1.Has_dummy && phase1.Dummy_maximum_green_time_user ? phase1 : null, phase2 != null && phase2.Has_dummy && phase2.Dummy_maximum_green_time_user ? phase2 : null, siteRow1, siteRow2, new[] { "Dummy_maximum_green_time" }))
                    {
                        foundDifference = true;
                    }

                    // The two rows are added only when a difference was found at this position, so
                    // positions that match are dropped from the report.
                    if (foundDifference)
                    {
                        hasDifferences = true;
                        sequenceSitesGroup.Rows.Add(siteRow1);
                        sequenceSitesGroup.Rows.Add(siteRow2);
                        TableRow lineRow = new();
                        // A separator row, spanning all columns through createLineCell, follows
                        // each differing pair of rows.
                        lineRow.Cells.Add(createLineCell(columnCount));
                        sequenceSitesGroup.Rows.Add(lineRow);
                    }
                }

                // The placeholder is swapped for one full-width cell. It is left empty when
                // differences are listed, and reads "No Difference" when none were found.
                rowGroupPhases.Rows[0].Cells.Clear();
                rowGroupPhases.Rows[0].Cells.Add(new TableCell(
                    new Paragraph(new Run(hasDifferences ? "" : "No Difference")))
                {
                    ColumnSpan = columnCount,
                    TextAlignment = TextAlignment.Center
                });
                // Left and right padding is applied to the phase rows only, not to the name or
                // header groups.
                applyRowLeftRightPadding(sequenceSitesGroup);
                // The order in which the groups are added fixes the display order: name band,
                // header, phase rows, then footer.
                table.RowGroups.Add(sequenceValuesGroup);
                table.RowGroups.Add(sequenceHeaderGroup);
                table.RowGroups.Add(sequenceSitesGroup);
                table.RowGroups.Add(rowGroupPhases);
            }
        }
        #endregion
    }
}
