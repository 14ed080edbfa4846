/*
 * Builds the pedestrian signal timing part of a network site report as a flow document table of
 * timing bars plus a legend. CreateDocumentContent clears both tables, then groups the site
 * output's pedestrian green periods by origin, stage and crossing type. When any groups exist, it
 * fills the timing table with one bar per group and then fills the legend. Bar segments come from
 * either effective times or displayed times with clearance, yellow and red gaps, chosen by a user
 * option. Content is rebuilt when the leg order setting, the report template fragment or the site
 * output option changes.
 */
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
using System;
// ReSharper disable ArrangeObjectCreationWhenTypeEvident

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteMovTimingPedestrianFlowDoc
    {
        public NetworkSiteMovTimingPedestrianFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The handler is removed for the old network before the base call and added for the new
        /// one after it. This keeps a single subscription to the leg order event while a network is
        /// set and none once it is cleared.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;

            base.NetworkPropertyChanged(args);

            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Rebuilds only when a network is set, so a template change without a network leaves
            // the current content untouched.
            if (Network != null)
                CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            CreateDocumentContent();
        }

        /// <summary>
        /// Both tables are cleared first, so every early return below leaves an empty fragment
        /// rather than stale rows.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            ClearTimingTable();
            ClearLegend();

            if (SiteOutput == null) return;

            // Grouping equality comes from OriginStageComparer. The sort key pushes diagonal
            // groups back by 8: a diagonal from origin 1 sorts at 9, after a full crossing from
            // origin 3 at 3. The query is lazy and runs again each time it is enumerated.
            var pedestrianPhases = SiteOutput.CurrentVersionOutputMovementPeds.SelectMany(m => m.Output_movement_ped_gps).
                GroupBy(
                    s => new OriginStage(s.Output_movement_ped.Origin,
                                    s.Output_movement_ped.Stage_no,
                                    (enumSIPedMovTypes) s.Output_movement_ped.Type),
                    new OriginStageComparer()).
                OrderBy(g => g.Key.Type == enumSIPedMovTypes.Diagonal ? g.Key.Origin + 8 : g.Key.Origin);

            // Reached after the clear, so this option leaves both tables empty.
            if (UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay)
                return;

            // Count() runs the grouping once here, and PopulateTimingTable runs it again.
            if (pedestrianPhases.Count() > 0)
            {
                PopulateTimingTable(pedestrianPhases);
                PopulateLegend();
            }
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

        /// <summary>
        /// Visibility starts from the template fragment. Any value other than true, including false
        /// or no template, is replaced by the standard report setting. Only an explicit false hides
        /// the legend, so a null result still shows it.
        /// </summary>
        private void PopulateLegend()
        {
            bool? visible = null;
            if (UserRepTemplateReportFragment != null)
                visible = UserRepTemplateReportFragment.LegendVisible;
            if (visible != true)
                visible = UserSettingsManager.StandardReportSettings.Where(s => s.ReportID == 112)
                    .FirstOrDefault().StandardReportFragmentSettings
                    .Where(s => s.ReportFragmentID == 11203)
                    .FirstOrDefault().LegendVisible;
            
            if (false == visible)
                return;

            // The first flag is true only for the realistic display option. This legend follows
            // the same rule as the bars, which use effective times only under the Effective
            // option.
            ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, 
                false, true, true);        
        }

        /// <summary>
        /// Lays out one row for the bold title, an empty spacer row, then one row per drawn group,
        /// all inside a single star-width column and one row group.
        /// </summary>
        private void PopulateTimingTable(IOrderedEnumerable<IGrouping<OriginStage, Output_movement_ped_gp>> pedestrianPhases)
        {
            // Reference layout box: the bar is measured and arranged at 1240 by 160. It is then
            // shown at half size, 620 by 80, and offered for copying at double size, 2480 by 320.
            double width = 1240;
            double height = 160;

            var phaseGroupDisplayTitle = new TableRowGroup();
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            double cycleTime = SiteOutput.CurrentOutputSequence.Cycle_time;
            // The 15 is passed unchanged to the bar and to each of its segments as ExtraTime.
            double extraTime = 15;

            // Repeats the caller's checks. When either check fails, only the empty row group is
            // added.
            if (!UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay && pedestrianPhases.Count() > 0)
            {
                var titleRow = new TableRow();
                var title = new Paragraph(new Run((string)TryFindResource("reportMovementTimingPedestrianSignalTiming")));
                title.FontWeight = FontWeights.Bold;
                title.Style = GetSiteOutputOptionParaStyle();
                var cell = createCell(title);
                titleRow.Cells.Add(cell);
                phaseGroupDisplayTitle.Rows.Add(titleRow);
                phaseGroupDisplayTitle.Rows.Add(new TableRow());

                foreach (var phaseGroup in pedestrianPhases)
                {
                    // A group with one period whose end gain, effective end, start loss and
                    // effective start are all zero is skipped and gets no row.
                    if (phaseGroup.Count() == 1 &&
                        phaseGroup.First().End_gain == 0 &&
                        phaseGroup.First().Eff_end_time == 0 &&
                        phaseGroup.First().Start_loss == 0 &&
                        phaseGroup.First().Eff_start_time == 0)
                        continue;

                    List<SignalTimingBarSegment> segments;
                    // The Effective option draws greens at effective times with plain red gaps.
                    // Any other option uses displayed times together with output phases that have
                    // a Phase object attached.
                    if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                        segments = GetPedestrianPhaseSegments(phaseGroup, cycleTime, extraTime);
                    else
                        segments = GetDisplayedPedPhaseSegments(phaseGroup,
                                                                SiteOutput.CurrentOutputSequence.Output_phases.Where(
                                                                    op => op.Phase != null), cycleTime, extraTime);

                    var row1 = new TableRow();
                    // The title is taken from the first site movement that is possible, exists,
                    // and matches the group's origin, stage and type. A group with no such
                    // movement gets no row, even though its segments were already built.
                    var pedestrianMovement = NetworkSite.Site.CurrentVersionMovementPeds.Where(p =>
                        p.IsPossible &&
                        p.Origin == phaseGroup.Key.Origin &&
                        p.Stage_no == phaseGroup.Key.Stage &&
                        p.Exists &&
                        p.Type == (int)phaseGroup.Key.Type).FirstOrDefault();

                    if (pedestrianMovement == null) continue;

                    string phaseGroupTitle;
                    if (pedestrianMovement.Type == (int)enumSIPedMovTypes.Diagonal)
                    {
                        phaseGroupTitle = pedestrianMovement.Display_id + " (" + TryFindResource("dialogtextPedMovDiagonalCrossing") + ")";
                    }
                    else if (pedestrianMovement.Type == (int)enumSIPedMovTypes.Full)
                    {
                        phaseGroupTitle = pedestrianMovement.Display_id + " (" + phaseGroup.Key.Origin + " " + TryFindResource("dialogtextPedMovFullCrossing") + ")";
                    }
                    else if (pedestrianMovement.Type == (int)enumSIPedMovTypes.SlipLane)
                    {
                        phaseGroupTitle = pedestrianMovement.Display_id + " (" + phaseGroup.Key.Origin + " " + TryFindResource("dialogtextPedMovSlipLaneCrossing") + ")";
                    }
                    else
                    {
                        // Stage numbers are shown one-based, so Stage_no 0 reads as "Stage 1".
                        phaseGroupTitle = pedestrianMovement.Display_id + " (" + phaseGroup.Key.Origin + " Stage " + (phaseGroup.Key.Stage + 1) + ")";
                    }

                    SignalTimingBar bar = new SignalTimingBar
                    {
                        ShowCycleTime = false,
                        Title = phaseGroupTitle,
                        CycleTime = cycleTime,
                        ExtraTime = extraTime,
                        Segments = segments,
                        Width = 620
                    };

                    // The 620-wide bar is scaled by 2 and laid out before it goes into the
                    // Viewbox. The Viewbox then shrinks it to half the reference box.
                    bar.LayoutTransform = new ScaleTransform(2, 2);
                    bar.Measure(new Size(width, height));
                    bar.Arrange(new Rect(0, 0, width, height));
                    bar.UpdateLayout();

                    Viewbox viewbox = new Viewbox
                    {
                        Child = bar,
                        Width = width / 2,
                        Height = height / 2,
                        Margin = new Thickness(5, 0, 0, 0)
                    };

                    // The preferred copy size asks for twice the reference box, so copied images
                    // keep more detail than the on-screen half-size view.
                    BitmappableInlineUIContainer barInline = new BitmappableInlineUIContainer(viewbox)
                    {
                        PreferredCopySourceWidth = width * 2,
                        PreferredCopySourceHeight = height * 2
                    };

                    var cell1 = createCell(new Paragraph(barInline));
                    cell1.BorderThickness = new Thickness(0);
                    row1.Cells.Add(cell1);
                    phaseGroupDisplayTitle.Rows.Add(row1);
                }
            }

            tableTimingDiagrams.RowGroups.Add(phaseGroupDisplayTitle);
        }

        /// <summary>
        /// Makes a new Run from each Run's text and a new Span of the same runtime type for each
        /// Span, recursing into its children. Any other inline type is dropped, and only Run text
        /// is carried over, not formatting.
        /// </summary>
        static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
        {
            foreach (var item in inlines)
            {
                if (item is Run)
                {
                    yield return new Run(((Run)item).Text);
                }
                else if (item is Span)
                {
                    var span = (Span)item;
                    var newSpan = (Span)Activator.CreateInstance(item.GetType());
                    foreach (var clonedInline in CloneInlines(span.Inlines))
                    {
                        newSpan.Inlines.Add(clonedInline);
                    }
                    yield return newSpan;
                }
            }
        }

        /// <summary>
        /// Greens start at Eff_start_time and last Eff_green, adjusted by AdjustedSegmentLength,
        /// and are sorted by start. The red gaps are appended after the greens, so their order in
        /// the list is not time order.
        /// </summary>
        private List<SignalTimingBarSegment> GetPedestrianPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, double cycleTime, double extraTime)
        {
            var phaseSegments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Eff_start_time,
                End = p.Eff_start_time + AdjustedSegmentLength(p, p.Eff_green, 1),
                Type = SignalTimingBarSegmentType.Green
            }).OrderBy(s => s.Start).ToList();

            var segmentsCount = phaseSegments.Count;
            if (segmentsCount > 0)
            {
                // No wrap red is added when the last green ends exactly one cycle after the first
                // starts. For example, with a cycle of 100, a single green from 0 to 100 fills the
                // whole bar.
                if (phaseSegments.Last().End - cycleTime != phaseSegments.First().Start)
                {
                    var start = SignalTimingBar.MakeInRange(phaseSegments.Last().End, 0, cycleTime,
                                                            cycleTime);
                    var end = phaseSegments.First().Start;
                    if (start != end)
                        phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = start,
                            End = end,
                            Type = SignalTimingBarSegmentType.Red
                        });
                }
                // segmentsCount was taken before the wrap red was appended, so only adjacent
                // sorted greens are paired. For example, greens 10–30 and 60–80 give a red from 30
                // to 60.
                for (var i = 1; i < segmentsCount; i++)
                {
                    var segment1 = phaseSegments[i - 1];
                    var segment2 = phaseSegments[i];
                    phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = segment1.End,
                        End = segment2.Start,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }
            return phaseSegments;
        }

        /// <summary>
        /// When an arrival option is set, the length is scaled by the arrival percentage and
        /// floored at minLength. For example, 20 at 40% gives 8, and 20 at 2% gives 0.4, which
        /// becomes 1 when minLength is 1.
        /// </summary>
        private double AdjustedSegmentLength(Output_movement_ped_gp greenPeriod, double fullLength, double minLength)
        {
            if (greenPeriod.Prob_ped_arrival_option != 0)
            {
                return Math.Max(fullLength * greenPeriod.Prob_ped_arrival / 100, minLength);
            }
            return fullLength;
        }

        /// <summary>
        /// Each green keeps its source period in PedestrianGreenPeriod, because AddGapSegments
        /// reads that period's clearance times for the segment on either side of a gap.
        /// </summary>
        private List<SignalTimingBarSegment> GetDisplayedPedPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, IEnumerable<Output_phase> phases, double cycleTime, double extraTime)
        {
            var phaseSegments = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Displayed_start_time,
                End = p.Displayed_start_time + AdjustedSegmentLength(p, p.Total_walk_time, 1),
                Type = SignalTimingBarSegmentType.Green,
                PedestrianGreenPeriod = p
            }).OrderBy(s => s.Start).ToList();

            var segmentsCount = phaseSegments.Count;
            if (segmentsCount > 0)
            {
                if (phaseSegments.Last().End - cycleTime != phaseSegments.First().Start)
                {
                    var first = phaseSegments.First();
                    var last = phaseSegments.Last();
                    var wrappedEnd = SignalTimingBar.MakeInRange(phaseSegments.Last().End, 0, cycleTime, cycleTime);
                    // The phase is found by matching its Green_start to the first green's start.
                    // First throws if no phase matches, so every displayed green start must equal
                    // some phase's Green_start.
                    var firstPhase = phases.First(p => p.Green_start == first.Start);
                    if (wrappedEnd != first.Start)
                        AddGapSegments(last, first, firstPhase);
                }

                // As in the effective version, the count is taken before gap segments are
                // appended, so each call pairs two adjacent sorted greens.
                for (var i = 1; i < segmentsCount; i++)
                {
                    var seg1 = phaseSegments[i - 1];
                    var seg2 = phaseSegments[i];
                    var currPhase = phases.First(p => p.Green_start == seg2.Start);
                    AddGapSegments(seg1, seg2, currPhase);
                }
            }
            return phaseSegments;

            // Appends to the enclosing phaseSegments list. Flashing red runs from the current
            // green's end through clearance 1, which is at least 1, and is followed by clearance
            // 2, which can be 0. The plain red starts where the previous green's two clearances
            // end.
            void AddGapSegments(SignalTimingBarSegment previous, SignalTimingBarSegment current, Output_phase phase)
            {
                var fr1_start = SignalTimingBar.MakeInRange(current.End + AdjustedSegmentLength(current.PedestrianGreenPeriod, current.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                var fr1_end = SignalTimingBar.MakeInRange(fr1_start + AdjustedSegmentLength(current.PedestrianGreenPeriod, current.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
                var redStart = SignalTimingBar.MakeInRange(previous.End + AdjustedSegmentLength(previous.PedestrianGreenPeriod, previous.PedestrianGreenPeriod.Clearance1_time, 1) +
                    AdjustedSegmentLength(previous.PedestrianGreenPeriod, previous.PedestrianGreenPeriod.Clearance2_time, 0),
                    0, cycleTime, cycleTime);

                phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = current.End, End = fr1_start, Type = SignalTimingBarSegmentType.FlashingRed, Phase = phase });
                // A zero-length clearance 2 adds no segment.
                if (fr1_start != fr1_end)
                    phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = fr1_start, End = fr1_end, Type = SignalTimingBarSegmentType.FlashingRedClearance2, ShowStartLabel = false, Phase = phase });

                // When yellow plus all-red equals the start intergreen, the gap is drawn as red,
                // yellow, then red into the green. For example, with the green at 40, yellow 3 and
                // all-red 2, this gives a red up to 35, yellow from 35 to 38, and red from 38 to
                // 40, before range wrapping.
                if (phase.Yellow_time + phase.All_red_time == phase.Start_intergreen)
                {
                    var yellowStart = SignalTimingBar.MakeInRange(current.Start - phase.All_red_time - phase.Yellow_time, 0, cycleTime, cycleTime);
                    var yellowEnd = SignalTimingBar.MakeInRange(yellowStart + phase.Yellow_time, 0, cycleTime, cycleTime);
                    phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = yellowStart, End = yellowEnd, Type = SignalTimingBarSegmentType.Yellow, Phase = phase });
                    if (yellowEnd != current.Start)
                        phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = yellowEnd, End = current.Start, Type = SignalTimingBarSegmentType.Red, Phase = phase, ShowStartLabel = false });
                    phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = redStart, End = yellowStart, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                }
                else
                {
                    // Otherwise an averaged intergreen covers Change_time to Change_time plus
                    // intergreen, and red runs from redStart up to Change_time. A zero intergreen
                    // adds neither segment, leaving only the flashing red.
                    var intergreen = phase.Start_intergreen;
                    var intergreenEnd = phase.Change_time + intergreen;
                    if (intergreen > 0)
                    {
                        // The modulo wraps both ends into the cycle. For example, a change time of
                        // 95 with an intergreen of 8 in a cycle of 100 runs from 95 to 3.
                        phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = phase.Change_time % cycleTime, End = intergreenEnd % cycleTime, Type = SignalTimingBarSegmentType.AveragedIntergreen, Phase = current.Phase });
                        phaseSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = redStart, End = phase.Change_time, Type = SignalTimingBarSegmentType.Red, ForceDrawArrow = true });
                    }
                }
            }
        }
    }
}
