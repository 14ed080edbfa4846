/*
 * Fills the roundabout parts of the input report: a per-leg table of FHWA 2000 model inputs, and
 * the metering section with its metered approach, detector setbacks, cycle-time option rows and
 * phase timings. Both methods look up named report elements with FindName and cast them with "as",
 * so each name must exist in the report markup, or the following .Text or .Rows access throws a
 * NullReferenceException. Values come from Site. Each numeric value is formatted by
 * numericDataToString and its unit comes from Site.GetNumericDataItemsUnitsString, both with the
 * same numeric data item key, so a value and its unit label always match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport
    {
        /// <summary>
        /// Writes the unit labels into the column header runs, then rebuilds the FHWA table body
        /// with one row per leg, in Site.SortedLegs order.
        /// </summary>
        private void populateRoundaboutFHWA2000Table()
        {
            (FindName("runRoundaboutFHWAApproachHalfWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_half_width_fhwa");
            (FindName("runRoundaboutFHWAFlareLengthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_flare_length_fhwa");
            (FindName("runRoundaboutFHWACapAtZeroCircFlowUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_capacity_at_zero_circulating_flow");

            var rowGroup = FindName("rowGroupRoundaboutFHWA2000ModelData") as TableRowGroup;
            // Clearing first means that calling this method again replaces the rows instead of
            // appending a second set.
            rowGroup.Rows.Clear();

            foreach (var leg in Site.SortedLegs)
            {
                var lr = leg.LegRoundabout;

                // Legs without roundabout data get no row, so the table can have fewer rows than
                // the site has legs.
                if (lr == null) continue;

                var row = new TableRow();

                // The orientation label is a resource keyed "enumLegOrientation_" plus the enum
                // member name. If no such resource exists, TryFindResource returns null and that
                // null is passed on as the cell text.
                row.Cells.Add(createValueCell(TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()) as String,
                    TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createValueCell(leg.Name, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

                // A one-way exit leg gets four N/A cells in place of the four data cells of the
                // else branch, so every row has the same column count. The last cell is
                // right-aligned like the grade-separated column it stands in for.
                if (leg.IsOneWayExit)
                {
                    row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    row.Cells.Add(createNumericValueCell(lr.App_half_width, "numericdataitem_approach_half_width_fhwa"));
                    row.Cells.Add(createNumericValueCell(lr.Flare_length, "numericdataitem_flare_length_fhwa"));
                    // The capacity at zero circulating flow is shown only when the user flag is
                    // set. Otherwise the column shows N/A even if Capacity_at_zero_flow holds a
                    // value.
                    if (lr.Capacity_at_zero_flow_user)
                    {
                        row.Cells.Add(createNumericValueCell(lr.Capacity_at_zero_flow, "numericdataitem_capacity_at_zero_circulating_flow"));
                    }
                    else
                    {
                        row.Cells.Add(createValueCell(_valueNAStr, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
                    }
                    // The boolean is shown as the report's true or false string, not as a number.
                    row.Cells.Add(createValueCell(lr.Grade_separated ? _valueTrueStr : _valueFalseStr, TextAlignment.Right,
                        enumSITableCellSuperscript.Superscript));
                }
                rowGroup.Rows.Add(row);
            }
            // Padding is applied after all rows have been added, so it reaches every row built
            // above.
            applyRowLeftRightPadding(rowGroup);
        }


        /// <summary>
        /// Fills the metering section. First() throws InvalidOperationException when
        /// Site.SortedRou_MeteredLegs is empty, so at least one metered leg is required before this
        /// is called. The method also reads Site.Rou_ControllingLeg without a null check.
        /// </summary>
        private void populateRoundaboutMeteringTable()
        {
            // Get red phase and controlling leg for metered red phase from first metered leg/approach.

            var metered_approach_leg = Site.SortedRou_MeteredLegs.First();
            (FindName("runRouMeteringMeteredApproachValue") as Run).Text = string.Format("{0} - {1}", TryFindResource("enumLegOrientation_" + metered_approach_leg.Orientation) as String, metered_approach_leg.Name);

            (FindName("runRouMeteringStopLineSbDistanceValue") as Run).Text = numericDataToString(Site.Rou_stopline_setback_dist, "numericdataitem_stopline_setback_dist");
            (FindName("runRouMeteringStopLineSbDistanceUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_stopline_setback_dist");

            (FindName("runRouMeteringStartLossValue") as Run).Text = numericDataToString(Site.Rou_metered_start_loss, "numericdataitem_start_loss_vehicles");
            (FindName("runRouMeteringStartLossUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_start_loss_vehicles");

            (FindName("runRouMeteringEndGainValue") as Run).Text = numericDataToString(Site.Rou_metered_end_gain, "numericdataitem_end_gain_vehicles");
            (FindName("runRouMeteringEndGainUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_end_gain_vehicles");

            (FindName("runRouMeteringControllingApproachValue") as Run).Text = string.Format("{0} - {1}", TryFindResource("enumLegOrientation_" + Site.Rou_ControllingLeg.Orientation) as String, Site.Rou_ControllingLeg.Name);

            (FindName("runRouMeteringQuDetectorSbDistValue") as Run).Text = numericDataToString(Site.Rou_controlling_detector_setback_dist, "numericdataitem_controlling_detector_setback_dist");
            (FindName("runRouMeteringQuDetectorSbDistUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_controlling_detector_setback_dist");

            // The sequence rows are cleared before the null check below. With no sequence, the
            // cycle-time rows end up empty, while the approach and setback runs set above keep
            // their new values.
            var sequenceRowGroup = FindName("rowgroupRouMeteringCycleTimeOption") as TableRowGroup;
            sequenceRowGroup.Rows.Clear();
            // When this is null the early return also skips the blank-phase and red-phase runs,
            // which then keep whatever text they already had.
            var sequence = Site.Rou_MeteredSequence;

            // Sequence tables

            if (sequence == null) return;

            (FindName("runRouMeteringCycleTimeOptionValue") as Run).Text = TryFindResource("dialogtextSequenceDataCycleTimeOption_" + sequence.Cycle_time_option) as String;

            // Increase indent of next lines
            var padding = new Thickness(15, 0, 0, 0);

            // The option number selects which rows are added. Any value other than 0, 1 or 2 adds
            // no rows, although the option text run above is still set from the
            // "dialogtextSequenceDataCycleTimeOption_" resource.
            var metering_type = sequence.Cycle_time_option;

            switch (metering_type)
            {
                // Maximum cycle time
                case 0:
                    // Each row holds a label, the 15-unit left indent, a formatted value and a
                    // unit string, in that order.
                    sequenceRowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceMaxCycleTime") as String, padding,
                        numericDataToString(sequence.Practical_max_cycle_time, "numericdataitem_cycle_time_max"), Site.GetNumericDataItemsUnitsString("numericdataitem_cycle_time_max")));
                    sequenceRowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("numericdataitem_cycle_rounding") as String, padding, 
                        numericDataToString(sequence.Practical_cycle_rounding, "numericdataitem_cycle_rounding"), Site.GetNumericDataItemsUnitsString("numericdataitem_cycle_rounding")));
                    break;
                // Optimum cycle time range
                case 1:
                    // The same lower-bound label is used whether the value is user-given or shown
                    // as N/A.
                    var lowerOrOptimumString = TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as String;

                    if (sequence.Optimum_cycle_time_lower_user)
                    {
                        sequenceRowGroup.Rows.Add(createVerticalHeaderRow(lowerOrOptimumString, padding, 
                            numericDataToString(sequence.Optimum_cycle_time_lower, "numericdataitem_optimum_cycle_time_lower"), Site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_lower")));
                    }
                    else
                    {
                        // A null unit is passed because no value is shown for it.
                        sequenceRowGroup.Rows.Add(createVerticalHeaderRow(lowerOrOptimumString, padding, _valueNAStr, null));
                    }

                    // The upper bound and increment rows are always added for this option, with no
                    // user flag, unlike the lower bound above.
                    sequenceRowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as String, padding,
                        numericDataToString(sequence.Optimum_cycle_time_upper, "numericdataitem_optimum_cycle_time_upper"), Site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_upper")));
                    sequenceRowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as String, padding,
                        numericDataToString(sequence.Optimum_cycle_time_increment, "numericdataitem_optimum_cycle_time_inc"), Site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_inc")));
                    break;
                // User given cycle time
                case 2:
                    // This option adds a single row with the user-given cycle time.
                    sequenceRowGroup.Rows.Add(createVerticalHeaderRow(TryFindResource("numericdataitem_cycle_time_user_given") as String, padding, 
                        numericDataToString(sequence.Usergiven_cycle_time, "numericdataitem_cycle_time_user_given"), Site.GetNumericDataItemsUnitsString("numericdataitem_cycle_time_user_given")));
                    break;
            }

            // For summary table
            var blankPhase = Site.Rou_MeteredBlankPhase;

            // The blank-phase runs are written only when a blank phase exists. Otherwise they keep
            // their previous text, so a report built again after the phase is removed can still
            // show the old values.
            if (blankPhase != null)
            {
                (FindName("runRouMeteringBlankPhaseTimeValue") as Run).Text = numericDataToString(blankPhase.Phase_time, "numericdataitem_phase_time");
                (FindName("runRouMeteringBlankPhaseTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_phase_time");

                (FindName("runRouMeteringBlankPhaseYellowTimeValue") as Run).Text = numericDataToString(blankPhase.Yellow_time, "numericdataitem_yellow_time");
                (FindName("runRouMeteringBlankPhaseYellowTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_yellow_time");

                (FindName("runRouMeteringBlankPhaseAllRedTimeValue") as Run).Text = numericDataToString(blankPhase.All_red_time, "numericdataitem_all_red_time");
                (FindName("runRouMeteringBlankPhaseAllRedTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_all_red_time");

                (FindName("runRouMeteringBlankPhaseMinimumTimeValue") as Run).Text = numericDataToString(blankPhase.Minimum_time, "numericdataitem_minimum_time");
                (FindName("runRouMeteringBlankPhaseMinimumTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_time");
            }

            // For sequence table
            var metered_red_phase = Site.Rou_MeteredRedPhase;

            // The red phase uses the same numeric data item keys as the blank phase, so both show
            // the same units. Its runs are likewise left unchanged when there is no metered red
            // phase.
            if (metered_red_phase != null)
            {
                (FindName("runRouMeteringRedPhaseTimeValue") as Run).Text = numericDataToString(metered_red_phase.Phase_time, "numericdataitem_phase_time");
                (FindName("runRouMeteringRedPhaseTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_phase_time");

                (FindName("runRouMeteringRedPhaseYellowTimeValue") as Run).Text = numericDataToString(metered_red_phase.Yellow_time, "numericdataitem_yellow_time");
                (FindName("runRouMeteringRedPhaseYellowTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_yellow_time");

                (FindName("runRouMeteringRedPhaseAllRedTimeValue") as Run).Text = numericDataToString(metered_red_phase.All_red_time, "numericdataitem_all_red_time");
                (FindName("runRouMeteringRedPhaseAllRedTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_all_red_time");

                (FindName("runRouMeteringRedPhaseMinimumTimeValue") as Run).Text = numericDataToString(metered_red_phase.Minimum_time, "numericdataitem_minimum_time");
                (FindName("runRouMeteringRedPhaseMinimumTimeUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_minimum_time");
            }
        }

    }
}
