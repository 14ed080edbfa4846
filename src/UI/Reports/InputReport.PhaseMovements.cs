/*
 * Fills the phase-and-movement table of the input report. First it empties the rows of every row
 * group except the first. Then, for each selected sequence of the site in sorted order, it appends
 * three row groups: a sequence title, a two-row header, and a body. The header has a "Movement
 * Class" column and eight leg columns. Under each phase the body holds a phase name row, one row
 * per included movement class giving vehicle movement names per origin leg, and a pedestrian row
 * giving running crossing ids per origin leg. A diagonal crossing line may follow the pedestrian
 * row.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using System.Resources;
using Microsoft.Extensions.Logging;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        // ---------------------------------------------------------
        // PHASEANDMOVEMENTS
        // ---------------------------------------------------------

        private void populatePhaseMovementTable()
        {
            // The named element must be a Table; if the lookup or the cast gives null, the loop
            // below throws a NullReferenceException on table.RowGroups.
            Table table = FindName("tablePhaseMovement") as Table;
            int rowGroupIndex = 1;

            // keep the first row group, clear the rows of the others
            foreach (var row in table.RowGroups)
            {
                // The counter starts at 1, so only the first row group keeps its rows. For groups
                // A, B and C, A stays whole while B and C are emptied but left in the collection.
                if (rowGroupIndex != 1) row.Rows.Clear();
                rowGroupIndex++;
            }

            // ----- For each active sequence ... 

            foreach (var sequence in Site.SortedSequences.Where(s => s.Is_selected))
            {
                // Title group, shaded with the alternate row brush; a missing resource leaves the
                // brush null and the default background applies.
                TableRowGroup phaseMovementTableHeadingRowGroup_1 = new TableRowGroup
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };
                // Header group with its own background and foreground brushes, so both header rows
                // share one look.
                TableRowGroup phaseMovementTableHeadingRowGroup_2 =
                    new TableRowGroup
                    {
                        Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
                        Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush
                    };
                // Body group, filled phase by phase below and given left and right padding after
                // it is attached.
                TableRowGroup phaseMovementTableBodyRowGroup = new TableRowGroup();

                // > -- Approach sequence name in row group #1

                TableRow rowSequence_1 = new TableRow();
                Paragraph paragraphSequenceName = new Paragraph();
                // The trailing spaces in the label set the gap before the sequence name that
                // follows in the same paragraph.
                Run runSequence = new Run("Sequence:     ")
                {
                    FontWeight = FontWeights.Bold
                };
                paragraphSequenceName.Inlines.Add(runSequence);
                Run runSequenceName = new Run(sequence.Name);
                paragraphSequenceName.Inlines.Add(runSequenceName);
                paragraphSequenceName.Padding = new Thickness(5, 0, 0, 0);

                // Spanning table.Columns.Count makes the title cover the full width, whatever the
                // column count.
                TableCell tableCellSequenceName =
                    new TableCell(paragraphSequenceName)
                    {
                        ColumnSpan = table.Columns.Count
                    };
                

                rowSequence_1.Cells.Add(tableCellSequenceName);
                phaseMovementTableHeadingRowGroup_1.Rows.Add(rowSequence_1);

                // > -- Table head level #1 in row group #2

                TableRow rowLevelHead_1 = new TableRow();
                Paragraph paragraphColumnHeading_0 = new Paragraph(new Run("Movement Class"))
                {
                    TextAlignment = TextAlignment.Left

                };
                // RowSpan 2 lets this cell fill both header rows, so the second header row needs
                // only the eight leg cells to line up under the leg columns.
                TableCell tableCellColumnHeading_0 = 
                    new TableCell(paragraphColumnHeading_0)
                    {
                        RowSpan = 2,
                        Padding = new Thickness(5,10,0,0)
                    };
                // The heading text comes from a resource, while the first column's heading is a
                // literal.
                Paragraph paragraphColumnHeading_1 = new Paragraph(new Run(TryFindResource("reportInputPhasingMovRunInPhase") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                // With the one class column, this eight-column span gives the header nine columns
                // in all: the class column plus one per origin leg 0 to 7.
                TableCell tableCellColumnHeading_1 = new TableCell(paragraphColumnHeading_1)
                {
                    ColumnSpan = 8 // inbound legs (up to 8 legs) 
                };
                rowLevelHead_1.Cells.Add(tableCellColumnHeading_0);            
                rowLevelHead_1.Cells.Add(tableCellColumnHeading_1);
                phaseMovementTableHeadingRowGroup_2.Rows.Add(rowLevelHead_1);

                // > -- Legs headings in row group #2

                TableRow rowLevelHead_2 = new TableRow();
                // The eight leg headings come from resources suffixed _0 to _7; the suffix matches
                // the origin index that each body cell filters on, so heading n sits over origin
                // n.
                Paragraph paragraphSiteLegHeading_0 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_0") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_1 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_1") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_2 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_2") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_3 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_3") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_4 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_4") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_5 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_5") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_6 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_6") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                Paragraph paragraphSiteLegHeading_7 = new Paragraph(
                    new Run(TryFindResource("enumLegOrientationsShort_7") as string))
                {
                    TextAlignment = TextAlignment.Center
                };
                TableCell tableCellSiteLegHeading_0 = new TableCell(paragraphSiteLegHeading_0);
                TableCell tableCellSiteLegHeading_1 = new TableCell(paragraphSiteLegHeading_1);
                TableCell tableCellSiteLegHeading_2 = new TableCell(paragraphSiteLegHeading_2);
                TableCell tableCellSiteLegHeading_3 = new TableCell(paragraphSiteLegHeading_3);
                TableCell tableCellSiteLegHeading_4 = new TableCell(paragraphSiteLegHeading_4);
                TableCell tableCellSiteLegHeading_5 = new TableCell(paragraphSiteLegHeading_5);
                TableCell tableCellSiteLegHeading_6 = new TableCell(paragraphSiteLegHeading_6);
                TableCell tableCellSiteLegHeading_7 = new TableCell(paragraphSiteLegHeading_7);
                // Cell order here fixes the column order, which must match the 0 to 7 loops in the
                // body rows.
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_0);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_1);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_2);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_3);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_4);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_5);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_6);
                rowLevelHead_2.Cells.Add(tableCellSiteLegHeading_7);
                phaseMovementTableHeadingRowGroup_2.Rows.Add(rowLevelHead_2);

                // Each phase adds its own block of rows to the same body group, in the sequence's
                // phase order.
                foreach (var phase in sequence.SortedPhases)
                {
                    TableRow rowPhaseData = new TableRow();
                    // The phase name cell spans every column, which sets each phase block apart
                    // from the data rows under it.
                    TableCell tableCellPhaseName = new TableCell(createPhaseLongNameTable(phase))
                    {
                        ColumnSpan = table.Columns.Count,
                        Style = TryFindResource("outputReportStyleTableCellLeg") as Style
                    };
                    rowPhaseData.Cells.Add(tableCellPhaseName);
                    phaseMovementTableBodyRowGroup.Rows.Add(rowPhaseData);

                    // normal movements (foreach enum#1)
                    foreach (var movementClass in Site.IncludedMovementClasses)  // vehicle class only
                    {
                        // One row per included movement class: a name cell, then eight origin
                        // cells.
                        TableRow rowMoveType = new TableRow();
                        // begin origin col that shows movement type name
                        Paragraph paragraphVoMType = new Paragraph();
                        paragraphVoMType.Inlines.Add(movementClass.LongName_ForDisplay);
                        // The empty superscript run closes the class cell, just as one closes each
                        // data cell in these rows.
                        paragraphVoMType.Inlines.Add(createSuperscriptRun(""));
                        paragraphVoMType.TextAlignment = TextAlignment.Left;
                        rowMoveType.Cells.Add(new TableCell(paragraphVoMType));
                        // begin destination columns
                        int cellOrigin = 0;
                        // Origins 0 to 7 give exactly eight data cells after the class cell, one
                        // under each leg heading.
                        while (cellOrigin < 8) //foreach enum#2
                        {
                            // Each cell gathers this phase's vehicle movements for the current
                            // class and origin, ordered by destination. Their names are added back
                            // to back, with no separator added here.
                            Paragraph paragraphMovementCell = new Paragraph();
                            // add all destination names for this origin
                            foreach (var phVeh in phase.CurrentVersionPhaseMovementVehicles.Where
                                (
                                        phVeh => phVeh.MC_class == movementClass.MC_class && phVeh.LocalOriginForSorting == cellOrigin
                                 )
                                .OrderBy
                                (
                                    phVeh => phVeh.LocalDestinationForSorting
                                )
                            )
                            {
                                // If origin 3 has movements to destinations 1 and 0, the name for
                                // destination 0 comes first.
                                paragraphMovementCell.Inlines.Add(phVeh.MovementVehOD.ODMovName);
                            }
                            // if this is a non-existing movement, show 'n/a'
                            if (paragraphMovementCell.Inlines.Count == 0)
                            {
                                // The count is checked before the superscript run is added, so
                                // zero here means no matching movements and the cell shows the n/a
                                // text.
                                paragraphMovementCell.Inlines.Add(new Run(_valueNAStr));
                            }
                            paragraphMovementCell.Inlines.Add(createSuperscriptRun(""));
                            paragraphMovementCell.TextAlignment = TextAlignment.Center;
                            rowMoveType.Cells.Add(new TableCell(paragraphMovementCell));
                            cellOrigin += 1;
                        } // end foreach enum#2

                        // The row is added after all eight cells are built, so its cells run in
                        // origin order.
                        phaseMovementTableBodyRowGroup.Rows.Add(rowMoveType);
                    } // end foreach enum#1

                    // -- hardcode ped movement data

                    TableRow rowMovementPedType = new TableRow();

                    // begin origin col that shows movement type name
                    Paragraph paragraphMovementPedType = new Paragraph();
                    // The pedestrian label is a fixed literal and is always added, whatever the
                    // included movement classes.
                    paragraphMovementPedType.Inlines.Add("Pedestrians");
                    paragraphMovementPedType.Inlines.Add(createSuperscriptRun(""));
                    paragraphMovementPedType.TextAlignment = TextAlignment.Left;
                    rowMovementPedType.Cells.Add(new TableCell(paragraphMovementPedType));


                    // begin destination columns
                    int cellOriginPed = 0;
                    // Pedestrian columns use the same 0 to 7 leg order: leg column 0 matches the
                    // crossings whose origin is orientation 0.
                    while (cellOriginPed < 8) //foreach enum#2
                    {
                        Paragraph paragraphMovementCell = new Paragraph();
                        // Crossings are matched when their Origin, cast to int, equals the column.
                        // Display_id is passed to Run, so it is text and sorts as a string, which
                        // puts "10" before "2".
                        foreach (
                            Phasemovement_ped pcPM
                                in phase.CurrentVersionPhaseMovementPeds.Where(i => (int)i.MovementPed.Origin == cellOriginPed)
                                .OrderBy(phPed => phPed.MovementPed.Display_id)
                            )
                        {
                            // Only running crossings are listed; crossings that are not running
                            // for this phase are left out with no mark.
                            if (pcPM.Running)
                            {
                                // A comma goes before every id except the first, so running ids
                                // "1" and "3" read "1,3". This works because the superscript run
                                // is added only after the loop.
                                if (paragraphMovementCell.Inlines.Count > 0)
                                    paragraphMovementCell.Inlines.Add(new Run("," + pcPM.MovementPed.Display_id));
                                else
                                    paragraphMovementCell.Inlines.Add(new Run(pcPM.MovementPed.Display_id));
                            }
                        }
                        // if there are no running peds, show 'n/a'
                        if (paragraphMovementCell.Inlines.Count == 0)
                        {
                            // The cell shows the n/a text when no crossing from this origin is
                            // running, including when crossings exist but none run in this phase.
                            paragraphMovementCell.Inlines.Add(new Run(_valueNAStr));
                        }
                        paragraphMovementCell.Inlines.Add(createSuperscriptRun(""));
                        paragraphMovementCell.TextAlignment = TextAlignment.Center;
                        rowMovementPedType.Cells.Add(new TableCell(paragraphMovementCell));
                        cellOriginPed += 1;
                    } // end foreach enum#2

                    phaseMovementTableBodyRowGroup.Rows.Add(rowMovementPedType);

                    // Movement_ped_type 4 marks the crossing shown as diagonal; if more than one
                    // matches, only the first is used.
                    Phasemovement_ped hPed = phase.CurrentVersionPhaseMovementPeds
                        .Where(i => i.Movement_ped_type == 4)  // 4 for hardcoded (in MIMEVIA Intersection) ped movs
                        .FirstOrDefault();

                    // if the diagonal crossing exists and is running, add a row under the ped row
                    if (hPed != null && hPed.IsMovementPedExisting && hPed.Running)
                    {
                        TableRow noIndentRow = new TableRow();
                        // The diagonal line goes in its own row straight after the pedestrian row
                        // of the same phase, built by createValueCell with left alignment and a
                        // superscript.
                        noIndentRow.Cells.Add(createValueCell("(Diagonal Crossing: Running)", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                        phaseMovementTableBodyRowGroup.Rows.Add(noIndentRow);
                    }

                } // end foreach models: phases

                // add the populated row groups
                table.RowGroups.Add(phaseMovementTableHeadingRowGroup_1);
                // The groups are appended after any groups already in the table, in title, header,
                // body order, so each sequence's block follows the one before.
                table.RowGroups.Add(phaseMovementTableHeadingRowGroup_2);
                table.RowGroups.Add(phaseMovementTableBodyRowGroup);
                // Side padding is applied to the body rows only; title and header rows keep the
                // padding set on their cells above.
                applyRowLeftRightPadding(phaseMovementTableBodyRowGroup);
            } // end foreach selected sequence
        }

    }
}
