/*
 * Builds a report table of pedestrian effects at roundabout entries, with one header row per leg
 * and one row per calculated lane destination. The table is built from the site output and the
 * leg-order options the user has chosen. It is rebuilt whenever the leg-order option changes,
 * using a subscription that follows the assigned network. If the site has nothing to show, the
 * whole section is dropped from the document.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
	public partial class AssignNetworkSitePedestrianRoundaboutEffectsFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		public AssignNetworkSitePedestrianRoundaboutEffectsFlowDoc() => InitializeComponent();

		/// <summary>
		/// The old network's subscription is removed before the base runs and the new one is added
		/// after, so switching networks does not stack handlers.
		/// </summary>
		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
			}

			base.NetworkPropertyChanged(args);

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
			}
		}

		/// <summary>
		/// Row order follows the leg-order setting, so the whole table is rebuilt rather than
		/// reordered.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		protected override void CreateDocumentContent()
		{
			TryFindResource("reportValueNAText");
			var dictLaneTurns = new SortedDictionary<string, string>();

			// The section is removed if the site is not a roundabout, has no running pedestrian
			// movements or no output, or no leg has a first-stage pedestrian movement; nothing in
			// this method adds it back.
			if (!NetworkSite.Site.IsRoundabout || !NetworkSite.Site.HasRunningMovementPeds || SiteOutput == null || !SiteOutput.Output_legs.Any(ol => ol.Leg.MovementPedStage1.Exists))
			{
				Blocks.Remove(sectionPedestrian);
				return;
			}

			// Legs come in the user's report order, starting leg and pairing choice.
			var legsSorted = SiteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports);

			// The rows are cleared so that a rebuild does not append a second copy.
			tablerowgroupPeds.Rows.Clear();

			foreach (var outputleg in legsSorted)
			{
				// A leg with no approach lanes or no existing pedestrian movements gets no header
				// row.
				if (outputleg.SortedOutputApproachLanes.Count() < 1)
					continue;

				if (!outputleg.Leg.SortedExistingMovementPeds.Any())
					continue;

				if (outputleg.Leg.MovementPedStage1.Exists)
				{
					// The header spans every column and reads as the localized orientation, a
					// colon, then the leg name.
					var tableRow = new TableRow();
					tableRow.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
					tableRow.Cells.Add(new TableCell(new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + outputleg.Orientation), outputleg.Leg.Name))) { Padding = new Thickness(0, 2, 0, 2) }) { ColumnSpan = tablePedestrianRoundaboutEffects.Columns.Count });
					tablerowgroupPeds.Rows.Add(tableRow);

					// Both lookups pick the stage-0 staged crossing starting at this leg, so their
					// values repeat on every lane row of the leg.
					var movPed = SiteOutput.Site.SortedMovementPeds.FirstOrDefault(o => o.OriginLeg == outputleg.Leg && o.IsStagedCrossing && o.Stage_no == 0);
					var outMov = SiteOutput.CurrentVersionOutputMovementPeds.FirstOrDefault(o => o.Movement_ped.OriginLeg == outputleg.Leg && o.Movement_ped.IsStagedCrossing && o.Movement_ped.Stage_no == 0);

					var outputLanes = outputleg.SortedOutputApproachLanes.OrderBy(l => l.Laneno);

					foreach (var outputLane in outputLanes)
					{
						foreach (var outputLaneOD in outputLane.Output_lane_ods)
						{
							if (outputLaneOD.Calc_exists)
							{
								TableRow newRow = new TableRow();
								// Lane numbers are shown one-based, so Laneno 0 prints as "1".
								newRow.Cells.Add(createValueCell((outputLane.Laneno + 1).ToString(), TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								// The movement name comes from the leg's existing vehicle OD with
								// the same destination.
								newRow.Cells.Add(createValueCell(outputleg.Leg.SortedExistingMovVehODs.FirstOrDefault(i => i.Destination == outputLaneOD.Destination).ODMovName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
								newRow.Cells.Add(createValueCell(outMov.Demand_flow_total.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								newRow.Cells.Add(createValueCell(outMov.Demand_flow_total_adj.ToString("F0"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
								newRow.Cells.Add(createValueCell(movPed.Opposing_ped_factor.ToString("F2"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								newRow.Cells.Add(createValueCell(outputLaneOD.Opposing_flow.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								newRow.Cells.Add(createValueCell(outputLaneOD.Opposing_flow_pcu.ToString("F0"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								// Flows print as whole numbers and factors to two or three
								// decimals, so an adjustment factor of 0.8765 shows as "0.877".
								newRow.Cells.Add(createValueCell(outputLaneOD.Rou_ped_entry_adj_factor.ToString("F3"), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
								tablerowgroupPeds.Rows.Add(newRow);
							}
							else
							{
								// An OD whose calculation does not exist produces no row.
								continue;
							}
						}
					}
				}
			}

			// Padding is applied once, after every row has been added.
			applyRowLeftRightPadding(tablerowgroupPeds);
		}
	}
}
