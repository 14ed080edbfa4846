/*
 * Builds a report section that draws one scaled signal-timing bar for each pedestrian movement of
 * a site's output, plus an optional legend underneath. Changes to the scheme, the report template
 * fragment or the site output option all go through CreateDocumentContent. That method clears both
 * tables, groups the output pedestrian green periods by origin, stage and crossing type, and hands
 * the groups to PopulateTimingTable. For each group, PopulateTimingTable builds bar segments
 * through one of two routes, chosen by the user's display option. The effective route draws greens
 * with plain reds between them. The displayed route also adds flashing clearances, yellows and
 * intergreens taken from the matching output phases.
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

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteMovTimingPedestrianFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteMovTimingPedestrianFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// InitializeComponent creates the tableTimingDiagrams and tableLegend elements, which
        /// every later method fills or clears.
        /// </summary>
        public AssignNetworkSiteMovTimingPedestrianFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the leg-order subscription tied to the assigned scheme, so that a leg-order change
        /// rebuilds this fragment's content.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unsubscribing when the old scheme is cleared or replaced stops handlers from piling
            // up, which would otherwise cause repeated rebuilds on one change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;
            }

            base.AssignSchemePropertyChanged(args);

            // Subscribes only when a scheme is assigned; setting the scheme to null leaves the
            // fragment unsubscribed.
            if (args.NewValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
            }
        }

        /// <summary>
        /// Runs the base handling first so the new template fragment is in place before the
        /// content, including legend visibility, is rebuilt.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }


        /// <summary>
        /// Handles leg-order changes by rebuilding the whole document, because leg order affects
        /// the sort order of the pedestrian groups.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// The base class is updated first so that GetSiteOutputOptionParaStyle picks up the new
        /// option when the header is rebuilt.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            CreateDocumentContent();
        }


        /// <summary>
        /// Always clears both tables first, so a missing SiteOutput or AssignScheme leaves an empty
        /// section rather than stale bars.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            ClearTimingTable();
            ClearLegend();

            if (SiteOutput == null || AssignScheme == null)
            {
                return;
            }

            // Flattens every output pedestrian movement's green periods and groups them by origin,
            // stage and type using OriginStageComparer. Diagonal crossings are sorted as if their
            // origin value were 8 higher, which moves them after non-diagonal groups whose origin
            // value is less than theirs plus 8. The query is deferred, so it is run again each
            // time it is enumerated.
            var pedestrianPhases = SiteOutput.CurrentVersionOutputMovementPeds
                                   .SelectMany(m => m.Output_movement_ped_gps)
                                   .GroupBy(s => new OriginStage(s.Output_movement_ped.Origin,
                                                                 s.Output_movement_ped.Stage_no,
                                                                 (enumSIPedMovTypes) s.Output_movement_ped.Type),
                                            new OriginStageComparer())
                                   .OrderBy(g =>
                                       g.Key.Type == enumSIPedMovTypes.CrossLegDiagonal
                                           ? (enumSILegOrientations) ((int) g.Key.Origin + 8)
                                           : g.Key.Origin);

            // Nothing is drawn when the user option hides pedestrians in movement timing displays,
            // or when the site output has no pedestrian green periods; the legend is then left
            // empty as well.
            if (!UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay
                && pedestrianPhases.Count() > 0)
            {
                PopulateTimingTable(pedestrianPhases);
                PopulateLegend();
            }
        }


        /// <summary>
        /// Removes both columns and row groups so the next PopulateTimingTable starts from a bare
        /// table.
        /// </summary>
        private void ClearTimingTable()
        {
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();
        }

        // Null warning suppression -  see comment in PopulateLegend() method
#pragma warning disable CS8602
        private void ClearLegend()
        {
            tableLegend.Columns.Clear();
            tableLegend.RowGroups.Clear();
        }
#pragma warning restore CS8602

        /// <summary>
        /// The legend is built when the user's template fragment has LegendVisible set to true.
        /// Otherwise the standard report settings entry with ReportID 112 and fragment 11203
        /// decides. Both FirstOrDefault calls are dereferenced directly, so those entries must
        /// exist.
        /// </summary>
        private void PopulateLegend()
        {
            // Null warning suppression:
            // In this context, TryFindResource(...) is expected to return an object, without null resolution warning, because
            // ... the XAML files that this method will look in are configured to support whichever themes happen to be loaded.

#pragma warning disable CS8602

            bool? legendVisible = (UserRepTemplateReportFragment != null) ?
                UserRepTemplateReportFragment.LegendVisible
                :
                null;

            // Make sure that create sub-report is not false before we build the legend
            if ((legendVisible ?? false)
                || UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 112)
                    .StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11203)
                    .LegendVisible)
            {
                // The second argument is true only when the movement timing display option is
                // Realistic, so the legend matches the style of the bars drawn above it.
                ReportCommon.CreateSignalTimingLegend(tableLegend,
                    UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic,
                    false,
                    true,
                    true);
            }

#pragma warning restore CS8602

        }
        /// <summary>
        /// Lays out one star-width column holding a bold header row, an empty spacer row, and then
        /// one row per pedestrian group that passes the checks below.
        /// </summary>
        private void PopulateTimingTable(IOrderedEnumerable<IGrouping<OriginStage, Output_movement_ped_gp>> pedestrianPhases)
        {
            // Each bar is laid out at 1240 by 160, shown in a 620 by 80 Viewbox, and offered for
            // copying at 2480 by 320.
            const double segmentHeight = 160;
            const double segmentWidth = 1240;

            // Clears the table again, so calling this method directly still replaces any earlier
            // rows.
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            TableRowGroup rowGroup = new TableRowGroup();

            // Despite its name, this holds the cycle time of the current output sequence. It is
            // passed as the cycle length to every segment and to the bar.
            var phases = SiteOutput.CurrentOutputSequence.Cycle_time;
            // Extra seconds passed to each segment and to the bar as ExtraTime.
            var extraTime = 15;

            // Repeats the caller's guard; when it applies, an empty row group is still added so
            // the table keeps a valid structure.
            if (UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay || pedestrianPhases.Count() <= 0)
            {
                tableTimingDiagrams.RowGroups.Add(rowGroup);
                return;
            }

            // Header

            var timingR1 = new TableRow();
            // The header text comes from a theme resource; TryFindResource is cast straight to
            // string for the Run.
            var timingP4Phase = new Paragraph(new Run((string)TryFindResource("reportMovementTimingPedestrianSignalTiming")))
            {
                FontWeight = FontWeights.Bold,
                Style = GetSiteOutputOptionParaStyle()
            };
            var timingR1C1 = createCell(timingP4Phase);
            timingR1.Cells.Add(timingR1C1);
            rowGroup.Rows.Add(timingR1);

            // An empty second row separates the header from the first bar.
            var timingR2 = new TableRow();
            rowGroup.Rows.Add(timingR2);

            foreach (var phaseGroup in pedestrianPhases)
            {
                // Skip a single period that carries no timing at all
                var firstGreenPeriod = phaseGroup.First();
                // A group made of a single period whose end gain, effective end, start loss and
                // effective start are all zero has no timing to draw. Groups with two or more
                // periods are never skipped here.
                if (phaseGroup.Count() == 1 && firstGreenPeriod.End_gain == 0 && firstGreenPeriod.Eff_end_time == 0
                    && firstGreenPeriod.Start_loss == 0 && firstGreenPeriod.Eff_start_time == 0)
                {
                    continue;
                }

                var timingR = new TableRow();

                // Finds the site's pedestrian movement with the same origin, stage and type that
                // is both possible and existing; its Display_id leads the bar title. Groups with
                // no match are skipped.
                var n =
                    NetworkSite.Site.CurrentVersionMovementPeds.Where(
                        p => p.IsPossible && p.Origin == phaseGroup.Key.Origin
                            && p.Stage_no == phaseGroup.Key.Stage && p.Exists && p.Type == (int)phaseGroup.Key.Type).FirstOrDefault();

                if (n == null)
                {
                    continue;
                }

                // The title format depends on the crossing type. Diagonal crossings omit the
                // origin, while full and slip-lane crossings show the origin followed by a
                // localised label.
                var phaseString = string.Empty;

                switch (phaseGroup.Key.Type)
                {
                    case enumSIPedMovTypes.CrossLegDiagonal:
                        phaseString = n.Display_id + @" (" +
                                      TryFindResource("dialogtextPedMovDiagonalCrossing") + @")";
                        break;
                    case enumSIPedMovTypes.CrossLegFull:
                        phaseString = n.Display_id + @" (" + phaseGroup.Key.Origin + @" " +
                                      TryFindResource("dialogtextPedMovFullCrossing") + @")";
                        break;
                    case enumSIPedMovTypes.CrossLegSlipLane:
                        phaseString = n.Display_id + @" (" + phaseGroup.Key.Origin + @" " +
                                      TryFindResource("dialogtextPedMovSlipLaneCrossing") + @")";
                        break;
                    default:
                        // Other types show the stage one-based, so stage number 0 appears as
                        // "Stage 1".
                        phaseString = n.Display_id + @" (" + phaseGroup.Key.Origin + @" Stage " + (phaseGroup.Key.Stage + 1) + @")";
                        break;
                }

                List<SignalTimingBarSegment> segments;

                // The Effective option draws effective greens with plain reds. Any other value
                // draws displayed walk times with clearances and intergreens, which need the
                // sequence's output phases.
                if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                {
                    segments = GetPedestrianPhaseSegments(phaseGroup, phases, extraTime);
                }
                else
                {
                    // Only output phases that have a Phase attached are offered for matching
                    // against walk start times.
                    var associatedPhases = from op in SiteOutput.CurrentOutputSequence.Output_phases
                                           where op.Phase != null
                                           select op;

                    segments = GetDisplayedPedPhaseSegments(phaseGroup, associatedPhases, phases, extraTime);
                }

                // A width of 620 doubled by the scale transform below gives the 1240 layout width
                // used for Measure and Arrange.
                var bar = new SignalTimingBar
                {
                    ShowCycleTime = false,
                    Title = phaseString,
                    CycleTime = phases,
                    ExtraTime = extraTime,
                    Segments = segments,
                    Width = 620
                };

                // The layout is forced here, before the bar goes into the document, so it has a
                // finished size when the Viewbox scales it and when it is copied as a bitmap.
                bar.LayoutTransform = new ScaleTransform(2, 2);
                bar.Measure(new Size(segmentWidth, segmentHeight));
                bar.Arrange(new Rect(0, 0, segmentWidth, segmentHeight));
                bar.UpdateLayout();

                // Halving the 1240 by 160 layout size makes the Viewbox 620 by 80, so the doubled
                // bar is shown at its natural size.
                var barViewbox = new Viewbox
                {
                    Width = segmentWidth / 2,
                    Height = segmentHeight / 2,
                    Child = bar,
                    Margin = new Thickness(5, 0, 0, 0)
                };

                // Copying uses twice the layout size, 2480 by 320, which gives a sharper bitmap
                // than the on-screen Viewbox.
                var inlineUIContainer = new BitmappableInlineUIContainer(barViewbox)
                {
                    PreferredCopySourceWidth = segmentWidth * 2,
                    PreferredCopySourceHeight = segmentHeight * 2
                };

                var cell = createCell(new Paragraph(inlineUIContainer));
                cell.BorderThickness = new Thickness(0);

                timingR.Cells.Add(cell);
                rowGroup.Rows.Add(timingR);
            }

            tableTimingDiagrams.RowGroups.Add(rowGroup);

        }

        /// <summary>
        /// Recursively builds new inline elements from an existing collection. A Run is copied by
        /// its text only. A Span is recreated with the same concrete type and given clones of its
        /// children. Any other inline kind is left out of the result.
        /// </summary>
        private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
        {
            foreach (var old in inlines)
            {

                if (old is Run run)
                {
                    yield return new Run(run.Text);
                    continue;
                }

                if (!(old is Span span)) continue;

                // Activator.CreateInstance needs the Span subclass to have a public parameterless
                // constructor; formatting set on the original span is not copied.
                var updated = (Span)Activator.CreateInstance(old.GetType());

                foreach (var inline in CloneInlines(span.Inlines))
                {
                    updated.Inlines.Add(inline);
                }

                yield return updated;
            }
        }

        /// <summary>
        /// Builds green segments from effective start times and effective green lengths, sorted by
        /// start, then adds red segments to fill the gaps.
        /// </summary>
        private List<SignalTimingBarSegment> GetPedestrianPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup,
                                                                        double cycleTime,
                                                                        double extraTime)
        {
            var segments =
                (from p in phaseGroup
                select new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    // A green's length is scaled by pedestrian arrival probability when that
                    // option is on, with a floor of 1 second.
                    Start = p.Eff_start_time, End = p.Eff_start_time + AdjustedSegmentLength(p, p.Eff_green, 1),
                    Type = SignalTimingBarSegmentType.Green
                }).OrderBy(s => s.Start).ToList();

            // The count is captured before reds are appended, so the loop below pairs only the
            // original sorted greens. The appended reds sit at the end of the list and are never
            // indexed.
            var segmentCount = segments.Count;
            if (segmentCount > 0)
            {
                // The greens only need a wrap-around red if they don't already meet across the cycle boundary

                if (segments.Last().End - cycleTime != segments.First().Start)
                {
                    // Add in a red segment from the end of the last green to
                    // the start of the first green, so we don't get rendering artefacts

                    double firstNewSegmentStart = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
                    // The wrap-around red runs from the last green's end, normalised with
                    // MakeInRange against the cycle time, to the first green's start. It is
                    // skipped when those two points coincide.
                    double firstNewSegmentEnd = segments.First().Start;
                    if (firstNewSegmentStart != firstNewSegmentEnd)
                    {
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = firstNewSegmentStart,
                            End = firstNewSegmentEnd,
                            Type = SignalTimingBarSegmentType.Red
                        });
                    }
                }

                // Fill in the red segments

                for (var i = 1; i < segmentCount; i++)
                {
                    // With a 100 s cycle and greens of 10–30 and 60–80, this loop adds a red from
                    // 30 to 60, and the wrap-around step adds a red from 80 back to 10.
                    var previousSegment = segments[i - 1];
                    var nextSegment = segments[i];
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = previousSegment.End,
                        End = nextSegment.Start,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            return segments;

        }

        /// <summary>
        /// Returns fullLength unchanged when Prob_ped_arrival_option is 0. Otherwise it returns
        /// fullLength times Prob_ped_arrival percent, but never less than minLength.
        /// </summary>
        private double AdjustedSegmentLength(Output_movement_ped_gp greenPeriod, double fullLength, double minLength)
        {
            if (greenPeriod.Prob_ped_arrival_option == 0)
                return fullLength;
            // For example, 20 s at 40 % gives 8 s, while 20 s at 2 % gives 0.4 s, which is raised
            // to a minLength of 1. Clearance 2 passes 0 as minLength, so it can shrink to nothing.
            return Math.Max(fullLength * greenPeriod.Prob_ped_arrival / 100, minLength);
        }
        

        /// <summary>
        /// Draws displayed walk periods as greens. Behind each green it adds a flashing clearance 1
        /// and an optional clearance 2, and ahead of each green a yellow and red or an averaged
        /// intergreen. Plain red fills the gap back to the previous walk's clearances.
        /// </summary>
        private List<SignalTimingBarSegment> GetDisplayedPedPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup,
                                                                        IEnumerable<Output_phase> phases,
                                                                        double cycleTime,
                                                                        double extraTime)
        {

            var segments =
                (from p in phaseGroup
                    select
                        new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            // Each green keeps its source period in PedestrianGreenPeriod, because
                            // the clearance lengths and probability scaling below are read from
                            // it.
                            Start = p.Displayed_start_time,
                            End = p.Displayed_start_time + AdjustedSegmentLength(p, p.Total_walk_time, 1),
                            Type = SignalTimingBarSegmentType.Green,
                            PedestrianGreenPeriod = p
                        }).OrderBy(s => s.Start).ToList();

            // Add in intergreens and red phases into the segments:
            // These are slightly fiddly.

            // Normal phase:  <green><track clearance><weak interval><yellow><all red><intergreen red><red1 / cycle only>
            // Ped phase:     <                    WALK                        >

            // The strategy is to:

            // 1. Handle the segment at the beginning of the cycle, together with the wrap-around from the last segment
            // 2. Work through the following segments:
            //    Find the phase associated with the segment, add its clearances, and fill the gap between
            //    the end of the previous segment's clearances and the start of the green period

            var segmentCount = segments.Count;

            // Step 1 adds the clearances and lead-in for the green at index 0, wrapping back to
            // the last green's clearances. It runs only when the walks do not already meet across
            // the cycle boundary and the wrapped last end differs from the first start.
            if (segmentCount > 0)
            {
                // 1.
                if (segments.Last().End - cycleTime != segments.First().Start)
                {
                    var firstSegment = segments.First();
                    var lastSegment = segments.Last();

                    var cyclicSegmentStart = SignalTimingBar.MakeInRange(lastSegment.End, 0, cycleTime, cycleTime);
                    var firstGreenStart = firstSegment.Start;
                    // First throws if no phase has a Green_start equal to the first walk's
                    // displayed start, so every walk start must line up with some output phase's
                    // green start.
                    var firstPhase = phases.First(p => p.Green_start == firstSegment.Start);

                    if (cyclicSegmentStart != firstGreenStart)
                    {
                        // Clearance 1 is given a 1 s floor and clearance 2 a 0 s floor; both ends
                        // are normalised against the cycle time.
                        double cyclesSegmentNewStart1 =
                            SignalTimingBar.MakeInRange(firstSegment.End + AdjustedSegmentLength(firstSegment.PedestrianGreenPeriod, firstSegment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                        double cyclesSegmentNewStart2 =
                            SignalTimingBar.MakeInRange(cyclesSegmentNewStart1 + AdjustedSegmentLength(firstSegment.PedestrianGreenPeriod, firstSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
                        // This is where the last walk's clearances finish, and it is the start of
                        // the plain red that runs up to the first walk's lead-in.
                        var correctEndPoint =
                            SignalTimingBar.MakeInRange(lastSegment.End + AdjustedSegmentLength(lastSegment.PedestrianGreenPeriod, lastSegment.PedestrianGreenPeriod.Clearance1_time, 1)
                                                        + AdjustedSegmentLength(lastSegment.PedestrianGreenPeriod, lastSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                        // The first walk's clearance 1 is always added in this branch, even when
                        // it lasts only the 1 s minimum.
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = firstSegment.End,
                            End = cyclesSegmentNewStart1,
                            Type = SignalTimingBarSegmentType.FlashingRed,
                            Phase = firstPhase
                        });

                        if (cyclesSegmentNewStart1 != cyclesSegmentNewStart2)
                        {
                            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = cyclesSegmentNewStart1,
                                End = cyclesSegmentNewStart2,
                                Type = SignalTimingBarSegmentType.FlashingRedClearance2,
                                ShowStartLabel = false,
                                Phase = firstPhase
                            });
                        }

                        // When yellow plus all-red exactly equals the starting intergreen,
                        // separate yellow and red blocks are drawn. For example, a first walk at
                        // 10 s with a 3 s yellow and a 2 s all-red gives yellow from 5 to 8 and
                        // red from 8 to 10.
                        if (firstPhase.Yellow_time + firstPhase.All_red_time == firstPhase.Start_intergreen)
                        {
                            // Both points are normalised, so a yellow that would start before time
                            // zero is placed relative to the cycle time.
                            var yellowStart =
                                SignalTimingBar.MakeInRange(
                                    firstSegment.Start - firstPhase.All_red_time - firstPhase.Yellow_time, 0, cycleTime,
                                    cycleTime);
                            var redStartEnd = SignalTimingBar.MakeInRange(yellowStart + firstPhase.Yellow_time, 0, cycleTime, cycleTime);
                            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = yellowStart,
                                End = redStartEnd,
                                Type = SignalTimingBarSegmentType.Yellow,
                                Phase = firstPhase
                            });
                            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = redStartEnd,
                                End = firstSegment.Start,
                                Type = SignalTimingBarSegmentType.Red,
                                Phase = firstPhase,
                                ShowStartLabel = false
                            });
                            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = correctEndPoint,
                                End = yellowStart,
                                Type = SignalTimingBarSegmentType.Red,
                                ForceDrawArrow = true
                            });
                        }
                        else
                        {
                            // Otherwise the intergreen is drawn as one averaged block from
                            // Change_time to Change_time plus the intergreen, both taken modulo
                            // the cycle. The plain red before it stops at Change_time. Neither is
                            // added when the intergreen is zero or negative.
                            var earlierPhase = firstPhase;
                            var intergreenTime = earlierPhase.Start_intergreen;
                            var intergreenStartPoint = earlierPhase.Change_time + intergreenTime;
                            if (intergreenTime > 0)
                            {
                                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                                {
                                    Start = earlierPhase.Change_time % cycleTime,
                                    End = intergreenStartPoint % cycleTime,
                                    Type = SignalTimingBarSegmentType.AveragedIntergreen,
                                    Phase = firstSegment.Phase
                                });

                                segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                                {
                                    Start = correctEndPoint,
                                    End = earlierPhase.Change_time,
                                    Type = SignalTimingBarSegmentType.Red,
                                    ForceDrawArrow = true
                                });
                            }
                        }
                    }
                }

                // 2. Handle inter-segment variations

                for (var i = 1; i < segmentCount; i++)
                {
                    var previousSegment = segments[i - 1];
                    var nextSegment = segments[i];
                    // Step 2 handles the walks at indexes 1 onward, each matched to the phase
                    // whose Green_start equals its start; as in step 1, First throws when no phase
                    // matches.
                    var earlierPhase = phases.First(p => p.Green_start == nextSegment.Start);

                    // The flashing clearances here belong to the current walk, while
                    // previousClearanceEnd marks where the earlier walk's clearances finish and
                    // the gap-filling red begins.
                    var cyclicSegmentStart = SignalTimingBar.MakeInRange(nextSegment.End + AdjustedSegmentLength(nextSegment.PedestrianGreenPeriod, nextSegment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                    var newRedEnd = SignalTimingBar.MakeInRange(cyclicSegmentStart + AdjustedSegmentLength(nextSegment.PedestrianGreenPeriod, nextSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
                    var previousClearanceEnd =
                        SignalTimingBar.MakeInRange(previousSegment.End + AdjustedSegmentLength(previousSegment.PedestrianGreenPeriod, previousSegment.PedestrianGreenPeriod.Clearance1_time, 1)
                                                    + AdjustedSegmentLength(previousSegment.PedestrianGreenPeriod, previousSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = nextSegment.End,
                        End = cyclicSegmentStart,
                        Type = SignalTimingBarSegmentType.FlashingRed,
                        Phase = earlierPhase
                    });
                    if (cyclicSegmentStart != newRedEnd)
                    {
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = cyclicSegmentStart,
                            End = newRedEnd,
                            Type = SignalTimingBarSegmentType.FlashingRedClearance2,
                            ShowStartLabel = false,
                            Phase = earlierPhase
                        });
                    }

                    // Uses the same test as step 1. When it holds, the yellow ends all-red seconds
                    // before this walk and is followed by red up to the walk's start.
                    if (earlierPhase.Yellow_time + earlierPhase.All_red_time == earlierPhase.Start_intergreen)
                    {
                        var yellowStart =
                            SignalTimingBar.MakeInRange(nextSegment.Start - earlierPhase.All_red_time - earlierPhase.Yellow_time, 0, cycleTime, cycleTime);
                        var redStartEnd = SignalTimingBar.MakeInRange(yellowStart + earlierPhase.Yellow_time, 0, cycleTime, cycleTime);
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = yellowStart,
                            End = redStartEnd,
                            Type = SignalTimingBarSegmentType.Yellow,
                            Phase = earlierPhase
                        });
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = redStartEnd,
                            End = nextSegment.Start,
                            Type = SignalTimingBarSegmentType.Red,
                            Phase = earlierPhase,
                            ShowStartLabel = false
                        });
                        segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = previousClearanceEnd,
                            End = yellowStart,
                            Type = SignalTimingBarSegmentType.Red,
                            ForceDrawArrow = true
                        });
                    }
                    else
                    {
                        // Otherwise an averaged intergreen block is added only when the intergreen
                        // is positive; the red from the previous clearances then stops at this
                        // phase's Change_time.
                        var midIntergreenTime = earlierPhase.Start_intergreen;

                        var midIntergreenStartPoint = earlierPhase.Change_time + midIntergreenTime;
                        if (midIntergreenTime > 0)
                        {
                            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = earlierPhase.Change_time % cycleTime,
                                End = midIntergreenStartPoint % cycleTime,
                                Type = SignalTimingBarSegmentType.AveragedIntergreen,
                                Phase = nextSegment.Phase
                            });
                            segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = previousClearanceEnd,
                                End = earlierPhase.Change_time,
                                Type = SignalTimingBarSegmentType.Red,
                                ForceDrawArrow = true
                            });
                        }
                    }
                }
            }
            // Segments are returned in the order they were added, with greens first; they are not
            // sorted again.
            return segments;
        }
    }
}
