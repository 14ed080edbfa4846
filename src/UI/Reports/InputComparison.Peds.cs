/*
 * Fills a two-site comparison report's pedestrian table, adding rows only where
 * CreateRowWithProperties reports something to show for a property group. It leaves early, after
 * setting the footer, if either site lacks pedestrian data. Otherwise it sets the unit labels and
 * builds a diagonal-crossing block for signalised sites. It then walks leg orientations 0 to 7 and
 * pedestrian movement types 1 to 3, pairing site 1's objects with site 2's. When a scenario's
 * VolumeType is non-zero, volume-related values come from the scenario's first volume bin instead
 * of the movements themselves. The footer finally reads "No Difference" when no block was kept.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// The table is rebuilt on each call. Four flags decide which built rows survive:
        /// pedDataTableHasRows, diagonalHasRows, typeHasRows and removeLegHeader.
        /// </summary>
        private void populatePedestriansTable()
        {
            // The return comes before the Clear call below, so if either site lacks pedestrian
            // data only the footer changes and any rows already in the group stay.
            if (!_site1.IsPedDataEnabled || !_site2.IsPedDataEnabled)
            {
                (FindName("runPedFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            //Initialise variables
            var pedDataTableHasRows = false;

            //Initialise pedestrian components
            var pedDifferenceTable = FindName("rowGroupPedestrians") as TableRowGroup;
            // Clearing first keeps a repeated call from appending a second copy of every block.
            pedDifferenceTable.Rows.Clear();

            // Leg headings and separator lines span this many columns, so they stay as wide as the
            // table.
            var tablePedColumnCount = (FindName("tablePedestrians") as Table).Columns.Count;

            // This list is reassigned for each group of property names, and ToArray hands each
            // CreateRowWithProperties call its own array.
            List<string> propNames = null;
            (FindName("runPedVolumeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_volume_peds");
            (FindName("runPedPeakFlowFactorUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_peak_flow_factor");
            (FindName("runPedFlowScaleUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_flow_scale");
            (FindName("runPedGrowthRateUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_growth_rate");

            //Volume bins are only used when the scenario is not a plain volume scenario
            var siteVolumeBin1 = _site1.SelectedSiteScenario.VolumeType != 0
                ? _site1.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin
                : null;
            // A null bin means a site's volume, peak flow factor, flow scale and growth rate are
            // read from its movement objects. A non-null bin means they are read from the matching
            // records in the scenario's first bin.
            var siteVolumeBin2 = _site2.SelectedSiteScenario.VolumeType != 0
                ? _site2.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin
                : null;

            //Diagonal crossings
            var diagonalCrossing1 = _site1.MovementPedDiagonalCrossing;
            var diagonalCrossing2 = _site2.MovementPedDiagonalCrossing;
            // The null-conditional makes a missing crossing object count the same as one whose
            // Exists is false.
            var hasDiagonal1 = diagonalCrossing1?.Exists ?? false;
            var hasDiagonal2 = diagonalCrossing2?.Exists ?? false;

            // The block runs if at least one site is signalised with a diagonal crossing. A site
            // without a diagonal still takes part, but it passes null, so an existing crossing is
            // set against an absent one.
            if ((_site1.IsSignals && hasDiagonal1) || (_site2.IsSignals && hasDiagonal2))
            {
                var diagonalHasRows = false;
                // Each site gets one row that starts with its name cell, and every property group
                // below appends to these same two rows.
                var rowDiagonalSite1 = new TableRow();
                var rowDiagonalSite2 = new TableRow();
                rowDiagonalSite1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                rowDiagonalSite2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                propNames = new List<string>(new[] { "Type|enumSIPedMovTypeAlt" });
                if (CreateRowWithProperties(
                        hasDiagonal1 ? diagonalCrossing1 : null,
                        hasDiagonal2 ? diagonalCrossing2 : null,
                        rowDiagonalSite1,
                        rowDiagonalSite2,
                        propNames.ToArray()))
                {
                    diagonalHasRows = true;
                }

                // Example: hasDiagonal1 true with no bin gives the crossing itself; with a bin it
                // gives the bin's MovementPedDiagonalCrossing; hasDiagonal1 false gives null
                // whatever the bin.
                object diagonalVolume1 = !hasDiagonal1 ? null : siteVolumeBin1 == null ? diagonalCrossing1 : siteVolumeBin1.MovementPedDiagonalCrossing;
                object diagonalVolume2 = !hasDiagonal2 ? null : siteVolumeBin2 == null ? diagonalCrossing2 : siteVolumeBin2.MovementPedDiagonalCrossing;

                propNames = new List<string>(new[] { "Volume" });
                if (CreateRowWithProperties(diagonalVolume1, diagonalVolume2, rowDiagonalSite1, rowDiagonalSite2, propNames.ToArray()))
                {
                    diagonalHasRows = true;
                }

                //Peak flow factor is not shown when the volume unit time equals the peak flow period
                var diagonalPeakFlow1 = (siteVolumeBin1 == null ? _site1.IsVolUnitTimeEqualPFP : siteVolumeBin1.IsVolUnitTimeEqualPFP) ? null : diagonalVolume1;
                // The flag is read from the bin when there is one, otherwise from the site. For
                // example, a bin whose IsVolUnitTimeEqualPFP is true makes that side null, so it
                // supplies no peak flow factor.
                var diagonalPeakFlow2 = (siteVolumeBin2 == null ? _site2.IsVolUnitTimeEqualPFP : siteVolumeBin2.IsVolUnitTimeEqualPFP) ? null : diagonalVolume2;
                if (CreateRowWithProperties(diagonalPeakFlow1, diagonalPeakFlow2, rowDiagonalSite1, rowDiagonalSite2, new[] { "Peak_flow_factor" }))
                {
                    diagonalHasRows = true;
                }

                // Flow scale and growth rate are read from the same object that supplied the
                // volume.
                propNames = new List<string>(new[] { "Flow_scale", "Growth_rate" });
                if (CreateRowWithProperties(diagonalVolume1, diagonalVolume2, rowDiagonalSite1, rowDiagonalSite2, propNames.ToArray()))
                {
                    diagonalHasRows = true;
                }

                // Each row ends with a trailing empty superscript cell. It is added whether or not
                // any property group produced output, but the rows are kept only when
                // diagonalHasRows is true.
                rowDiagonalSite1.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                rowDiagonalSite2.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                if (diagonalHasRows)
                {
                    pedDataTableHasRows = true;
                    pedDifferenceTable.Rows.Add(rowDiagonalSite1);
                    pedDifferenceTable.Rows.Add(rowDiagonalSite2);

                    // A full-width line separates the diagonal block from the leg blocks that
                    // follow.
                    var tableRowDiagonalLine = new TableRow();
                    tableRowDiagonalLine.Cells.Add(createLineCell(tablePedColumnCount));
                    pedDifferenceTable.Rows.Add(tableRowDiagonalLine);
                }
            }

            //Looping through leg orientations
            for (var orientationCount = 0; orientationCount < 8; orientationCount++)
            {
                // The first movement of a leg fixes its orientation. Legs without movements are
                // never matched. Indexes 0 to 7 are cast straight to enumSILegOrientations.
                var leg1 = _site1.SortedLegs.FirstOrDefault(leg => leg.SortedExistingMovVehODs.Any() &&
                             leg.SortedExistingMovVehODs.FirstOrDefault().Origin ==
                             (enumSILegOrientations)orientationCount);
                var leg2 = _site2.SortedLegs.FirstOrDefault(leg => leg.SortedExistingMovVehODs.Any() &&
                             leg.SortedExistingMovVehODs.FirstOrDefault().Origin ==
                             (enumSILegOrientations)orientationCount);

                // The loop skips an orientation only if both sites lack it. If one site has the
                // leg, the other side's objects stay null through every type below.
                if (leg1 == null && leg2 == null)
                    continue;

                //Leg heading is removed again if no differences are found on this leg
                var removeLegHeader = true;
                var legHeaderRow = new TableRow();
                // The heading is named from site 1's leg when it exists, otherwise from site 2's.
                var legHeaderCell = new TableCell(createLegOrientNameTable(leg1 ?? leg2));
                legHeaderCell.ColumnSpan = tablePedColumnCount;
                legHeaderCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
                legHeaderRow.Cells.Add(legHeaderCell);
                // The heading is added before any movement rows so it sits above them; it is taken
                // out again at the end if no type block was kept.
                pedDifferenceTable.Rows.Add(legHeaderRow);

                // Types 1, 2 and 3 are matched against each leg's SortedPedMovs, and only the
                // first movement of each type is used.
                for (var typeBaseCount = 1; typeBaseCount < 4; typeBaseCount++)
                {
                    var siteMovTypeLegMovs1 = leg1 == null ? null : leg1.SortedPedMovs.FirstOrDefault(m => m.Type == typeBaseCount);
                    var siteMovTypeLegMovs2 = leg2 == null ? null : leg2.SortedPedMovs.FirstOrDefault(m => m.Type == typeBaseCount);

                    // A site counts as having volume here only if its bin holds an existing volume
                    // leg whose Orientation equals the site leg's Orientation.
                    var hasVolume1 = siteVolumeBin1 != null && siteVolumeBin1.SortedExistingVolumeLegs.Any(volumeLeg => volumeLeg.Orientation == leg1?.Orientation);
                    var hasVolume2 = siteVolumeBin2 != null && siteVolumeBin2.SortedExistingVolumeLegs.Any(volumeLeg => volumeLeg.Orientation == leg2?.Orientation);

                    SiteVolumeMovPed siteMovPed1 = null;
                    if (siteMovTypeLegMovs1 != null && siteVolumeBin1 != null)
                    {
                        // A type 3 movement takes the bin record with StageNo 1 in the first pass,
                        // while other types match on Type and Origin alone.
                        siteMovPed1 = siteMovTypeLegMovs1.Type == 3
                            ? siteVolumeBin1.CurrentVersionVolumeMovPeds.FirstOrDefault(m => m.Type == siteMovTypeLegMovs1.Type && m.Origin == siteMovTypeLegMovs1.Origin && m.StageNo == 1)
                            : siteVolumeBin1.CurrentVersionVolumeMovPeds.FirstOrDefault(m => m.Type == siteMovTypeLegMovs1.Type && m.Origin == siteMovTypeLegMovs1.Origin);
                    }

                    SiteVolumeMovPed siteMovPed2 = null;
                    if (siteMovTypeLegMovs2 != null && siteVolumeBin2 != null)
                    {
                        siteMovPed2 = siteMovTypeLegMovs2.Type == 3
                            ? siteVolumeBin2.CurrentVersionVolumeMovPeds.FirstOrDefault(m => m.Type == siteMovTypeLegMovs2.Type && m.Origin == siteMovTypeLegMovs2.Origin && m.StageNo == 1)
                            : siteVolumeBin2.CurrentVersionVolumeMovPeds.FirstOrDefault(m => m.Type == siteMovTypeLegMovs2.Type && m.Origin == siteMovTypeLegMovs2.Origin);
                    }

                    // The lookups above yield nulls when neither site has this type, so skipping
                    // here drops nothing.
                    if (siteMovTypeLegMovs1 == null && siteMovTypeLegMovs2 == null)
                        continue;

                    //Staged pedestrian movements get a second pass for their staged sibling
                    var stagedPassCount = 1;
                    // A second pass runs if either side has a type 3 movement with a staged
                    // sibling and a non-zero PedMainCrossingVolumeOption on its origin leg. If
                    // only site 1 qualifies, both sites still go through pass 2, and site 2's
                    // objects become null there.
                    if ((siteMovTypeLegMovs1 != null && siteMovTypeLegMovs1.Type == 3 && siteMovTypeLegMovs1.SiblingMovementStaged != null &&
                         siteMovTypeLegMovs1.OriginLeg.PedMainCrossingVolumeOption != 0) ||
                        (siteMovTypeLegMovs2 != null && siteMovTypeLegMovs2.Type == 3 && siteMovTypeLegMovs2.SiblingMovementStaged != null &&
                         siteMovTypeLegMovs2.OriginLeg.PedMainCrossingVolumeOption != 0))
                    {
                        stagedPassCount = 2;
                    }

                    for (var typeCountStaged = 1; typeCountStaged <= stagedPassCount; typeCountStaged++)
                    {
                        if (typeCountStaged == 2)
                        {
                            // With a bin, the second pass takes the bin's stage-2 record for this
                            // leg's movement, when the option is non-zero.
                            siteMovPed1 = siteVolumeBin1 == null || siteMovTypeLegMovs1 == null || siteMovTypeLegMovs1.OriginLeg.PedMainCrossingVolumeOption == 0 ? null : siteVolumeBin1.CurrentVersionVolumeMovPeds.FirstOrDefault(m => m.Type == siteMovTypeLegMovs1.Type && m.Origin == siteMovTypeLegMovs1.Origin && m.StageNo == 2);
                            siteMovPed2 = siteVolumeBin2 == null || siteMovTypeLegMovs2 == null || siteMovTypeLegMovs2.OriginLeg.PedMainCrossingVolumeOption == 0 ? null : siteVolumeBin2.CurrentVersionVolumeMovPeds.FirstOrDefault(m => m.Type == siteMovTypeLegMovs2.Type && m.Origin == siteMovTypeLegMovs2.Origin && m.StageNo == 2);

                            // These lines must follow the stage-2 lookups, which still read the
                            // pass-1 movement. Without a bin the movement becomes its staged
                            // sibling. With a bin it becomes null, so that side's values come only
                            // from the stage-2 record and its type and crossing-option rows get
                            // null.
                            siteMovTypeLegMovs1 = siteMovTypeLegMovs1 == null || siteMovTypeLegMovs1.OriginLeg.PedMainCrossingVolumeOption == 0 ? null : siteVolumeBin1 == null ? siteMovTypeLegMovs1.SiblingMovementStaged : null;
                            siteMovTypeLegMovs2 = siteMovTypeLegMovs2 == null || siteMovTypeLegMovs2.OriginLeg.PedMainCrossingVolumeOption == 0 ? null : siteVolumeBin2 == null ? siteMovTypeLegMovs2.SiblingMovementStaged : null;
                        }

                        var typeHasRows = false;
                        // Despite their names, gridStageHeader holds site 1's row and gridHeader
                        // holds site 2's row.
                        var gridStageHeader = new TableRow();
                        var gridHeader = new TableRow();

                        gridStageHeader.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                        gridHeader.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));

                        propNames = new List<string>(new[] { "TypeString" });

                        //Look to see if properties are different - if so, add site name to header (if it's not already there) and create a row
                        if (CreateRowWithProperties(
                                siteMovTypeLegMovs1,
                                siteMovTypeLegMovs2,
                                gridStageHeader,
                                gridHeader,
                                propNames.ToArray()))
                        {
                            typeHasRows = true;
                        }

                        propNames = new List<string>(new[] { "Volume" });

                        // Example: with no bin the movement is used; with a bin and hasVolume1
                        // true, the bin record siteMovPed1 is used; with a bin but no matching
                        // volume leg, null is used.
                        object pedVolume1 = siteVolumeBin1 == null ? siteMovTypeLegMovs1 : hasVolume1 ? siteMovPed1 : null;
                        object pedVolume2 = siteVolumeBin2 == null ? siteMovTypeLegMovs2 : hasVolume2 ? siteMovPed2 : null;

                        //Look to see if properties are different - if so, add site name to header (if it's not already there) and create a row
                        if (CreateRowWithProperties(
                                pedVolume1,
                                pedVolume2,
                                gridStageHeader,
                                gridHeader,
                                propNames.ToArray()))
                        {
                            typeHasRows = true;
                        }

                        //Peak flow factor is not shown when the volume unit time equals the peak flow period
                        var pedPeakFlow1 = (siteVolumeBin1 == null ? _site1.IsVolUnitTimeEqualPFP : siteVolumeBin1.IsVolUnitTimeEqualPFP) ? null : pedVolume1;
                        // As for the diagonal crossing, the flag comes from the bin when present,
                        // and true suppresses that side's peak flow factor.
                        var pedPeakFlow2 = (siteVolumeBin2 == null ? _site2.IsVolUnitTimeEqualPFP : siteVolumeBin2.IsVolUnitTimeEqualPFP) ? null : pedVolume2;

                        //Look to see if properties are different - if so, add site name to header (if it's not already there) and create a row
                        if (CreateRowWithProperties(
                                pedPeakFlow1,
                                pedPeakFlow2,
                                gridStageHeader,
                                gridHeader,
                                new[] { "Peak_flow_factor" }))
                        {
                            typeHasRows = true;
                        }

                        propNames = new List<string>(new[] { "Flow_scale", "Growth_rate" });

                        //Look to see if properties are different - if so, add site name to header (if it's not already there) and create a row
                        if (CreateRowWithProperties(
                                pedVolume1,
                                pedVolume2,
                                gridStageHeader,
                                gridHeader,
                                propNames.ToArray()))
                        {
                            typeHasRows = true;
                        }

                        // Type 2 movements end with an empty superscript cell. Types 1 and 3
                        // instead compare PedMainCrossingVolumeOption on their origin leg, which
                        // is null-safe when a side has no movement.
                        if (typeBaseCount == 2)
                        {
                            gridStageHeader.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                            gridHeader.Cells.Add(createValueCell("", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                        }
                        else
                        {
                            propNames = new List<string>(new[] { "PedMainCrossingVolumeOption|enumMainCrossingOptionPeds" });
                            if (CreateRowWithProperties(
                                    siteMovTypeLegMovs1?.OriginLeg,
                                    siteMovTypeLegMovs2?.OriginLeg,
                                    gridStageHeader,
                                    gridHeader,
                                    propNames.ToArray()))
                            {
                                typeHasRows = true;
                            }
                        }

                        //Add formatted rows to the pedestrian difference table
                        if (typeHasRows)
                        {
                            // Keeping any type block also keeps this leg's heading. The rows go in
                            // as site 1, site 2, then a separator line.
                            pedDataTableHasRows = true;
                            removeLegHeader = false;
                            pedDifferenceTable.Rows.Add(gridStageHeader);
                            pedDifferenceTable.Rows.Add(gridHeader);

                            var tableRowTotalLine = new TableRow();
                            tableRowTotalLine.Cells.Add(createLineCell(tablePedColumnCount));
                            pedDifferenceTable.Rows.Add(tableRowTotalLine);
                        }
                    }
                }

                if (removeLegHeader)
                {
                    // This takes out the heading added before the types, because no type block on
                    // this leg was kept.
                    pedDifferenceTable.Rows.Remove(legHeaderRow);
                }
            }

            (FindName("runPedFooter") as Run).Text = pedDataTableHasRows ? "" : "No Difference";
            // This runs last so every row added above, including headings and separators, is in
            // the group it receives.
            applyRowLeftRightPadding(pedDifferenceTable);
        }
    }
}
