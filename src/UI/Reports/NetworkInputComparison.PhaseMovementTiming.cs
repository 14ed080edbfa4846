/*
 * Builds the phase movement timing comparison between two networks as rows of a flow-document
 * table. For each CCG of the first network it picks a CCG of the second network with the same
 * number of sites. If the two hold the same site ids and share a selected sequence name, it walks
 * each pair of same-named sequences phase position by phase position and leg by leg. Vehicle
 * movements are paired by movement class and OD movement name, pedestrian movements by display id,
 * and only pairs with some difference are written, as two highlighted rows. For each sequence it
 * appends four row groups in order: title, two-row header, phase rows and a footer.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.Reports
{  
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// Reads _Network1, _Network2 and _compareUnderlyingModel and writes straight into the
        /// RowGroups of the table named tablePhaseMovementTimingData. That table must exist when
        /// this runs, because the result of FindName is used without a null check. Nothing is
        /// returned; the whole report section is the side effect on the table. Calling it again
        /// empties the earlier groups and then appends a fresh set of groups after them.
        /// </summary>
        private void populatePhaseMovementTimingDataTable() 
        {
            TableRowGroup tableRowGroup;
            // The as cast yields null when no element has this name or the element is not a Table,
            // so this name must match the document markup.
            var tables = FindName("tablePhaseMovementTimingData") as Table;

            // i counts groups from 1, so only the first group (i == 1) keeps its rows and every
            // later group is emptied. Example: with three groups, groups two and three end up with
            // no rows while group one is untouched. The emptied groups stay in RowGroups, and new
            // groups are appended after them. Changing the collection being enumerated would
            // throw, but only each group's own Rows is changed here, so the foreach over RowGroups
            // stays valid.
            int i = 1;
            foreach (var trg in tables.RowGroups)
            {
                if (i != 1)
                {
                    tableRowGroup = trg;
                    tableRowGroup.Rows.Clear();
                }

                i++;
            }

            // anyDifferences says whether the current sequence produced any differing row and
            // decides the footer text. anyDifferencesMidCalc covers a single movement pair and is
            // reset before each pair is compared. Both are declared once here, but each is reset
            // inside the loops, so neither carries over between sequences or pairs.
            bool anyDifferences = false, anyDifferencesMidCalc = false;
            // Only the first network's CCGs are iterated, in their sorted order, so the report
            // sections follow that order. A CCG of the second network is reached only as the
            // partner of one from the first, so a CCG found only in the second network produces no
            // output.
            foreach (var ccg1 in _Network1.SortedNetworkCCGs)
            {
                //Select an arbitrary CCG for the second network which has a matching number of approaches
                var ccg2 = _Network2.SortedNetworkCCGs.Where(s => s.NetworkSites.Count() == ccg1.NetworkSites.Count()).FirstOrDefault();

                // When no CCG of the second network has the same number of sites, this CCG is
                // skipped with no row at all, not even the not-applicable row written below.
                if (ccg2 == null)
                    continue;

                bool sameSites, anySequenceMatches;
                // Because ccg2 was chosen for its equal site count, this starts true. The loop
                // below clears it when a site id of ccg1 is missing from ccg2, so equal counts
                // plus every id found is what makes the site sets count as the same.
                sameSites = Enumerable.Count(ccg2.NetworkSites) == Enumerable.Count(ccg1.NetworkSites);
                anySequenceMatches = false;

                foreach (var nSite1 in ccg1.NetworkSites)
                {
                    if (ccg2.NetworkSites.Any(s => s.Site.Site_id == nSite1.Site.Site_id) == false)
                        sameSites = false;
                }

                // Only selected sequences of ccg1 are considered, but the name lookup in ccg2
                // ignores whether the sequence there is selected. A single shared name is enough
                // to set anySequenceMatches.
                foreach (var seq in ccg1.Sequences.Where(s => s.Is_selected))
                {
                    if (ccg2.Sequences.Any(s => s.Name == seq.Name))
                        anySequenceMatches = true;
                }

                // If the site sets differ, or no selected sequence name exists in both CCGs, a
                // single "not applicable" group is appended and the loop moves on to the next CCG.
                if (!(sameSites && anySequenceMatches))
                {
                    // The group holds one row with a single centred cell spanning every column of
                    // the table, drawn with the footer background brush. continue then moves to
                    // the next CCG.
                    var notApplicableRows = new TableRowGroup();
                    notApplicableRows.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                    notApplicableRows.Rows.Add(new TableRow());
                    notApplicableRows.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run("Data Not Applicable To Both Networks"))) { ColumnSpan = (FindName("tablePhaseMovementTimingData") as Table).Columns.Count, TextAlignment = TextAlignment.Center });
                    tables.RowGroups.Add(notApplicableRows);
                    continue;
                }

                // Selected sequences are taken by Position, with ties broken by site id, so the
                // blocks appear in that order. Each sequence that has a same-named sequence in
                // ccg2 yields its own block of four row groups.
                foreach (var seq1 in ccg1.Sequences.Where(s => s.Is_selected).OrderBy(s => s.Position).ThenBy(s => s.Site.Site_id))
                {
                    // FirstOrDefault takes the first sequence of ccg2 with this name, selected or
                    // not. Without a match the sequence is skipped with no row, unlike the
                    // CCG-level check above, which writes a not-applicable row.
                    var seq2 = ccg2.Sequences.FirstOrDefault(s => s.Name == seq1.Name);

                    if (seq2 == null)
                        continue;

                    anyDifferences = false;

                    Site nsite1, nsite2;
                    // The sites come from the two sequences, not from the CCGs. nsite1 and nsite2
                    // supply the site names shown at the start of each comparison row and the
                    // movement class lists used for the class comparison.
                    nsite1 = seq1.Site;
                    nsite2 = seq2.Site;

                    // The footer is created now with one empty placeholder cell. Its cells are
                    // cleared and replaced after every phase has been processed, once
                    // anyDifferences is final for this sequence.
                    TableRowGroup footerRows = new TableRowGroup();
                    footerRows.Background = TryFindResource("outputReportBrushTableFooterBackground") as Brush;
                    footerRows.Rows.Add(new TableRow());
                    footerRows.Rows[0].Cells.Add(new TableCell());

                    // columnCount is read once and sizes the phase heading and spacer cells; the
                    // sequence title and From cells read tables.Columns.Count directly, which
                    // refers to the same table.
                    int columnCount = (FindName("tablePhaseMovementTimingData") as Table).Columns.Count;

                    TableRowGroup sequenceGrp,
                               phaseGrpHeader,
                               phaseGrp;

                    // sequenceGrp holds the sequence and site title rows, phaseGrpHeader the two
                    // header rows, and phaseGrp the phase headings and comparison rows. None is
                    // added to the table until the end, so a group can still lose rows (such as a
                    // phase heading) before it is shown.
                    sequenceGrp = new TableRowGroup();
                    phaseGrpHeader = new TableRowGroup();
                    phaseGrp = new TableRowGroup();

                    // TryFindResource returns null for a missing key, and the as cast also gives
                    // null for a value of another type, leaving the property unset.
                    phaseGrpHeader.Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush;
                    phaseGrpHeader.Foreground = TryFindResource("outputReportBrushTableHeaderForeground") as Brush;
                    sequenceGrp.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    // The title row is one cell spanning all columns: a bold label followed by the
                    // first network's sequence name. The second sequence has the same name, since
                    // it was found by that name.
                    var seqRow = new TableRow();

                    var seqParagraph = new Paragraph();
                    var runSeqTitle = new Run("Sequence:\t") { FontWeight = FontWeights.Bold };
                    seqParagraph.Inlines.Add(runSeqTitle);
                    var runSeqName = new Run(seq1.Name);
                    seqParagraph.Inlines.Add(runSeqName);

                    seqParagraph.Padding = new Thickness(5, 0, 0, 0);

                    var seqCell = new TableCell(seqParagraph);
                    seqCell.ColumnSpan = tables.Columns.Count;
                    seqRow.Cells.Add(seqCell);
                    sequenceGrp.Rows.Add(seqRow);

                    var siteRow = new TableRow();

                    var siteParagraph = new Paragraph();
                    var runSiteTitle = new Run("Site ID:\t\t") { FontWeight = FontWeights.Bold };
                    siteParagraph.Inlines.Add(runSiteTitle);
                    // The site line shows only the first network's Intersectionid; the second
                    // network's site appears by name in the comparison rows.
                    var runSiteName = new Run(seq1.Site.Intersectionid);
                    siteParagraph.Inlines.Add(runSiteName);

                    siteParagraph.Padding = new Thickness(5, 0, 0, 0);

                    var siteCell = new TableCell(siteParagraph);
                    siteCell.ColumnSpan = tables.Columns.Count;
                    siteRow.Cells.Add(siteCell);
                    sequenceGrp.Rows.Add(siteRow);

                    // First header row. Site, Turn, Movement Class, Phase Transition and
                    // Undetected each span two rows, while the three timing headings span one,
                    // which leaves space beneath them for the unit labels in the second header
                    // row.
                    TableRow phaseHeaderRow = new TableRow();

                    var phaseParagraph = new Paragraph(new Run("Site"));
                    phaseParagraph.TextAlignment = TextAlignment.Left;
                    phaseParagraph.Padding = new Thickness(5, 0, 0, 0);
                    
                    var phaseCell = new TableCell(phaseParagraph);
                    phaseCell.RowSpan = 2;

                    var turnParagraph = new Paragraph(new Run("Turn"));
                    turnParagraph.TextAlignment = TextAlignment.Left;
                    
                    var turnCell = new TableCell(turnParagraph);
                    turnCell.RowSpan = 2;

                    var moveClassParagraph = new Paragraph(new Run("Movement Class"));
                    moveClassParagraph.TextAlignment = TextAlignment.Center;
                    
                    var moveClassCell = new TableCell(moveClassParagraph);
                    moveClassCell.RowSpan = 2;

                    var earlyCutOffParagraph = new Paragraph(new Run("Early Cut-Off"));
                    earlyCutOffParagraph.TextAlignment = TextAlignment.Center;
                    
                    var earlyCutOffCell = new TableCell(earlyCutOffParagraph);

                    var lateStartParagraph = new Paragraph(new Run("Late Start"));
                    lateStartParagraph.TextAlignment = TextAlignment.Center;
                    
                    var lateStartCell = new TableCell(lateStartParagraph);

                    var redArrowDropOffParagraph = new Paragraph(new Run("Red Arrow Drop Off"));
                    redArrowDropOffParagraph.TextAlignment = TextAlignment.Center;
                    
                    var redArrowDropOffCell = new TableCell(redArrowDropOffParagraph);

                    var phaseTransParagraph = new Paragraph(new Run("Phase Transition"));
                    phaseTransParagraph.TextAlignment = TextAlignment.Center;

                    var phaseTransCell = new TableCell(phaseTransParagraph);
                    phaseTransCell.RowSpan = 2;

                    var detectionParagraph = new Paragraph(new Run("Undetected"));
                    detectionParagraph.TextAlignment = TextAlignment.Center;

                    var detectionCell = new TableCell(detectionParagraph);
                    detectionCell.RowSpan = 2;

                    phaseHeaderRow.Cells.Add(phaseCell);
                    phaseHeaderRow.Cells.Add(turnCell);
                    phaseHeaderRow.Cells.Add(moveClassCell);
                    phaseHeaderRow.Cells.Add(earlyCutOffCell);
                    phaseHeaderRow.Cells.Add(lateStartCell);
                    phaseHeaderRow.Cells.Add(redArrowDropOffCell);
                    phaseHeaderRow.Cells.Add(phaseTransCell);
                    phaseHeaderRow.Cells.Add(detectionCell);
                    phaseGrpHeader.Rows.Add(phaseHeaderRow);

                    // The second header row has only three cells. The other five columns are
                    // already taken by the row-spanning cells from the row above, so these three
                    // land under Early Cut-Off, Late Start and Red Arrow Drop Off. Each shows the
                    // text of the unitstring_Sec resource.
                    TableRow phaseHeaderSecRow = new TableRow();
                    var earlyParagraph = new Paragraph(new Run(TryFindResource("unitstring_Sec") as string));
                    earlyParagraph.TextAlignment = TextAlignment.Center;

                    var earlyCell = new TableCell(earlyParagraph);

                    var lateParagraph = new Paragraph(new Run(TryFindResource("unitstring_Sec") as string));
                    lateParagraph.TextAlignment = TextAlignment.Center;

                    var lateCell = new TableCell(lateParagraph);

                    var dropParagraph = new Paragraph(new Run(TryFindResource("unitstring_Sec") as string));
                    dropParagraph.TextAlignment = TextAlignment.Center;

                    var dropCell = new TableCell(dropParagraph);

                    phaseHeaderSecRow.Cells.Add(earlyCell);
                    phaseHeaderSecRow.Cells.Add(lateCell);
                    phaseHeaderSecRow.Cells.Add(dropCell);

                    phaseGrpHeader.Rows.Add(phaseHeaderSecRow);

                    // These names drive every attribute loop below. Their order fixes the order of
                    // the five attribute cells, which matches the header columns Early Cut-Off,
                    // Late Start, Red Arrow Drop Off, Phase Transition and Undetected. The switch
                    // statements match these exact strings, so renaming or reordering one means
                    // changing every case label and the header together.
                    List<string> strings = new List<string>() { "Early Cut Off", "Late Start", "Red Arrow Drop Off", "Terminate", "Undetected" };

                    // Phase positions 0 to 19 are visited. A position is compared when either
                    // sequence has a phase there. Example: if sequence one has phases at positions
                    // 0 and 1 and sequence two only at 0, position 1 is still compared, with the
                    // second side treated as absent.
                    for (int pos = 0; pos < 20; pos++)
                    {
                        Phase seq1Phase;
                        Phase seq2Phase;

                        // Each phase is found by its Position value, not by its index in
                        // SortedPhases, so gaps in the numbering do no harm. Either result may be
                        // null; the ?. operators below then turn a missing phase into null
                        // movement lists rather than empty ones.
                        seq1Phase = seq1.SortedPhases.FirstOrDefault(p => p.Position == pos);
                        seq2Phase = seq2.SortedPhases.FirstOrDefault(p => p.Position == pos);

                        if (seq1Phase == null && seq2Phase == null)
                            continue;

                        bool noPhaseDifferences = true;
                        TableRow phaseNameRow = new TableRow();
                        // The heading uses the second network's phase when one exists at this
                        // position, otherwise the first network's. It is added to phaseGrp
                        // straight away so that it stays above its pairs, and it is removed again
                        // at the end if no pair under it differs.
                        TableCell phaseNameCell = new TableCell(createPhaseLongNameTable(seq2Phase == null ? seq1Phase : seq2Phase));
                        phaseNameCell.ColumnSpan = columnCount;
                        phaseNameCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                        phaseNameRow.Cells.Add(phaseNameCell);
                        phaseGrp.Rows.Add(phaseNameRow);

                        // Origins 0 to 7 are compared with the leg orientation and movement origin
                        // values through an int cast, so each origin value stands for one approach
                        // leg.
                        for (int origin = 0; origin < 8; origin++)
                        {
                            // Vehicle movements for this origin, ordered by
                            // LocalDestinationForSorting; that order decides which movement is met
                            // first when several share a movement class. These LINQ queries are
                            // deferred, so they are evaluated again each time they are enumerated
                            // or searched.
                            var phaseVehicles = seq1Phase?.CurrentVersionPhaseMovementVehicles.Where(p => (int)p.MovementVehOD.Origin == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting);
                            var phaseVehicles2 = seq2Phase?.CurrentVersionPhaseMovementVehicles.Where(p => (int)p.MovementVehOD.Origin == origin).OrderBy(phVeh => phVeh.LocalDestinationForSorting);
                            // Pedestrian movements are filtered by the owning sequence's name as
                            // well as by origin, and ordered by display id. Both queries test
                            // against seq1.Name, which equals seq2's name because seq2 was found
                            // by it.
                            var phasePeds = seq1Phase?.CurrentVersionPhaseMovementPeds.Where(ped => ped.Phase.Sequence.Name == seq1.Name && (int)ped.MovementPed.Origin == origin).OrderBy(phPed => phPed.MovementPed.Display_id);
                            var phasePeds2 = seq2Phase?.CurrentVersionPhaseMovementPeds.Where(ped => ped.Phase.Sequence.Name == seq1.Name && (int)ped.MovementPed.Origin == origin).OrderBy(phPed => phPed.MovementPed.Display_id);

                            // An origin is skipped when the first network's site has no existing
                            // leg with that orientation. The second site's legs are not consulted
                            // in this test.
                            if (seq1.Site.SortedExistingLegs.FirstOrDefault(l => (int)l.Orientation == origin) == null)
                                continue;

                            // An origin is worth drawing when either side has any vehicle
                            // movement, or any pedestrian movement that is running. Pedestrian
                            // movements that are not running are ignored for this test only; they
                            // can still produce rows below if the other side has something for
                            // this origin.
                            bool anyMovements = (phaseVehicles != null && phaseVehicles.Any())
                                || (phaseVehicles2 != null && phaseVehicles2.Any())
                                || (phasePeds != null && phasePeds.Any(ped => ped.Running))
                                || (phasePeds2 != null && phasePeds2.Any(ped => ped.Running));

                            if (anyMovements == false)
                                continue;

                            // fromRowAdded makes the From heading appear once per origin, just
                            // above the first differing pair, whichever of the four loops finds
                            // it. seqPhaseVehicles records each vehicle movement already paired
                            // for this origin across all movement classes, so each one is compared
                            // at most once.
                            bool fromRowAdded = false;
                            var seqPhaseVehicles = new List<Phasemovement_vehicle>();

                            // Movement ids 1 to 12 are matched against the movement class numbers of
                            // the phase movements.
                            for (int movementId = 1; movementId <= 12; movementId++)
                            {
                                // The pair for the current class; both loops below assign both
                                // fields before building any cells.
                                Phasemovement_vehicle selectedPhaseMovVeh1_currentMC = null;
                                Phasemovement_vehicle selectedPhaseMovVeh2_currentMC = null;

                                // Each class number is filtered from the origin's vehicle lists. A
                                // null result means that side has no phase at this position, as
                                // distinct from an empty list of movements.
                                var movementVehicles1 = phaseVehicles?.Where(p => p.MC_class == movementId);
                                var movementVehicles2 = phaseVehicles2?.Where(p => p.MC_class == movementId);

                                //for all vehicle movements of the first network
                                if (movementVehicles1 != null)
                                {
                                    // First pass over network one's movements of this class. The
                                    // partner is the first network-two movement of this class with
                                    // the same ODMovName, and both are recorded so the second pass
                                    // skips them. Example: network one has A and B in class 2 and
                                    // network two has only A; this pass compares A with A and B
                                    // with N/A, and the second pass then finds nothing new.
                                    foreach (var phaseMovVeh1 in movementVehicles1)
                                    {
                                        if (seqPhaseVehicles.Contains(phaseMovVeh1))
                                            continue;

                                        seqPhaseVehicles.Add(phaseMovVeh1);
                                        selectedPhaseMovVeh1_currentMC = phaseMovVeh1;
                                        selectedPhaseMovVeh2_currentMC = movementVehicles2 == null ? null : movementVehicles2.FirstOrDefault(p => p.MovementVehOD.ODMovName == selectedPhaseMovVeh1_currentMC.MovementVehOD.ODMovName);

                                        if (selectedPhaseMovVeh2_currentMC != null)
                                            seqPhaseVehicles.Add(selectedPhaseMovVeh2_currentMC);

                                        // Reset for each pair so that only this pair's name, class
                                        // and attribute cells decide whether it is shown.
                                        anyDifferencesMidCalc = false;

                                        //Check for matches
                                        TableRow firstRow, secondRow;
                                        Movement_class moveClass1, currentModelMoveClass;

                                        // The movement class definitions are looked up on each
                                        // site by class number. If neither site includes the
                                        // class, the pair is dropped here with no row, even though
                                        // its movements have already been added to
                                        // seqPhaseVehicles and will not be compared again.
                                        moveClass1 = nsite1.IncludedMovementClasses.FirstOrDefault(mc => mc.MC_class == movementId);
                                        currentModelMoveClass = nsite2.IncludedMovementClasses.FirstOrDefault(mc => mc.MC_class == movementId);

                                        if (moveClass1 == null && currentModelMoveClass == null)
                                            continue;

                                        // With _compareUnderlyingModel set, the second side's
                                        // class comes from the site's current-version classes
                                        // instead of its included classes. The skip test just
                                        // above has already used the included lists for both
                                        // sides.
                                        if (_compareUnderlyingModel == true)
                                            currentModelMoveClass = nsite2.CurrentVersionMovementClasses.FirstOrDefault(mc => mc.MC_class == movementId);

                                        // Each pair becomes two rows, firstRow for network one and
                                        // secondRow for network two, filled column by column in
                                        // the same order so that their cells line up under the
                                        // headers.
                                        firstRow = new TableRow();
                                        secondRow = new TableRow();

                                        Paragraph p1 = new Paragraph(new Run(nsite1.Name));
                                        p1.TextAlignment = TextAlignment.Left;
                                        p1.FontWeight = FontWeights.Bold;
                                        firstRow.Cells.Add(new TableCell(p1));

                                        Paragraph p2 = new Paragraph(new Run(nsite2.Name));
                                        p2.TextAlignment = TextAlignment.Left;
                                        p2.FontWeight = FontWeights.Bold;
                                        secondRow.Cells.Add(new TableCell(p2));

                                        var firstParagrpah = new Paragraph();
                                        var secondParagraph = new Paragraph();

                                        // The movement column shows the OD movement name. When
                                        // network two has no movement of that name, N/A appears
                                        // opposite and both cells are highlighted, which on its
                                        // own marks the pair as differing.
                                        firstParagrpah.Inlines.Add(selectedPhaseMovVeh1_currentMC.MovementVehOD.ODMovName);

                                        if (selectedPhaseMovVeh2_currentMC != null)
                                        {
                                            secondParagraph.Inlines.Add(selectedPhaseMovVeh2_currentMC.MovementVehOD.ODMovName);
                                        }
                                        else //if the movement does not exist in the second network
                                        {
                                            secondParagraph.Inlines.Add(_valueNAStr);
                                            anyDifferencesMidCalc = true;
                                            firstParagrpah.Background = System.Windows.Media.Brushes.Yellow;
                                            firstParagrpah.Foreground = System.Windows.Media.Brushes.Red;
                                            secondParagraph.Background = System.Windows.Media.Brushes.Yellow;
                                            secondParagraph.Foreground = System.Windows.Media.Brushes.Blue;
                                        }

                                        firstParagrpah.TextAlignment = TextAlignment.Left;
                                        secondParagraph.TextAlignment = TextAlignment.Left;
                                        firstRow.Cells.Add(new TableCell(firstParagrpah));
                                        secondRow.Cells.Add(new TableCell(secondParagraph));

                                        //Show Movement Classification
                                        if (CreateRowWithProperties(moveClass1, currentModelMoveClass, firstRow, secondRow, new string[] { "LongName_ForDisplay" }))
                                            anyDifferencesMidCalc = true;

                                        // CreateRowWithProperties above is given both class
                                        // objects, the two rows and the property name
                                        // LongName_ForDisplay, and a true result is counted as a
                                        // difference. After that, one cell per attribute name is
                                        // added to each row.
                                        foreach (string str in strings)
                                        {
                                            // DVehOne and DVehTwo hold the same text as the cells,
                                            // so the comparison below works on exactly what is
                                            // displayed rather than on the raw values.
                                            String DVehOne = "";
                                            String DVehTwo = "";
                                            Paragraph paragrpah1 = new Paragraph();
                                            Paragraph paragraph2 = new Paragraph();

                                            switch (str)
                                            {
                                                case "Early Cut Off":
                                                    // In this first pass the network-one movement comes
                                                    // straight from the enumeration and is never null,
                                                    // so this N/A branch is not taken here; the null
                                                    // case matters for the network-two side.
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Is_early_cutoff)
                                                    {
                                                        // A set flag shows the timing with two decimals; an
                                                        // unset flag shows No. The comparison is made on
                                                        // these strings, so for fractional values 3.004 and
                                                        // 2.996 both read 3.00 and count as equal, while a
                                                        // set flag against an unset one always differs.
                                                        paragrpah1.Inlines.Add(selectedPhaseMovVeh1_currentMC.Early_cutoff.ToString("F2"));
                                                        DVehOne = selectedPhaseMovVeh1_currentMC.Early_cutoff.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    // The network-two movement is null when no
                                                    // same-named partner exists, giving N/A, which then
                                                    // differs from any first-side text.
                                                    if (selectedPhaseMovVeh2_currentMC == null)
                                                    {
                                                        paragraph2.Inlines.Add(new Run(_valueNAStr));
                                                        DVehTwo = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh2_currentMC.Is_early_cutoff)
                                                    {
                                                        paragraph2.Inlines.Add(selectedPhaseMovVeh2_currentMC.Early_cutoff.ToString("F2"));
                                                        DVehTwo = selectedPhaseMovVeh2_currentMC.Early_cutoff.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Late Start":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Is_late_start)
                                                    {
                                                        paragrpah1.Inlines.Add(selectedPhaseMovVeh1_currentMC.Late_start.ToString("F2"));
                                                        DVehOne = selectedPhaseMovVeh1_currentMC.Late_start.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC == null)
                                                    {
                                                        paragraph2.Inlines.Add(new Run(_valueNAStr));
                                                        DVehTwo = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh2_currentMC.Is_late_start)
                                                    {
                                                        paragraph2.Inlines.Add(selectedPhaseMovVeh2_currentMC.Late_start.ToString("F2"));
                                                        DVehTwo = selectedPhaseMovVeh2_currentMC.Late_start.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Red Arrow Drop Off":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Is_red_arrow_drop_off_enabled)
                                                    {
                                                        // Red arrow drop off is shown with no decimal
                                                        // places, so any fractional part is rounded away
                                                        // before the two strings are compared.
                                                        paragrpah1.Inlines.Add(selectedPhaseMovVeh1_currentMC.Red_arrow_drop_off.ToString("F0"));
                                                        DVehOne = selectedPhaseMovVeh1_currentMC.Red_arrow_drop_off.ToString("F0");
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC == null)
                                                    {
                                                        paragraph2.Inlines.Add(new Run(_valueNAStr));
                                                        DVehTwo = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh2_currentMC.Is_red_arrow_drop_off_enabled)
                                                    {
                                                        paragraph2.Inlines.Add(selectedPhaseMovVeh2_currentMC.Red_arrow_drop_off.ToString("F0"));
                                                        DVehTwo = selectedPhaseMovVeh2_currentMC.Red_arrow_drop_off.ToString("F0");
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Terminate":
                                                    // Terminate and Undetected are plain flags shown as
                                                    // Yes or No; they fill the Phase Transition and
                                                    // Undetected columns.
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Terminates)
                                                    {
                                                        paragrpah1.Inlines.Add("Yes");
                                                        DVehOne = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC == null)
                                                    {
                                                        paragraph2.Inlines.Add(new Run(_valueNAStr));
                                                        DVehTwo = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh2_currentMC.Terminates)
                                                    {
                                                        paragraph2.Inlines.Add("Yes");
                                                        DVehTwo = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Undetected":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Undetected)
                                                    {
                                                        paragrpah1.Inlines.Add("Yes");
                                                        DVehOne = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC == null)
                                                    {
                                                        paragraph2.Inlines.Add(new Run(_valueNAStr));
                                                        DVehTwo = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh2_currentMC.Undetected)
                                                    {
                                                        paragraph2.Inlines.Add("Yes");
                                                        DVehTwo = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                            }

                                            //Centralise the statements
                                            paragrpah1.TextAlignment = TextAlignment.Center;
                                            paragraph2.TextAlignment = TextAlignment.Center;

                                            //Display difference
                                            if (DVehOne.CompareTo(DVehTwo) != 0)
                                            {
                                                // Any attribute whose texts differ marks the pair
                                                // and paints both cells yellow, with red text on the
                                                // network-one side and blue on the network-two side.
                                                // CompareTo returns zero only for equal strings, so
                                                // N/A set against a value counts as a difference.
                                                anyDifferencesMidCalc = true;
                                                paragrpah1.Background = System.Windows.Media.Brushes.Yellow;
                                                paragrpah1.Foreground = System.Windows.Media.Brushes.Red;
                                                paragraph2.Background = System.Windows.Media.Brushes.Yellow;
                                                paragraph2.Foreground = System.Windows.Media.Brushes.Blue;
                                            }

                                            // Cells are added whether or not they match, so every
                                            // pair that is shown has complete rows; equality only
                                            // decides the highlight.
                                            firstRow.Cells.Add(new TableCell(paragrpah1));
                                            secondRow.Cells.Add(new TableCell(paragraph2));
                                        }

                                        // A pair with no difference in name, class or any
                                        // attribute is discarded with both of its rows; only
                                        // differing pairs reach phaseGrp.
                                        if (anyDifferencesMidCalc == false)
                                            continue;

                                        // Setting these here keeps the phase heading in place and
                                        // stops the footer from reading No Difference.
                                        noPhaseDifferences = false;
                                        anyDifferences = true;

                                        if (fromRowAdded == false)
                                        {
                                            TableRow linkRow = new TableRow();
                                            // The heading names the origin leg through the
                                            // resource keyed enumLegOrientation_ plus the origin
                                            // number, for example enumLegOrientation_3 for origin
                                            // 3. If that resource is missing, ?. gives null and
                                            // the text is just From: followed by nothing.
                                            TableCell linkCell = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString())?.ToString() }));
                                            linkCell.ColumnSpan = tables.Columns.Count;
                                            linkCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                            linkRow.Cells.Add(linkCell);
                                            linkRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                            phaseGrp.Rows.Add(linkRow);
                                            fromRowAdded = true;
                                        }

                                        // The two rows are appended below the From heading,
                                        // followed by a spacer row whose cell comes from
                                        // createLineCell over columnCount columns.
                                        phaseGrp.Rows.Add(firstRow);
                                        phaseGrp.Rows.Add(secondRow);
                                        TableRow spacerRow = new TableRow();
                                        spacerRow.Cells.Add(createLineCell(columnCount));
                                        phaseGrp.Rows.Add(spacerRow);
                                    }
                                }

                                //for vehicle movements only found in the second network
                                if (movementVehicles2 != null)
                                {
                                    // Second pass over network two's movements of this class that
                                    // are not yet recorded. The reverse partner lookup can only
                                    // find a network-one movement that was already paired with
                                    // another network-two movement of the same ODMovName, since
                                    // every network-one movement of this class was recorded in the
                                    // first pass.
                                    foreach (var phaseMovVeh2 in movementVehicles2)
                                    {
                                        if (seqPhaseVehicles.Contains(phaseMovVeh2))
                                            continue;

                                        seqPhaseVehicles.Add(phaseMovVeh2);
                                        // Here the network-two movement comes from the enumeration
                                        // and is never null, which is why the attribute switch
                                        // below checks for null only on the network-one side.
                                        selectedPhaseMovVeh2_currentMC = phaseMovVeh2;
                                        selectedPhaseMovVeh1_currentMC = movementVehicles1 == null ? null : movementVehicles1.FirstOrDefault(p => p.MovementVehOD.ODMovName == selectedPhaseMovVeh2_currentMC.MovementVehOD.ODMovName);

                                        if (selectedPhaseMovVeh1_currentMC != null)
                                            seqPhaseVehicles.Add(selectedPhaseMovVeh1_currentMC);

                                        anyDifferencesMidCalc = false;

                                        //Check for matches
                                        TableRow firstRow, secondRow;
                                        Movement_class moveClass1, currentModelMoveClass;

                                        moveClass1 = nsite1.IncludedMovementClasses.FirstOrDefault(mc => mc.MC_class == movementId);
                                        currentModelMoveClass = nsite2.IncludedMovementClasses.FirstOrDefault(mc => mc.MC_class == movementId);

                                        if (moveClass1 == null && currentModelMoveClass == null)
                                            continue;

                                        if (_compareUnderlyingModel == true)
                                            currentModelMoveClass = nsite2.CurrentVersionMovementClasses.FirstOrDefault(mc => mc.MC_class == movementId);

                                        firstRow = new TableRow();
                                        secondRow = new TableRow();

                                        Paragraph p1 = new Paragraph(new Run(nsite1.Name));
                                        p1.TextAlignment = TextAlignment.Left;
                                        p1.FontWeight = FontWeights.Bold;
                                        firstRow.Cells.Add(new TableCell(p1));

                                        Paragraph p2 = new Paragraph(new Run(nsite2.Name));
                                        p2.TextAlignment = TextAlignment.Left;
                                        p2.FontWeight = FontWeights.Bold;
                                        secondRow.Cells.Add(new TableCell(p2));

                                        var firstParagrpah = new Paragraph();
                                        var secondParagraph = new Paragraph();

                                        // The sides are mirrored: the network-two name is written
                                        // first, and N/A with its highlight can only go on the
                                        // network-one side.
                                        secondParagraph.Inlines.Add(selectedPhaseMovVeh2_currentMC.MovementVehOD.ODMovName);

                                        if (selectedPhaseMovVeh1_currentMC != null)
                                        {
                                            firstParagrpah.Inlines.Add(selectedPhaseMovVeh1_currentMC.MovementVehOD.ODMovName);
                                        }
                                        else //if the movement does not exist in the first network
                                        {
                                            firstParagrpah.Inlines.Add(_valueNAStr);
                                            anyDifferencesMidCalc = true;
                                            firstParagrpah.Background = System.Windows.Media.Brushes.Yellow;
                                            firstParagrpah.Foreground = System.Windows.Media.Brushes.Red;
                                            secondParagraph.Background = System.Windows.Media.Brushes.Yellow;
                                            secondParagraph.Foreground = System.Windows.Media.Brushes.Blue;
                                        }

                                        firstParagrpah.TextAlignment = TextAlignment.Left;
                                        secondParagraph.TextAlignment = TextAlignment.Left;
                                        firstRow.Cells.Add(new TableCell(firstParagrpah));
                                        secondRow.Cells.Add(new TableCell(secondParagraph));

                                        //Show Movement Classification
                                        if (CreateRowWithProperties(moveClass1, currentModelMoveClass, firstRow, secondRow, new string[] { "LongName_ForDisplay" }))
                                            anyDifferencesMidCalc = true;

                                        foreach (string str in strings)
                                        {
                                            String DVehOne = "";
                                            String DVehTwo = "";
                                            Paragraph paragrpah1 = new Paragraph();
                                            Paragraph paragraph2 = new Paragraph();

                                            switch (str)
                                            {
                                                case "Early Cut Off":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Is_early_cutoff)
                                                    {
                                                        paragrpah1.Inlines.Add(selectedPhaseMovVeh1_currentMC.Early_cutoff.ToString("F2"));
                                                        DVehOne = selectedPhaseMovVeh1_currentMC.Early_cutoff.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC.Is_early_cutoff)
                                                    {
                                                        paragraph2.Inlines.Add(selectedPhaseMovVeh2_currentMC.Early_cutoff.ToString("F2"));
                                                        DVehTwo = selectedPhaseMovVeh2_currentMC.Early_cutoff.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Late Start":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Is_late_start)
                                                    {
                                                        paragrpah1.Inlines.Add(selectedPhaseMovVeh1_currentMC.Late_start.ToString("F2"));
                                                        DVehOne = selectedPhaseMovVeh1_currentMC.Late_start.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC.Is_late_start)
                                                    {
                                                        paragraph2.Inlines.Add(selectedPhaseMovVeh2_currentMC.Late_start.ToString("F2"));
                                                        DVehTwo = selectedPhaseMovVeh2_currentMC.Late_start.ToString("F2");
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Red Arrow Drop Off":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Is_red_arrow_drop_off_enabled)
                                                    {
                                                        paragrpah1.Inlines.Add(selectedPhaseMovVeh1_currentMC.Red_arrow_drop_off.ToString("F0"));
                                                        DVehOne = selectedPhaseMovVeh1_currentMC.Red_arrow_drop_off.ToString("F0");
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC.Is_red_arrow_drop_off_enabled)
                                                    {
                                                        paragraph2.Inlines.Add(selectedPhaseMovVeh2_currentMC.Red_arrow_drop_off.ToString("F0"));
                                                        DVehTwo = selectedPhaseMovVeh2_currentMC.Red_arrow_drop_off.ToString("F0");
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Terminate":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Terminates)
                                                    {
                                                        paragrpah1.Inlines.Add("Yes");
                                                        DVehOne = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC.Terminates)
                                                    {
                                                        paragraph2.Inlines.Add("Yes");
                                                        DVehTwo = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                                case "Undetected":
                                                    if (selectedPhaseMovVeh1_currentMC == null)
                                                    {
                                                        paragrpah1.Inlines.Add(new Run(_valueNAStr));
                                                        DVehOne = _valueNAStr;
                                                    }
                                                    else if (selectedPhaseMovVeh1_currentMC.Undetected)
                                                    {
                                                        paragrpah1.Inlines.Add("Yes");
                                                        DVehOne = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragrpah1.Inlines.Add("No");
                                                        DVehOne = "No";
                                                    }

                                                    if (selectedPhaseMovVeh2_currentMC.Undetected)
                                                    {
                                                        paragraph2.Inlines.Add("Yes");
                                                        DVehTwo = "Yes";
                                                    }
                                                    else
                                                    {
                                                        paragraph2.Inlines.Add("No");
                                                        DVehTwo = "No";
                                                    }
                                                    break;
                                            }

                                            //Centralise the statements
                                            paragrpah1.TextAlignment = TextAlignment.Center;
                                            paragraph2.TextAlignment = TextAlignment.Center;

                                            //Display difference
                                            if (DVehOne.CompareTo(DVehTwo) != 0)
                                            {
                                                anyDifferencesMidCalc = true;
                                                paragrpah1.Background = System.Windows.Media.Brushes.Yellow;
                                                paragrpah1.Foreground = System.Windows.Media.Brushes.Red;
                                                paragraph2.Background = System.Windows.Media.Brushes.Yellow;
                                                paragraph2.Foreground = System.Windows.Media.Brushes.Blue;
                                            }

                                            firstRow.Cells.Add(new TableCell(paragrpah1));
                                            secondRow.Cells.Add(new TableCell(paragraph2));
                                        }

                                        // Same rules as the first pass: a pair with no difference
                                        // is dropped, otherwise the From heading (once per
                                        // origin), the two rows and a spacer row are appended.
                                        if (anyDifferencesMidCalc == false)
                                            continue;

                                        noPhaseDifferences = false;
                                        anyDifferences = true;

                                        if (fromRowAdded == false)
                                        {
                                            TableRow linkRow = new TableRow();
                                            TableCell linkCell = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString())?.ToString() }));
                                            linkCell.ColumnSpan = tables.Columns.Count;
                                            linkCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                            linkRow.Cells.Add(linkCell);
                                            linkRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                            phaseGrp.Rows.Add(linkRow);
                                            fromRowAdded = true;
                                        }

                                        phaseGrp.Rows.Add(firstRow);
                                        phaseGrp.Rows.Add(secondRow);
                                        TableRow spacerRow = new TableRow();
                                        spacerRow.Cells.Add(createLineCell(columnCount));
                                        phaseGrp.Rows.Add(spacerRow);
                                    }
                                }
                            }

                            // seqPhasePeds does for pedestrian movements what seqPhaseVehicles
                            // does for vehicles, scoped to this origin, so each pedestrian
                            // movement is compared at most once.
                            var seqPhasePeds = new List<Phasemovement_ped>();

                            //for all pedestrian movements of the first network
                            if (phasePeds != null)
                            {
                                // First pedestrian pass: each network-one pedestrian movement,
                                // running or not, looks for a partner in network two by display
                                // id.
                                foreach (var phaseMovPed1 in phasePeds)
                                {
                                    if (seqPhasePeds.Contains(phaseMovPed1))
                                        continue;

                                    seqPhasePeds.Add(phaseMovPed1);

                                    Phasemovement_ped phaseMovPed2 = null;
                                    if (phasePeds2 != null)
                                    {
                                        // A staged crossing pairs only with a staged crossing of
                                        // the same display id, while a non-staged crossing pairs
                                        // with the first movement of that display id whether it is
                                        // staged or not.
                                        if (phaseMovPed1.MovementPed.IsStagedCrossing)
                                            phaseMovPed2 = phasePeds2.FirstOrDefault(ped => ped.MovementPed.IsStagedCrossing && ped.MovementPed.Display_id == phaseMovPed1.MovementPed.Display_id);
                                        else
                                            phaseMovPed2 = phasePeds2.FirstOrDefault(ped => ped.MovementPed.Display_id == phaseMovPed1.MovementPed.Display_id);
                                    }

                                    if (phaseMovPed2 != null)
                                        seqPhasePeds.Add(phaseMovPed2);

                                    // A pair in which neither side is running is skipped. With no
                                    // partner at all, the movement is still compared even when it
                                    // is not running.
                                    if (phaseMovPed1.Running == false && phaseMovPed2 != null && phaseMovPed2.Running == false)
                                        continue;

                                    anyDifferencesMidCalc = false;

                                    //Check for matches
                                    TableRow firstRow,
                                             secondRow;

                                    firstRow = new TableRow();
                                    secondRow = new TableRow();

                                    Paragraph p1 = new Paragraph(new Run(nsite1.Name));
                                    p1.TextAlignment = TextAlignment.Left;
                                    p1.FontWeight = FontWeights.Bold;
                                    firstRow.Cells.Add(new TableCell(p1));

                                    Paragraph p2 = new Paragraph(new Run(nsite2.Name));
                                    p2.TextAlignment = TextAlignment.Left;
                                    p2.FontWeight = FontWeights.Bold;
                                    secondRow.Cells.Add(new TableCell(p2));

                                    var firstParagrpah = new Paragraph();
                                    var secondParagraph = new Paragraph();

                                    // The movement column shows the display id, with N/A opposite
                                    // and both cells highlighted when network two lacks the
                                    // movement.
                                    firstParagrpah.Inlines.Add(phaseMovPed1.MovementPed.Display_id);

                                    if (phaseMovPed2 != null)
                                    {
                                        secondParagraph.Inlines.Add(phaseMovPed2.MovementPed.Display_id);
                                    }
                                    else
                                    {
                                        secondParagraph.Inlines.Add(_valueNAStr);
                                        anyDifferencesMidCalc = true;
                                        firstParagrpah.Background = System.Windows.Media.Brushes.Yellow;
                                        firstParagrpah.Foreground = System.Windows.Media.Brushes.Red;
                                        secondParagraph.Background = System.Windows.Media.Brushes.Yellow;
                                        secondParagraph.Foreground = System.Windows.Media.Brushes.Blue;
                                    }

                                    firstParagrpah.TextAlignment = TextAlignment.Left;
                                    secondParagraph.TextAlignment = TextAlignment.Left;
                                    firstRow.Cells.Add(new TableCell(firstParagrpah));
                                    secondRow.Cells.Add(new TableCell(secondParagraph));

                                    //Add Pedestrian titles
                                    var pedClassParagraph1 = new Paragraph();
                                    var pedClassParagraph2 = new Paragraph();

                                    // The class column reads Pedestrians on each side that has the
                                    // movement; a missing side shows N/A here too and is flagged
                                    // again as a difference.
                                    pedClassParagraph1.Inlines.Add("Pedestrians");

                                    if (phaseMovPed2 != null)
                                    {
                                        pedClassParagraph2.Inlines.Add("Pedestrians");
                                    }
                                    else
                                    {
                                        pedClassParagraph2.Inlines.Add(_valueNAStr);
                                        anyDifferencesMidCalc = true;
                                        pedClassParagraph1.Background = System.Windows.Media.Brushes.Yellow;
                                        pedClassParagraph1.Foreground = System.Windows.Media.Brushes.Red;
                                        pedClassParagraph2.Background = System.Windows.Media.Brushes.Yellow;
                                        pedClassParagraph2.Foreground = System.Windows.Media.Brushes.Blue;
                                    }

                                    pedClassParagraph1.TextAlignment = TextAlignment.Center;
                                    pedClassParagraph2.TextAlignment = TextAlignment.Center;
                                    firstRow.Cells.Add(new TableCell(pedClassParagraph1));
                                    secondRow.Cells.Add(new TableCell(pedClassParagraph2));

                                    //Start check for differences in attributes
                                    foreach (string str in strings)
                                    {
                                        // For pedestrians the three timing attributes are set to
                                        // N/A on both sides, so those three cells never differ.
                                        String DPedOne = "";
                                        String DPedTwo = "";
                                        var paragrpah1 = new Paragraph();
                                        var paragraph2 = new Paragraph();

                                        switch (str)
                                        {
                                            case "Early Cut Off":
                                            case "Late Start":
                                            case "Red Arrow Drop Off":
                                                DPedOne = _valueNAStr;
                                                DPedTwo = _valueNAStr;
                                                break;
                                            case "Terminate":
                                                // Terminate reads Yes or No only for a running
                                                // movement; a movement that is not running, or is
                                                // missing on network two, reads N/A. Example:
                                                // running and terminating on one side against not
                                                // running on the other gives Yes against N/A, which
                                                // is a difference.
                                                if (phaseMovPed1.Running)
                                                    DPedOne = phaseMovPed1.Terminates ? "Yes" : "No";
                                                else
                                                    DPedOne = _valueNAStr;

                                                if (phaseMovPed2 != null && phaseMovPed2.Running)
                                                    DPedTwo = phaseMovPed2.Terminates ? "Yes" : "No";
                                                else
                                                    DPedTwo = _valueNAStr;
                                                break;
                                            case "Undetected":
                                                // "Yes" requires running and undetected, "No"
                                                // running and detected. A movement that is not
                                                // running shows N/A.
                                                if (phaseMovPed1.Running && phaseMovPed1.Undetected)
                                                    DPedOne = "Yes";
                                                else if (phaseMovPed1.Running && phaseMovPed1.Undetected == false)
                                                    DPedOne = "No";
                                                else
                                                    DPedOne = _valueNAStr;

                                                if (phaseMovPed2 != null && phaseMovPed2.Running && phaseMovPed2.Undetected)
                                                    DPedTwo = "Yes";
                                                else if (phaseMovPed2 != null && phaseMovPed2.Running && phaseMovPed2.Undetected == false)
                                                    DPedTwo = "No";
                                                else
                                                    DPedTwo = _valueNAStr;
                                                break;
                                        }

                                        // All five attribute names pass this test, so every
                                        // attribute cell receives its text.
                                        if (str == "Early Cut Off" || str == "Late Start" || str == "Red Arrow Drop Off" || str == "Terminate" || str == "Undetected")
                                        {
                                            paragrpah1.Inlines.Add(DPedOne);
                                            paragraph2.Inlines.Add(DPedTwo);
                                        }

                                        paragrpah1.TextAlignment = TextAlignment.Center;
                                        paragraph2.TextAlignment = TextAlignment.Center;

                                        //Check for differences
                                        if (DPedOne.CompareTo(DPedTwo) != 0)
                                        {
                                            anyDifferencesMidCalc = true;
                                            paragrpah1.Background = System.Windows.Media.Brushes.Yellow;
                                            paragrpah1.Foreground = System.Windows.Media.Brushes.Red;
                                            paragraph2.Background = System.Windows.Media.Brushes.Yellow;
                                            paragraph2.Foreground = System.Windows.Media.Brushes.Blue;
                                        }

                                        firstRow.Cells.Add(new TableCell(paragrpah1));
                                        secondRow.Cells.Add(new TableCell(paragraph2));
                                    }

                                    // Pedestrian pairs with no difference are dropped. Differing
                                    // ones are added under the From heading, without the spacer
                                    // row that follows vehicle pairs.
                                    if (anyDifferencesMidCalc == false)
                                        continue;

                                    noPhaseDifferences = false;
                                    anyDifferences = true;

                                    if (fromRowAdded == false)
                                    {
                                        TableRow linkRow = new TableRow();
                                        TableCell linkCell = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString())?.ToString() }));
                                        linkCell.ColumnSpan = tables.Columns.Count;
                                        linkCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                        linkRow.Cells.Add(linkCell);
                                        linkRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                        phaseGrp.Rows.Add(linkRow);
                                        fromRowAdded = true;
                                    }

                                    phaseGrp.Rows.Add(firstRow);
                                    phaseGrp.Rows.Add(secondRow);
                                }
                            }

                            // Without network-two pedestrians there is nothing left for this
                            // origin, and continue moves on to the next origin.
                            if (phasePeds2 == null)
                                continue;

                            //for pedestrian movements only found in the second network
                            foreach (var phaseMovPed2 in phasePeds2)
                            {
                                // Second pedestrian pass: network-two movements not already
                                // paired. The reverse lookup uses the same staged-crossing rule,
                                // applied from the network-two side.
                                if (seqPhasePeds.Contains(phaseMovPed2))
                                    continue;

                                seqPhasePeds.Add(phaseMovPed2);

                                Phasemovement_ped phaseMovPed1 = null;
                                if (phasePeds != null)
                                {
                                    if (phaseMovPed2.MovementPed.IsStagedCrossing)
                                        phaseMovPed1 = phasePeds.FirstOrDefault(ped => ped.MovementPed.IsStagedCrossing && ped.MovementPed.Display_id == phaseMovPed2.MovementPed.Display_id);
                                    else
                                        phaseMovPed1 = phasePeds.FirstOrDefault(ped => ped.MovementPed.Display_id == phaseMovPed2.MovementPed.Display_id);
                                }

                                if (phaseMovPed1 != null)
                                    seqPhasePeds.Add(phaseMovPed1);

                                // Skipped only when a partner exists and neither side is running;
                                // with no partner, the movement is compared even when it is not
                                // running.
                                if (phaseMovPed2.Running == false && phaseMovPed1 != null && phaseMovPed1.Running == false)
                                    continue;

                                anyDifferencesMidCalc = false;

                                //Check for matches
                                TableRow firstRow,
                                         secondRow;

                                firstRow = new TableRow();
                                secondRow = new TableRow();

                                Paragraph p1 = new Paragraph(new Run(nsite1.Name));
                                p1.TextAlignment = TextAlignment.Left;
                                p1.FontWeight = FontWeights.Bold;
                                firstRow.Cells.Add(new TableCell(p1));

                                Paragraph p2 = new Paragraph(new Run(nsite2.Name));
                                p2.TextAlignment = TextAlignment.Left;
                                p2.FontWeight = FontWeights.Bold;
                                secondRow.Cells.Add(new TableCell(p2));

                                var firstParagrpah = new Paragraph();
                                var secondParagraph = new Paragraph();

                                // Network two always has the movement in this pass, so N/A and its
                                // highlight can only appear on the network-one side.
                                secondParagraph.Inlines.Add(phaseMovPed2.MovementPed.Display_id);

                                if (phaseMovPed1 != null)
                                {
                                    firstParagrpah.Inlines.Add(phaseMovPed1.MovementPed.Display_id);
                                }
                                else
                                {
                                    firstParagrpah.Inlines.Add(_valueNAStr);
                                    anyDifferencesMidCalc = true;
                                    firstParagrpah.Background = System.Windows.Media.Brushes.Yellow;
                                    firstParagrpah.Foreground = System.Windows.Media.Brushes.Red;
                                    secondParagraph.Background = System.Windows.Media.Brushes.Yellow;
                                    secondParagraph.Foreground = System.Windows.Media.Brushes.Blue;
                                }

                                firstParagrpah.TextAlignment = TextAlignment.Left;
                                secondParagraph.TextAlignment = TextAlignment.Left;
                                firstRow.Cells.Add(new TableCell(firstParagrpah));
                                secondRow.Cells.Add(new TableCell(secondParagraph));

                                //Add Pedestrian titles
                                var pedClassParagraph1 = new Paragraph();
                                var pedClassParagraph2 = new Paragraph();

                                pedClassParagraph2.Inlines.Add("Pedestrians");

                                if (phaseMovPed1 != null)
                                {
                                    pedClassParagraph1.Inlines.Add("Pedestrians");
                                }
                                else
                                {
                                    pedClassParagraph1.Inlines.Add(_valueNAStr);
                                    anyDifferencesMidCalc = true;
                                    pedClassParagraph1.Background = System.Windows.Media.Brushes.Yellow;
                                    pedClassParagraph1.Foreground = System.Windows.Media.Brushes.Red;
                                    pedClassParagraph2.Background = System.Windows.Media.Brushes.Yellow;
                                    pedClassParagraph2.Foreground = System.Windows.Media.Brushes.Blue;
                                }

                                pedClassParagraph1.TextAlignment = TextAlignment.Center;
                                pedClassParagraph2.TextAlignment = TextAlignment.Center;
                                firstRow.Cells.Add(new TableCell(pedClassParagraph1));
                                secondRow.Cells.Add(new TableCell(pedClassParagraph2));

                                //Start check for differences in attributes
                                foreach (string str in strings)
                                {
                                    String DPedOne = "";
                                    String DPedTwo = "";
                                    var paragrpah1 = new Paragraph();
                                    var paragraph2 = new Paragraph();

                                    switch (str)
                                    {
                                        case "Early Cut Off":
                                        case "Late Start":
                                        case "Red Arrow Drop Off":
                                            DPedOne = _valueNAStr;
                                            DPedTwo = _valueNAStr;
                                            break;
                                        case "Terminate":
                                            // phaseMovPed1 may be null here, so every network-one
                                            // test checks it first; phaseMovPed2 comes from the
                                            // enumeration and is never null.
                                            if (phaseMovPed1 != null && phaseMovPed1.Running)
                                                DPedOne = phaseMovPed1.Terminates ? "Yes" : "No";
                                            else
                                                DPedOne = _valueNAStr;

                                            if (phaseMovPed2.Running)
                                                DPedTwo = phaseMovPed2.Terminates ? "Yes" : "No";
                                            else
                                                DPedTwo = _valueNAStr;
                                            break;
                                        case "Undetected":
                                            if (phaseMovPed1 != null && phaseMovPed1.Running && phaseMovPed1.Undetected)
                                                DPedOne = "Yes";
                                            else if (phaseMovPed1 != null && phaseMovPed1.Running && phaseMovPed1.Undetected == false)
                                                DPedOne = "No";
                                            else
                                                DPedOne = _valueNAStr;

                                            if (phaseMovPed2.Running && phaseMovPed2.Undetected)
                                                DPedTwo = "Yes";
                                            else if (phaseMovPed2.Running && phaseMovPed2.Undetected == false)
                                                DPedTwo = "No";
                                            else
                                                DPedTwo = _valueNAStr;
                                            break;
                                    }

                                    if (str == "Early Cut Off" || str == "Late Start" || str == "Red Arrow Drop Off" || str == "Terminate" || str == "Undetected")
                                    {
                                        paragrpah1.Inlines.Add(DPedOne);
                                        paragraph2.Inlines.Add(DPedTwo);
                                    }

                                    paragrpah1.TextAlignment = TextAlignment.Center;
                                    paragraph2.TextAlignment = TextAlignment.Center;

                                    //Check for differences
                                    if (DPedOne.CompareTo(DPedTwo) != 0)
                                    {
                                        anyDifferencesMidCalc = true;
                                        paragrpah1.Background = System.Windows.Media.Brushes.Yellow;
                                        paragrpah1.Foreground = System.Windows.Media.Brushes.Red;
                                        paragraph2.Background = System.Windows.Media.Brushes.Yellow;
                                        paragraph2.Foreground = System.Windows.Media.Brushes.Blue;
                                    }

                                    firstRow.Cells.Add(new TableCell(paragrpah1));
                                    secondRow.Cells.Add(new TableCell(paragraph2));
                                }

                                if (anyDifferencesMidCalc == false)
                                    continue;

                                noPhaseDifferences = false;
                                anyDifferences = true;

                                if (fromRowAdded == false)
                                {
                                    TableRow linkRow = new TableRow();
                                    TableCell linkCell = new TableCell(new Paragraph(new Run() { Text = "From: " + TryFindResource("enumLegOrientation_" + origin.ToString())?.ToString() }));
                                    linkCell.ColumnSpan = tables.Columns.Count;
                                    linkCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                                    linkRow.Cells.Add(linkCell);
                                    linkRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
                                    phaseGrp.Rows.Add(linkRow);
                                    fromRowAdded = true;
                                }

                                phaseGrp.Rows.Add(firstRow);
                                phaseGrp.Rows.Add(secondRow);
                            }
                        }

                        // A phase whose pairs all matched loses its heading row. Together with
                        // dropping matching pairs, this means a fully matching phase leaves
                        // nothing in phaseGrp.
                        if (noPhaseDifferences)
                            phaseGrp.Rows.Remove(phaseNameRow);
                    }

                    // The placeholder cell made when the footer was created is replaced now that
                    // anyDifferences is final for this sequence.
                    footerRows.Rows[0].Cells.Clear();
                    // anyDifferences is reset for each sequence, so each footer shows "No
                    // Difference" when its own sequence has none.
                    footerRows.Rows[0].Cells.Add(new TableCell(new Paragraph(new Run(anyDifferences ? "" : "No Difference"))) { ColumnSpan = columnCount, TextAlignment = TextAlignment.Center });
                    // Padding is applied to phaseGrp only, and only after all of its rows are in
                    // place.
                    applyRowLeftRightPadding(phaseGrp);

                    // The four groups are appended after any earlier ones, so sections follow CCG
                    // order and, within a CCG, sequence order. A sequence with no differences
                    // still gets its title, header, an empty phase group and a No Difference
                    // footer.
                    tables.RowGroups.Add(sequenceGrp);
                    tables.RowGroups.Add(phaseGrpHeader);
                    tables.RowGroups.Add(phaseGrp);
                    tables.RowGroups.Add(footerRows);
                }
            }
        }
    }
}
