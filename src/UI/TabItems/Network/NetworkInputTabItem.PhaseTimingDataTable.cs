/*
 * Rebuilds the phase timing table in the input tab's flow document from the current network data.
 * It clears the rows of every row group except the first. Then it walks each network CCG in sorted
 * order and each selected sequence in it. Every sequence gets three new row groups: a title group,
 * a two-row column heading group and a body group. The body lists each phase, followed by its
 * vehicle and running pedestrian movements grouped by origin leg. Phase title cells come from
 * createPhaseLongNameTable, and the body group is padded by applyRowLeftRightPadding once its rows
 * are built.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.TabItems.Network
{
    public partial class NetworkInputTabItem
    {
        /// <summary>
        /// Method to populate the network input phase timing data table.
        /// </summary>
        private void populatePhaseTimingDataTable()
        {
            // Table
            Table table = FindName("tablePhaseTimingData") as Table;
            // The first row group is kept as it is; every later group only has its rows cleared,
            // so those emptied groups stay in the table and the new groups are appended after
            // them.
            bool firstRowGroup = true;
            // Clearing rows rather than removing groups keeps RowGroups itself unchanged, which a
            // foreach over it needs; removing a group inside this loop would throw.
            foreach (var rowgroup in table.RowGroups)
            {
                if (firstRowGroup == false)
                    rowgroup.Rows.Clear();
                firstRowGroup = false;
            }

            // SITE/CCG Group
            foreach (NetworkCCG networkCCG in Network.SortedNetworkCCGs)
            {
                // Only sequences marked Is_selected appear, ordered by Position and then by site
                // id, so two sequences sharing a position follow their site's id order.
                foreach (Sequence sequence in networkCCG.Sequences.Where(s=>s.Is_selected == true).OrderBy(s => s.Position).ThenBy(s => s.Site.Site_id))
                {
                    // Phase Group
                    TableRowGroup tableRowGroup1 = new TableRowGroup();
                    // The groups are numbered out of visual order: 1 is the title block, 3 the
                    // column headings and 2 the body; they are added to the table in the order 1,
                    // 3, 2.
                    TableRowGroup tableRowGroup3 = new TableRowGroup();
                    TableRowGroup tableRowGroup2 = new TableRowGroup();

                    // TryFindResource returns null when the key is missing, so the "as Brush" cast
                    // yields null and the group keeps the default brush instead of failing.
                    tableRowGroup3.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    tableRowGroup3.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    tableRowGroup1.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // Title row A
                    TableRow tableRowTitle = new TableRow();

                    Run runT1S = new Run("Sequence:     ") { FontWeight = FontWeights.Bold };
                    Run runT2S = new Run(sequence.Name) { };

                    Paragraph paragraphT1S = new Paragraph { Inlines = { runT1S, runT2S }, Padding = new Thickness(5, 0, 0, 0) };
                    TableCell cellT1S = new TableCell(paragraphT1S);
                    // Spanning Columns.Count makes the title cell cover the full table width
                    // whatever number of columns the table defines.
                    cellT1S.ColumnSpan = table.Columns.Count;
                    tableRowTitle.Cells.Add(cellT1S);

                    tableRowGroup1.Rows.Add(tableRowTitle);

                    // Title row B
                    TableRow tableRowTitle2 = new TableRow();
                    
                    Run runT1N = new Run("Network Site:     ") { FontWeight = FontWeights.Bold };
                    Run runT2N = new Run(sequence.Site.Name) { };

                    Paragraph paragraphT1N = new Paragraph { Inlines = { runT1N, runT2N }, Padding = new Thickness(5, 0, 0, 0) };
                    TableCell cellT1N = new TableCell(paragraphT1N);
                    cellT1N.ColumnSpan = table.Columns.Count;
                    tableRowTitle2.Cells.Add(cellT1N);

                    tableRowGroup1.Rows.Add(tableRowTitle2);

                    // Header row
                    TableRow tableRowHeading0 = new TableRow();
                    // The heading is two rows of seven columns: Turn, Movement Class, Phase
                    // Transition and Undetected span both rows, while the three timing columns
                    // take a units row beneath them.
                    TableCell cellA1 = new TableCell(new Paragraph(new Run("Turn")) { TextAlignment = TextAlignment.Left, Padding = new Thickness(5, 0, 0, 0) });
                    cellA1.RowSpan = 2;
                    TableCell cellB1 = new TableCell(new Paragraph(new Run("Movement Class")) { TextAlignment = TextAlignment.Left });
                    cellB1.RowSpan = 2;
                    TableCell cellC1 = new TableCell(new Paragraph(new Run("Early Cut-Off")) { TextAlignment = TextAlignment.Center });
                    TableCell cellD1 = new TableCell(new Paragraph(new Run("Late Start")) { TextAlignment = TextAlignment.Center });
                    TableCell cellE1 = new TableCell(new Paragraph(new Run("Red Arrow Drop Off")) { TextAlignment = TextAlignment.Center });
                    TableCell cellF1 = new TableCell(new Paragraph(new Run("Phase Transition")) { TextAlignment = TextAlignment.Center });
                    cellF1.RowSpan = 2;
                    TableCell cellG1 = new TableCell(new Paragraph(new Run("Undetected")) { TextAlignment = TextAlignment.Center });
                    cellG1.RowSpan = 2;

                    tableRowHeading0.Cells.Add(cellA1);
                    tableRowHeading0.Cells.Add(cellB1);
                    tableRowHeading0.Cells.Add(cellC1);
                    tableRowHeading0.Cells.Add(cellD1);
                    tableRowHeading0.Cells.Add(cellE1);
                    tableRowHeading0.Cells.Add(cellF1);
                    tableRowHeading0.Cells.Add(cellG1);

                    tableRowGroup3.Rows.Add(tableRowHeading0);

                    // Header row A
                    TableRow tableRowHeading1 = new TableRow();
                    // Because the RowSpan cells above occupy columns 1, 2, 6 and 7 of this row,
                    // these three unit cells fall into columns 3 to 5, under Early Cut-Off, Late
                    // Start and Red Arrow Drop Off.
                    TableCell cellA2 = new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Sec") as string)) { TextAlignment = TextAlignment.Center });
                    TableCell cellB2 = new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Sec") as string)) { TextAlignment = TextAlignment.Center });
                    TableCell cellC2 = new TableCell(new Paragraph(new Run(TryFindResource("unitstring_Sec") as string)) { TextAlignment = TextAlignment.Center });
                    tableRowHeading1.Cells.Add(cellA2);
                    tableRowHeading1.Cells.Add(cellB2);
                    tableRowHeading1.Cells.Add(cellC2);

                    tableRowGroup3.Rows.Add(tableRowHeading1);

                    foreach (Phase phase in sequence.SortedPhases)
                    {
                        // Phase row
                        TableRow tableRowPhase = new TableRow();
                        // Each phase starts with a full-width row whose content is built by
                        // createPhaseLongNameTable, styled like a leg heading.
                        TableCell cellA = new TableCell(createPhaseLongNameTable(phase)) { ColumnSpan = table.Columns.Count, Style = TryFindResource("outputReportStyleTableCellLeg") as Style };
                        tableRowPhase.Cells.Add(cellA);
                        tableRowGroup2.Rows.Add(tableRowPhase);

                        // Leg group
                        for (int origin = 0; origin < 8; origin++)
                        {
                            // The loop index 0 to 7 is cast to enumSILegOrientations. Sorting by
                            // destination and then class keeps every row of one OD movement
                            // adjacent, which the name grouping below depends on. These queries
                            // are deferred, so each Any, FirstOrDefault and foreach below runs
                            // them again.
                            var phaseMovVehs = phase.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.MovementVehOD.OriginLeg.Orientation == (enumSILegOrientations)origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting).ThenBy(phVeh => phVeh.MC_class);
                            // Only pedestrian movements without Terminates set are listed (the data
                            // model keeps no Starts mark). They are ordered by Display_id.
                            var phaseMovPeds = phase.CurrentVersionPhaseMovementPeds.Where(phPed => (phPed.MovementPed.OriginLeg.Orientation == (enumSILegOrientations)origin) && (phPed.Terminates == false)).OrderBy(phPed => phPed.MovementPed.Display_id);

                            // Orientations with no existing leg at this sequence's site produce
                            // nothing.
                            if (sequence.Site.SortedExistingLegs.FirstOrDefault(s => s.Orientation == (enumSILegOrientations)origin) == null)
                                continue;

                            // A leg heading is written only when it has a vehicle movement or a
                            // running pedestrian movement. A leg with only non-running pedestrians
                            // is skipped, matching the pedestrian loop, which also skips
                            // non-running rows.
                            if (phaseMovVehs.Any() == false && phaseMovPeds.Any(s => s.Running) == false)
                                continue;

                            TableRow tableRow2 = new TableRow();
                            // The resource key is built from the index, for example origin 3 gives
                            // "enumLegOrientation_3". A missing resource concatenates as null,
                            // which leaves just "From: ".
                            TableCell celll = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin) }));
                            celll.ColumnSpan = table.Columns.Count;
                            celll.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                            tableRow2.Cells.Add(celll);
                            tableRow2.Background = (TryFindResource("outputReportBrushTableRowAlternBackground") as Brush);

                            tableRowGroup2.Rows.Add(tableRow2);

                            // Vehicle movements
                            int part = 1;
                            // lastODPVeh tracks the OD movement whose name was last printed;
                            // starting it at the first element together with part == 1 forces the
                            // first row to show its name.
                            Phasemovement_vehicle lastODPVeh = phaseMovVehs.FirstOrDefault();
                            foreach (Phasemovement_vehicle phaseMovVeh in phaseMovVehs)
                            {
                                TableRow tableRow3 = new TableRow();

                                // The movement name is printed on the first row and whenever the
                                // OD movement changes; other rows get an empty cell to keep the
                                // columns aligned. For example, rows A/car, A/bus, B/car show "A",
                                // "", "B".
                                if (phaseMovVeh.MovementVehOD != lastODPVeh.MovementVehOD || part == 1)
                                {
                                    Paragraph paragraph = new Paragraph(new Run(phaseMovVeh.MovementVehOD.ODMovName)) { TextAlignment = TextAlignment.Left };
                                    TableCell cell1 = new TableCell(paragraph);
                                    tableRow3.Cells.Add(cell1);

                                    // part only ever moves from 1 to 2 and serves as a first-row
                                    // flag for the current leg.
                                    if (part == 1)
                                        part++;

                                    if (phaseMovVeh.MovementVehOD != lastODPVeh.MovementVehOD)
                                        lastODPVeh = phaseMovVeh;
                                }
                                else
                                    tableRow3.Cells.Add(new TableCell(new Paragraph(new Run("")) { TextAlignment = TextAlignment.Left }));

                                // The class is matched by MCID among the site's included movement
                                // classes; the next line reads the result without a check, so each
                                // MC_class shown must be present in IncludedMovementClasses.
                                Movement_class classN = sequence.Site.IncludedMovementClasses.FirstOrDefault(m => m.MCID == phaseMovVeh.MC_class);
                                Paragraph paragrapht0 = new Paragraph();
                                paragrapht0.Inlines.Add(classN.LongName_ForDisplay);
                                paragrapht0.TextAlignment = TextAlignment.Left;
                                tableRow3.Cells.Add(new TableCell(paragrapht0));

                                Paragraph paragraph1 = new Paragraph();
                                // The value is shown with two decimals, so 3 becomes "3.00". "No"
                                // replaces it when the cut-off flag is off; Late Start below works
                                // the same way.
                                if (phaseMovVeh.Is_early_cutoff)
                                    paragraph1.Inlines.Add(phaseMovVeh.Early_cutoff.ToString("F2"));
                                else
                                    paragraph1.Inlines.Add("No");
                                paragraph1.TextAlignment = TextAlignment.Center;
                                tableRow3.Cells.Add(new TableCell(paragraph1));

                                Paragraph paragraph2 = new Paragraph();
                                if (phaseMovVeh.Is_late_start)
                                    paragraph2.Inlines.Add(phaseMovVeh.Late_start.ToString("F2"));
                                else
                                    paragraph2.Inlines.Add("No");
                                paragraph2.TextAlignment = TextAlignment.Center;
                                tableRow3.Cells.Add(new TableCell(paragraph2));

                                Paragraph paragraph3 = new Paragraph();
                                // Red arrow drop off is printed with no decimal places, unlike the
                                // two-decimal timing columns beside it.
                                if (phaseMovVeh.Is_red_arrow_drop_off_enabled)
                                    paragraph3.Inlines.Add(phaseMovVeh.Red_arrow_drop_off.ToString("F0"));
                                else
                                    paragraph3.Inlines.Add("No");
                                paragraph3.TextAlignment = TextAlignment.Center;
                                tableRow3.Cells.Add(new TableCell(paragraph3));

                                Paragraph paragraph4 = new Paragraph();
                                // Terminates fills the Phase Transition column and Undetected the
                                // last column, so each vehicle row holds exactly the seven cells
                                // the heading defines.
                                if (phaseMovVeh.Terminates)
                                    paragraph4.Inlines.Add("Yes");
                                else
                                    paragraph4.Inlines.Add("No");
                                paragraph4.TextAlignment = TextAlignment.Center;
                                tableRow3.Cells.Add(new TableCell(paragraph4));

                                Paragraph paragraph5 = new Paragraph();
                                if (phaseMovVeh.Undetected)
                                    paragraph5.Inlines.Add("Yes");
                                else
                                    paragraph5.Inlines.Add("No");
                                paragraph5.TextAlignment = TextAlignment.Center;
                                tableRow3.Cells.Add(new TableCell(paragraph5));

                                tableRowGroup2.Rows.Add(tableRow3);
                            }

                            // Pedestrian movements
                            foreach (Phasemovement_ped phPed in phaseMovPeds)
                            {
                                // The row object is created before the running check, and a
                                // skipped pedestrian's row is never added to the group.
                                TableRow tableRow4 = new TableRow();

                                if (phPed.Running == false)
                                    continue;

                                // Pedestrian rows use the same seven columns: display id in Turn,
                                // the fixed class text "Pedestrians", three timing cells, then
                                // transition and undetected.
                                Paragraph paragraphP0 = new Paragraph { Inlines = { phPed.MovementPed.Display_id } };
                                paragraphP0.TextAlignment = TextAlignment.Left;
                                tableRow4.Cells.Add(new TableCell(paragraphP0));

                                Paragraph paragraphP1 = new Paragraph();
                                paragraphP1.Inlines.Add("Pedestrians");
                                paragraphP1.TextAlignment = TextAlignment.Left;
                                tableRow4.Cells.Add(new TableCell(paragraphP1));

                                Paragraph paragraphP2 = new Paragraph();
                                // The timing columns do not apply to pedestrians, so each of the
                                // three cells shows _valueNAStr.
                                paragraphP2.Inlines.Add(_valueNAStr);
                                paragraphP2.TextAlignment = TextAlignment.Center;
                                tableRow4.Cells.Add(new TableCell(paragraphP2));

                                Paragraph paragraphP3 = new Paragraph();
                                paragraphP3.Inlines.Add(_valueNAStr);
                                paragraphP3.TextAlignment = TextAlignment.Center;
                                tableRow4.Cells.Add(new TableCell(paragraphP3));

                                Paragraph paragraphP4 = new Paragraph();
                                paragraphP4.Inlines.Add(_valueNAStr);
                                paragraphP4.TextAlignment = TextAlignment.Center;
                                tableRow4.Cells.Add(new TableCell(paragraphP4));

                                Paragraph paragraphP5 = new Paragraph();
                                if (phPed.Terminates)
                                    paragraphP5.Inlines.Add("Yes");
                                else
                                    paragraphP5.Inlines.Add("No");
                                paragraphP5.TextAlignment = TextAlignment.Center;
                                tableRow4.Cells.Add(new TableCell(paragraphP5));

                                Paragraph paragraphP6 = new Paragraph();
                                if (phPed.Undetected)
                                    paragraphP6.Inlines.Add("Yes");
                                else
                                    paragraphP6.Inlines.Add("No");
                                paragraphP6.TextAlignment = TextAlignment.Center;
                                tableRow4.Cells.Add(new TableCell(paragraphP6));

                                tableRowGroup2.Rows.Add(tableRow4);
                            }
                        }
                    }

                    // Adding title, headings and body in this order gives each sequence its name
                    // and site first, then the column headings, then its phases; the heading group
                    // sits between 1 and 2 despite its number.
                    table.RowGroups.Add(tableRowGroup1);
                    table.RowGroups.Add(tableRowGroup3);
                    table.RowGroups.Add(tableRowGroup2);

                    // Padding is applied to the body group only; the title paragraphs set their
                    // own left padding, and the heading group gets none from this call.
                    applyRowLeftRightPadding(tableRowGroup2);
                }
            }
        }
    }
}
