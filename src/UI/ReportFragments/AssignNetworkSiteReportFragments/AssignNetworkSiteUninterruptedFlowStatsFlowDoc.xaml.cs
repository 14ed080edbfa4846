/*
 * Builds a report table of per-lane statistics for the lanes with continuous control on each
 * approach of a network site. CreateDocumentContent does all the work and runs again whenever the
 * report template fragment changes or, while a scheme is assigned, the leg-order setting changes.
 * It first sets the unit labels from the site's units. It then walks the legs in the
 * user-configured order, adding a full-width header row for each approach that has continuous
 * lanes, followed by one row per such lane. If no approach qualifies, a single message row is
 * shown and the footnotes stay cleared.
 */
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	public partial class AssignNetworkSiteUninterruptedFlowStatsFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		#region Private fields

		readonly string _NA = "This approach does not have any continuous lanes";

		#endregion

		#region Constructor

		public AssignNetworkSiteUninterruptedFlowStatsFlowDoc()
		{
			InitializeComponent();
		}

		#endregion

		#region Super-overrides

		/// <summary>
		/// The handler is taken off the static event before it is added again. Switching from one
		/// scheme to another therefore leaves exactly one subscription, and clearing the scheme
		/// removes it.
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.AssignSchemePropertyChanged(args);

			if (args.OldValue != null)
			{
				AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
			}

			if (args.NewValue != null)
			{
				AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
			}
		}

		/// <summary>
		/// The table is rebuilt because footnote visibility is read from the template fragment when
		/// one is set.
		/// </summary>
		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			CreateDocumentContent();
		}

		/// <summary>
		/// Redraws the document in response to changes in the *leg order* only.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
		{
			// This handler is attached to Options_LegOrder_Changed in AssignSchemePropertyChanged,
			// so despite its name it reacts to leg-order changes. The rebuild reads the current
			// leg order settings again.
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		/// <summary>
		/// Only the styling of the continuous-lane row and paragraph is refreshed here; the table
		/// content is left as it is.
		/// </summary>
		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);

			trContinuousLane.Background = GetSiteOutputOptionBrush();

			paraContinuousLane.Style = GetSiteOutputOptionParaStyle();

		}

		/// <summary>
		/// If there is no site output or no assigned scheme, the method returns before clearing
		/// anything, so the previously built rows remain visible.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			if (SiteOutput == null) return;

			if (AssignScheme == null) return;

			// set the units
			if (NetworkSite.Site.Units == (int)enumUnits.US)
			{
				// header fields
				runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
				runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_mi") as string;
				runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_mi") as string;
				runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_Ft") as string;
				runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_Ft") as string;
			}
			else
			{
				// header fields
				runUnintFlowStatsUnintSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
				runVehicleDensityUnit.Text = TryFindResource("unitstring_veh_km") as string;
				runPassengerCarDensityUnit.Text = TryFindResource("unitstring_pc_km") as string;
				runUnintFlowStatsSpacingUnit.Text = TryFindResource("unitstring_M") as string;
				runUnintFlowStatsVehLengthUnit.Text = TryFindResource("unitstring_M") as string;
			}

			// Clearing first keeps a rebuild from appending a second copy of every row.
			tablerowgroupContinuousLanePerformance.Rows.Clear();

			bool anyContinuousLanes = false;

			// The three user options decide the leg sequence and pairing, so rows follow the order
			// the user chose for reports.
			foreach (Output_leg approach in SiteOutput.SortedOutput_Legs_User_Settings(AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.LegOrderInReports, AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.StartingLegInReports,	AlroVex.SI.UI.Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports))
			{
				int count = 0;

				// Approaches with no lanes, or with no continuous lanes, are skipped, so no header
				// row appears without lane rows beneath it.
				if (approach.SortedOutputApproachLanes.Count() < 1) continue;

				if (!approach.SortedOutputApproachLanes.Any(l => l.Control_type == (int)enumLaneControlType.Continuous)) continue;

				anyContinuousLanes = true;

				// approach header row
				var approachRow = new TableRow();
				approachRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
				// The orientation text comes from a resource key built from the enum name. If that
				// resource is missing, TryFindResource returns null and string.Format renders it
				// as empty, leaving ": " plus the leg name.
				var approachPara = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + approach.Orientation.ToString()), approach.Leg.Name)));
				approachPara.Margin = new Thickness(5, 0, 0, 0);
				var approachCell = new TableCell(approachPara);
				approachCell.Padding = new Thickness(0, 3, 0, 3);
				// Spanning every column keeps the header row as wide as the table, even if columns
				// are added in XAML.
				approachCell.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
				approachRow.Cells.Add(approachCell);
				tablerowgroupContinuousLanePerformance.Rows.Add(approachRow);

				// Together with count, this total identifies the last continuous lane. For
				// example, with 3 continuous lanes among 5 lanes, the third continuous lane is
				// rendered with padded cells instead of superscript cells.
				int continuousLaneCount = approach.SortedOutputApproachLanes.Count(l => l.Control_type == (int)enumLaneControlType.Continuous);

				foreach (Output_lane output_Lane in approach.SortedOutputApproachLanes)
				{
					if (output_Lane.Control_type != (int)enumLaneControlType.Continuous) continue;

					count++;

					var row = new TableRow();
					Lane lane = output_Lane.Lane;

					// Laneno is zero-based, so Laneno 0 is labelled "Lane 1".
					string laneDesc = string.Format("Lane {0}", output_Lane.Laneno + 1);
					// For extended lanes, segment IDs A and B give "(A-B)", only A gives "(A-..)",
					// only B gives "(..-B)", and neither adds nothing. Normal lanes use Segment0,
					// and any other configuration uses Segment1.
					if (lane.Configuration == (int)enumLaneConfiguration.Extended)
					{
						if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
						{
							if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
								laneDesc += " (" + lane.Segment1.Display_id + "-" + lane.Segment2.Display_id + ")";
							else
								laneDesc += " (" + lane.Segment1.Display_id + "-..)";
						}
						else if (!string.IsNullOrEmpty(lane.Segment2.Display_id))
							laneDesc += " (..-" + lane.Segment2.Display_id + ")";
					}
					else if (lane.Configuration == (int)enumLaneConfiguration.Normal)
					{
						if (!string.IsNullOrEmpty(lane.Segment0.Display_id))
							laneDesc += " (" + lane.Segment0.Display_id + ")";
					}
					else if (!string.IsNullOrEmpty(lane.Segment1.Display_id))
						laneDesc += " (" + lane.Segment1.Display_id + ")";

					if (count == continuousLaneCount)
					{
						// last continuous lane of the approach
						row.Cells.Add(createValueCellWithPadding(laneDesc, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Deg_satn.ToString("F3")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Uninterrupted_speed.ToString("F1")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Uninterrupted_travel_delay.ToString("F1")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Headway.ToString("F2")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Spacing.ToString("F1")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Avg_veh_length.ToString("F1")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Occupancy_time.ToString("F2")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Space_time.ToString("F2")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Space_occupancy_ratio.ToString("F1")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Time_occupancy_ratio.ToString("F1")));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Density.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
						row.Cells.Add(createValueCellWithPadding(output_Lane.Density_pcu.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
						// The level-of-service text is looked up by a resource key built from the
						// enum name; if the key is missing, the cell text is null.
						row.Cells.Add(createValueCellWithPadding(TryFindResource($"enumLOS_Density_{output_Lane.LOS_density.ToString()}") as string, new Thickness(0, 0, 5, 0)));
					}
					else
					{
						row.Cells.Add(createValueCell(laneDesc, TextAlignment.Left, false, new Thickness(5, 0, 0, 0)));
						// On rows before the last, every numeric cell is flagged as superscript
						// except the two density columns and the level-of-service text.
						row.Cells.Add(createValueCell(output_Lane.Deg_satn.ToString("F3"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Uninterrupted_speed.ToString("F1"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Uninterrupted_travel_delay.ToString("F1"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Headway.ToString("F2"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Spacing.ToString("F1"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Avg_veh_length.ToString("F1"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Occupancy_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Space_time.ToString("F2"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Space_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Time_occupancy_ratio.ToString("F1"), enumSITableCellSuperscript.Superscript));
						row.Cells.Add(createValueCell(output_Lane.Density.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
						row.Cells.Add(createValueCell(output_Lane.Density_pcu.ToString("F1"), TextAlignment.Right, false, new Thickness(0)));
						row.Cells.Add(createValueCell(TryFindResource($"enumLOS_Density_{output_Lane.LOS_density.ToString()}") as string, new Thickness(0, 0, 5, 0)));
					}

					tablerowgroupContinuousLanePerformance.Rows.Add(row);
				}
			}

			// Footnotes are cleared before the no-lanes check so that an earlier build's footnotes
			// do not stay under the message row.
			tablerowgroupFootnote.Rows.Clear();

			if (!anyContinuousLanes)
			{
				var noLanesRow = new TableRow();
				var noLanesCell = new TableCell(new Paragraph(new Run("There are no Continuous Lanes at this Site.")));
				noLanesCell.Padding = new Thickness(5, 3, 0, 3);
				noLanesCell.ColumnSpan = tableContinuousLanePerformance.Columns.Count;
				noLanesRow.Foreground = Brushes.DarkBlue;
				noLanesRow.Cells.Add(noLanesCell);
				tablerowgroupContinuousLanePerformance.Rows.Add(noLanesRow);
				// Returning here skips the footnote section entirely when the table holds only the
				// message.
				return;
			}

			bool footnotesVisible;
			// A template fragment takes priority over the standard settings. Its nullable
			// FootnotesVisible must hold a value here, because .Value is read directly.
			if (UserRepTemplateReportFragment != null)
				footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
			else
				footnotesVisible = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 127).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12703).FootnotesVisible;

			tablerowgroupFootnote.Rows.Clear();
			if (footnotesVisible) PopulateFootnotes(tablerowgroupFootnote);
		}

		/// <summary>
		/// Adds one footnote row. It formats a resource string with Midblock_eff_det_zone_len from
		/// the site's first model settings entry and the foot or metre unit string that matches the
		/// site's units.
		/// </summary>
		protected void PopulateFootnotes(TableRowGroup rowgroup)
		{
			var r1 = new TableRow();
			var P1 = new Paragraph(new Run(string.Format(TryFindResource("reportQueueAnalysisFootnote_M1") as string, NetworkSite.Site.Site_modelsettings.FirstOrDefault().Midblock_eff_det_zone_len, NetworkSite.Site.Units == (int)enumUnits.US ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string)));
			P1.TextAlignment = TextAlignment.Left;
			r1.Cells.Add(new TableCell(P1));
			rowgroup.Rows.Add(r1);
		}


		#endregion
	}
}
