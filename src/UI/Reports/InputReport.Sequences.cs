/*
 * Fills the sequence section of a WPF flow-document input report with rows that describe each
 * selected signal sequence of the site. For each sequence it adds a shaded title row, then
 * label/value rows built by createVerticalHeaderRow. Labels and enumerated choices are looked up
 * as string resources by key, and numbers are formatted by numericDataToString with a units string
 * taken from the site. Which rows appear depends on the sequence's cycle time option and on
 * whether the site's analysis method is actuated, and nesting is shown as a left margin of 0, 15
 * or 25.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Rebuilds the section from scratch on each call, in the order of Site.SortedSequences. If
        /// no sequence is selected, the section is left empty.
        /// </summary>
        private void populateSequenceTable()  // Populate the table containing data for the current signal phase/sequence values
        {
            // The group is found by name in the document's markup, so this name must match it. If
            // the group is missing, FindName gives null and the next line throws.
            TableRowGroup rowGroupPhasingData = FindName("rowGroupSequenceData") as TableRowGroup;
            // Clearing first stops repeated calls from appending a second copy of every sequence.
            rowGroupPhasingData.Rows.Clear();
            // Holds the current indent level, and each block below resets it before adding its
            // rows, so moving a row to another block changes its indentation.
            Thickness margin;
            foreach (Sequence sequence in Site.SortedSequences.Where(s => s.Is_selected))
            {
                margin = new Thickness(0, 0, 0, 0);

				TableRow trow = new TableRow();
                TableCell tcell = new TableCell(new Paragraph(new Run("Sequence: " + sequence.Name)));
                trow.Cells.Add(tcell);

				// Only the title row gets this background, which marks where each sequence's block
				// starts. TryFindResource returns null for an absent key, so a missing brush just
				// leaves the row unshaded.
				trow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

				rowGroupPhasingData.Rows.Add(trow);

				// The analysis method is a site-wide setting, repeated under every sequence. Its
				// text is found by appending the enum's integer value to a key prefix: a value of
				// 1 looks up "dialogtextIntersectionSignalControl_1", and an unmatched key gives
				// null text.
				rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceSignalAnalysisMethod") as string, margin, TryFindResource(("dialogtextIntersectionSignalControl_" + (int)Site.Signal_analysis_method).ToString()) as string, ""));

                // The cycle time option uses the same lookup, so option 2 reads
                // "dialogtextSequenceDataCycleTimeOption_2". The rows after it are indented by 15
                // as its children.
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceCycleTimeOption") as string, margin, TryFindResource(("dialogtextSequenceDataCycleTimeOption_" + sequence.Cycle_time_option).ToString()) as string, ""));
                margin = new Thickness(15, 0, 0, 0);

                // Each case adds the detail rows for its option. Option 3, and any value not
                // listed, adds nothing below the option row.
                switch (sequence.Cycle_time_option)
                {
                    case 0: // Practical maximum cycle time

                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceMaxCycleTime") as string, margin, numericDataToString(sequence.Practical_max_cycle_time, "numericdataitem_cycle_time_max"), Site.GetNumericDataItemsUnitsString("numericdataitem_cycle_time_max")));
                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("numericdataitem_cycle_rounding") as string, margin, numericDataToString(sequence.Practical_cycle_rounding, "numericdataitem_cycle_rounding"), Site.GetNumericDataItemsUnitsString("numericdataitem_cycle_rounding")));

                        break;
                    case 1: // Optimum cycle time
                        // If the user did not supply the lower bound, the value cell shows the
                        // not-applicable text instead of the stored number, and no units are
                        // passed.
                        if (!sequence.Optimum_cycle_time_lower_user)
                        {
                            rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string, margin, _valueNAStr, null));
                        }
                        else
                        {
                            rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string, margin, numericDataToString(sequence.Optimum_cycle_time_lower, "numericdataitem_optimum_cycle_time_lower"), Site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_lower")));
                        }
                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string, margin, numericDataToString(sequence.Optimum_cycle_time_upper, "numericdataitem_optimum_cycle_time_upper"), Site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_upper")));
                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string, margin, numericDataToString(sequence.Optimum_cycle_time_increment, "numericdataitem_optimum_cycle_time_inc"), Site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_inc")));

                        break;
                    case 3:
                        break;
                    case 4: // Optimum maximum green settings, given as percentages
                        // This case reuses the optimum cycle time labels and numeric item keys for
                        // formatting. The values shown are the max green percentages, with a fixed
                        // "%" as units.
                        string dummy_1 = TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string;

                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(dummy_1, margin, numericDataToString(sequence.Optimum_max_green_percent_lower, "numericdataitem_optimum_cycle_time_lower"), "%"));
                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string, margin, numericDataToString(sequence.Optimum_max_green_percent_upper, "numericdataitem_optimum_cycle_time_upper"), "%"));
                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string, margin, numericDataToString(sequence.Optimum_max_green_percent_increment, "numericdataitem_optimum_cycle_time_inc"), "%"));

                        break;

                    case 2: // user-given cycle time

                        rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("numericdataitem_cycle_time_user_given") as string, margin, numericDataToString(sequence.Usergiven_cycle_time, "numericdataitem_cycle_time_user_given"), Site.GetNumericDataItemsUnitsString("numericdataitem_cycle_time_user_given")));

                        break;
                }

                // The green split heading goes back to level 0 with empty value and units, and its
                // two settings follow at indent 15.
                margin = new Thickness(0, 0, 0, 0);
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputGreenSplitOption") as string, margin, "", ""));
                margin = new Thickness(15, 0, 0, 0);

                // Any option value other than 0 is reported as true.
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceIncludeLaneBlockageEffects_site") as string, margin, sequence.Lane_blockage_effect_option == 0 ? _valueFalseStr : _valueTrueStr, ""));
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceGreenSplitPriority") as string, margin, TryFindResource(("dialogtextSequenceDataGreenSplitPriority_" + sequence.Green_split_priority_option).ToString()) as string, ""));

                margin = new Thickness(0, 0, 0, 0);
                // The detection data heading sits at level 0, the effective detection zone length
                // heading at 15, and its major and minor values at 25.
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputDetectionData") as string, margin, "", ""));
                margin = new Thickness(15, 0, 0, 0);
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataEDZL") as string, margin, "", ""));
                margin = new Thickness(25, 0, 0, 0);

                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMajorMovement") as string, margin, numericDataToString(sequence.Eff_det_zone_len_major_mov, "numericdataitem_effective_detection_zone_length_major"), Site.GetNumericDataItemsUnitsString("numericdataitem_effective_detection_zone_length_major")));
                rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMinorMovement") as string, margin, numericDataToString(sequence.Eff_det_zone_len_minor_mov, "numericdataitem_effective_detection_zone_length_minor"), Site.GetNumericDataItemsUnitsString("numericdataitem_effective_detection_zone_length_minor")));

                // Actuated data appears only for the actuated analysis method. These rows pass
                // their margins directly, and the heading passes null for both margin and units.
                if (Site.Signal_analysis_method == enumSISignalAnalysisMethods.Actuated)
                {
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("reportInputSequenceActuatedSignalData") as string, null, "", null));
                    // Maximum green and gap setting each form a heading at 15, with the major and
                    // minor movement values at 25 below it.
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMaximumGreenTime") as string, new Thickness(15, 0, 0, 0), "", null));
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMajorMovement") as string, new Thickness(25, 0, 0, 0), numericDataToString(sequence.Actuated_max_green_major_mov, "numericdataitem_green_time_max_major"), Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_max_major")));
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMinorMovement") as string, new Thickness(25, 0, 0, 0), numericDataToString(sequence.Actuated_max_green_minor_mov, "numericdataitem_green_time_max_minor"), Site.GetNumericDataItemsUnitsString("numericdataitem_green_time_max_minor")));
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataGapSetting") as string, new Thickness(15, 0, 0, 0), "", null));
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMajorMovement") as string, new Thickness(25, 0, 0, 0), numericDataToString(sequence.Actuated_gap_major_mov, "numericdataitem_gap_setting_major"), Site.GetNumericDataItemsUnitsString("numericdataitem_gap_setting_major")));
                    rowGroupPhasingData.Rows.Add(createVerticalHeaderRow(TryFindResource("dialogtextSequenceDataMinorMovement") as string, new Thickness(25, 0, 0, 0), numericDataToString(sequence.Actuated_gap_minor_mov, "numericdataitem_gap_setting_minor"), Site.GetNumericDataItemsUnitsString("numericdataitem_gap_setting_minor")));
                }
            }
        }
    }
}
