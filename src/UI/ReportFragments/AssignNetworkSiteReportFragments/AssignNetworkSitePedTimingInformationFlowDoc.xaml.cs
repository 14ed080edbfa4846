/*
 * Builds the pedestrian timing table of a network site report as a WPF flow document. It writes
 * one heading row per leg, one row per green period of each pedestrian movement on that leg, and a
 * separate section for a diagonal crossing. Footnote keys are collected in a dictionary while the
 * rows are built, and the footnote table is filled from it afterwards. CreateDocumentContent
 * rebuilds everything from scratch. It runs when the report template fragment changes and when the
 * leg-order setting raises its event, which is subscribed only while an assign scheme is set. Site
 * output option changes only restyle the heading row and paragraph.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	public partial class AssignNetworkSitePedTimingInformationFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Number format for most timing values, read once in the constructor; a later change to
		/// the setting is not picked up by an existing instance.
		/// </summary>
		string _formatTimingResults;

		public AssignNetworkSitePedTimingInformationFlowDoc()
		{
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

			InitializeComponent();
		}

		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (args.NewValue != null)
			{
				// Removing before adding leaves at most one subscription when the scheme changes
				// from one value to another. A delegate built from the same method and instance
				// matches the one already attached.
				UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
				UserSettingsManager.Options_LegOrder_Changed += new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
			}
			else if (args.OldValue != null)
			{
				// Unsubscribes when the scheme is cleared, so the static event stops calling into
				// this document.
				UserSettingsManager.Options_LegOrder_Changed -= new System.EventHandler(UserSettingsManager_Show_Road_Names_Changed);
			}

			base.AssignSchemePropertyChanged(args);
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			// Rebuilds after the base class has taken the new fragment, so the footnote visibility
			// read near the end of CreateDocumentContent comes from the new value.
			CreateDocumentContent();
		}

		void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);

			// Only the timing-info heading row and paragraph take their look from the output
			// option; the table content is left unchanged.
			trTimingInfo.Background = GetSiteOutputOptionBrush();
			paraTimingInfo.Style = GetSiteOutputOptionParaStyle();
		}

		protected override void CreateDocumentContent()
		{
			// Collects the footnotes used by the rows built below, keyed by number. Keys are
			// compared as strings, so "10" sorts before "2".
			SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

			// The crossing speed unit is set before the early-return check, so it is updated even
			// when the tables are removed below.
			if (NetworkSite.Site.Units == (int)enumUnits.US)
			{
				runCrossingSpeed.Text = this.TryFindResource("unitstring_Ft_S") as string; // ft/s.
			}
			else
			{
				runCrossingSpeed.Text = this.TryFindResource("unitstring_M_S") as string; // m/s.
			}

			// With no signals, no running pedestrian movements, only zebra crossings, or no assign
			// scheme, there is nothing to show. Both the table block and its footnote block are
			// taken out of the document.
			if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly || AssignScheme == null)
			{
				this.Blocks.Remove(PedestrianTimingInformation);
				this.Blocks.Remove(PedestrianTimingInformationFootnote);
				return;
			}

			// Clears the rows from any earlier build so that rows are not duplicated.
			tablerowgroupPedestrianTimingInformationOutput.Rows.Clear();

			Outputset siteOutput = SiteOutput;

			// Legs follow the user's report leg order, starting leg and pairing choice; legs
			// without a signalised pedestrian movement get no heading row.
			foreach (Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where((leg) => leg.HasSignalisedPedMov))
			{
				//  Row for the leg name.
				TableRow row = new TableRow();
				row.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
				// The heading cell spans every column and reads "orientation: name", with the
				// orientation text looked up from a resource keyed by the enum value.
				row.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", this.TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Name)))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianTimingInformation.Columns.Count });
				tablerowgroupPedestrianTimingInformationOutput.Rows.Add(row);

				int movCounter = 1;
				// Uses the same filter as the loop below, so movCounter equals movMax exactly on
				// the leg's last movement.
				int movMax = siteOutput.SortedOutputMovementPeds.Count(p => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(p.Movement_ped));

				foreach (Output_movement_ped o in siteOutput.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
				{
					// Adds one row per green period. A movement with zero green periods adds no
					// rows, but movCounter still advances for it.
					for (int greenPeriod = 1; greenPeriod <= o.Green_periods; greenPeriod++)
					{
						//  Row for a green period of a pedMov.
						row = new TableRow();

						// Looks up the green-period result whose Greenperiod matches the loop
						// index, starting at 1.
						Output_movement_ped_gp ogp = o.Output_movement_ped_gps.FirstOrDefault(op => op.Greenperiod == greenPeriod);

						// The last row of a movement is drawn with a divider, except for the last movement of the leg.
						bool divider = greenPeriod == o.Green_periods && movCounter != movMax;

						// Only the first green period shows the movement ID and crossing type.
						// Later rows get two empty cells so the following columns stay aligned.
						// For example, a movement with 2 green periods that is not last on its leg
						// gives an ID row without a divider and a blank-ID row with a divider.
						if (greenPeriod == 1)
						{
							row.Cells.Add(createCell(divider, o.Movement_ped.Display_id, TextAlignment.Left));
							addCrossingTypeCell(row, o, divider);
						}
						else
						{
							row.Cells.Add(createCell(divider, "", TextAlignment.Left));
							row.Cells.Add(createCell(divider, "", TextAlignment.Left));
						}
						row.Cells.Add(createCell(divider, greenPeriod.ToString(), TextAlignment.Left));

						addTimingCells(row, o, ogp, divider, footnotes);

						tablerowgroupPedestrianTimingInformationOutput.Rows.Add(row);
					}

					movCounter++;
				}
			}

			// The diagonal crossing is listed after all legs, under its own heading, instead of
			// under a leg.
			Output_movement_ped diagonal = siteOutput.OutputMovementPed_DiagonalCrossing;

			if (diagonal != null)
			{
				//  Row for the diagonal crossing heading.
				TableRow row = new TableRow();
				row.Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
				row.Cells.Add(new TableCell(new Paragraph(new Run(this.TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string))) { ColumnSpan = tablePedestrianTimingInformation.Columns.Count, Padding = new Thickness(0, 3, 0, 3) });
				tablerowgroupPedestrianTimingInformationOutput.Rows.Add(row);

				for (int greenPeriod = 1; greenPeriod <= diagonal.Green_periods; greenPeriod++)
				{
					row = new TableRow();

					Output_movement_ped_gp ogp = diagonal.Output_movement_ped_gps.FirstOrDefault(op => op.Greenperiod == greenPeriod);

					// Diagonal rows never draw a divider and repeat the ID and type on every
					// green-period row.
					row.Cells.Add(createCell(false, diagonal.Movement_ped.Display_id, TextAlignment.Left));
					addCrossingTypeCell(row, diagonal, false);
					row.Cells.Add(createCell(false, greenPeriod.ToString(), TextAlignment.Left));

					addTimingCells(row, diagonal, ogp, false, footnotes);

					tablerowgroupPedestrianTimingInformationOutput.Rows.Add(row);
				}
			}

			applyRowLeftRightPadding(tablerowgroupPedestrianTimingInformationOutput);

			// A template fragment, if assigned, controls footnote visibility; otherwise the flag
			// comes from the stored standard report settings for this report and fragment.
			if (UserRepTemplateReportFragment != null)
			{
				bool footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;

				if (footnotesVisible)
				{
					// Runs after all rows are built, because only then does the dictionary hold
					// every footnote key used. The footnote rows are cleared first so rebuilds do
					// not stack them.
					runFootnoteFixed.Text = this.TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;
					tablerowgroupFootnote.Rows.Clear();
					PopulateFootnotes(tablerowgroupFootnote, footnotes);
				}
				else
				{
					// With footnotes hidden, the fixed text is blanked and the footnote rows are
					// cleared, but the superscript markers in the table cells stay.
					runFootnoteFixed.Text = "";
					tablerowgroupFootnote.Rows.Clear();
				}
			}
			else
			{
				bool settings = UserSettingsManager.StandardReportSettings.FirstOrDefault((s) => s.ReportID == 131).StandardReportFragmentSettings.FirstOrDefault((s) => s.ReportFragmentID == 13101).FootnotesVisible;
				if (settings)
				{
					runFootnoteFixed.Text = this.TryFindResource("reportPedestrianAnalysisFootnote_neg") as string;
					tablerowgroupFootnote.Rows.Clear();
					PopulateFootnotes(tablerowgroupFootnote, footnotes);
				}
				else
				{
					runFootnoteFixed.Text = "";
					tablerowgroupFootnote.Rows.Clear();
				}
			}
		}

		/// <summary>
		/// Maps the crossing type to its label resource: 1 full, 2 slip, 3 staged, 4 diagonal. For
		/// a staged crossing, Stage_no 0 gives the first-stage label and 1 the second.
		/// </summary>
		void addCrossingTypeCell(TableRow row, Output_movement_ped o, bool divider)
		{
			string resourceKey = null;

			if ((int)o.Type == 1)
			{
				resourceKey = "reportPedestrianAnalysisCrossingTypeFull";
			}
			else if ((int)o.Type == 2)
			{
				resourceKey = "reportPedestrianAnalysisCrossingTypeSlip";
			}
			else if ((int)o.Type == 3)
			{
				if (o.Stage_no == 0)
				{
					resourceKey = "reportPedestrianAnalysisCrossingTypeStage1";
				}
				else if (o.Stage_no == 1)
				{
					resourceKey = "reportPedestrianAnalysisCrossingTypeStage2";
				}
			}
			else if ((int)o.Type == 4)
			{
				resourceKey = "reportPedestrianAnalysisCrossingTypeDiagonal";
			}

			// When no label matches, such as type 3 with another stage number, no cell is added
			// and the row has one cell fewer.
			if (resourceKey != null)
			{
				row.Cells.Add(createCell(divider, this.TryFindResource(resourceKey) as string, TextAlignment.Left));
			}
		}

		/// <summary>
		/// Appends the numeric columns in table order, registering a footnote key for each value
		/// whose source option calls for a marker. Crossing distance, speed and arrival probability
		/// use one decimal; the other times use the user's number format.
		/// </summary>
		void addTimingCells(TableRow row, Output_movement_ped o, Output_movement_ped_gp ogp, bool divider, SortedDictionary<string, string> footnotes)
		{
			if (o.Crossing_dist_user_spec)
			{
				string key = "1"; addFootnote(footnotes, key); row.Cells.Add(createRightSuperscriptCell(divider, key, o.Crossing_dist.ToString("F1"), TextAlignment.Center));
			}
			else
			{
				row.Cells.Add(createCell(divider, o.Crossing_dist.ToString("F1"), TextAlignment.Center));
			}
			row.Cells.Add(createCell(divider, o.Movement_ped.Crossing_speed.ToString("F1"), TextAlignment.Center));
			row.Cells.Add(createCell(divider, ogp.Min_walk_time.ToString(_formatTimingResults), TextAlignment.Center));
			// Clearance 1 always carries a footnote: option 1 gives key 2, option 2 gives key 4,
			// and any other value gives key 3.
			if (ogp.Clearance1_time_option == 1)
			{
				string key = "2"; addFootnote(footnotes, key); row.Cells.Add(createRightSuperscriptCell(divider, key, ogp.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center));
			}
			else if (ogp.Clearance1_time_option == 2)
			{
				string key = "4"; addFootnote(footnotes, key); row.Cells.Add(createRightSuperscriptCell(divider, key, ogp.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center));
			}
			else
			{
				string key = "3"; addFootnote(footnotes, key); row.Cells.Add(createRightSuperscriptCell(divider, key, ogp.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center));
			}
			// Clearance 2 gets key 5 or 6 for options 1 and 2, and no marker otherwise.
			if (ogp.Clearance2_time_option == 1)
			{
				string key = "5"; addFootnote(footnotes, key); row.Cells.Add(createRightSuperscriptCell(divider, key, ogp.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
			}
			else if (ogp.Clearance2_time_option == 2)
			{
				string key = "6"; addFootnote(footnotes, key); row.Cells.Add(createRightSuperscriptCell(divider, key, ogp.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
			}
			else
			{
				row.Cells.Add(createCell(divider, ogp.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
			}
			row.Cells.Add(createCell(divider, ogp.Clearance_time_total.ToString(_formatTimingResults), TextAlignment.Center));
			// The minimum, maximum and probability columns use a right-aligned value cell plus a
			// separate left-aligned marker cell, so each value takes two columns. An empty marker
			// cell keeps the columns aligned.
			if (ogp.Ped_minimum_time_user_spec)
			{
				string key = "7"; addFootnote(footnotes, key); row.Cells.Add(createCell(divider, ogp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, key, TextAlignment.Left));
			}
			else
			{
				row.Cells.Add(createCell(divider, ogp.Ped_minimum_time.ToString(_formatTimingResults), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, "", TextAlignment.Left));
			}
			// Option 0 shows a dash. Option values other than 0, 1 or 2 add neither cell.
			if (ogp.Ped_maximum_time_option == 0)
			{
				row.Cells.Add(createCell(divider, "-", TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, "", TextAlignment.Left));
			}
			else if (ogp.Ped_maximum_time_option == 1)
			{
				string key = "8"; addFootnote(footnotes, key); row.Cells.Add(createCell(divider, ogp.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, key, TextAlignment.Left));
			}
			else if (ogp.Ped_maximum_time_option == 2)
			{
				string key = "9"; addFootnote(footnotes, key); row.Cells.Add(createCell(divider, ogp.Ped_maximum_time.ToString(_formatTimingResults), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, key, TextAlignment.Left));
			}
			// Same pattern with keys 10 to 12 for options 1 to 3. Other option values add no
			// cells.
			if (ogp.Prob_ped_arrival_option == 0)
			{
				row.Cells.Add(createCell(divider, "-", TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, "", TextAlignment.Left));
			}
			else if (ogp.Prob_ped_arrival_option == 1)
			{
				string key = "10"; addFootnote(footnotes, key); row.Cells.Add(createCell(divider, ogp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, key, TextAlignment.Left));
			}
			else if (ogp.Prob_ped_arrival_option == 2)
			{
				string key = "11"; addFootnote(footnotes, key); row.Cells.Add(createCell(divider, ogp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, key, TextAlignment.Left));
			}
			else if (ogp.Prob_ped_arrival_option == 3)
			{
				string key = "12"; addFootnote(footnotes, key); row.Cells.Add(createCell(divider, ogp.Prob_ped_arrival.ToString("F1"), TextAlignment.Right));
				row.Cells.Add(createSuperscriptCell(divider, key, TextAlignment.Left));
			}
			row.Cells.Add(createCell(divider, ogp.Walk_extension_time.ToString(_formatTimingResults), TextAlignment.Right));
			row.Cells.Add(createCell(divider, ogp.Total_walk_time.ToString(_formatTimingResults), TextAlignment.Right));
			row.Cells.Add(createCell(divider, ogp.Ped_negative_end_gain.ToString(_formatTimingResults), TextAlignment.Right));
			row.Cells.Add(createCell(divider, ogp.Eff_green.ToString(_formatTimingResults), TextAlignment.Right));
		}

		/// <summary>
		/// Picks the divider variant of the base cell helpers when the row closes a movement.
		/// </summary>
		TableCell createCell(bool divider, string text, TextAlignment alignment)
		{
			if (divider)
			{
				return createDividerCell(text, alignment, enumSITableCellSuperscript.Superscript);
			}
			return createValueCell(text, alignment, enumSITableCellSuperscript.Superscript);
		}

		/// <summary>
		/// Overload that adds the divider choice to the base helper taking only key and alignment.
		/// </summary>
		TableCell createSuperscriptCell(bool divider, string key, TextAlignment alignment)
		{
			if (divider)
			{
				return createDividerSuperscriptCell(key, alignment);
			}
			return createSuperscriptCell(key, alignment);
		}

		TableCell createRightSuperscriptCell(bool divider, string key, string text, TextAlignment alignment)
		{
			if (divider)
			{
				return createDividerRightSuperscriptCell(key, text, alignment);
			}
			return createRightSuperscriptCell(key, text, alignment);
		}

		/// <summary>
		/// Only the first use of a key stores its resource text. For example, key 3 set by many
		/// rows still gives a single footnote entry.
		/// </summary>
		void addFootnote(SortedDictionary<string, string> fnDict, string key)
		{
			if (!fnDict.ContainsKey(key))
			{
				fnDict.Add(key, this.TryFindResource(string.Format("reportPedestrianAnalysisFootnote_{0}", key)) as string);
			}
		}
	}
}
