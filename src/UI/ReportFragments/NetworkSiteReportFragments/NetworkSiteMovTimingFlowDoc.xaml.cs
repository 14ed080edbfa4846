/*
 * Builds a one-cell report table that draws the current sequence's signal timing as a bar. The
 * table is rebuilt when the document content is created, when the site output option changes, and
 * while a network site is set, whenever the UserSettingsManager signal-timing output event fires.
 * Each rebuild turns the phases into green segments ordered by start and adds yellow, all-red or
 * averaged intergreen segments between each phase and the next around the cycle, moving the green
 * segments in place.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
	public partial class NetworkSiteMovTimingFlowDoc : BaseNetworkSiteOutputFlowDocument
	{
		public NetworkSiteMovTimingFlowDoc() => InitializeComponent();

		protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.NetworkSitePropertyChanged(args);
			// Unhooking from the old site before hooking for the new one keeps a single
			// subscription, so one setting change triggers only one rebuild.
			if (args.OldValue != null) UserSettingsManager.Options_Signal_Timing_Output_Changed -= UserSettingsManager_Options_Signal_Timing_Output_Changed;
			if (args.NewValue != null) UserSettingsManager.Options_Signal_Timing_Output_Changed += UserSettingsManager_Options_Signal_Timing_Output_Changed;
		}

		private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e) => populateTimingTable();

		protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
		{
			base.SiteOutputOptionPropertyChanged(args);
			populateTimingTable();
		}

		protected override void CreateDocumentContent() => populateTimingTable();

		private void populateTimingTable()
		{
			// Constants for segment bar.
			const double width = 1240;
			const double height = 160;

			const int extraTime = 15;

			var rowGroups = new TableRowGroup();

			// Create table header.
			tableTimingDiagrams.Columns.Clear();
			// Clearing first lets every trigger rebuild from scratch instead of appending a second
			// heading and bar.
			tableTimingDiagrams.RowGroups.Clear();
			tableTimingDiagrams.Columns.Add(new TableColumn() { Width = new GridLength(1, GridUnitType.Star) });
			var heading = new TableRow();
			var par2 = new Paragraph(new Run((string)TryFindResource("reportMovementTimingDisplayedSignalTiming"))) { FontWeight = FontWeights.Bold };
			par2.Style = GetSiteOutputOptionParaStyle();
			var cell2 = createCell(par2);
			heading.Cells.Add(cell2);
			rowGroups.Rows.Add(heading);

			// With no site output the method returns before the row group is attached, so the
			// table keeps only its column.
			if (SiteOutput == null) return;
			var cycleTime = SiteOutput.CurrentOutputSequence.Cycle_time;

			// Get signal phases.
			var phases = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).ToList();

			var segments = GetDisplayedBarSegments(cycleTime, extraTime, phases);

			// Make a signal bar.
			var row = new TableRow();
			// A bar 620 wide (20 * 31) doubled by the LayoutTransform lays out at 1240, matching
			// the measure width. The 620 by 80 Viewbox halves it again, and the copy source
			// requests 2480 by 320.
			var bar = new SignalTimingBar()
			{
				ShowTitle = false,
				ShowSegmentTitles = true,
				ShowCycleTime = false,
				ShowSegmentDurationLabels = false,
				CycleTime = cycleTime,
				ExtraTime = extraTime,
				Segments = segments,
				Width = 20 * 31
			};
			bar.LayoutTransform = new ScaleTransform(2, 2);
			bar.Measure(new Size(width, height));
			bar.Arrange(new Rect(0, 0, width, height));
			bar.UpdateLayout();
			var viewBox = new Viewbox { Width = width / 2, Height = height / 2, Margin = new Thickness(5, 0, 0, 0) };
			viewBox.Child = bar;
			var container = new BitmappableInlineUIContainer(viewBox) { PreferredCopySourceWidth = width * 2, PreferredCopySourceHeight = height * 2 };
			var cell3 = createCell(new Paragraph(container));
			cell3.BorderThickness = new Thickness(0);
			row.Cells.Add(cell3);
			rowGroups.Rows.Add(row);
			tableTimingDiagrams.RowGroups.Add(rowGroups);
		}

		/// <summary>
		/// Lazily copies an inline tree. A Run becomes a new Run carrying only its text, and a Span
		/// becomes a new instance of its runtime type filled with recursively cloned children.
		/// Other inline kinds are dropped, and no formatting is copied.
		/// </summary>
		private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
		{
			foreach (var inline in inlines)
			{
				if (inline is Run)
				{
					yield return new Run(((Run)inline).Text);
				}
				else if (inline is Span)
				{
					var cloneSpan = (Span)Activator.CreateInstance(inline.GetType());
					foreach (var childInline in CloneInlines(((Span)inline).Inlines)) cloneSpan.Inlines.Add(childInline);
					yield return cloneSpan;
				}
			}
		}

		/// <summary>
		/// Each green segment is passed once as the first argument of AddInterGreenSegments, paired
		/// with the segment after it by start, with the last wrapping to the first. That call may
		/// move Start and End, so the result is sorted again.
		/// </summary>
		private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, int extraTime, IEnumerable<Output_phase> phases)
		{
			// Create an actual segment for each specified phase.
			var segments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
			{
				Start = p.Green_start % cycleTime,
				End = p.Green_end,
				Type = SignalTimingBarSegmentType.Green,
				Title = p.Phase.Name,
				Phase = p
			}).OrderBy(s => s.Start).ToList();
			var actualSegmentCount = segments.Count;

			// Now create interGreens.
			var additionalSegments = new List<SignalTimingBarSegment>();
			if (actualSegmentCount > 0)
			{
				// The last segment wraps around to the first one.
				var segment = segments.Last();
				var nextSegment = segments.First();
				// nextOutputPhase is the phase listed just before this segment's phase, matched by
				// name. When the segment's phase comes first, TakeWhile yields nothing and the
				// last phase is used.
				var nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases
					.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
				if (nextOutputPhase == null) nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
				additionalSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));

				// With one segment, only the wrap-around pair runs, pairing the segment with
				// itself.
				for (var pNum = 1; pNum < actualSegmentCount; pNum++)
				{
					segment = segments[pNum - 1];
					nextSegment = segments[pNum];
					nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases
						.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
					if (nextOutputPhase == null) nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
					additionalSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
				}
			}
			return segments.Concat(additionalSegments).OrderBy(s => s.Start).ToList();
		}

		private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
		{
			// Examine this phase.
			double allRedTime = nextOutputPhase.Phase.All_red_time;
			double displayedGreenTime = segment.Phase.Displayed_green_time;
			double yellowTime = nextOutputPhase.Phase.Yellow_time;
			double changeTime = segment.Phase.Change_time;

			// Examine next phase start time.
			double nextChangeTime = nextSegment.Phase.Change_time;

			// Compute time until the next phase starts.
			var intergreenTime = SignalTimingBar.MakeInRange(nextChangeTime - changeTime, 0, cycleTime, cycleTime);
			if (nextChangeTime == 0) nextChangeTime = cycleTime;

			var additionalSegments = new List<SignalTimingBarSegment>();

			// When yellow plus all-red differs from the typed start intergreen, one averaged block
			// of that length is shown from the change time and the green segment is left
			// unchanged. A value of zero or less adds nothing.
			if (yellowTime + allRedTime != segment.Phase.Start_intergreen)
			{
				// Show the typed start intergreen as an averaged intergreen.
				double startIntergreen = segment.Phase.Start_intergreen;
				var intergreenEnd = changeTime + startIntergreen;
				if (startIntergreen > 0)
				{
					additionalSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
					{
						Start = changeTime % cycleTime,
						End = intergreenEnd % cycleTime,
						Type = SignalTimingBarSegmentType.AveragedIntergreen,
						Phase = segment.Phase
					});
				}
				return additionalSegments;
			}

			double trueYellowTime;
			double trueAllRedTime;
			double trueGreenTime;
			// Any inexact match takes the fitting path, which fills yellow, then all-red, then
			// green. An intergreen of 5 with yellow 3, all-red 4 and green 10 gives 3, 2 and 0.
			if (displayedGreenTime + yellowTime + allRedTime == intergreenTime)
			{
				trueYellowTime = yellowTime;
				trueAllRedTime = allRedTime;
				trueGreenTime = displayedGreenTime;
			}
			else
			{
				// Fit the yellow, all-red and green into the available time.
				trueYellowTime = Math.Min(intergreenTime, yellowTime);
				trueAllRedTime = Math.Min(intergreenTime - trueYellowTime, allRedTime);
				trueGreenTime = Math.Min(intergreenTime - (trueYellowTime + trueAllRedTime), displayedGreenTime);
			}

			// For cycle 60, change time 58, yellow 3 and all-red 2, yellow runs from 58 to 1 and
			// red from 1 to 3. Green then starts at 3 and ends at the next change time.
			var yellowStart = changeTime;
			var allRedStart = yellowStart + trueYellowTime;
			var greenStart = allRedStart + trueAllRedTime;
			segment.Start = greenStart % cycleTime;
			segment.End = nextChangeTime % cycleTime;

			if (trueYellowTime > 0)
			{
				additionalSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
				{
					Start = yellowStart % cycleTime,
					End = allRedStart % cycleTime,
					Type = SignalTimingBarSegmentType.Yellow,
					Phase = segment.Phase
				});
			}
			if (trueAllRedTime > 0)
			{
				additionalSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
				{
					ShowStartLabel = false,
					Start = allRedStart % cycleTime,
					End = greenStart % cycleTime,
					Type = SignalTimingBarSegmentType.Red,
					Phase = segment.Phase
				});
			}

			// A phase left with no green, followed by one with zero Phase_time, hands its title to
			// the next segment, so "A" and "B" become "A B".
			if (trueGreenTime == 0 && nextSegment.Phase.Phase_time == 0)
			{
				// No green shown for this phase, so its title moves to the next segment.
				nextSegment.Title = segment.Title + " " + nextSegment.Title;
				segment.Title = "";
			}
			return additionalSegments;
		}
	}
}
