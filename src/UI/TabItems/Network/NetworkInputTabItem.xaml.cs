/*
 * Builds the sequence section of a network input report as rows in a WPF flow-document table
 * group. For each control group in the network, in sorted order, it walks the selected sequences
 * of that group's first sorted site. For each sequence it adds a bold heading row, then
 * label/value/unit rows through createVerticalHeaderRow. Which rows appear depends on the
 * sequence's cycle time option and on whether the group is actuated. Labels and option texts are
 * localized resources looked up with TryFindResource, and unit strings come from the site. Padding
 * is applied to the whole row group once, after every row has been added.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using System.Data;
using System.Linq;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Xml.Serialization;

namespace AlroVex.SI.UI.TabItems.Network
{
	/// <summary>
	/// Interaction logic for NetworkInputTabItem.xaml
	/// </summary>
	public partial class NetworkInputTabItem : NetworkBasedTabItem
	{
		/// <summary>
		/// Rebuilds the report rows from the current Network data, producing one block of rows per
		/// selected sequence.
		/// </summary>
		private void populateSequenceTable()
		{
			// Clearing first lets the method run again after data changes without stacking
			// duplicate rows.
			rowGroupSequenceDataCCG.Rows.Clear();
			int tableColumnCount = tableSequenceCCG.Columns.Count;
			// These three left margins give three indentation levels for nested rows: 0 for
			// section rows, 15 for their items, and 25 for sub-items.
			var rowDataThickness = new Thickness(0.0, 0.0, 0.0, 0.0);
			var rowDataThicknessNarrow = new Thickness(15.0, 0.0, 0.0, 0.0);
			var rowDataThicknessVeryNarrow = new Thickness(25.0, 0.0, 0.0, 0.0);

			foreach (NetworkCCG networkCCG in Network.SortedNetworkCCGs)
			{
				// Sequences are taken only from the first sorted site of each group, and only
				// those with Is_selected set. A group with no sites makes First throw
				// InvalidOperationException.
				foreach (Sequence sequence in networkCCG.SortedNetworkSites.First().SortedSequences
					.Where(s => s.Is_selected))
				{
					// The same first site supplies the Site whose unit strings label the numeric
					// rows below.
					NetworkSite networkSite = networkCCG.SortedNetworkSites.FirstOrDefault();
					Site site = networkSite.Site;

					TableRow row = new TableRow();

					// The heading formats a resource template with the group ID and name. The
					// sequence name is then appended as a second inline, on its own line.
					TableCell rowHeadingCgSequence = new TableCell(
						new Paragraph(new Run(string.Format(TryFindResource("reportInputPhasingAndTimingCCG") as string, networkCCG.NetworkCCGID, networkCCG.Name)))
						{
							Inlines = { ("\nSequence: " + sequence.Name) },
						})
					{ FontWeight = FontWeights.Bold };

					row.Cells.Add(rowHeadingCgSequence);
					// The alternate background brush sets the heading row apart from the data rows
					// that follow it.
					row.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
					rowGroupSequenceDataCCG.Rows.Add(row);

					// The option text's resource key ends in the enum's integer value. For
					// example, a value of 2 selects "dialogtextIntersectionSignalControl_2".
					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputSequenceSignalAnalysisMethod") as string),
						rowDataThickness, TryFindResource("dialogtextIntersectionSignalControl_" + (int)networkCCG.Signal_analysis_method) as string, ""));

					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputSequenceCurrentSequence") as string),
						rowDataThickness, sequence.Name, ""));

					// The key is built the same way from Cycle_time_option, so option 1 reads
					// "dialogtextSequenceDataCycleTimeOption_1".
					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputSequenceCycleTimeOption") as string),
						rowDataThickness, TryFindResource("dialogtextSequenceDataCycleTimeOption_" + sequence.Cycle_time_option) as string, ""));

					// Each case adds the rows for one cycle time option. An option value that
					// matches no case adds no extra rows here.
					switch (sequence.Cycle_time_option)
					{
						// A fixed cycle shows the practical maximum cycle time and its rounding,
						// each with the site's unit.
						case (int)enumSequenceCycleTimeOption.FixedTime:
							rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputSequenceMaxCycleTime") as string),
								rowDataThicknessNarrow, numericDataToString(sequence.Practical_max_cycle_time, "numericdataitem_cycle_time_max"), site.GetNumericDataItemsUnitsString("numericdataitem_cycle_time_max")));

							rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("numericdataitem_cycle_rounding") as string),
								rowDataThicknessNarrow, numericDataToString(sequence.Practical_cycle_rounding, "numericdataitem_cycle_rounding"), site.GetNumericDataItemsUnitsString("numericdataitem_cycle_rounding")));
							break;
						// These rows reuse the optimum cycle time labels, but their values are the
						// maximum green percent fields, shown with a literal "%" unit.
						case (int)enumSequenceCycleTimeOption.CalculateMinimum:
							{
								string optCycleTimeRowLabel = TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string;
								rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow(optCycleTimeRowLabel,
									rowDataThicknessNarrow, numericDataToString(sequence.Optimum_max_green_percent_lower, "numericdataitem_optimum_cycle_time_lower"), "%"));

								rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string),
									rowDataThicknessNarrow, numericDataToString(sequence.Optimum_max_green_percent_upper, "numericdataitem_optimum_cycle_time_upper"), "%"));

								rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string),
									rowDataThicknessNarrow, numericDataToString(sequence.Optimum_max_green_percent_increment, "numericdataitem_optimum_cycle_time_inc"), "%"));
								break;
							}
						case (int)enumSequenceCycleTimeOption.UserGiven:
							rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("numericdataitem_cycle_time_user_given") as string),
								rowDataThicknessNarrow, numericDataToString(sequence.Usergiven_cycle_time, "numericdataitem_cycle_time_user_given"), site.GetNumericDataItemsUnitsString("numericdataitem_cycle_time_user_given")));
							break;
						// In the interval option, the lower bound is printed only when the user
						// supplied it. Otherwise the row shows the not-applicable text, unindented
						// and with no unit.
						case (int)enumSequenceCycleTimeOption.CalculateIntervalOptimum:
							{
								string optCycleTimeRowLabel = TryFindResource("dialogtextSequenceDataOptimumCycleTimeLower") as string;
								if (sequence.Optimum_cycle_time_lower_user)
									rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow(optCycleTimeRowLabel,
										rowDataThicknessNarrow, numericDataToString(sequence.Optimum_cycle_time_lower, "numericdataitem_optimum_cycle_time_lower"), site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_lower")));
								else
									rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow(optCycleTimeRowLabel,
										rowDataThickness, _valueNAStr, null));

								rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataOptimumCycleTimeUpper") as string),
									rowDataThicknessNarrow, numericDataToString(sequence.Optimum_cycle_time_upper, "numericdataitem_optimum_cycle_time_upper"), site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_upper")));

								rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataOptimumCycleTimeInc") as string),
									rowDataThicknessNarrow, numericDataToString(sequence.Optimum_cycle_time_increment, "numericdataitem_optimum_cycle_time_inc"), site.GetNumericDataItemsUnitsString("numericdataitem_optimum_cycle_time_inc")));
								break;
							}
					}

					// This header row has empty value and unit cells and groups the two indented
					// green split rows below it.
					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputGreenSplitOption") as string),
						rowDataThickness, "", ""));

					// The leading spaces indent the label text on top of the cell margin. A lane
					// blockage option of 0 prints the false text, and any other value prints the
					// true text.
					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow("      " + TryFindResource("reportInputSequenceIncludeLaneBlockageEffects"),
						rowDataThicknessNarrow, sequence.Lane_blockage_effect_option == 0 ? _valueFalseStr : _valueTrueStr, ""));

					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow("      " + TryFindResource("reportInputSequenceGreenSplitPriority"),
						rowDataThicknessNarrow, TryFindResource("dialogtextSequenceDataGreenSplitPriority_" + sequence.Green_split_priority_option) as string, ""));

					// This header row groups the detection zone rows below it, using the same
					// pattern as the green split header.
					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputDetectionData") as string),
						rowDataThickness, "", ""));

					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow("      " + TryFindResource("dialogtextSequenceDataEDZL"),
						rowDataThicknessNarrow, "", ""));

					// The detection zone lengths use plain ToString rather than
					// numericDataToString, so they get default number formatting.
					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow("            " + TryFindResource("dialogtextSequenceDataMajorMovement"),
						rowDataThicknessVeryNarrow, sequence.Eff_det_zone_len_major_mov.ToString(), site.GetNumericDataItemsUnitsString("numericdataitem_effective_detection_zone_length_major")));

					rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow("            " + TryFindResource("dialogtextSequenceDataMinorMovement"),
						rowDataThicknessVeryNarrow, sequence.Eff_det_zone_len_minor_mov.ToString(), site.GetNumericDataItemsUnitsString("numericdataitem_effective_detection_zone_length_minor")));

					// Maximum green and gap settings are listed only for groups whose signal
					// analysis method is Actuated.
					if (networkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.Actuated)
					{
						// The header rows in this block pass null for the unit and, for the first
						// row, null for the margin, and give an empty value.
						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("reportInputSequenceActuatedSignalData") as string), null, "", null));
						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataMaximumGreenTime") as string), new Thickness(15.0, 0.0, 0.0, 0.0), "", null));
						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataMajorMovement") as string), new Thickness(25.0, 0.0, 0.0, 0.0), numericDataToString(sequence.Actuated_max_green_major_mov, "numericdataitem_green_time_max_major"), site.GetNumericDataItemsUnitsString("numericdataitem_green_time_max_major")));
						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataMinorMovement") as string), new Thickness(25.0, 0.0, 0.0, 0.0), numericDataToString(sequence.Actuated_max_green_minor_mov, "numericdataitem_green_time_max_minor"), site.GetNumericDataItemsUnitsString("numericdataitem_green_time_max_minor")));

						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataGapSetting") as string), new Thickness(15.0, 0.0, 0.0, 0.0), "", null));
						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataMajorMovement") as string), new Thickness(25.0, 0.0, 0.0, 0.0), numericDataToString(sequence.Actuated_gap_major_mov, "numericdataitem_gap_setting_major"), site.GetNumericDataItemsUnitsString("numericdataitem_gap_setting_major")));
						rowGroupSequenceDataCCG.Rows.Add(createVerticalHeaderRow((TryFindResource("dialogtextSequenceDataMinorMovement") as string), new Thickness(25.0, 0.0, 0.0, 0.0), numericDataToString(sequence.Actuated_gap_minor_mov, "numericdataitem_gap_setting_minor"), site.GetNumericDataItemsUnitsString("numericdataitem_gap_setting_minor")));
					}
				}
			}

			// Padding runs once, after the loops, so it covers every heading and data row added
			// above.
			applyRowLeftRightPadding(rowGroupSequenceDataCCG);
		}
	}
}
