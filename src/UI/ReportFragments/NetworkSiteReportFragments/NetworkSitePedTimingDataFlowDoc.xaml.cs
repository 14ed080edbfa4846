/*
 * Builds the pedestrian timing table of a network-site report, with one shaded header row per
 * signalised leg followed by that leg's pedestrian movement rows, then an optional
 * diagonal-crossing section and a footnote table. The constructor captures the number format, and
 * a leg-order settings event is subscribed while a network is assigned. That event, a change of
 * report template fragment, and the base class all lead to CreateDocumentContent, which clears and
 * rebuilds the rows. While rows are built, the local row builder adds footnote keys to a sorted
 * dictionary through addFootnote, and PopulateFootnotes later turns that dictionary into footnote
 * rows.
 */
namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
	using AlroVex.SI.Resources;
	using AlroVex.SI.UI.Controls;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Documents;

	public partial class NetworkSitePedTimingDataFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		/// <summary>
		/// Assigned only in the constructor, so a later change to the number format setting is not
		/// used by this instance.
		/// </summary>
		private string _formatTimingResults;

		public NetworkSitePedTimingDataFlowDoc()
		{

			// Read before InitializeComponent, so the format is already set if building the
			// document triggers a content rebuild.
			_formatTimingResults = UI.Classes.UserSettingsManager.Options_SignalTimingOutput.SignalTimingReportNumberFormat;

			InitializeComponent();
		}

		#region "Network-Related Event Handlers"

		protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkPropertyChanged(args);

			// Removing the handler for the old network before adding it for the new one keeps a
			// single subscription, so one leg-order change causes one rebuild rather than one per
			// past assignment.
			if (args.OldValue is not null)
				UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;

			if (args.NewValue is not null)
				UI.Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);

			// CreateDocumentContent reads NetworkSite, so it is skipped until a network has been
			// assigned.
			if (Network is not null)
				CreateDocumentContent();
		}

		private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
		{
			CreateDocumentContent();
		}

		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);

			// Row shading and paragraph style follow the current site output option through the
			// base class helpers.
			trTiming.Background = GetSiteOutputOptionBrush();
			paraTiming.Style = GetSiteOutputOptionParaStyle();
		}

		#endregion

		#region "Create Document Content"

		protected override void CreateDocumentContent()
		{
			// Keys are strings kept in sorted order, so footnote "1" comes before "2" no matter
			// which row used it first.
			var fnDict = new SortedDictionary<string, string>();
			bool footnotesVisible;

			// Units equal to 1 gives the feet-per-second label, and any other value gives metres
			// per second.
			if (NetworkSite.Site.Units == 1)
				runCrossingSpeed.Text = TryFindResource("unitstring_Ft_S") as string;
			else
				runCrossingSpeed.Text = TryFindResource("unitstring_M_S") as string;

			// A site without signals, without running pedestrian movements, or with only zebra
			// pedestrian movements loses both the table block and the footnote block, and the
			// method returns before any rows are built.
			if (!NetworkSite.Site.IsSignals || !NetworkSite.Site.HasRunningMovementPeds || NetworkSite.Site.HasZebraMovementPedsOnly)
			{
				Blocks.Remove(PedestrianTimingData);
				Blocks.Remove(PedestrianTimingDataFootnotes);
				return;
			}

			// Clearing first stops a repeated rebuild from adding duplicate rows.
			tablerowgroupPedestrianTimingDataOutput.Rows.Clear();

			AlroVex.SI.Data.Outputset outputset = NetworkSite.SiteOutputset;
			AlroVex.SI.Data.Output_movement_ped outputPedMovement;

			// Legs come in the order set by the user (leg order, starting leg, pairing) and only
			// legs with signalised pedestrian movements are kept. Each of these legs gets a header
			// row that spans every table column, showing its orientation label and name.
			foreach (AlroVex.SI.Data.Leg leg in NetworkSite.Site.SortedLegs_Sort_By_User_Settings(UI.Classes.UserSettingsManager.Options_Interface.LegOrderInReports, UI.Classes.UserSettingsManager.Options_Interface.StartingLegInReports, UI.Classes.UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(leg => leg.HasSignalisedPedMov))
			{
				var legRow = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
				legRow.Cells.Add(new TableCell((new Paragraph(new Run($"{TryFindResource($"enumLegOrientation_{leg.Orientation}")}: {leg.Name}")))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianTimingData.Columns.Count });
				tablerowgroupPedestrianTimingDataOutput.Rows.Add(legRow);

				// Outputs keep the output set's sorted order and are filtered to the movements
				// that belong to this leg.
				foreach (AlroVex.SI.Data.Output_movement_ped output in outputset.SortedOutputMovementPeds.Where(o => leg.SortedPossibleAndExistingMovementPeds_ForSignalised.Contains(o.Movement_ped)))
					Table_AddRowTimingPed(output);
			}

			// The diagonal crossing does not belong to any leg, so it gets its own header after
			// all the legs. It is skipped when the output set has none.
			outputPedMovement = outputset.OutputMovementPed_DiagonalCrossing;
			if (outputPedMovement is not null)
			{
				var diagonalRow = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush };
				diagonalRow.Cells.Add(new TableCell(new Paragraph(new Run(TryFindResource("reportTimingAnalysisPedMovementsDiagonal") as string))) { Padding = new Thickness(0, 3, 0, 3), ColumnSpan = tablePedestrianTimingData.Columns.Count });
				tablerowgroupPedestrianTimingDataOutput.Rows.Add(diagonalRow);

				Table_AddRowTimingPed(outputPedMovement);
			}

			// Padding is applied once all rows exist, so it covers both the header rows and the
			// data rows.
			applyRowLeftRightPadding(tablerowgroupPedestrianTimingDataOutput);

			// A template fragment's setting takes priority. Otherwise the standard report settings
			// are searched by the fixed report and fragment IDs shown.
			if (UserRepTemplateReportFragment is not null)
				footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
			else
				footnotesVisible = UI.Classes.UserSettingsManager.StandardReportSettings
					.FirstOrDefault(s => s.ReportID == 131)
					.StandardReportFragmentSettings
					.FirstOrDefault(s => s.ReportFragmentID == 13104)
					.FootnotesVisible;

			// The footnote rows are cleared in every case, so turning footnotes off leaves that
			// table empty.
			tablerowgroupFootnote.Rows.Clear();
			if (footnotesVisible)
				PopulateFootnotes(tablerowgroupFootnote, fnDict);

			// Builds one row per movement output. The order of its cells sets the columns: id,
			// crossing type, speed, minimum walk, minimum clearance, clearance 1, clearance 2,
			// minimum green, maximum green, actuation, walk extension, high priority, start loss
			// and end gain.
			void Table_AddRowTimingPed(AlroVex.SI.Data.Output_movement_ped output)
			{
				var row = new TableRow();
				string footnoteKey = "";

				row.Cells.Add(createValueCell(output.Movement_ped.Display_id, TextAlignment.Left, enumSITableCellSuperscript.Superscript));

				// Types 1, 2 and 4 map to one label each, and type 3 picks the first or second
				// stage label from Stage_no 0 or 1. Any other type, or a type 3 row with another
				// stage number, adds no cell here.
				switch ((int)output.Type)
				{
					case 1:
						row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeFull") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						break;

					case 2:
						row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeSlip") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						break;

					case 3:
						if (output.Stage_no == 0)
							row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage1") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						else if (output.Stage_no == 1)
							row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeStage2") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						break;

					case 4:
						row.Cells.Add(createValueCell(TryFindResource("reportPedestrianAnalysisCrossingTypeDiagonal") as string, TextAlignment.Center, enumSITableCellSuperscript.Superscript));
						break;
				}

				// Crossing speed always uses one decimal place, while the timing values use the
				// format captured in the constructor.
				row.Cells.Add(createValueCell(output.Movement_ped.Crossing_speed.ToString(@"F1"), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell(output.Movement_ped.Minimum_walk_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell(output.Movement_ped.Minimum_clearance_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

				// "Prog" is shown when clearance 1 is not user-set. If it is user-set and minimum
				// green is also user-set, the cell shows minimum green minus minimum walk, for
				// example 20 - 7 = 13.
				if (!output.Movement_ped.Clearance1_time_user)
					row.Cells.Add(createValueCell("Prog", TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				else if (output.Movement_ped.Minimum_green_time_user)
					row.Cells.Add(createValueCell((output.Movement_ped.Minimum_green_time - output.Movement_ped.Minimum_walk_time).ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));
				else
					row.Cells.Add(createValueCell(output.Movement_ped.Clearance1_time.ToString(_formatTimingResults), TextAlignment.Center, enumSITableCellSuperscript.Superscript));

				// Options 1 and 2 register their footnote and show "Prog" with the footnote key.
				// Any other option shows the clearance 2 value and passes the empty key.
				switch (output.Movement_ped.Clearance2_time_option)
				{
					case 1:
						footnoteKey = "1";
						addFootnote(fnDict, footnoteKey);
						row.Cells.Add(createRightSuperscriptCell(footnoteKey, "Prog", TextAlignment.Center));
						break;

					case 2:
						footnoteKey = "2";
						addFootnote(fnDict, footnoteKey);
						row.Cells.Add(createRightSuperscriptCell(footnoteKey, "Prog", TextAlignment.Center));
						break;

					default:
						row.Cells.Add(createRightSuperscriptCell(footnoteKey, output.Movement_ped.Clearance2_time.ToString(_formatTimingResults), TextAlignment.Center));
						break;
				}

				// Minimum and maximum green show a value only when user-set, and "Prog" otherwise.
				if (output.Movement_ped.Minimum_green_time_user)
					row.Cells.Add(createValueCell(output.Movement_ped.Minimum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				else
					row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

				if (output.Movement_ped.Maximum_green_time_user)
					row.Cells.Add(createValueCell(output.Movement_ped.Maximum_green_time.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				else
					row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

				// Actuation options 0, 1 and 2 show "None", "Prog" and the percentage. Any other
				// value adds no cell.
				if (output.Movement_ped.Actuation_option == 0)
					row.Cells.Add(createValueCell("None", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				else if (output.Movement_ped.Actuation_option == 1)
					row.Cells.Add(createValueCell("Prog", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				else if (output.Movement_ped.Actuation_option == 2)
					row.Cells.Add(createValueCell(output.Movement_ped.Actuation_percent.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

				if (output.Movement_ped.Is_walk_time_extended)
					row.Cells.Add(createValueCell("Y", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				else
					row.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

				if (output.Movement_ped.Is_high_priority)
					row.Cells.Add(createValueCell("Y", TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				else
					row.Cells.Add(createValueCell("-", TextAlignment.Right, enumSITableCellSuperscript.Superscript));

				row.Cells.Add(createValueCell(output.Movement_ped.Start_loss.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));
				row.Cells.Add(createValueCell(output.Movement_ped.End_gain.ToString(_formatTimingResults), TextAlignment.Right, enumSITableCellSuperscript.Superscript));

				tablerowgroupPedestrianTimingDataOutput.Rows.Add(row);
			}
		}

		/// <summary>
		/// Adds each key only once, so many rows that use option 1 still produce a single footnote.
		/// The text comes from a resource named after the key, for example
		/// reportPedestrianAnalysisTimingDataFootnote_2.
		/// </summary>
		private void addFootnote(SortedDictionary<string, string> fnDict, string key)
		{
			if (fnDict.ContainsKey(key) == false)
				fnDict.Add(key, TryFindResource(string.Format("reportPedestrianAnalysisTimingDataFootnote_{0}", key)) as string);
		}

		#endregion

	}
}
