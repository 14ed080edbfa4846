/*
 * Builds the phase-movement part of a WPF flow-document report that compares two sites side by
 * side. Only when both sites are signal sites does it pair each selected site-one sequence with
 * the site-two sequence of the same name. It then walks phase positions 0–19, movement class IDs
 * 1–12 and origins 0–7, building matched site-one and site-two rows of vehicle movement names plus
 * one pedestrian row per phase. Cells whose text differs are highlighted, and only rows with some
 * difference are kept. It relies on the shared fields _site1, _site2, _compareUnderlyingModel and
 * _valueNAStr, and on helper methods of the same partial class for cells, padding and phase
 * titles.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

// Namespaces
using SIB =  AlroVex.SI;

//Classes
using Sequence = AlroVex.SI.Data.Sequence;
using Phase = AlroVex.SI.Data.Phase;
using Phasemovement_vehicle = AlroVex.SI.Data.Phasemovement_vehicle;
using Phasemovement_ped = AlroVex.SI.Data.Phasemovement_ped;
using Movement_class = AlroVex.SI.Data.Movement_class;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison
    {
        /// <summary>
        /// Rebuilds the rows of the table named "tablePhaseMovement" from the current _site1 and
        /// _site2 data, keeping the first row group as the fixed column header. It writes only into
        /// that table and returns nothing.
        /// </summary>
        private void populatePhaseMovementTable()
        {
            // diff tracks whether the current sequence block found any difference, diffFormat
            // tracks the current row pair, and sameSeqName records whether at least one sequence
            // can be compared at all.
            bool diff = false, diffFormat = false, sameSeqName = false;

            // The comparison applies only when both sites are signal sites; otherwise the else
            // branch replaces the table body with a "not applicable" message.
            if (_site1.IsSignals && _site2.IsSignals)
            {
                diff = false;
                diffFormat = false;
                sameSeqName = false;
                var table = FindName("tablePhaseMovement") as Table;

                //First remove other table rows, the header row group stays.
                int rg = 1;
                // Rows of every group after the first are cleared, but the groups themselves stay
                // in the table, so the new groups are appended after them.
                foreach (TableRowGroup tableRowGroup in table.RowGroups)
                {
                    if (rg != 1)
                        tableRowGroup.Rows.Clear();
                    rg++;
                }

                // A match needs only a selected site-one sequence whose name exists among site
                // two's sequences; whether the site-two sequence is selected is not checked.
                foreach (var seq in _site1.SortedSequences.Where(s => s.Is_selected))
                {
                    if (_site2.SortedSequences.Any(s => s.Name == seq.Name))
                        sameSeqName = true;
                }

                // With no matching name, a single centred message row spanning all columns is
                // added and the method ends before any sequence block is built.
                if (!sameSeqName) // if there is no sequence with the same name
                {
                    var trGroup = new TableRowGroup();
                    trGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                    trGroup.Rows.Add(new TableRow());
                    trGroup.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Both Sites do not have a Sequence with the same Name for Input Comparison")))
                    {
                        ColumnSpan = (FindName("tablePhaseMovement") as Table).Columns.Count,
                        TextAlignment = TextAlignment.Center
                    });
                    table.RowGroups.Add(trGroup);
                    return;
                }

                // Each selected site-one sequence produces one block of four row groups: the
                // sequence name, the two header rows, the differing data rows and a footer.
                foreach (Sequence seq1 in from s in _site1.SortedSequences
                                          where s.Is_selected
                                          select s)
                {
                    // Sequences without a same-named partner in site two produce no block at all.
                    if (!_site2.SortedSequences.Any(s => s.Name == seq1.Name)) continue;

                    // If site two holds several sequences with this name, only the first in
                    // SortedSequences is compared.
                    var seq2 = _site2.SortedSequences.FirstOrDefault(s => s.Name == seq1.Name);
                    // Resetting diff here lets each sequence's footer reflect only its own
                    // differences.
                    diff = false;

                    // The footer gets a placeholder cell now; that cell is cleared and replaced
                    // once the sequence's phases have been compared.
                    var dataFooter = new TableRowGroup();
                    dataFooter.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                    dataFooter.Rows.Add(new TableRow());
                    dataFooter.Rows[0].Cells.Add(new TableCell());
                    // cols is the table's column count, used so that phase titles, separator lines
                    // and the footer span the full width.
                    int cols = (FindName("tablePhaseMovement") as Table).Columns.Count;

                    var data1 = new TableRowGroup();
                    // dataBrakeNumber holds the single sequence-name row, and dataHeaderFormat
                    // holds the two header rows repeated for each sequence.
                    var dataBrakeNumber = new TableRowGroup();
                    var dataHeaderFormat = new TableRowGroup();
                    dataHeaderFormat.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    dataHeaderFormat.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    dataBrakeNumber.Background = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                    // The sequence-name row shows a bold label followed by the name, in one cell
                    // spanning every column.
                    var trSeqName = new TableRow();
                    var pSeqName = new Paragraph();
                    var rSeqName = new Run("Sequence:     ");
                    rSeqName.FontWeight = FontWeights.Bold;
                    pSeqName.Inlines.Add(rSeqName);
                    var rSeqName2 = new Run(seq1.Name);
                    pSeqName.Inlines.Add(rSeqName2);
                    pSeqName.Padding = new Thickness(5, 0, 0, 0);
                    var cellData = new TableCell(pSeqName);
                    cellData.ColumnSpan = table.Columns.Count;
                    trSeqName.Cells.Add(cellData);
                    dataBrakeNumber.Rows.Add(trSeqName);

                    // The first header row has "SITE" and "Movement Class" cells spanning two
                    // rows, plus a group title spanning 8 columns, one for each origin column
                    // below it.
                    var trGroup1Site = new TableRow();
                    var pFirstSiteName = new Paragraph(new Run("SITE"));
                    pFirstSiteName.TextAlignment = TextAlignment.Left;
                    var cellFirstLabelSite = new TableCell(pFirstSiteName);
                    cellFirstLabelSite.RowSpan = 2;
                    cellFirstLabelSite.Padding = new Thickness(5, 10, 0, 0);
                    var pClassLabel = new Paragraph(new Run("Movement Class"));
                    pClassLabel.TextAlignment = TextAlignment.Center;
                    var cellClassLabel = new TableCell(pClassLabel);
                    cellClassLabel.RowSpan = 2;
                    cellClassLabel.Padding = new Thickness(0, 10, 0, 0);
                    var pGroup1Header = new Paragraph(new Run(TryFindResource("reportInputPhasingMovRunInPhase") as string));
                    pGroup1Header.TextAlignment = TextAlignment.Center;
                    var cellGroup1Header = new TableCell(pGroup1Header);
                    cellGroup1Header.ColumnSpan = 8;
                    trGroup1Site.Cells.Add(cellFirstLabelSite);
                    trGroup1Site.Cells.Add(cellClassLabel);
                    trGroup1Site.Cells.Add(cellGroup1Header);
                    dataHeaderFormat.Rows.Add(trGroup1Site);

                    // The second header row fills the 8 origin columns with the short labels
                    // enumLegOrientationsShort_0 to _7, in the same order as the origin loops 0 to
                    // 7 further down, so each label sits above its origin's data.
                    var trGroup11SiteFoot = new TableRow();
                    var pFirstGroupRightTriunFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_0") as string));
                    pFirstGroupRightTriunFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupRightTriunFoot = new TableCell(pFirstGroupRightTriunFoot);
                    var pFirstGroupThroughArrowFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_1") as string));
                    pFirstGroupThroughArrowFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupThroughArrowFoot = new TableCell(pFirstGroupThroughArrowFoot);
                    var pFirstGroupLeftTriFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_2") as string));
                    pFirstGroupLeftTriFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupLeftTriFoot = new TableCell(pFirstGroupLeftTriFoot);
                    var pFirstGroupDoubleLeftFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_3") as string));
                    pFirstGroupDoubleLeftFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupDoubleLeftFoot = new TableCell(pFirstGroupDoubleLeftFoot);

                    var pFirstGroupLeftFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_4") as string));
                    pFirstGroupLeftFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupLeftDownFoot = new TableCell(pFirstGroupLeftFoot);
                    var pFirstGroupDownFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_5") as string));
                    pFirstGroupDownFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupDownFoot = new TableCell(pFirstGroupDownFoot);
                    var pFirstGroupRightFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_6") as string));
                    pFirstGroupRightFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupRightDownFoot = new TableCell(pFirstGroupRightFoot);
                    var pFirstGroupScootFoot = new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_7") as string));
                    pFirstGroupScootFoot.TextAlignment = TextAlignment.Center;
                    var cellFirstGroupScootFoot = new TableCell(pFirstGroupScootFoot);

                    trGroup11SiteFoot.Cells.Add(cellFirstGroupRightTriunFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupThroughArrowFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupLeftTriFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupDoubleLeftFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupLeftDownFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupDownFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupRightDownFoot);
                    trGroup11SiteFoot.Cells.Add(cellFirstGroupScootFoot);
                    dataHeaderFormat.Rows.Add(trGroup11SiteFoot);

                    // Phases are matched by Position across the two sequences; only positions 0 to
                    // 19 are examined, so a phase at any other position is never listed.
                    for (int pos = 0; pos < 20; pos++)
                    {
                        Phase phase1 = seq1.SortedPhases.FirstOrDefault(ph => ph.Position == pos);
                        Phase phase2 = seq2.SortedPhases.FirstOrDefault(ph => ph.Position == pos);
                        // A position counts if either sequence has a phase there; the missing side
                        // is then treated as having no movements and shows _valueNAStr.
                        if (phase1 == null && phase2 == null) continue;

                        // Phase header row, removed again when the phase shows no difference.
                        bool noDiffInPhase = true;
                        var trPhase = new TableRow();
                        // The phase title is built from site two's phase when it exists, otherwise
                        // from site one's.
                        var cellPhase = new TableCell(createPhaseLongNameTable(phase2 == null ? phase1 : phase2));
                        cellPhase.ColumnSpan = cols;
                        cellPhase.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        trPhase.Cells.Add(cellPhase);
                        data1.Rows.Add(trPhase);

                        // Movement classes are matched by ID 1 to 12, and a class is compared when
                        // either site includes it.
                        for (int id = 1; id <= 12; id++)
                        {
                            diffFormat = false;
                            Movement_class mc = _site1.IncludedMovementClasses.FirstOrDefault(mc0 => mc0.ID == id);
                            Movement_class mc2 = _site2.IncludedMovementClasses.FirstOrDefault(mc0 => mc0.ID == id);
                            if (mc == null && mc2 == null) continue;

                            // In underlying-model mode, site two's class is looked up in
                            // CurrentVersionMovementClasses instead of the included list, though
                            // the skip test above still used the included lists.
                            if (_compareUnderlyingModel)
                                mc2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(mc0 => mc0.ID == id);

                            // Each class yields a row pair that starts with the site name and is
                            // later added to the report only if something in it differs.
                            var trSite1 = new TableRow();
                            var trSite2 = new TableRow();
                            trSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                            trSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                            // Both classes' LongName_ForDisplay values are handed to
                            // CreateRowWithProperties along with both rows; a true result flags
                            // the pair as differing even if every origin cell matches.
                            if (CreateRowWithProperties(mc, mc2, trSite1, trSite2, new string[] { "LongName_ForDisplay" }))
                                diffFormat = true;

                            // Each origin yields one cell per site, giving the 8 data columns
                            // under the orientation headers.
                            for (int origin = 0; origin < 8; origin++)
                            {
                                var pv = new Paragraph();
                                var p1 = new Paragraph();
                                string str1 = "", str2 = "";

                                // Site one's vehicle movements for this class and origin are
                                // ordered by LocalDestinationForSorting, so the same set of
                                // movements always produces the same text.
                                IEnumerable<Phasemovement_vehicle> vehicles1 = phase1 != null
                                    ? phase1.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Movement_class.ID == id && (int)phVeh.MovementVehOD.Origin == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting)
                                    : null;
                                if (vehicles1 != null)
                                {
                                    foreach (var phVeh in vehicles1)
                                    {
                                        pv.Inlines.Add(phVeh.MovementVehOD.ODMovName);
                                        // str1 collects the names with no separator, purely for
                                        // comparison; for example, names "A" then "B" give "AB",
                                        // while the paragraph shows them as separate inlines.
                                        str1 += phVeh.MovementVehOD.ODMovName;
                                    }
                                }
                                // When there are no movements, the cell and the comparison string
                                // both become _valueNAStr, so two empty sides compare as equal.
                                if (pv.Inlines.Count == 0)
                                {
                                    pv.Inlines.Add(new Run(_valueNAStr));
                                    str1 = _valueNAStr;
                                }

                                // Site two's cell is built exactly like site one's, so the two
                                // strings are comparable.
                                IEnumerable<Phasemovement_vehicle> vehicles2 = phase2 != null
                                    ? phase2.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Movement_class.ID == id && (int)phVeh.MovementVehOD.Origin == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting)
                                    : null;
                                if (vehicles2 != null)
                                {
                                    foreach (var phVeh in vehicles2)
                                    {
                                        p1.Inlines.Add(phVeh.MovementVehOD.ODMovName);
                                        str2 += phVeh.MovementVehOD.ODMovName;
                                    }
                                }
                                if (p1.Inlines.Count == 0)
                                {
                                    p1.Inlines.Add(new Run(_valueNAStr));
                                    str2 = _valueNAStr;
                                }

                                // The empty superscript runs are added after the strings are
                                // finished, so they do not affect the comparison.
                                pv.Inlines.Add(createSuperscriptRun(""));
                                pv.TextAlignment = TextAlignment.Center;
                                p1.Inlines.Add(createSuperscriptRun(""));
                                p1.TextAlignment = TextAlignment.Center;

                                // Any difference in the collected text colours both cells, red
                                // text for site one and blue for site two on yellow, and marks the
                                // class row pair as differing.
                                if (str1.CompareTo(str2) != 0)
                                {
                                    diffFormat = true;
                                    pv.Background = Brushes.Yellow;
                                    pv.Foreground = Brushes.Red;
                                    p1.Background = Brushes.Yellow;
                                    p1.Foreground = Brushes.Blue;
                                }

                                trSite1.Cells.Add(new TableCell(pv));
                                trSite2.Cells.Add(new TableCell(p1));
                            }

                            // Only a differing pair is added, followed by a full-width separator
                            // line; a pair with no difference is discarded along with its cells.
                            if (diffFormat)
                            {
                                noDiffInPhase = false;
                                diff = true;
                                data1.Rows.Add(trSite1);
                                data1.Rows.Add(trSite2);
                                var trLine = new TableRow();
                                trLine.Cells.Add(createLineCell(cols));
                                data1.Rows.Add(trLine);
                            }
                        }

                        // diffFormat is reused for the pedestrian row pair, which is built once
                        // per phase rather than per movement class.
                        diffFormat = false;
                        var trPedSite1 = new TableRow();
                        var trPedSite2 = new TableRow();
                        trPedSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        trPedSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                        var pFirstPedSiteName = new Paragraph();
                        var pSecoundPedSiteName = new Paragraph();
                        // The movement-class column of the pedestrian rows carries the fixed label
                        // "Pedestrians".
                        pFirstPedSiteName.Inlines.Add("Pedestrians");
                        pSecoundPedSiteName.Inlines.Add("Pedestrians");
                        pFirstPedSiteName.TextAlignment = TextAlignment.Center;
                        pSecoundPedSiteName.TextAlignment = TextAlignment.Center;
                        pFirstPedSiteName.Padding = new Thickness(0);
                        pSecoundPedSiteName.Padding = new Thickness(0);
                        trPedSite1.Cells.Add(new TableCell(pFirstPedSiteName));
                        trPedSite2.Cells.Add(new TableCell(pSecoundPedSiteName));

                        for (int origin = 0; origin < 8; origin++)
                        {
                            var p1 = new Paragraph();
                            var p2 = new Paragraph();
                            string str1 = "", str2 = "";

                            // Pedestrian movements for this origin are ordered by Display_id, and
                            // only those marked Running are shown.
                            IEnumerable<Phasemovement_ped> selectedPhasemovement_ped_Seq1 = phase1 != null
                                ? phase1.CurrentVersionPhaseMovementPeds.Where(phPed => (int)phPed.MovementPed.Origin == origin).OrderBy(phPed => phPed.MovementPed.Display_id)
                                : null;
                            if (selectedPhasemovement_ped_Seq1 != null)
                            {
                                foreach (var selectedPhasemovement_ped in selectedPhasemovement_ped_Seq1)
                                {
                                    if (!selectedPhasemovement_ped.Running) continue;
                                    // IDs are joined with commas; running IDs 1 and 3 produce
                                    // "1,3" both on screen and in str1.
                                    if (p1.Inlines.Count > 0)
                                    {
                                        p1.Inlines.Add(new Run("," + selectedPhasemovement_ped.MovementPed.Display_id));
                                        str1 += "," + selectedPhasemovement_ped.MovementPed.Display_id;
                                    }
                                    else
                                    {
                                        p1.Inlines.Add(new Run(selectedPhasemovement_ped.MovementPed.Display_id));
                                        str1 += selectedPhasemovement_ped.MovementPed.Display_id;
                                    }
                                }
                            }
                            // Having no running pedestrian movement, or no phase at all, shows
                            // _valueNAStr, as in the vehicle cells.
                            if (p1.Inlines.Count == 0)
                            {
                                p1.Inlines.Add(new Run(_valueNAStr));
                                str1 = _valueNAStr;
                            }

                            // Site two's pedestrian cell uses the same filter, order and joining
                            // as site one's, so equal sets produce equal strings.
                            IEnumerable<Phasemovement_ped> selectedPhasemovement_ped_Seq2 = phase2 != null
                                ? phase2.CurrentVersionPhaseMovementPeds.Where(phPed => (int)phPed.MovementPed.Origin == origin).OrderBy(phPed => phPed.MovementPed.Display_id)
                                : null;
                            if (selectedPhasemovement_ped_Seq2 != null)
                            {
                                foreach (var selectedPhasemovement_ped in selectedPhasemovement_ped_Seq2)
                                {
                                    if (!selectedPhasemovement_ped.Running) continue;
                                    if (p2.Inlines.Count > 0)
                                    {
                                        p2.Inlines.Add(new Run("," + selectedPhasemovement_ped.MovementPed.Display_id));
                                        str2 += "," + selectedPhasemovement_ped.MovementPed.Display_id;
                                    }
                                    else
                                    {
                                        p2.Inlines.Add(new Run(selectedPhasemovement_ped.MovementPed.Display_id));
                                        str2 += selectedPhasemovement_ped.MovementPed.Display_id;
                                    }
                                }
                            }
                            if (p2.Inlines.Count == 0)
                            {
                                p2.Inlines.Add(new Run(_valueNAStr));
                                str2 = _valueNAStr;
                            }

                            p1.Inlines.Add(createSuperscriptRun(""));
                            p2.Inlines.Add(createSuperscriptRun(""));
                            p1.TextAlignment = TextAlignment.Center;
                            p2.TextAlignment = TextAlignment.Center;

                            // Differing pedestrian text is highlighted with the same red and blue
                            // on yellow scheme as the vehicle cells.
                            if (str1.CompareTo(str2) != 0)
                            {
                                diffFormat = true;
                                p1.Background = Brushes.Yellow;
                                p1.Foreground = Brushes.Red;
                                p2.Background = Brushes.Yellow;
                                p2.Foreground = Brushes.Blue;
                            }

                            var tble = new TableCell(p1);
                            var tble2 = new TableCell(p2);
                            trPedSite1.Cells.Add(tble);
                            trPedSite2.Cells.Add(tble2);
                        }

                        // The pedestrian pair is added only when at least one origin differs, and
                        // it also counts toward the phase and sequence flags.
                        if (diffFormat)
                        {
                            noDiffInPhase = false;
                            diff = true;
                            data1.Rows.Add(trPedSite1);
                            data1.Rows.Add(trPedSite2);
                        }

                        // A phase title whose phase produced no differing rows is removed, so only
                        // phases with a difference appear.
                        if (noDiffInPhase)
                            data1.Rows.Remove(trPhase);
                    }

                    // The placeholder footer cell is replaced with the real summary cell.
                    dataFooter.Rows[0].Cells.Clear();
                    // The flag is reset for each sequence, so each block shows "No Difference"
                    // when it has none.
                    var p1EverythingOrDiff = new Paragraph(new Run(diff ? "" : "No Difference"));

                    var myTC1 = new TableCell(p1EverythingOrDiff);
                    myTC1.ColumnSpan = cols;
                    myTC1.TextAlignment = TextAlignment.Center;
                    dataFooter.Rows[0].Cells.Add(myTC1);
                    // Padding is applied to the data group only after all its rows exist, so every
                    // added row receives it.
                    applyRowLeftRightPadding(data1);

                    // The four groups are appended in display order, after any groups already in
                    // the table: sequence name, the two header rows, the differing data rows, then
                    // the footer.
                    table.RowGroups.Add(dataBrakeNumber); // Header

                    table.RowGroups.Add(dataHeaderFormat); // Headers

                    table.RowGroups.Add(data1); // Site Data

                    table.RowGroups.Add(dataFooter); // Footer
                }
            }
            else
            {
                // The table is looked up again here because the variable in the other branch is
                // out of scope.
                var table = FindName("tablePhaseMovement") as Table;

                // All row groups after the header group are removed, so nothing from a previous
                // comparison remains.
                while (table.RowGroups.Count > 1)
                {
                    table.RowGroups.RemoveAt(table.RowGroups.Count - 1);
                }

                // A single centred row spanning all columns tells the reader that the comparison
                // does not apply to this pair of sites.
                var trGroup = new TableRowGroup();
                trGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                trGroup.Rows.Add(new TableRow());
                trGroup.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Sites.")))
                {
                    ColumnSpan = table.Columns.Count,
                    TextAlignment = TextAlignment.Center
                });
                table.RowGroups.Add(trGroup);
            }
        }
    }
}
