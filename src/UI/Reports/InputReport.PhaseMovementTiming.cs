/*
 * Fills the report table named "tablePhaseTimingData" with the timing settings of each movement,
 * for every selected sequence. On each call, the rows of the table's later row groups are emptied.
 * Then each sequence appends three new row groups: a name banner, a two-row column header and a
 * body. The body lists each phase of the sequence. Under each phase, for each of the eight
 * orientations that has an existing leg, it shows a "From:" row, then vehicle rows, then running
 * pedestrian rows. Brushes, styles and text come from TryFindResource, which returns null for a
 * missing key rather than throwing.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;


namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Rebuilds the sequence blocks from the current Site data on each call, so it can be
        /// called again after the data changes. It relies on the first row group of the table being
        /// left as it is.
        /// </summary>
        private void populatePhaseMovementTimingDataTable()
        {
            TableRowGroup trgHeader;
            TableRow trh1, trh2;

            // Only sequences flagged as selected are reported, in the order given by
            // Site.SortedSequences.
            var phases = from ph in Site.SortedSequences
                         where ph.Is_selected == true
                         select ph;

            var table = FindName("tablePhaseTimingData") as Table;

            // The counter lets the first row group through untouched and clears the rows of every
            // later group. The cleared groups themselves stay in RowGroups, and the new groups
            // added at the end of the method go after them.
            int rowGroupNumber = 1;
            foreach (System.Windows.Documents.TableRowGroup trg in table.RowGroups)
            {
                if (rowGroupNumber != 1)
                    trg.Rows.Clear();
                rowGroupNumber++;
            }

            foreach (Sequence seq in phases)
                if (seq.Is_selected)
                {
                    trgHeader = new TableRowGroup();
                    TableRowGroup trgHeaderHighlight = new TableRowGroup();
                    TableRowGroup trgBody = new TableRowGroup();

                    // The two column-header rows take the header colours, while the sequence
                    // banner takes the alternate row background.
                    trgHeaderHighlight.Background = TryFindResource("outputReportBrushTableHeaderBackground") as System.Windows.Media.Brush;
                    trgHeaderHighlight.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as System.Windows.Media.Brush;

                    trgHeader.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;

                    TableRow trSeqName = new TableRow();
                    // The span is set from table.Columns.Count, so the banner stretches across the
                    // full width whatever the number of columns.
                    trSeqName.Cells.Add(new TableCell(new Paragraph() { Inlines = { new Run("Sequence:     ") { FontWeight = FontWeights.Bold } , new Run(seq.Name) },
                        Padding = new Thickness(5, 0, 0, 0) })
                        { ColumnSpan = table.Columns.Count });
                    trgHeader.Rows.Add(trSeqName);
                    trh1 = new TableRow();
                    // Turn, Movement Class, Phase Transition and Undetected span both header rows,
                    // and the three timing columns take one row each.
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Turn")) { TextAlignment = TextAlignment.Left, Padding = new Thickness(5, 0, 0, 0) })
                        { RowSpan = 2 });
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Movement Class")) { TextAlignment = TextAlignment.Left }) { RowSpan = 2 });
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Early Cut-Off")) { TextAlignment = TextAlignment.Center }));
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Late Start")) { TextAlignment = TextAlignment.Center }));
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Red Arrow Drop Off")) { TextAlignment = TextAlignment.Center }));
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Phase Transition")) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                    trh1.Cells.Add(new TableCell(new Paragraph(new Run("Undetected")) { TextAlignment = TextAlignment.Center }) { RowSpan = 2 });
                    trgHeaderHighlight.Rows.Add(trh1);

                    // This row has three cells only. The four two-row cells of the row above
                    // already fill their columns, so these three land under Early Cut-Off, Late
                    // Start and Red Arrow Drop Off, each showing the seconds unit text.
                    trh2 = new TableRow();
                    trh2.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Sec") as String)) { TextAlignment = TextAlignment.Center }));
                    trh2.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Sec") as String)) { TextAlignment = TextAlignment.Center }));
                    trh2.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Sec") as String)) { TextAlignment = TextAlignment.Center }));
                    trgHeaderHighlight.Rows.Add(trh2);

                    foreach (Phase phase in seq.SortedPhases)
                    {
                        TableRow trPhaseName = new TableRow();

                        // The cell content is the block returned by createPhaseLongNameTable, and
                        // it spans every column like the sequence banner.
                        TableCell phaseNameCell = new TableCell(createPhaseLongNameTable(phase));
                        phaseNameCell.ColumnSpan = table.Columns.Count;
                        phaseNameCell.Style = TryFindResource("outputReportStyleTableCellLeg") as System.Windows.Style;

                        trPhaseName.Cells.Add(phaseNameCell);
                        trgBody.Rows.Add(trPhaseName);

                        // Origins 0 to 7 are matched against the leg orientation, the local origin
                        // of vehicle movements and the origin of pedestrian movements, each read
                        // as an int.
                        for (int origin = 0; origin < 8; origin++)
                        {
                            var existingLeg = from l in seq.Site.SortedExistingLegs
                                              where (int)l.Orientation == origin
                                              select l;

                            // An orientation with no existing leg is skipped, even if movements
                            // refer to it.
                            if (existingLeg.FirstOrDefault() == null)
                                continue;

                            // Vehicle movements of the included classes are matched to the leg
                            // through their origin, and rows of one OD movement stay together
                            // in movement class order.
                            IEnumerable<Phasemovement_vehicle> vehRunningPhaseMovs = from phMovVeh in phase.CurrentVersionPhaseMovementVehicles
                                                                                     where phMovVeh.LocalOriginForSorting == origin && Site.IncludedMovementClasses.Any(mc => mc.ID == phMovVeh.Movement_class.ID)
                                                                                     orderby phMovVeh.LocalDestinationForSorting, phMovVeh.MC_class // Ordering vehicle phase movements by local destination and then movement class order
                                                                                     select phMovVeh;

                            // Pedestrian movements are not filtered by Running here; non-running
                            // ones are dropped at the emptiness check and again in the row loop.
                            IEnumerable<Phasemovement_ped> pedPhaseMovs = from s in phase.CurrentVersionPhaseMovementPeds
                                                                          where (int)s.MovementPed.Origin == origin
                                                                          orderby s.MovementPed.Display_id
                                                                          select s;

                            // The "From:" row is written only when at least one data row will
                            // follow it: a matching vehicle movement or a running pedestrian
                            // movement.
                            if (!vehRunningPhaseMovs.Any() && !pedPhaseMovs.Any(s => s.Running))
                                continue;

                            TableRow hdr = new TableRow();
                            // The resource key is built from the origin number, for example origin
                            // 3 gives "enumLegOrientation_3". If the key is missing, the
                            // null-conditional leaves the text as "From: " alone.
                            TableCell hdrcell = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource($"enumLegOrientation_{origin.ToString()}")?.ToString() }));
                            hdrcell.ColumnSpan = table.Columns.Count;
                            hdrcell.Style = TryFindResource("outputReportStyleTableCellLeg") as System.Windows.Style;
                            hdr.Cells.Add(hdrcell);
                            hdr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                            trgBody.Rows.Add(hdr);

                            // The counter and the previous movement decide whether the Turn cell
                            // shows the OD name. Only the first row of each OD movement gets a
                            // name. For rows A-car, A-truck, B-car: A-car matches the seeded
                            // previous entry with the counter at 1, so it is named and the counter
                            // goes to 2. A-truck is blank. B-car differs, so the counter resets to
                            // 1, the previous entry becomes B-car, and it is named.
                            int vehAlternations = 1;

                            Phasemovement_vehicle prevPhMovVeh = vehRunningPhaseMovs.FirstOrDefault();

                            foreach (Phasemovement_vehicle phaseMovVeh in vehRunningPhaseMovs)
                            {
                                // The query that fed this loop only kept movements whose class is
                                // in IncludedMovementClasses, so FirstOrDefault here finds a
                                // class.
                                var movClass = from mc in Site.IncludedMovementClasses
                                               where mc.ID == phaseMovVeh.Movement_class.ID
                                               select mc;

                                TableRow tr = new TableRow();

                                if (phaseMovVeh.MovementVehOD != prevPhMovVeh.MovementVehOD)
                                {
                                    vehAlternations = 1;
                                    prevPhMovVeh = phaseMovVeh;
                                }

                                if (vehAlternations != 1)
                                {
                                    Paragraph blankCell = new Paragraph(new Run(""));
                                    blankCell.TextAlignment = TextAlignment.Left;
                                    TableCell blank = new TableCell(blankCell);
                                    tr.Cells.Add(blank);
                                }
                                else
                                {
                                    Paragraph movementName = new Paragraph(new Run(phaseMovVeh.MovementVehOD.ODMovName));
                                    movementName.TextAlignment = TextAlignment.Left;
                                    tr.Cells.Add(new TableCell(movementName));
                                }

                                Paragraph movClassName = new Paragraph();
                                movClassName.Inlines.Add(movClass.FirstOrDefault().LongName_ForDisplay);
                                movClassName.TextAlignment = TextAlignment.Left;
                                tr.Cells.Add(new TableCell(movClassName));

                                // Timings are shown only when their flag is on, with two decimals;
                                // for example, 5 prints as "5.00". Otherwise the cell reads "No".
                                Paragraph early_cutoff = new Paragraph();
                                if (phaseMovVeh.Is_early_cutoff)
                                    early_cutoff.Inlines.Add(phaseMovVeh.Early_cutoff.ToString("F2"));
                                else
                                    early_cutoff.Inlines.Add("No");
                                early_cutoff.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(early_cutoff));
                                Paragraph late_Start = new Paragraph();
                                if (phaseMovVeh.Is_late_start)
                                    late_Start.Inlines.Add(phaseMovVeh.Late_start.ToString("F2"));
                                else
                                    late_Start.Inlines.Add("No");
                                late_Start.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(late_Start));
                                // The red arrow drop-off value uses "F0", so it prints with no
                                // decimal places.
                                Paragraph red_arrow_drop = new Paragraph();
                                if (phaseMovVeh.Is_red_arrow_drop_off_enabled)
                                    red_arrow_drop.Inlines.Add(phaseMovVeh.Red_arrow_drop_off.ToString("F0"));
                                else
                                    red_arrow_drop.Inlines.Add("No");
                                red_arrow_drop.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(red_arrow_drop));
                                // The Terminates flag fills the Phase Transition column.
                                Paragraph terminates = new Paragraph();
                                if (phaseMovVeh.Terminates)
                                    terminates.Inlines.Add("Yes");
                                else
                                    terminates.Inlines.Add("No");
                                terminates.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(terminates));
                                Paragraph undetected = new Paragraph();
                                if (phaseMovVeh.Undetected)
                                    undetected.Inlines.Add("Yes");
                                else
                                    undetected.Inlines.Add("No");
                                undetected.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(undetected));

                                vehAlternations++;

                                trgBody.Rows.Add(tr);
                            }

                            // Pedestrian rows come after all vehicle rows of the same origin,
                            // ordered by Display_id.
                            foreach (Phasemovement_ped phMovPed in pedPhaseMovs)
                            {
                                if (!phMovPed.Running)
                                    continue;

                                TableRow tr = new TableRow();

                                // Display_id goes in the Turn column, and the class column reads
                                // the fixed text "Pedestrians".
                                tr.Cells.Add(new TableCell(new Paragraph() { Inlines = { phMovPed.MovementPed.Display_id }, TextAlignment = TextAlignment.Left }));
                                tr.Cells.Add(new TableCell(new Paragraph() { Inlines = { "Pedestrians" }, TextAlignment = TextAlignment.Left }));

                                // The three timing columns do not apply to pedestrians, so each
                                // shows the shared _valueNAStr text.
                                Paragraph early_cutoff = new Paragraph();
                                early_cutoff.Inlines.Add(_valueNAStr);
                                early_cutoff.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(early_cutoff));
                                Paragraph late_start = new Paragraph();
                                late_start.Inlines.Add(_valueNAStr);
                                late_start.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(late_start));
                                Paragraph red_arrow_drop_off = new Paragraph();
                                red_arrow_drop_off.Inlines.Add(_valueNAStr);
                                red_arrow_drop_off.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(red_arrow_drop_off));

                                // As for vehicles, the Terminates flag fills the Phase Transition
                                // column.
                                Paragraph transition = new Paragraph();
                                if (phMovPed.Terminates)
                                    transition.Inlines.Add("Yes");
                                else
                                    transition.Inlines.Add("No");
                                transition.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(transition));

                                Paragraph undetected = new Paragraph();
                                if (phMovPed.Undetected)
                                    undetected.Inlines.Add("Yes");
                                else
                                    undetected.Inlines.Add("No");
                                undetected.TextAlignment = TextAlignment.Center;
                                tr.Cells.Add(new TableCell(undetected));

                                trgBody.Rows.Add(tr);
                            }
                        }
                    }

                    // The groups are appended in display order: banner, column headers, body. Each
                    // sequence's block therefore follows the previous one, after any groups left
                    // from earlier calls.
                    table.RowGroups.Add(trgHeader);
                    table.RowGroups.Add(trgHeaderHighlight);
                    table.RowGroups.Add(trgBody);

                    // applyRowLeftRightPadding is called only on the body group, after it is in
                    // the table. The banner and header groups are not passed to it.
                    applyRowLeftRightPadding(trgBody);

                }
        }
    }
}
