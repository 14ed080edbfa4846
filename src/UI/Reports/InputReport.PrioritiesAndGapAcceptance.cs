/*
 * Fills two tables of a WPF flow-document input report from the current Site: a priorities grid
 * showing which vehicle and pedestrian movements from each leg oppose each existing vehicle
 * origin-destination movement, and a signals gap-acceptance table of per-movement parameters. Both
 * methods find named elements from the document markup with FindName and clear their row groups,
 * so repeated calls rebuild rather than append. Each then walks Site.SortedLegs, writing one leg
 * heading row that spans every table column followed by one row per movement, and finally passes
 * the row group to applyRowLeftRightPadding.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using TextAlignment = System.Windows.TextAlignment;

namespace AlroVex.SI.UI.Reports;

public partial class InputReport : BaseSiteFlowDocument
{
    /// <summary>
    /// Builds the priorities table as a matrix: rows are movements grouped under their origin leg,
    /// columns are the site's legs in SortedLegs order, so the cell at movement M and leg L lists
    /// what arrives from L and opposes M. The header row is rebuilt on every call too, so header
    /// columns and movement cells come from the same leg sequence and stay aligned.
    /// </summary>
    void
    populatePrioritiesTable()
    {
        // The null-forgiving casts assume the markup defines these names with these element types;
        // a renamed or retyped element makes the as-cast yield null and the next member access
        // throws.
        var
        rowGroup =
            (FindName("rowGroupPriorities") as TableRowGroup)!;
        // Without this clear, regenerating the report would append a second copy of every row.
        rowGroup.
            Rows.
                Clear();

        // The count comes from the table's column definitions, not from the number of legs, and is
        // used only so each leg heading cell spans the full width.
        var
        colCount =
            (FindName("tablePriorities") as Table)!.
                Columns.
                    Count;
        var
        rowLegHdr =
            (FindName("RowPrioritiesHeaderLeg") as TableRow)!;
        // The header row lives in markup, so its previous cells must be removed before the leg
        // names are added again.
        rowLegHdr.
            Cells.
                Clear();
        // Blank top-left cell above the column of movement names.
        rowLegHdr.
            Cells.
                Add
                (
                    createValueCell
                    (
                        string.Empty,
                        TextAlignment.Left,
                        enumSITableCellSuperscript.
                            Superscript
                    )
                );

        // Every movement row below walks the same SortedLegs sequence, which is what keeps each
        // opposing list under the right leg heading.
        foreach
        (
            var
            opposingColLeg
            in
            Site.
                SortedLegs
        )
            rowLegHdr.
                Cells.
                    Add
                    (
                        createValueCell
                        (
                            opposingColLeg.
                                OrientationName,
                            TextAlignment.Center,
                            enumSITableCellSuperscript.
                                Superscript
                        )
                    );

        foreach
        (
            var
            legRow
            in
            Site.
                SortedLegs
        )
        {
            var
            odMovements =
                legRow.
                    SortedExistingMovVehODs;

            // A leg with no existing vehicle movements gets no heading row or movement rows,
            // although it still has a column in the header.
            if
            (
                odMovements ==
                    null ||
                odMovements.
                    Count() <=
                    0
            )
                continue;

            var
            tr =
                new TableRow();

            // The heading cell spans every column so the leg name reads as a section title over
            // that leg's movement rows.
            var
            td =
                new TableCell(createLegOrientNameTable(legRow))
                {
                    ColumnSpan =
                        colCount,
                    Style =
                        TryFindResource("outputReportStyleTableCellLeg") as Style
                };

            tr.
                Cells.
                    Add
                    (
                        td
                    );

            rowGroup.
                Rows.
                    Add
                    (
                        tr
                    );

            foreach
            (
                var
                odMovRow
                in
                odMovements
            )
            {
                var
                rowOD =
                    new TableRow();

                rowOD.
                    Cells.
                        Add
                        (
                            createValueCell
                            (
                                odMovRow.
                                    ODMovName,
                                TextAlignment.Left,
                                enumSITableCellSuperscript.
                                    Superscript
                            )
                        );

                // This loop must visit legs in the same order as the header loop, one cell per leg
                // after the name cell.
                foreach
                (
                    var
                    opposingColLeg
                    in
                    Site.
                        SortedLegs
                )
                {
                    // The comma is written only once something is already in the builder, so no
                    // leading or trailing separator appears.
                    var
                    sb =
                        new StringBuilder();

                    // A vehicle movement is listed only when its Opposing flag is set and its
                    // origin leg has the column leg's orientation; matching is by Orientation
                    // value, not by leg object.
                    foreach
                    (
                        var
                        wasveh
                        in
                        odMovRow.
                            OpposingMovementVehs.
                                Where
                                (
                                    oppVeh =>
                                        oppVeh.
                                            OpposingMovementVehOD.
                                                OriginLeg.
                                                    Orientation ==
                                            opposingColLeg.
                                                Orientation &&
                                        oppVeh.
                                            Opposing
                                )
                    )
                    {
                        if
                            (
                                sb.
                                    Length >
                                    0
                            )
                            sb.
                                Append
                                (
                                    ','
                                );

                        sb.
                            Append
                            (
                                wasveh.
                                    OpposingMovementVehOD.
                                        ODMovName
                            );
                    }

                    // Pedestrian entries follow the vehicle names in the same cell, so opposing
                    // vehicles A and B plus pedestrian movement P1 from one leg read "A,B,P1".
                    foreach
                    (
                        var
                        wasPed
                        in
                        odMovRow.
                            CurrentVersionOpposingMovementPeds.
                                Where
                                (
                                    oppPed =>
                                        oppPed.
                                            OpposingMovementPed.
                                                OriginLeg.
                                                    Orientation ==
                                            opposingColLeg.
                                                Orientation
                                )
                    )
                    {
                        // Here the Opposing flag is tested inside the loop rather than in the
                        // filter; the effect is the same, as entries without it are skipped.
                        if
                            (
                                !
                                    wasPed.
                                        Opposing
                            )
                            continue;

                        if
                            (
                                sb.
                                    Length >
                                    0
                            )
                            sb.
                                Append
                                (
                                    ','
                                );

                        // Pedestrian movements are shown by Display_id, while vehicle movements
                        // above are shown by ODMovName.
                        sb.
                            Append
                            (
                                wasPed.OpposingMovementPed.Display_id
                            );
                    }

                    // A leg contributing nothing gets _valueNAStr instead of a blank cell.
                    if
                        (
                            sb.
                                Length ==
                                0
                        )
                        sb.
                            Append
                            (
                                _valueNAStr
                            );

                    rowOD.
                        Cells.
                            Add
                            (
                                createValueCell
                                (
                                    sb.
                                        ToString(),
                                    TextAlignment.Center,
                                    enumSITableCellSuperscript.
                                        Superscript
                                )
                            );
                }

                rowGroup.
                    Rows.
                        Add
                        (
                            rowOD
                        );
            }
        }

        // Padding is applied once, to the whole row group, after every row has been added.
        applyRowLeftRightPadding
        (
            rowGroup
        );
    }

    /// <summary>
    /// Fills the signals gap-acceptance table: first the unit labels in the column headers, then
    /// one row per opposed vehicle movement with its critical gap, follow-up headway, end
    /// departures, exiting flow effect, percent opposed by nearest lane only and pedestrian effect
    /// option. When no leg has an opposed movement, a single message row replaces the data.
    /// </summary>
    void
    populateGapAcceptanceTableSignals()
    {
        //input data units
        {
            (
                FindName("runGapAccpCriticalGapUnitSignals") as Run
            )!.
                Text =
                    Site.
                        GetNumericDataItemsUnitsString
                        (
                            "numericdataitem_critical_gap"
                        );

            (
                FindName("runGapAccpFollowupHeadwayUnitSignals") as Run
            )!.
                Text =
                    Site.
                        GetNumericDataItemsUnitsString
                        (
                            "numericdataitem_followup_headway"
                        );

            (
                FindName("runGapAccpEndDepartureUnitSignals") as Run
            )!.
                Text =
                    Site.
                        GetNumericDataItemsUnitsString
                        (
                            "numericdataitem_end_departures"
                        );

            (
                FindName("runGapAccpExitingFlowEffectUnitSignals") as Run
            )!.
                Text =
                    Site.
                        GetNumericDataItemsUnitsString
                        (
                            "numericdataitem_exiting_flow_effect"
                        );

            (
                FindName("runGapAccpPercentOppByNearestLaneOnlyUnitSignals") as Run
            )!.
                Text =
                    Site.
                        GetNumericDataItemsUnitsString
                        (
                            "numericdataitem_percent_opposed_by_nearest_lane_only"
                        );
        }

        var
        rowGroup =
            (FindName("rowGroupGapAcceptanceSignals") as TableRowGroup)!;

        rowGroup.
            Rows.
                Clear();

        // The column count sets the span of both the message cell and the leg heading cells.
        var
        colCount =
            (FindName("tableGapAcceptanceSignals") as Table)!.
                Columns.
                    Count;

        // This test scans Site.Legs, while the rows below walk Site.SortedLegs; one movement with
        // IsOpposed set anywhere is enough to build the full table.
        if
        (
            !
                Site.
                    Legs.
                        Any
                        (
                            l =>
                                l.
                                    SortedExistingMovVehODs.
                                        Any
                                        (
                                            m =>
                                                m.
                                                    IsOpposed
                                        )
                        )
        )
        {
            var
            rowMsg =
                new TableRow();

            var
            cellMsg =
                new TableCell(new Paragraph(new Run("There are no Opposing Movements in this Site")))
                {
                    Foreground =
                        Brushes.Black
                };

            // Spanning every column lets the centred message use the whole table width.
            cellMsg.ColumnSpan =
                colCount;

            cellMsg.TextAlignment =
                TextAlignment.Center;

            rowMsg.
                Cells.
                    Add
                    (
                        cellMsg
                    );

            rowGroup.
                Rows.
                    Add
                    (
                        rowMsg
                    );

            // The early return skips the padding call at the end of the method, so it is made here
            // as well.
            applyRowLeftRightPadding(rowGroup);

            return;
        }

        //fill data
        foreach
        (
            var
            legRow
            in
            Site.
                SortedLegs
        )
        {
            // Only opposed movements get rows here. The Where result is lazy, so it is evaluated
            // by the foreach and again by the Count() check after it.
            var
            odMovements =
                legRow.
                    SortedExistingMovVehODs.
                        Where
                        (
                            i =>
                                i.
                                    IsOpposed
                        );

            // The heading row is added before knowing whether the leg has any opposed movements;
            // the check after the movement loop takes it out again if none were written.
            var
            tr =
                new TableRow();

            var
            td =
                new TableCell
                (
                    createLegOrientNameTable
                    (
                        legRow
                    )
                )
                {
                    ColumnSpan =
                        colCount,
                    Style =
                        TryFindResource("outputReportStyleTableCellLeg") as Style
                };

            tr.
                Cells.
                    Add
                    (
                        td
                    );

            rowGroup.
                Rows.
                    Add
                    (
                        tr
                    );

            foreach
            (
                var
                odMovRow
                in
                odMovements
            )
            {
                var
                rowOD =
                    new TableRow();

                rowOD.
                    Cells.
                        Add
                        (
                            createValueCell
                            (
                                odMovRow.
                                    ODMovName,
                                TextAlignment.Left,
                                enumSITableCellSuperscript.
                                    Superscript
                            )
                        );

                // Each value is passed with the same data item key used above for its column's
                // unit label.
                rowOD.
                    Cells.
                        Add
                        (
                            createNumericValueCell
                            (
                                odMovRow.
                                    Critical_gap,
                                "numericdataitem_critical_gap"
                            )
                        );

                rowOD.
                    Cells.
                        Add
                        (
                            createNumericValueCell
                            (
                                odMovRow.
                                    Followup_headway,
                                "numericdataitem_followup_headway"
                            )
                        );

                rowOD.
                    Cells.
                        Add
                        (
                            createNumericValueCell
                            (
                                odMovRow.
                                    End_departures,
                                "numericdataitem_end_departures"
                            )
                        );

                rowOD.
                    Cells.
                        Add
                        (
                            createNumericValueCell
                            (
                                odMovRow.
                                    Exit_flow_effect,
                                "numericdataitem_exiting_flow_effect"
                            )
                        );

                rowOD.
                    Cells.
                        Add
                        (
                            createNumericValueCell
                            (
                                odMovRow.
                                    Percent_opposed_by_nearest,
                                "numericdataitem_percent_opposed_by_nearest_lane_only"
                            )
                        );

                // The label is a resource looked up by option number, so option 6 reads resource
                // "enumOpposingPeds_6". Only option 6 appends ": ", the start loss and the seconds
                // unit, so a start loss of 3 shows that label followed by ": 3" and the unit. A
                // missing resource makes the as-cast yield null, which string concatenation treats
                // as empty.
                rowOD.
                    Cells.
                        Add
                        (
                            createValueCell
                            (
                                TryFindResource("enumOpposingPeds_" + odMovRow.Opposing_ped_effect_option_signals) as string +
                                (
                                    odMovRow.Opposing_ped_effect_option_signals ==
                                            6
                                ?
                                    ": " +
                                        odMovRow.
                                        Opposing_ped_effect_start_loss.
                                            ToString() +
                                                TryFindResource("unitstring_Sec")
                                : ""
                                ),
                                TextAlignment.Center,
                                enumSITableCellSuperscript.
                                    Superscript
                            )
                        );

                rowGroup.
                    Rows.
                        Add
                        (
                            rowOD
                        );
            }

            // Zero here means the loop above added no rows for this leg, so its heading row is
            // removed and the leg leaves no trace in the table.
            if
            (
                odMovements ==
                    null ||
                odMovements.
                    Count() <=
                    0
            )
            {
                rowGroup.
                    Rows.
                        Remove(tr);

                continue;
            }
        }

        // Padding is applied only after all legs are processed and empty headings removed.
        applyRowLeftRightPadding(rowGroup);
    }
}
