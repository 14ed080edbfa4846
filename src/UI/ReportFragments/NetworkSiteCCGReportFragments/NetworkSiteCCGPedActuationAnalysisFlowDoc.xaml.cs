/*
 * Builds the pedestrian actuation analysis table of a network report as flow-document rows, and
 * rebuilds it when the network's output, the leg-order option or the report template fragment
 * changes. For each site it adds a heading row. Under that, each leg with a signalised pedestrian
 * movement gets a shaded heading row, then one row per green period of each matching pedestrian
 * movement. A site's diagonal crossing, when present, follows its legs. While the rows are built,
 * footnote texts are gathered into a sorted dictionary keyed by arrival-probability option, and
 * they are rendered at the end only if footnotes are set visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments;

public partial class NetworkSiteCCGPedActuationAnalysisFlowDoc
{
    #region Private variables

    /// <summary>
    /// Number format for the timing columns, read from the user's signal timing output options. The
    /// Tmin column ignores it and always uses one decimal.
    /// </summary>
    private string _formatTimingResults;

    #endregion

    #region Constructors

    public NetworkSiteCCGPedActuationAnalysisFlowDoc()
    {
        _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
        InitializeComponent();
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Removing the handler for the old network before adding it for the new one keeps at most one
    /// subscription when the network is replaced, and none after it is cleared to null.
    /// </summary>
    protected override void NetworkPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
    {
        if (args.OldValue != null)
        {
            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
        }
        base.NetworkPropertyChanged(args);
        if (args.NewValue != null)
        {
            // The handler is subscribed to the leg-order option change, so legs are re-sorted into
            // the new order by a full rebuild.
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
    {
        base.UserReportTemplateReportFragmentPropertyChanged(args);
        // Only rebuilds when a network is set, because the build reads the network's sites and
        // output.
        if (Network != null)
        {
            CreateDocumentContent();
        }
    }

    #endregion

    #region Event handler implementations

    private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
    {
        CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
    {
        CreateDocumentContent();
    }

    #endregion

    #region Protected & private methods

	protected override void CreateDocumentContent()
	{
		// With no network output nothing has been calculated, so the existing blocks are left
		// untouched.
		if (NetworkCCG.Network.NetworkOutput == null)
		{
			return;
		}

		SortedDictionary<string, string> fnDict = new SortedDictionary<string, string>();

		// When every site is signalised, has running pedestrian movements and has only zebra
		// pedestrian movements, the whole section and its footnote block are removed from the
		// document. All returns true for an empty site list, so a network with no sites also
		// removes them.
		if (NetworkCCG.SortedNetworkSites.All(s => s.Site.HasRunningMovementPeds && s.Site.IsSignals &&
			s.Site.HasZebraMovementPedsOnly))
		{
			Blocks.Remove(PedestrianActuationAnalysis);
			Blocks.Remove(PedestrianActuationAnalysisFootnotes);
			return;
		}

		// Rows are cleared first so that each rebuild replaces the table instead of appending to
		// it.
		tablerowgroupPedestrianActuationAnalysisOutput.Rows.Clear();

		foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
		{
			// Sites matching the same three conditions as the removal test get no rows, not even a
			// heading.
			if (networkSite.Site.IsSignals && networkSite.Site.HasRunningMovementPeds && networkSite.Site.HasZebraMovementPedsOnly)
			{
				continue;
			}

			TableRow tr;
			TableCell td;

			tr = new TableRow();
			td = createSiteNameCell(networkSite.Site);
			// The heading cell spans every table column so the site name runs across the full
			// width.
			td.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;
			td.Padding = new Thickness(0, 3, 0, 3);
			tr.Cells.Add(td);
			tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tr);

			Outputset siteOutput = networkSite.SiteOutputset;

			// Legs are ordered by the user's report leg order, starting leg and pairing settings,
			// and only legs with a signalised pedestrian movement get a section.
			foreach (Leg leg in
				networkSite.Site.SortedLegs_Sort_By_User_Settings(
						UserSettingsManager.Options_Interface.LegOrderInReports,
						UserSettingsManager.Options_Interface.StartingLegInReports,
						UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
					.Where(l => l.HasSignalisedPedMov))
			{
				tr = new TableRow();
				tr.Background = TryFindResource(@"outputReportBrushTableRowAlternBackground") as Brush;
				td = new TableCell(new Paragraph(new Run(string.Format(@"{0}: {1}",
					TryFindResource(@"enumLegOrientation_" + leg.Orientation.ToString()), leg.Name))));
				td.Padding = new Thickness(0, 3, 0, 3);
				td.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;
				tr.Cells.Add(td);
				tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tr);

				// movementNo is the 1-based position of the current movement among the output
				// pedestrian movements that belong to this leg, and movementCount is how many
				// there are. For a leg with 3 movements, the last green-period row of movements 1
				// and 2 is drawn as a divider row, and movement 3 is not.
				int movementNo = 1;
				int movementCount = siteOutput.SortedOutputMovementPeds
					.Count(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped));

				foreach (Output_movement_ped movPed in siteOutput.SortedOutputMovementPeds
					.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
				{
					// Type 1 maps to full, 2 to slip, 3 to a staged crossing chosen by Stage_no 0
					// or 1, and 4 to diagonal. Any other type or stage number leaves the key null,
					// and no crossing-type cell is added.
					string crossingTypeKey = null;
					if ((int)movPed.Type == 1)
					{
						crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeFull";
					}
					else if ((int)movPed.Type == 2)
					{
						crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeSlip";
					}
					else if ((int)movPed.Type == 3)
					{
						if (movPed.Stage_no == 0)
						{
							crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeStage1";
						}
						else if (movPed.Stage_no == 1)
						{
							crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeStage2";
						}
					}
					else if ((int)movPed.Type == 4)
					{
						crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeDiagonal";
					}

					// One row per green period, numbered from 1. A movement with zero green
					// periods adds no rows but still advances movementNo.
					for (int greenPeriod = 1; greenPeriod <= movPed.Green_periods; greenPeriod++)
					{
						// Picks the movement's record for this green period by its period number,
						// and the timing columns below read from it.
						Output_movement_ped_gp outputMovPedGP = movPed.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);
						// the last green period of each movement except the last one on the leg closes with a divider
						bool dividerRow = movementNo != movementCount && greenPeriod == movPed.Green_periods;

						tr = new TableRow();

						List<string> leftValues = new List<string>();
						// Only the first green period shows the movement id, crossing type and
						// total demand flow. Later periods get three blanks, so the periods of one
						// movement read as a group.
						if (greenPeriod == 1)
						{
							leftValues.Add(movPed.Movement_ped.Display_id);
							if (crossingTypeKey != null)
							{
								leftValues.Add(TryFindResource(crossingTypeKey) as string);
							}
							leftValues.Add(movPed.Demand_flow_total.ToString(@"F0"));
						}
						else
						{
							leftValues.Add("");
							leftValues.Add("");
							leftValues.Add("");
						}
						leftValues.Add(greenPeriod.ToString());

						foreach (string value in leftValues)
						{
							tr.Cells.Add(dividerRow
								? createDividerCell(value, TextAlignment.Left, enumSITableCellSuperscript.Superscript)
								: createValueCell(value, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						}

						// The start and end phases are found by matching the green-period record's
						// phase number to a phase's Position in the current output sequence.
						Phase phaseTwo = siteOutput.CurrentOutputSequence.Sequence.Phases
							.FirstOrDefault(p => p.Position == movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).Start_phase);
						Phase phaseThree = siteOutput.CurrentOutputSequence.Sequence.Phases
							.FirstOrDefault(p => p.Position == movPed.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).End_phase);

						// The empty strings fill two columns that stay blank in every row.
						string[] timingValues =
						{
							phaseTwo.Name,
							phaseThree.Name,
							"",
							outputMovPedGP.Start_intergrn_noact.ToString(_formatTimingResults),
							outputMovPedGP.Adjusted_lost_time_noact.ToString(_formatTimingResults),
							outputMovPedGP.Ped_minimum_time.ToString(_formatTimingResults),
							outputMovPedGP.Eff_min_walk_time_noact.ToString(_formatTimingResults),
							outputMovPedGP.Tmin_noact.ToString(@"F1"),
							""
						};

						foreach (string value in timingValues)
						{
							tr.Cells.Add(dividerRow
								? createDividerCell(value, TextAlignment.Center, enumSITableCellSuperscript.Superscript)
								: createValueCell(value, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						}

						// Option 0 shows a dash. Options 1 to 3 show the arrival probability to
						// one decimal with the option number as a superscript key, and register
						// that footnote. Any other option adds no cell.
						if (outputMovPedGP.Prob_ped_arrival_option == 0)
						{
							tr.Cells.Add(dividerRow
								? createDividerCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript)
								: createValueCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						}
						else
						{
							string key = null;
							if (outputMovPedGP.Prob_ped_arrival_option == 1)
							{
								key = "1";
							}
							else if (outputMovPedGP.Prob_ped_arrival_option == 2)
							{
								key = "2";
							}
							else if (outputMovPedGP.Prob_ped_arrival_option == 3)
							{
								key = "3";
							}

							if (key != null)
							{
								// Registers the footnote text the first time this key appears, so
								// the rendered footnotes match the keys actually shown.
								addFootnote(fnDict, key);
								tr.Cells.Add(dividerRow
									? createDividerRightSuperscriptCell(key, outputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center)
									: createRightSuperscriptCell(key, outputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
							}
						}

						tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tr);
					}

					movementNo++;
				}
			}

			// The diagonal crossing comes once per site, after all legs, under its own shaded
			// heading. Unlike leg rows, it repeats the identifying columns on every green period
			// and draws no divider rows. Only the probability cell for option 3 uses the divider
			// style.
			Output_movement_ped outputMovPedDiagonal = siteOutput.OutputMovementPed_DiagonalCrossing;
			if (outputMovPedDiagonal != null)
			{
				tr = new TableRow();
				tr.Background = TryFindResource(@"outputReportBrushTableRowAlternBackground") as Brush;
				td = new TableCell(new Paragraph(new Run(TryFindResource(@"reportTimingAnalysisPedMovementsDiagonal") as string)));
				td.Padding = new Thickness(0, 3, 0, 3);
				td.ColumnSpan = tablePedestrianActuationAnalysis.Columns.Count;
				tr.Cells.Add(td);
				tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tr);

				string crossingTypeKey = null;
				if ((int)outputMovPedDiagonal.Type == 1)
				{
					crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeFull";
				}
				else if ((int)outputMovPedDiagonal.Type == 2)
				{
					crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeSlip";
				}
				else if ((int)outputMovPedDiagonal.Type == 3)
				{
					if (outputMovPedDiagonal.Stage_no == 0)
					{
						crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeStage1";
					}
					else if (outputMovPedDiagonal.Stage_no == 1)
					{
						crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeStage2";
					}
				}
				else if ((int)outputMovPedDiagonal.Type == 4)
				{
					crossingTypeKey = @"reportPedestrianAnalysisCrossingTypeDiagonal";
				}

				for (int greenPeriod = 1; greenPeriod <= outputMovPedDiagonal.Green_periods; greenPeriod++)
				{
					tr = new TableRow();

					Output_movement_ped_gp outputMovPedGP = outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(o => o.Greenperiod == greenPeriod);

					tr.Cells.Add(createValueCell(outputMovPedDiagonal.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					if (crossingTypeKey != null)
					{
						tr.Cells.Add(createValueCell(TryFindResource(crossingTypeKey) as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					}
					tr.Cells.Add(createValueCell(outputMovPedDiagonal.Demand_flow_total.ToString("F0"), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(greenPeriod.ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));

					Phase phaseTwo = siteOutput.CurrentOutputSequence.Sequence.Phases
						.FirstOrDefault(p => p.Position == outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).Start_phase);
					Phase phaseThree = siteOutput.CurrentOutputSequence.Sequence.Phases
						.FirstOrDefault(p => p.Position == outputMovPedDiagonal.Output_movement_ped_gps.FirstOrDefault(m => m.Greenperiod == greenPeriod).End_phase);

					tr.Cells.Add(createValueCell(phaseTwo.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(phaseThree.Name, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(outputMovPedGP.Start_intergrn_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(outputMovPedGP.Adjusted_lost_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(outputMovPedGP.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(outputMovPedGP.Eff_min_walk_time_noact.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell(outputMovPedGP.Tmin_noact.ToString(@"F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					tr.Cells.Add(createValueCell("", TextAlignment.Center, enumSITableCellSuperscript.Superscript));

					if (outputMovPedGP.Prob_ped_arrival_option == 0)
					{
						tr.Cells.Add(createValueCell("-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
					}
					else if (outputMovPedGP.Prob_ped_arrival_option == 1)
					{
						string key = "1";
						addFootnote(fnDict, key);
						tr.Cells.Add(createRightSuperscriptCell(key, outputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
					}
					else if (outputMovPedGP.Prob_ped_arrival_option == 2)
					{
						string key = "2";
						addFootnote(fnDict, key);
						tr.Cells.Add(createRightSuperscriptCell(key, outputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
					}
					else if (outputMovPedGP.Prob_ped_arrival_option == 3)
					{
						string key = "3";
						addFootnote(fnDict, key);
						tr.Cells.Add(createDividerRightSuperscriptCell(key, outputMovPedGP.Prob_ped_arrival.ToString("F1"), TextAlignment.Center));
					}

					tablerowgroupPedestrianActuationAnalysisOutput.Rows.Add(tr);
				}
			}
		}

		// Padding is applied once, after every row for every site has been added.
		applyRowLeftRightPadding(tablerowgroupPedestrianActuationAnalysisOutput);

		// Footnote visibility comes from the user report template fragment when one is set.
		// Otherwise it comes from the standard report settings entry with report ID 131 and
		// fragment ID 13102.
		if (UserRepTemplateReportFragment != null)
		{
			if (UserRepTemplateReportFragment.FootnotesVisible.Value)
			{
				// The footnote rows are cleared before they are repopulated, so rebuilding does
				// not repeat them.
				tablerowgroupFootnote.Rows.Clear();
				// do not add footnote text here - it is added in addFootnote, so that there are no repeated or missing footnotes
				PopulateFootnotes(tablerowgroupFootnote, fnDict);
			}
			else
			{
				// When footnotes are hidden, clearing the rows removes footnotes left from an
				// earlier build.
				tablerowgroupFootnote.Rows.Clear();
			}
		}
		else
		{
			var setting = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 13102);

			if (setting.FootnotesVisible)
			{
				tablerowgroupFootnote.Rows.Clear();
				PopulateFootnotes(tablerowgroupFootnote, fnDict);
			}
			else
			{
				tablerowgroupFootnote.Rows.Clear();
			}
		}
	}

	/// <summary>
	/// Adds the text for a key only on its first use, so a key seen on many rows gives one
	/// footnote. Text is looked up from the resource whose name ends in the key. Because the
	/// dictionary is sorted by key string, footnotes render in key order whatever order they were
	/// met: options 3 then 1 give footnotes 1, 3.
	/// </summary>
	private void addFootnote(SortedDictionary<string, string> fnDict, string key)
	{
		if (!fnDict.ContainsKey(key))
		{
			fnDict.Add(key, TryFindResource(string.Format(@"reportPedestrianAnalysisPedestrianActuationFootnote_{0}", key)) as string);
		}
	}
	#endregion
}
