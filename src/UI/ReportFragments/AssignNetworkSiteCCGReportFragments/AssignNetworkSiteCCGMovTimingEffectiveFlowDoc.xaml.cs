/*
 * Builds, for each network site that has an output set, a table of signal timing bars, one per
 * movement group, plus an optional legend table, inside a flow document. CreateDocumentContent
 * rebuilds both tables. It runs when the template fragment changes, and when the signal timing
 * output or leg order options change while an assign scheme is set. populateTimingTable groups the
 * site's green period records by origin, turn and movement class, then orders the groups using the
 * leg order options. It turns each group into bar segments in one of two ways: from effective
 * start and end times, or from the displayed phase timings with intergreens added. Each bar is
 * rendered at double size and shown in a half-size Viewbox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
	public partial class AssignNetworkSiteCCGMovTimingEffectiveFlowDoc 
	{
		public AssignNetworkSiteCCGMovTimingEffectiveFlowDoc()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Handlers come off before the base call and go back on after it, so a scheme change never
		/// leaves two subscriptions. Both events go to the same handler, so a leg order change also
		/// rebuilds the document.
		/// </summary>
		protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			if (args.OldValue != null)
			{
				UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
				UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
			}

			base.AssignSchemePropertyChanged(args);

			if (args.NewValue != null)
			{
				UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
				UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
			}

		}

		/// <summary>
		/// The base call runs first, so the rebuild sees the new template fragment.
		/// </summary>
		protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.UserReportTemplateReportFragmentPropertyChanged(args);
			CreateDocumentContent();
		}

		private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
		{
			CreateDocumentContent();
		}

		protected override void CreateDocumentContent()
		{
			// Without a CCG, a scheme or its network output there is nothing to draw, and the
			// existing content is left as it is.
			if (NetworkCCG == null || AssignScheme == null || AssignScheme.NetworkOutput == null)
			{
				return;
			}

			populateTimingTable();

			// A user template fragment, when present, decides whether the legend shows. Otherwise
			// the standard settings for report 112, fragment 11202, decide it. Clearing the
			// columns and row groups leaves the legend table empty.
			if (UserRepTemplateReportFragment != null)
			{
				bool? legendVisible = UserRepTemplateReportFragment.LegendVisible;
				if (legendVisible.Value)
				{
					ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
				}
				else
				{
					tableLegend.Columns.Clear();
					tableLegend.RowGroups.Clear();
				}
			}
			else if (UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 112)
				.StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11202).LegendVisible)
			{
				ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, true, true, false);
			}
			else
			{
				tableLegend.Columns.Clear();
				tableLegend.RowGroups.Clear();
			}
		}

		private void populateTimingTable()
		{
			// The bar is laid out at 1240 by 160, shown at half that size and copied at double it.
			// extraTime is passed to every segment and to the bar itself.
			double timingBarWidth = 1240, timingBarHeight = 160;
			double cycleTime, extraTime = 15;
			TableRow row;
			TableCell cell;
			TableRowGroup trg = new TableRowGroup();
			// Clearing the table first means repeated rebuilds replace the content rather than
			// append to it.
			tableTimingDiagrams.Columns.Clear();
			tableTimingDiagrams.RowGroups.Clear();
			tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });
			row = new TableRow();

			#region Standard movement section
			// The title names effective timing only when the display option is Effective, and
			// displayed timing in every other mode.
			if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option != (int)enumSignalMovementTimingDisplayOption.Effective)
			{
				cell = createCell(new Paragraph(new Run((string)TryFindResource("reportMovementTimingDisplayedSignalTimingCCGMovements"))) { FontWeight = FontWeights.Bold, Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style });
			}
			else
			{
				cell = createCell(new Paragraph(new Run((string)TryFindResource("reportMovementTimingEffectiveSignalTimingCCG"))) { FontWeight = FontWeights.Bold, Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style });
			}

			row.Cells.Add(cell);
			trg.Rows.Add(row);
			foreach (NetworkSite s in NetworkCCG.SortedNetworkSites)
			{
				// Sites with no output set in this scheme get no header and no bars.
				var outputset = AssignScheme.GetNetworkSiteOutputset(s);
				if (outputset != null)
				{
					cycleTime = outputset.CurrentOutputSequence.Cycle_time;
					row = new TableRow { Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush };
					cell = createCell(new Paragraph(new Run("Site: " + s.Site.Intersectionid + " [" + s.Name + "]") { FontWeight = FontWeights.Bold }));
					cell.Padding = new Thickness(5, 5, 0, 5);

					row.Cells.Add(cell);
					trg.Rows.Add(row);

					// An empty row adds a gap between the site header and its bars.
					trg.Rows.Add(new TableRow());

					IEnumerable<Output_movement_vehicle_od_mc_gp> legGroupOutputMovementVehicleODMCgps;

					// With option 0, only records of movement class 1 or with timing data type 1
					// are kept. Any other value keeps records of every class.
					if (UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 0)
					{
						legGroupOutputMovementVehicleODMCgps = outputset.Output_movement_vehicle_ods.SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs).SelectMany(od => od.Output_movement_vehicle_od_mc_gps.Where(mc_gp => mc_gp.Output_movement_vehicle_od_mc.MC_class == 1 || mc_gp.Timing_data_type == 1));
					}
					else
					{
						legGroupOutputMovementVehicleODMCgps = outputset.Output_movement_vehicle_ods.SelectMany(m => m.CurrentVersionOutputMovementVehicleODMCs).SelectMany(od => od.Output_movement_vehicle_od_mc_gps);
					}

					// Each group collects the green period records of one origin, local
					// destination and movement class. The supplied comparer decides which keys
					// count as equal.
					var outputODMCGPGroups = legGroupOutputMovementVehicleODMCgps.GroupBy(mc_gp => new OriginDesignation(mc_gp.Output_movement_vehicle_od_mc.Output_movement_vehicle_od.Origin, (enumSILocalTurnsWithDriveRule)mc_gp.Output_movement_vehicle_od_mc.LocalDestinationForSorting, (enumSIMovementClasses)mc_gp.Output_movement_vehicle_od_mc.MC_class), new OriginDesignationComparer());

					enumSILegOrientations firstLeg = UserSettingsManager.Options_Interface.StartingLegInReports;
					int legOrder = UserSettingsManager.Options_Interface.LegOrderInReports;

					IOrderedEnumerable<IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp>> orderedOutputODMCGPGroups;

					// With legOrder 1, groups sort descending on (origin - firstLeg + 7) % 8, so
					// legs run backwards from the first leg. For firstLeg 2: origin 2 gives 7,
					// origin 1 gives 6, origin 3 gives 0 and comes last. Any other value sorts
					// ascending on (origin - firstLeg + 8) % 8, so legs run forwards. For firstLeg
					// 2: origin 2 gives 0 and origin 3 gives 1.
					if (legOrder == 1)
					{
						// When pairing, a leg with an opposite leg takes the larger of its own key
						// and the key of the leg four positions away. The two legs then share a
						// primary key and sit next to each other, and the second key orders them.
						if (UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
						{
							orderedOutputODMCGPGroups = outputODMCGPGroups
								.OrderByDescending(g => outputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null
									? Math.Max(((int)g.Key.Origin + 4 - (int)firstLeg + 7) % 8, ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
									: ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
								.ThenByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
								.ThenBy(g => g.Key.TurnDesignation);
						}
						else
						{
							orderedOutputODMCGPGroups = outputODMCGPGroups
								.OrderByDescending(g => ((int)g.Key.Origin - (int)firstLeg + 7) % 8)
								.ThenBy(g => g.Key.TurnDesignation);
						}
					}
					else
					{
						if (UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
						{
							// Ascending form of the pairing rule. For firstLeg 0, origin 4 with an
							// opposite leg gets min((4+4)%8, 4) = 0, so it sorts right after leg
							// 0.
							orderedOutputODMCGPGroups = outputODMCGPGroups
								.OrderBy(g => outputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg == null
									? ((int)g.Key.Origin - (int)firstLeg + 8) % 8
									: Math.Min(((int)g.Key.Origin + 4 - (int)firstLeg + 8) % 8, ((int)g.Key.Origin - (int)firstLeg + 8) % 8))
								.ThenBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
								.ThenBy(g => g.Key.TurnDesignation);
						}
						else
						{
							orderedOutputODMCGPGroups = outputODMCGPGroups
								.OrderBy(g => ((int)g.Key.Origin - (int)firstLeg + 8) % 8)
								.ThenBy(g => g.Key.TurnDesignation);
						}
					}


					foreach (var phaseGroup in orderedOutputODMCGPGroups)
					{
						// A group made of a single record whose end gain, start loss and effective
						// start and end times are all zero is skipped.
						if (phaseGroup.Count() != 1 || phaseGroup.First().End_gain != 0 || phaseGroup.First().Eff_end_time != 0 || phaseGroup.First().Start_loss != 0 || phaseGroup.First().Eff_start_time != 0)
						{
							var originDesignation = phaseGroup.Key;
							// The turn designation is taken modulo 8 before it is compared with
							// the movement's local destination.
							var movement = s.Site.SortedExistingMovVehODs.Where(m => m.Origin == originDesignation.Origin && (int)m.LocalDestination == (int)originDesignation.TurnDesignation % 8).SingleOrDefault();

							if (movement != null)
							{
								bool firstSegmentBorderless = false;
								List<SignalTimingBarSegment> barSegments;

								// The control type comes from the current version record whose
								// movement class matches this group's class.
								enumSIMovementControlTypes controlType = (enumSIMovementControlTypes)outputset.Output_movement_vehicle_ods.FirstOrDefault(od => od.Origin == movement.Origin && od.Destination == movement.Destination)
									.CurrentVersionOutputMovementVehicleODMCs.FirstOrDefault(m => m.MC_class == (int)phaseGroup.Key.MovementClass).Effective_control;

								if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
								{
									barSegments = GetEffectivePhaseSegments(cycleTime, extraTime, phaseGroup, controlType);
								}
								else
								{
									var phases = outputset.CurrentOutputSequence.SortedOutputPhases.Where(op => op.Phase != null).ToList();

									// For signalised control types, the bar is drawn with
									// TransparentIntergreen set.
									firstSegmentBorderless = controlType == enumSIMovementControlTypes.Signalised || controlType == enumSIMovementControlTypes.Signalised_Low_Ratio_Fl;

									barSegments = GetDisplayedBarSegments(s, cycleTime, extraTime, phases, phaseGroup.Key.MovementClass, movement, controlType);
								}

								row = new TableRow();

								string text = movement.Display_od_id + " (" + phaseGroup.Key.Origin + " " + phaseGroup.Key.TurnDesignation + ")";

								// The class name is appended for any class other than light
								// vehicles, and for every class when option 1 shows all classes.
								if (phaseGroup.Key.MovementClass != enumSIMovementClasses.LightVehicles || UserSettingsManager.Options_SignalTimingOutput.MCForSignalTimingOutput == 1)
								{
									text += " " + s.Site.IncludedMovementClasses.Single(mc => mc.MC_class == (int)phaseGroup.Key.MovementClass).Name_ForDisplay;
								}

								// A width of 620 at a scale of 2 gives 1240, matching
								// timingBarWidth.
								var signalTimingBar = new SignalTimingBar
								{
									ShowCycleTime = false,
									Title = text,
									CycleTime = cycleTime,
									TransparentIntergreen = firstSegmentBorderless,
									ExtraTime = extraTime,
									Segments = barSegments,
									Width = 620,
									LayoutTransform = new System.Windows.Media.ScaleTransform(2, 2)
								};

								// Measure, Arrange and UpdateLayout lay the bar out at full size
								// before it is placed in the Viewbox.
								signalTimingBar.Measure(new Size(timingBarWidth, timingBarHeight));
								signalTimingBar.Arrange(new Rect(0, 0, timingBarWidth, timingBarHeight));
								signalTimingBar.UpdateLayout();

								// The Viewbox shows the bar at 620 by 80. The container asks for a
								// 2480 by 320 copy source.
								var viewbox = new Viewbox { Width = timingBarWidth / 2, Height = timingBarHeight / 2, Child = signalTimingBar, Margin = new Thickness(5, 0, 0, 0)};
								var container = new BitmappableInlineUIContainer(viewbox) { PreferredCopySourceHeight = timingBarHeight * 2, PreferredCopySourceWidth = timingBarWidth * 2 };
								cell = createCell(new Paragraph(container));
								cell.BorderThickness = new Thickness(0);
								row.Cells.Add(cell);

								trg.Rows.Add(row);
							}
						}
					}
				}
			}

			tableTimingDiagrams.RowGroups.Add(trg);

			#endregion
		}

		

		/// <summary>
		/// Builds one segment per phase, green where the movement runs and red elsewhere, then
		/// merges greens that fall in the same critical green period and merges adjacent reds,
		/// including across the cycle wrap. Next it inserts intergreen segments between neighbours,
		/// turns a red that follows a green into yellow, and finally merges runs of reds that do
		/// not follow a yellow. Unsignalised movements get a single green segment covering the
		/// whole cycle.
		/// </summary>
		private List<SignalTimingBarSegment> GetDisplayedBarSegments(NetworkSite nwSite, double cycleTime, double extraTime, IEnumerable<Output_phase> phases, enumSIMovementClasses movClass, Movement_vehicle_od movement, enumSIMovementControlTypes controlType)
		{
			var outputset = AssignScheme.GetNetworkSiteOutputset(nwSite);

			if (controlType == enumSIMovementControlTypes.Unsignalised)
			{
				return new List<SignalTimingBarSegment>(new[] { new SignalTimingBarSegment(cycleTime, extraTime) { Start = 0, End = cycleTime, PhaseTime = cycleTime, Type = SignalTimingBarSegmentType.Green } });
			}

			// Critical green periods for this origin, destination and class decide which adjacent
			// greens can be merged.
			List<Output_movement_vehicle_od_mc_gp> criticalODMCgps = outputset.GetOutputCriticalMovODMCgps_byODMC(movement.Origin, movement.Destination, (int)movClass);
			Output_movement_vehicle_od odFound = outputset.Output_movement_vehicle_ods.FirstOrDefault(m => m.Origin == movement.Origin && m.Destination == movement.Destination);
			// If no output OD matches, no phase counts as running, so every phase segment is red.
			List<Output_phase> runningOnOutputPhases = odFound == null ? new List<Output_phase>() : odFound.RunningOnOutputPhases;

			// Start and End are reduced modulo the cycle. With a cycle of 90, a green start of 95
			// becomes 5.
			List<SignalTimingBarSegment> phaseSegments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
			{
				Start = p.Green_start % cycleTime,
				End = p.Green_end % cycleTime,
				PhaseTime = p.Displayed_green_time,
				Type = runningOnOutputPhases.Any(o => o == p) ? SignalTimingBarSegmentType.Green : SignalTimingBarSegmentType.Red,
				Phase = p
			}).OrderBy(s => s.Start).ToList();

			// After a merge, i is stepped back, so the merged segment is compared with its new
			// neighbour.
			for (int i = 1; i < phaseSegments.Count; i++)
			{
				var segment = phaseSegments[i - 1];
				var nextSegment = phaseSegments[i];

				if (PhasesInSameGreenPeriod(segment, nextSegment, criticalODMCgps))
				{
					segment.End = nextSegment.End;
					phaseSegments.Remove(nextSegment);
					i--;
				}
			}

			var firstSegment = phaseSegments.First();
			var lastSegment = phaseSegments.Last();

			// The last and first segments are neighbours across the cycle end. Merging them moves
			// the first segment's end onto the last segment.
			if (phaseSegments.Count > 1 && PhasesInSameGreenPeriod(lastSegment, firstSegment, criticalODMCgps))
			{
				lastSegment.End = firstSegment.End;
				phaseSegments.Remove(firstSegment);
			}

			for (int i = 1; i < phaseSegments.Count; i++)
			{
				var segment = phaseSegments[i - 1];
				var nextSegment = phaseSegments[i];

				if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red)
				{
					segment.End = nextSegment.End;
					phaseSegments.Remove(nextSegment);
					i--;
				}
			}

			// firstSegment and lastSegment are taken again after the red merge, because merging
			// can remove the segment that was last before it.
			firstSegment = phaseSegments.First();
			lastSegment = phaseSegments.Last();
			if (phaseSegments.Count > 1 && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Type == SignalTimingBarSegmentType.Red)
			{
				lastSegment.End = firstSegment.End;
				phaseSegments.Remove(firstSegment);
			}

			// barSegments is a sorted copy. phaseSegments stays as it is, because the intergreen
			// loop below pairs its entries.
			List<SignalTimingBarSegment> barSegments = phaseSegments.OrderBy(s => s.Start).ToList();

			int barCount = phaseSegments.Count;

			if (barCount > 0)
			{
				// If the last segment's end, less one cycle, differs from the first segment's
				// start, an intergreen is added across the wrap as well.
				if (phaseSegments.Last().End - cycleTime != phaseSegments.First().Start)
				{
					var segment = phaseSegments.Last();
					var nextSegment = phaseSegments.First();
					// The phase passed in is the one just before the segment's phase in sorted
					// order. When the segment's phase is first, TakeWhile yields nothing and the
					// sequence's last phase is used.
					var outputPhase = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(op => op.Phase.Name != segment.Phase.Phase.Name).LastOrDefault() ?? outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
					barSegments.AddRange(AddInterGreenSegments(segment, nextSegment, outputPhase, cycleTime, extraTime));
				}

				// barCount was taken before any segments were added, so only pairs of the original
				// merged segments are visited.
				for (int i = 1; i < barCount; i++)
				{
					var segment = phaseSegments[i - 1];
					var nextSegment = phaseSegments[i];
					var outputPhase = outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(op => op.Phase.Name != segment.Phase.Phase.Name).LastOrDefault() ?? outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
					barSegments.AddRange(AddInterGreenSegments(segment, nextSegment, outputPhase, cycleTime, extraTime));
				}
			}

			// Sorting again places the added intergreen segments between the phase segments.
			barSegments = barSegments.OrderBy(s => s.Start).ToList();

			for (int i = 1; i < barSegments.Count; i++)
			{
				var segment = barSegments[i - 1];
				var nextSegment = barSegments[i];

				// A red right after a green becomes yellow when the green's phase has a yellow
				// time.
				if (segment.Type == SignalTimingBarSegmentType.Green && nextSegment.Type == SignalTimingBarSegmentType.Red && segment.Phase.Yellow_time > 0)
				{
					nextSegment.Type = SignalTimingBarSegmentType.Yellow;
				}
			}

			firstSegment = barSegments.First();
			lastSegment = barSegments.Last();

			if (lastSegment.Type == SignalTimingBarSegmentType.Green && firstSegment.Type == SignalTimingBarSegmentType.Red && lastSegment.Phase.Yellow_time > 0)
			{
				firstSegment.Type = SignalTimingBarSegmentType.Yellow;
			}

			// Every index gets an entry: the loop sets indices 1 and above, and the following line
			// sets index 0. A red that follows a yellow is kept out of the merges below as their
			// first member, so no red after it is folded into it.
			var followsYellow = new Dictionary<SignalTimingBarSegment, bool>();

			for (int i = 1; i < barSegments.Count; i++)
			{
				followsYellow[barSegments[i]] = barSegments[i - 1].Type == SignalTimingBarSegmentType.Yellow && barSegments[i].Type == SignalTimingBarSegmentType.Red;
			}

			followsYellow[firstSegment] = lastSegment.Type == SignalTimingBarSegmentType.Yellow && firstSegment.Type == SignalTimingBarSegmentType.Red;

			for (int i = 1; i < barSegments.Count; i++)
			{
				var segment = barSegments[i - 1];
				var nextSegment = barSegments[i];

				// Merged-away segments keep their dictionary entries, and those entries are never
				// read again.
				if (segment.Type == SignalTimingBarSegmentType.Red && nextSegment.Type == SignalTimingBarSegmentType.Red && !followsYellow[segment])
				{
					segment.End = nextSegment.End;
					barSegments.Remove(nextSegment);
					i--;
				}
			}

			firstSegment = barSegments.First();
			lastSegment = barSegments.Last();

			if (lastSegment.Type == SignalTimingBarSegmentType.Red && firstSegment.Type == SignalTimingBarSegmentType.Red && !followsYellow[lastSegment])
			{
				lastSegment.End = firstSegment.End;
				barSegments.Remove(firstSegment);
			}

			return barSegments;
		}

		/// <summary>
		/// Returns true only when both segments are green and some critical period covers the span
		/// from the first green start to the second green end, within 0.00001. Non-wrapping period
		/// 20–50 with green start 22 and green end 48 gives true. A period that wraps (start not
		/// below end) needs only one side inside it when the span itself does not wrap, and both
		/// sides when it does.
		/// </summary>
		private bool PhasesInSameGreenPeriod(SignalTimingBarSegment firstSegment, SignalTimingBarSegment secondSegment, List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods)
		{
			if (firstSegment.Type == SignalTimingBarSegmentType.Green && secondSegment.Type == SignalTimingBarSegmentType.Green)
			{
				foreach (var gp in odmcGreenPeriods)
				{
					if (gp.Displayed_start_time < gp.Displayed_end_time)
					{
						if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end && firstSegment.Phase.Green_start >= gp.Displayed_start_time - 0.00001F && secondSegment.Phase.Green_end <= gp.Displayed_end_time + 0.00001F)
						{
							return true;
						}
					}
					else if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end)
					{
						if (firstSegment.Phase.Green_start >= gp.Displayed_start_time - 0.00001F || secondSegment.Phase.Green_end <= gp.Displayed_end_time + 0.00001F)
						{
							return true;
						}
					}
					else if (firstSegment.Phase.Green_start >= gp.Displayed_start_time - 0.00001F && secondSegment.Phase.Green_end <= gp.Displayed_end_time + 0.00001F)
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// The phase passed in supplies the yellow and all-red times. The segment's own phase
		/// supplies the change time and the start intergreen.
		/// </summary>
		private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
		{
			double allRedTime = nextOutputPhase.Phase.All_red_time;
			double displayedGreenTime = segment.Phase.Displayed_green_time;
			double yellowTime = nextOutputPhase.Phase.Yellow_time;
			double phaseStart = segment.Phase.Change_time;
			double nextPhaseStart = nextSegment.Phase.Change_time;

			if (nextPhaseStart == 0)
			{
				nextPhaseStart = cycleTime;
			}

			var intergreenList = new List<SignalTimingBarSegment>();

			// When yellow plus all-red equals the start intergreen, they are drawn separately. For
			// change time 30, yellow 3 and all-red 2, yellow runs 30–33, red runs 33–35, and the
			// segment is moved to start at 35 and end at the next change time.
			if (yellowTime + allRedTime == segment.Phase.Start_intergreen)
			{
				double yellowStart = phaseStart;
				double redStart = yellowStart + yellowTime;
				double redEnd = redStart + allRedTime;

				segment.Start = redEnd % cycleTime;
				segment.End = nextPhaseStart % cycleTime;

				if (yellowTime > 0)
				{
					intergreenList.Add(new SignalTimingBarSegment(cycleTime, extraTime)
					{
						Start = yellowStart % cycleTime,
						End = redStart % cycleTime,
						Type = SignalTimingBarSegmentType.Yellow,
						Phase = segment.Phase
					});
				}

				if (allRedTime > 0)
				{
					intergreenList.Add(new SignalTimingBarSegment(cycleTime, extraTime)
					{
						ShowStartLabel = false,
						Start = redStart % cycleTime,
						End = redEnd % cycleTime,
						Type = SignalTimingBarSegmentType.Red,
						Phase = segment.Phase
					});
				}

				// When this segment has no displayed green and the next phase has no phase time,
				// both titles go on the next segment.
				if (displayedGreenTime == 0 && nextSegment.Phase.Phase_time == 0)
				{
					nextSegment.Title = segment.Title + " " + nextSegment.Title;
					segment.Title = "";
				}
			}
			else
			{
				// Otherwise one averaged intergreen block of start-intergreen length is drawn from
				// the change time.
				var startIntergreen = segment.Phase.Start_intergreen;
				var averagedIntergreenEnd = phaseStart + startIntergreen;

				if (startIntergreen > 0)
				{
					intergreenList.Add(new SignalTimingBarSegment(cycleTime, extraTime)
					{
						Start = phaseStart % cycleTime,
						End = averagedIntergreenEnd % cycleTime,
						Type = SignalTimingBarSegmentType.AveragedIntergreen,
						Phase = segment.Phase
					});
				}
			}

			return intergreenList;
		}

		/// <summary>
		/// Greens come straight from the effective start and end times, and red fills each gap. For
		/// a cycle of 90 with greens 10–40 and 50–80, a red is added for 40–50 and another from the
		/// last green's end, brought into range by MakeInRange, back to 10. The reds are appended
		/// after the greens, so the list is not sorted by start.
		/// </summary>
		private List<SignalTimingBarSegment> GetEffectivePhaseSegments(double cycleTime, double extraTime, IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup, enumSIMovementControlTypes controlType)
		{
			if (controlType == enumSIMovementControlTypes.Unsignalised)
			{
				return new List<SignalTimingBarSegment>(new[] { new SignalTimingBarSegment(cycleTime, extraTime) { Start = 0, End = cycleTime, PhaseTime = cycleTime, Type = SignalTimingBarSegmentType.Green } });
			}

			var barSegments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
			{
				Start = p.Eff_start_time,
				End = p.Eff_end_time,
				Type = SignalTimingBarSegmentType.Green
			}).OrderBy(s => s.Start).ToList();

			int barCount = barSegments.Count;

			if (barCount > 0)
			{
				if (barSegments.Last().End - cycleTime != barSegments.First().Start)
				{
					// The wrap red is skipped when the range-adjusted end already equals the first
					// start.
					double phaseStart = SignalTimingBar.MakeInRange(barSegments.Last().End, 0, cycleTime, cycleTime);
					double nextPhaseStart = barSegments.First().Start;
					if (phaseStart != nextPhaseStart)
					{
						barSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
						{
							Start = phaseStart % cycleTime,
							End = nextPhaseStart,
							Type = SignalTimingBarSegmentType.Red
						});
					}
				}

				for (int i = 1; i < barCount; i++)
				{
					var segment = barSegments[i - 1];
					var nextSegment = barSegments[i];

					if (segment.End != nextSegment.Start)
					{
						barSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = segment.End, End = nextSegment.Start, Type = SignalTimingBarSegmentType.Red });
					}
				}
			}

			return barSegments;
		}
	}
}
