/*
 * Builds a report fragment that lists the circulating lane flow rates of each output leg, with a
 * caption and footnotes naming the capacity model in use. A change of site, report template or
 * leg-order setting all lead into CreateDocumentContent, which rebuilds everything from scratch.
 * That method first works out the caption texts from the site's model settings and the footnote
 * visibility flags. It then writes one row per circulating lane plus a totals row for each leg, in
 * the user's leg order. Last, it turns the footnotes gathered in fnDict1 into rows, and
 * canWriteFootnotes decides whether captions and footnotes survive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
	/// <summary>
	/// Interaction logic for SiteRouAnalysisCircLaneFlowDoc.xaml
	/// </summary>
	public partial class SiteRouAnalysisCircLaneFlowDoc : BaseSiteOutputFlowDocument
	{
		/// <summary>
		/// Maps a footnote number to its text. The default string ordering would put "10" before
		/// "7", so the final loop sorts the entries again before writing them.
		/// </summary>
		SortedDictionary<string, string> fnDict1 = new SortedDictionary<string, string>();
		/// <summary>
		/// Starts false and keeps its last value between rebuilds, because it is only reassigned
		/// when the outer guard of CreateDocumentContent passes.
		/// </summary>
		bool canWriteFootnotes;

		public SiteRouAnalysisCircLaneFlowDoc()
		{
			InitializeComponent();
		}

		#region UserSettingsManager Event Handlers

		/// <summary>
		/// The handler is taken off when the old site goes and put on when a new one arrives, so
		/// replacing the site never leaves it attached twice. A leg-order change then rebuilds the
		/// document through the handler below.
		/// </summary>
		protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SitePropertyChanged(args);

			if (args.OldValue != null)
			{
				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
			}

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
			}
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			// CreateDocumentContent reads Site.ModelSetting and Site.Model throughout, so a
			// template change is only acted on once a site is present.
			if (Site != null)
			{
				CreateDocumentContent();
			}
		}

		private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		#endregion


		#region Utility functions

		protected override void CreateDocumentContent()
		{
			// Nothing is rebuilt unless the output set has at least one leg in the user-selected
			// order. The same ordering call is made again for the row loop below.
			if (Outputset != null && Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports ).Any())
			{
				// A fresh dictionary and empty lane rows on each pass keep rows and footnotes from
				// a previous build from piling up.
				fnDict1 = new SortedDictionary<string, string>();
				tablerowgroupCirLaneFlowRates.Rows.Clear();


				// Looks up the standard settings entry for this fragment by its report and
				// fragment IDs, and reads its footnote flag as the starting value for
				// canWriteFootnotes.
				AlroVex.SI.UI.UserSettings.StandardReportFragmentSetting reportfragment= UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 117).FirstOrDefault().StandardReportFragmentSettings.Where(s => s.ReportFragmentID == 11703).FirstOrDefault();
				canWriteFootnotes = reportfragment.FootnotesVisible;

				//Set footnote visibility is the footnote content visibility set to false
				if (!canWriteFootnotes)
				{
					tablerowgroupFootNote1.Rows.Clear();
				}

				// Model used for Capacity estimation (RoU)
				if (Equals(UserRepTemplateReportFragment, null))
				{
					// Model 0 and the non-US branch of model 1 set both captions. Model 2 sets
					// only the detail caption, and only for the US model, so runCapacityModel is
					// not assigned here for model 2.
					if (Site.ModelSetting.Rou_capacity_model == 0)
					{
						runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
						runRouCapacityModel1.Text =
							TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
					}
					else if (Site.ModelSetting.Rou_capacity_model == 1)
					{
						if (Equals(Site.Model.Is_UM_US_Model, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2x") as string;
						}
						else
						{
							runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
						}
					}
					else if (Site.ModelSetting.Rou_capacity_model == 2)
					{
						if (Equals(Site.Model.Is_UM_US_Model, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2") as string;
						}
					}
				}

				// User report template
				else
				{
					if (Site.ModelSetting.Rou_capacity_model == 0)
					{
						runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
						runRouCapacityModel1.Text =
							TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
					}
					else if (Site.ModelSetting.Rou_capacity_model == 1)
					{
						if (Equals(Site.Model.Is_UM_US_Model, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2x") as string;
						}
						else
						{
							runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
						}
					}
					else if (Site.ModelSetting.Rou_capacity_model == 2)
					{
						if (Equals(Site.Model.Is_UM_US_Model, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2") as string;
						}
					}

					// Removes the footnote row if footnotes are hidden in the user report template
					if (Equals(UserRepTemplateReportFragment.FootnotesVisible, false))
					{
						tablerowgroupFootNote1.Rows.Clear();
						canWriteFootnotes = false;
						runCapacityModel.Text = "";
						runRouCapacityModel1.Text = "";
						runGapAccCapacityModel.Text = "";
					}
				}

				// This block runs after both template branches and overwrites runRouCapacityModel1
				// for models 0 to 2. When the template hides footnotes, canWriteFootnotes is false
				// and the texts are cleared again below.
				if (Site.ModelSetting.Rou_capacity_model == 1 ||
				    Site.ModelSetting.Rou_capacity_model == 2)
				{
					if (Equals(Site.ModelSetting.Is_hcm6_extended_applied, true))
					{
						runRouCapacityModel1.Text =
							TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel1HCM") as string;
					}
					else
					{
						runRouCapacityModel1.Text =
							TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel1") as string;
					}
				}
				else if (Site.ModelSetting.Rou_capacity_model == 0)
				{
					if (Equals(Site.ModelSetting.Is_hcm6_extended_applied, true))
					{
						runRouCapacityModel1.Text =
							TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0HCM") as string;
						runCapacityModel.Text =
							TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
					}
					else
					{
						runRouCapacityModel1.Text =
							TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
						runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as string;
					}
				}
				// This block runs last, so for the US model it decides the detail caption. Trace:
				// model 1, US model, HCM extension on: the template branch sets capmodel2x, the
				// block above changes it to capmodel1HCM, and this block ends with capmodel2xHCM.
				// For other models the block above wins.
				if (Equals(Site.Model.Is_UM_US_Model, true))
				{
					if (Site.ModelSetting.Rou_capacity_model == 2)
					{
						if (Equals(Site.ModelSetting.Is_hcm6_extended_applied, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2xHCM") as string;
						}
						else
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2x") as string;
						}
					}
					else if (Site.ModelSetting.Rou_capacity_model == 1)
					{
						if (Equals(Site.ModelSetting.Is_hcm6_extended_applied, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2xHCM") as string;
						}
						else
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel2x") as string;
						}
					}
					else if (Site.ModelSetting.Rou_capacity_model == 0)
					{
						if (Equals(Site.ModelSetting.Is_hcm6_extended_applied, true))
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0HCM") as string;
						}
						else
						{
							runRouCapacityModel1.Text =
								TryFindResource("reportRouAnalysisRouCircLaneFlowRates_capmodel0") as string;
						}
					}
				}

				// The gap-acceptance line appears only when footnotes may be written, the site
				// uses the US model and the capacity model is 0 or 1. In every other case it is
				// blanked.
				if (Equals(UserRepTemplateReportFragment, null))
				{
					if (canWriteFootnotes)
					{
						if (Site.Model.Is_UM_US_Model)
						{
							if (Site.ModelSetting.Rou_capacity_model == 0 ||
							    Site.ModelSetting.Rou_capacity_model == 1)
							{
								// The format string starts with a line break, so the text begins
								// on a new line. The option label comes from a resource key built
								// from the setting's value, for example a value of 1 looks up
								// "dialogtextAMSComboGapAcceptCapacity_1".
								runGapAccCapacityModel.Text = string.Format("\r\n" +
								                                            TryFindResource("reportGapAcceptanceCapacity"),
									TryFindResource("dialogtextAMSComboGapAcceptCapacity_" +
									                Site.ModelSetting.Gap_acceptance_capacity) as string);
							}
							else
							{
								runGapAccCapacityModel.Text = "";
							}
						}
						else
						{
							runGapAccCapacityModel.Text = "";
						}
					}
					else
					{
						runGapAccCapacityModel.Text = "";
					}
				}
				else
				{
					// The same rule as the branch above, but the switch is the template fragment's
					// own footnote flag.
					if (UserRepTemplateReportFragment.FootnotesVisible.Value)
					{
						if (Site.Model.Is_UM_US_Model)
						{
							if (Site.ModelSetting.Rou_capacity_model == 0 ||
									    Site.ModelSetting.Rou_capacity_model == 1)
							{
								runGapAccCapacityModel.Text = string.Format("\r\n" +
								                                            TryFindResource("reportGapAcceptanceCapacity"),
									TryFindResource("dialogtextAMSComboGapAcceptCapacity_" +
									                Site.ModelSetting.Gap_acceptance_capacity) as string);
							}
							else
							{
								runGapAccCapacityModel.Text = "";
							}
						}
						else
						{
							runGapAccCapacityModel.Text = "";
						}
					}
					else
					{
						runGapAccCapacityModel.Text = "";
					}
				}


				// Legs follow the user's order, start leg and pairing options. Lanes within each
				// leg are sorted by lane number.
				foreach (Output_leg output_leg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
				{
					foreach (Output_circulating_lane circulating_lane in output_leg.Output_circulating_lanes.OrderBy(l => l.Laneno))
					{
						// Lane rows are written only for legs that have at least one approach
						// lane. The totals row below is added for every leg either way.
						if (output_leg.SortedOutputApproachLanes.Count() >= 1)
						{
							TableRow tablerowLaneFlowRates = new TableRow();

							// Lane numbers are zero-based in the data, so lane 0 is shown as lane
							// 1 through the format resource.
							string laneText = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, circulating_lane.Laneno + 1);
							tablerowLaneFlowRates.Cells.Add(createValueCell(laneText, TextAlignment.Left,enumSITableCellSuperscript.Superscript));
							// Vehicle and pcu flows are rounded to whole numbers ("F0") and the
							// percentage to one decimal ("F1"), so a value of 12.46 shows as 12.5.
							tablerowLaneFlowRates.Cells.Add(createValueCell(circulating_lane.Roucircf_veh.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
							tablerowLaneFlowRates.Cells.Add(createValueCell(circulating_lane.Roucircf_pcu.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
							tablerowLaneFlowRates.Cells.Add(createValueCell(circulating_lane.Roucircf_percent.ToString("F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
							tablerowgroupCirLaneFlowRates.Rows.Add(tablerowLaneFlowRates);
						}
					}

					// The totals row has the same four columns as the lane rows: label, leg
					// circulating flow in vehicles, the same in pcu, and an empty percentage cell.
					TableRow tablerowLaneFlowRatesApproachTotals = new TableRow();
					TableCell approachTotalCell = createApproachCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left); approachTotalCell.ColumnSpan = 1;
					tablerowLaneFlowRatesApproachTotals.Cells.Add(approachTotalCell);
					TableCell approachTotalCell1 = createApproachCell(output_leg.Circulating_flow.ToString("F0"));
					tablerowLaneFlowRatesApproachTotals.Cells.Add(approachTotalCell1);
					TableCell approachTotalCell2 = createApproachCell(output_leg.Circulating_flow_pcu.ToString("F0"));
					tablerowLaneFlowRatesApproachTotals.Cells.Add(approachTotalCell2);
					TableCell approachTotalCell3 = createApproachCell("");
					tablerowLaneFlowRatesApproachTotals.Cells.Add(approachTotalCell3);
					tablerowgroupCirLaneFlowRates.Rows.Add(tablerowLaneFlowRatesApproachTotals);

				}

				//This must be the last line to make it recognize the transformation
				applyRowLeftRightPadding(tablerowgroupCirLaneFlowRates);
 			}
			// This runs even when the outer guard failed. In that case canWriteFootnotes and
			// fnDict1 still hold the values from the previous build.
			if (canWriteFootnotes)
			{
				if (Site.Model.Is_UM_US_Model)
				{
					// Footnotes are added only for the US model. With the HCM extension on, models
					// 1 and 2 add footnote 7 and model 0 adds footnote 8. Without it, models 1 and
					// 2 add footnote 7 and model 0 adds none.
					if (Site.ModelSetting.Is_hcm6_extended_applied)
					{
						if ((Site.ModelSetting.Rou_capacity_model == 1) ||
						    (Site.ModelSetting.Rou_capacity_model == 2))
						{
							// The indexer replaces an existing entry, so when the guard fails and
							// the old dictionary is reused, setting "7" or "8" again is safe.
							fnDict1["7"] = TryFindResource("reportRouAnalysis2Mod76HCM") as string;
						}
						else if (Equals (Site.ModelSetting.Rou_capacity_model , 0))
						{
							fnDict1["8"] = TryFindResource("reportRouAnalysis2Orig7HCM") as string;
						}
					}
					else
					{
						if ((Site.ModelSetting.Rou_capacity_model == 1) ||
						    (Site.ModelSetting.Rou_capacity_model == 2))
						{
							fnDict1["7"] = TryFindResource("reportRouAnalysis2Mod7") as string;
						}

					}
				}
			}
			else
			{
				// When footnotes are off, all three caption texts are cleared. This also wipes the
				// detail caption set for model 0 to 2 further up.
				runCapacityModel.Text = "";
				runRouCapacityModel1.Text = "";
				runGapAccCapacityModel.Text = "";
			}

			// Footnote rows are always rebuilt from the dictionary, so the earlier clears only
			// matter when the dictionary is empty.
			tablerowgroupFootNote1.Rows.Clear();
			// OrderBy is stable, so sorting by key and then by key length gives numeric order for
			// number-like keys: "10", "7", "8" come out as "7", "8", "10".
			foreach (KeyValuePair<string, string> i in
				fnDict1.OrderBy(i => i.Key).OrderBy(i => i.Key.Length))
			{
				TableRow row = new TableRow();
				// Each footnote row has a number cell and a left-aligned text cell holding the
				// footnote text.
				row.Cells.Add(createFootNoteNumCell(i.Key));
				Paragraph p = new Paragraph(new Run(i.Value));
				p.TextAlignment = TextAlignment.Left;
				row.Cells.Add(new TableCell(p));
				tablerowgroupFootNote1.Rows.Add(row);
			}
		}

		#endregion

	}
}
