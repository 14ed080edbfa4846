/*
 * Builds a report section that lists gap-acceptance timing values for each opposed lane movement
 * of the site's output set, along with capacity-model notes and a footnote table. The document is
 * rebuilt when the report template fragment changes (only if a Site is set) or when the leg-order
 * option changes. A Site change moves the leg-order subscription from the old site to the new one.
 * CreateDocumentContent resets the footnote map, sets the capacity-model notes according to
 * footnote visibility, fills the movement table through PopulateGapAccMovTable, and then renders
 * the footnote map as rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
	public partial class SiteRouAnalysisGapAccMovFlowDoc : BaseSiteOutputFlowDocument
	{
		#region Initialisation

		/// <summary>
		/// Maps footnote keys to footnote text and is recreated on every build. It is ordered by
		/// string comparison, so "10" sorts before "2".
		/// </summary>
		private SortedDictionary<String, String> fnDict3;

		public SiteRouAnalysisGapAccMovFlowDoc()
		{
			InitializeComponent();
		}

		#endregion Initialisation

		#region Site property methods

		/// <summary>
		/// Removing the handler for the old value before adding it for the new one leaves one
		/// subscription when Site changes between two non-null values.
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

			// The build reads Site.ModelSetting when footnotes are visible, so it waits until a
			// Site exists.
			if(Site != null)
			{
				CreateDocumentContent();	
			}
		}

		#endregion Site property methods

		#region Event handlers

		/// <summary>
		/// Leg order feeds the sort in PopulateGapAccMovTable, so the whole document is rebuilt.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		#endregion Event handlers


		protected override void CreateDocumentContent()
		{
			fnDict3 = new SortedDictionary<String, String>();

			if (Outputset != null)
			{
				bool? FootnotesVisibile;

				// A template fragment's footnote setting takes priority; otherwise the standard
				// settings for report 117, fragment 11704, are used.
				if (UserRepTemplateReportFragment != null)
				{
					FootnotesVisibile = UserRepTemplateReportFragment.FootnotesVisible;
				}
				else
				{
					FootnotesVisibile =
						UserSettingsManager.StandardReportSettings
						.FirstOrDefault(s => s.ReportID == 117)
						.StandardReportFragmentSettings
						.FirstOrDefault(s => s.ReportFragmentID == 11704)
						.FootnotesVisible;
				}

				// When footnotes are hidden, all three model-note Runs are emptied, so no earlier
				// text survives a rebuild.
				if (!FootnotesVisibile.Value)
				{
					runCapacityModel.Text =  "";
					runRouCapacityModel3.Text = "";
					runGapAccCapacityModel.Text = "";
				}
				else
				{
					runCapacityModel.Text = TryFindResource("reportRouAnalysisRouBasicCapacityModel") as String;
					runRouCapacityModel3.Text = Site.ModelSetting.stringRouCapacityModel;

					// The gap-acceptance capacity note is added only for capacity model 0, and the
					// Run is cleared for any other model.
					runGapAccCapacityModel.Text = "";
					if (Site.ModelSetting.Rou_capacity_model == 0)
					{
						// The "\r\n" prefix starts the note on its own line. The {0} placeholder
						// in the resource text is filled from a key built on the capacity value;
						// for example, 1 gives "dialogtextAMSComboGapAcceptCapacity_1".
						runGapAccCapacityModel.Text = String.Format("\r\n" + TryFindResource("reportGapAcceptanceCapacity")?.ToString(), TryFindResource("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as String);
					}
				}

				PopulateGapAccMovTable();
			}

            // This runs even when Outputset is null; the map is then empty and the footnote table
            // ends up empty.
            tablerowgroupFootNote3.Rows.Clear();
            foreach (KeyValuePair<String, String> item in fnDict3)
            {
                TableRow newRow = new TableRow();

                newRow.Cells.Add(createFootNoteNumCell(item.Key));

                Paragraph fnParagraph6 = new Paragraph(new Run((item.Value)));
                fnParagraph6.TextAlignment = TextAlignment.Left;
                newRow.Cells.Add(new TableCell(fnParagraph6));

                tablerowgroupFootNote3.Rows.Add(newRow);
            }
        }

        private void PopulateGapAccMovTable()
        {
            tablerowgroupGapAccMov.Rows.Clear();

            // Legs come in the user's chosen order, starting leg and pairing, so the table follows
            // the report options.
            foreach (Output_leg outputleg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
            {
                // A leg with no approach lanes gets neither a header row nor movement rows.
                if (outputleg.SortedOutputApproachLanes.Count() >= 1)
                {
                    TableRow newHeaderRow = new TableRow();
                    newHeaderRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

                    Paragraph newPara = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name)));
                    newPara.Padding = new Thickness(0, 2, 0, 2);
                    TableCell body = new TableCell(newPara);
                    // The leg header spans every column, so it reads as a group title.
                    body.ColumnSpan = tableGapAccMov.Columns.Count;
                    newHeaderRow.Cells.Add(body);
                    tablerowgroupGapAccMov.Rows.Add(newHeaderRow);

                    foreach (Output_lane il in outputleg.SortedOutputApproachLanes)
                    {
                        // Only lane ODs with calculated results are kept, and only when their lane
                        // has an existing movement to a lane on the OD's destination leg.
                        foreach (Output_lane_od lane_od in il.Output_lane_ods
                            .Where(m => m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any(i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
                        {
                            // Only movements from this leg to that destination that are marked
                            // opposed get a row.
                            if (outputleg.Leg.SortedExistingMovVehODs.Any(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination && m.IsOpposed))
                            {
                                if (lane_od.Lane_output_type != 3)
                                {
                                    // Type 1 lanes on approaches with slip control type 4 are
                                    // listed only for turn-back movements; any other destination
                                    // is skipped by continue.
                                    if (lane_od.Lane_output_type == 1 && il.Lane.LaneApproach.Slip_control_type == 4)
                                    {
                                        if (outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Origin == outputleg.Orientation && m.Destination == lane_od.Destination).LocalDestination != enumSILocalTurns.Turn_Back)
                                        {
                                            continue;
                                        }
                                    }

                                    TableRow newRow = new TableRow();
                                    newRow.Cells.Add(createValueCell(String.Format(TryFindResource("enumLegOrientation_" + lane_od.Destination.ToString()) as String), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // The movement name comes from the first existing movement
                                    // with this destination, with no filter on origin.
                                    newRow.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(m => m.Destination == lane_od.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // Laneno is zero-based and is shown one-based, so 0 prints as
                                    // "1".
                                    newRow.Cells.Add(createValueCell((lane_od.Output_lane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                                    // Times are shown with two decimals, the ratio with three and
                                    // the delay with one; for example, 12.345 prints as "12.35".
                                    newRow.Cells.Add(createValueCell(lane_od.Gap_accept_cycle_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    newRow.Cells.Add(createValueCell(lane_od.Gap_accept_blocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    newRow.Cells.Add(createValueCell(lane_od.Gap_accept_unblocked_time.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    newRow.Cells.Add(createValueCell(lane_od.Unblocked_time_ratio.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
                                    newRow.Cells.Add(createValueCell(lane_od.Minimum_delay.ToString("F1"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

                                    tablerowgroupGapAccMov.Rows.Add(newRow);
                                }
                            }
                        }
                    }
                }
            }

            // Padding is applied after all rows are added, so every header and movement row gets
            // it.
            applyRowLeftRightPadding(tablerowgroupGapAccMov);
		}
	}
}
