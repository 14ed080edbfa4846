/*
 * Builds the phase-movement section of the network input report as WPF flow-document row groups.
 * It walks each CCG, then the selected sequences and their sites, then each site's phases. Every
 * phase lists which vehicle and pedestrian movements run, one column per leg orientation. Three
 * flags are set while cells are filled, and afterwards they decide which numbered footnotes appear
 * under the table.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.TabItems.Network;

public partial class NetworkInputTabItem : NetworkBasedTabItem
{
    private void populatePhaseMovementTable()
    {
        // These flags are shared by every CCG, site and phase in the run, so a footnote is shown
        // once if any cell anywhere used its marker.
        bool terminatingUsed = false;
        bool undetectedUsed = false;
        bool redArrowDropOffUsed = false;

        // The table comes from the named element in the tab's markup, and the whole method writes
        // into it.
        var tablePhaseMovement = this.FindName("tablePhaseMovement") as Table;

        // Keep the header row group, clear all others
        int rowGroupNumber = 1;
        // Groups after the first are emptied in place, not removed, so the header rows in the
        // first group survive a repeated call. New groups are appended after these.
        foreach (var rowGroup in tablePhaseMovement.RowGroups)
        {
            if (rowGroupNumber != 1)
                rowGroup.Rows.Clear();
            rowGroupNumber++;
        }

        // The footer is a single row holding one empty cell. It only carries the footer background
        // and is appended after every CCG has been written.
        var tableRowGroupFooter = new TableRowGroup { Background = this.TryFindResource("outputReportBrushTableFooterBackground") as Brush };
        tableRowGroupFooter.Rows.Add(new TableRow());
        tableRowGroupFooter.Rows[0].Cells.Add(new TableCell()); // Dummy cell
        // Read once and used for the site-name row span below, so site rows stretch across every
        // column of this table.
        int numberOfColumns = tablePhaseMovement.Columns.Count;

        foreach (var networkCCG in Network.SortedNetworkCCGs)
        {
            var tableRowGroup = new TableRowGroup { Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
            var tableRow = new TableRow();
            // The CCG title is formatted from a resource string, with the CCG id and name as
            // arguments, and is shown bold in a cell spanning the full row.
            var tableCell = new TableCell(new Paragraph(new Run(string.Format(this.TryFindResource("reportInputPhasingAndTimingCCG") as string, networkCCG.NetworkCCGID, networkCCG.Name))) { Padding = new Thickness(5, 0, 0, 0) }) { ColumnSpan = tablePhasing.Columns.Count, FontWeight = FontWeights.Bold };
            tableRow.Cells.Add(tableCell);
            tableRow.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
            tableRowGroup.Rows.Add(tableRow);
            tablePhaseMovement.RowGroups.Add(tableRowGroup);

            // Reset for each CCG, so the first selected sequence of every CCG gets its own header.
            var previousSequenceName = "";
            // Only selected sequences are shown, ordered by Position and then by site id. A header
            // is added only when the name differs from the previous sequence, so one sequence
            // spread over several sites gets a single header. The same name reappearing after a
            // different one gets a second header.
            foreach (var sequence in networkCCG.Sequences.Where(s => s.Is_selected == true).OrderBy(s => s.Position).ThenBy(s => s.Site.Site_id))
            {
                // When the sequence changes, add a sequence header
                if (previousSequenceName != sequence.Name)
                {
                    TableRowGroup tableRowGroupSeq = new TableRowGroup();
                    tableRowGroup.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    var tableRowSeq = new TableRow();

                    var paragraphSeq = new Paragraph(new Run("Sequence: " + sequence.Name)) { Padding = new Thickness(5, 0, 0, 0) };
                    var tableCellSeq = new TableCell(paragraphSeq) { ColumnSpan = tablePhasing.Columns.Count, FontWeight = FontWeights.Bold };
                    tableRowSeq.Cells.Add(tableCellSeq);
                    tableRowSeq.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                    tableRowGroupSeq.Rows.Add(tableRowSeq);

                    tablePhaseMovement.RowGroups.Add(tableRowGroupSeq);
                    previousSequenceName = sequence.Name;
                }

                var networkSite = sequence.Site;

                // Each site gets three groups, filled separately and added in order at the end of
                // the loop body: the site name, a two-row column header, and the phase rows.
                TableRowGroup tableRowGroupSite = new TableRowGroup();
                TableRowGroup tableRowGroupHeader = new TableRowGroup();
                // tableRowGroupPhase is the container for this site's phases
                var tableRowGroupPhase = new TableRowGroup();
                tableRowGroupHeader.Background = this.TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                tableRowGroupHeader.Foreground = this.TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                // put Site stuff in rowGroupSite
                var tableRow1 = new TableRow();
                var tableCell1 = new TableCell(createSiteLongNameTable(networkSite)) { ColumnSpan = numberOfColumns };
                tableRow1.Cells.Add(tableCell1);

                tableRowGroupSite.Rows.Add(tableRow1);

                // put column headings in rowGroupHeader
                tableRow1 = new TableRow();
                Paragraph paragraph = new Paragraph(new Run("Movement Class")) { TextAlignment = TextAlignment.Left };
                // RowSpan 2 lets the "Movement Class" heading cover both header rows. The second
                // row therefore holds only the eight orientation headings beneath the 8-column
                // "run in phase" heading, giving nine columns in all.
                tableCell1 = new TableCell(paragraph) { RowSpan = 2, Padding = new Thickness(5, 10, 0, 0) };

                paragraph = new Paragraph(new Run(this.TryFindResource("reportInputPhasingMovRunInPhase") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell2 = new TableCell(paragraph) { ColumnSpan = 8 };

                tableRow1.Cells.Add(tableCell1);
                tableRow1.Cells.Add(tableCell2);

                tableRowGroupHeader.Rows.Add(tableRow1);

                tableRow1 = new TableRow();
                // The resource keys 0 to 7 label the eight orientation columns. Their order must
                // match the origin index used by the cell loops below.
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_0") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell3 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_1") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell4 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_2") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell5 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_3") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell6 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_4") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell7 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_5") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell8 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_6") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell9 = new TableCell(paragraph);
                paragraph = new Paragraph(new Run(this.TryFindResource("enumLegOrientationsShort_7") as string)) { TextAlignment = TextAlignment.Center };
                var tableCell10 = new TableCell(paragraph);

                tableRow1.Cells.Add(tableCell3);
                tableRow1.Cells.Add(tableCell4);
                tableRow1.Cells.Add(tableCell5);
                tableRow1.Cells.Add(tableCell6);
                tableRow1.Cells.Add(tableCell7);
                tableRow1.Cells.Add(tableCell8);
                tableRow1.Cells.Add(tableCell9);
                tableRow1.Cells.Add(tableCell10);

                tableRowGroupHeader.Rows.Add(tableRow1);

                // fill rowGroupPhase...
                foreach (var phase in sequence.SortedPhases)
                {
                    // first row is phase row
                    TableRow tableRowPhase = new TableRow();
                    // Each phase opens with one full-width row, styled as a leg cell, that carries
                    // the phase's long-name table.
                    TableCell tableCellPhase = new TableCell(createPhaseLongNameTable(phase)) { ColumnSpan = tablePhaseMovement.Columns.Count, Style = this.TryFindResource("outputReportStyleTableCellLeg") as Style };
                    tableRowPhase.Cells.Add(tableCellPhase);
                    tableRowGroupPhase.Rows.Add(tableRowPhase);

                    // fill vehicle Movements FIRST
                    foreach (var movementClass in networkSite.IncludedMovementClasses)
                    {
                        var tableRow2 = new TableRow();
                        var paragraph2 = new Paragraph();
                        paragraph2.Inlines.Add(movementClass.LongName_ForDisplay);
                        // Every cell in the row, label cell included, ends with an empty
                        // superscript run.
                        paragraph2.Inlines.Add(createSuperscriptRun(""));
                        paragraph2.TextAlignment = TextAlignment.Left;
                        var tableCell11 = new TableCell(paragraph2);
                        tableRow2.Cells.Add(tableCell11);

                        // Column index equals origin, so the cell under orientation heading n
                        // lists the movements whose LocalOriginForSorting is n, sorted by
                        // destination. For example, two movements from origin 2 to destinations 5
                        // and 3 appear in column 2 as the destination-3 one followed by the
                        // destination-5 one.
                        for (int origin = 0; origin < 8; origin++)
                        {
                            paragraph = new Paragraph();
                            // loop for vehicle movements of this origin sorted by destination
                            foreach (var phasemovement_vehicle in phase.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Movement_class == movementClass && phVeh.LocalOriginForSorting == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting))
                            {
                                // The OD names of one cell are added one after another with no
                                // separator. Each name is followed directly by its superscript
                                // markers.
                                paragraph.Inlines.Add(phasemovement_vehicle.MovementVehOD.ODMovName);
                                if (phasemovement_vehicle.Terminates)
                                {
                                    // The superscript digits 1, 2 and 3 match the footnote numbers
                                    // written at the end of the method, and setting the flag makes
                                    // that footnote appear.
                                    paragraph.Inlines.Add(createSuperscriptRun("1"));
                                    terminatingUsed = true;
                                }
                                if (phasemovement_vehicle.Undetected)
                                {
                                    paragraph.Inlines.Add(createSuperscriptRun("2"));
                                    undetectedUsed = true;
                                }
                                if (phasemovement_vehicle.Is_red_arrow_drop_off_enabled)
                                {
                                    paragraph.Inlines.Add(createSuperscriptRun("3"));
                                    // The drop-off time follows marker 3 as a second superscript.
                                    // A Red_arrow_drop_off of 5 renders as "3" then "(5 sec)".
                                    paragraph.Inlines.Add(createSuperscriptRun("(" + phasemovement_vehicle.Red_arrow_drop_off.ToString() + " sec)"));
                                    redArrowDropOffUsed = true;
                                }
                            }

                            // This check comes before the trailing empty superscript is added, so
                            // a count of zero means no movement matched. The cell then shows the
                            // N/A text.
                            if (paragraph.Inlines.Count == 0)
                                paragraph.Inlines.Add(new Run(_valueNAStr));

                            paragraph.Inlines.Add(createSuperscriptRun(""));
                            paragraph.TextAlignment = TextAlignment.Center;
                            tableRow2.Cells.Add(new TableCell(paragraph));
                        }

                        tableRowGroupPhase.Rows.Add(tableRow2);
                    }

                    // fill Pedestrian movements LAST
                    var tableRowPed = new TableRow();
                    Paragraph paragraphPed = new Paragraph();
                    paragraphPed.Inlines.Add("Pedestrians");
                    paragraphPed.Inlines.Add(createSuperscriptRun(""));
                    paragraphPed.TextAlignment = TextAlignment.Left;
                    TableCell tableCell23 = new TableCell(paragraphPed);
                    tableRowPed.Cells.Add(tableCell23);

                    // As with vehicles, the column index is the origin. Movement_ped_origin is
                    // cast to int to compare with it.
                    for (int pedOrigin = 0; pedOrigin < 8; pedOrigin++)
                    {
                        paragraphPed = new Paragraph();
                        // Pedestrian movements of this origin, but the diagonal crossing (type 4),
                        // which gets its own row below, ordered by Display_id.
                        foreach (var phasemovement_ped in phase.CurrentVersionPhaseMovementPeds.Where(phPed => (int)phPed.Movement_ped_origin == pedOrigin && phPed.Movement_ped_type != 4).OrderBy(phPed => phPed.MovementPed.Display_id))
                        {
                            // Non-running pedestrian movements are skipped, so they add no id, no
                            // comma and no marker.
                            if (!phasemovement_ped.Running)
                                continue;

                            // Any inline already present, whether an earlier id or its
                            // superscripts, means this id is not first and gets a leading comma.
                            // Two running ids A and B with B terminating render as "A", ",B", then
                            // "1".
                            if (paragraphPed.Inlines.Count > 0)
                                paragraphPed.Inlines.Add(new Run("," + phasemovement_ped.MovementPed.Display_id));
                            else
                                paragraphPed.Inlines.Add(new Run(phasemovement_ped.MovementPed.Display_id));

                            if (phasemovement_ped.Terminates)
                            {
                                paragraphPed.Inlines.Add(createSuperscriptRun("1"));
                                terminatingUsed = true;
                            }
                            if (phasemovement_ped.Undetected)
                            {
                                paragraphPed.Inlines.Add(createSuperscriptRun("2"));
                                undetectedUsed = true;
                            }
                        }

                        // An origin with no running pedestrian movement shows the N/A text, the
                        // same as an empty vehicle cell.
                        if (paragraphPed.Inlines.Count == 0)
                            paragraphPed.Inlines.Add(new Run(_valueNAStr));

                        paragraphPed.Inlines.Add(createSuperscriptRun(""));
                        paragraphPed.TextAlignment = TextAlignment.Center;
                        tableRowPed.Cells.Add(new TableCell(paragraphPed));
                    }

                    tableRowGroupPhase.Rows.Add(tableRowPed);

                    // Diagonal crossing
                    var onOffContinuousWalkPhasemovementPed = phase.CurrentVersionPhaseMovementPeds.FirstOrDefault(i => i.Movement_ped_type == 4);
                    // These continue statements only skip the diagonal row, because it is the last
                    // step for the phase; the next phase proceeds normally.
                    if (onOffContinuousWalkPhasemovementPed == null)
                        continue;

                    if (!onOffContinuousWalkPhasemovementPed.IsMovementPedExisting)
                        continue;

                    // A row is added only when the crossing runs. A non-running crossing adds
                    // nothing rather than a "not running" row.
                    if (onOffContinuousWalkPhasemovementPed.Running)
                    {
                        var tableRowDiagonal = new TableRow();
                        // The diagonal row has a single left-aligned cell, with no origin columns.
                        tableRowDiagonal.Cells.Add(createValueCell("(Diagonal Crossing: Running)", TextAlignment.Left));
                        tableRowGroupPhase.Rows.Add(tableRowDiagonal);
                    }
                }

                // The groups are added only after the phase loop, so each site's name, header and
                // phases stay together and in that order after any sequence header added earlier.
                tablePhaseMovement.RowGroups.Add(tableRowGroupSite);
                tablePhaseMovement.RowGroups.Add(tableRowGroupHeader);
                tablePhaseMovement.RowGroups.Add(tableRowGroupPhase);
                // Padding is applied after the group is filled, so it reaches every phase,
                // vehicle, pedestrian and diagonal row of the site.
                applyRowLeftRightPadding(tableRowGroupPhase);
            }
        }

        // The footer goes after the last CCG.
        tablePhaseMovement.RowGroups.Add(tableRowGroupFooter);

        // The footnotes live in a separate named row group. It is cleared on each call, so
        // footnotes from an earlier run do not remain when their markers are no longer used.
        var footnoteTableRowGroup = FindName("rowGroupPhasingFootNote") as TableRowGroup;
        footnoteTableRowGroup.Rows.Clear();

        TableRow tableRowFootNote;
        Paragraph paragraphFootNote;

        // Footnotes are added in number order, 1 to 3, and only for markers that were actually
        // emitted, so the footnote list can have gaps, for example 1 and 3 without 2.
        if (terminatingUsed)
        {
            tableRowFootNote = new TableRow();
            tableRowFootNote.Cells.Add(createFootNoteNumCell("1"));
            paragraphFootNote = new Paragraph(new Run(this.TryFindResource("reportInputPhasingFootnote_1") as string)) { TextAlignment = TextAlignment.Left };
            tableRowFootNote.Cells.Add(new TableCell(paragraphFootNote));
            footnoteTableRowGroup.Rows.Add(tableRowFootNote);
        }

        if (undetectedUsed)
        {
            tableRowFootNote = new TableRow();
            tableRowFootNote.Cells.Add(createFootNoteNumCell("2"));
            paragraphFootNote = new Paragraph(new Run(this.TryFindResource("reportInputPhasingFootnote_2") as string)) { TextAlignment = TextAlignment.Left };
            tableRowFootNote.Cells.Add(new TableCell(paragraphFootNote));
            footnoteTableRowGroup.Rows.Add(tableRowFootNote);
        }

        if (redArrowDropOffUsed)
        {
            tableRowFootNote = new TableRow();
            tableRowFootNote.Cells.Add(createFootNoteNumCell("3"));
            paragraphFootNote = new Paragraph(new Run(this.TryFindResource("reportInputPhasingFootnote_3") as string)) { TextAlignment = TextAlignment.Left };
            tableRowFootNote.Cells.Add(new TableCell(paragraphFootNote));
            footnoteTableRowGroup.Rows.Add(tableRowFootNote);
        }
    }
}
