/*
 * Builds the rows of a lane-change report table in a WPF flow document from the assigned scheme's
 * network output. Sites are walked in sorted order. Each site gets a label row, then its legs in
 * the user's report order. Each leg with an approach-connected leg gets a label row, rows for each
 * approach lane and its movement classes, and a leg total row. Footnote keys are gathered in a
 * sorted dictionary while rows are built. Afterwards the footnote and method-description sections
 * are filled or cleared, based on the user template fragment or else the standard report settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments {
	public partial class AssignNetworkSiteCCGLaneChangeFlowDoc : BaseNetworkCCGOutputFlowDocument {

		public AssignNetworkSiteCCGLaneChangeFlowDoc() {
			InitializeComponent();
		}

		/// <summary>
		/// Removing the handler before the base call and adding it after keeps a single
		/// subscription to Options_LegOrder_Changed when one scheme replaces another. Clearing the
		/// scheme to null leaves none.
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args) {
			if (args.OldValue != null) {
				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
			}

			base.AssignSchemePropertyChanged(args);

			if (args.NewValue != null) {
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
			}
		}

		/// <summary>
		/// Rebuilds every row so a changed leg order in user settings is reapplied to the report.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e) {
			CreateDocumentContent();
		}

		protected override void CreateDocumentContent() {
			if (AssignScheme == null || AssignScheme.NetworkOutput == null) {
				return;
			}

			// Keyed by footnote label, so each footnote is stored once and printed in key order.
			var footnotes = new SortedDictionary<string, string>();

			// The method runs again on each setting change, so old rows must be removed or every
			// leg would appear twice.
			tablerowgroupLaneChangesOutput.Rows.Clear();

			foreach (var networkSite in NetworkCCG.SortedNetworkSites) {

				var siteLabelRow = new TableRow();
				var siteLabelCell = createSiteNameCell(networkSite.Site);
				// Spanning the full column count lets the site label stretch across the whole
				// table.
				siteLabelCell.ColumnSpan = tableLaneChanges.Columns.Count;
				siteLabelCell.Padding = new Thickness(0, 3, 0, 3);
				siteLabelRow.Cells.Add(siteLabelCell);
				tablerowgroupLaneChangesOutput.Rows.Add(siteLabelRow);

				var line = networkSite.Site;
				// When a site has no output set, only its label row is written.
				var output = AssignScheme.GetNetworkSiteOutputset(networkSite);

				string str_na = TryFindResource("reportValueNAText") as string;

				if (output != null) {
					var legCount = 0;
					// Leg order, starting leg and leg pairing all come from the interface options,
					// so the rows follow the user's report preferences.
					var outputLegs = output.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports,
						UserSettingsManager.Options_Interface.PairLegsTogetherInReports);
					foreach (var outputleg in outputLegs) {
						// The network leg is matched to the output leg by orientation. Legs with
						// no approach-connected leg are skipped and are not counted.
						var connectingLeg = networkSite.NetworkLegs.FirstOrDefault(l => l.Leg.Orientation == outputleg.Leg.Orientation).ApproachConnectedLeg;
						if (connectingLeg == null) {
							continue;
						}

						// legCount counts only legs that are shown. The blank separator row
						// therefore goes between shown legs and never before the first one.
						legCount++;
						if (legCount > 1) {
							// Blank row between legs
							var blankRow = new TableRow();
							var blankCell = new TableCell();
							blankCell.ColumnSpan = tableLaneChanges.Columns.Count();
							blankRow.Cells.Add(blankCell);
							tablerowgroupLaneChangesOutput.Rows.Add(blankRow);
						}

						var tr = new TableRow();
						tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
						var legLabelCell = new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation.ToString()), outputleg.Leg.Name))));
						legLabelCell.Padding = new Thickness(0, 3, 0, 3);
						legLabelCell.ColumnSpan = tableLaneChanges.Columns.Count;
						tr.Cells.Add(legLabelCell);
						tablerowgroupLaneChangesOutput.Rows.Add(tr);

						var laneChangeTotal = 0.0f;

						// A leg with no approach lanes gets a message row instead of lane rows.
						// The continue also skips its leg total row.
						if (outputleg.SortedOutputApproachLanes.Count() < 1) {
							var row = new TableRow();
							var dummyCell = new TableCell(createMessageCellTable(TryFindResource("reportLaneChangesOneWayExitLegMsg") as string));
							dummyCell.ColumnSpan = legLabelCell.ColumnSpan;
							dummyCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
							row.Cells.Add(dummyCell);
							row.Foreground = Brushes.DarkBlue;
							tablerowgroupLaneChangesOutput.Rows.Add(row);
							continue;
						}

						var lanes = outputleg.SortedOutputApproachLanes;
						foreach (var laneEx in lanes) {
							var laneRow = new TableRow();
							laneRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
							// Laneno is zero-based, so it is shown plus one: Laneno 0 prints as
							// lane 1.
							var laneLabel = string.Format(TryFindResource("reportLaneSummaryLaneAndNum") as string, laneEx.Laneno + 1);
							// A short lane, or a merge lane whose short-lane flow was not moved,
							// gets a suffix. The same two conditions raise footnote 1 on the leg
							// total row.
							if (laneEx.Lane.IsShortLane) { // short lane
								laneLabel += TryFindResource("reportLaneChangesShortLane")?.ToString();
							}
							else if (laneEx.Lane.LaneConfiguration == enumSILaneConfigurations.Merge && !laneEx.Shortlane_flow_moved) {
								laneLabel += TryFindResource("reportLaneChangesSegmentLane")?.ToString();
							}
							var laneCell = createValueCell(laneLabel, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
							laneCell.ColumnSpan = tableLaneChanges.Columns.Count;
							laneCell.Padding = new Thickness(0, 0, 0, 3);
							laneRow.Cells.Add(laneCell);
							tablerowgroupLaneChangesOutput.Rows.Add(laneRow);

							// Movement class rows
							foreach (var outputlaneMC in laneEx.CurrentVersionOutputLaneMCs.Where(m => m.Calc_exists)) {
								var mcRow = new TableRow();
								// The first cell is the display id of the site's movement class
								// with the same MC_class.
								mcRow.Cells.Add(createValueCell(line.SortedMovementClasses.FirstOrDefault(c => c.MC_class == outputlaneMC.MC_class).Display_id_ForDisplay, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								if (laneEx.Is_nw_connected) {
									// A zero upstream flow prints as "-". In that case a zero net
									// inflow also prints as "-". The third cell is always the sum:
									// upstream 0 and inflow 120 give "-", "120", "120".
									if (outputlaneMC.Upstr_flow_after_exit_sl == 0) {
										mcRow.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
										mcRow.Cells.Add(createValueCell(outputlaneMC.Net_inflow_capconstr != 0 ? outputlaneMC.Net_inflow_capconstr.ToString("F0") : "-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									else {
										mcRow.Cells.Add(createValueCell(outputlaneMC.Upstr_flow_after_exit_sl.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
										mcRow.Cells.Add(createValueCell(outputlaneMC.Net_inflow_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									}
									mcRow.Cells.Add(createValueCell((outputlaneMC.Upstr_flow_after_exit_sl + outputlaneMC.Net_inflow_capconstr).ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}
								else { // flow not able to move into corridor
									// Flow from a lane that is not network connected cannot enter
									// the corridor, so both flow cells are dashes and the total is
									// 0.
									mcRow.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									mcRow.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
									mcRow.Cells.Add(createValueCell("0", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								}
								// Lane 0 has no neighbour on its left, and lane Num_entry_lanes -
								// 1 has none on its right, so those columns show "-". With 3 entry
								// lanes, lane index 2 shows "-" in both right columns. With 1
								// lane, all four columns are dashes.
								mcRow.Cells.Add(createValueCell(laneEx.Laneno != 0 ? outputlaneMC.Lane_change_to_left.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								mcRow.Cells.Add(createValueCell(laneEx.Laneno != outputleg.Num_entry_lanes - 1 ? outputlaneMC.Lane_change_to_right.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								mcRow.Cells.Add(createValueCell(laneEx.Laneno != 0 ? outputlaneMC.Lane_change_from_left.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								mcRow.Cells.Add(createValueCell(laneEx.Laneno != outputleg.Num_entry_lanes - 1 ? outputlaneMC.Lane_change_from_right.ToString("F0") : "-", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								// Two empty cells keep the flow total in the last column, lined up
								// with the lane total and leg total rows.
								mcRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
								mcRow.Cells.Add(createValueCell("", enumSITableCellSuperscript.Superscript));
								mcRow.Cells.Add(createValueCell(outputlaneMC.Flow_total_capconstr.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								tablerowgroupLaneChangesOutput.Rows.Add(mcRow);
							}

							// Lane total row
							var tr2 = new TableRow();
							// The lane total row has the same cell layout as the movement-class
							// rows but uses lane-level values.
							tr2.Cells.Add(createApproachCell("Total", TextAlignment.Left));
							if (laneEx.Is_nw_connected) {
								tr2.Cells.Add(createApproachCell(laneEx.Upstr_flow_after_exit_sl.ToString("F0"), TextAlignment.Right));
								tr2.Cells.Add(createApproachCell(laneEx.Net_inflow_capconstr.ToString("F0"), TextAlignment.Right));
								tr2.Cells.Add(createApproachCell((laneEx.Upstr_flow_after_exit_sl + laneEx.Net_inflow_capconstr).ToString("F0"), TextAlignment.Right));
								// Only the upstream flow of network-connected lanes is added up.
								// This sum fills the second cell of the leg total row.
								laneChangeTotal += laneEx.Upstr_flow_after_exit_sl;
							}
							else { // flow not able to move into corridor
								tr2.Cells.Add(createApproachCell("-", TextAlignment.Right));
								tr2.Cells.Add(createApproachCell("-", TextAlignment.Right));
								tr2.Cells.Add(createApproachCell("0", TextAlignment.Right));
							}
							tr2.Cells.Add(createApproachCell(laneEx.Laneno != 0 ? laneEx.Lane_change_to_left.ToString("F0") : "-", TextAlignment.Center));
							tr2.Cells.Add(createApproachCell(laneEx.Laneno != outputleg.Num_entry_lanes - 1 ? laneEx.Lane_change_to_right.ToString("F0") : "-", TextAlignment.Center));
							tr2.Cells.Add(createApproachCell(laneEx.Laneno != 0 ? laneEx.Lane_change_from_left.ToString("F0") : "-", TextAlignment.Center));
							tr2.Cells.Add(createApproachCell(laneEx.Laneno != outputleg.Num_entry_lanes - 1 ? laneEx.Lane_change_from_right.ToString("F0") : "-", TextAlignment.Center));
							tr2.Cells.Add(createApproachCell(""));
							tr2.Cells.Add(createApproachCell(""));
							tr2.Cells.Add(createApproachCell(laneEx.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
							tablerowgroupLaneChangesOutput.Rows.Add(tr2);
						}

						// Leg total row
						tr = new TableRow();
						tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
						var cellLegLabel = createIntersectionCell(TryFindResource("reportLaneSummaryApproach") as string, TextAlignment.Left);
						// A span of 1 keeps the label in the first column, so the following values
						// line up under the lane columns.
						cellLegLabel.ColumnSpan = 1;
						tr.Cells.Add(cellLegLabel);
						tr.Cells.Add(createIntersectionCell(laneChangeTotal.ToString("F0"), TextAlignment.Right));
						// The leg row shows the summed upstream flow, the leg's net inflow and
						// their sum: for example 300 + 150 prints 450.
						var upstrFlow = outputleg.Net_inflow_capconstr;
						tr.Cells.Add(createIntersectionCell(upstrFlow.ToString("F0"), TextAlignment.Right));
						tr.Cells.Add(createIntersectionCell((laneChangeTotal + upstrFlow).ToString("F0"), TextAlignment.Right));
						tr.Cells.Add(createIntersectionCell(""));
						tr.Cells.Add(createIntersectionCell(""));
						tr.Cells.Add(createIntersectionCell(""));
						tr.Cells.Add(createIntersectionCell(""));
						// Four empty cells sit under the lane-change columns. The leg's total lane
						// changes fill the next cell, and a zero total prints as "-".
						tr.Cells.Add(createIntersectionCell(outputleg.Total_lane_changes != 0 ? outputleg.Total_lane_changes.ToString("F0") : "-", TextAlignment.Right));

						string legLabel = "";
						// If any lane of the leg meets either suffix condition, the leg is marked
						// with superscript "1" and footnote 1 is recorded. The dictionary stores
						// it only once for the whole report.
						if (outputleg.SortedOutputApproachLanes.Any(ol => ol.Lane.IsShortLane || (ol.Lane.LaneConfiguration == enumSILaneConfigurations.Merge && !ol.Shortlane_flow_moved))) {
							legLabel = "1";
							addFootnote(footnotes, legLabel);
						}

						tr.Cells.Add(createIntersectionSuperscriptCell(legLabel));
						tr.Cells.Add(createIntersectionCell(outputleg.Flow_total_capconstr.ToString("F0"), TextAlignment.Right));
						tablerowgroupLaneChangesOutput.Rows.Add(tr);

					} // OutputLeg foreach
				}
			}

			// Padding is applied once, after every row exists, so the rows added above are all
			// covered.
			applyRowLeftRightPadding(tablerowgroupLaneChangesOutput);

			// Without a user template, the footnote flag comes from the standard settings entry
			// with report id 120 and fragment id 12001.
			if (UserRepTemplateReportFragment == null) {
				if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 120).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 12001).FootnotesVisible) {
					rowgroupLOSMethodDescrip.Rows.Clear();
					tablerowgroupFootnote.Rows.Clear();
					generateReportDescription();
					PopulateFootnotes(tablerowgroupFootnote, footnotes);
				}
				else {
					rowgroupLOSMethodDescrip.Rows.Clear();
					tablerowgroupFootnote.Rows.Clear();
				}
			}
			else if (UserRepTemplateReportFragment.FootnotesVisible == true) {
				// The method-description rows are not cleared here because
				// generateReportDescription clears them itself.
				tablerowgroupFootnote.Rows.Clear();
				generateReportDescription();
				PopulateFootnotes(tablerowgroupFootnote, footnotes);
			}
			else {
				rowgroupLOSMethodDescrip.Rows.Clear();
				tablerowgroupFootnote.Rows.Clear();
			}
		}

		private void generateReportDescription() {
			// Clearing first keeps repeated calls from stacking duplicate notes.
			rowgroupLOSMethodDescrip.Rows.Clear();
			ReportCommon.AddRowLaneChangesNote(rowgroupLOSMethodDescrip);
		}

		/// <summary>
		/// The footnote text is looked up only the first time a key is seen. Key "1" reads resource
		/// "reportLaneChangesFootnote_1".
		/// </summary>
		private void addFootnote(SortedDictionary<string, string> fnDict, string key) {
			if (!fnDict.ContainsKey(key)) {
				fnDict.Add(key, TryFindResource($"reportLaneChangesFootnote_{key}") as string);
			}
		}

		/// <summary>
		/// Wraps the message in a one-column nested table with a bottom margin of 5, so it can
		/// serve as the content of a full-width cell.
		/// </summary>
		private Table createMessageCellTable(string str) {
			var t = new Table();
			t.Margin = new Thickness(0, 0, 0, 5);
			t.Padding = new Thickness(0);
			var colEx = new TableColumn();
			t.Columns.Add(colEx);
			var trgEx = new TableRowGroup();
			var trEx = new TableRow();
			var tcEx = new TableCell(new Paragraph(new Run(str)));
			trEx.Cells.Add(tcEx);
			trgEx.Rows.Add(trEx);
			t.RowGroups.Add(trgEx);
			return t;
		}
	}
}
