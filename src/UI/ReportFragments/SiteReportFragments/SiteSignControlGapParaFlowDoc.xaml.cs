/*
 * Builds a sign-control gap-acceptance parameter report inside a WPF FlowDocument. Each rebuild
 * keeps one of two XAML tables and removes the other from Blocks, depending on
 * Site.HasRunningMovementPeds; the kept table has pedestrian columns only when the site has
 * running-movement pedestrians. It then fills the model, unit and message runs, and walks the
 * output legs in the user's report order. Each leg gets a spanning header row, then one row per
 * opposed lane and destination pair. Footnote keys are collected in fnDict while rows are built
 * and written out afterwards in key order. Rebuilds happen when the template fragment changes
 * while a Site is set, and when the leg order setting changes while a site is attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;


namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments {

	/// <summary>
	/// Interaction logic for SiteSignControlGapParaFlowDoc.xaml
	/// </summary>
	// =========================================================================
	public partial class SiteSignControlGapParaFlowDoc : BaseSiteOutputFlowDocument {

		// -------------------------------------------------------------------------

		SortedDictionary<string, string> fnDict = null;

		// -------------------------------------------------------------------------

		public SiteSignControlGapParaFlowDoc ()
			: base () {

			// Loads the XAML that declares the named sections, tables, row groups and runs that
			// CreateDocumentContent fills and clears.
			InitializeComponent ();
		}

		// -------------------------------------------------------------------------

		protected override void SitePropertyChanged (DependencyPropertyChangedEventArgs args) {

			// The base class handles the site change first; only the settings subscription is
			// managed here.
			base.SitePropertyChanged (args);

			// The handler is removed when a previous site existed and added when a new one is set.
			// Swapping one site for another therefore leaves a single subscription, and clearing
			// the site leaves none.
			if (args.OldValue != null) {

				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
			}

			if (args.NewValue != null) {

				// A leg order change alters the order returned by SortedOutput_Legs_User_Settings,
				// so the document must be rebuilt.
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
			}
		}

		// -------------------------------------------------------------------------

		protected override void UserReportTemplateReportFragmentPropertyChanged (DependencyPropertyChangedEventArgs args) {

			// The base class stores the new template fragment first, so areFootnotesVisible reads
			// the new value during the rebuild.
			base.UserReportTemplateReportFragmentPropertyChanged (args);

			// CreateDocumentContent reads Site without a null check, so no rebuild is attempted
			// until a site is attached.
			if (Site != null) {

				CreateDocumentContent ();
			}
		}

		/// <summary>
		/// Handles the leg order change event from <see cref="UserSettingsManager"/>.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed (object sender, EventArgs e) {

			// Rebuilds everything, because legs are ordered only while rows are created.
			CreateDocumentContent ();
		}

		/// <summary>
		/// Handles a change of the standard report fragment settings.
		/// </summary>
		private void UserSettingsManager_StandardReportFragmentSettingsChanged (object sender, EventArgs e) {

			// Rebuilds the whole document, like the leg order handler.
			CreateDocumentContent ();
		}

		// -------------------------------------------------------------------------

		/// <summary>
		/// Creates the whole Document content; clears previous content and recreates it.
		/// </summary>
		protected override void CreateDocumentContent () {

			// A new dictionary on each rebuild keeps footnotes collected by an earlier build out
			// of this one.
			fnDict = new SortedDictionary<string, string> ();
			// Starts empty and may receive the calibration text and then the gap-parameter reset
			// text; it is written to the message run only when footnotes are visible.
			String footnotetext = "";

			//==========================================
			// 1. Gap Acceptance Parameters Tables

			if (Site.HasRunningMovementPeds) {

				// The pedestrian table is used here, so the plain section is dropped. The Contains
				// check lets later rebuilds pass once the section is already gone.
				if (Blocks.Contains (sectionSignControlGapAccParaTable)) {

					Blocks.Remove (sectionSignControlGapAccParaTable);
				}
				// Rows are cleared before refilling so a rebuild does not append to the previous
				// rows.
				tablerowgroupSignControlGapAccParawPed.Rows.Clear ();
				//
				if (!Site.IsAWS) {

					// The capacity model note is set only for sign-controlled sites that are not
					// AWS; the gap-acceptance capacity note below applies to every non-AWS site.
					if (Site.IsSignControlled) {

						// The same format resource is filled with one of two method names, chosen
						// by Site.Model.Is_UM_US_Model.
						string footnotemodel = "";
						// Text for TWSC or AWSC
						if (Site.Model.Is_UM_US_Model) {

							footnotemodel = String.Format ((this.TryFindResource ("reportSignControlCapacityModel") as string),
								(this.TryFindResource ("dialogtextAMSRoundaboutCapacityMethodAlternate_0") as string));
						} else {

							footnotemodel = String.Format ((this.TryFindResource ("reportSignControlCapacityModel") as string),
								(this.TryFindResource ("dialogtextAMSRoundaboutCapacityMethod_0") as string));
						}
						//
						if (areFootnotesVisible ()) {

							// When footnotes are hidden the run is blanked rather than left alone,
							// so text from an earlier build does not remain.
							runTWSCCapacityModelPed.Text = footnotemodel;
						} else {

							runTWSCCapacityModelPed.Text = "";
						}
					}
					//
					if (areFootnotesVisible ()) {

						// The method resource key takes the numeric setting as a suffix; for
						// example, a Gap_acceptance_capacity of 1 looks up
						// "dialogtextAMSComboGapAcceptCapacity_1". The leading "\r\n" starts the
						// text on a new line after the model note.
						runGapAccCapacityModelwPed.Text = String.Format ("\r\n" + this.TryFindResource ("reportGapAcceptanceCapacity")?.ToString (),
							this.TryFindResource ("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string);
					} else {

						runGapAccCapacityModelwPed.Text = "";
					}
				}
				//
				if (areFootnotesVisible ()) {

					// The unit text comes from the site's unit settings for the vehicle travel
					// distance item, so it follows the site's metric or imperial choice.
					runCriticalGapDistwPedUnit.Text = Site.GetNumericDataItemsUnitsString ("numericdataitem_approach_travel_distance_veh");
					runHVAdjustMessagewPed.Text = this.TryFindResource ("reportSignControlAnalysisHVAdjustMessage") as string;
					runHVAdjustPedMessagewPed.Text = this.TryFindResource ("reportSignControlAnalysisPedMessage") as string;
					//
					var sensitivityAnalysisText = "";
					// The sensitivity note appears only in a sensitivity analysis whose selected
					// parameter is demand flow scale. The scale is printed with one decimal; for
					// example, 2 gives "2.0".
					if (Outputset != null && Outputset.Analysis_method == (int)enumSIAnalysisMethod.SensitivityAnalysis
						&& Outputset.Site.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale) {

						string txt = this.TryFindResource ("reportRouAnalysisRouSensitivityAnalysisMessage") as string;
						sensitivityAnalysisText = String.Format (txt, Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString ("F1"));
					}
					(FindName ("runSensitivityAnalysisMessagewPed") as Run).Text = sensitivityAnalysisText;
					//
				} else {

					// Hidden footnotes blank all four runs, so their text from an earlier build
					// does not stay visible.
					runCriticalGapDistwPedUnit.Text = "";
					runHVAdjustMessagewPed.Text = "";
					runHVAdjustPedMessagewPed.Text = "";
					(FindName ("runSensitivityAnalysisMessagewPed") as Run).Text = "";
				}
				//
			} else {

				// This is the mirror case for a site without running pedestrians: the pedestrian
				// section is removed and the plain table's rows are cleared.
				if (Blocks.Contains (sectionSignControlGapAccParawPedTable)) {

					Blocks.Remove (sectionSignControlGapAccParawPedTable);
				}
				tablerowgroupSignControlGapAccPara.Rows.Clear ();
				//
				if (!Site.IsAWS) {

					if (Site.IsSignControlled) {

						string footnotemodel = "";
						// Text for TWSC or AWSC
						if (Site.Model.Is_UM_US_Model) {

							footnotemodel = String.Format ((this.TryFindResource ("reportSignControlCapacityModel") as string),
								(this.TryFindResource ("dialogtextAMSRoundaboutCapacityMethodAlternate_0") as string));
						} else {

							footnotemodel = String.Format ((this.TryFindResource ("reportSignControlCapacityModel") as string),
								(this.TryFindResource ("dialogtextAMSRoundaboutCapacityMethod_0") as string));
						}
						//
						if (areFootnotesVisible ()) {

							runTWSCCapacityModel.Text = footnotemodel;
						} else {

							runTWSCCapacityModel.Text = "";
						}
					}
					//
					if (areFootnotesVisible ()) {

						runGapAccCapacityModel.Text = String.Format ("\r\n" + this.TryFindResource ("reportGapAcceptanceCapacity")?.ToString (),
							this.TryFindResource ("dialogtextAMSComboGapAcceptCapacity_" + Site.ModelSetting.Gap_acceptance_capacity) as string);
					} else {

						runGapAccCapacityModel.Text = "";
					}
				}
				//
				if (areFootnotesVisible ()) {

					runCriticalGapDistUnit.Text = Site.GetNumericDataItemsUnitsString ("numericdataitem_approach_travel_distance_veh");
					runHVAdjustMessage.Text = this.TryFindResource ("reportSignControlAnalysisHVAdjustMessage") as string;
					runHVAdjustPedMessage.Text = this.TryFindResource ("reportSignControlAnalysisPedMessage") as string;
					//
					var sensitivityAnalysisText = "";
					if (Outputset != null && Outputset.Analysis_method == (int)enumSIAnalysisMethod.SensitivityAnalysis
						&& Outputset.Site.AnalysisData.SelectedSensitivityParameter == (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale) {

						sensitivityAnalysisText = String.Format (this.TryFindResource ("reportRouAnalysisRouSensitivityAnalysisMessage") as string,
							Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString ("F1"));
					}
					(FindName ("runSensitivityAnalysisMessage") as Run).Text = sensitivityAnalysisText;
					//
				} else {

					runCriticalGapDistUnit.Text = "";
					runHVAdjustMessage.Text = "";
					runHVAdjustPedMessage.Text = "";
					(FindName ("runSensitivityAnalysisMessage") as Run).Text = "";
				}
			}
			//
			if (Outputset != null && Outputset.TWSC_calib_adjusted == 1) {

				// The calibration text is placed first, and the reset notice may be appended after
				// it further down.
				footnotetext = this.TryFindResource ("reportSignControlAnalysisMessage_TWSCcalibAdj") as string;
			}
			//
			if (Outputset == null) {

				// Without an output set the method stops here. The tables stay empty because their
				// rows were already cleared, and the footnote table and message run are left
				// unchanged.
				return;
			}

			// Becomes true when any row has a nonzero critical gap or follow-up headway flag; it
			// adds the reset notice to the message.
			bool atLeastOneGapParaFlagged = false;

			// Leg order, starting leg and pairing come from the interface options, the same
			// settings whose change event triggers a rebuild.
			var sortedLegs = Outputset.SortedOutput_Legs_User_Settings (UserSettingsManager.Options_Interface.LegOrderInReports,
				UserSettingsManager.Options_Interface.StartingLegInReports,
				UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

			if (!Site.HasRunningMovementPeds) {

				// 1.1. Table - without ped
				foreach (var leg in sortedLegs) {

					// A leg without approach lanes adds nothing, not even its header row.
					if (leg.SortedOutputApproachLanes.Count () >= 1) {

						var legRow = new TableRow ();
						// Header rows use the alternate row background so each leg's rows are
						// visually grouped.
						legRow.Background = this.TryFindResource ("outputReportBrushTableRowAlternBackground") as Brush;
						// The text is the orientation resource, a colon and the leg name.
						var legParagraph = new Paragraph (new Run (String.Format ("{0}: {1}",
							this.TryFindResource ("enumLegOrientation_" + leg.Orientation.ToString ()), leg.Leg.Name))) {
							Padding = new Thickness (0, 2, 0, 2)
						};
						var legCell = new TableCell (legParagraph);
						// The column count comes from the XAML table, so the header spans the full
						// width even if columns are added there.
						int columnCount = tableSignControlGapAccPara.Columns.Count;
						legCell.ColumnSpan = columnCount;
						legRow.Cells.Add (legCell);
						tablerowgroupSignControlGapAccPara.Rows.Add (legRow);
						//
						if (!leg.Leg.SortedExistingMovVehODs.Any (i => i.IsOpposed)) {

							var messageRow = new TableRow ();
							var messageCell = new TableCell (createMessageCellTable (this.TryFindResource ("reportSignControlAnalysisNoOpposedMovsMessage") as string));
							messageCell.ColumnSpan = columnCount;
							messageCell.Style = this.TryFindResource ("outputReportStyleTableCellLeg") as Style;
							messageRow.Cells.Add (messageCell);
							messageRow.Foreground = Brushes.DarkBlue;
							tablerowgroupSignControlGapAccPara.Rows.Add (messageRow);
							continue;
						}

						#region Main Part

						// Lanes and, below, lane destinations are visited in sorted order, so rows
						// follow lane order and then destination order.
						foreach (var lane in leg.SortedOutputApproachLanes) {

							// A lane destination is kept only if it was calculated and the lane
							// has an existing movement whose destination lane lies on a leg with
							// that orientation.
							foreach (var lane_od in lane.Output_lane_ods
								.Where (m => (m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any (i => i.Exists && i.DestinationLane.Leg.Orientation == m.Destination)))
								.OrderBy (i => i.Destination)) {

								// Unopposed movements from this leg to this destination get no
								// row.
								if (!leg.Leg.SortedExistingMovVehODs.Any (i => lane_od.Destination == i.Destination && leg.Orientation == i.Origin && i.IsOpposed)) {

									continue;
								}

								// Cells are added strictly in the order of the XAML columns; each
								// branch below adds exactly one cell per column.
								var row = new TableRow ();
								//
								row.Cells.Add (createValueCell ((lane_od.Output_lane.Laneno + 1).ToString (), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								// The destination is shown through its orientation resource text.
								// Lane numbers above are shown one-based; for example, Laneno 0
								// prints "1".
								row.Cells.Add (createValueCell (String.Format ((this.TryFindResource ("enumLegOrientation_" + lane_od.Destination.ToString ()) as string)),
									TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								//
								string refFN = "";
								// for the foot note reference
								if (lane_od.Opposing_flow_flag == 1) {

									// Opposing flow flag 1 marks both the vehicle and the pcu
									// opposing flow with footnote 14. The same key is used in the
									// separate superscript cells after each value.
									refFN = "14";
									addFootnote (fnDict, "14");
								}
								//
								row.Cells.Add (createValueCell (leg.Leg.SortedExistingMovVehODs.FirstOrDefault (i => lane_od.Destination == i.Destination && leg.Orientation == i.Origin).ODMovName,
									TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								// The Any check above has already found a movement with this
								// origin and destination, so FirstOrDefault here and on the name
								// cell does not return null. "Y" marks a movement with the TWSC
								// adjustment applied.
								row.Cells.Add (createValueCell (leg.Leg.SortedExistingMovVehODs.FirstOrDefault (i => lane_od.Destination == i.Destination && leg.Orientation == i.Origin).Is_TWSC_adj_applied ? "Y" : "",
									TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								// Opposing flows are rounded to whole numbers with F0.
								row.Cells.Add (createValueCell (lane_od.Opposing_flow.ToString ("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								row.Cells.Add (createSuperscriptCell (refFN, TextAlignment.Left));
								row.Cells.Add (createValueCell (lane_od.Opposing_flow_pcu.ToString ("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								row.Cells.Add (createSuperscriptCell (refFN, TextAlignment.Left));
								//
								if (lane_od.Intrabunch_headway_flag == 1) {

									// Flag 1 attaches footnote 11 to the headway; otherwise a
									// two-space placeholder is passed in place of a key.
									row.Cells.Add (createRightSuperscriptCell ("11", lane_od.Intrabunch_headway.ToString ("F2"), TextAlignment.Right));
									addFootnote (fnDict, "11");
									//
								} else {

									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Intrabunch_headway.ToString ("F2"), TextAlignment.Right));
								}
								//
								if (lane_od.Proportion_bunched_flag == 1) {

									// Proportion bunched is printed with three decimals, for
									// example 0.45 as "0.450"; flag 1 attaches footnote 15.
									row.Cells.Add (createRightSuperscriptCell ("15", lane_od.Proportion_bunched.ToString ("F3"), TextAlignment.Right));
									addFootnote (fnDict, "15");
									//
								} else {

									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Proportion_bunched.ToString ("F3"), TextAlignment.Right));
								}

								// HVE Column
								row.Cells.Add (createValueCell (lane_od.HVE_for_entry.ToString ("F2"), enumSITableCellSuperscript.Superscript));

								// Main Gap Acceptance Columns
								if (lane_od.Crit_gap_flag == 1) {

									// Critical gap flag 1 maps to footnote 16 and flag 2 to
									// footnote 17; any other value gets the placeholder.
									row.Cells.Add (createRightSuperscriptCell ("16", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
									addFootnote (fnDict, "16");
									//
								} else if (lane_od.Crit_gap_flag == 2) {

									row.Cells.Add (createRightSuperscriptCell ("17", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
									addFootnote (fnDict, "17");
									//
								} else {

									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
								}
								//
								row.Cells.Add (createValueCell (lane_od.Critical_spacing.ToString ("F1"), enumSITableCellSuperscript.Superscript));
								//
								if (lane_od.Foll_up_hdwy_flag == 1) {
									//
									row.Cells.Add (createRightSuperscriptCell ("16", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
									// Follow-up headway uses the same mapping as critical gap:
									// flag 1 to 16 and flag 2 to 17.
									addFootnote (fnDict, "16");
									//
								} else if (lane_od.Foll_up_hdwy_flag == 2) {
									//
									row.Cells.Add (createRightSuperscriptCell ("17", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
									addFootnote (fnDict, "17");
									//
								} else {
									//
									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
								}
								//
								if (lane_od.Crit_gap_flag != 0 || lane_od.Foll_up_hdwy_flag != 0) {

									// After this flag check the last column gives follow-up
									// headway divided by critical gap to two decimals; for
									// example, 2.2 / 4.0 gives "0.55".
									atLeastOneGapParaFlagged = true;
								}
								//
								row.Cells.Add (createValueCell ((lane_od.Foll_up_hdwy / lane_od.Crit_gap).ToString ("F2"), enumSITableCellSuperscript.Superscript));
								//
								tablerowgroupSignControlGapAccPara.Rows.Add (row);
							}
						}

						#endregion
					}
				}

				// Padding is applied once, after all rows exist, so every added row gets it.
				applyRowLeftRightPadding (tablerowgroupSignControlGapAccPara);

				// 2. Footnotes
				if (!areFootnotesVisible ()) {

					// Hidden footnotes empty the footnote table and message run, and the method
					// returns before writing any collected keys.
					tablerowgroupFootNote.Rows.Clear ();
					runTWSCcalibAdjMessage.Text = "";
					return;
				}

				// Cleared before refilling so the rows from the earlier build are replaced.
				tablerowgroupFootNote.Rows.Clear ();

				// Rows come out in SortedDictionary key order, which is text order, not the order
				// keys were met; for example "11" comes before "14" even when 14 was added first.
				foreach (var kvp in fnDict) {

					var cell0 = createFootNoteNumCell (kvp.Key);
					// The footnote text is the resource string found by addFootnote for that key.
					var cell1 = new TableCell (new Paragraph (new Run (kvp.Value)) {
						TextAlignment = TextAlignment.Left
					});
					var row = new TableRow ();
					//
					row.Cells.Add (cell0);
					row.Cells.Add (cell1);
					tablerowgroupFootNote.Rows.Add (row);
				}

				// The reset notice is added when any gap parameter was flagged or the TWSC
				// calibration was adjusted.
				if (atLeastOneGapParaFlagged || Outputset.TWSC_calib_adjusted == 1) {

					// When the calibration text is already present, the notice goes on a new line
					// after it; otherwise it becomes the whole text.
					if (footnotetext.Equals ("")) {

						footnotetext += this.TryFindResource ("reportSignControlAnalysisMessage_GapAccParaReset") as string;
					} else {

						footnotetext = footnotetext + Environment.NewLine + this.TryFindResource ("reportSignControlAnalysisMessage_GapAccParaReset")?.ToString ();
					}
				}

				// In this table the run is always overwritten, so an empty text clears an earlier
				// message.
				runTWSCcalibAdjMessage.Text = footnotetext;

			} else {

				// 1.2. Table - with ped
				foreach (var leg in sortedLegs) {
					//
					if (leg.SortedOutputApproachLanes.Count () >= 1) {

						var legRow = new TableRow ();
						legRow.Background = this.TryFindResource ("outputReportBrushTableRowAlternBackground") as Brush;
						var legParagraph = new Paragraph (new Run (String.Format ("{0}: {1}",
							this.TryFindResource ("enumLegOrientation_" + leg.Orientation.ToString ()), leg.Leg.Name))) {
							Padding = new Thickness (0, 2, 0, 2)
						};
						var legCell = new TableCell (legParagraph);
						int columnCount = tableSignControlGapAccParawPed.Columns.Count;
						legCell.ColumnSpan = columnCount;
						legRow.Cells.Add (legCell);
						tablerowgroupSignControlGapAccParawPed.Rows.Add (legRow);
						//
						if (!leg.Leg.SortedExistingMovVehODs.Any (i => i.IsOpposed)) {

							var messageRow = new TableRow ();
							var messageCell = new TableCell (createMessageCellTable (this.TryFindResource ("reportSignControlAnalysisNoOpposedMovsMessage") as string));
							messageCell.ColumnSpan = columnCount;
							messageCell.Style = this.TryFindResource ("outputReportStyleTableCellLeg") as Style;
							messageRow.Cells.Add (messageCell);
							messageRow.Foreground = Brushes.DarkBlue;
							tablerowgroupSignControlGapAccParawPed.Rows.Add (messageRow);
							continue;
						}
						//
						foreach (var lane in leg.SortedOutputApproachLanes) {
							//
							foreach (var lane_od in lane.Output_lane_ods.Where (m => (m.Calc_exists && m.Output_lane.Lane.Lane_movements_as_SourceLane.Any (i => i.DestinationLane.Leg.Orientation == m.Destination))).OrderBy (i => i.Destination)) {

								// Only opposed movements from this leg to this destination produce
								// a row.
								if (!leg.Leg.SortedExistingMovVehODs.Any (i => lane_od.Destination == i.Destination && leg.Orientation == i.Origin && i.IsOpposed)) {

									continue;
								}

								var row = new TableRow ();
								//
								row.Cells.Add (createValueCell ((lane_od.Output_lane.Laneno + 1).ToString (), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								row.Cells.Add (createValueCell (String.Format ((this.TryFindResource ("enumLegOrientation_" + lane_od.Destination.ToString ()) as string)),
									TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								//
								string ped_refFN = "";
								// for the foot note reference
								if (lane_od.Opposing_flow_flag == 1) {

									ped_refFN = "14";
									addFootnote (fnDict, "14");
								}
								//
								row.Cells.Add (createValueCell (leg.Leg.SortedExistingMovVehODs.FirstOrDefault (i => lane_od.Destination == i.Destination && leg.Orientation == i.Origin).ODMovName,
									TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								// As in the plain table, the earlier Any check guarantees these
								// FirstOrDefault calls find a movement.
								row.Cells.Add (createValueCell ((leg.Leg.SortedExistingMovVehODs.FirstOrDefault (i => lane_od.Destination == i.Destination && leg.Orientation == i.Origin).Is_TWSC_adj_applied) ? "Y" : "",
									TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								row.Cells.Add (createValueCell (lane_od.Opposing_flow.ToString ("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								row.Cells.Add (createSuperscriptCell (ped_refFN, TextAlignment.Left));
								row.Cells.Add (createValueCell (lane_od.Opposing_flow_pcu.ToString ("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								row.Cells.Add (createSuperscriptCell (ped_refFN, TextAlignment.Left));
								//
								if (lane_od.Opposing_flow_ped_flag == 1) {

									// Pedestrian flag 1 replaces both the pedestrian factor and
									// the pedestrian flow with "*" and adds the "*" footnote.
									// Flags 0 and 2 show the values, and any other value adds
									// neither cell.
									row.Cells.Add (createNormalFlagCell ("*"));
									row.Cells.Add (createNormalFlagCell ("*"));
									addFootnote (fnDict, "*");
									//
								} else if (lane_od.Opposing_flow_ped_flag == 0 || lane_od.Opposing_flow_ped_flag == 2) {
									//
									row.Cells.Add (createValueCell (lane.Opposing_ped_factor.ToString ("F2"), enumSITableCellSuperscript.Superscript));
									// The factor comes from the lane, while the pedestrian flow
									// comes from the lane destination.
									row.Cells.Add (createValueCell (lane_od.Opposing_flow_ped.ToString ("F0"), enumSITableCellSuperscript.Superscript));
								}
								//
								row.Cells.Add (createValueCell ((lane_od.Opposing_flow_pcu + lane_od.Opposing_flow_ped).ToString ("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								// The total opposing column adds pcu and pedestrian flow; for
								// example, 300 + 45 prints "345". It shares the footnote 14 marker
								// with the flow cells.
								row.Cells.Add (createSuperscriptCell (ped_refFN, TextAlignment.Left));
								//
								if (lane_od.Intrabunch_headway_flag == 1) {

									row.Cells.Add (createRightSuperscriptCell ("11", lane_od.Intrabunch_headway.ToString ("F2"), TextAlignment.Right));
									addFootnote (fnDict, "11");
									//
								} else {

									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Intrabunch_headway.ToString ("F2"), TextAlignment.Right));
								}
								//
								if (lane_od.Proportion_bunched_flag == 1) {

									row.Cells.Add (createRightSuperscriptCell ("15", lane_od.Proportion_bunched.ToString ("F3"), TextAlignment.Right));
									addFootnote (fnDict, "15");
									//
								} else {

									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Proportion_bunched.ToString ("F3"), TextAlignment.Right));
								}

								// HVE Column
								row.Cells.Add (createValueCell (lane_od.HVE_for_entry.ToString ("F2"), enumSITableCellSuperscript.Superscript));

								// Main Gap Acceptance Columns
								if (lane_od.Crit_gap_flag == 1) {

									// Flag 2 picks footnote 17, or footnote 20 when the site type
									// is AWSC; flag 1 always gives 16.
									row.Cells.Add (createRightSuperscriptCell ("16", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
									addFootnote (fnDict, "16");
									//
								} else if (lane_od.Crit_gap_flag == 2) {
									//
									if (Site.Sitetype != enumSIIntersectionTypes.AWSC) {
										//
										row.Cells.Add (createRightSuperscriptCell ("17", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
										addFootnote (fnDict, "17");
										//
									} else {
										//
										row.Cells.Add (createRightSuperscriptCell ("20", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
										addFootnote (fnDict, "20");
									}
									//
								} else {

									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Crit_gap.ToString ("F2"), TextAlignment.Right));
								}
								//
								if (lane_od.Opposing_flow_ped_flag == 2) {

									// Pedestrian flag 2 shows "NA" in place of the critical
									// spacing value.
									row.Cells.Add (createValueCell ("NA", enumSITableCellSuperscript.Superscript));
								} else {

									row.Cells.Add (createValueCell (lane_od.Critical_spacing.ToString ("F1"), enumSITableCellSuperscript.Superscript));
								}
								//
								if (lane_od.Foll_up_hdwy_flag == 1) {
									//
									row.Cells.Add (createRightSuperscriptCell ("16", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
									// Follow-up headway uses the same 16, 17 or 20 choice as
									// critical gap.
									addFootnote (fnDict, "16");
									//
								} else if (lane_od.Foll_up_hdwy_flag == 2) {
									//
									if (Site.Sitetype != enumSIIntersectionTypes.AWSC) {
										//
										row.Cells.Add (createRightSuperscriptCell ("17", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
										addFootnote (fnDict, "17");
										//
									} else {
										//
										row.Cells.Add (createRightSuperscriptCell ("20", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
										addFootnote (fnDict, "20");
									}
									//
								} else {
									//
									row.Cells.Add (createRightSuperscriptCell ("  ", lane_od.Foll_up_hdwy.ToString ("F2"), TextAlignment.Right));
								}
								//
								if (lane_od.Crit_gap_flag != 0 || lane_od.Foll_up_hdwy_flag != 0) {

									// As in the plain table, any flagged gap parameter leads to
									// the reset notice.
									atLeastOneGapParaFlagged = true;
								}
								//
								row.Cells.Add (createValueCell ((lane_od.Foll_up_hdwy / lane_od.Crit_gap).ToString ("F2"), enumSITableCellSuperscript.Superscript));
								//
								tablerowgroupSignControlGapAccParawPed.Rows.Add (row);
							}
						}
					}
				}

				// Padding is applied after all pedestrian-table rows are added.
				applyRowLeftRightPadding (tablerowgroupSignControlGapAccParawPed);

				// 2. Footnotes
				if (!areFootnotesVisible ()) {

					// Hidden footnotes clear the pedestrian footnote rows and message, then
					// return.
					tablerowgroupFootNotewPed.Rows.Clear ();
					runTWSCcalibAdjMessagePed.Text = "";
					return;
				}

				tablerowgroupFootNotewPed.Rows.Clear ();

				// Footnote rows are written in key text order, as in the plain table.
				foreach (var kvp in fnDict) {

					var cell0 = createFootNoteNumCell (kvp.Key);
					var cell1 = new TableCell (new Paragraph (new Run (kvp.Value)) {
						TextAlignment = TextAlignment.Left
					});
					var row = new TableRow ();
					//
					row.Cells.Add (cell0);
					row.Cells.Add (cell1);
					tablerowgroupFootNotewPed.Rows.Add (row);
				}

				if (atLeastOneGapParaFlagged || Outputset.TWSC_calib_adjusted == 1) {

					if (footnotetext.Equals ("")) {

						footnotetext += this.TryFindResource ("reportSignControlAnalysisMessage_GapAccParaReset") as string;
					} else {

						footnotetext = footnotetext + Environment.NewLine + this.TryFindResource ("reportSignControlAnalysisMessage_GapAccParaReset")?.ToString ();
					}

					// In this table the run is written only when the reset condition holds;
					// otherwise it keeps its earlier text.
					runTWSCcalibAdjMessagePed.Text = footnotetext;
				}
			}
		}

		// -------------------------------------------------------------------------

		/// <summary>
		/// Returns whether footnotes are shown, taken from the user report template
		/// or, without a template, from the standard report settings.
		/// </summary>
		private bool areFootnotesVisible () {

			// A user template fragment, when present, decides on its own. Its nullable
			// FootnotesVisible is read through Value.
			if (UserRepTemplateReportFragment != null) {

				return UserRepTemplateReportFragment.FootnotesVisible.Value;
			}

			// Without a template, the setting comes from the standard report settings entry with
			// report ID 116 and fragment ID 11602.
			return UserSettingsManager.StandardReportSettings
				.FirstOrDefault (s => s.ReportID == 116).StandardReportFragmentSettings
				.FirstOrDefault (s => s.ReportFragmentID == 11602).FootnotesVisible;
		}

		/// <summary>
		/// Used to add a new footnote reference by adding an item to the foot note dictionary
		/// The item is then used as notation (e.g. ^7) and description (e.g.^7 Movements assumed to have unrestricted priority)
		/// in footnotes of the table
		/// </summary>
		private void
		 addFootnote (SortedDictionary<string, string> fnDict, string key) {
			// Only the first use of a key adds an entry; later uses from other rows are ignored,
			// so each footnote is listed once.
			if (!fnDict.ContainsKey (key)) {
				// Only key "13" takes the roundabout capacity model as a resource suffix; for
				// example, model 2 looks up "reportRoundaboutAnalysisFootnote_132". Other keys map
				// directly, so "16" looks up "reportRoundaboutAnalysisFootnote_16".
				if (key.Equals ("13")) {
					fnDict.Add (key, this.TryFindResource ($"reportRoundaboutAnalysisFootnote_{key}{Site.ModelSetting.Rou_capacity_model}") as string);
				} else
					fnDict.Add (key, this.TryFindResource ($"reportRoundaboutAnalysisFootnote_{key}") as string);
			}
		}

		/// <summary>
		/// Used for displaying warnings or information about the data in the table, formatted as a table.
		/// </summary>
		private Table createMessageCellTable (string str) {
			// The message is wrapped in a one-column nested table with a 5-unit bottom margin, so
			// it sits inside the spanning cell and keeps a gap before the next row.
			Table tbl = new Table {
				Margin = new Thickness (0, 0, 0, 5),
				Padding = new Thickness (0)
			};
			//
			TableColumn col = new TableColumn ();
			tbl.Columns.Add (col);
			//
			TableRowGroup rg = new TableRowGroup ();
			//
			{
				// A single row and cell hold the message paragraph.
				TableRow tr = new TableRow ();
				TableCell tc = new TableCell (new Paragraph (new Run (str)));
				tr.Cells.Add (tc);
				rg.Rows.Add (tr);
			}
			//
			tbl.RowGroups.Add (rg);
			//
			return tbl;
		}
	}
}
