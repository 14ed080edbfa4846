/*
 * Builds a flow-document table showing one signal timing diagram: a bold title row, then a row
 * holding a scaled SignalTimingBar drawn from SiteOutput.CurrentOutputSequence.
 * populateTimingTable rebuilds the whole table and runs on content creation, on site output option
 * changes and on the user-settings timing event, which is subscribed while an AssignScheme is set.
 * GetDisplayedBarSegments makes one green segment per phase, then calls AddInterGreenSegments for
 * each pair of neighbouring greens, including the wrap from last back to first.
 * AddInterGreenSegments returns the yellow, red or averaged intergreen segments and can move the
 * green segment's start and end.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Linq;
using System;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    public partial class AssignNetworkSiteMovTimingFlowDoc : BaseNetworkSiteOutputFlowDocument
    {

        public AssignNetworkSiteMovTimingFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removing the handler from the old scheme before adding it for the new one keeps one
        /// subscription per set scheme, so repeated scheme changes do not rebuild the table several
        /// times per settings event.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);

            if (args.OldValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed -=new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);

            if (args.NewValue != null)
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e) =>
            populateTimingTable();

        /// <summary>
        /// Any change to the output option restyles the title and can change the diagram, so the
        /// table is rebuilt after the base handling.
        /// </summary>
        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            populateTimingTable();
        }

        protected override void CreateDocumentContent()
        {
            populateTimingTable();
        }

        private void populateTimingTable()
        {
            const int numSignalTimingColumns = 12;
            double viewboxWidth;
            double viewboxHeight;

            viewboxWidth = 1240;
            viewboxHeight = 160;
            TableRowGroup trgT = new TableRowGroup();

            //Build Movement Timing table.
            tableTimingDiagrams.Columns.Clear();
            // Every call starts from an empty table, so rebuilding on each event or option change
            // never stacks old rows under new ones.
            tableTimingDiagrams.RowGroups.Clear();
            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength(1, GridUnitType.Star) });

            var trT = new TableRow();
            Paragraph paraT = new Paragraph(new Run((string)TryFindResource("reportMovementTimingDisplayedSignalTiming")));
            paraT.FontWeight = FontWeights.Bold;
            paraT.Style = GetSiteOutputOptionParaStyle();

            TableCell cellT = createCell(paraT);
            trT.Cells.Add(cellT);
            trgT.Rows.Add(trT);

            // The row group is not yet attached here, so an early return leaves the table with its
            // single column and no rows.
            if (SiteOutput == null)
                return;

            if (AssignScheme == null)
                return;

            double cycleTime;
            int extraTime;

            cycleTime = SiteOutput.CurrentOutputSequence.Cycle_time;
            extraTime = 15;

            // Phases without a Phase are dropped, because segment titles and intergreen lookups
            // read Phase.Name and Phase timings.
            List<Output_phase> phases = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).ToList();

            List<SignalTimingBarSegment> segments = GetDisplayedBarSegments(cycleTime, extraTime, phases);

            TableRow tableRow = new TableRow();

            SignalTimingBar bar = new SignalTimingBar
            {
                ShowTitle = false,
                ShowSegmentTitles = true,
                ShowCycleTime = false,
                ShowSegmentDurationLabels = false,
                CycleTime = cycleTime,
                ExtraTime = extraTime,
                Segments = segments,
                Width = 620
            };

            // Doubling the 620-wide bar makes it 1240 units wide, matching viewboxWidth, so the
            // Viewbox below shrinks it back by exactly half.
            bar.LayoutTransform = new ScaleTransform(2, 2);

            // Measuring and arranging at the full 1240 by 160 size gives the bar a layout before
            // it is wrapped in the Viewbox.
            bar.Measure(new Size(viewboxWidth, viewboxHeight));
            bar.Arrange(new Rect(0, 0, viewboxWidth, viewboxHeight));
            bar.UpdateLayout();

            // At 620 by 80 the Viewbox shows the bar at half its laid-out size.
            Viewbox viewbox = new Viewbox
            {
                Width = viewboxWidth / 2,
                Height = viewboxHeight / 2,
                Margin = new Thickness(5, 0, 0, 0),
                Child = bar
            };

            // Copying asks for 2480 by 320, twice the laid-out size and four times the displayed
            // size.
            BitmappableInlineUIContainer container = new BitmappableInlineUIContainer(viewbox)
            {
                PreferredCopySourceWidth = viewboxWidth * 2,
                PreferredCopySourceHeight = viewboxHeight * 2
            };

            TableCell tableCell = createCell(new Paragraph(container));
            tableCell.BorderThickness = new Thickness(0);
            tableRow.Cells.Add(tableCell);
            trgT.Rows.Add(tableRow);

            tableTimingDiagrams.RowGroups.Add(trgT);
        }

        private static IEnumerable<Inline> CloneInlines(InlineCollection inlines)
        {
            foreach (Inline inline in inlines)
            {
                if (inline is Span span)
                {
                    Span clonedSpan = (Span)Activator.CreateInstance(inline.GetType());
                    foreach (Inline childInline in CloneInlines(span.Inlines))
                    {
                        clonedSpan.Inlines.Add(childInline);
                    }
                    yield return clonedSpan;
                }
                else if (inline is Run run)
                {
                    yield return new Run(run.Text);
                }
            }
        }

        /// <summary>
        /// Green segments start at Green_start reduced modulo the cycle and are sorted by start.
        /// Each green is then paired with the one after it, and the last is paired with the first.
        /// The intergreen segments from each pair are added, and the combined list is sorted by
        /// start again.
        /// </summary>
        private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, int extraTime, IEnumerable<Output_phase> phases)
        {
            List<SignalTimingBarSegment> segments;
            segments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Green_start % cycleTime,
                End = p.Green_end,
                Type = SignalTimingBarSegmentType.Green,
                Title = p.Phase.Name,
                Phase = p
            })
            .OrderBy(s => s.Start)
            .ToList();

            // Starts the result with the green segments; intergreen segments are appended after
            // them.
            List<SignalTimingBarSegment> outputSegments = segments.OrderBy(s => s.Start).ToList();

            int count = segments.Count;
            if (count > 0)
            {
                SignalTimingBarSegment lastSegment = segments.Last();
                SignalTimingBarSegment firstSegment = segments.First();
                // TakeWhile stops at the phase with the same name, so LastOrDefault gives the
                // phase just before it in sequence order. For a sequence A, B, C and a last
                // segment of B this yields A.
                Output_phase lastOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases
                    .Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != lastSegment.Phase.Phase.Name)
                    .LastOrDefault();

                // Null means the segment's phase is first in the sequence, so the last phase is
                // used instead. For A, B, C and phase A this gives C.
                if (lastOutputPhase is null)
                {
                    lastOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                }

                // Covers the gap that wraps past the cycle end, from the last green back to the
                // first.
                outputSegments.AddRange(AddInterGreenSegments(lastSegment, firstSegment, lastOutputPhase, cycleTime, extraTime));

                // Each pass handles the gap between green i-1 and green i. The phase looked up is
                // the one before green i-1's phase, found the same way as for the wrap pair.
                for (int i = 1; i < count; i++)
                {
                    SignalTimingBarSegment segment = segments[i - 1];
                    SignalTimingBarSegment nextSegment = segments[i];
                    Output_phase nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases
                        .Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name)
                        .LastOrDefault();

                    if (nextOutputPhase is null)
                    {
                        nextOutputPhase = SiteOutput.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                    }

                    outputSegments.AddRange(AddInterGreenSegments(segment, nextSegment, nextOutputPhase, cycleTime, extraTime));
                }
            }

            // Appended intergreens sit after all greens, so a final sort by start puts the bar
            // back into time order.
            return outputSegments.OrderBy(s => s.Start).ToList();
        }

        /// <summary>
        /// Splits the time from segment's change time to nextSegment's change time into displayed
        /// pieces. If the yellow and all-red of nextOutputPhase add up exactly to segment's
        /// Start_intergreen, separate yellow and red segments are made, and segment is moved to
        /// start after them. Otherwise one averaged intergreen segment of Start_intergreen length
        /// is made.
        /// </summary>
        private List<SignalTimingBarSegment> AddInterGreenSegments
            (SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
        {
            double effectiveGreenTime = segment.Phase.Phase_time; //s
            double allRedTime = nextOutputPhase.Phase.All_red_time; //s
            double greenTime = segment.Phase.Displayed_green_time; //s
            double outputYellowTime = nextOutputPhase.Phase.Yellow_time; //s

            double startTime = segment.Phase.Change_time;
            double endTime = nextSegment.Phase.Change_time;
            // duration is taken before a zero endTime is replaced, so it uses the raw change
            // times.
            double duration = SignalTimingBar.MakeInRange(endTime - startTime, 0, cycleTime, cycleTime);

            if (endTime == 0)
                endTime = cycleTime;

            List<SignalTimingBarSegment> outputSegments = new List<SignalTimingBarSegment>();

            // The comparison is an exact floating-point equality, so timings that differ only
            // slightly fall to the averaged branch.
            if (outputYellowTime + allRedTime == segment.Phase.Start_intergreen)
            {
                double yellowTime;
                double redTime;
                double appendedGreenTime;

                if (greenTime + outputYellowTime + allRedTime == duration)
                {
                    yellowTime = outputYellowTime;
                    redTime = allRedTime;
                    appendedGreenTime = greenTime;
                }
                else
                {
                    // When the parts don't fill the gap, they are cut down in order yellow, red,
                    // then green. With a duration of 4, yellow 3, red 2 and green 10, this gives
                    // yellow 3, red 1 and green 0.
                    yellowTime = Math.Min(duration, outputYellowTime);
                    redTime = Math.Min(duration - yellowTime, allRedTime);
                    appendedGreenTime = Math.Min(duration - (yellowTime + redTime), greenTime);
                }

                double appendedIntergreenStartTime = startTime;
                double yellowEndTime = appendedIntergreenStartTime + yellowTime;
                double appendedIntergreenEndTime = yellowEndTime + redTime;

                // The green segment now runs from the end of the yellow and red to the next change
                // time, replacing its Green_start-based start.
                segment.Start = (appendedIntergreenEndTime) % cycleTime;
                segment.End = endTime % cycleTime;

                if (yellowTime > 0)
                {
                    outputSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = appendedIntergreenStartTime % cycleTime,
                        End = yellowEndTime % cycleTime,
                        Type = SignalTimingBarSegmentType.Yellow,
                        Phase = segment.Phase
                    });
                }

                if (redTime > 0)
                {
                    // The red start label is hidden because the red begins where the yellow ends,
                    // which already has a label.
                    outputSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        ShowStartLabel = false,
                        Start = yellowEndTime % cycleTime,
                        End = appendedIntergreenEndTime % cycleTime,
                        Type = SignalTimingBarSegmentType.Red,
                        Phase = segment.Phase
                    });
                }

                // With no green left and a next phase with zero Phase_time, both names go on the
                // next segment. Titles "A" and "B" become "A B", and A's title is cleared.
                if (appendedGreenTime == 0 && nextSegment.Phase.Phase_time == 0)
                {
                    nextSegment.Title = segment.Title + " " + nextSegment.Title;
                    segment.Title = "";
                }
            }
            else
            {
                // The averaged intergreen is placed from startTime, and segment itself is left
                // unchanged in this branch.
                double startIntergreen = segment.Phase.Start_intergreen;
                double intergreenEndTime = startTime + startIntergreen;

                if (startIntergreen > 0)
                {
                    outputSegments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = startTime % cycleTime,
                        End = intergreenEndTime % cycleTime,
                        Type = SignalTimingBarSegmentType.AveragedIntergreen,
                        Phase = segment.Phase
                    });
                }
            }

            return outputSegments;
        }
    }
}
