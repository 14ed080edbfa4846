/*
 * Builds a flow-document table of route travel and movement performance, one block per route site
 * in sorted order. Each block has a site header, an approach row, an "All MCs" row of
 * flow-weighted figures across the route's movement classes, and one row per movement class that
 * is both selected for report 303 and present on the route. CreateDocumentContent checks that
 * Route, Output and AssignScheme are set, then either strips the vehicle table and footnote
 * sections or calls PopulateTable. The content is rebuilt when the template fragment changes or,
 * while a scheme is assigned, when the subscribed settings events fire.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
	/// <summary>
	/// Interaction logic for AssignRouteTravelMovementPerformanceFlowDoc.xaml
	/// </summary>
	public partial class AssignRouteTravelMovementPerformanceFlowDoc
	{
		private Style _styleOutputReportParagraphHeader;
		private Style _styleBlockValue;
		private Style _styleBlockUnit;
		/// <summary>
		/// Read only by addFootnote, where it picks between the "_1" and "_1B" signal offset
		/// footnote texts.
		/// </summary>
		private bool _refSiteNA;
		private string _refSiteSuperscript;

		public AssignRouteTravelMovementPerformanceFlowDoc() : base()
		{
			// Footnote key that addFootnote handles specially, choosing a signal offset text
			// instead of the generic summary footnote.
			_refSiteSuperscript = "4";
			InitializeComponent();
		}

		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
		{
			// Detaching from the old scheme before attaching for the new one keeps each handler
			// attached at most once per assignment. Both events share one handler that rebuilds
			// the whole content.
			if (e.OldValue != null)
			{
				UserSettingsManager.Options_Pedestrian_Person_Output_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
				UserSettingsManager.Options_StandardReportMCs_Changed -= UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
			}
			base.AssignSchemePropertyChanged(e);
			if (e.NewValue != null)
			{
				UserSettingsManager.Options_Pedestrian_Person_Output_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
				UserSettingsManager.Options_StandardReportMCs_Changed += UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed;
			}
		}

		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{ 
			base.UserReportTemplateReportFragmentPropertyChanged(args);
			// A changed template fragment can change footnote visibility, so the content is
			// rebuilt after the base class has taken the new value.
			CreateDocumentContent();
		}

		private void UserSettingsManager_Options_Pedestrian_Person_MC_Output_Changed(object sender, EventArgs e) { CreateDocumentContent(); }

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) { CreateDocumentContent(); }

		protected override void CreateDocumentContent()
		{
			if (Route == null)
				return;
			if (Output == null)
				return;
			if (AssignScheme == null)
				return;
			// Keeps at most the first three characters of the version string, so "9.0.12" becomes
			// "9.0", while "9" is used as it is.
			string generatedByVersion = (Output.GeneratedByVersion.Count() < 3) ? Output.GeneratedByVersion : Output.GeneratedByVersion.Substring(0, 3);

			// This is a transitional measure to allow old outputs to be loaded and displayed correctly
			if (Route.MCClasses_ExistInAllPath.Count() == 0 || generatedByVersion == "9.0")
			{
				// Removal runs only while both the table and the vehicle footnote are still
				// present, so later calls do nothing. The fixed footnote section is removed with
				// them without being checked first.
				if (Blocks.Contains(sectionVehTable) && Blocks.Contains(sectionVehMovFootNote))
				{
					Blocks.Remove(sectionVehTable);
					Blocks.Remove(sectionFixedFootnotes);
					Blocks.Remove(sectionVehMovFootNote);
				}
				return;
			}
			PopulateTable();
		}

		/// <summary>
		/// Builds the network site data table.
		/// </summary>
		/// <param name="site">The site.</param>
		/// <returns></returns>
		private Table createNetworkSiteDataTable(RouteNwSite site)
		{
			// A single-cell table with the header background and white text, which the caller
			// places in a cell spanning every column.
			Table table = new Table
			{
				Margin = new Thickness(0),
				Padding = new Thickness(0),
				Background = TryFindResource("outputReportBrushTableHeaderBackground") as Brush,
				Foreground = Brushes.White
			};
			// Site ID
			Paragraph p = new Paragraph() { Padding = new Thickness(0, 0, 0, 0) };
			p.Inlines.Add(new Run(TryFindResource("reportNetworkInputSiteIDColon") as string));
			p.Inlines.Add(new Run(site.NetworkSite.Site.Intersectionid));
			p.Inlines.Add(new LineBreak());
			p.Inlines.Add(new Run(TryFindResource("reportNetworkInputSiteName") as string));
			// Only an empty name is replaced by "NA"; a null name goes into the Run unchanged.
			p.Inlines.Add(new Run(site.NetworkSite.Site.Name == "" ? "NA" : site.NetworkSite.Site.Name));
			TableColumn sidColumn = new TableColumn();
			table.Columns.Add(sidColumn);
			TableRowGroup sidGroup = new TableRowGroup();
			TableRow row = new TableRow();
			TableCell cell = new TableCell(p);
			row.Cells.Add(cell);
			sidGroup.Rows.Add(row);
			table.RowGroups.Add(sidGroup);

			return table;

		}

		private void addFootnote(SortedDictionary<string, string> fnDict, string key)
		{
			// Each key is stored once, so repeated calls for the same condition add a single
			// footnote.
			if (fnDict.ContainsKey(key))
				return;
			if (!key.Equals(_refSiteSuperscript))
			{
				// Generic keys map to a resource named after the key; for example "*" looks up
				// "reportNetworkSummaryFootnote_*". If the resource is not found, a null text is
				// stored.
				fnDict.Add(key, TryFindResource(string.Format("reportNetworkSummaryFootnote_{0}", key)) as string);
				return;
			}
			// For the special key, signal offset option 1 takes precedence; otherwise _refSiteNA
			// chooses between the "_1" and "_1B" texts.
			if (Route.Network.SignalOffsetOption == 1)
			{
				fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_1C", key)) as string);
			}
			else if (!_refSiteNA)
			{
				fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_1", key)) as string);
			}
			else
			{
				fnDict.Add(key, TryFindResource(string.Format("reportNetworkSignalOffsetsFootnote_1B", key)) as string);
			}
		}

		private void PopulateFixedFootnotes()
		{
			// Adds one row holding the arrival flows note; the caller clears the row group first
			// so the note is not repeated.
			TableRow row = new TableRow();

			// Vertical Queue note
			Paragraph p = new Paragraph();

			p.Inlines.Add(new Run(TryFindResource("reportArrivalFlowsNote") as string));
			TableCell cell = new TableCell(p);
			row.Cells.Add(cell);
			rowgroupFixedFootnotes.Rows.Add(row);
		}

		private void PopulateTable()
		{
			if (Output == null)
				return;
			if (Route == null)
				return;
			if (AssignScheme == null)
				return;

			// Footnotes gathered while the table is built, kept sorted by key so they print in a
			// stable order.
			SortedDictionary<string, string> routefnDictionary = new SortedDictionary<string, string>();
			var naString = TryFindResource("reportValueNAText") as string;

			foreach (RouteNwSite rNsite in Route.RouteNwSites)
			{
				// Any site whose cost unit differs from the network's adds the "*" footnote, and
				// addFootnote stores it only once however many sites differ.
				if (rNsite.NetworkSite.Site.Costunit != Route.Network.CostUnit)
				{
					addFootnote(routefnDictionary, "*");
				}
			}

			#region PARAMETER UNIT SET-UP

			// Seconds per hour, metres per kilometre and feet per mile, used to turn accumulated
			// totals into per-vehicle metres or feet, seconds, and km/h or mph.
			float hr = 3600;
			float km = 1000;
			float mi = 5280;
			float distanceFactor = Route.Network.Units == (int)enumUnits.US ? mi : km;

			if (Route.Network.Units == (int)enumUnits.US)
			{
				runTravelDistanceUnit.Text = TryFindResource("unitstring_Ft") as string;
				runAvgSpeedUnit.Text = TryFindResource("unitstring_Mph") as string;
			}
			else
			{
				runTravelDistanceUnit.Text = TryFindResource("unitstring_M") as string;
				runAvgSpeedUnit.Text = TryFindResource("unitstring_Km_H") as string;
			}
			runDemFlowRateUnit.Text = TryFindResource("unitstring_Veh_H") as string;
			runArvFlowRateUnit.Text = TryFindResource("unitstring_Veh_H") as string;

			#endregion PARAMETER UNIT SET-UP

			// Intersect is deferred and distinct, and yields classes in the order of the selected
			// options, so the per-class rows follow that order.
			IEnumerable<int> selectedOptionsMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 303 && mc.IsSelected).Select(mc => mc.MC_class);

			IEnumerable<int> routeMovementClasses = Route.MCClasses_ExistInAllPath;
			IEnumerable<int> validRouteMovementClasses = selectedOptionsMCs.Intersect(routeMovementClasses);

			#region POPULATING TABLE CONTENTS

			// Cleared first so each rebuild replaces the rows instead of appending to them.
			tablerowgroupVehicles.Rows.Clear();

			int totalColumnCount = tableVehicleMovements.Columns.Count;

			foreach (RouteNwSite rNsite in Route.SortedRouteNwSites)
			{
				// Site ID and name spanning the whole table
				TableRow arrivalFlowRow = new TableRow();
				TableCell arrivalFlowCell = new TableCell(createNetworkSiteDataTable(rNsite));
				arrivalFlowCell.ColumnSpan = totalColumnCount;
				arrivalFlowCell.Style = TryFindResource("outputReportStyleTableCellLeg") as Style;
				arrivalFlowRow.Cells.Add(arrivalFlowCell);
				tablerowgroupVehicles.Rows.Add(arrivalFlowRow);

				// FIND MATCHING ASSIGNMENT OUTPUT
				Site site = rNsite.NetworkSite.Site;
				Outputset output = AssignScheme.GetNetworkSiteOutputset(rNsite.NetworkSite);
				// Picks the OD output whose origin and destination match this route site.
				var outputMovOd = output.Output_movement_vehicle_ods.Where(o => o.Origin == rNsite.Origin && o.Destination == rNsite.Destination).FirstOrDefault();

				// ADD OD/PATH ROW
				TableRow rowOD = new TableRow();
				rowOD.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush;
				// The leg name comes from a resource keyed by the origin value, for example
				// "enumLegOrientation_" plus the origin, and is formatted as "{0} Approach".
				TableCell cellOD = new TableCell(new Paragraph(new Run(string.Format("{0} Approach", TryFindResource("enumLegOrientation_" + rNsite.Origin.ToString())))));
				cellOD.ColumnSpan = tableVehicleMovements.Columns.Count;
				rowOD.Cells.Add(cellOD);
				tablerowgroupVehicles.Rows.Add(rowOD);

				TableRow row = new TableRow();

				var altRowTag = false;
				row.Cells.Add(createValueCell(outputMovOd.MovVehOD.Display_od_id.ToString(), TextAlignment.Left, false));
				row.Cells.Add(createValueCell(outputMovOd.MovVehOD.ODMovName, TextAlignment.Center, false));

				float accDelayControl = 0;
				float accStop = 0;
				float acctravelDist = 0;
				double accMidblockDelay = 0;
				float acctravelTime = 0;
				float acctotalVehPerHRQueued = 0;
				float accCyclesToDepart = 0;
				float accFlow = 0;
				float accFlowNoPQ = 0;
				float accFlowInclPerson = 0;

				foreach (var outputMovOdMc in outputMovOd.SortedExistingOutputMovVehODMCs)
				{
					// Only calculated classes that exist along the whole route contribute to the
					// aggregate row.
					if (!outputMovOdMc.Calc_exists) continue;
					if (!routeMovementClasses.Contains(outputMovOdMc.MovVehODMC.MC_class)) continue;

					acctravelDist += outputMovOdMc.Travel_distance_total;
					// Per-vehicle quantities (midblock delay, proportion queued, cycles to depart)
					// are multiplied by flow here and divided by total flow below, which gives
					// flow-weighted means.
					accMidblockDelay += outputMovOdMc.MovVehODMC.Has_extra_midblock_delay ? outputMovOdMc.MovVehODMC.Extra_midblock_delay * outputMovOdMc.Flow_capconstr : 0;
					acctravelTime += outputMovOdMc.Travel_time_total;
					accDelayControl += outputMovOdMc.Delay_control_total_veh;
					accStop += outputMovOdMc.Stops_total;
					acctotalVehPerHRQueued += outputMovOdMc.Proportion_queued * outputMovOdMc.Flow_capconstr;
					accCyclesToDepart += outputMovOdMc.Avg_num_of_cycles_to_depart * outputMovOdMc.Flow_capconstr;
					accFlow += outputMovOdMc.Flow_capconstr;
					accFlowNoPQ += outputMovOdMc.Flow_capconstr_no_initial;
					accFlowInclPerson += outputMovOdMc.Flow;
				}

				// Totals are divided by flow without initial queue, and weighted means by full
				// flow; zero flow yields 0. Example: 50 distance units over 500 veh/h with a
				// factor of 1000 gives 100 m.
				float avgTravelDist = accFlowNoPQ == 0 ? 0 : acctravelDist * distanceFactor / accFlowNoPQ;
				double avgMidblockDelay = accFlow == 0 ? 0 : accMidblockDelay / accFlow;
				float avgTravelTime = accFlowNoPQ == 0 ? 0 : acctravelTime * hr / accFlowNoPQ;
				float avgDelayControl = accFlowNoPQ == 0 ? 0 : accDelayControl * hr / accFlowNoPQ;
				float avgStopRate = accFlowNoPQ == 0 ? 0 : accStop / accFlowNoPQ;
				// Example: flows of 300 and 100 with 0.5 and 0.1 queued give (150 + 10) / 400 =
				// 0.40.
				float avgPropQueued = accFlow == 0 ? 0 : acctotalVehPerHRQueued / accFlow;
				float avgCyclesToDepart = accFlow == 0 ? 0 : accCyclesToDepart / accFlow;
				// Converts the averages back to a speed. Example: 100 m in 12 s gives 3600 / 1000
				// * 100 / 12 = 30 km/h; with feet and 5280 the result is in mph.
				float avgSpeed = avgTravelTime == 0 ? 0 : hr / distanceFactor * avgTravelDist / avgTravelTime;

				// Each data row holds 14 cells in column order (ID, movement, class, then 11
				// values), which must match the table columns.
				row.Cells.Add(createValueCell("All MCs", TextAlignment.Left, altRowTag));
				row.Cells.Add(createValueCell(avgTravelDist.ToString("F1"), false));
				row.Cells.Add(createValueCell(avgMidblockDelay.ToString("F1"), false));
				row.Cells.Add(createValueCell(avgTravelTime.ToString("F1"), false));
				row.Cells.Add(createValueCell(avgSpeed.ToString("F1"), false));
				row.Cells.Add(createValueCell(avgDelayControl.ToString("F1"), false));
				row.Cells.Add(createValueCell(avgPropQueued.ToString("F2"), false));
				row.Cells.Add(createValueCell(avgStopRate.ToString("F2"), false));
				row.Cells.Add(createValueCell(avgCyclesToDepart.ToString("F2"), false));
				row.Cells.Add(createValueCell(accFlowInclPerson.ToString("F0"), altRowTag));
				row.Cells.Add(createValueCell(accFlow.ToString("F0"), altRowTag));
				// Degree of saturation takes the highest value among the route's classes rather
				// than a mean.
				row.Cells.Add(createValueCell(outputMovOd.ExistingOutputMovVehODMCs.Where(o => routeMovementClasses.Contains(o.MC_class)).Max(o => o.Deg_satn).ToString("F3"), altRowTag));

				tablerowgroupVehicles.Rows.Add(row);

				string generatedByVersion = (Output.GeneratedByVersion.Count() < 3) ? Output.GeneratedByVersion : Output.GeneratedByVersion.Substring(0, 3);
				var noVolumeString = "-";
				if (generatedByVersion == "9.0")
					continue;

				foreach (int mc in validRouteMovementClasses)
				{
					var mcNameConverter = new MCClassAndSitesToNameConverter();
					object[] mcNameValues = new object[] { new List<Site> { site }, mc };
					var outputMovOdMc = outputMovOd.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(o => o.MC_class == mc);
					double extraMidblockDelay = outputMovOdMc.MovVehODMC.Has_extra_midblock_delay ? outputMovOdMc.MovVehODMC.Extra_midblock_delay : 0;

					var mcRow = new TableRow();
					mcRow.Cells.Add(createValueCell("", false));
					mcRow.Cells.Add(createValueCell("", false));

					// Uses the site scenario's selected volume bin when there is one, and
					// otherwise the movement class's own volume; zero volume fills the 11 value
					// cells with dashes.
					var volumeBin = Route.Network.SelectedNetworkScenario.GetSiteScenarioByNetworkSite(rNsite.NetworkSite).SelectedVolumeBin;
					bool noVolume = volumeBin == null
						? outputMovOdMc.MovVehODMC.Volume == 0
						: outputMovOdMc.RetrieveSiteVolumeMovVehODMCFromVolumeBin(volumeBin).Volume == 0;

					string mcName = (string)mcNameConverter.Convert(mcNameValues, typeof(string), false, CultureInfo.CurrentCulture);

					if (noVolume)
					{
						mcRow.Cells.Add(createValueCell(mcName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						for (int i = 0; i < 11; i++)
							mcRow.Cells.Add(createValueCell(noVolumeString, false));
					}
					else
					{
						mcRow.Cells.Add(createValueCell(mcName, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Travel_distance_average.ToString("F1"), false));
						mcRow.Cells.Add(createValueCell(extraMidblockDelay.ToString("F1"), false));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Travel_time_average.ToString("F1"), false));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Travel_speed.ToString("F1"), false));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Delay_control_average.ToString("F1"), false));
						// Proportion queued, stop rate and cycles to depart appear only in the
						// aggregate row; class rows show the NA text.
						mcRow.Cells.Add(createValueCell(naString, false));
						mcRow.Cells.Add(createValueCell(naString, false));
						mcRow.Cells.Add(createValueCell(naString, false));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Flow.ToString("F0"), false));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Flow_capconstr.ToString("F0"), false));
						mcRow.Cells.Add(createValueCell(outputMovOdMc.Deg_satn.ToString("F3"), false));
					}

					tablerowgroupVehicles.Rows.Add(mcRow);
				}
			}

			// Padding is applied once, after every row has been added.
			applyRowLeftRightPadding(tablerowgroupVehicles);
			#endregion POPULATING TABLE CONTENTS

			bool footnotesvis;
			// A template fragment's setting overrides the standard settings for report 303,
			// fragment 30302.
			if (UserRepTemplateReportFragment != null)
				footnotesvis = UserRepTemplateReportFragment.FootnotesVisible.Value;
			else
				footnotesvis = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 303).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 30302).FootnotesVisible;

			// Both footnote groups are cleared in either branch; when footnotes are visible, the
			// fixed note goes in before the collected footnotes.
			if (!footnotesvis)
			{
				rowgroupFixedFootnotes.Rows.Clear();
				tablerowgroupFootNote.Rows.Clear();
				return;
			}
			else
			{
				tablerowgroupFootNote.Rows.Clear();
				rowgroupFixedFootnotes.Rows.Clear();
				PopulateFixedFootnotes();
				PopulateFootnotes(tablerowgroupFootNote, routefnDictionary);
			}
		}
	}
}
