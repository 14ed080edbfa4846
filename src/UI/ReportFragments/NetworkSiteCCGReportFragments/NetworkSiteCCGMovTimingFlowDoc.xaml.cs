/*
 * Builds a report section that draws a signal timing bar for one network site.
 * CreateDocumentContent checks that network output exists and then calls populateTimingTable,
 * which rebuilds tableTimingDiagrams with a title row and a diagram row. The bar's segments come
 * from GetDisplayedBarSegments. It orders the green periods of the site's phases, then asks
 * AddInterGreenSegments for yellow, all-red or averaged intergreen segments for each pair of
 * adjacent greens and for the wrap from the last green to the first. That call also moves the
 * earlier green's start and end. Two further builders make green and red segments from effective
 * vehicle and pedestrian movement times.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows.Media;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteCCGReportFragments;

public partial class NetworkSiteCCGMovTimingFlowDoc : BaseNetworkCCGOutputFlowDocument
{
    public NetworkSiteCCGMovTimingFlowDoc()
    {
        InitializeComponent();
    }

    protected override void CreateDocumentContent()
    {
        // Nothing is drawn unless a CCG network and its network output both exist, and in that
        // case the table is not touched.
        if (NetworkCCG is not { } || NetworkCCG.Network.NetworkOutput == null)
        {
            return;
        }

        populateTimingTable();
    }

    private void populateTimingTable()
    {
        // The bar's own width of 620, doubled by its 2x LayoutTransform, matches this 1240 block
        // width.
        double blockWidth = 1240;
        double blockHeight = 160;

        var rowgroup = new TableRowGroup();

        // Clearing both collections first means a repeated call rebuilds the table instead of
        // appending to it.
        tableTimingDiagrams.Columns.Clear();
        tableTimingDiagrams.RowGroups.Clear();

        // A single star column lets the title row and the diagram row span the full table width.
        tableTimingDiagrams.Columns.Add(new TableColumn()
        {
            Width = new GridLength(1, GridUnitType.Star)
        });

        TableRow row = new TableRow();
        TableCell cell = createCell(
            new Paragraph(new Run((string)TryFindResource("reportMovementTimingDisplayedSignalTimingCCG")))
            { FontWeight = FontWeights.Bold, Style = TryFindResource("outputReportStyleParagraphTitleNetwork") as Style
        });
        row.Cells.Add(cell);
        rowgroup.Rows.Add(row);


        //Blocks
        bool firstrow = true;
        foreach (NetworkSite nsite in NetworkCCG.SortedNetworkSites)
        {
            if (nsite.SiteOutputset == null) continue;

            double cycleTime = nsite.SiteOutputset.CurrentOutputSequence.Cycle_time;
            double extraTime = 15;

            // Output phases without a Phase are dropped because segment titles and the intergreen
            // lookups read Phase.Name and the phase timings.
            var phases = nsite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases
                .Where(p => p.Phase != null).ToList();

            // Only the first site with a non-null output set gets a diagram row. Later sites reach
            // this continue after their cycle time and phases have been read.
            if (!firstrow) continue;

            List<SignalTimingBarSegment> barSegments = GetDisplayedBarSegments(cycleTime, extraTime, phases, nsite.SiteOutputset);

            TableRow tr = new TableRow();
            SignalTimingBar signalTiming = new SignalTimingBar {ShowTitle = false, ShowSegmentTitles = true, ShowCycleTime = false,
                ShowSegmentDurationLabels = false, CycleTime = cycleTime, ExtraTime = extraTime, Segments = barSegments, Width = 620,
                LayoutTransform = new ScaleTransform(2, 2)
            };
            // Measuring and arranging at the full block size gives the bar a computed layout
            // before it is wrapped and placed in the document.
            signalTiming.Measure(new Size(blockWidth, blockHeight));
            signalTiming.Arrange(new Rect(0, 0, blockWidth, blockHeight));
            signalTiming.UpdateLayout();

            // The Viewbox shows the 1240 by 160 bar at half size, 620 by 80, with a 5 unit left
            // margin.
            var v = new Viewbox { Width = blockWidth / 2, Height = blockHeight / 2, Margin = new Thickness(5, 0, 0, 0) };

            v.Child = signalTiming;

            // The copy source size is set to twice the block size, 2480 by 320.
            var inlineUIContainer = new BitmappableInlineUIContainer(v)
            {
                PreferredCopySourceWidth = blockWidth * 2,
                PreferredCopySourceHeight = blockHeight * 2
            };

            TableCell cell2 =  createCell(new Paragraph(inlineUIContainer));
            cell2.BorderThickness = new Thickness(0);

            tr.Cells.Add(cell2);

            rowgroup.Rows.Add(tr);

            firstrow = false;
        }
        
        tableTimingDiagrams.RowGroups.Add(rowgroup);
    }


    /// <summary>
    /// Gets the signal timing for display.
    /// </summary>
    /// <returns>The displayed bar segments.</returns>
    /// <param name="cycleTime">Cycle time.</param>
    /// <param name="extraTime">Extra time.</param>
    /// <param name="phases">Phases.</param>
    /// <param name="siteOutputset">Site outputset.</param>
    private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, double extraTime,
        IEnumerable<Output_phase> phases, Outputset siteOutputset)
    {
        // Start is wrapped by the cycle time but End is kept as given, so a green crossing the
        // cycle end keeps an End above cycleTime. With cycle 90, a green from 80 to 95 keeps End
        // 95.
        var barSegments =
            phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Green_start % cycleTime,
                End = p.Green_end,
                Type = SignalTimingBarSegmentType.Green,
                Title = p.Phase.Name,
                Phase = p
            }).OrderBy(s => s.Start).ToList();

        // This second list starts with the ordered greens and also collects the intergreens added
        // below, while barSegments keeps only the greens for pairing.
        var displayedSegments = barSegments.OrderBy(s => s.Start).ToList();

        int segmentCount = barSegments.Count;

        if (segmentCount > 0)
        {
            // The wrap intergreens are skipped only when the last green runs exactly into the
            // first one of the next cycle. For example, with cycle 90, last End 95 and first Start
            // 5, 95 - 90 = 5 matches.
            if (barSegments.Last().End - cycleTime != barSegments.First().Start)
            {
                // The last green segment doesn't cross into the next cycle, so add the intergreens up to the first one
                var lastSegment = barSegments.Last();
                var firstSegment = barSegments.First();

                // TakeWhile stops at the last green's own phase, so LastOrDefault yields the phase
                // sorted just before it. That phase supplies the yellow and all-red times.
                var adjacentOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != lastSegment.Phase.Phase.Name).LastOrDefault();

                if (adjacentOutputPhase == null)
                {
                    // When the last green's phase is first in the order, the lookup wraps around
                    // to the final phase.
                    adjacentOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                }

                displayedSegments.AddRange(AddInterGreenSegments(lastSegment, firstSegment, adjacentOutputPhase, cycleTime, extraTime));
            }

            //Generalised solution for N-phase intersections
            for (int i = 1; i < segmentCount; i++)
            {

                // segmentCount counts only the greens, and intergreens go to displayedSegments, so
                // this loop pairs each green with the next green only.
                var segmentA = barSegments[i - 1];
                var segmentB = barSegments[i];
                var adjacentOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segmentA.Phase.Phase.Name).LastOrDefault();

                if (adjacentOutputPhase == null)
                {
                    adjacentOutputPhase = siteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                }

                displayedSegments.AddRange(
                    AddInterGreenSegments(segmentA, segmentB, adjacentOutputPhase, cycleTime, extraTime));
            }
        }

        // The intergreens are appended after the greens, so a final sort by Start puts every
        // segment in time order.
        return displayedSegments.OrderBy(s => s.Start).ToList();
    }

    /// <summary>
    /// Adds the inter green segments.
    /// </summary>
    /// <remarks>
    /// Defines a List of segments that are the yellow and red periods between the displayed greens,
    /// or a single averaged intergreen period when they don't add up to the start intergreen.
    /// </remarks>
    /// <returns>The inter green segments.</returns>
    /// <param name="segment">Segment.</param>
    /// <param name="nextSegment">Next segment.</param>
    /// <param name="nextOutputPhase">Next output phase.</param>
    /// <param name="cycleTime">Cycle time.</param>
    /// <param name="extraTime">Extra time.</param>
    private List<SignalTimingBarSegment> AddInterGreenSegments(
        SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase,
        double cycleTime, double extraTime)
    {
        // Yellow and all-red come from the phase passed in, while the green time and change time
        // come from the segment's own phase.
        double displayedAllRedTime = nextOutputPhase.Phase.All_red_time;
        double displayedGreenTime = segment.Phase.Displayed_green_time;
        double displayedYellowTime = nextOutputPhase.Phase.Yellow_time;
        double change = segment.Phase.Change_time;
        // The next segment's change time serves as the end of this green.
        double nextSegmentEnd = nextSegment.Phase.Change_time;
        // The duration is taken before a zero next change time is replaced, so it uses the raw
        // value.
        double duration = SignalTimingBar.MakeInRange(nextSegmentEnd - change, 0, cycleTime, cycleTime);

        if (nextSegmentEnd == 0)
        {
            nextSegmentEnd = cycleTime;
        }

        var interGreens = new List<SignalTimingBarSegment>();

        // When yellow plus all-red differs from the phase's start intergreen, a single averaged
        // block is returned instead. For example, change 40, start intergreen 6, yellow 3 and red
        // 2 give 5 ≠ 6, so the block runs from 40 to 46. The segment's Start and End are left
        // unchanged in this branch.
        if (displayedYellowTime + displayedAllRedTime != segment.Phase.Start_intergreen)
        {
            double displayedStartIntergreen = segment.Phase.Start_intergreen;
            double averagedFinish = change + displayedStartIntergreen;

            // A start intergreen of zero or less yields an empty list.
            if (displayedStartIntergreen > 0)
            {
                interGreens.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = change % cycleTime,
                    End = averagedFinish % cycleTime,
                    Type = SignalTimingBarSegmentType.AveragedIntergreen,
                    Phase = segment.Phase
                });
            }

            return interGreens;
        }

        double yellowSegment;
        double redSegment;
        double greenSegment;

        // If the three times don't fill the duration exactly, they are clamped in order yellow,
        // red, green. For example, duration 4 with yellow 3, red 2 and green 10 gives yellow 3,
        // red 1 and green 0.
        if (displayedGreenTime + displayedYellowTime + displayedAllRedTime != duration)
        {
            yellowSegment = Math.Min(duration, displayedYellowTime);
            redSegment = Math.Min(duration - yellowSegment, displayedAllRedTime);
            greenSegment = Math.Min(duration - (yellowSegment + redSegment), displayedGreenTime);
        }
        else
        {
            yellowSegment = displayedYellowTime;
            redSegment = displayedAllRedTime;
            greenSegment = displayedGreenTime;
        }

        // As a trace, change 30 with yellow 3 and red 2 puts yellow at 30–33, red at 33–35 and the
        // green start at 35.
        double yellowStart = change;
        double allRedStart = yellowStart + yellowSegment;
        double greenStart = allRedStart + redSegment;

        // The green segment itself is moved to begin after its intergreen and to end at the next
        // change time, both wrapped by the cycle time.
        segment.Start = greenStart % cycleTime;
        segment.End = nextSegmentEnd % cycleTime;

        //Only create the Yellow segment if there is actually one
        if (yellowSegment > 0)
        {
            interGreens.Add(new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = yellowStart % cycleTime,
                End = allRedStart % cycleTime,
                Type = SignalTimingBarSegmentType.Yellow,
                Phase = segment.Phase
            });
        }

        //Only create the Red segment if there is actually one
        if (redSegment > 0)
        {
            // The red segment hides its start label, since its start is the yellow's end.
            interGreens.Add(new SignalTimingBarSegment(cycleTime, extraTime)
            {
                ShowStartLabel = false,
                Start = allRedStart % cycleTime,
                End = greenStart % cycleTime,
                Type = SignalTimingBarSegmentType.Red,
                Phase = segment.Phase
            });
        }

        //Pedestrian phases have have zero phase time, until we get to the case of a barrier we add the segments
        if (greenSegment == 0 && nextSegment.Phase.Phase_time == 0)
        {
            // A zero-length green followed by a phase with zero phase time moves this title onto
            // the next segment. For example, titles "A" and "B" become "" and "A B".
            nextSegment.Title = segment.Title + " " + nextSegment.Title;
            segment.Title = "";
        }

        return interGreens;
    }


    /// <summary>
    /// Gets the effective phase segments.
    /// </summary>
    /// <returns>The effective phase segments.</returns>
    /// <param name="cycleTime">Cycle time.</param>
    /// <param name="extraTime">Extra time.</param>
    /// <param name="phaseGroup">Phase group.</param>
    private List<SignalTimingBarSegment> GetEffectivePhaseSegments(double cycleTime, double extraTime,
        IGrouping<OriginDesignation, Output_movement_vehicle_od_mc_gp> phaseGroup)
    {
        // Vehicle movement greens span their effective start and end times, sorted by start.
        var barSegments =
            phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Eff_start_time,
                End = p.Eff_end_time,
                Type = SignalTimingBarSegmentType.Green
            }).OrderBy(s => s.Start).ToList();

        var segmentCount = barSegments.Count;

        if (segmentCount > 0)
        {
            // A red fills the wrap gap from the last green's end, passed through MakeInRange, to
            // the first green's start, unless the two points coincide.
            if (barSegments.Last().End - cycleTime != barSegments.First().Start)
            {
                var start = SignalTimingBar.MakeInRange(barSegments.Last().End, 0, cycleTime, cycleTime);
                var end = barSegments.First().Start;

                if (start != end)
                {
                    barSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = start % cycleTime,
                        End = end,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            // segmentCount was taken before the wrap red was appended, so this loop pairs only the
            // original greens.
            for (var i = 1; i < segmentCount; i++)
            {
                var segmentA = barSegments[i - 1];
                var segmentB = barSegments[i];

                // A red is added only where consecutive greens leave a gap.
                if (segmentA.End != segmentB.Start)
                {
                    barSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = segmentA.End,
                        End = segmentB.Start,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }
        }

        // The reds are appended after the sorted greens and the list is not re-sorted.
        return barSegments;
    }

    /// <summary>
    /// Gets the pedestrian phase segments.
    /// </summary>
    /// <returns>The pedestrian phase segments.</returns>
    /// <param name="phaseGroup">Phase group.</param>
    /// <param name="cycleTime">Cycle time.</param>
    /// <param name="extraTime">Extra time.</param>
    private List<SignalTimingBarSegment> GetPedestrianPhaseSegments(
        IGrouping<OriginStage, Output_movement_ped_gp> phaseGroup, double cycleTime, int extraTime)
    {
        // A pedestrian green ends at its effective start plus its effective green.
        var barSegments =
            phaseGroup.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Eff_start_time,
                End = p.Eff_start_time + p.Eff_green,
                Type = SignalTimingBarSegmentType.Green
            }).OrderBy(s => s.Start).ToList();

        var segmentCount = barSegments.Count;

        if (segmentCount > 0)
        {
            if (barSegments.Last().End - cycleTime != barSegments.First().Start)
            {
                // Unlike the vehicle version, the wrap red's start is not reduced by modulo.
                var start = SignalTimingBar.MakeInRange(barSegments.Last().End, 0, cycleTime, cycleTime);
                var end = barSegments.First().Start;

                if (start != end)
                {
                    barSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = start,
                        End = end,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            // A red is added for every consecutive pair, even when one green ends exactly where
            // the next begins.
            for (var i = 1; i < segmentCount; i++)
            {
                var segmentA = barSegments[i - 1];
                var segmentB = barSegments[i];

                barSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                {
                    Start = segmentA.End,
                    End = segmentB.Start,
                    Type = SignalTimingBarSegmentType.Red
                });
            }
        }

        // The list returned holds the greens in order, followed by the reds in the order they were
        // added.
        return barSegments;
    }
}
