/*
 * Fills the tablePhaseMovement table of a FlowDocument report with a side-by-side comparison of
 * the phase movements of two networks, _Network1 and _Network2. Signal groups are paired by the
 * site number of their first site, then sites by site number, then selected sequences by position.
 * For each paired sequence, four row groups are appended: a caption, the column headings, a body
 * of rows that differ, and a footer. The body lists, for each phase position, the vehicle
 * movements per movement class and origin leg, then the running pedestrian movements. Only rows
 * whose text differs between the networks are kept, and they are highlighted. Three flags carry
 * state across the loops and decide which footers appear.
 */
using CommunityToolkit.Mvvm.Input;
using GongSolutions.Wpf.DragDrop.Utilities;
using Newtonsoft.Json;
using Serilog;
using Serilog.Events;
using EVMEVIK;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        #region private: methods
        
        /// <summary>
        /// Does all its work through the shared table; each appended section depends on the paired
        /// group, site and sequence found in the enclosing loops.
        /// </summary>
        private void populatePhaseMovementTable()
        {
            // Set once any site of network 1 has a partner in network 2; used only by the closing
            // footer check.
            bool siteMatched = false;
            // Reset for each site, not for each sequence, so a sequence footer reads blank if this
            // sequence or an earlier sequence of the same site had a difference.
            bool differenceFound = false;
            // Set when any selected sequence anywhere finds a position match, and can only become
            // true after siteMatched has been set.
            bool sequenceMatched = false;
            
            Table table = FindName("tablePhaseMovement") as Table;
            
            int rowGroupCounter = 1;
            
            // Empties the rows of every row group except the first, which is kept as the table's
            // fixed top section. The emptied groups themselves stay in the table, and new sections
            // are appended after them.
            foreach (TableRowGroup tableRowGroup in table.RowGroups)
            {
                if (rowGroupCounter != 1)
                {
                    tableRowGroup.Rows.Clear();
                }
                
                rowGroupCounter++;
            }
            
            TableRowGroup rowGroup = new TableRowGroup();
            
            foreach (NetworkCCG ccg1 in _Network1.SortedNetworkCCGs)
            {
                // Groups are paired by the site number of their first sorted site, not by group
                // ID. A network-2 group with no sites is skipped by the null check, but a
                // network-1 group with no sites would throw on the right-hand
                // FirstOrDefault().Site.Site_no.
                NetworkCCG ccg2 = _Network2.SortedNetworkCCGs.Where(ccgs2 => ccgs2.SortedNetworkSites.FirstOrDefault() != null && ccgs2.SortedNetworkSites.FirstOrDefault().Site.Site_no == ccg1.SortedNetworkSites.FirstOrDefault().Site.Site_no).FirstOrDefault();
                
                if (ccg2 == null)
                {
                    continue;
                }
                
                // Re-read for each group, but it is the same column count of the same table; every
                // full-width cell below spans this many columns.
                int numColumns = (FindName("tablePhaseMovement") as Table).Columns.Count;
                
                foreach (NetworkSite nSite1 in ccg1.SortedNetworkSites)
                {
                    // Within a paired group, sites are paired by site number; a site missing from
                    // network 2 is skipped without setting siteMatched.
                    NetworkSite nSite2 = ccg2.SortedNetworkSites.Where(s => s.Site.Site_no == nSite1.Site.Site_no).FirstOrDefault();
                    
                    bool siteSequenceMatched = false;
                    differenceFound = false;
                    
                    if (nSite2 == null)
                    {
                        continue;
                    }
                    
                    siteMatched = true;
                    
                    // First pass: this only decides whether the site has at least one selected
                    // sequence whose position also exists in network 2. A site without one gets no
                    // section at all.
                    foreach (Sequence seq in nSite1.SortedSequences.Where(s => s.Is_selected == true))
                    {
                        // Matching uses only the sequence position, and the sequence in network 2 does not
                        // have to be selected.
                        if (nSite2.SortedSequences.Any(s => s.Position == seq.Position))
                        {
                            sequenceMatched = true;
                            siteSequenceMatched = true;
                        }
                    }
                    
                    if (siteSequenceMatched == false)
                    {
                        continue;
                    }
                    
                    // Second pass: builds one complete section for each selected sequence whose
                    // position is found in network 2.
                    foreach (Sequence sequence1 in nSite1.SortedSequences.Where(s => s.Is_selected == true))
                    {
                        if (!nSite2.SortedSequences.Any(s => s.Position == sequence1.Position))
                        {
                            continue;
                        }
                        
                        // Cannot be null, because the Any check above has already passed; if
                        // several sequences share the position, the first in sorted order is used.
                        Sequence sequence2 = nSite2.SortedSequences.FirstOrDefault(s => s.Position == sequence1.Position);
                        
                        // Each sequence gets its own caption group, heading group and body group,
                        // so every section carries its own headings in the flowing document.
                        TableRowGroup rowGroupBody = new TableRowGroup();
                        TableRowGroup captionRowGroupHeader1 = new TableRowGroup();
                        TableRowGroup captionRowGroupHeader2 = new TableRowGroup();
                        
                        captionRowGroupHeader2.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                        captionRowGroupHeader2.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                        
                        // The caption group uses the heading foreground brush resource as its
                        // background, so it is set apart from the heading group below it.
                        captionRowGroupHeader1.Background = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                        
                        // Footer for this sequence: one row holding one placeholder cell, which is
                        // replaced after the body is built.
                        rowGroup = new TableRowGroup();
                        rowGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                        rowGroup.Rows.Add(new TableRow());
                        rowGroup.Rows[0].Cells.Add(new TableCell());
                        
                        TableRow ct1 = new TableRow();
                        
                        // The caption resource is used as a format string with the group ID as {0}
                        // and the group name as {1}. string.Format throws if the resource is
                        // absent and comes back as null. The sequence name and the site name are
                        // added on separate lines.
                        Paragraph captionParagraph = new Paragraph(new Run(string.Format(TryFindResource("reportInputPhasingAndTimingCCG") as string, ccg1.NetworkCCGID, ccg1.Name))) { Inlines = { "\nSequence: " + sequence1.Name, "\nNetwork Site: " + nSite1.Site.LongName_ForDisplay } };
                        captionParagraph.Padding = new Thickness(5, 0, 0, 0);
                        
                        TableCell cell1 = new TableCell(captionParagraph);
                        cell1.ColumnSpan = numColumns;
                        
                        ct1.Cells.Add(cell1);
                        captionRowGroupHeader1.Rows.Add(ct1);
                        
                        TableRow ct2 = new TableRow();
                        
                        // NETWORK and Movement Class each span the two heading rows, so the eight
                        // leg labels in the next row sit only under the spanning cell5.
                        TableCell cell3 = new TableCell(new Paragraph(new Run("NETWORK")) { TextAlignment = TextAlignment.Left });
                        cell3.RowSpan = 2;
                        cell3.Padding = new Thickness(5, 10, 0, 0);
                        
                        TableCell cell4 = new TableCell(new Paragraph(new Run("Movement Class")) { TextAlignment = TextAlignment.Center });
                        cell4.RowSpan = 2;
                        cell4.Padding = new Thickness(0, 10, 0, 0);
                        
                        TableCell cell5 = new TableCell(new Paragraph(new Run(TryFindResource("reportInputPhasingMovRunInPhase") as string)) { TextAlignment = TextAlignment.Center });
                        // Spans the eight origin columns that each body row fills, one per value
                        // of origin from 0 to 7.
                        cell5.ColumnSpan = 8;
                        
                        ct2.Cells.Add(cell3);
                        ct2.Cells.Add(cell4);
                        ct2.Cells.Add(cell5);
                        
                        captionRowGroupHeader2.Rows.Add(ct2);
                        
                        TableRow ct3 = new TableRow();
                        
                        // The leg labels come from resources with suffixes 0 to 7, in the same
                        // order as the origin loops that fill the columns below.
                        TableCell cell6 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_0") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell7 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_1") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell8 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_2") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell9 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_3") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell10 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_4") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell11 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_5") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell12 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_6") as string)) { TextAlignment = TextAlignment.Center });
                        TableCell cell13 = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientationsShort_7") as string)) { TextAlignment = TextAlignment.Center });
                        
                        ct3.Cells.Add(cell6);
                        ct3.Cells.Add(cell7);
                        ct3.Cells.Add(cell8);
                        ct3.Cells.Add(cell9);
                        ct3.Cells.Add(cell10);
                        ct3.Cells.Add(cell11);
                        ct3.Cells.Add(cell12);
                        ct3.Cells.Add(cell13);
                        
                        captionRowGroupHeader2.Rows.Add(ct3);
                        
                        // Only phase positions 0 to 19 are compared. A position is skipped when
                        // neither sequence has a phase there, and a phase present on one side only
                        // is compared against NA cells.
                        for (int pos = 0; pos < 20; pos++)
                        {
                            Phase phase1 = sequence1.SortedPhases.FirstOrDefault(p => p.Position == pos);
                            Phase phase2 = sequence2.SortedPhases.FirstOrDefault(p => p.Position == pos);
                            
                            if (phase1 == null && phase2 == null)
                            {
                                continue;
                            }
                            
                            // Stays true while no movement or pedestrian row has been added for
                            // this phase; the phase heading row is then removed at the end of the
                            // phase.
                            bool phaseRowOnly = true;
                            
                            TableRow phaseRow = new TableRow();
                            
                            // The heading describes the network 2 phase when there is one, and
                            // falls back to the network 1 phase otherwise.
                            TableCell phaseCell = new TableCell(createPhaseLongNameTable(phase2 == null ? phase1 : phase2));
                            phaseCell.ColumnSpan = numColumns;
                            phaseCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                            
                            phaseRow.Cells.Add(phaseCell);
                            
                            rowGroupBody.Rows.Add(phaseRow);
                            
                            bool isDifferent = false;
                            
                            #region Movement classes
                            
                            // Movement classes 1 to 12 are each looked up in the site's included
                            // classes. A class that neither site includes is skipped; one included
                            // on only one side is still compared.
                            for (int movementClassId = 1; movementClassId <= 12; movementClassId++)
                            {
                                // Reset for each class, so only this class's label or origin cells
                                // decide whether its pair of rows is shown.
                                isDifferent = false;
                                
                                Movement_class mc1 = nSite1.Site.IncludedMovementClasses.FirstOrDefault(imc => imc.MC_class == movementClassId);
                                Movement_class mc2 = nSite2.Site.IncludedMovementClasses.FirstOrDefault(imc => imc.MC_class == movementClassId);
                                
                                if (mc1 == null && mc2 == null)
                                {
                                    continue;
                                }
                                
                                TableRow row1 = new TableRow();
                                TableRow row2 = new TableRow();
                                
                                row1.Cells.Add(createNetworkCell(_Network1.Name, TextAlignment.Left, FontWeights.Bold));
                                row2.Cells.Add(createNetworkCell(_Network2.Name, TextAlignment.Left, FontWeights.Bold));
                                
                                // Adds the class label cells to both rows, and a true result is
                                // treated as a difference even when every origin cell matches.
                                if (CreateRowWithProperties(mc1, mc2, row1, row2, new string[] { "LongName_ForDisplay" }) == true)
                                {
                                    isDifferent = true;
                                }
                                
                                for (int origin = 0; origin < 8; origin++)
                                {
                                    Paragraph p1 = new Paragraph();
                                    Paragraph p2 = new Paragraph();
                                    
                                    string valuePhInputVehNetwork1 = "";
                                    string valuePhInputVehNetwork2 = "";
                                    
                                    // Selects the network 1 vehicle movements of this class that
                                    // start at this origin, ordered by destination. The filter
                                    // uses each movement's own class, not mc1.
                                    IOrderedEnumerable<Phasemovement_vehicle> phVehs = phase1 == null ? null : phase1.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Movement_class.MC_class == movementClassId && phVeh.LocalOriginForSorting == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting);
                                    
                                    if (phVehs != null)
                                    {
                                        foreach (Phasemovement_vehicle phVeh1 in phVehs)
                                        {
                                            p1.Inlines.Add(phVeh1.MovementVehOD.ODMovName);
                                            
                                            // The names are joined with no separator. For example,
                                            // names "A" and "B" give "AB", and this string is what
                                            // is compared, not the displayed inlines.
                                            valuePhInputVehNetwork1 += phVeh1.MovementVehOD.ODMovName;
                                        }
                                    }
                                    
                                    // If there is no phase or no matching movement, both the
                                    // display and the comparison value become _valueNAStr, so a
                                    // side with no movements still compares equal to another side
                                    // with none.
                                    if (p1.Inlines.Count == 0)
                                    {
                                        p1.Inlines.Add(new Run(_valueNAStr));
                                        valuePhInputVehNetwork1 = _valueNAStr;
                                    }
                                    
                                    IOrderedEnumerable<Phasemovement_vehicle> phse = phase2 == null ? null : phase2.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Movement_class.MC_class == movementClassId && phVeh.LocalOriginForSorting == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting);
                                    
                                    if (phse != null)
                                    {
                                        foreach (Phasemovement_vehicle phVeh2 in phse)
                                        {
                                            p2.Inlines.Add(phVeh2.MovementVehOD.ODMovName);
                                            
                                            valuePhInputVehNetwork2 += phVeh2.MovementVehOD.ODMovName;
                                        }
                                    }
                                    
                                    if (p2.Inlines.Count == 0)
                                    {
                                        p2.Inlines.Add(new Run(_valueNAStr));
                                        valuePhInputVehNetwork2 = _valueNAStr;
                                    }
                                    
                                    // The empty superscript run is appended after the emptiness
                                    // check and never enters the comparison strings.
                                    p1.Inlines.Add(createSuperscriptRun(""));
                                    p1.TextAlignment = TextAlignment.Center;
                                    
                                    p2.Inlines.Add(createSuperscriptRun(""));
                                    p2.TextAlignment = TextAlignment.Center;
                                    
                                    // A non-zero CompareTo result marks the cell pair as
                                    // different. For example, "AB" in network 1 against NA in
                                    // network 2 highlights both cells, with red text for network 1
                                    // and blue text for network 2.
                                    if (valuePhInputVehNetwork1.CompareTo(valuePhInputVehNetwork2) != 0)
                                    {
                                        isDifferent = true;
                                        
                                        p1.Background = Brushes.Yellow;
                                        p1.Foreground = Brushes.Red;
                                        
                                        p2.Background = Brushes.Yellow;
                                        p2.Foreground = Brushes.Blue;
                                    }
                                    
                                    row1.Cells.Add(new TableCell(p1));
                                    row2.Cells.Add(new TableCell(p2));
                                }
                                
                                // The two network rows and a separator line are added only when
                                // the label or at least one origin differs, so classes that are
                                // identical are left out of the report.
                                if (isDifferent)
                                {
                                    phaseRowOnly = false;
                                    differenceFound = true;
                                    
                                    rowGroupBody.Rows.Add(row1);
                                    rowGroupBody.Rows.Add(row2);
                                    
                                    TableRow row3 = new TableRow();
                                    row3.Cells.Add(createLineCell(numColumns));
                                    rowGroupBody.Rows.Add(row3);
                                }
                            }
                            
                            #endregion
                            
                            // Reset so that the pedestrian rows are judged only on their own cells
                            // and not on the last movement class.
                            isDifferent = false;
                            
                            TableRow rowPeds1 = new TableRow();
                            TableRow rowPeds2 = new TableRow();
                            
                            rowPeds1.Cells.Add(createNetworkCell(_Network1.Name, TextAlignment.Left, FontWeights.Bold));
                            rowPeds2.Cells.Add(createNetworkCell(_Network2.Name, TextAlignment.Left, FontWeights.Bold));
                            
                            Paragraph pPeds1 = new Paragraph { };
                            Paragraph pPeds2 = new Paragraph { };
                            
                            // Pedestrian rows put the fixed label Pedestrians in the Movement
                            // Class column, so their origin cells line up with the vehicle rows.
                            pPeds1.Inlines.Add("Pedestrians");
                            pPeds2.Inlines.Add("Pedestrians");
                            
                            pPeds1.Inlines.Add(createSuperscriptRun(""));
                            pPeds2.Inlines.Add(createSuperscriptRun(""));
                            
                            pPeds1.TextAlignment = TextAlignment.Center;
                            pPeds2.TextAlignment = TextAlignment.Center;
                            
                            rowPeds1.Cells.Add(new TableCell(pPeds1));
                            rowPeds2.Cells.Add(new TableCell(pPeds2));
                            
                            for (int origin = 0; origin < 8; origin++)
                            {
                                Paragraph p1 = new Paragraph();
                                Paragraph p2 = new Paragraph();
                                
                                string valuePhInputPedNetwork1 = "";
                                string valuePhInputPedNetwork2 = "";
                                
                                // Pedestrian movements with a pedestrian record at this origin are
                                // taken in order of display ID; entries without a record are left
                                // out.
                                IOrderedEnumerable<Phasemovement_ped> phPeds1 = phase1 == null ? null : phase1.CurrentVersionPhaseMovementPeds.Where(phPed => phPed.MovementPed != null && (int)phPed.MovementPed.Origin == origin).OrderBy(phPed => phPed.MovementPed.Display_id);
                                
                                if (phPeds1 != null)
                                {
                                    foreach (Phasemovement_ped phPed in phPeds1)
                                    {
                                        // Only running pedestrian movements are listed, so a
                                        // stopped movement counts the same as having no movement.
                                        if (!phPed.Running)
                                        {
                                            continue;
                                        }
                                        
                                        // A comma goes before every ID except the first listed
                                        // one. For example, running IDs 1 and 3 give "1,3", and
                                        // the comparison string is built the same way.
                                        if (p1.Inlines.Count > 0)
                                        {
                                            p1.Inlines.Add(new Run("," + phPed.MovementPed.Display_id));
                                            valuePhInputPedNetwork1 += "," + phPed.MovementPed.Display_id;
                                        }
                                        else
                                        {
                                            p1.Inlines.Add(new Run(phPed.MovementPed.Display_id));
                                            valuePhInputPedNetwork1 += phPed.MovementPed.Display_id;
                                        }
                                    }
                                }
                                
                                if (p1.Inlines.Count == 0)
                                {
                                    p1.Inlines.Add(new Run(_valueNAStr));
                                    valuePhInputPedNetwork1 = _valueNAStr;
                                }
                                
                                IOrderedEnumerable<Phasemovement_ped> phPeds2 = phase2 == null ? null : phase2.CurrentVersionPhaseMovementPeds.Where(phPed => phPed.MovementPed != null && (int)phPed.MovementPed.Origin == origin).OrderBy(phPed => phPed.MovementPed.Display_id);
                                
                                if (phPeds2 != null)
                                {
                                    foreach (Phasemovement_ped phPed2 in phPeds2)
                                    {
                                        if (!phPed2.Running)
                                        {
                                            continue;
                                        }
                                        
                                        if (p2.Inlines.Count > 0)
                                        {
                                            p2.Inlines.Add(new Run("," + phPed2.MovementPed.Display_id));
                                            valuePhInputPedNetwork2 += "," + phPed2.MovementPed.Display_id;
                                        }
                                        else
                                        {
                                            p2.Inlines.Add(new Run(phPed2.MovementPed.Display_id));
                                            valuePhInputPedNetwork2 += phPed2.MovementPed.Display_id;
                                        }
                                    }
                                }
                                
                                if (p2.Inlines.Count == 0)
                                {
                                    p2.Inlines.Add(new Run(_valueNAStr));
                                    valuePhInputPedNetwork2 = _valueNAStr;
                                }
                                
                                p1.Inlines.Add(createSuperscriptRun(""));
                                p2.Inlines.Add(createSuperscriptRun(""));
                                
                                p1.TextAlignment = TextAlignment.Center;
                                p2.TextAlignment = TextAlignment.Center;
                                
                                if (valuePhInputPedNetwork1.CompareTo(valuePhInputPedNetwork2) != 0)
                                {
                                    isDifferent = true;
                                    
                                    p1.Background = Brushes.Yellow;
                                    p1.Foreground = Brushes.Red;
                                    
                                    p2.Background = Brushes.Yellow;
                                    p2.Foreground = Brushes.Blue;
                                }
                                
                                rowPeds1.Cells.Add(new TableCell(p1));
                                rowPeds2.Cells.Add(new TableCell(p2));
                            }
                            
                            // Pedestrian rows are shown only when they differ; unlike the movement
                            // class rows, no separator line follows them.
                            if (isDifferent)
                            {
                                phaseRowOnly = false;
                                differenceFound = true;
                                
                                rowGroupBody.Rows.Add(rowPeds1);
                                rowGroupBody.Rows.Add(rowPeds2);
                            }
                            
                            // If no vehicle or pedestrian row was kept, the phase heading is
                            // removed too, so a phase identical in both networks leaves no trace.
                            if (phaseRowOnly)
                            {
                                rowGroupBody.Rows.Remove(phaseRow);
                            }
                        }
                        
                        // The placeholder cell is replaced: the footer stays blank when a
                        // difference was found and otherwise reads No Difference, following the
                        // per-site reset of differenceFound.
                        rowGroup.Rows[0].Cells.Clear();
                        rowGroup.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run(differenceFound ? "" : "No Difference"))) { ColumnSpan = numColumns, TextAlignment = TextAlignment.Center });
                        
                        applyRowLeftRightPadding(rowGroupBody);
                        
                        // The section's four groups are appended in this order, after any groups
                        // already in the table.
                        table.RowGroups.Add(captionRowGroupHeader1);
                        table.RowGroups.Add(captionRowGroupHeader2);
                        table.RowGroups.Add(rowGroupBody);
                        table.RowGroups.Add(rowGroup);
                    }
                }
            }
            
            // Every section adds four groups, so a count of two is reached only when the table
            // began with two groups and no section was added. The emptied second group is then
            // removed.
            if (table.RowGroups.Count == 2)
            {
                table.RowGroups.RemoveAt(table.RowGroups.Count - 1);
            }
            
            // A separate closing footer, built after all sections, in place of the per-sequence
            // footers.
            rowGroup = new TableRowGroup();
            rowGroup.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
            rowGroup.Rows.Add(new TableRow());
            
            int cols = table.Columns.Count;
            
            // sequenceMatched can only be true once siteMatched is true, so this footer appears
            // exactly when no selected sequence position was matched in any paired site.
            if (siteMatched == false || sequenceMatched == false)
            {
                rowGroup.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Networks"))) { ColumnSpan = cols, TextAlignment = TextAlignment.Center });
                
                table.RowGroups.Add(rowGroup);
            }
        }
        
        #endregion
    }
}
