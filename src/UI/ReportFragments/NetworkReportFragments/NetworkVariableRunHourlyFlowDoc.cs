/*
 * Builds an hourly table of network results across the runs of a variable analysis, as a WPF flow
 * document. CreateReport sets the title from the analysis method and the demand sensitivity
 * target, and decides whether footnotes are shown. It then looks up unit labels for the chosen
 * unit system, adds the header cells, and adds one row per graph tuple. Header cells and row cells
 * pass the same visibility checks in the same order, so each value lines up under its heading.
 * Rows are sorted by SortField in the direction of SortAscending. Local functions at the end pick
 * person, pedestrian or vehicle text and values for the demand sensitivity target.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkVariableRunHourlyFlowDoc : BaseNetworkOutputFlowDocument
    {
		/// <summary>
		/// Rebuilds the report from Network.NetworkOutput. It returns early when Network or its
		/// output is null, and it returns after setting only the title when HasNetworkOutput is
		/// false. Otherwise it fills three header rows, the footnote paragraph, the hourly row
		/// group and the footer row, in that order.
		/// </summary>
		public void CreateReport()
		{
			NetworkOutput networkOutput;

			// ClearReport runs before the null checks, so it happens even when the method returns
			// at once.
			ClearReport();
			if (Network == null)
			{
				return;
			}
			if (Network.NetworkOutput == null)
			{
				return;
			}
			networkOutput = Network.NetworkOutput;
			TryFindResource("reportValueNAText");
			string typeString = "";

			// The table title spans all visible columns
			if (networkOutput.Analysis_method != 0 || (networkOutput.Single_ccg == 1 && FirstCCGCycleTimeOption() == 4))
			{
				// Counts the visible variable runs other than ids 8 and 9, plus one for the
				// leading X-value column. This branch keeps id 17, the id the cycle-time column
				// uses. Example: visible ids 3, 8, 10 and 17 give three counted (3, 10, 17) plus
				// one, a span of 4.
				cellHourlyTableTitle.ColumnSpan = AlroVex.SI.UI.Classes.UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9).Count() + 1;
			}
			else
			{
				// Same count, but it also drops id 17, because in this case the cycle-time column
				// is not added (see showCycleTimeColumn). Example: visible ids 3, 8, 10 and 17
				// count two, giving a span of 3.
				cellHourlyTableTitle.ColumnSpan = AlroVex.SI.UI.Classes.UserSettingsManager.Options_VariableRuns.Where(i => i.Visible && i.VariableRun_id != 8 && i.VariableRun_id != 9 && i.VariableRun_id != 17).Count() + 1;
			}

			// Captured once so that every branch and the local functions below see the same method
			// value.
			int analysisMethod = networkOutput.Analysis_method;

			// ------------------------------------------------------------
			// Create the output table title
			// ------------------------------------------------------------
			switch (analysisMethod)
			{
				case 0:
					{
						// The network optimum cycle-time title needs a coordinated site or CCG and
						// Cycle_time_option 1. It is tested before the single-CCG case, so it wins
						// when both hold.
						if (!Network.HasNoCoordinatedSiteorCCG && networkOutput.Cycle_time_option == 1)
						{
							TryFindResource("reportVariableRunTitleExtension0a");
							typeString = TryFindResource("reportVariableRunTitleNetworkOptimumCycleTime") as string;
						}
						else if (networkOutput.Single_ccg == 1)
						{
							// Only the first CCG is read; if there is none, typeString stays
							// empty.
							NetworkCCG networkCCG = Network.NetworkCCGs.FirstOrDefault();
							if (networkCCG != null)
							{
								// Reads the same source that FirstCCGCycleTimeOption reads: the
								// current output sequence of the first sorted site. First()
								// requires the CCG to have at least one site.
								Output_sequence outputSequence = networkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;

								// Options other than 1 and 4 leave typeString empty, so the table
								// title is formatted with an empty type.
								if (outputSequence.Cycle_time_option == 1)
								{
									TryFindResource("reportVariableRunTitleExtension0a");
									typeString = TryFindResource("reportVariableRunTitleCCGOptimumCycleTime") as string;
								}
								else if (outputSequence.Cycle_time_option == 4)
								{
									TryFindResource("reportVariableRunTitleExtension0b");
									typeString = TryFindResource("reportVariableRunTitleCCGOptimumMaximumGreenSettings") as string;
								}
							}
						}
						break;
					}

				case 1:
					{
						// Formatting reads
						// Network.AnalysisData.SensitivityGeneralGroup.ParameterName, so
						// AnalysisData and that group must be non-null when the method is 1.
						string intro = string.Format(TryFindResource("reportVariableRunTitleExtension1") as string, Network.AnalysisData.SensitivityGeneralGroup.ParameterName);
						typeString = TryFindResource("reportVariableRunTitleSensitivity") as string;
						break;
					}

				case 2:
					{
						TryFindResource("reportVariableRunTitleExtension2");
						typeString = TryFindResource("reportVariableRunTitleDesignLife") as string;
						break;
					}

				case 3:
					{
						TryFindResource("reportVariableRunTitleExtension3");
						typeString = TryFindResource("reportVariableRunTitleFlowScale") as string;
						break;
					}

				// Any other method leaves typeString empty. Later it also adds no leading X-value
				// column, because the header and row code only handle methods 0 to 3.
				default:
					{
						break;
					}
			}

			ClearReport();

			// Only non-zero methods get a target suffix. Options 1, 3 and 2 append the Vehicles,
			// Persons and Pedestrians resources, and any other option appends nothing. Example:
			// method 3 with option 2 gives the flow scale title followed by the pedestrian suffix.
			if (analysisMethod != 0)
			{
				if (Network.NetworkResultTarget_DemandSensitivity.Option == 1)
				{
					typeString += TryFindResource("reportVariableRunTitleVehicles") as string;
				}
				else if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
				{
					typeString += TryFindResource("reportVariableRunTitlePersons") as string;
				}
				else if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
				{
					typeString += TryFindResource("reportVariableRunTitlePedestrians") as string;
				}
			}

			// The table title resource is a format string whose first placeholder receives
			// typeString; an empty typeString still formats without error.
			string tableTitle = TryFindResource("reportVariableRunNetworkHourlyVariableTableTitle") as string;
			(this.FindName("runHourlyTableTitle") as Run).Text = string.Format(tableTitle, typeString);

			if (Network == null)
			{
				return;
			}

			// Reached after the title is set, so a network without output keeps only its title.
			if (!Network.HasNetworkOutput)
			{
				return;
			}

			// Footnotes follow the report template when there is one, else the standard report settings
			bool footnotesVisible = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 211).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 21101).FootnotesVisible;
			// The comparison with true makes any other flag value count as hidden.
			bool templateFootnotesVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible == true;
			// A template fragment, when present, fully overrides the standard setting, even to
			// hide footnotes that the standard settings would show. The standard lookup above runs
			// either way, so report 211 with fragment 21101 must exist in StandardReportSettings.
			bool showFootnotes = UserRepTemplateReportFragment != null ? templateFootnotesVisible : footnotesVisible;

			if (showFootnotes)
			{
				// The footnote table is re-inserted only when it has no parent and is not in
				// sectionHourlyTable. This keeps it from being added twice when the report is
				// rebuilt.
				if (tableHourlyTableFootNote.Parent == null && !sectionHourlyTable.Blocks.Contains(tableHourlyTableFootNote))
				{
					sectionHourlyTable.Blocks.Add(tableHourlyTableFootNote);
				}
			}
			else
			{
				// Hiding detaches the footnote table from its parent, which must be a Section for
				// the cast to succeed. A table whose Parent is null is left as it is.
				Section footNoteSection = (Section)tableHourlyTableFootNote.Parent;
				if (footNoteSection != null && footNoteSection.Blocks.Contains(tableHourlyTableFootNote))
				{
					footNoteSection.Blocks.Remove(tableHourlyTableFootNote);
				}
			}

			// Unit labels are resolved once here and reused by the header cells below. The
			// queue-distance, speed, fuel and distance labels stay null until the unit-system
			// branch sets them.
			string siteUnitstring_veh_h = TryFindResource("unitstring_Veh") as string;
			TryFindResource("unitstring_Per_Veh");
			string networkUnitstring_veh_h = TryFindResource("unitstring_Veh_H") as string;
			string unitString_veh_h = TryFindResource("unitstring_VehH_H") as string;
			string vehicleUnitStringDistance = null;
			TryFindResource("unitstring_Veh_Y");
			TryFindResource("unitstring_VehH_Y");
			TryFindResource("unitstring_Per_Ped");
			string networkUnitstring_ped_h = TryFindResource("unitstring_Ped_H") as string;
			string unitString_ped_h = TryFindResource("unitstring_PedH_H") as string;
			string pedestrianUnitStringDistance = null;
			TryFindResource("unitstring_Ped_Y");
			TryFindResource("unitstring_PedH_Y");
			TryFindResource("unitstring_Per_Pers");
			string networkUnitstring_pers_h = TryFindResource("unitstring_Pers_H") as string;
			string unitString_pers_h = TryFindResource("unitstring_PersH_H") as string;
			string personUnitStringDistance = null;
			TryFindResource("unitstring_Pers_Y");
			TryFindResource("unitstring_PersH_Y");
			string siteUnitString_sec = TryFindResource("unitstring_Sec") as string;
			string unitString_percentage = TryFindResource("unitstring_Percentage") as string;
			string unitString_queueDistance = null;
			// The hourly cost label is a format string filled with Network.CostUnit.
			string unitString_cost_h = string.Format(TryFindResource("unitstring_Dollar_H") as string, Network.CostUnit);
			string unitString_kg_h = TryFindResource("unitstring_Kg_H") as string;
			string facilityUnitStringSpeed = null;
			string facilityUnitStringFuel = null;
			string.Format(TryFindResource("unitstring_Dollar_Y") as string, Network.CostUnit);
			TryFindResource("unitstring_Kg_Y");

			// Units equal to 1 selects feet, mph, gallons and mile-based labels; every other value
			// selects metres, km/h, litres and kilometre-based labels.
			if (Network.Units == 1)
			{
				unitString_queueDistance = TryFindResource("unitstring_Ft") as string;
				facilityUnitStringSpeed = TryFindResource("unitstring_Mph") as string;
				facilityUnitStringFuel = TryFindResource("unitstring_Gal_H") as string;
				vehicleUnitStringDistance = TryFindResource("unitstring_VehMile_H") as string;
				pedestrianUnitStringDistance = TryFindResource("unitstring_PedMile_H") as string;
				personUnitStringDistance = TryFindResource("unitstring_PersMile_H") as string;
				TryFindResource("unitstring_Mi_Y");
				TryFindResource("unitstring_Gal_Y");
				TryFindResource("unitstring_VehMile_Y");
				TryFindResource("unitstring_PedMile_Y");
				TryFindResource("unitstring_PersMile_Y");
			}
			else
			{
				unitString_queueDistance = TryFindResource("unitstring_M") as string;
				facilityUnitStringSpeed = TryFindResource("unitstring_Km_H") as string;
				facilityUnitStringFuel = TryFindResource("unitstring_L_H") as string;
				vehicleUnitStringDistance = TryFindResource("unitstring_VehKm_H") as string;
				pedestrianUnitStringDistance = TryFindResource("unitstring_PedKm_H") as string;
				personUnitStringDistance = TryFindResource("unitstring_PersKm_H") as string;
				TryFindResource("unitstring_Km_Y");
				TryFindResource("unitstring_L_Y");
				TryFindResource("unitstring_VehKm_Y");
				TryFindResource("unitstring_PedKm_Y");
				TryFindResource("unitstring_PersKm_Y");
			}

			// ------------------------------------------------------------
			// Table header
			// ------------------------------------------------------------
			if (analysisMethod == 1)
			{
				// Each column adds three cells (label, unit and sort arrow), all tagged with the
				// same variable run id; id 0 marks the leading X-value column. The column order in
				// this header section must match the order in which row cells are added further
				// down, or values shift under the wrong headings.
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_percentage, TextAlignment.Left, 0, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
			}
			else if (analysisMethod == 2)
			{
				// The year column has an empty unit cell.
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderYear") as string, TextAlignment.Left, 0, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Left, 0, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
			}
			else if (analysisMethod == 3)
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFlowScale") as string, TextAlignment.Left, 0, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_percentage, TextAlignment.Left, 0, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
			}
			else if (analysisMethod == 0)
			{
				// The single-CCG option-4 case shows a percentage parameter scale, like method 1.
				// Otherwise the X value is a cycle time in seconds.
				if (networkOutput.Single_ccg == 1 && FirstCCGCycleTimeOption() == 4)
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderParamScale") as string, TextAlignment.Left, 0, false));
					rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_percentage, TextAlignment.Left, 0, true));
				}
				else
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Left, 0, false));
					rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(siteUnitString_sec, TextAlignment.Left, 0, true));
				}
				// One arrow cell is added for both branches.
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(0, HorizontalAlignment.Left));
			}

			// For methods other than 0, the cycle-time column is offered when there is a
			// coordinated site or CCG, or a single CCG. For method 0 it is offered only in the
			// single-CCG option-4 case, where the leading column holds the parameter scale instead
			// of the cycle time. Example: method 0 with Cycle_time_option 1 already shows the
			// cycle time in the leading column, so no second column is added.
			bool showCycleTimeColumn = analysisMethod != 0
				? !Network.HasNoCoordinatedSiteorCCG || networkOutput.Single_ccg == 1
				: networkOutput.Single_ccg == 1 && FirstCCGCycleTimeOption() == 4;

			// The same condition gates the row cell below, which keeps the header and the values
			// aligned.
			if (showCycleTimeColumn && IsVariableRunVisible(17))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCycleTime") as string, TextAlignment.Right, 17, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(siteUnitString_sec, TextAlignment.Right, 17, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(17, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(10))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDemandFlow") as string, TextAlignment.Right, 10, false));
				// The unit follows the target through SelectByDemandSensitivity. Example: method 0
				// always gets the persons-per-hour label.
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(SelectByDemandSensitivity(networkUnitstring_pers_h, networkUnitstring_ped_h, networkUnitstring_veh_h), TextAlignment.Right, 10, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(10, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(19))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderArrivalFlow") as string, TextAlignment.Right, 19, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(SelectByDemandSensitivity(networkUnitstring_pers_h, networkUnitstring_ped_h, networkUnitstring_veh_h), TextAlignment.Right, 19, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(19, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(7))
			{
				// When the method is not 0 and the option is 3, the NoAsterisk header is used, no
				// note is added, and rows show "-" in this column. Otherwise the note goes into
				// the footnote paragraph and the other header key is used. This is the first
				// possible footnote entry, so it needs no leading break.
				if (analysisMethod != 0 && Network.NetworkResultTarget_DemandSensitivity.Option == 3)
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNoAsterisk") as string, TextAlignment.Right, 7, false));
				}
				else
				{
					paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatnNote") as string));
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDegreeOfSatn") as string, TextAlignment.Right, 7, false));
				}
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 7, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(7, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(1))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayWorstMov") as string, TextAlignment.Right, 1, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(siteUnitString_sec, TextAlignment.Right, 1, true));
				// A line break is inserted only when earlier notes exist, so the paragraph never
				// starts with a break.
				if (paragHourlyTableFootNote.Inlines.Count > 0)
				{
					paragHourlyTableFootNote.Inlines.Add(new LineBreak());
				}
				paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderDelayWorstMovNote") as string));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(1, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(2))
			{
				// Only the label depends on Is_geometric_delay_excluded; both labels share the
				// seconds unit.
				if (Network.Is_geometric_delay_excluded)
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgStopline") as string, TextAlignment.Right, 2, false));
				}
				else
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayAvgControl") as string, TextAlignment.Right, 2, false));
				}
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(siteUnitString_sec, TextAlignment.Right, 2, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(2, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(21))
			{
				// A pedestrian target uses the pedestrian LOS label. Rows still show "-" here for
				// options 2 and 3 outside method 0, through IsValueShownForDemandSensitivity.
				if (analysisMethod != 0 && Network.NetworkResultTarget_DemandSensitivity.Option == 2)
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfServicePed") as string, TextAlignment.Right, 21, false));
				}
				else
				{
					rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderLevelOfService") as string, TextAlignment.Right, 21, false));
				}
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 21, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(21, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(3))
			{
				// The label template receives Network.Percentile_queue, and
				// Percentile_queue_option 2 selects the _Avg template instead. Example: a
				// Percentile_queue of 95 is placed into whichever template is chosen.
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format((Network.Percentile_queue_option == 2) ?
					TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh_Avg") as string : TryFindResource("reportSiteVariableRunHeaderBackOfQueueVeh") as string, Network.Percentile_queue), TextAlignment.Right, 3, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(siteUnitstring_veh_h, TextAlignment.Right, 3, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(3, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(18))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(string.Format((Network.Percentile_queue_option == 2) ?
					TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt_Avg") as string : TryFindResource("reportSiteVariableRunHeaderBackOfQueueMFt") as string, Network.Percentile_queue), TextAlignment.Right, 18, false));
				// The unit is feet or metres, set by the unit-system branch.
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_queueDistance, TextAlignment.Right, 18, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(18, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(4))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderStopRatePersons") as string, TextAlignment.Right, 4, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 4, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(4, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(5))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderPerformanceIndexPersons") as string, TextAlignment.Right, 5, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 5, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(5, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(6))
			{
				// This picks a resource key rather than text by target; the key is looked up on
				// the next line.
				string travelSpeedHeader = SelectByDemandSensitivity("reportSiteVariableRunHeaderTravelSpeedPers", "reportSiteVariableRunHeaderTravelSpeedPeds", "reportSiteVariableRunHeaderTravelSpeedVeh");
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource(travelSpeedHeader) as string, TextAlignment.Right, 6, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(facilityUnitStringSpeed, TextAlignment.Right, 6, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(6, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(20))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderSpeedEfficiency") as string, TextAlignment.Right, 20, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell("", TextAlignment.Right, 20, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(20, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(22))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderDelayTotal") as string, TextAlignment.Right, 22, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(SelectByDemandSensitivity(unitString_pers_h, unitString_ped_h, unitString_veh_h), TextAlignment.Right, 22, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(22, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(23))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderEffectiveStops") as string, TextAlignment.Right, 23, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(SelectByDemandSensitivity(networkUnitstring_pers_h, networkUnitstring_ped_h, networkUnitstring_veh_h), TextAlignment.Right, 23, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(23, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(24))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelDistance") as string, TextAlignment.Right, 24, false));
				// The distance unit is the mile or kilometre label of the target, set in the
				// unit-system branch.
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(SelectByDemandSensitivity(personUnitStringDistance, pedestrianUnitStringDistance, vehicleUnitStringDistance), TextAlignment.Right, 24, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(24, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(25))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderTravelTime") as string, TextAlignment.Right, 25, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(SelectByDemandSensitivity(unitString_pers_h, unitString_ped_h, unitString_veh_h), TextAlignment.Right, 25, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(25, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(11))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCostTotalPersons") as string, TextAlignment.Right, 11, false));
				// The cost unit carries Network.CostUnit from the formatted label above.
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_cost_h, TextAlignment.Right, 11, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(11, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(12))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderFuelTotalVehicles") as string, TextAlignment.Right, 12, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(facilityUnitStringFuel, TextAlignment.Right, 12, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(12, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(13))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCO2TotalVehicles") as string, TextAlignment.Right, 13, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_kg_h, TextAlignment.Right, 13, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(13, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(14))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderCOTotalVehicles") as string, TextAlignment.Right, 14, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_kg_h, TextAlignment.Right, 14, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(14, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(15))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderHCTotalVehicles") as string, TextAlignment.Right, 15, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_kg_h, TextAlignment.Right, 15, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(15, HorizontalAlignment.Right));
			}

			if (IsVariableRunVisible(16))
			{
				rowTableHeader.Cells.Add(createSortableTableHeaderCell(TryFindResource("reportSiteVariableRunHeaderNOxTotalVehicles") as string, TextAlignment.Right, 16, false));
				rowTableHeaderUnit.Cells.Add(createSortableTableHeaderCell(unitString_kg_h, TextAlignment.Right, 16, true));
				rowTableHeaderSort.Cells.Add(createSortingArrowCell(16, HorizontalAlignment.Right));
			}

			// ------------------------------------------------------------
			// Table rows, sorted by the selected field
			// ------------------------------------------------------------
			IOrderedEnumerable<Output_network_graph_tuple> enumerable;
			// Any value other than true sorts descending.
			if (SortAscending == true)
			{
				// Each tuple is keyed by the field for SortField through
				// GetFieldByVariableIDForNetwork. LINQ ordering is stable, so tuples with equal
				// keys keep their stored order.
				enumerable = networkOutput.Output_network_graph_tuples.OrderBy(g => g.GetFieldByVariableIDForNetwork(SortField));
			}
			else
			{
				enumerable = networkOutput.Output_network_graph_tuples.OrderByDescending(g => g.GetFieldByVariableIDForNetwork(SortField));
			}

			// One table row per tuple, added in the sorted order.
			foreach (Output_network_graph_tuple tupleItem in enumerable)
			{
				var row = new TableRow();

				// The leading X-value cell uses one decimal for percentage scales and none for
				// year and cycle time. Example: an X_value of 102.46 shows "102.5" with F1, and
				// 2031.0 shows "2031" with F0.
				if (analysisMethod == 1)
				{
					row.Cells.Add(createValueCell(tupleItem.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				}
				else if (analysisMethod == 2)
				{
					row.Cells.Add(createValueCell(tupleItem.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				}
				else if (analysisMethod == 3)
				{
					row.Cells.Add(createValueCell(tupleItem.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
				}
				else if (analysisMethod == 0)
				{
					// Same single-CCG option-4 test as the header, so the number format matches
					// the heading.
					if (networkOutput.Single_ccg == 1 && FirstCCGCycleTimeOption() == 4)
					{
						row.Cells.Add(createValueCell(tupleItem.X_value.ToString("F1"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					}
					else
					{
						row.Cells.Add(createValueCell(tupleItem.X_value.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					}
				}

				// The value cells that follow keep the header order exactly, and each if repeats
				// the condition its header used.
				if (showCycleTimeColumn && IsVariableRunVisible(17))
				{
					row.Cells.Add(createValueCell(tupleItem.Cycle_time.ToString("F0"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(10))
				{
					row.Cells.Add(createValueCell(tupleItem.Demand_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(19))
				{
					row.Cells.Add(createValueCell(tupleItem.Arrival_flow_total.ToString("F0"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(7))
				{
					// Inverse of the header's NoAsterisk condition. The cell shows three decimals
					// (0.8567 becomes "0.857") unless the method is not 0 and the option is 3, in
					// which case it shows "-".
					if (analysisMethod == 0 || Network.NetworkResultTarget_DemandSensitivity.Option != 3)
					{
						row.Cells.Add(createValueCell(tupleItem.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
					}
					else
					{
						row.Cells.Add(createValueCell("-", enumSITableCellSuperscript.Superscript));
					}
				}

				if (IsVariableRunVisible(1))
				{
					row.Cells.Add(createValueCell(tupleItem.Delay_control_average_worstmov.ToString("F1"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(2))
				{
					row.Cells.Add(createValueCell(tupleItem.Delay_control_average.ToString("F1"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(21))
				{
					// IsValueShownForDemandSensitivity replaces the value with "-" for pedestrian
					// or person targets outside method 0; otherwise LOStoStr converts the vehicle
					// LOS.
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? LOStoStr(tupleItem.Level_of_service_veh) : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(3))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Queue_maxback_percentile.ToString("F1") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(18))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Queue_dist_maxback_percentile.ToString("F1") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(4))
				{
					row.Cells.Add(createValueCell(tupleItem.Stop_rate.ToString("F2"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(5))
				{
					row.Cells.Add(createValueCell(tupleItem.Performance_index.ToString("F1"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(6))
				{
					row.Cells.Add(createValueCell(tupleItem.Travel_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(20))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.SpeedEfficiency.ToString("F2") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(22))
				{
					// SelectValueByDemandSensitivity formats all three values and keeps the one
					// for the target. An option outside 1 to 3 shows "-". Example: method 2 with
					// option 1 shows Delay_control_total_veh to two decimals.
					row.Cells.Add(createValueCell(SelectValueByDemandSensitivity(tupleItem.Delay_control_total_person.ToString("F2"), tupleItem.Delay_control_total_ped.ToString("F2"), tupleItem.Delay_control_total_veh.ToString("F2")), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(23))
				{
					row.Cells.Add(createValueCell(SelectValueByDemandSensitivity(tupleItem.Total_stops_person.ToString("F0"), tupleItem.Total_stops_ped.ToString("F0"), tupleItem.Total_stops_veh.ToString("F0")), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(24))
				{
					row.Cells.Add(createValueCell(SelectValueByDemandSensitivity(tupleItem.Travel_dist_total_person.ToString("F1"), tupleItem.Travel_dist_total_ped.ToString("F1"), tupleItem.Travel_dist_total_veh.ToString("F1")), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(25))
				{
					row.Cells.Add(createValueCell(SelectValueByDemandSensitivity(tupleItem.Travel_time_total_person.ToString("F1"), tupleItem.Travel_time_total_ped.ToString("F1"), tupleItem.Travel_time_total_veh.ToString("F1")), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(11))
				{
					row.Cells.Add(createValueCell(tupleItem.Operating_cost_total.ToString("F2"), enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(12))
				{
					// Fuel and the emission columns below are hidden as "-" for pedestrian and
					// person targets outside method 0.
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Fuel_consumption_total.ToString("F1") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(13))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Carbon_dioxide_total.ToString("F1") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(14))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Carbon_monoxide_total.ToString("F2") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(15))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Hydrocarbons_total.ToString("F3") : "-", enumSITableCellSuperscript.Superscript));
				}

				if (IsVariableRunVisible(16))
				{
					row.Cells.Add(createValueCell(IsValueShownForDemandSensitivity() ? tupleItem.Nox_total.ToString("F3") : "-", enumSITableCellSuperscript.Superscript));
				}

				tablerowgroupHourly.Rows.Add(row);
			}

			// The persons note uses the same two tests that the method-0 title checks: cycle-time
			// option 1 on a coordinated network, or a single CCG. Two line breaks separate it from
			// earlier notes.
			if (analysisMethod == 0 && ((!Network.HasNoCoordinatedSiteorCCG && networkOutput.Cycle_time_option == 1) || networkOutput.Single_ccg == 1))
			{
				if (paragHourlyTableFootNote.Inlines.Count > 0)
				{
					paragHourlyTableFootNote.Inlines.Add(new LineBreak());
					paragHourlyTableFootNote.Inlines.Add(new LineBreak());
				}
				paragHourlyTableFootNote.Inlines.Add(new Run(TryFindResource("reportSiteVariableRunHeaderPersons") as string));
			}

			// The footer cell is built from the whole network output after all rows are added.
			rowHourlyFooter.Cells.Add(createValueCellHourlyFooter(networkOutput));

			if (showFootnotes)
			{
				// The description and the missing-parameter note appear only when footnotes are
				// shown.
				generateReportDescription(networkOutput);
				runNoteMissingParamsSite.Text = TryFindResource("reportVariableRunMissingParamsNoteNetwork") as string;
				paraNoOptions.Inlines.Clear();

				// One header cell or fewer means no variable run column was added beyond the
				// X-value column, so the no-options message is shown.
				if (rowTableHeader.Cells.Count <= 1)
				{
					paraNoOptions.Inlines.Add(TryFindResource("outputVariableRunNoOptionsSelected") as string);
				}
			}
			else
			{
				// With footnotes hidden, the description rows are cleared and both note areas are
				// emptied.
				rowgroupLOSMethodDescrip.Rows.Clear();
				runNoteMissingParamsSite.Text = "";
				paraNoOptions.Inlines.Clear();
			}

			// Local functions are declared after their uses, which C# allows, and they capture
			// analysisMethod and Network from CreateReport. This one returns the user's Visible
			// flag for the given id and expects an entry with that id in Options_VariableRuns.
			bool IsVariableRunVisible(int variableRunId)
			{
				return AlroVex.SI.UI.Classes.UserSettingsManager.Options_VariableRuns.FirstOrDefault(i => i.VariableRun_id == variableRunId).Visible;
			}

			// Every caller tests Single_ccg == 1 first through a short-circuit &&, so this runs
			// only for a single CCG. It needs at least one CCG that has at least one sorted site.
			int FirstCCGCycleTimeOption()
			{
				return Network.NetworkCCGs.FirstOrDefault().SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence.Cycle_time_option;
			}

			// Persons for the general method, otherwise by the demand sensitivity target; vehicles by default
			string SelectByDemandSensitivity(string personText, string pedestrianText, string vehicleText)
			{
				// Method 0 always uses the person text. Otherwise option 2 gives pedestrians,
				// option 3 persons, and any other option, including 1, vehicles. Example: method 1
				// with option 1 returns vehicleText.
				if (analysisMethod == 0)
				{
					return personText;
				}
				if (Network.NetworkResultTarget_DemandSensitivity.Option == 2)
				{
					return pedestrianText;
				}
				if (Network.NetworkResultTarget_DemandSensitivity.Option == 3)
				{
					return personText;
				}
				return vehicleText;
			}

			// Persons for the general method, otherwise by the demand sensitivity target; "-" when there is none
			string SelectValueByDemandSensitivity(string personValue, string pedestrianValue, string vehicleValue)
			{
				// Differs from the header helper in its default: an option outside 1 to 3 shows
				// "-" instead of the vehicle value.
				if (analysisMethod == 0)
				{
					return personValue;
				}
				switch (Network.NetworkResultTarget_DemandSensitivity.Option)
				{
					case 1:
						return vehicleValue;
					case 3:
						return personValue;
					case 2:
						return pedestrianValue;
					default:
						return "-";
				}
			}

			bool IsValueShownForDemandSensitivity()
			{
				// True for method 0, or when the target is neither option 2 nor option 3. It gates
				// the columns whose tuple field has no person, pedestrian and vehicle variants.
				return analysisMethod == 0 ||
					   (Network.NetworkResultTarget_DemandSensitivity.Option != 2 && Network.NetworkResultTarget_DemandSensitivity.Option != 3);
			}
		}

	}
}
