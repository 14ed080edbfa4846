/*
 * Builds a report section that draws one signal timing bar per pedestrian crossing, plus an
 * optional legend, from the current output set. CreateDocumentContent clears both tables, groups
 * the output green periods by origin, stage and crossing type, orders the groups by the user's leg
 * settings and passes them to PopulateTimingTable. For each group that table builder picks either
 * effective segments (GetPedestrianPhaseSegments) or displayed segments with clearance, yellow and
 * red parts (GetDisplayedPedPhaseSegments), then renders the bar into a scaled, bitmap-copyable
 * container. Content is rebuilt when the site, the report template fragment or the leg order
 * setting changes.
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
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments;

public partial class SiteMovementTimingPedestrianFlowDoc : BaseSiteOutputFlowDocument
{
    public SiteMovementTimingPedestrianFlowDoc()
    {
        InitializeComponent();
    }

    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // The handler is detached from the old site before the base class runs and attached only
        // once a new site is set, so a sequence of site changes leaves no more than one
        // subscription to the settings event.
        if (args.OldValue != null)
            UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;

        base.SitePropertyChanged(args);

        if (args.NewValue != null)
            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
    }

    protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.UserReportTemplateReportFragmentPropertyChanged(args);

        // Without a site there is nothing to build, so template changes before a site is assigned
        // are ignored.
        if (Site == null)
            return;
        CreateDocumentContent();
    }

    private void UserSettingsManager_StandardReportFragmentSettingsChanged(object? sender, EventArgs e)
    {
        CreateDocumentContent();
    }

    protected override void CreateDocumentContent()
    {
        // Both tables are emptied first so that every early return below leaves an empty section
        // rather than stale diagrams.
        ClearTimingTable();
        ClearLegend();

        if (Outputset == null)
            return;

        // Groups keyed by origin, stage and type via OriginStageComparer, so periods of the same
        // crossing share one bar. This first ordering shifts diagonal origins up by 8, but the
        // ordering applied below replaces it as the primary key and, since LINQ ordering is
        // stable, it survives only as a tie-break.
        IOrderedEnumerable<IGrouping<OriginStage, Output_movement_ped_gp>> pedestrianPhases = Outputset.CurrentVersionOutputMovementPeds
            .SelectMany(m => m.Output_movement_ped_gps)
            .GroupBy(s => new OriginStage(s.Output_movement_ped.Origin, s.Output_movement_ped.Stage_no, (enumSIPedMovTypes)s.Output_movement_ped.Type),
                new OriginStageComparer())
            .OrderBy(g => (g.Key.Type == enumSIPedMovTypes.Diagonal) ? (enumSILegOrientations)((int)(g.Key.Origin) + 8) : g.Key.Origin);
        var firstLeg = UserSettingsManager.Options_Interface.StartingLegInReports;
        var legOrder = UserSettingsManager.Options_Interface.LegOrderInReports;

        // Every branch first sorts non-diagonal crossings before diagonal ones, then ranks each
        // origin relative to the starting leg with modulo 8 arithmetic. Example with firstLeg 2,
        // ascending: origin 2 ranks (2-2+8)%8 = 0 and origin 1 ranks 7, so the starting leg comes
        // first.
        if (UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
        {
            // Descending with +7: for firstLeg 2, origin 2 ranks 7 (first) and origin 3 ranks 0
            // (last), so legs run backwards from the starting leg. A leg with an opposite leg
            // takes the larger rank of itself and the origin 4 away, so the pair sorts together;
            // the last key orders within the pair.
            if (legOrder == 1)
            {
                pedestrianPhases = pedestrianPhases
                    .OrderBy(g => g.Key.Type == enumSIPedMovTypes.Diagonal)
                    .ThenByDescending(g => (Outputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null)
                        ? Math.Max((((int)g.Key.Origin) + 4 - (int)firstLeg + 7) % 8, (((int)g.Key.Origin) - (int)firstLeg + 7) % 8)
                        : (((int)g.Key.Origin) - (int)firstLeg + 7) % 8)
                    .ThenByDescending(g => (((int)g.Key.Origin) - (int)firstLeg + 7) % 8);
            }
            else
            {
                // A leg with an opposite leg takes the smaller rank of itself and the origin 4
                // away. Example with firstLeg 0: origin 1 ranks 1 and origin 5 ranks min((5+4)%8,
                // 5) = 1, so both tie and the final key puts 1 before 5.
                pedestrianPhases = pedestrianPhases
                    .OrderBy(g => g.Key.Type == enumSIPedMovTypes.Diagonal)
                    .ThenBy(g => (Outputset.Output_legs.FirstOrDefault(l => l.Orientation == g.Key.Origin).Leg.OppositeLeg != null)
                        ? Math.Min((((int)g.Key.Origin) + 4 - (int)firstLeg + 8) % 8, (((int)g.Key.Origin) - (int)firstLeg + 8) % 8)
                        : (((int)g.Key.Origin) - (int)firstLeg + 8) % 8)
                    .ThenBy(g => (((int)g.Key.Origin) - (int)firstLeg + 8) % 8);
            }
        }
        else
        {
            if (legOrder == 1)
            {
                pedestrianPhases = pedestrianPhases
                    .OrderBy(g => g.Key.Type == enumSIPedMovTypes.Diagonal)
                    .ThenByDescending(g => (((int)g.Key.Origin) - (int)firstLeg + 7) % 8);
            }
            else
            {
                pedestrianPhases = pedestrianPhases
                    .OrderBy(g => g.Key.Type == enumSIPedMovTypes.Diagonal)
                    .ThenBy(g => (((int)g.Key.Origin) - (int)firstLeg + 8) % 8);
            }
        }

        // When pedestrians are excluded from the movement timing display, the section stays empty
        // after the clear above.
        if (UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay)
            return;

        // Count enumerates the deferred query, so the grouping and ordering run again inside
        // PopulateTimingTable.
        if (pedestrianPhases.Count() <= 0)
            return;

        PopulateTimingTable(pedestrianPhases);
        PopulateLegend();
    }

    private void ClearTimingTable()
    {
        tableTimingDiagrams.Columns.Clear();
        tableTimingDiagrams.RowGroups.Clear();
    }

    private void ClearLegend()
    {
        tableLegend.Columns.Clear();
        tableLegend.RowGroups.Clear();
    }

    private void PopulateLegend()
    {
        // The legend is shown when the report template fragment asks for it, or when the standard
        // report settings entry with report ID 112 and fragment ID 11203 has LegendVisible set.
        if (((UserRepTemplateReportFragment != null) && UserRepTemplateReportFragment.LegendVisible.Value) ||
            UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 112).StandardReportFragmentSettings.
                FirstOrDefault(s => s.ReportFragmentID == 11203).LegendVisible)
        {
            // The first flag is true only for the Realistic display option, so the legend matches
            // the style of the bars.
            ReportCommon.CreateSignalTimingLegend(tableLegend,
                UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, false, true, true);
        }
    }

    private void PopulateTimingTable(IOrderedEnumerable<IGrouping<OriginStage, Output_movement_ped_gp>> pedestrianPhases)
    {
        // extraTime is passed to every segment and bar. The bar is drawn 1240 by 160 and shown
        // inside a Viewbox of half that size, so scale 2 keeps it sharp when copied.
        double extraTime = 15;
        double width = 1240, height = 160;
        const double scale = 2;
        double cycleTime = Outputset.CurrentOutputSequence.Cycle_time;
        tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

        var rg = new TableRowGroup();

        // Repeats the caller's checks so the method still adds an empty row group if called on its
        // own.
        if (UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay ||
            (pedestrianPhases.Count() <= 0))
        {
            tableTimingDiagrams.RowGroups.Add(rg);
            return;
        }

        var row = new TableRow();

        var cell = createCell(new Paragraph(new Run((string)TryFindResource("reportMovementTimingPedestrianSignalTiming")))
        {
            FontWeight = FontWeights.Bold,
            Style = TryFindResource("outputReportStyleParagraphTitle") as Style
        });

        row.Cells.Add(cell);
        rg.Rows.Add(row);

        row = new TableRow();
        rg.Rows.Add(row);
        foreach (var phaseGroup in pedestrianPhases)
        {
            // A crossing with a single period whose start, end, loss and gain values are all zero
            // is skipped and gets no bar.
            if ((phaseGroup.Count() == 1) &&
                (phaseGroup.First().End_gain == 0) &&
                (phaseGroup.First().Eff_end_time == 0) &&
                (phaseGroup.First().Start_loss == 0) &&
                (phaseGroup.First().Eff_start_time == 0))
                continue;

            List<SignalTimingBarSegment> segments;
            // The Effective option draws effective green only; any other option draws displayed
            // walk time with clearance and intergreen parts, using only output phases that have a
            // Phase.
            if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                segments = GetPedestrianPhaseSegments(phaseGroup, cycleTime, extraTime);
            else
                segments = GetDisplayedPedPhaseSegments(phaseGroup,
                    Outputset.CurrentOutputSequence.Output_phases.Where(op => op.Phase != null), cycleTime, extraTime);

            row = new TableRow();
            // The site movement must match the group's origin, stage and type and be possible and
            // existing; groups with no such movement get no bar.
            Movement_ped p = Site.CurrentVersionMovementPeds
                .Where(p => (p.Origin == phaseGroup.Key.Origin) &&
                            (p.Stage_no == phaseGroup.Key.Stage) &&
                            (p.IsPossible) &&
                            (p.Exists) &&
                            (p.Type == (int)phaseGroup.Key.Type))
                .FirstOrDefault();
            if (p == null)
                continue;

            string title;
            // Type 4 titles omit the origin; the default title shows the zero-based stage as
            // one-based, so stage 0 reads "Stage 1".
            switch (p.Type)
            {
                case 4:
                    title = $"{p.Display_id} ({TryFindResource("dialogtextPedMovDiagonalCrossing")?.ToString()})";
                    break;
                case 1:
                    title = $"{p.Display_id} ({phaseGroup.Key.Origin} {TryFindResource("dialogtextPedMovFullCrossing")?.ToString()})";
                    break;
                case 2:
                    title = $"{p.Display_id} ({phaseGroup.Key.Origin} {TryFindResource("dialogtextPedMovSlipLaneCrossing")?.ToString()})";
                    break;
                default:
                    title = $"{p.Display_id} ({phaseGroup.Key.Origin} Stage {phaseGroup.Key.Stage + 1})";
                    break;
            }

            // Width 620 with a scale transform of 2 fills the 1240 layout width used below.
            var diagram = new SignalTimingBar
            {
                ShowCycleTime = false,
                Title = title,
                CycleTime = cycleTime,
                ExtraTime = extraTime,
                Segments = segments,
                Width = 620,
                LayoutTransform = new ScaleTransform(scale, scale),
            };

            // Measure, Arrange and UpdateLayout lay out the bar at full size before it is placed
            // in the Viewbox.
            diagram.Measure(new Size(width, height));
            diagram.Arrange(new Rect(0, 0, width, height));
            diagram.UpdateLayout();

            // The Viewbox shows the bar at 620 by 80, while copying asks for 2480 by 320 for a
            // sharper bitmap.
            var container = new BitmappableInlineUIContainer(new Viewbox
                {Width = width / scale, Height = height / scale, Child = diagram, Margin = new Thickness(5, 0, 0, 0) })
            {
                PreferredCopySourceWidth = width * scale,
                PreferredCopySourceHeight = height * scale,
            };

            cell = createCell(new Paragraph(container));
            cell.BorderThickness = new Thickness(0);
            row.Cells.Add(cell);
            rg.Rows.Add(row);
        }

        tableTimingDiagrams.RowGroups.Add(rg);
    }

    /// <summary>
    /// Copies Run and Span inlines recursively, keeping only text and the Span's concrete type
    /// through its parameterless constructor; other inline kinds are dropped and no formatting
    /// properties are copied.
    /// </summary>
    private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
    {
        foreach (Inline inline in inlines)
        {
            Inline? clone = null;

            switch (inline)
            {
                case Run run:
                {
                    clone = new Run(run.Text);
                    break;
                }
                case Span span:
                {
                    Span cloneSpan = (Span) Activator.CreateInstance(span.GetType())!;
                    foreach (Inline origInline in CloneInlines(span.Inlines))
                        cloneSpan.Inlines.Add(origInline);

                    clone = cloneSpan;
                    break;
                }
            }

            if (clone != null)
                yield return clone;
        }
    }

    /// <summary>
    /// Builds green segments from effective start times, then fills the gaps with red. Example with
    /// cycle 90 and greens 10–30 and 50–70: a wrap red 70→10 and a gap red 30→50 are added.
    /// </summary>
    private List<SignalTimingBarSegment> GetPedestrianPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, double cycleTime, double extraTime)
    {
        // Sorting by start lets the loop below pair each green with the one before it.
        var segments = phaseGroup
            .Select(p =>
            {
                SignalTimingBarSegment s = new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = p.Eff_start_time,
                    End = p.Eff_start_time + AdjustedSegmentLength(p, p.Eff_green, 1),
                    Type = SignalTimingBarSegmentType.Green
                };
                return s;
            })
            .OrderBy(s => s.Start)
            .ToList();

        // count is taken before any red is added; reds are appended at the end, so indices below
        // count still hold only the sorted greens.
        int count = segments.Count();
        if (count > 0)
        {
            // When the last green ends exactly one cycle after the first begins, the green runs
            // across the cycle boundary and no wrap red is needed.
            if (segments.Last().End - cycleTime != segments.First().Start)
            {
                double start = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
                double end = segments.First().Start;
                if (start != end)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = start,
                        End = end,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            for (int index = 1; index < count; index++)
            {
                var prev = segments[index - 1];
                var p = segments[index];
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = prev.End,
                    End = p.Start,
                    Type = SignalTimingBarSegmentType.Red
                });
            }
        }

        return segments;
    }

    /// <summary>
    /// With option 0 the full length is kept; otherwise it is scaled by the arrival probability
    /// percentage and kept at least minLength. Example: 20 s at 60 gives 12 s; 1 s at 30 gives 0.3,
    /// raised to 1 when minLength is 1.
    /// </summary>
    private double AdjustedSegmentLength(Output_movement_ped_gp greenPeriod, double fullLength, double minLength)
    {
        if (greenPeriod.Prob_ped_arrival_option == 0)
            return fullLength;
        return Math.Max((fullLength * greenPeriod.Prob_ped_arrival / 100.0), minLength);
    }

    /// <summary>
    /// Builds walk segments from displayed start times and adds, per walk, flashing red clearance,
    /// an optional second clearance, and a yellow plus red or an averaged intergreen lead-in. Each
    /// walk keeps its output green period so clearance times can be read later.
    /// </summary>
    private List<SignalTimingBarSegment> GetDisplayedPedPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, IEnumerable<Output_phase> phases, double cycleTime, double extraTime)
    {
        var segments = phaseGroup
            .Select(p =>
            {
                SignalTimingBarSegment s = new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = p.Displayed_start_time,
                    End = p.Displayed_start_time + AdjustedSegmentLength(p, p.Total_walk_time, 1),
                    Type = SignalTimingBarSegmentType.Green, 
                    PedestrianGreenPeriod = p
                };
                return s;
            })
            .OrderBy(s => s.Start)
            .ToList();

        // Like the effective version, later segments are appended so indices below this count stay
        // the sorted walks.
        int phaseSegmentsCount = segments.Count;
        if (phaseSegmentsCount <= 0)
            return segments;

        // The first walk's clearance and lead-in segments are built only inside this wrap check;
        // the loop below starts at index 1 and covers the rest.
        if (segments.Last().End - cycleTime != segments.First().Start)
        {
            SignalTimingBarSegment firstSegment = segments.First(), lastSegment = segments.Last();
            double start = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
            // First throws InvalidOperationException unless some output phase has a green start
            // equal to the first walk's start, so each drawn walk must start exactly on a phase
            // green start.
            Output_phase phase = phases.First(p => p.Green_start == firstSegment.Start);
            if (start != firstSegment.Start)
            {
                // Clearance 1 is kept at least 1 s; clearance 2 uses minimum 0, so it can vanish
                // and its segment is then skipped.
                double phaseSegmentEffectiveEnd = SignalTimingBar.MakeInRange(firstSegment.End + AdjustedSegmentLength(firstSegment.PedestrianGreenPeriod, firstSegment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                double clearance2SegmentEnd = SignalTimingBar.MakeInRange(phaseSegmentEffectiveEnd + AdjustedSegmentLength(firstSegment.PedestrianGreenPeriod, firstSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
                // The previous walk here is the last one in the cycle: its walk end plus both
                // clearances marks where the red before the next lead-in begins.
                double previousEnd = SignalTimingBar.MakeInRange(lastSegment.End + AdjustedSegmentLength(lastSegment.PedestrianGreenPeriod, lastSegment.PedestrianGreenPeriod.Clearance1_time, 1) +
                                                                 AdjustedSegmentLength(lastSegment.PedestrianGreenPeriod, lastSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = firstSegment.End, End = phaseSegmentEffectiveEnd, Type = SignalTimingBarSegmentType.FlashingRed, Phase = phase});
                if (phaseSegmentEffectiveEnd != clearance2SegmentEnd)
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = phaseSegmentEffectiveEnd, End = clearance2SegmentEnd, Type = SignalTimingBarSegmentType.FlashingRedClearance2, ShowStartLabel = false, Phase = phase});

                // When yellow plus all-red equals the start intergreen, they are placed just
                // before the walk. Example with green start 40, yellow 3 and all-red 2: yellow
                // 35→38, then red 38→40.
                if ((phase.Yellow_time + phase.All_red_time) == phase.Start_intergreen)
                {
                    var start1 = SignalTimingBar.MakeInRange(firstSegment.Start - phase.All_red_time - phase.Yellow_time, 0, cycleTime, cycleTime);
                    var end = SignalTimingBar.MakeInRange(start1 + phase.Yellow_time, 0, cycleTime, cycleTime);
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = start1, End = end, Type = SignalTimingBarSegmentType.Yellow, Phase = phase});
                    if (end != firstSegment.Start)
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = end, End = firstSegment.Start, Type = SignalTimingBarSegmentType.Red, Phase = phase, ShowStartLabel = false });
                    // The red from the previous clearance end to the yellow start may wrap the
                    // cycle; ForceDrawArrow is set on this segment.
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = previousEnd, End = start1, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                }
                else
                {
                    // Otherwise one averaged intergreen block runs from the change time for the
                    // intergreen length, wrapped with modulo the cycle time, and the red runs from
                    // the previous clearance end to the change time. With zero intergreen neither
                    // is added.
                    var interGreen = phase.Start_intergreen;
                    var interGreenEnd = phase.Change_time + interGreen;
                    if (interGreen > 0)
                    {
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = phase.Change_time % cycleTime, End = interGreenEnd % cycleTime, Type = SignalTimingBarSegmentType.AveragedIntergreen, Phase = firstSegment.Phase});
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = previousEnd, End = phase.Change_time, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                    }
                }
            }
        }

        // Same steps as for the first walk, with the previous walk in sorted order supplying the
        // start of the red.
        for (int phaseSegmentIndex = 1; phaseSegmentIndex < phaseSegmentsCount; phaseSegmentIndex++)
        {
            var previousSegment = segments[phaseSegmentIndex - 1];
            var phaseSegment = segments[phaseSegmentIndex];
            // Each walk must also start on some phase's green start, or First throws.
            var phase = phases.First(p => p.Green_start == phaseSegment.Start);

            double phaseSegmentEffectiveEnd = SignalTimingBar.MakeInRange(phaseSegment.End + AdjustedSegmentLength(phaseSegment.PedestrianGreenPeriod, phaseSegment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
            double clearance2SegmentEnd = SignalTimingBar.MakeInRange(phaseSegmentEffectiveEnd + AdjustedSegmentLength(phaseSegment.PedestrianGreenPeriod, phaseSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
            double previousEnd = SignalTimingBar.MakeInRange(previousSegment.End + AdjustedSegmentLength(previousSegment.PedestrianGreenPeriod, previousSegment.PedestrianGreenPeriod.Clearance1_time, 1) +
                                                             AdjustedSegmentLength(previousSegment.PedestrianGreenPeriod, previousSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = phaseSegment.End, End = phaseSegmentEffectiveEnd, Type = SignalTimingBarSegmentType.FlashingRed, Phase = phase});
            if (phaseSegmentEffectiveEnd != clearance2SegmentEnd)
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = phaseSegmentEffectiveEnd, End = clearance2SegmentEnd, Type = SignalTimingBarSegmentType.FlashingRedClearance2, ShowStartLabel = false, Phase = phase});

            if ((phase.Yellow_time + phase.All_red_time) == phase.Start_intergreen)
            {
                var start1 = SignalTimingBar.MakeInRange(phaseSegment.Start - phase.All_red_time - phase.Yellow_time, 0, cycleTime, cycleTime);
                var end = SignalTimingBar.MakeInRange(start1 + phase.Yellow_time, 0, cycleTime, cycleTime);
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = start1, End = end, Type = SignalTimingBarSegmentType.Yellow, Phase = phase});
                if (end != phaseSegment.Start)
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = end, End = phaseSegment.Start, Type = SignalTimingBarSegmentType.Red, Phase = phase, ShowStartLabel = false });
                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = previousEnd, End = start1, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
            }
            else
            {
                var interGreen = phase.Start_intergreen;
                var interGreenEnd = phase.Change_time + interGreen;
                if (interGreen > 0)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = phase.Change_time % cycleTime, End = interGreenEnd % cycleTime, Type = SignalTimingBarSegmentType.AveragedIntergreen, Phase = phaseSegment.Phase});
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = previousEnd, End = phase.Change_time, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                }
            }
        }

        return segments;
    }

    /// <summary>
    /// Fits yellow, all-red and displayed green into the gap between two change times, moves the
    /// given segment to after all-red, and returns the yellow and red segments. It changes segment
    /// and nextSegment in place.
    /// </summary>
    private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
    {
        double allRedTime = nextOutputPhase.Phase.All_red_time;
        double greenTimeDisplayed = segment.Phase.Displayed_green_time;
        double yellowTime = nextOutputPhase.Phase.Yellow_time;
        double changeTime = segment.Phase.Change_time;
        double changeTimeNext = nextSegment.Phase.Change_time;
        // Example with cycle 90 and change times 20 and 30: expected intergreen is 10.
        double expectedInterGreen = SignalTimingBar.MakeInRange(changeTimeNext - changeTime, 0, cycleTime, cycleTime);

        if (changeTimeNext == 0)
            changeTimeNext = cycleTime;

        // Parts that overrun are trimmed in order yellow, all-red, green. Example: green 6, yellow
        // 4, all-red 2 sum to 12 against 10, so yellow stays 4, all-red 2 and green drops to 4.
        if (greenTimeDisplayed + yellowTime + allRedTime != expectedInterGreen)
        {
            yellowTime = Math.Min(expectedInterGreen, yellowTime);
            allRedTime = Math.Min(expectedInterGreen - yellowTime, allRedTime);
            greenTimeDisplayed = Math.Min(expectedInterGreen - (yellowTime + allRedTime), greenTimeDisplayed);
        }

        var start = changeTime;
        var end1 = start + yellowTime;
        var end2 = end1 + allRedTime;

        // With the numbers above the segment becomes 26→30, after yellow 20→24 and red 24→26.
        segment.Start = end2 % cycleTime;
        segment.End = changeTimeNext % cycleTime;

        var segments = new List<SignalTimingBarSegment>();

        if (yellowTime > 0)
        {
            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) {Start = start % cycleTime, End = end1 % cycleTime, Type = SignalTimingBarSegmentType.Yellow, Phase = segment.Phase});
        }

        if (allRedTime > 0)
        {
            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) {ShowStartLabel = false, Start = end1 % cycleTime, End = end2 % cycleTime, Type = SignalTimingBarSegmentType.Red, Phase = segment.Phase});
        }

        // When both the displayed green and the next phase time are zero, the titles are merged
        // onto the next segment so one label stays.
        if ((greenTimeDisplayed == 0) &&
            (nextSegment.Phase.Phase_time == 0))
        {
            nextSegment.Title = $"{segment.Title} {nextSegment.Title}";
            segment.Title = "";
        }

        return segments;
    }
}
