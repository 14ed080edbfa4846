/*
 * Fills the phase movement timing table of a two-site comparison report with rows only for the
 * movements whose settings differ between the sites. Sequences are matched by name, phases by
 * position, legs by origin orientation, vehicle movements by movement class and destination, and
 * pedestrian movements by display id. Each comparison runs twice, once from each site's side, with
 * a list of items already shown, so a matched pair appears once while an unmatched item from
 * either side still gets a row with the not-applicable marker. Differing cells get a yellow
 * background with red text for site 1 and blue for site 2, and leg and phase headings stay only
 * when something beneath them differs. For each matched sequence, four row groups are appended to
 * the table: a title, a two-row column header, the difference rows and a footer.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows;


namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Rebuilds the table named tablePhaseMovementTimingData from _site1 and _site2 on every
        /// call. There are three outcomes: one not-applicable message when the sites are not both
        /// signalled, one message when no selected site 1 sequence has a same-named site 2
        /// sequence, or one block of four row groups for each matched sequence.
        /// </summary>
        private void populatePhaseMovementTimingDataTable()
        {
            // Both sites must be signalled for phase data to be compared. IsSignals has to be true
            // on each site, so a signalled site paired with an unsignalled one also takes this
            // path and gets only the message.
            if (!(_site1.IsSignals && _site2.IsSignals))
            {
                // All row groups after the header are removed here, so nothing from an earlier
                // fill remains.
                while ((FindName("tablePhaseMovementTimingData") as Table).RowGroups.Count > 1)
                {
                    (FindName("tablePhaseMovementTimingData") as Table).RowGroups.RemoveAt((FindName("tablePhaseMovementTimingData") as Table).RowGroups.Count - 1);
                }

                // The message group uses the footer background brush from resources. If
                // TryFindResource finds nothing, or finds something that is not a Brush, the as
                // cast gives null and the group has no background of its own.
                TableRowGroup tableRowGroupNoPhases = new TableRowGroup();
                tableRowGroupNoPhases.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                tableRowGroupNoPhases.Rows.Add(new TableRow());
                // ColumnSpan is the table's column count, so this single cell stretches across
                // every column, however many the table definition holds.
                tableRowGroupNoPhases.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Sites."))) { ColumnSpan = (FindName("tablePhaseMovementTimingData") as Table).Columns.Count, TextAlignment = TextAlignment.Center });

                (FindName("tablePhaseMovementTimingData") as Table).RowGroups.Add(tableRowGroupNoPhases);

                // Returning here skips all sequence work, so neither site's sequence list is read
                // when the sites are not both signalled.
                return;
            }

            // someParametersChanged collects differences for one sequence and decides the footer
            // text. It is reset for each matched sequence.
            bool someParametersChanged = false;
            // movementParametersChanged covers one compared vehicle or pedestrian pair and decides
            // whether that pair's two rows are written at all.
            bool movementParametersChanged = false;
            // haveMatchingSequences only chooses between the early message and the full
            // comparison.
            bool haveMatchingSequences = false;

            // headerTable is the same table looked up by name above. Its first row group is
            // treated as the permanent header and is always kept.
            Table headerTable = (FindName("tablePhaseMovementTimingData") as Table);

            // count starts at 1, so the first row group is passed over and every later group has
            // its rows cleared. Those groups stay in the table, now empty, and the new blocks are
            // appended after them.
            int count = 1;
            foreach (TableRowGroup tableRowGroup in headerTable.RowGroups)
            {
                if (count != 1)
                {
                    tableRowGroup.Rows.Clear();
                }
                count++;
            }

            // A sequence counts only when it is selected in site 1 and some site 2 sequence has
            // exactly the same Name. The selection flag of the site 2 sequence is not checked.
            foreach (Sequence seq in _site1.SortedSequences.Where(s => s.Is_selected))
            {
                if (_site2.SortedSequences.Any(s => s.Name == seq.Name))
                {
                    haveMatchingSequences = true;
                }
            }

            // With no name match at all there is nothing to pair, so one centred message row is
            // added and the method ends without drawing any sequence block.
            if (haveMatchingSequences == false)
            {
                TableRowGroup tableRowGroupNoSequenceName2 = new TableRowGroup();
                tableRowGroupNoSequenceName2.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                tableRowGroupNoSequenceName2.Rows.Add(new TableRow());
                tableRowGroupNoSequenceName2.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Both Sites do not have a Sequence with the same Name for Input Comparison"))) { ColumnSpan = (FindName("tablePhaseMovementTimingData") as Table).Columns.Count, TextAlignment = TextAlignment.Center });
                headerTable.RowGroups.Add(tableRowGroupNoSequenceName2);
                return;
            }

            // Each selected site 1 sequence that has a same-named site 2 sequence gets its own
            // block, in site 1's SortedSequences order. For example, if site 1 selects A and B and
            // site 2 has B and C, only B produces a block.
            foreach (Sequence seq1 in _site1.SortedSequences.Where(s => s.Is_selected))
            {
                if (!_site2.SortedSequences.Any(s => s.Name == seq1.Name))
                {
                    // Unmatched site 1 sequences are skipped without any message here. Only the
                    // case where every selected sequence is unmatched shows a message, earlier on.
                    continue;
                }

                // If site 2 has several sequences with this name, the first one in its
                // SortedSequences order becomes the partner.
                Sequence seq2 = _site2.SortedSequences.FirstOrDefault(s => s.Name == seq1.Name);
                // Reset for each sequence, so the footer of each block reports only that block's
                // differences.
                someParametersChanged = false;

                // The footer group is made before the rows so that its single row exists. Its cell
                // is replaced at the end, once someParametersChanged is known.
                TableRowGroup tableRowGroupFooter = new TableRowGroup();
                tableRowGroupFooter.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                tableRowGroupFooter.Rows.Add(new TableRow());
                tableRowGroupFooter.Rows[0].Cells.Add(new TableCell());

                // columnCount is read once and used for full-width cells in this block: phase
                // headings, separator lines and the footer.
                int columnCount = (FindName("tablePhaseMovementTimingData") as Table).Columns.Count;

                // These three groups and the footer form the block for this sequence. They are
                // attached to the table only after every phase has been processed.
                TableRowGroup tableRowGroupSite1Site2Sequence = new TableRowGroup();
                TableRowGroup tableRowGroupSite1Site2HeaderWhite = new TableRowGroup();
                TableRowGroup tableRowGroupSite1Site2Rows = new TableRowGroup();

                // The header group takes the table header brushes, so both of its rows look like
                // the table's own header.
                tableRowGroupSite1Site2HeaderWhite.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                tableRowGroupSite1Site2HeaderWhite.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;

                // The title group uses the alternate row background, which sets the sequence name
                // apart from the header below it.
                tableRowGroupSite1Site2Sequence.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                // The title row shows a bold label followed by the site 1 sequence name, which
                // equals the site 2 name by the matching rule.
                TableRow tableRowHeaderSequence = new TableRow();
                {
                    Paragraph paragraphSuperTitle = new Paragraph();

                    Run run1SuperTitle = new Run("Sequence:     ");
                    run1SuperTitle.FontWeight = FontWeights.Bold;
                    paragraphSuperTitle.Inlines.Add(run1SuperTitle);

                    Run run2SuperTitle = new Run(seq1.Name);
                    paragraphSuperTitle.Inlines.Add(run2SuperTitle);
                    // A left padding of 5 lines the title text up with the padded Site heading in
                    // the next group.
                    paragraphSuperTitle.Padding = new Thickness(5, 0, 0, 0);

                    TableCell tableCellSuperTitle = new TableCell(paragraphSuperTitle);
                    // The title cell spans every column of the table.
                    tableCellSuperTitle.ColumnSpan = headerTable.Columns.Count;
                    tableRowHeaderSequence.Cells.Add(tableCellSuperTitle);
                    tableRowGroupSite1Site2Sequence.Rows.Add(tableRowHeaderSequence);
                }

                // The descriptor row holds eight headings. Site, Turn, Movement Class, Phase
                // Transition and Undetected span two rows, while the three timing headings span
                // one, so the units row below fills only the columns under those three.
                TableRow tableRowHeaderDescritors = new TableRow();
                {
                    Paragraph paragraphDescriptorMovementClass = new Paragraph(new Run("Site"));
                    paragraphDescriptorMovementClass.TextAlignment = TextAlignment.Left;
                    paragraphDescriptorMovementClass.Padding = new Thickness(5, 0, 0, 0);
                    TableCell tableCellDescriptorMovementClass = new TableCell(paragraphDescriptorMovementClass);
                    tableCellDescriptorMovementClass.RowSpan = 2;

                    Paragraph paragraphDescriptorMovementType = new Paragraph(new Run("Turn"));
                    paragraphDescriptorMovementType.TextAlignment = TextAlignment.Left;
                    TableCell tableCellDescriptorMovementType = new TableCell(paragraphDescriptorMovementType);
                    tableCellDescriptorMovementType.RowSpan = 2;

                    Paragraph paragraphDescriptorMovVehClass = new Paragraph(new Run("Movement Class"));
                    paragraphDescriptorMovVehClass.TextAlignment = TextAlignment.Center;
                    TableCell tableCellDescriptorMovVehClass = new TableCell(paragraphDescriptorMovVehClass);
                    tableCellDescriptorMovVehClass.RowSpan = 2;

                    // Early Cut-Off, Late Start and Red Arrow Drop Off have no RowSpan, so the
                    // seconds labels in the next row sit under them.
                    Paragraph paragraphDescriptorEarlyCutoff = new Paragraph(new Run("Early Cut-Off"));
                    paragraphDescriptorEarlyCutoff.TextAlignment = TextAlignment.Center;
                    TableCell tableCellEarlyCutoff = new TableCell(paragraphDescriptorEarlyCutoff);
                    Paragraph paragraphDescriptorLateStart = new Paragraph(new Run("Late Start"));
                    paragraphDescriptorLateStart.TextAlignment = TextAlignment.Center;
                    TableCell tableCellDescriptorLateStart = new TableCell(paragraphDescriptorLateStart);
                    Paragraph paragraphDescriptorRAE = new Paragraph(new Run("Red Arrow Drop Off"));
                    paragraphDescriptorRAE.TextAlignment = TextAlignment.Center;
                    TableCell tableCellDescriptorRAE = new TableCell(paragraphDescriptorRAE);

                    // Data cells are matched to headings by position only. In each pedestrian row
                    // the seventh cell holds the Terminate value, so that value appears under this
                    // Phase Transition heading.
                    Paragraph paragraphDescriptorHoldTillPhaseEnd = new Paragraph(new Run("Phase Transition"));
                    paragraphDescriptorHoldTillPhaseEnd.TextAlignment = TextAlignment.Center;
                    TableCell tableCellDescriptorHoldTillPhaseEnd = new TableCell(paragraphDescriptorHoldTillPhaseEnd);
                    tableCellDescriptorHoldTillPhaseEnd.RowSpan = 2;

                    Paragraph paragraphDescriptorUndetected = new Paragraph(new Run("Undetected"));
                    paragraphDescriptorUndetected.TextAlignment = TextAlignment.Center;
                    TableCell tableCellDescriptorUndetected = new TableCell(paragraphDescriptorUndetected);
                    tableCellDescriptorUndetected.RowSpan = 2;

                    // The order of these Add calls sets the column order and must stay aligned
                    // with the order in which the data rows add their cells.
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorMovementClass);
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorMovementType);
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorMovVehClass);
                    tableRowHeaderDescritors.Cells.Add(tableCellEarlyCutoff);
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorLateStart);
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorRAE);
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorHoldTillPhaseEnd);
                    tableRowHeaderDescritors.Cells.Add(tableCellDescriptorUndetected);
                    tableRowGroupSite1Site2HeaderWhite.Rows.Add(tableRowHeaderDescritors);
                }

                // The units row needs only three cells because the other five headings already
                // fill its remaining columns through RowSpan 2.
                TableRow tableRowHeaderUnits = new TableRow();
                {
                    // All three timing columns share the label from the unitstring_Sec resource.
                    Paragraph paragraphstart = new Paragraph(new Run(TryFindResource("unitstring_Sec") as string));
                    paragraphstart.TextAlignment = TextAlignment.Center;
                    TableCell tablecellstart = new TableCell(paragraphstart);
                    Paragraph paragraphcutoff = new Paragraph(new Run(TryFindResource("unitstring_Sec") as string));
                    paragraphcutoff.TextAlignment = TextAlignment.Center;
                    TableCell tablecellcutoff = new TableCell(paragraphcutoff);
                    Paragraph paragraphRAE = new Paragraph(new Run(TryFindResource("unitstring_Sec") as string));
                    paragraphRAE.TextAlignment = TextAlignment.Center;
                    TableCell tablecellRAE = new TableCell(paragraphRAE);

                    tableRowHeaderUnits.Cells.Add(tablecellstart);
                    tableRowHeaderUnits.Cells.Add(tablecellcutoff);
                    tableRowHeaderUnits.Cells.Add(tablecellRAE);
                    tableRowGroupSite1Site2HeaderWhite.Rows.Add(tableRowHeaderUnits);
                }

                // The order of these names fixes the order of the last five cells in every data
                // row. The same strings are the switch labels below, so renaming one here without
                // changing its case leaves both sides holding empty strings, which compare equal
                // and are never flagged.
                List<string> any_change_potential_reasons = new() { "Early Cut Off", "Late Start", "Red Arrow Drop Off", "Terminate", "Undetected" };

                // Only phase positions 0 to 19 are scanned. A phase whose Position lies outside
                // that range in either sequence never takes part in the comparison.
                int pos = 0;
                while (pos < 20)
                {
                    // Phases are paired by Position, not by name: the phase at position 2 in site
                    // 1 is compared with the phase at position 2 in site 2. If a sequence holds
                    // two phases with the same Position, only the first in SortedPhases is used.
                    Phase phase1 = seq1.SortedPhases.FirstOrDefault(phase => phase.Position == pos);
                    Phase phase2 = seq2.SortedPhases.FirstOrDefault(phase => phase.Position == pos);

                    // A position is handled when at least one sequence has a phase there. The
                    // missing side then contributes null lists, so each of the other side's
                    // movements gets the not-applicable marker.
                    if (phase1 != null || phase2 != null)
                    {
                        // noPhaseDifferences stays true until some vehicle or pedestrian pair of
                        // this phase is written. It then decides whether the phase heading is
                        // kept.
                        bool noPhaseDifferences = true;

                        TableRow tableRowPhase = new TableRow();
                        // The heading is built from the site 2 phase when one exists, and from the
                        // site 1 phase otherwise.
                        TableCell tableCellPhase = new TableCell(createPhaseLongNameTable(phase2 == null ? phase1 : phase2));
                        tableCellPhase.ColumnSpan = columnCount;
                        tableCellPhase.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        tableRowPhase.Cells.Add(tableCellPhase);
                        // The heading row is added before its contents so that it sits above them.
                        // It is taken out again at the end of the phase when nothing under it
                        // differed.
                        tableRowGroupSite1Site2Rows.Rows.Add(tableRowPhase);

                        int origin = 0;
                        // Leg origins 0 to 7 are tried. Each value is cast to enumSILegOrientations
                        // and also used to build the "enumLegOrientation_" resource key for the
                        // leg heading.
                        while (origin < 8)
                        {
                            // Vehicle movements are filtered to Running ones that start at the
                            // current leg, and sorted by LocalDestinationForSorting. These queries
                            // are deferred and their lambdas capture origin, so they read origin
                            // each time they are enumerated. Every use here happens before
                            // origin++ at the end of the iteration; holding one past that point
                            // would filter by the next leg.
                            IEnumerable<Phasemovement_vehicle> phaseMovVehSorted1 = phase1 != null
                                ? phase1.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Running && phVeh.MovementVehOD.Origin == (enumSILegOrientations)origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting)
                                : null;

                            // The _asTemplate side is built the same way from the site 2 phase. It
                            // stays null when site 2 has no phase at this position.
                            IEnumerable<Phasemovement_vehicle> phaseMovVehSorted2_asTemplate = phase2 != null
                                ? phase2.CurrentVersionPhaseMovementVehicles.Where(phVeh => phVeh.Running && phVeh.MovementVehOD.Origin == (enumSILegOrientations)origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting)
                                : null;

                            // Pedestrian movements are filtered by origin only and sorted by
                            // Display_id. Running is tested later, so a stopped crossing can still
                            // take part when its counterpart runs.
                            IEnumerable<Phasemovement_ped> phasemovPedSorted1 = phase1 != null
                                ? phase1.CurrentVersionPhaseMovementPeds.Where(phPed => phPed.MovementPed.Origin == (enumSILegOrientations)origin).OrderBy(phPed => phPed.MovementPed.Display_id)
                                : null;

                            IEnumerable<Phasemovement_ped> phasemovPedSorted2_asTemplate = phase2 != null
                                ? phase2.CurrentVersionPhaseMovementPeds.Where(phPed => phPed.MovementPed.Origin == (enumSILegOrientations)origin).OrderBy(phPed => phPed.MovementPed.Display_id)
                                : null;

                            // A leg is compared only when site 1 has an existing leg with this
                            // orientation and either site has at least one running vehicle or
                            // pedestrian movement from it. A leg that exists only at site 2 is
                            // never compared, even when site 2 has movements from it.
                            if (seq1.Site.SortedExistingLegs.FirstOrDefault(leg => leg.Orientation == (enumSILegOrientations)origin) != null &&
                                ((phaseMovVehSorted1 != null && phaseMovVehSorted1.Any()) ||
                                 (phaseMovVehSorted2_asTemplate != null && phaseMovVehSorted2_asTemplate.Any()) ||
                                 (phasemovPedSorted1 != null && phasemovPedSorted1.Any(s => s.Running)) ||
                                 (phasemovPedSorted2_asTemplate != null && phasemovPedSorted2_asTemplate.Any(s => s.Running))))
                            {
                                // The From: leg heading is added lazily, just before the first
                                // written pair of this leg, so a leg with no differences produces
                                // no heading.
                                bool legRowAdded = false;
                                // This list spans all twelve classes of the current leg. The site
                                // 2 pass below uses it to skip movements that were already shown
                                // as partners of site 1 movements.
                                List<Phasemovement_vehicle> existingPhaseMovVehsInComparison = new List<Phasemovement_vehicle>();

                                int id = 1;
                                // Movement classes 1 to 12 are compared in order. A vehicle
                                // movement whose MC_class lies outside that range is never shown.
                                while (id <= 12)
                                {
                                    // As with origin, these deferred queries capture id. They are
                                    // fully used before id++ at the bottom of this loop.
                                    IEnumerable<Phasemovement_vehicle> phaseMovVehsOfClass1 = phaseMovVehSorted1 == null ? null : phaseMovVehSorted1.Where(phVeh => phVeh.MC_class == id);
                                    IEnumerable<Phasemovement_vehicle> phaseMovVehsOfClass2 = phaseMovVehSorted2_asTemplate == null ? null : phaseMovVehSorted2_asTemplate.Where(phVeh => phVeh.MC_class == id);

                                    // These two variables hold the pair being compared. Either one
                                    // may end up null when the movement exists at only one site.
                                    Phasemovement_vehicle phaseMovVeh1_currentMC = null;
                                    Phasemovement_vehicle phaseMovVeh2_currentMC = null;

                                    if (phaseMovVehsOfClass1 != null)
                                    {
                                        foreach (Phasemovement_vehicle phaseMovVeh in phaseMovVehsOfClass1)
                                        {
                                            // Skipping movements already in the list keeps each
                                            // movement to a single row pair across both passes.
                                            if (existingPhaseMovVehsInComparison.Contains(phaseMovVeh))
                                            {
                                                continue;
                                            }

                                            existingPhaseMovVehsInComparison.Add(phaseMovVeh);
                                            phaseMovVeh1_currentMC = phaseMovVeh;
                                            // Movements are paired across the sites by destination
                                            // within the same phase index, leg origin and movement
                                            // class. When there is no partner, site 2 shows the
                                            // not-applicable marker and the row is highlighted.
                                            phaseMovVeh2_currentMC = phaseMovVehsOfClass2 == null ? null : phaseMovVehsOfClass2.FirstOrDefault(other => other.MovementVehOD.Destination == phaseMovVeh1_currentMC.MovementVehOD.Destination);

                                            // The partner is recorded too, so the site 2 pass
                                            // skips it rather than showing it a second time. For
                                            // example, suppose site 1 has two class 1 movements
                                            // from this leg, to destinations X and Y, and site 2
                                            // has only X. X is paired and recorded, Y gets a
                                            // not-applicable partner, and the site 2 pass skips X.
                                            if (phaseMovVeh2_currentMC != null)
                                            {
                                                existingPhaseMovVehsInComparison.Add(phaseMovVeh2_currentMC);
                                            }

                                            // Reset for each pair, so a difference in one movement
                                            // never causes another movement's rows to be written.
                                            movementParametersChanged = false;

                                            // Movement class definitions are looked up by MC_class
                                            // in each site's IncludedMovementClasses.
                                            Movement_class movementClassSite1 = _site1.IncludedMovementClasses.FirstOrDefault(movementClass => movementClass.MC_class == id);
                                            Movement_class movementClassSite2 = _site2.IncludedMovementClasses.FirstOrDefault(movementClass => movementClass.MC_class == id);

                                            // When neither site includes class id, the pair is
                                            // dropped without rows. Its movements were already
                                            // recorded above, so the site 2 pass does not show
                                            // them either.
                                            if (movementClassSite1 == null && movementClassSite2 == null)
                                            {
                                                continue;
                                            }

                                            // When _compareUnderlyingModel is set, site 2's class
                                            // comes from CurrentVersionMovementClasses instead,
                                            // while site 1 still uses IncludedMovementClasses.
                                            if (_compareUnderlyingModel)
                                            {
                                                movementClassSite2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(movementClass => movementClass.MC_class == id);
                                            }

                                            // Two rows are built for each pair, one per site. Both
                                            // gain their cells in the same order, so their columns
                                            // line up.
                                            TableRow tableRowMVParametersSite1 = new TableRow();
                                            TableRow tableRowMVParametersSite2 = new TableRow();

                                            // The first cell of each row is the site's name in
                                            // bold, in the Site column.
                                            Paragraph paragraphSite1 = new Paragraph(new Run(_site1.Name));
                                            paragraphSite1.TextAlignment = TextAlignment.Left;
                                            paragraphSite1.FontWeight = FontWeights.Bold;
                                            tableRowMVParametersSite1.Cells.Add(new TableCell(paragraphSite1));

                                            Paragraph paragraphSite2 = new Paragraph(new Run(_site2.Name));
                                            paragraphSite2.TextAlignment = TextAlignment.Left;
                                            paragraphSite2.FontWeight = FontWeights.Bold;
                                            tableRowMVParametersSite2.Cells.Add(new TableCell(paragraphSite2));

                                            Paragraph paragraphMVSite1 = new Paragraph();
                                            Paragraph paragraphMVSite2 = new Paragraph();

                                            // The Turn cell shows the movement's ODMovName.
                                            paragraphMVSite1.Inlines.Add(phaseMovVeh1_currentMC.MovementVehOD.ODMovName);

                                            if (phaseMovVeh2_currentMC != null)
                                            {
                                                paragraphMVSite2.Inlines.Add(phaseMovVeh2_currentMC.MovementVehOD.ODMovName);
                                            }
                                            else
                                            {
                                                paragraphMVSite2.Inlines.Add(_valueNAStr);
                                                movementParametersChanged = true;

                                                // Highlight colours are the same throughout the
                                                // report: yellow background on both cells, red text
                                                // on the site 1 side and blue text on the site 2
                                                // side.
                                                paragraphMVSite1.Background = Brushes.Yellow;
                                                paragraphMVSite1.Foreground = Brushes.Red;

                                                paragraphMVSite2.Background = Brushes.Yellow;
                                                paragraphMVSite2.Foreground = Brushes.Blue;
                                            }

                                            paragraphMVSite1.TextAlignment = TextAlignment.Left;
                                            paragraphMVSite2.TextAlignment = TextAlignment.Left;
                                            tableRowMVParametersSite1.Cells.Add(new TableCell(paragraphMVSite1));
                                            tableRowMVParametersSite2.Cells.Add(new TableCell(paragraphMVSite2));

                                            // CreateRowWithProperties receives both movement
                                            // classes and both rows, after the Turn cells have
                                            // been added, along with the single property name
                                            // LongName_ForDisplay. A true result counts as a
                                            // difference for this pair.
                                            if (CreateRowWithProperties(movementClassSite1, movementClassSite2, tableRowMVParametersSite1, tableRowMVParametersSite2, new string[] { "LongName_ForDisplay" }))
                                            {
                                                movementParametersChanged = true;
                                            }

                                            // Each row gets one cell for every listed setting, in
                                            // the list's order.
                                            foreach (string jj in any_change_potential_reasons)
                                            {
                                                Paragraph paragraphValueSite1 = new Paragraph();
                                                Paragraph paragraphValueSite2 = new Paragraph();
                                                string valueSite1 = "";
                                                string valueSite2 = "";

                                                switch (jj)
                                                {
                                                    case "Early Cut Off":
                                                        // Timings are compared as formatted text. An enabled
                                                        // early cut-off of 3.5 gives 3.50 and one of 2 gives
                                                        // 2.00; these differ and are highlighted. Values of
                                                        // 3.504 and 3.501 both give 3.50 and count as equal.
                                                        // A disabled cut-off shows No, whatever Early_cutoff
                                                        // holds.
                                                        valueSite1 = phaseMovVeh1_currentMC.Is_early_cutoff ? phaseMovVeh1_currentMC.Early_cutoff.ToString("F2") : "No";
                                                        valueSite2 = phaseMovVeh2_currentMC == null ? _valueNAStr : (phaseMovVeh2_currentMC.Is_early_cutoff ? phaseMovVeh2_currentMC.Early_cutoff.ToString("F2") : "No");
                                                        break;

                                                    case "Late Start":
                                                        valueSite1 = phaseMovVeh1_currentMC.Is_late_start ? phaseMovVeh1_currentMC.Late_start.ToString("F2") : "No";
                                                        valueSite2 = phaseMovVeh2_currentMC == null ? _valueNAStr : (phaseMovVeh2_currentMC.Is_late_start ? phaseMovVeh2_currentMC.Late_start.ToString("F2") : "No");
                                                        break;

                                                    case "Red Arrow Drop Off":
                                                        // Red arrow drop-off is formatted with no decimals.
                                                        // For example, 4.2 and 3.8 both become 4 and are not
                                                        // flagged.
                                                        valueSite1 = phaseMovVeh1_currentMC.Is_red_arrow_drop_off_enabled ? phaseMovVeh1_currentMC.Red_arrow_drop_off.ToString("F0") : "No";
                                                        valueSite2 = phaseMovVeh2_currentMC == null ? _valueNAStr : (phaseMovVeh2_currentMC.Is_red_arrow_drop_off_enabled ? phaseMovVeh2_currentMC.Red_arrow_drop_off.ToString("F0") : "No");
                                                        break;

                                                    case "Terminate":
                                                        // Terminate and Undetected are shown as Yes or No. A
                                                        // missing site 2 partner shows the marker instead.
                                                        valueSite1 = phaseMovVeh1_currentMC.Terminates ? "Yes" : "No";
                                                        valueSite2 = phaseMovVeh2_currentMC == null ? _valueNAStr : (phaseMovVeh2_currentMC.Terminates ? "Yes" : "No");
                                                        break;

                                                    case "Undetected":
                                                        valueSite1 = phaseMovVeh1_currentMC.Undetected ? "Yes" : "No";
                                                        valueSite2 = phaseMovVeh2_currentMC == null ? _valueNAStr : (phaseMovVeh2_currentMC.Undetected ? "Yes" : "No");
                                                        break;
                                                }

                                                paragraphValueSite1.Inlines.Add(valueSite1);
                                                paragraphValueSite2.Inlines.Add(valueSite2);
                                                paragraphValueSite1.TextAlignment = TextAlignment.Center;
                                                paragraphValueSite2.TextAlignment = TextAlignment.Center;

                                                // Any textual difference between the two strings,
                                                // including one side holding the not-applicable
                                                // marker, marks the pair as changed and highlights
                                                // both cells. Equal values leave the cells unstyled.
                                                if (valueSite1.CompareTo(valueSite2) != 0)
                                                {
                                                    movementParametersChanged = true;

                                                    paragraphValueSite1.Background = Brushes.Yellow;
                                                    paragraphValueSite1.Foreground = Brushes.Red;

                                                    paragraphValueSite2.Background = Brushes.Yellow;
                                                    paragraphValueSite2.Foreground = Brushes.Blue;
                                                }

                                                tableRowMVParametersSite1.Cells.Add(new TableCell(paragraphValueSite1));
                                                tableRowMVParametersSite2.Cells.Add(new TableCell(paragraphValueSite2));
                                            }

                                            // Only changed pairs are written. A pair with
                                            // identical settings on both sides leaves no trace in
                                            // the report.
                                            if (movementParametersChanged)
                                            {
                                                noPhaseDifferences = false;
                                                someParametersChanged = true;

                                                if (!legRowAdded)
                                                {
                                                    TableRow tableRowLeg = new TableRow();
                                                    // The heading reads From: followed by the resource
                                                    // found under enumLegOrientation_ plus the origin
                                                    // number, for example enumLegOrientation_3 for
                                                    // origin 3. A missing resource gives null, and the
                                                    // heading then reads only From: .
                                                    TableCell tableCellMovementClass = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString()) }));
                                                    tableCellMovementClass.ColumnSpan = headerTable.Columns.Count;
                                                    tableCellMovementClass.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                                    tableRowLeg.Cells.Add(tableCellMovementClass);
                                                    tableRowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                                    tableRowGroupSite1Site2Rows.Rows.Add(tableRowLeg);
                                                    legRowAdded = true;
                                                }

                                                // The site 1 row always comes before the site 2 row.
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowMVParametersSite1);
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowMVParametersSite2);

                                                // A full-width line row from createLineCell
                                                // separates each vehicle pair from the next.
                                                TableRow tableRowLine = new TableRow();
                                                tableRowLine.Cells.Add(createLineCell(columnCount));
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowLine);
                                            }
                                        }
                                    }

                                    // The site 2 pass mirrors the site 1 pass with the roles
                                    // swapped. It shows the site 2 movements that were not
                                    // partners of any site 1 movement, and here site 1 is the side
                                    // that may be missing.
                                    if (phaseMovVehsOfClass2 != null)
                                    {
                                        foreach (Phasemovement_vehicle phaseMovVeh in phaseMovVehsOfClass2)
                                        {
                                            // Movements recorded as partners in the site 1 pass
                                            // are skipped here, so a matched pair is never shown
                                            // twice.
                                            if (existingPhaseMovVehsInComparison.Contains(phaseMovVeh))
                                            {
                                                continue;
                                            }

                                            existingPhaseMovVehsInComparison.Add(phaseMovVeh);
                                            phaseMovVeh2_currentMC = phaseMovVeh;
                                            // This is the reverse of the partner search above: it
                                            // looks for a site 1 movement of the same class with
                                            // the same destination.
                                            phaseMovVeh1_currentMC = phaseMovVehsOfClass1 == null ? null : phaseMovVehsOfClass1.FirstOrDefault(other => other.MovementVehOD.Destination == phaseMovVeh2_currentMC.MovementVehOD.Destination);

                                            if (phaseMovVeh1_currentMC != null)
                                            {
                                                existingPhaseMovVehsInComparison.Add(phaseMovVeh1_currentMC);
                                            }

                                            movementParametersChanged = false;

                                            // The class lookup, the skip rule and the
                                            // _compareUnderlyingModel override are the same as in
                                            // the site 1 pass.
                                            Movement_class movementClassSite1 = _site1.IncludedMovementClasses.FirstOrDefault(movementClass => movementClass.MC_class == id);
                                            Movement_class movementClassSite2 = _site2.IncludedMovementClasses.FirstOrDefault(movementClass => movementClass.MC_class == id);

                                            if (movementClassSite1 == null && movementClassSite2 == null)
                                            {
                                                continue;
                                            }

                                            if (_compareUnderlyingModel)
                                            {
                                                movementClassSite2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(movementClass => movementClass.MC_class == id);
                                            }

                                            TableRow tableRowMVParametersSite1 = new TableRow();
                                            TableRow tableRowMVParametersSite2 = new TableRow();

                                            Paragraph paragraphSite1 = new Paragraph(new Run(_site1.Name));
                                            paragraphSite1.TextAlignment = TextAlignment.Left;
                                            paragraphSite1.FontWeight = FontWeights.Bold;
                                            tableRowMVParametersSite1.Cells.Add(new TableCell(paragraphSite1));

                                            Paragraph paragraphSite2 = new Paragraph(new Run(_site2.Name));
                                            paragraphSite2.TextAlignment = TextAlignment.Left;
                                            paragraphSite2.FontWeight = FontWeights.Bold;
                                            tableRowMVParametersSite2.Cells.Add(new TableCell(paragraphSite2));

                                            Paragraph paragraphMVSite1 = new Paragraph();
                                            Paragraph paragraphMVSite2 = new Paragraph();

                                            // The site 2 turn name is always present here. The
                                            // site 1 side shows a turn name only when a partner
                                            // was found.
                                            paragraphMVSite2.Inlines.Add(phaseMovVeh2_currentMC.MovementVehOD.ODMovName);

                                            if (phaseMovVeh1_currentMC != null)
                                            {
                                                paragraphMVSite1.Inlines.Add(phaseMovVeh1_currentMC.MovementVehOD.ODMovName);
                                            }
                                            else
                                            {
                                                paragraphMVSite1.Inlines.Add(_valueNAStr);
                                                movementParametersChanged = true;

                                                paragraphMVSite1.Background = Brushes.Yellow;
                                                paragraphMVSite1.Foreground = Brushes.Red;

                                                paragraphMVSite2.Background = Brushes.Yellow;
                                                paragraphMVSite2.Foreground = Brushes.Blue;
                                            }

                                            paragraphMVSite1.TextAlignment = TextAlignment.Left;
                                            paragraphMVSite2.TextAlignment = TextAlignment.Left;
                                            tableRowMVParametersSite1.Cells.Add(new TableCell(paragraphMVSite1));
                                            tableRowMVParametersSite2.Cells.Add(new TableCell(paragraphMVSite2));

                                            if (CreateRowWithProperties(movementClassSite1, movementClassSite2, tableRowMVParametersSite1, tableRowMVParametersSite2, new string[] { "LongName_ForDisplay" }))
                                            {
                                                movementParametersChanged = true;
                                            }

                                            foreach (string jj in any_change_potential_reasons)
                                            {
                                                Paragraph paragraphValueSite1 = new Paragraph();
                                                Paragraph paragraphValueSite2 = new Paragraph();
                                                string valueSite1 = "";
                                                string valueSite2 = "";

                                                switch (jj)
                                                {
                                                    case "Early Cut Off":
                                                        // In this pass the site 1 value falls back to the
                                                        // marker, and the site 2 value is always read from
                                                        // the current movement.
                                                        valueSite1 = phaseMovVeh1_currentMC == null ? _valueNAStr : (phaseMovVeh1_currentMC.Is_early_cutoff ? phaseMovVeh1_currentMC.Early_cutoff.ToString("F2") : "No");
                                                        valueSite2 = phaseMovVeh2_currentMC.Is_early_cutoff ? phaseMovVeh2_currentMC.Early_cutoff.ToString("F2") : "No";
                                                        break;

                                                    case "Late Start":
                                                        valueSite1 = phaseMovVeh1_currentMC == null ? _valueNAStr : (phaseMovVeh1_currentMC.Is_late_start ? phaseMovVeh1_currentMC.Late_start.ToString("F2") : "No");
                                                        valueSite2 = phaseMovVeh2_currentMC.Is_late_start ? phaseMovVeh2_currentMC.Late_start.ToString("F2") : "No";
                                                        break;

                                                    case "Red Arrow Drop Off":
                                                        valueSite1 = phaseMovVeh1_currentMC == null ? _valueNAStr : (phaseMovVeh1_currentMC.Is_red_arrow_drop_off_enabled ? phaseMovVeh1_currentMC.Red_arrow_drop_off.ToString("F0") : "No");
                                                        valueSite2 = phaseMovVeh2_currentMC.Is_red_arrow_drop_off_enabled ? phaseMovVeh2_currentMC.Red_arrow_drop_off.ToString("F0") : "No";
                                                        break;

                                                    case "Terminate":
                                                        valueSite1 = phaseMovVeh1_currentMC == null ? _valueNAStr : (phaseMovVeh1_currentMC.Terminates ? "Yes" : "No");
                                                        valueSite2 = phaseMovVeh2_currentMC.Terminates ? "Yes" : "No";
                                                        break;

                                                    case "Undetected":
                                                        valueSite1 = phaseMovVeh1_currentMC == null ? _valueNAStr : (phaseMovVeh1_currentMC.Undetected ? "Yes" : "No");
                                                        valueSite2 = phaseMovVeh2_currentMC.Undetected ? "Yes" : "No";
                                                        break;
                                                }

                                                paragraphValueSite1.Inlines.Add(valueSite1);
                                                paragraphValueSite2.Inlines.Add(valueSite2);
                                                paragraphValueSite1.TextAlignment = TextAlignment.Center;
                                                paragraphValueSite2.TextAlignment = TextAlignment.Center;

                                                // This uses the same string comparison as the site 1
                                                // pass. Here it is site 1 that shows the
                                                // not-applicable marker when no movement with the
                                                // same destination exists.
                                                if (valueSite1.CompareTo(valueSite2) != 0)
                                                {
                                                    movementParametersChanged = true;

                                                    paragraphValueSite1.Background = Brushes.Yellow;
                                                    paragraphValueSite1.Foreground = Brushes.Red;

                                                    paragraphValueSite2.Background = Brushes.Yellow;
                                                    paragraphValueSite2.Foreground = Brushes.Blue;
                                                }

                                                tableRowMVParametersSite1.Cells.Add(new TableCell(paragraphValueSite1));
                                                tableRowMVParametersSite2.Cells.Add(new TableCell(paragraphValueSite2));
                                            }

                                            // A changed pair is written exactly as in the site 1
                                            // pass, with the leg heading added first if this leg
                                            // has none yet.
                                            if (movementParametersChanged)
                                            {
                                                noPhaseDifferences = false;
                                                someParametersChanged = true;

                                                if (!legRowAdded)
                                                {
                                                    TableRow tableRowLeg = new TableRow();
                                                    TableCell tableCellMovementClass = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString()) }));
                                                    tableCellMovementClass.ColumnSpan = headerTable.Columns.Count;
                                                    tableCellMovementClass.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                                    tableRowLeg.Cells.Add(tableCellMovementClass);
                                                    tableRowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                                    tableRowGroupSite1Site2Rows.Rows.Add(tableRowLeg);
                                                    legRowAdded = true;
                                                }

                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowMVParametersSite1);
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowMVParametersSite2);

                                                TableRow tableRowLine = new TableRow();
                                                tableRowLine.Cells.Add(createLineCell(columnCount));
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowLine);
                                            }
                                        }
                                    }

                                    // id advances only after both passes for this class have
                                    // finished, which the deferred class queries rely on.
                                    id++;
                                }

                                // Pedestrian pairs use their own list of movements already shown,
                                // and it is kept for each leg.
                                List<Phasemovement_ped> existingPhaseMovPedsInComparison = new List<Phasemovement_ped>();

                                // The site 1 pedestrian pass walks every site 1 pedestrian
                                // movement from this leg, whether it runs or not.
                                if (phasemovPedSorted1 != null)
                                {
                                    foreach (Phasemovement_ped phaseMovPed1 in phasemovPedSorted1)
                                    {
                                        TableRow tableRowPedParametersSite1 = new TableRow();
                                        TableRow tableRowPedParametersSite2 = new TableRow();

                                        Paragraph paragraphSite1 = new Paragraph(new Run(_site1.Name));
                                        paragraphSite1.TextAlignment = TextAlignment.Left;
                                        paragraphSite1.FontWeight = FontWeights.Bold;
                                        tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphSite1));

                                        Paragraph paragraphSite2 = new Paragraph(new Run(_site2.Name));
                                        paragraphSite2.TextAlignment = TextAlignment.Left;
                                        paragraphSite2.FontWeight = FontWeights.Bold;
                                        tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphSite2));

                                        if (existingPhaseMovPedsInComparison.Contains(phaseMovPed1))
                                        {
                                            continue;
                                        }

                                        existingPhaseMovPedsInComparison.Add(phaseMovPed1);

                                        Phasemovement_ped phaseMovPed2_asTemplate = null;
                                        // A staged crossing pairs only with a site 2 staged
                                        // crossing of the same Display_id. A crossing that is not
                                        // staged pairs with the first site 2 movement of the same
                                        // Display_id, staged or not.
                                        if (phaseMovPed1.MovementPed.IsStagedCrossing)
                                        {
                                            phaseMovPed2_asTemplate = phasemovPedSorted2_asTemplate == null ? null : phasemovPedSorted2_asTemplate.FirstOrDefault(other => other.MovementPed.Display_id == phaseMovPed1.MovementPed.Display_id && other.MovementPed.IsStagedCrossing);
                                        }
                                        else
                                        {
                                            phaseMovPed2_asTemplate = phasemovPedSorted2_asTemplate == null ? null : phasemovPedSorted2_asTemplate.FirstOrDefault(other => other.MovementPed.Display_id == phaseMovPed1.MovementPed.Display_id);
                                        }

                                        // The partner is recorded so that the site 2 pedestrian
                                        // pass skips it.
                                        if (phaseMovPed2_asTemplate != null)
                                        {
                                            existingPhaseMovPedsInComparison.Add(phaseMovPed2_asTemplate);
                                        }

                                        // A pair is dropped when both sides exist and both are
                                        // stopped. A stopped site 1 movement with no partner is
                                        // not dropped: it shows the marker for site 2 and is
                                        // written as a difference.
                                        if (!phaseMovPed1.Running && phaseMovPed2_asTemplate != null && !phaseMovPed2_asTemplate.Running)
                                        {
                                            continue;
                                        }

                                        movementParametersChanged = false;

                                        Paragraph paragraphPedSite1 = new Paragraph();
                                        Paragraph paragraphPedSite2 = new Paragraph();

                                        // The Turn column of a pedestrian row shows the crossing's
                                        // Display_id.
                                        paragraphPedSite1.Inlines.Add(phaseMovPed1.MovementPed.Display_id);

                                        if (phaseMovPed2_asTemplate != null)
                                        {
                                            paragraphPedSite2.Inlines.Add(phaseMovPed2_asTemplate.MovementPed.Display_id);
                                        }
                                        else
                                        {
                                            paragraphPedSite2.Inlines.Add(_valueNAStr);
                                            movementParametersChanged = true;

                                            paragraphPedSite1.Background = Brushes.Yellow;
                                            paragraphPedSite1.Foreground = Brushes.Red;

                                            paragraphPedSite2.Background = Brushes.Yellow;
                                            paragraphPedSite2.Foreground = Brushes.Blue;
                                        }

                                        paragraphPedSite1.TextAlignment = TextAlignment.Left;
                                        paragraphPedSite2.TextAlignment = TextAlignment.Left;
                                        tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphPedSite1));
                                        tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphPedSite2));

                                        Paragraph paragraphPed1 = new Paragraph();
                                        Paragraph paragraphPed2 = new Paragraph();

                                        // The Movement Class column holds the fixed text
                                        // Pedestrians, or the marker on a side that has no
                                        // partner.
                                        paragraphPed1.Inlines.Add("Pedestrians");

                                        if (phaseMovPed2_asTemplate != null)
                                        {
                                            paragraphPed2.Inlines.Add("Pedestrians");
                                        }
                                        else
                                        {
                                            paragraphPed2.Inlines.Add(_valueNAStr);
                                            movementParametersChanged = true;

                                            paragraphPed1.Background = Brushes.Yellow;
                                            paragraphPed1.Foreground = Brushes.Red;

                                            paragraphPed2.Background = Brushes.Yellow;
                                            paragraphPed2.Foreground = Brushes.Blue;
                                        }

                                        paragraphPed1.TextAlignment = TextAlignment.Center;
                                        paragraphPed2.TextAlignment = TextAlignment.Center;
                                        tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphPed1));
                                        tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphPed2));

                                        foreach (string jj in any_change_potential_reasons)
                                        {
                                            Paragraph paragraphValueSite1 = new Paragraph();
                                            Paragraph paragraphValueSite2 = new Paragraph();
                                            string valueSite1 = "";
                                            string valueSite2 = "";

                                            switch (jj)
                                            {
                                                // These three settings are not read for pedestrians.
                                                // Both sides get the marker, so these columns never
                                                // differ for a pedestrian pair.
                                                case "Early Cut Off":
                                                case "Late Start":
                                                case "Red Arrow Drop Off":
                                                    valueSite1 = _valueNAStr;
                                                    valueSite2 = _valueNAStr;
                                                    break;

                                                case "Terminate":
                                                    // Terminate reads Yes or No only for a running
                                                    // movement; a stopped one shows the marker. For
                                                    // example, a running site 1 movement with Terminates
                                                    // true gives Yes, while a stopped site 2 partner
                                                    // gives the marker, so the cells differ and are
                                                    // highlighted.
                                                    valueSite1 = phaseMovPed1.Terminates && phaseMovPed1.Running ? "Yes" : (!phaseMovPed1.Terminates && phaseMovPed1.Running ? "No" : _valueNAStr);
                                                    valueSite2 = phaseMovPed2_asTemplate != null && phaseMovPed2_asTemplate.Terminates && phaseMovPed2_asTemplate.Running ? "Yes" : (phaseMovPed2_asTemplate != null && !phaseMovPed2_asTemplate.Terminates && phaseMovPed2_asTemplate.Running ? "No" : _valueNAStr);
                                                    break;

                                                case "Undetected":
                                                    // Undetected follows the same three-way rule as
                                                    // Terminate.
                                                    valueSite1 = phaseMovPed1.Undetected && phaseMovPed1.Running ? "Yes" : (!phaseMovPed1.Undetected && phaseMovPed1.Running ? "No" : _valueNAStr);
                                                    valueSite2 = phaseMovPed2_asTemplate != null && phaseMovPed2_asTemplate.Undetected && phaseMovPed2_asTemplate.Running ? "Yes" : (phaseMovPed2_asTemplate != null && !phaseMovPed2_asTemplate.Undetected && phaseMovPed2_asTemplate.Running ? "No" : _valueNAStr);
                                                    break;
                                            }

                                            paragraphValueSite1.Inlines.Add(valueSite1);
                                            paragraphValueSite2.Inlines.Add(valueSite2);
                                            paragraphValueSite1.TextAlignment = TextAlignment.Center;
                                            paragraphValueSite2.TextAlignment = TextAlignment.Center;

                                            // The same string comparison as for vehicles decides
                                            // the highlight. The not-applicable timing cells
                                            // always match.
                                            if (valueSite1.CompareTo(valueSite2) != 0)
                                            {
                                                movementParametersChanged = true;

                                                paragraphValueSite1.Background = Brushes.Yellow;
                                                paragraphValueSite1.Foreground = Brushes.Red;

                                                paragraphValueSite2.Background = Brushes.Yellow;
                                                paragraphValueSite2.Foreground = Brushes.Blue;
                                            }

                                            tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphValueSite1));
                                            tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphValueSite2));
                                        }

                                        // Unlike a vehicle pair, a changed pedestrian pair adds no
                                        // separator line after its two rows.
                                        if (movementParametersChanged)
                                        {
                                            noPhaseDifferences = false;
                                            someParametersChanged = true;

                                            if (!legRowAdded)
                                            {
                                                TableRow tableRowLeg = new TableRow();
                                                TableCell tableCellMovementClass = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString()) }));
                                                tableCellMovementClass.ColumnSpan = headerTable.Columns.Count;
                                                tableCellMovementClass.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                                tableRowLeg.Cells.Add(tableCellMovementClass);
                                                tableRowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowLeg);
                                                legRowAdded = true;
                                            }

                                            tableRowGroupSite1Site2Rows.Rows.Add(tableRowPedParametersSite1);
                                            tableRowGroupSite1Site2Rows.Rows.Add(tableRowPedParametersSite2);
                                        }
                                    }
                                }

                                // The site 2 pedestrian pass shows site 2 movements that were not
                                // paired above. Here site 1 is the side that may be missing.
                                if (phasemovPedSorted2_asTemplate != null)
                                {
                                    foreach (Phasemovement_ped phaseMovPed2 in phasemovPedSorted2_asTemplate)
                                    {
                                        if (existingPhaseMovPedsInComparison.Contains(phaseMovPed2))
                                        {
                                            continue;
                                        }

                                        existingPhaseMovPedsInComparison.Add(phaseMovPed2);

                                        Phasemovement_ped phaseMovPed1 = null;
                                        // The staged-crossing rule is mirrored: a site 2 staged
                                        // crossing pairs only with a site 1 staged crossing of the
                                        // same Display_id.
                                        if (phaseMovPed2.MovementPed.IsStagedCrossing)
                                        {
                                            phaseMovPed1 = phasemovPedSorted1 == null ? null : phasemovPedSorted1.FirstOrDefault(other => other.MovementPed.Display_id == phaseMovPed2.MovementPed.Display_id && other.MovementPed.IsStagedCrossing);
                                        }
                                        else
                                        {
                                            phaseMovPed1 = phasemovPedSorted1 == null ? null : phasemovPedSorted1.FirstOrDefault(other => other.MovementPed.Display_id == phaseMovPed2.MovementPed.Display_id);
                                        }

                                        if (phaseMovPed1 != null)
                                        {
                                            existingPhaseMovPedsInComparison.Add(phaseMovPed1);
                                        }

                                        // Again, a pair is dropped only when both sides exist and
                                        // both are stopped. An unmatched stopped site 2 movement
                                        // is still written.
                                        if (!phaseMovPed2.Running && phaseMovPed1 != null && !phaseMovPed1.Running)
                                        {
                                            continue;
                                        }

                                        movementParametersChanged = false;

                                        TableRow tableRowPedParametersSite1 = new TableRow();
                                        TableRow tableRowPedParametersSite2 = new TableRow();

                                        Paragraph paragraphSite1 = new Paragraph(new Run(_site1.Name));
                                        paragraphSite1.TextAlignment = TextAlignment.Left;
                                        paragraphSite1.FontWeight = FontWeights.Bold;
                                        tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphSite1));

                                        Paragraph paragraphSite2 = new Paragraph(new Run(_site2.Name));
                                        paragraphSite2.TextAlignment = TextAlignment.Left;
                                        paragraphSite2.FontWeight = FontWeights.Bold;
                                        tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphSite2));

                                        Paragraph paragraphPedSite1 = new Paragraph();
                                        Paragraph paragraphPedSite2 = new Paragraph();

                                        // Site 2's Display_id is always shown. Site 1's appears
                                        // only when a partner exists.
                                        paragraphPedSite2.Inlines.Add(phaseMovPed2.MovementPed.Display_id);

                                        if (phaseMovPed1 != null)
                                        {
                                            paragraphPedSite1.Inlines.Add(phaseMovPed1.MovementPed.Display_id);
                                        }
                                        else
                                        {
                                            paragraphPedSite1.Inlines.Add(_valueNAStr);
                                            movementParametersChanged = true;

                                            paragraphPedSite1.Background = Brushes.Yellow;
                                            paragraphPedSite1.Foreground = Brushes.Red;

                                            paragraphPedSite2.Background = Brushes.Yellow;
                                            paragraphPedSite2.Foreground = Brushes.Blue;
                                        }

                                        paragraphPedSite1.TextAlignment = TextAlignment.Left;
                                        paragraphPedSite2.TextAlignment = TextAlignment.Left;
                                        tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphPedSite1));
                                        tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphPedSite2));

                                        Paragraph paragraphPed1 = new Paragraph();
                                        Paragraph paragraphPed2 = new Paragraph();

                                        paragraphPed2.Inlines.Add("Pedestrians");

                                        if (phaseMovPed1 != null)
                                        {
                                            paragraphPed1.Inlines.Add("Pedestrians");
                                        }
                                        else
                                        {
                                            paragraphPed1.Inlines.Add(_valueNAStr);
                                            movementParametersChanged = true;

                                            paragraphPed1.Background = Brushes.Yellow;
                                            paragraphPed1.Foreground = Brushes.Red;

                                            paragraphPed2.Background = Brushes.Yellow;
                                            paragraphPed2.Foreground = Brushes.Blue;
                                        }

                                        paragraphPed1.TextAlignment = TextAlignment.Center;
                                        paragraphPed2.TextAlignment = TextAlignment.Center;
                                        tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphPed1));
                                        tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphPed2));

                                        foreach (string jj in any_change_potential_reasons)
                                        {
                                            Paragraph paragraphValueSite1 = new Paragraph();
                                            Paragraph paragraphValueSite2 = new Paragraph();
                                            string valueSite1 = "";
                                            string valueSite2 = "";

                                            switch (jj)
                                            {
                                                case "Early Cut Off":
                                                case "Late Start":
                                                case "Red Arrow Drop Off":
                                                    valueSite1 = _valueNAStr;
                                                    valueSite2 = _valueNAStr;
                                                    break;

                                                case "Terminate":
                                                    // The null checks on phaseMovPed1 give the marker
                                                    // when site 1 has no partner. The running rule is
                                                    // the same as in the site 1 pedestrian pass.
                                                    valueSite1 = phaseMovPed1 != null && phaseMovPed1.Terminates && phaseMovPed1.Running ? "Yes" : (phaseMovPed1 != null && !phaseMovPed1.Terminates && phaseMovPed1.Running ? "No" : _valueNAStr);
                                                    valueSite2 = phaseMovPed2.Terminates && phaseMovPed2.Running ? "Yes" : (!phaseMovPed2.Terminates && phaseMovPed2.Running ? "No" : _valueNAStr);
                                                    break;

                                                case "Undetected":
                                                    valueSite1 = phaseMovPed1 != null && phaseMovPed1.Undetected && phaseMovPed1.Running ? "Yes" : (phaseMovPed1 != null && !phaseMovPed1.Undetected && phaseMovPed1.Running ? "No" : _valueNAStr);
                                                    valueSite2 = phaseMovPed2.Undetected && phaseMovPed2.Running ? "Yes" : (!phaseMovPed2.Undetected && phaseMovPed2.Running ? "No" : _valueNAStr);
                                                    break;
                                            }

                                            paragraphValueSite1.Inlines.Add(valueSite1);
                                            paragraphValueSite2.Inlines.Add(valueSite2);
                                            paragraphValueSite1.TextAlignment = TextAlignment.Center;
                                            paragraphValueSite2.TextAlignment = TextAlignment.Center;

                                            if (valueSite1.CompareTo(valueSite2) != 0)
                                            {
                                                movementParametersChanged = true;

                                                paragraphValueSite1.Background = Brushes.Yellow;
                                                paragraphValueSite1.Foreground = Brushes.Red;

                                                paragraphValueSite2.Background = Brushes.Yellow;
                                                paragraphValueSite2.Foreground = Brushes.Blue;
                                            }

                                            tableRowPedParametersSite1.Cells.Add(new TableCell(paragraphValueSite1));
                                            tableRowPedParametersSite2.Cells.Add(new TableCell(paragraphValueSite2));
                                        }

                                        // A changed pair is written as in the site 1 pedestrian
                                        // pass: the leg heading if needed, then the two rows with
                                        // no separator line.
                                        if (movementParametersChanged)
                                        {
                                            noPhaseDifferences = false;
                                            someParametersChanged = true;

                                            if (!legRowAdded)
                                            {
                                                TableRow tableRowLeg = new TableRow();
                                                TableCell tableCellMovementClass = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString()) }));
                                                tableCellMovementClass.ColumnSpan = headerTable.Columns.Count;
                                                tableCellMovementClass.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                                tableRowLeg.Cells.Add(tableCellMovementClass);
                                                tableRowLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                                tableRowGroupSite1Site2Rows.Rows.Add(tableRowLeg);
                                                legRowAdded = true;
                                            }

                                            tableRowGroupSite1Site2Rows.Rows.Add(tableRowPedParametersSite1);
                                            tableRowGroupSite1Site2Rows.Rows.Add(tableRowPedParametersSite2);
                                        }
                                    }
                                }
                            }

                            // origin advances only after the whole leg, including both pedestrian
                            // passes, which the deferred queries built at the top of this loop
                            // depend on.
                            origin++;
                        }

                        // When every movement of the phase matched, the heading row added at the
                        // start is removed, so the rows group lists only phases that have
                        // differences.
                        if (noPhaseDifferences)
                        {
                            tableRowGroupSite1Site2Rows.Rows.Remove(tableRowPhase);
                        }
                    }

                    pos++;
                }

                // The placeholder cell is replaced with one full-width cell, now that
                // someParametersChanged is final for this sequence.
                tableRowGroupFooter.Rows[0].Cells.Clear();
                // The footer reads No Difference when nothing in this sequence differed, and is
                // empty otherwise.
                tableRowGroupFooter.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run(someParametersChanged ? "" : "No Difference"))) { ColumnSpan = columnCount, TextAlignment = TextAlignment.Center });

                // Only the difference rows are passed to applyRowLeftRightPadding. The title,
                // header and footer groups are not.
                applyRowLeftRightPadding(tableRowGroupSite1Site2Rows);

                // The block is appended in title, header, rows, footer order, after any groups
                // already in the table. Blocks for several sequences therefore follow one another
                // in site 1's sequence order.
                headerTable.RowGroups.Add(tableRowGroupSite1Site2Sequence);
                headerTable.RowGroups.Add(tableRowGroupSite1Site2HeaderWhite);
                headerTable.RowGroups.Add(tableRowGroupSite1Site2Rows);
                headerTable.RowGroups.Add(tableRowGroupFooter);
            }
        }
    }
}
