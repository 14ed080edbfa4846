/*
 * Builds the movement timing section of a network CCG report as a WPF flow-document table: a bold
 * title row followed by one row holding a signal timing bar. CreateDocumentContent runs
 * populateTimingTable only when AssignScheme, its NetworkOutput and NetworkCCG are all set.
 * populateTimingTable walks the sorted network sites, takes the first one with an output set, and
 * asks GetDisplayedBarSegments for its segments. That method turns each phase's green into a
 * segment and calls AddInterGreenSegments for neighbouring greens, which adds yellow, all-red or
 * averaged intergreen segments and reshapes the earlier green. Two further helpers build green and
 * red segments from effective movement and pedestrian times.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteCCGReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteCCGMovTimingFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteCCGMovTimingFlowDoc : BaseNetworkCCGOutputFlowDocument
    {
        public AssignNetworkSiteCCGMovTimingFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// populateTimingTable dereferences AssignScheme and NetworkCCG without checks of its own,
        /// so this null guard must stay in front of the call.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            if (
                null != AssignScheme &&
                null != AssignScheme.NetworkOutput &&
                null != NetworkCCG
                )
            {
                populateTimingTable();
            }
        }

        private void populateTimingTable()
        {
            //
            // Parameters for timing diagram
            //

            double height = 160;
            // The bar is laid out at 1240 by 160, shown in a viewbox at half that (620 by 80), and
            // given a preferred copy size of double that (2480 by 320).
            double width = 1240;


            TableRowGroup timingDiagramRowGroup = new TableRowGroup();

            // Clearing columns and row groups first makes a repeated call rebuild the table
            // instead of appending a second title row and bar.
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            var headerRow = new TableRow();
            // TryFindResource returns null for a missing key, and the as-casts then leave a null
            // text or style rather than failing at the lookup.
            headerRow.Cells.Add(createCell(
                new Paragraph(new Run(TryFindResource("reportMovementTimingDisplayedSignalTimingCCG") as String)) { FontWeight = FontWeights.Bold, Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style }
            ));
            timingDiagramRowGroup.Rows.Add(headerRow);

            bool isFirstTimingBar = true;
            foreach (var site in NetworkCCG.SortedNetworkSites)
            {
                // Sites without an output set are skipped before the first-bar check, so the bar
                // comes from the first site in sorted order that has one.
                var siteOutputset = AssignScheme.GetNetworkSiteOutputset(site);

                if (null == siteOutputset) continue;

                // Output phases without a Phase are dropped because the segment builders read
                // Phase.Name and other Phase fields.
                var sitePhases = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).ToList();

                //
                // Parameters for timing bar segments
                //

                double cycleTime = siteOutputset.CurrentOutputSequence.Cycle_time;
                double extraTime = 15;

                // Once one bar has been added, every later site is passed over, so the table holds
                // at most one bar row under the title.
                if (!isFirstTimingBar) continue;

                var segments = GetDisplayedBarSegments(cycleTime, extraTime, sitePhases, siteOutputset);

                TableRow row = new TableRow();
                SignalTimingBar timingBar = new SignalTimingBar()
                {
                    ShowTitle = false,
                    ShowSegmentTitles = true,
                    ShowCycleTime = false,
                    ShowSegmentDurationLabels = false,
                    CycleTime = cycleTime,
                    ExtraTime = extraTime,
                    Segments = segments,
                    Width = 620,
                };
                // The 620 width doubled by this transform gives 1240, matching the size passed to
                // Measure and Arrange below.
                timingBar.LayoutTransform = new ScaleTransform(2, 2);

                // Measuring, arranging and updating layout here gives the bar a finished layout
                // before it is wrapped in the viewbox and the inline container.
                timingBar.Measure(new Size(width, height));
                timingBar.Arrange(new Rect(0, 0, width, height));
                timingBar.UpdateLayout();

                Viewbox viewbox = new Viewbox()
                {
                    Width = width / 2,
                    Height = height / 2,
                    Margin = new Thickness(5, 0, 0, 0),
                    Child = timingBar
                };
                // The timing bar as part of the paragraph
                BitmappableInlineUIContainer barAsInline = new BitmappableInlineUIContainer(viewbox)
                {
                    PreferredCopySourceWidth = width * 2,
                    PreferredCopySourceHeight = height * 2,
                };

                TableCell cell = createCell(new Paragraph(barAsInline));
                cell.BorderThickness = new Thickness { };
                row.Cells.Add(cell);
                timingDiagramRowGroup.Rows.Add(row);
                // Set only after a row is added, so sites skipped for lacking an output set don't
                // count as the first.
                isFirstTimingBar = false;
            }

            tableTimingDiagrams.RowGroups.Add(timingDiagramRowGroup);
        }


        /// <summary>
        /// Green starts are taken modulo the cycle but green ends are kept as given, so a green
        /// crossing the cycle end can have End above cycleTime, which the wrap check below relies
        /// on.
        /// </summary>
        List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, double extraTime, IEnumerable<Output_phase> phases, Outputset siteOutputset)
        {
            List<SignalTimingBarSegment> bars
                = phases.Select(phase => new SignalTimingBarSegment(cycleTime, extraTime)
                                         {
                                             Start = phase.Green_start % cycleTime,
                                             End = phase.Green_end,
                                             Type = SignalTimingBarSegmentType.Green,
                                             Title = phase.Phase.Name,
                                             Phase = phase
                                         }
                                )
                        .OrderBy(s => s.Start)
                        .ToList();
            // displayedBars starts with the same greens and collects the appended intergreens,
            // while bars stays the start-ordered greens used for pairing.
            List<SignalTimingBarSegment> displayedBars = bars.OrderBy(s => s.Start).ToList();

            int barnos = bars.Count;

            if (barnos > 0)
            {
                // The last green is paired with the first unless it ends exactly where the first
                // starts in the next cycle. Example with cycle 90: last end 100 and first start 10
                // give 100 - 90 == 10, so nothing is added.
                if (bars.Last().End - cycleTime != bars.First().Start)
                {
                    var segment = bars.Last();
                    var nextSegment = bars.First();
                    // TakeWhile stops at the segment's own phase name, so LastOrDefault yields the
                    // phase sorted just before it; if the segment's phase is first, the result is
                    // null and the last phase is used. Its yellow and all-red times are applied.
                    var nextOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();

                    if (null == nextOutputPhase)
                        nextOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    displayedBars.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }

                // Each neighbouring pair of greens in start order gets its intergreen; with a
                // single phase only the wrap check above can add anything.
                for (int barno = 1; barno < barnos; barno++)
                {
                    var segment = bars[barno - 1];
                    var nextSegment = bars[barno];
                    var nextOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();

                    if (null == nextOutputPhase)
                        nextOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    displayedBars.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }
            }

            // Sorting again is needed because intergreens were appended after the greens and
            // AddInterGreenSegments may have moved green starts.
            return displayedBars.OrderBy(s => s.Start).ToList();
        }


        /// <summary>
        /// Builds the segments between segment's green and nextSegment's green, and may change
        /// segment's Start and End and both titles. Yellow and all-red come from nextOutputPhase,
        /// displayed green and change time from segment's own phase.
        /// </summary>
        List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
        {
            var phaseTime = segment.Phase.Phase_time;

            double allRedTime = nextOutputPhase.Phase.All_red_time;
            double displayedGreenTime = segment.Phase.Displayed_green_time;
            double yellowTime = nextOutputPhase.Phase.Yellow_time;

            double changeTime = segment.Phase.Change_time;
            double nextChangeTime = nextSegment.Phase.Change_time;

            // Computed before nextChangeTime is replaced below, so the gap uses the raw change
            // times.
            var changeTimeInBounds = SignalTimingBar.MakeInRange(nextChangeTime - changeTime, 0, cycleTime, cycleTime);

            if (nextChangeTime == 0)
                nextChangeTime = cycleTime;

            List<SignalTimingBarSegment> bars = new();

            // When yellow plus all-red differs from the phase's start intergreen, one averaged
            // intergreen segment replaces separate yellow and red, and segment keeps its green
            // times. Example with cycle 90: change time 85 and intergreen 10 give Start 85 and End
            // 95 % 90 = 5.
            if (yellowTime + allRedTime != segment.Phase.Start_intergreen)
            {
                // Averaged intergreen period
                double intergreenTime = segment.Phase.Start_intergreen;
                double intergreenEnd = changeTime + intergreenTime;

                // A zero or negative intergreen returns an empty list.
                if (intergreenTime > 0)
                {
                    bars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = changeTime % cycleTime,
                        End = intergreenEnd % cycleTime,
                        Type = SignalTimingBarSegmentType.AveragedIntergreen,
                        Phase = segment.Phase
                    }
                        );
                }

                return bars;
            }

            double y, z, x;
            // If green, yellow and all-red fill the gap exactly they are used unchanged; otherwise
            // each is clipped to what remains of the gap, in the order yellow, all-red, green.
            // Example: gap 8, yellow 3, all-red 2, green 10 gives y 3, z 2, x 3.
            if (displayedGreenTime + yellowTime + allRedTime == changeTimeInBounds)
            {
                y = yellowTime;
                z = allRedTime;
                x = displayedGreenTime;
            }
            else
            {
                y = Math.Min(changeTimeInBounds, yellowTime);
                z = Math.Min(changeTimeInBounds - y, allRedTime);
                x = Math.Min(changeTimeInBounds - (y + z), displayedGreenTime);
            }

            // Yellow runs from the change time, all-red follows it, and segment's green is then
            // redrawn from the end of all-red up to the next change time.
            double yellowStart = changeTime;
            double yellowEnd = yellowStart + y;
            double redStart = yellowEnd + z;

            // Green remains

            segment.Start = redStart % cycleTime;
            segment.End = nextChangeTime % cycleTime;

            // Yellow period
            if (y > 0)
            {
                bars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = yellowStart % cycleTime,
                    End = yellowEnd % cycleTime,
                    Type = SignalTimingBarSegmentType.Yellow,
                    Phase = segment.Phase
                }
                    );
            }

            // All red period
            if (z > 0)
            {
                // Its start label is hidden because its start equals the yellow end.
                bars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                         {
                             ShowStartLabel = false,
                             Start = yellowEnd % cycleTime,
                             End = redStart % cycleTime,
                             Type = SignalTimingBarSegmentType.Red,
                             Phase = segment.Phase
                         }
                );
            }

            // When no green fits in the gap and the next phase has zero phase time, both names are
            // joined on the next segment and this one's title is emptied, so the pair shows one
            // combined label.
            if (x == 0 && nextSegment.Phase.Phase_time == 0)
            {
                nextSegment.Title = segment.Title + " " + nextSegment.Title;
                segment.Title = "";
            }

            return bars;
        }


        /// <summary>
        /// Builds greens from each movement's effective start and end, then adds red segments: one
        /// closing the cycle from the last end back to the first start, and one for each gap
        /// between neighbouring greens that don't touch.
        /// </summary>
        List<SignalTimingBarSegment> GetEffectivePhaseSegments(double cycleTime, double extraTime, IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup)
        {                   
            List<SignalTimingBarSegment> displayBars 
                = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
                                        {
                                            Start = p.Eff_start_time,
                                            End = p.Eff_end_time,
                                            Type = SignalTimingBarSegmentType.Green,
                                        }
                                    )
                           .OrderBy(s => s.Start)
                           .ToList();
            
            int displayBarsCount = displayBars.Count;

            if (displayBarsCount <= 0) return displayBars;

            if (displayBars.Last().End - cycleTime != displayBars.First().Start)
            {
                // The last end is compared after MakeInRange with bounds 0 and cycleTime, so the
                // closing red is skipped when that value already equals the first start.
                double lastBarEnd = SignalTimingBar.MakeInRange(displayBars.Last().End, 0.0, cycleTime, cycleTime);
                double firstBarStart = (displayBars.First().Start);

                if (lastBarEnd != firstBarStart)
                {
                    displayBars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = lastBarEnd % cycleTime,
                        End = firstBarStart,
                        Type = SignalTimingBarSegmentType.Red,
                    }
                        );
                }
            }

            // The bound is the count taken before the closing red was appended, so only original
            // greens are paired; the result lists greens in start order followed by the reds.
            for (int barno = 1; barno < displayBarsCount; barno++)
            {
                var segment0 = displayBars[barno - 1];
                var segment1 = displayBars[barno];

                if (segment0.End == segment1.Start) continue;

                displayBars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = segment0.End,
                    End = segment1.Start,
                    Type = SignalTimingBarSegmentType.Red,
                }
                    );
            }
            
            return displayBars;
        }

        /// <summary>
        /// Mirrors GetEffectivePhaseSegments for pedestrian groups, except each green ends at its
        /// effective start plus effective green. Example: start 20 and green 7 give a green from 20
        /// to 27.
        /// </summary>
        List<SignalTimingBarSegment> GetPedestrianPhaseSegments(IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, double cycleTime, int extraTime)
        {
            List<SignalTimingBarSegment> displayBars
                = phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
                                         {
                                             Start = p.Eff_start_time,
                                             End = p.Eff_start_time + p.Eff_green,
                                             Type = SignalTimingBarSegmentType.Green,
                                         }
                                   )
                            .OrderBy(s => s.Start)
                            .ToList();

            int displayBarsCount = displayBars.Count;

            if (displayBarsCount <= 0) return displayBars;

            if (displayBars.Last().End - cycleTime != displayBars.First().Start)
            {
                double lastBarEnd = SignalTimingBar.MakeInRange(displayBars.Last().End, 0.0, cycleTime, cycleTime);
                double firstBarStart = (displayBars.First().Start);

                if (lastBarEnd != firstBarStart)
                {
                    displayBars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                                    {
                                        Start = lastBarEnd,
                                        End = firstBarStart,
                                        Type = SignalTimingBarSegmentType.Red,
                                    }
                                   );
                }
            }

            // Bound by the count taken before any red was appended, so only the original greens
            // are paired.
            for (int barno = 1; barno < displayBarsCount; barno++)
            {
                var segment0 = displayBars[barno - 1];
                var segment1 = displayBars[barno];

                displayBars.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                                {
                                    Start = segment0.End,
                                    End = segment1.Start,
                                    Type = SignalTimingBarSegmentType.Red,
                                }
                               );
            }

            return displayBars;
        }
    }
}
