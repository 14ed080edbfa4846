/*
 * Fills a flow-document table with the pedestrian movement data of every site in a network, one
 * block of rows per site. CreateDocumentContent is the single builder: it sets the unit labels,
 * drops the section when no site qualifies, then clears and refills the table rows. Under each
 * site heading it writes a heading row per leg that has signalised pedestrian movements, followed
 * by one data row per matching output movement, then an optional diagonal crossing block. The
 * network-change override keeps a leg-order settings subscription in step with the bound network,
 * and that event reruns the same builder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
	/// <summary>
	/// Outputs a flow document with the pedestrian movement data of the sites in a Network.
	/// </summary>
	/// <seealso cref="BaseNetworkCCGOutputFlowDocument"/>
	public partial class NetworkSiteCCGPedMovementDataFlowDoc
	{
		#region Class variables, constructors

		/// <summary>
		/// Number format for the timing-style columns, read once in the constructor, so a later
		/// change to the user option only shows in a new instance of this document.
		/// </summary>
		private string _formatTimingResults;

		public NetworkSiteCCGPedMovementDataFlowDoc()
		{
			InitializeComponent();
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;
		}

		#endregion

		#region Handling events, implementing interface

		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			// Unhooking from the old network before hooking for the new one keeps a single
			// subscription when one network replaces another. Setting the network to null leaves
			// no subscription.
			if (args.OldValue != null)
				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
			if (args.NewValue != null)
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;

			base.NetworkPropertyChanged(args);
		}

		/// <summary>
		/// Populates the document with data.
		/// </summary>
		private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
		{
			// Rebuilds the whole table so rows follow the new leg order; this is safe to repeat
			// because the builder clears its row groups first.
			CreateDocumentContent();
		}

		/// <summary>
		/// Populates the document with data.
		/// </summary>
		protected override void CreateDocumentContent()
		{
			// With no network output there is nothing to show, and the table keeps whatever it
			// last held.
			if (NetworkCCG.Network.NetworkOutput == null)
				return;

			SortedDictionary<string, string> footnotes = new SortedDictionary<string, string>();

			#region units

			// The US labels are written first as defaults and are overwritten below for any other
			// unit system.
			runCrossingDistance.Text = TryFindResource("unitstring_Ft") as string;
			runWalkingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
			runApproachTravelDistance.Text = TryFindResource("unitstring_Ft") as string;
			runDownstreamDistance.Text = TryFindResource("unitstring_Ft") as string;
			runQueueSpace.Text = TryFindResource("unitstring_Ft_Ped") as string;
			if (NetworkCCG.Network.Units != (int)enumUnits.US)
			{
				runCrossingDistance.Text = TryFindResource("unitstring_M") as string;
				runWalkingSpeed.Text = TryFindResource("unitstring_M_S") as string;
				runApproachTravelDistance.Text = TryFindResource("unitstring_M") as string;
				runDownstreamDistance.Text = TryFindResource("unitstring_M") as string;
				runQueueSpace.Text = TryFindResource("unitstring_M_Ped") as string;
			}

			#endregion

			// Returning here drops the whole section when no site is signalised with running
			// pedestrian movements that are not all zebra crossings; a single site that passes
			// all three tests keeps the section. Blocks.Remove takes the sections out of
			// this document, so a later rebuild has nothing to fill.
			if (!NetworkCCG.SortedNetworkSites.Any(s => s.Site.IsSignals && s.Site.HasRunningMovementPeds && !s.Site.HasZebraMovementPedsOnly))
			{
				Blocks.Remove(PedestrianMovementData);
				Blocks.Remove(PedestrianMovementDataFootnote);
				return;
			}

			// Clearing first lets this method run again without appending a second copy of every
			// row.
			tablerowgroupPedestrianMovementDataOutput.Rows.Clear();

			foreach (NetworkSite networkSite in NetworkCCG.SortedNetworkSites)
			{
				TableRow trSite = new TableRow();

				TableCell tdSite = createSiteNameCell(networkSite.Site);
				// Spanning every column makes the site name a full-width heading row above that
				// site's legs.
				tdSite.ColumnSpan = tablePedestrianMovementData.Columns.Count;
				tdSite.Padding = new Thickness(0, 3, 0, 3);
				trSite.Cells.Add(tdSite);
				tablerowgroupPedestrianMovementDataOutput.Rows.Add(trSite);

				Outputset datasetSite = networkSite.SiteOutputset;

				#region all other crossings

				// Legs come in the order, starting leg and pairing chosen in the interface
				// options. Only legs with a signalised pedestrian movement get a heading and data
				// rows.
				foreach (Leg leg in networkSite.Site.SortedLegs_Sort_By_User_Settings(
					UserSettingsManager.Options_Interface.LegOrderInReports,
					UserSettingsManager.Options_Interface.StartingLegInReports,
					UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
					.Where(leg => leg.HasSignalisedPedMov))
				{
					TableRow trLeg = new TableRow();
					trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

					// Builds "<orientation text>: <leg name>" from a resource key formed from the
					// orientation's enum name. If that resource is missing, TryFindResource gives
					// null and the text starts with ": ".
					TableCell tdLeg = new TableCell(
						new Paragraph(
							new Run(string.Format("{0}: {1}",
								TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()),
								leg.Name))));

					tdLeg.Padding = new Thickness(0, 3, 0, 3);
					tdLeg.ColumnSpan = tablePedestrianMovementData.Columns.Count;
					trLeg.Cells.Add(tdLeg);
					tablerowgroupPedestrianMovementDataOutput.Rows.Add(trLeg);

					// Keeps the site's output movements that belong to this leg's possible and
					// existing signalised movements, in the output's sorted order.
					foreach (Output_movement_ped o in datasetSite.SortedOutputMovementPeds
						.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
					{
						TableRow trPedMov = new TableRow();

						// Each data row fills the columns in this order: id, crossing type,
						// crossing distance, practical degree of saturation, saturation flow,
						// walking speed, approach distance, exit distance and queue space. This
						// order must match the table's columns and the unit runs set above.
						trPedMov.Cells.Add(createValueCell(o.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

						// The crossing type code selects the label: 1 is full, 2 is slip, 4 is
						// diagonal and 3 is staged. For a staged crossing, Stage_no 0 shows the
						// first-stage label and 1 the second-stage label.
						if ((int)o.Type == 1)
							trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left,
								enumSITableCellSuperscript.Superscript));
						else if ((int)o.Type == 2)
							trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left,
								enumSITableCellSuperscript.Superscript));
						else if ((int)o.Type == 3)
						{
							if (o.Stage_no == 0)
								trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left,
									enumSITableCellSuperscript.Superscript));
							else if (o.Stage_no == 1)
								trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left,
									enumSITableCellSuperscript.Superscript));
						}
						else if ((int)o.Type == 4)
							trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left,
								enumSITableCellSuperscript.Superscript));

						// A user-given distance is shown with one decimal, so 12.345 becomes
						// "12.3". Otherwise the cell reads "Prog" instead of a number.
						if (o.Movement_ped.Crossing_distance_user)
							trPedMov.Cells.Add(createValueCell(o.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right,
								enumSITableCellSuperscript.Superscript));
						else
							trPedMov.Cells.Add(createValueCell("Prog", TextAlignment.Right,
								enumSITableCellSuperscript.Superscript));

						// The flag is on the input movement, but the value shown is taken from the
						// output record o and given two decimals, so 0.9 becomes "0.90".
						if (o.Movement_ped.Practical_degree_of_saturation_user)
							trPedMov.Cells.Add(createValueCell(o.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right,
								enumSITableCellSuperscript.Superscript));
						else
							trPedMov.Cells.Add(createValueCell("Prog", TextAlignment.Right,
								enumSITableCellSuperscript.Superscript));

						// Saturation flow, walking speed, approach distance and exit distance all
						// use the user-chosen number format held in _formatTimingResults.
						trPedMov.Cells.Add(
							createValueCell(
								o.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults),
								TextAlignment.Right, enumSITableCellSuperscript.Superscript));

						trPedMov.Cells.Add(
							createValueCell(
								o.Movement_ped.Walking_speed.ToString(_formatTimingResults),
								TextAlignment.Right, enumSITableCellSuperscript.Superscript));

						trPedMov.Cells.Add(
							createValueCell(
								o.Movement_ped.Approach_distance.ToString(_formatTimingResults),
								TextAlignment.Right, enumSITableCellSuperscript.Superscript));

						trPedMov.Cells.Add(
							createValueCell(
								o.Movement_ped.Exit_distance.ToString(_formatTimingResults),
								TextAlignment.Right, enumSITableCellSuperscript.Superscript));

						// Queue space always uses one decimal, whatever the user format is.
						trPedMov.Cells.Add(
							createValueCell(
								o.Movement_ped.Queue_space.ToString("F1"),
								TextAlignment.Right, enumSITableCellSuperscript.Superscript));

						tablerowgroupPedestrianMovementDataOutput.Rows.Add(trPedMov);
					}
				}
				#endregion

				#region diagonal crossing

				// The diagonal crossing is held once per site rather than per leg, so it gets its
				// own heading after all the leg blocks. When it is null, the site has no diagonal
				// block.
				Output_movement_ped movement = datasetSite.OutputMovementPed_DiagonalCrossing;

				if (movement != null)
				{
					TableRow trLeg = new TableRow();
					trLeg.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;

					TableCell tdLeg = new TableCell(
						new Paragraph(
							new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string)));

					tdLeg.Padding = new Thickness(0, 3, 0, 3);
					tdLeg.ColumnSpan = tablePedestrianMovementData.Columns.Count;
					trLeg.Cells.Add(tdLeg);
					tablerowgroupPedestrianMovementDataOutput.Rows.Add(trLeg);

					TableRow trPedMov = new TableRow();

					// This row repeats the per-leg cell layout column for column, so the diagonal
					// values line up under the same headers and unit labels.
					trPedMov.Cells.Add(createValueCell(movement.Movement_ped.Display_id, TextAlignment.Left,
						enumSITableCellSuperscript.Superscript));

					if ((int)movement.Type == 1)
						trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Left,
							enumSITableCellSuperscript.Superscript));
					else if ((int)movement.Type == 2)
						trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Left,
							enumSITableCellSuperscript.Superscript));
					else if ((int)movement.Type == 3)
					{
						if (movement.Stage_no == 0)
							trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Left,
								enumSITableCellSuperscript.Superscript));
						else if (movement.Stage_no == 1)
							trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Left,
								enumSITableCellSuperscript.Superscript));
					}
					else if ((int)movement.Type == 4)
						trPedMov.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Left,
							enumSITableCellSuperscript.Superscript));

					// Follows the same rule as the per-leg rows: a one-decimal value when the user
					// entered it, otherwise "Prog".
					if (movement.Movement_ped.Crossing_distance_user)
						trPedMov.Cells.Add(createValueCell(movement.Movement_ped.Crossing_distance.ToString("F1"), TextAlignment.Right,
							enumSITableCellSuperscript.Superscript));
					else
						trPedMov.Cells.Add(createValueCell("Prog", TextAlignment.Right,
							enumSITableCellSuperscript.Superscript));

					// As in the per-leg rows, the flag is read from the input movement and the
					// value from the output record.
					if (movement.Movement_ped.Practical_degree_of_saturation_user)
						trPedMov.Cells.Add(createValueCell(movement.Practical_degree_of_saturation.ToString("F2"), TextAlignment.Right,
							enumSITableCellSuperscript.Superscript));
					else
						trPedMov.Cells.Add(createValueCell("Prog", TextAlignment.Right,
							enumSITableCellSuperscript.Superscript));

					trPedMov.Cells.Add(
						createValueCell(
							movement.Movement_ped.Saturation_flow_rate.ToString(_formatTimingResults),
							TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					trPedMov.Cells.Add(
						createValueCell(
							movement.Movement_ped.Walking_speed.ToString(_formatTimingResults),
							TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					trPedMov.Cells.Add(
						createValueCell(
							movement.Movement_ped.Approach_distance.ToString(_formatTimingResults),
							TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					trPedMov.Cells.Add(
						createValueCell(
							movement.Movement_ped.Exit_distance.ToString(_formatTimingResults),
							TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					trPedMov.Cells.Add(
						createValueCell(
							movement.Movement_ped.Queue_space.ToString("F1"),
							TextAlignment.Right, enumSITableCellSuperscript.Superscript));

					tablerowgroupPedestrianMovementDataOutput.Rows.Add(trPedMov);
				}

				#endregion
			}

			// Padding is applied only after every site's rows have been added, so each heading and
			// data row gets it.
			applyRowLeftRightPadding(tablerowgroupPedestrianMovementDataOutput);

			// The footnote rows are cleared before PopulateFootnotes fills them from the
			// dictionary, so a rebuild does not repeat footnotes.
			tablerowgroupFootnote.Rows.Clear();

			PopulateFootnotes(tablerowgroupFootnote, footnotes);
		}

		#endregion
	}
}
