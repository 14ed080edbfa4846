/*
 * Builds a report section that shows the current output sequence as one signal timing bar image
 * under a title. CreateDocumentContent fills the table, and GetDisplayedBarSegments turns the
 * phases into green bar segments. It then walks each pair of neighbouring segments, wrapping from
 * last to first, and calls AddInterGreenSegments. That call moves each green segment's start and
 * end and returns the yellow, red or averaged intergreen segments that lie between them. The
 * result is sorted by start time and given to a SignalTimingBar, which is scaled and wrapped so
 * the image can be copied as a bitmap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;

using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteMovementTimingFlowDoc.xaml
    /// </summary>
    public partial class SiteMovementTimingFlowDoc : BaseSiteOutputFlowDocument
    {
        public SiteMovementTimingFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The table is rebuilt on every call, so the content depends only on the current
        /// Outputset.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            populateTimingTable();
        }

        private void populateTimingTable()
        {
            // The height and width of the measure area are twice the bar's 620-wide, 80-high
            // display size, matching the 2x scale transform below.
            double totalWidth = 1240, totalHeight = 160;

            var tableRowGrp = new TableRowGroup();

            // Clearing first means a repeated call replaces the previous content instead of adding
            // to it.
            tableTimingDiagrams.Columns.Clear();
            tableTimingDiagrams.RowGroups.Clear();

            tableTimingDiagrams.Columns.Add(new TableColumn { Width = new GridLength( 1, GridUnitType.Star ) });

            var row1 = new TableRow();
            var p = new Paragraph( new Run( (string)this.TryFindResource( "reportMovementTimingDisplayedSignalTiming" ) ) ) { FontWeight = FontWeights.Bold };
            p.Style = this.TryFindResource( "outputReportStyleParagraphTitle" ) as Style;
            var cell = createCell( p );
            row1.Cells.Add( cell );
            tableRowGrp.Rows.Add( row1 );

            // With no output set there is nothing to draw, so the method stops after building the
            // title row.
            if ( Outputset == null )
                return;

            double cycleTime = Outputset.CurrentOutputSequence.Cycle_time;

            double extraTime = 15;

            // Phases without a Phase object are dropped here, and the same filter is used again
            // wherever the sequence is searched.
            var phases = Outputset.CurrentOutputSequence.SortedOutputPhases.Where( p => p.Phase != null ).ToList();

            var displayedPhases = GetDisplayedBarSegments(cycleTime, extraTime, phases);

            var row2 = new TableRow();

            var timingBar = new SignalTimingBar
            {
                ShowTitle = false,
                ShowSegmentTitles = true,
                ShowCycleTime = false,
                ShowSegmentDurationLabels = false,
                CycleTime = cycleTime,
                ExtraTime = extraTime,
                Segments = displayedPhases,
                Width = 620
            };

            // Rendering at double scale inside a 1240 x 160 area and then shrinking it in a 620 x
            // 80 Viewbox gives a sharper image. The copy source is requested at four times that
            // area (2480 x 320).
            timingBar.LayoutTransform = new ScaleTransform(2, 2);

            timingBar.Measure( new Size( totalWidth, totalHeight ) );
            timingBar.Arrange( new Rect( 0, 0, totalWidth, totalHeight ) );
            timingBar.UpdateLayout();
            var viewbox = new Viewbox()
            {
                Width = totalWidth / 2,
                Height = totalHeight / 2,
                Child = timingBar,
                Margin = new Thickness(5,0,0,0)
            };
            var container = new BitmappableInlineUIContainer(viewbox) { PreferredCopySourceWidth = totalWidth * 2, PreferredCopySourceHeight = totalHeight * 2 };

            cell = createCell( new Paragraph( container ) );
            cell.BorderThickness = new Thickness(0);
            row2.Cells.Add( cell );

            tableRowGrp.Rows.Add( row2 );
            tableTimingDiagrams.RowGroups.Add( tableRowGrp );
        }

        /// <summary>
        /// Copies spans recursively, creating each one through its own runtime type, and copies
        /// runs by text only. Formatting properties are not copied, and inline types other than
        /// Span and Run are left out.
        /// </summary>
        private static IEnumerable<Inline> CloneInlines( InlineCollection inlines )
        {
            foreach ( var inline in inlines )
            {
                if ( inline is Span )
                {
                    var span = ((Span)inline);
                    var newSpan = (Span)Activator.CreateInstance( inline.GetType() );
                    foreach ( var clonedInline in CloneInlines( span.Inlines ) )
                        newSpan.Inlines.Add( clonedInline );
                    yield return newSpan;
                    continue;
                }

                if ( inline is Run )
                    yield return new Run( ((Run)inline).Text );
            }
        }

        private List<SignalTimingBarSegment> GetDisplayedBarSegments(double cycleTime, double extraTime, IEnumerable<Output_phase> phases)
        {
            // The start is reduced modulo the cycle time but the end is not. AddInterGreenSegments
            // later sets both again for every segment.
            var displayedbarSegments = phases.Select( p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = p.Green_start % cycleTime,
                End = p.Green_end,
                Type = SignalTimingBarSegmentType.Green,
                Title = p.Phase.Name,
                Phase = p
            } ).ToList().OrderBy( s => s.Start ).ToList();

            List<SignalTimingBarSegment> modifiedSegments = displayedbarSegments.OrderBy( s => s.Start ).ToList();
            int count = displayedbarSegments.Count;
            if ( count > 0 ) 
            {

                // The first pair handled is the wrap-around one: the last green in the cycle
                // followed by the first.
                var segment = displayedbarSegments.Last();
                var nextSegment = displayedbarSegments.First();

                // Finds the phase just before this segment's phase in sequence order. For example,
                // with phases A, B, C and segment B, TakeWhile yields A. For segment A it yields
                // nothing, so the fallback below picks C, the last phase.
                var lastPhase = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();

                if ( lastPhase == null )
                {
                    lastPhase = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                }

                modifiedSegments.AddRange( AddInterGreenSegments( segment, nextSegment, lastPhase, cycleTime, extraTime ) );

                for ( int i = 1; i < count; i++ )
                {
                    segment = displayedbarSegments[i - 1];
                    nextSegment = displayedbarSegments[i];
                    lastPhase = Outputset.CurrentOutputSequence.SortedOutputPhases.Where( p => p.Phase != null ).TakeWhile( p => p.Phase.Name != segment.Phase.Phase.Name ).LastOrDefault();

                    if ( lastPhase == null )
                    {
                        lastPhase = Outputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();
                    }

                    modifiedSegments.AddRange( AddInterGreenSegments( segment, nextSegment, lastPhase, cycleTime, extraTime ) );
                }
            }

            // The inserted intergreen segments were appended at the end, so the list is sorted
            // again by start.
            return modifiedSegments.OrderBy( s => s.Start ).ToList();
        }

        /// <summary>
        /// Changes segment's Start and End in place, and sometimes both titles, then returns only
        /// the new in-between segments. The amber and all-red times come from the phase passed as
        /// nextOutputPhase, which is the one found above.
        /// </summary>
        private List<SignalTimingBarSegment> AddInterGreenSegments( SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime )
        {
            double allRedTime = nextOutputPhase.Phase.All_red_time;
            double greenTime = segment.Phase.Displayed_green_time;
            double amberTime2 = nextOutputPhase.Phase.Yellow_time;
            double startChangeTime = segment.Phase.Change_time;
            double endChangeTime = nextSegment.Phase.Change_time;
            // This is the gap between this segment's change time and the next segment's change
            // time, passed through MakeInRange with the cycle time.
            double changeInterval = SignalTimingBar.MakeInRange( endChangeTime - startChangeTime, 0, cycleTime, cycleTime );

            double adjustedGreenTime, adjustedAllRedTime, adjustedAmberTime2;

            if ( endChangeTime == 0 )
            {
                endChangeTime = cycleTime;
            }

            List<SignalTimingBarSegment> segments = new List<SignalTimingBarSegment>();

            // When amber plus all-red exactly equals this phase's start intergreen, explicit
            // yellow and red blocks are drawn. Otherwise one averaged intergreen block is drawn.
            if ( amberTime2 + allRedTime == segment.Phase.Start_intergreen )
            {
                if ( greenTime + amberTime2 + allRedTime == changeInterval )
                {
                    adjustedAmberTime2 = amberTime2;
                    adjustedAllRedTime = allRedTime;
                    adjustedGreenTime = greenTime;
                }
                else
                {
                    // Trims in a fixed order: amber first, then all-red, then green. For example,
                    // with an interval of 10, amber 3, all-red 2 and green 20, the result is amber
                    // 3, all-red 2 and green 5.
                    adjustedAmberTime2 = Math.Min(changeInterval, amberTime2);
                    adjustedAllRedTime = Math.Min(changeInterval - adjustedAmberTime2, allRedTime);
                    adjustedGreenTime = Math.Min(changeInterval - (adjustedAmberTime2 + adjustedAllRedTime), greenTime);
                }

                // For example, with a change time of 88, amber 3, all-red 2 and a cycle of 90, the
                // yellow block runs from 88 to 91 % 90 = 1. The red block runs from 1 to 3, and
                // the green segment then starts at 3.
                double currentChangeTime = startChangeTime + adjustedAmberTime2;
                double greenStartTime = currentChangeTime + adjustedAllRedTime;

                segment.Start = greenStartTime % cycleTime;
                // The green runs up to the next phase's change time. When that change time is 0,
                // it becomes cycleTime, which modulo the cycle time is 0 again.
                segment.End = endChangeTime % cycleTime;

                // A zero-length yellow or red block is not added.
                if ( adjustedAmberTime2 > 0 )
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { Start = startChangeTime % cycleTime, End = currentChangeTime % cycleTime, Type = SignalTimingBarSegmentType.Yellow, Phase = segment.Phase });
                }

                if ( adjustedAllRedTime > 0 )
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime) { ShowStartLabel = false, Start = currentChangeTime % cycleTime, End = greenStartTime % cycleTime, Type = SignalTimingBarSegmentType.Red, Phase = segment.Phase });
                }

                // When this green is squeezed to nothing and the next phase has no phase time, the
                // two titles are shown together on the next segment so the labels do not overlap.
                if ( adjustedGreenTime == 0 && nextSegment.Phase.Phase_time == 0 )
                {
                    nextSegment.Title = segment.Title + " " + nextSegment.Title;
                    segment.Title = "";
                }

                return segments;
            }

            // In the averaged case, the green segment keeps the position already set. Only a block
            // running from the change time for Start_intergreen seconds is added, and only when
            // that length is positive.
            double startAdjustment = segment.Phase.Start_intergreen;
            double startAdjustedChangeTime = startChangeTime + startAdjustment;

            if ( startAdjustment > 0 )
            {
                segments.Add( new SignalTimingBarSegment( cycleTime, extraTime )
                {
                    Start = startChangeTime % cycleTime,
                    End = startAdjustedChangeTime % cycleTime,
                    Type = SignalTimingBarSegmentType.AveragedIntergreen,
                    Phase = segment.Phase
                } );
            }

            return segments;
        }
    }
}
