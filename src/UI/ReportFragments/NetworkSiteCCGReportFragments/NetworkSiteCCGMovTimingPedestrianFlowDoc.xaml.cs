/*
 * Builds a report fragment that draws one pedestrian signal timing bar for each pedestrian
 * crossing group at each network site, with an optional legend below. CreateDocumentContent
 * rebuilds everything: populateTimingTable refills tableTimingDiagrams, then tableLegend is either
 * built or cleared. Each site's pedestrian green periods are grouped by origin, stage and crossing
 * type. Each group becomes coloured bar segments, using either effective times
 * (GetPedestrianPhaseSegments) or displayed times with clearance and intergreen periods
 * (GetDisplayedPedPhaseSegments). AdjustedSegmentLength scales lengths by pedestrian arrival
 * probability. Content is rebuilt when the template fragment changes and, while a network is
 * attached, when the static leg order option changes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows.Markup;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.ReportFragments;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments
{
    public partial class NetworkSiteCCGMovTimingPedestrianFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        #region Constructor

        public NetworkSiteCCGMovTimingPedestrianFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region General overrides

        /// <summary>
        /// Moves the subscription to the static Options_LegOrder_Changed event when the network
        /// changes. It removes the handler while the old value is set and adds it once the new
        /// value is set. Replacing one network with another therefore leaves a single handler, and
        /// clearing the network removes it.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue !=  null) AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_StandardReportFragmentSettingsChanged;
            base.NetworkPropertyChanged(args);
            if (args.NewValue !=  null) AlroVex.SI.UI.Classes.UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_StandardReportFragmentSettingsChanged;
        }

        /// <summary>
        /// Rebuilds only when Network is set, so a template change on a document with no network
        /// leaves the tables as they are.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        /// <summary>
        /// Any change to the leg order rebuilds the whole fragment rather than patching rows.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) { CreateDocumentContent(); }

        /// <summary>
        /// If NetworkCCG or its network output is missing, nothing is touched and both tables keep
        /// whatever they showed before.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (NetworkCCG != null)
            {
                if (NetworkCCG.Network.NetworkOutput != null)
                {
                    populateTimingTable();

                    // An attached user template fragment decides legend visibility. Otherwise the
                    // standard report settings are used, looked up by report 112 and fragment
                    // 11203. The chained FirstOrDefault calls expect both entries to exist,
                    // because a missing one leaves null before the next member access.
                    bool legendVisible;
                    if (UserRepTemplateReportFragment != null)
                    {
                        legendVisible = UserRepTemplateReportFragment.LegendVisible.Value;
                    }
                    else
                    {
                        legendVisible = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings
                            .FirstOrDefault(s => s.ReportID == 112)
                            .StandardReportFragmentSettings
                            .FirstOrDefault(s => s.ReportFragmentID == 11203)
                            .LegendVisible;
                    }

                    if (legendVisible)
                    {
                        // Whether the legend shows realistic or effective timing follows the same
                        // display option that chooses the segment builder in populateTimingTable.
                        ReportCommon.CreateSignalTimingLegend(tableLegend, UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Realistic, false, true, true);
                    }
                    else
                    {
                        // Clearing both columns and row groups removes a legend built on an
                        // earlier pass.
                        tableLegend.Columns.Clear();
                        tableLegend.RowGroups.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Adds a title row once, then for each qualifying site a shaded header row followed by one
        /// bar row per pedestrian group. All rows go into a single row group that is attached to
        /// the table only at the end.
        /// </summary>
        private void populateTimingTable()
        {
            const int scaling = 8;

            // The bar is laid out at maxWidth by stdHeight (1240 by 160) and then shown at half
            // that size inside a Viewbox.
            const double maxWidth = 1240;
            const double stdHeight = 160;

            var rowGroup = new TableRowGroup();
            // The table is emptied first so repeated rebuilds do not stack rows, and it gets one
            // star-width column that every cell spans.
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            // The title row is written only before the first site that actually produces
            // pedestrian groups, so sites skipped earlier do not trigger it.
            var firstSite = true;
            foreach (NetworkSite ns in NetworkCCG.SortedNetworkSites)
            {
                if (ns.SiteOutputset == null) continue;

                var cycleTime = ns.SiteOutputset.CurrentOutputSequence.Cycle_time;
                // Every segment and bar of every site gets the same 15 seconds of extra time.
                double initialExtraTime = 15;

                // Groups each pedestrian green period by its movement's origin, stage and type,
                // with OriginStageComparer deciding key equality. Groups sort by origin, except
                // diagonal crossings, whose sort key is the origin value plus 8. The query is
                // deferred, so Count() and the later foreach each evaluate it.
                var phaseGroups = ns.SiteOutputset.CurrentVersionOutputMovementPeds
                            .SelectMany(m => m.Output_movement_ped_gps)
                            .GroupBy(s => new OriginStage(s.Output_movement_ped.Origin, s.Output_movement_ped.Stage_no, (enumSIPedMovTypes)s.Output_movement_ped.Type), new OriginStageComparer())
                            .OrderBy(g => g.Key.Type == enumSIPedMovTypes.DiagonalCrossing ? (enumSILegOrientations)((int)g.Key.Origin + 8) : g.Key.Origin);

                // When this option is set, every site hits continue here, so the table ends up
                // with no rows at all, not even the title.
                if (AlroVex.SI.UI.Classes.UserSettingsManager.Options_SignalTimingOutput.IsPedNotIncludedForMovTimingDisplay)
                {
                    continue;
                }

                // A site with output but no pedestrian green periods adds no header and no bars.
                if (phaseGroups.Count() <= 0) continue;

                if (firstSite)
                {
                    var timingHeadingRow = new TableRow();
                    Paragraph para = new Paragraph(new Run((string)TryFindResource("reportMovementTimingPedestrianSignalTimingCCG")));
                    para.FontWeight = FontWeights.Bold;
                    para.Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style;
                    var timingHeadingCell = createCell(para);
                    timingHeadingRow.Cells.Add(timingHeadingCell);
                    rowGroup.Rows.Add(timingHeadingRow);
                    rowGroup.Rows.Add(new TableRow());

                    firstSite = false;
                }

                var rowForSite = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };
                // Header text is the intersection id followed by the site name in brackets, and
                // another empty row follows as a spacer.
                var rowForSiteCell = createCell(new Paragraph(new Run("Site: " + ns.Site.Intersectionid + " [" + ns.Name + "]") { FontWeight = FontWeights.Bold }));
                rowForSiteCell.Padding = new Thickness(5, 5, 0, 5);
                rowForSite.Cells.Add(rowForSiteCell);
                rowGroup.Rows.Add(rowForSite);
                rowGroup.Rows.Add(new TableRow());

                foreach (IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup in phaseGroups)
                {
                    // A group with exactly one period whose end gain, effective end, start loss
                    // and effective start are all zero gets no bar.
                    if (phaseGroup.Count() == 1
                        && phaseGroup.First().End_gain == 0
                        && phaseGroup.First().Eff_end_time == 0
                        && phaseGroup.First().Start_loss == 0
                        && phaseGroup.First().Eff_start_time == 0)
                    {
                        continue;
                    }

                    List<SignalTimingBarSegment> segments;
                    // The effective option draws green from effective start times. Any other
                    // option uses displayed times plus clearances and intergreens, with only
                    // output phases that have a Phase passed in.
                    if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == (int)enumSignalMovementTimingDisplayOption.Effective)
                    {
                        segments = GetPedestrianPhaseSegments(phaseGroup, cycleTime, initialExtraTime);
                    }
                    else
                    {
                        segments = GetDisplayedPedPhaseSegments(phaseGroup, ns.SiteOutputset.CurrentOutputSequence.Output_phases.Where(op => op.Phase != null), cycleTime, initialExtraTime);
                    }

                    var barRow = new TableRow();
                    // The bar is only drawn when the site has a possible, existing pedestrian
                    // movement with the same origin, stage and type as the group key. Otherwise
                    // the group is skipped and the bar row never reaches the table.
                    var pedMov = ns.Site.CurrentVersionMovementPeds.Where(p => p.IsPossible && p.Exists && p.Origin == phaseGroup.Key.Origin && p.Stage_no == phaseGroup.Key.Stage && p.Type == (int)phaseGroup.Key.Type).FirstOrDefault();
                    if (pedMov == null) continue;

                    string title;
                    // The title is the movement's display id plus a description that depends on
                    // the crossing type. A resource that is not found gives null, which
                    // concatenates as empty text.
                    switch (phaseGroup.Key.Type)
                    {
                        case enumSIPedMovTypes.DiagonalCrossing:
                            title = pedMov.Display_id + " (" + (TryFindResource("dialogtextPedMovDiagonalCrossing"))?.ToString() + ")";
                            break;

                        case enumSIPedMovTypes.Separated:
                            title = pedMov.Display_id + " (" + phaseGroup.Key.Origin + " " + ((TryFindResource("dialogtextPedMovFullCrossing"))?.ToString()) + ")";
                            break;

                        case enumSIPedMovTypes.SlipLane:
                            title = pedMov.Display_id + " (" + phaseGroup.Key.Origin + " " + ((TryFindResource("dialogtextPedMovSlipLaneCrossing"))?.ToString()) + ")";
                            break;

                        default:
                            // Stage numbers are shown one-based, so a key stage of 0 reads Stage
                            // 1.
                            title = pedMov.Display_id + " (" + phaseGroup.Key.Origin + " Stage " + (phaseGroup.Key.Stage + 1) + ")";
                            break;
                    }

                    // Width 620 doubled by the 2x scale transform gives 1240, matching maxWidth.
                    // Measure, Arrange and UpdateLayout run explicitly so the bar has a finished
                    // layout before it is placed inside the Viewbox, which shows it at 620 by 80.
                    var bar = new SignalTimingBar { ShowCycleTime = false, Title = title, CycleTime = cycleTime, ExtraTime = initialExtraTime, Segments = segments, Width = 620 };
                    bar.LayoutTransform = new ScaleTransform(2, 2);
                    bar.Measure(new Size(maxWidth, stdHeight));
                    bar.Arrange(new Rect(0, 0, maxWidth, stdHeight));
                    bar.UpdateLayout();
                    var container = new Viewbox { Width = maxWidth / 2, Height = stdHeight / 2, Margin = new Thickness(5, 0, 0, 0), Child = bar };
                    // The container is given a preferred copy source size of twice maxWidth and
                    // stdHeight, that is 2480 by 320.
                    var inlineBarContainer = new BitmappableInlineUIContainer(container)
                    {
                        PreferredCopySourceWidth = maxWidth * 2,
                        PreferredCopySourceHeight = stdHeight * 2
                    };

                    var barContainerCell = createCell(new Paragraph(inlineBarContainer));
                    barContainerCell.BorderThickness = new Thickness(0);
                    barRow.Cells.Add(barContainerCell);

                    rowGroup.Rows.Add(barRow);
                }
            }

            tableTimingDiagrams.RowGroups.Add(rowGroup);
        }

        /// <summary>
        /// Fits yellow, all-red and green into the gap between this segment's change time and the
        /// next segment's change time, wrapped into the cycle. It moves the given segment's own
        /// green to start after the red and end at the next change time. It returns the new yellow
        /// and red segments; the green segment itself is changed in place, not returned.
        /// </summary>
        List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, int extraTime)
        {
            double redTime = nextOutputPhase.Phase.All_red_time;
            double greenForAverage = segment.Phase.Displayed_green_time;
            double yellowForAverage = nextOutputPhase.Phase.Yellow_time;
            double startPrevGreenForAvg = segment.Phase.Change_time;
            double startNextGreenForAvg = nextSegment.Phase.Change_time;
            var dRange = SignalTimingBar.MakeInRange((startNextGreenForAvg - startPrevGreenForAvg), 0, cycleTime, cycleTime);    // range of difference in start times

            if (startNextGreenForAvg == 0)
            {
                startNextGreenForAvg = cycleTime;
            }

            // When the three parts do not add up to the gap, yellow is cut first, then red, then
            // green. For a gap of 6 with yellow 4, red 3 and green 10, this gives yellow 4, red 2
            // and green 0.
            if (greenForAverage + yellowForAverage + redTime != dRange)  // making the different components fit in the difference between the starts of greens:
            {
                yellowForAverage = Math.Min(dRange, yellowForAverage);
                redTime = Math.Min(dRange - yellowForAverage, redTime);
                greenForAverage = Math.Min(dRange - (yellowForAverage + redTime), greenForAverage);
            }
            // Yellow starts at the previous change time and red follows it, so the green starts at
            // change time plus yellow plus red. Every boundary is taken modulo cycleTime.
            var startYt = startPrevGreenForAvg;
            var endYt = startYt + yellowForAverage;
            var endRt = endYt + redTime;

            segment.Start = endRt % cycleTime;
            segment.End = startNextGreenForAvg % cycleTime;

            var returnVal = new List<SignalTimingBarSegment>();
            // A part cut down to zero produces no segment.
            if (yellowForAverage > 0)
            {
                returnVal.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = startYt % cycleTime,
                    End = endYt % cycleTime,
                    Type = SignalTimingBarSegmentType.Yellow,
                    Phase = segment.Phase,
                });
            }

            if (redTime > 0)
            {
                returnVal.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    ShowStartLabel = false,
                    Start = endYt % cycleTime,
                    End = endRt % cycleTime,
                    Type = SignalTimingBarSegmentType.Red,
                    Phase = segment.Phase,
                });
            }

            // When no green remains and the next phase has zero phase time, both titles are joined
            // on the next segment and this one's title is emptied, so a single label is shown.
            if (greenForAverage == 0 && nextSegment.Phase.Phase_time == 0)
            {
                nextSegment.Title = segment.Title + " " + nextSegment.Title;
                segment.Title = "";
            }

            return returnVal;
        }

        /// <summary>
        /// Builds one green segment for each period, from its effective start over its effective
        /// green scaled by AdjustedSegmentLength with a minimum of 1, sorted by start. Red segments
        /// are then appended for the gaps.
        /// </summary>
        private List<SignalTimingBarSegment> GetPedestrianPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, double cycleTime, double extraTime)
        {
            var output = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Eff_start_time,
                End = p.Eff_start_time + AdjustedSegmentLength(p, p.Eff_green, 1),
                Type = SignalTimingBarSegmentType.Green,
            }).OrderBy(s => s.Start).ToList();

            // The count is taken before any reds are appended, so the loop below only pairs green
            // segments, which occupy the first indexes.
            var initialSegmentCount = output.Count;
            if (initialSegmentCount <= 0) return output;

            // No closing red is added when the last green ends exactly one cycle after the first
            // green starts. For an 80 second cycle, greens 10 to 30 and 50 to 90 close the circle,
            // because 90 minus 80 equals 10.
            if ((output.Last().End - cycleTime) != output.First().Start)
            {
                var lastEnd = SignalTimingBar.MakeInRange(output.Last().End, 0, cycleTime, cycleTime);
                var firstStart = output.First().Start;
                if (lastEnd != firstStart)
                {
                    output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = lastEnd,
                        End = firstStart,
                        Type = SignalTimingBarSegmentType.Red,
                    });
                }
            }

            // fill in time in between greens:
            for (var i = 1; i < initialSegmentCount; i++)
            {
                var p = output[i - 1];
                var n = output[i];

                output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = p.End,
                    End = n.Start,
                    Type = SignalTimingBarSegmentType.Red,
                });
            }

            return output;
        }

        /// <summary>
        /// When the arrival probability option is non-zero, the length is scaled by
        /// Prob_ped_arrival as a percentage but never drops below minLength. For example, 20
        /// seconds at 25 percent gives 5, and 20 seconds at 2 percent gives 0.4, which is raised to
        /// 1 for a minimum of 1.
        /// </summary>
        private double AdjustedSegmentLength(Output_movement_ped_gp greenPeriod, double fullLength, double minLength)
        {
            if (greenPeriod.Prob_ped_arrival_option != 0)
            {
                return Math.Max(fullLength * greenPeriod.Prob_ped_arrival / 100, minLength);
            }

            // With the option at zero, the full length is used unchanged, including a length of
            // zero.
            return fullLength;
        }

        /// <summary>
        /// Greens run from each period's displayed start over its total walk time, scaled, and keep
        /// their period so clearance times can be read later. Every green then gets a trailing
        /// flashing red for clearance 1 and, if non-empty, clearance 2. Before each green comes
        /// either an averaged intergreen or a yellow and red lead-in, plus a red from the preceding
        /// green's clearance end with ForceDrawArrow set.
        /// </summary>
        private List<SignalTimingBarSegment> GetDisplayedPedPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, IEnumerable<Output_phase> phases, double cycleTime, double extraTime)
        {
            var output = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Displayed_start_time,
                End = p.Displayed_start_time + AdjustedSegmentLength(p, p.Total_walk_time, 1),
                Type = SignalTimingBarSegmentType.Green,
                PedestrianGreenPeriod = p
            }).OrderBy(s => s.Start).ToList();

            var initialSegmentCount = output.Count;
            if (initialSegmentCount <= 0) return output;

            // The first green's clearances and lead-in are only added when the greens do not close
            // the cycle exactly. If the last green ends one cycle after the first starts, this
            // block is skipped.
            if ((output.Last().End - cycleTime) != output.First().Start)
            {
                var firstPedSegment = output.First();
                var lastPedSegment = output.Last();

                var lastSegmentEnd = SignalTimingBar.MakeInRange(output.Last().End, 0, cycleTime, cycleTime);
                var firstSegmentStart = firstPedSegment.Start;
                // The phase whose green start equals the first pedestrian start supplies the
                // intergreen and yellow values. First throws if no phase matches.
                var assocPhase = phases.First(p => p.Green_start == firstPedSegment.Start);

                if (lastSegmentEnd != firstSegmentStart)
                {
                    // Clearance 1 is kept to at least 1 second and clearance 2 may shrink to 0.
                    // lastStart is where the last green's two clearances end, which is where the
                    // red before the first green begins.
                    var firstLoss = SignalTimingBar.MakeInRange(firstPedSegment.End + AdjustedSegmentLength(firstPedSegment.PedestrianGreenPeriod, firstPedSegment.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                    var lastLoss = SignalTimingBar.MakeInRange(firstLoss + AdjustedSegmentLength(firstPedSegment.PedestrianGreenPeriod, firstPedSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);
                    var lastStart = SignalTimingBar.MakeInRange(lastPedSegment.End + AdjustedSegmentLength(lastPedSegment.PedestrianGreenPeriod, lastPedSegment.PedestrianGreenPeriod.Clearance1_time, 1) + AdjustedSegmentLength(lastPedSegment.PedestrianGreenPeriod, lastPedSegment.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                    output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = firstPedSegment.End,
                        End = firstLoss,
                        Type = SignalTimingBarSegmentType.FlashingRed,
                        Phase = assocPhase
                    });

                    if (firstLoss != lastLoss)
                    {
                        output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = firstLoss,
                            End = lastLoss,
                            Type = SignalTimingBarSegmentType.FlashingRedClearance2,
                            ShowStartLabel = false,
                            Phase = assocPhase
                        });
                    }

                    // Yellow plus all-red differing from the phase's start intergreen switches to
                    // an averaged intergreen drawn from the phase change time over
                    // Start_intergreen. If that intergreen is zero or less, nothing is added for
                    // the lead-in.
                    if (assocPhase.Yellow_time + assocPhase.All_red_time != assocPhase.Start_intergreen)
                    {
                        double intergreen = assocPhase.Start_intergreen;
                        var endIG = assocPhase.Change_time + intergreen;

                        if (intergreen > 0)
                        {
                            output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = assocPhase.Change_time % cycleTime,
                                End = endIG % cycleTime,
                                Type = SignalTimingBarSegmentType.AveragedIntergreen,
                                Phase = firstPedSegment.Phase
                            });

                            output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = lastStart,
                                End = assocPhase.Change_time,
                                Type = SignalTimingBarSegmentType.Red,
                                ForceDrawArrow = true
                            });
                        }
                    }
                    else
                    {
                        // With values inside the cycle, a first green at 20 with all-red 2 and
                        // yellow 3 gets yellow from 15 to 18, red from 18 to 20, and a red from
                        // lastStart to 15.
                        var startPre = SignalTimingBar.MakeInRange(firstPedSegment.Start - assocPhase.All_red_time - assocPhase.Yellow_time, 0, cycleTime, cycleTime);
                        var endPre = SignalTimingBar.MakeInRange(startPre + assocPhase.Yellow_time, 0, cycleTime, cycleTime);

                        output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = startPre,
                            End = endPre,
                            Type = SignalTimingBarSegmentType.Yellow,
                            Phase = assocPhase
                        });

                        if (endPre != firstPedSegment.Start)
                        {
                            output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                            {
                                Start = endPre,
                                End = firstPedSegment.Start,
                                Type = SignalTimingBarSegmentType.Red,
                                Phase = assocPhase,
                                ShowStartLabel = false
                            });
                        }

                        output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = lastStart,
                            End = startPre,
                            Type = SignalTimingBarSegmentType.Red,
                            ForceDrawArrow = true
                        });
                    }
                }
            }

            // fill in time in between greens:
            for (var i = 1; i < initialSegmentCount; i++)
            {
                var segment = new
                {
                    prev = output[i - 1],
                    current = output[i],
                    op = phases.First(p => p.Green_start == output[i].Start)
                };

                var startRed = SignalTimingBar.MakeInRange(segment.current.End + AdjustedSegmentLength(segment.current.PedestrianGreenPeriod, segment.current.PedestrianGreenPeriod.Clearance1_time, 1), 0, cycleTime, cycleTime);
                var endRed = SignalTimingBar.MakeInRange(startRed + AdjustedSegmentLength(segment.current.PedestrianGreenPeriod, segment.current.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                // startOrange is the end of the previous green's clearance 1 and clearance 2, and
                // marks where the red before this green's lead-in begins.
                var startOrange = SignalTimingBar.MakeInRange(segment.prev.End + AdjustedSegmentLength(segment.prev.PedestrianGreenPeriod, segment.prev.PedestrianGreenPeriod.Clearance1_time, 1) + AdjustedSegmentLength(segment.prev.PedestrianGreenPeriod, segment.prev.PedestrianGreenPeriod.Clearance2_time, 0), 0, cycleTime, cycleTime);

                output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = segment.current.End,
                    End = startRed,
                    Type = SignalTimingBarSegmentType.FlashingRed,
                    Phase = segment.op
                });

                if (startRed != endRed)
                {
                    output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = startRed,
                        End = endRed,
                        Type = SignalTimingBarSegmentType.FlashingRedClearance2,
                        ShowStartLabel = false,
                        Phase = segment.op
                    });
                }

                // The same test as for the first green picks an averaged intergreen or a yellow
                // and red lead-in, using this green's matched phase.
                if (segment.op.Yellow_time + segment.op.All_red_time != segment.op.Start_intergreen)
                {
                    double intergreen = segment.op.Start_intergreen;
                    var endIG = segment.op.Change_time + intergreen;

                    if (intergreen > 0)
                    {
                        output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = segment.op.Change_time % cycleTime,
                            End = endIG % cycleTime,
                            Type = SignalTimingBarSegmentType.AveragedIntergreen,
                            Phase = segment.current.Phase
                        });

                        output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = startOrange,
                            End = segment.op.Change_time,
                            Type = SignalTimingBarSegmentType.Red,
                            ForceDrawArrow = true
                        });
                    }
                }
                else
                {
                    var startPre = SignalTimingBar.MakeInRange(segment.current.Start - segment.op.All_red_time - segment.op.Yellow_time, 0, cycleTime, cycleTime);
                    var endPre = SignalTimingBar.MakeInRange(startPre + segment.op.Yellow_time, 0, cycleTime, cycleTime);

                    output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = startPre,
                        End = endPre,
                        Type = SignalTimingBarSegmentType.Yellow,
                        Phase = segment.op
                    });

                    if (endPre != segment.current.Start)
                    {
                        output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                        {
                            Start = endPre,
                            End = segment.current.Start,
                            Type = SignalTimingBarSegmentType.Red,
                            Phase = segment.op,
                            ShowStartLabel = false
                        });
                    }

                    output.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = startOrange,
                        End = startPre,
                        Type = SignalTimingBarSegmentType.Red,
                        ForceDrawArrow = true
                    });
                }
            }

            return output;
        }
        #endregion

    }
}
