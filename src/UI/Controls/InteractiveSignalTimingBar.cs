/*
 * Draws one route site's signal timing as a horizontal bar of coloured segments in a WPF button,
 * and lets the user drag the bar sideways to change the site's integer offset. The constructor
 * works out the pixel scale and the reference phase start time, hooks the preview mouse handlers,
 * and then calls RefreshBar. RefreshBar builds a grey bar, a plain green bar, or a SignalTimingBar
 * from one of two segment builders, and then overlays the offset indicator. During a drag, mouse
 * down records the start point, mouse move turns pixel distance into seconds, wraps it into the
 * cycle, sets Offset and asks the parent canvas to refresh its bars, and mouse up ends the drag.
 * The segment builders and the indicator all read the current Offset.
 */
using System.Windows;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections.Generic;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Controls
{
    public class InteractiveSignalTimingBar : Button
    {
        /// <summary>
        /// Pixel width that spans the cycle time plus EXTRA_TIME seconds, so the scale is BAR_WIDTH
        /// / (cycle + 15); a 90 s cycle gives 620 / 105 ≈ 5.905 px per second.
        /// </summary>
        public const double BAR_WIDTH = 620;
        /// <summary>
        /// Height of the canvas that holds the bar and its offset indicator.
        /// </summary>
        public const double BUTTON_SEMIHEIGHT = 34;
        /// <summary>
        /// Vertical position of the coloured strip inside the canvas, leaving room above it for the
        /// indicator and its label.
        /// </summary>
        public const double BAR_TOP_SPACING = 14;
        /// <summary>
        /// Seconds drawn past the end of the cycle so the start of the next cycle is repeated; this
        /// value is part of the pixel scale and sets the range in which AddOffsetIndicator draws a
        /// second indicator line.
        /// </summary>
        public const double EXTRA_TIME = 15;

        #region Private constants

        private string _formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;

        #endregion

        #region Private fields
        /// <summary>
        /// Registered in the static constructor; it backs the Offset property.
        /// </summary>
        public static DependencyProperty
            OffsetProperty;

        /// <summary>
        /// Canvas that owns this bar; a drag calls its RefreshBars with this bar.
        /// </summary>
        private InteractiveOffsetCanvas _parent;

        /// <summary>
        /// Drag state: _clicked is true only between mouse down and mouse up, and mouse moves
        /// outside that window are ignored.
        /// </summary>
        private bool _clicked;
        /// <summary>
        /// X position at mouse down, taken with the same reference element (null) that the move
        /// handler uses, so only the difference between the two matters.
        /// </summary>
        private double _clickXLocation;
        /// <summary>
        /// Offset at mouse down; each move computes from this value instead of the running Offset,
        /// so rounding does not build up during a drag.
        /// </summary>
        private int _oldOffset;
        /// <summary>
        /// Set only for signalised, effectively coordinated sites and zero otherwise; RefreshBar
        /// makes those other bars not hit-testable, so no drag divides by it.
        /// </summary>
        private double _pixelsPerSecond;

        /// <summary>
        /// Cycle time at which the reference phase starts, before any offset is applied; it
        /// positions the offset indicator.
        /// </summary>
        private double _referencePhaseStartTime;

        /// <summary>
        /// With _reverseRouteExists, this chooses how far the indicator line reaches and whether
        /// its value label is shown.
        /// </summary>
        private bool _isMainRoute;
        private bool _reverseRouteExists;
        
        /// <summary>
        /// Selects which per-class OD record and critical green periods are read; the constructor
        /// overwrites the default.
        /// </summary>
        private int _MCClass = 1;
        #endregion

        #region Constructor

        /// <summary>
        /// Registers Offset as an int dependency property whose change callback forwards to the
        /// instance's OnOffsetChanged.
        /// </summary>
        static InteractiveSignalTimingBar()
        {
            OffsetProperty = DependencyProperty.Register(
                "Offset",
                typeof(int),
                typeof(InteractiveSignalTimingBar),
                new PropertyMetadata(
                    (s, e) => ((InteractiveSignalTimingBar)s).OnOffsetChanged(e)));
        }
        /// <summary>
        /// Fields are assigned before RefreshBar runs at the end, because RefreshBar reads
        /// routeNwSite, _MCClass, the route flags and the reference start time.
        /// </summary>
        public InteractiveSignalTimingBar(RouteNwSite routeNwSite, InteractiveOffsetCanvas parent, int movClass, bool isMainRoute, bool reverseRouteExists)
        {
            // Starts from zero so the first drawing shows the timings unshifted.
            Offset = 0;

            this.routeNwSite = routeNwSite;
            _parent = parent;
            _MCClass = movClass;

            if (routeNwSite.NetworkSite.Site.IsSignals && routeNwSite.NetworkSite.IsEffectiveCoordinated)
            {
                // Same scale as AddOffsetIndicator: with a 90 s cycle, 620 / (90 + 15) ≈ 5.905 px
                // per second.
                _pixelsPerSecond = BAR_WIDTH / (this.routeNwSite.NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time + EXTRA_TIME);
                // Takes the output phase flagged as the reference phase in the current sequence.
                var cs = routeNwSite.NetworkSite.SiteOutputset.CurrentOutputSequence.Output_phases.FirstOrDefault(p => p.IsReferencePhase);
                // For the StartOfPhase definition the reference start moves back by the phase's
                // start intergreen; green start 30 with start intergreen 5 gives 25, and any other
                // definition uses 30.
                _referencePhaseStartTime = routeNwSite.NetworkSite.Network.OffsetDefinition == (int)Network.enumOffsetDefinition.StartOfPhase ? cs.Green_start - cs.Start_intergreen : cs.Green_start;
            }

            _isMainRoute = isMainRoute;
            _reverseRouteExists = reverseRouteExists;

            // Preview events are used, so these handlers see the press, move and release before
            // the Button's own handling.
            PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler(MouseDownHandler);
            PreviewMouseMove += new System.Windows.Input.MouseEventHandler(MouseMoveHandler);
            PreviewMouseUp += new System.Windows.Input.MouseButtonEventHandler(MouseUpHandler);
            // Default enabled style; RefreshBar replaces it with the disabled style for sites that
            // cannot be dragged.
            Style = Application.Current.Resources["InteractiveOffsetsButton"] as Style;

            RefreshBar();
        }

        #endregion
        
        /// <summary>
        /// Rebuilds Content from the site state and the current Offset. An uncoordinated or
        /// non-signal site gets a grey bar. A continuous movement gets a full green strip with an
        /// indicator. Every other site gets a SignalTimingBar in a canvas with the indicator. Bar
        /// holds the built timing bar, or null for the first two cases.
        /// </summary>
        public void RefreshBar()
        {
            Background = Brushes.Transparent;

            // The grey bar cannot be clicked or dragged, and Bar is cleared so callers see no
            // timing bar.
            if (!routeNwSite.NetworkSite.Site.IsSignals || !routeNwSite.NetworkSite.IsEffectiveCoordinated)
            {
                var inactiveOrRef = GenerateGreyBar();
                Content = inactiveOrRef;
                IsHitTestVisible = false;
                Style = Application.Current.Resources["InteractiveOffsetsDisabledButton"] as Style;
                Bar = null;
                return;
            }

            // The reference site is still drawn in full but cannot be dragged, so its offset stays
            // where it is; the method continues.
            if (routeNwSite.NetworkSite.IsReference_active)
            {
                IsHitTestVisible = false;
                Style = Application.Current.Resources["InteractiveOffsetsDisabledButton"] as Style;
            }

            // When the movement for _MCClass is continuous through the site there are no signal
            // segments to show, only a green strip and the indicator.
            if (routeNwSite.IsRouteSiteODMCContinuous(MCClass: _MCClass))
            {
                var insideSite = GenerateGreenBar();
                Content = insideSite;
                Bar = null;
                return;
            }

            // Cycle length in seconds; it is the modulus for every shifted segment time.
            var d1 = (double)routeNwSite.NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time;
            // Single requires exactly one output record for this origin and destination and
            // exactly one class record inside it; otherwise it throws.
            var piodmcs = routeNwSite.NetworkSite.SiteOutputset.Output_movement_vehicle_ods
                .Single(omv => omv.Origin == routeNwSite.Origin && omv.Destination == routeNwSite.Destination)
                .CurrentVersionOutputMovementVehicleODMCs
                .Single(omv_mc => omv_mc.MC_class == _MCClass)
                .Output_movement_vehicle_od_mc_gps;

            List<SignalTimingBarSegment> segments;
            // A display option of 0 shows the movement's effective green periods, and any other
            // value shows the displayed phases with intergreens.
            if (UserSettingsManager.UserOptions.Movement_signal_timing_display_option == 0.0)
            {
                segments = GetEffectivePhaseSegments(routeNwSite, d1, EXTRA_TIME, piodmcs, Offset);
            }
            else
            {
                // Phases without a Phase object are dropped, because the displayed-segment code
                // reads Phase names and times.
                var oPhases = routeNwSite.NetworkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(op => op.Phase != null).ToList();
                segments = GetDisplayedBarSegments(routeNwSite, d1, EXTRA_TIME, oPhases, Offset);
            }

            var bw = BAR_WIDTH;
            var bh = BAR_WIDTH;
            Bar = new SignalTimingBar()
            {
                Width = BAR_WIDTH,
                ShowTitle = false,
                ShowSegmentTitles = true,
                ShowCycleTime = false,
                ShowSegmentDurationLabels = false,
                IsRotated = false,
                CycleTime = d1,
                ExtraTime = EXTRA_TIME,
                PhaseArrowsEnabled = false,
                Segments = segments
            };
            // Measuring, arranging and updating layout here gives the bar its size before it is
            // placed on the canvas.
            Bar.Measure(new Size(bw, bh));
            Bar.Arrange(new Rect(0.0, 0.0, bw, bh));
            Bar.UpdateLayout();
            // The canvas stacks the bar at BAR_TOP_SPACING, and the indicator added afterwards
            // draws over it from its own vertical range.
            var sites = new Canvas();
            sites.Width = Bar.Width;
            sites.Height = BUTTON_SEMIHEIGHT;
            Canvas.SetTop(Bar, BAR_TOP_SPACING);
            sites.Children.Add(Bar);
            AddOffsetIndicator(sites, d1);
            Content = sites;
        }
        /// <summary>
        /// Builds a 10 px strip with a centred caption. The strip is green for signal sites and
        /// grey for others, and the first matching case below picks the caption.
        /// </summary>
        private StackPanel GenerateGreyBar()
        {
            var stackPanel = new StackPanel() { Orientation = Orientation.Vertical };
            var b = routeNwSite.NetworkSite.Site.IsSignals ? new SolidColorBrush(Color.FromRgb(81, 255, 81)) : Brushes.Gainsboro;
            stackPanel.Children.Add(new Border() { Width = InteractiveSignalTimingBar.BAR_WIDTH, Height = 10d, Background = b, BorderBrush = Brushes.Black, BorderThickness = new Thickness(1d) });

            var txt = "";

            // For a continuous movement only roundabouts and sign-controlled sites get a caption;
            // any other site type keeps the empty text.
            if (routeNwSite.IsRouteSiteODMCContinuous(MCClass: _MCClass))
            {
                if (routeNwSite.NetworkSite.Site.IsRoundabout)
                {
                    txt = TryFindResource("reportTimeDistanceLabelSiteTypeRouCont") as string;
                }
                else if (routeNwSite.NetworkSite.Site.IsSignControlled)
                {
                    txt = TryFindResource("reportTimeDistanceLabelSiteTypeSignCont") as string;
                }
            }
            else if (routeNwSite.NetworkSite.Site.IsSignals && !routeNwSite.NetworkSite.IsEffectiveCoordinated)
            {
                txt = "Uncoordinated Signals";
            }
            else if (routeNwSite.NetworkSite.Site.IsSignals && routeNwSite.NetworkSite.NetworkCCG != null && !routeNwSite.NetworkSite.NetworkCCG.IsEffectiveCoordinated)
            {
                txt = "Uncoordinated CCG Site";
            }
            else
            {
                // Fallback caption for every other case.
                txt = TryFindResource("reportTimeDistanceLabelInterrupted") as string;
            }

            stackPanel.Children.Add(new TextBlock(new Run(txt)) { HorizontalAlignment = HorizontalAlignment.Center });
            return stackPanel;
        }
        /// <summary>
        /// Uses the same layout as the timing bar (canvas BAR_WIDTH × BUTTON_SEMIHEIGHT, strip at
        /// BAR_TOP_SPACING), so continuous sites line up with their neighbours, and the offset
        /// indicator is still drawn.
        /// </summary>
        private Canvas GenerateGreenBar()
        {
            var insideSite = new Canvas();
            insideSite.Width = InteractiveSignalTimingBar.BAR_WIDTH;
            insideSite.Height = InteractiveSignalTimingBar.BUTTON_SEMIHEIGHT;
            var sites = new Border()
            {
                Width = InteractiveSignalTimingBar.BAR_WIDTH,
                Height = 10d,
                Background = new SolidColorBrush(Color.FromRgb(81, 255, 81)),
                BorderBrush = Brushes.Black,
                BorderThickness = new Thickness(1.0)
            };
            Canvas.SetTop(sites, InteractiveSignalTimingBar.BAR_TOP_SPACING);
            insideSite.Children.Add(sites);
            
            AddOffsetIndicator(insideSite, routeNwSite.NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time);
            return insideSite;
        }
        /// <summary>
        /// Converts effective green periods of output green periods into signal timing bar segements that are shifted by the
        /// given offset. For missing red gaps between two consecutive signal timing segments, one red segment is created.
        /// </summary>
        /// <param name="routeSite">The site at which the signal timing bar is to be created.</param>
        /// <param name="cycleTime">The cycle time to be included in the return result.</param>
        /// <param name="extraTime">The extra time to be included in the return result.</param>
        /// <param name="outputGreenPeriods">The green periods for a single movement.</param>
        /// <param name="offset">The offset to shift the signal timing segments.</param>
        /// <returns>List of signal timing bar segments</returns>
        private List<SignalTimingBarSegment> GetEffectivePhaseSegments(RouteNwSite routeSite, double cycleTime, double extraTime, IEnumerable<Output_movement_vehicle_od_mc_gp> outputGreenPeriods, double offset)
        {
            // Each effective green period is shifted by the offset and wrapped into the cycle;
            // with a 90 s cycle and offset 20, a period from 75 to 100 becomes 5 to 30. C# % keeps
            // the sign of the dividend, so a negative time stays negative here.
            var segments = outputGreenPeriods.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = (p.Eff_start_time + offset) % cycleTime,
                End = (p.Eff_end_time + offset) % cycleTime,
                PhaseTime = p.Eff_green,
                Type = SignalTimingBarSegmentType.Green
            }).OrderBy(s => s.Start).ToList();

            // shift all segments when any of them starts before the bar begin time
            if (segments.Any(s => s.Start < 0))
            {
                segments.ForEach(s => s.Start += cycleTime);
                segments.ForEach(s => s.End += cycleTime);
            }

            // The count is taken before any red segment is appended, so the gap loop below only
            // looks at the original green segments.
            var count = segments.Count;
            if (count <= 0)
                return segments;

            // add the red segment between the last and the first green segment
            if (segments.Last().End - cycleTime != segments.First().Start)
            {
                // The last end is normalised with SignalTimingBar.MakeInRange before it is
                // compared with the first start. For a 90 s cycle with greens 10–40 and 50–70,
                // this adds a wrapping red from 70 to 10.
                var endTime = SignalTimingBar.MakeInRange(segments.Last().End, 0, cycleTime, cycleTime);
                var startTime = segments.First().Start;
                if (endTime != startTime)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = endTime % cycleTime,
                        End = startTime,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            // add missing red segments between consecutive green segments
            for (int i = 1; i < count; i++)
            {
                var s1 = segments[i - 1];
                var s2 = segments[i];

                // Any gap between neighbours, judged by exact equality, gets a red segment; in the
                // example above this adds 40–50. These reds are appended unsorted after the
                // greens.
                if (s1.End != s2.Start)
                {
                    segments.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = s1.End,
                        End = s2.Start,
                        Type = SignalTimingBarSegmentType.Red
                    });
                }
            }

            return segments;
        }

        /// <summary>
        /// Converts displayed phase green periods of output into signal timing bar segements that 
        /// are shifted by the given offset. Intergreen segments are added between consecutive phases
        /// and consecutive red segments are merged.
        /// </summary>
        /// <param name="routeSite">The site at which the signal timing bar is to be created.</param>
        /// <param name="cycleTime">The cycle time to be included in the return result.</param>
        /// <param name="extraTime">The extra time to be included in the return result.</param>
        /// <param name="phases">The ordered signal phases in a signal sequence.</param>
        /// <param name="offset">The offset to shift the signal timing segments.</param>
        /// <returns></returns>
        private List<SignalTimingBarSegment> GetDisplayedBarSegments(RouteNwSite routeSite, double cycleTime, double extraTime, IEnumerable<Output_phase> phases, double offset)
        {
            // Critical green periods for this OD and _MCClass; they are used only to decide which
            // neighbouring phase segments merge.
            var odmcGreenPeriods = routeNwSite.NetworkSite.SiteOutputset.GetOutputCriticalMovODMCgps_byODMC(routeNwSite.Origin, routeNwSite.Destination, _MCClass);
            var movementOD = routeNwSite.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.FirstOrDefault(m => m.Origin == routeNwSite.Origin && m.Destination == routeNwSite.Destination);
            // Phases that the movement runs on become Green segments and all others become Yellow
            // segments; with no matching OD record, every phase is Yellow.
            List<Output_phase> runningOnOutputPhases = movementOD == null ? new List<Output_phase>() : movementOD.RunningOnOutputPhases;

            var segments = phases.Select(p => new SignalTimingBarSegment(cycleTime, extraTime)
            {
                Start = (p.Green_start + offset) % cycleTime,
                End = (p.Green_end + offset) % cycleTime,
                PhaseTime = p.Phase_time,
                Type = runningOnOutputPhases.Any(o => o == p) ? SignalTimingBarSegmentType.Green : SignalTimingBarSegmentType.Yellow,
                Phase = p
            }).OrderBy(s => s.Start).ToList();

            // merge consecutive segments that belong to the same green period
            int i = 1;
            // The loop merges each pair that PhasesInSameGreenPeriod accepts. The i-- and i++
            // leave i unchanged, so the grown segment is compared with the next one, and greens
            // 0–20, 20–35 and 35–50 in one period collapse to 0–50.
            while (i < segments.Count)
            {
                var s1 = segments[i - 1];
                var s2 = segments[i];

                if (PhasesInSameGreenPeriod(s1, s2, odmcGreenPeriods))
                {
                    s1.End = s2.End;
                    segments.Remove(s2);
                    i--;
                }
                i++;
            }

            // Wrap-around merge: when the last and first segments share a green period, the last
            // one takes over the first one's end.
            var firstSegment = segments.First();
            var lastSegment = segments.Last();
            if (segments.Count > 1 && PhasesInSameGreenPeriod(lastSegment, firstSegment, odmcGreenPeriods))
            {
                lastSegment.End = firstSegment.End;
                segments.Remove(firstSegment);
            }

            // The result holds the same segment objects, so when AddInterGreenSegments moves a
            // segment's start and end, the change shows up in the result too.
            var result = segments.OrderBy(s => s.Start).ToList();
            var count = segments.Count;

            // add intergreen segments between consecutive phases
            if (count > 0)
            {
                // The last-to-first pair is handled only when the last end, minus one cycle, does
                // not meet the first start.
                if (segments.Last().End - cycleTime != segments.First().Start)
                {
                    var segment = segments.Last();
                    var nextSegment = segments.First();
                    // Takes the phase that comes just before the segment's phase in the sorted
                    // sequence (TakeWhile stops at the matching name); for the first phase nothing
                    // is taken, so the last phase is used.
                    var interGreenPhase = routeSite.NetworkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null)
                        .TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
                    if (interGreenPhase == null)
                        interGreenPhase = routeSite.NetworkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    result.AddRange(AddInterGreenSegments(segment, nextSegment, interGreenPhase, cycleTime, extraTime));
                }

                // The same intergreen insertion is done for every neighbouring pair in start
                // order.
                for (int j = 1; j < count; j++)
                {
                    var segment = segments[j - 1];
                    var nextSegment = segments[j];
                    var interGreenPhase = routeSite.NetworkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null)
                        .TakeWhile(p => p.Phase.Name != segment.Phase.Phase.Name).LastOrDefault();
                    if (interGreenPhase == null)
                        interGreenPhase = routeSite.NetworkSite.SiteOutputset.CurrentOutputSequence.SortedOutputPhases.Where(p => p.Phase != null).Last();

                    result.AddRange(AddInterGreenSegments(segment, nextSegment, interGreenPhase, cycleTime, extraTime));
                }
            }

            // The intergreen segments were appended at the end, so the list is re-sorted before
            // neighbours are compared.
            result = result.OrderBy(s => s.Start).ToList();

            // mark red segments that follow a yellow segment
            var followsYellow = new Dictionary<SignalTimingBarSegment, bool>();
            for (int k = 1; k < result.Count; k++)
            {
                var s1 = result[k - 1];
                var s2 = result[k];
                followsYellow[s2] = s1.Type == SignalTimingBarSegmentType.Yellow && s2.Type == SignalTimingBarSegmentType.Red;
            }

            var first = result.First();
            // The first segment's predecessor is taken to be lastSegment from the phase list,
            // which stands in for the wrap-around neighbour.
            followsYellow[first] = lastSegment.Type == SignalTimingBarSegmentType.Yellow && first.Type == SignalTimingBarSegmentType.Red;

            // merge consecutive red segments
            int n = 1;
            // A red that directly follows a yellow does not absorb the red after it. Yellow 40–43,
            // red 43–45, red 45–60 stays as three segments, while red 45–60 followed by red 60–70
            // merges to 45–70.
            while (n < result.Count)
            {
                var s1 = result[n - 1];
                var s2 = result[n];

                if (s1.Type == SignalTimingBarSegmentType.Red && s2.Type == SignalTimingBarSegmentType.Red && !followsYellow[s1])
                {
                    s1.End = s2.End;
                    result.Remove(s2);
                    n--;
                }
                n++;
            }

            first = result.First();
            var last = result.Last();
            // A red at both ends joins across the cycle boundary unless the first red follows a
            // yellow.
            if (last.Type == SignalTimingBarSegmentType.Red && first.Type == SignalTimingBarSegmentType.Red && !followsYellow[first])
            {
                last.End = first.End;
                result.Remove(first);
            }

            return result;
        }

        /// <summary>
        /// Checks if the two given segments are in the same green period.
        /// </summary>
        /// <param name="firstSegment"></param>
        /// <param name="secondSegment"></param>
        /// <param name="odmcGreenPeriods"></param>
        /// <returns></returns>
        private bool PhasesInSameGreenPeriod(SignalTimingBarSegment firstSegment, SignalTimingBarSegment secondSegment, List<Output_movement_vehicle_od_mc_gp> odmcGreenPeriods)
        {
            // Only two Green segments can share a period; each of them carries its Output_phase,
            // so Phase is set here.
            if (firstSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            if (secondSegment.Type != SignalTimingBarSegmentType.Green)
                return false;

            foreach (var odmc_gp in odmcGreenPeriods)
            {
                // The 0.00001 tolerance absorbs float rounding when phase times equal a period's
                // bounds.
                var startsInPeriod = firstSegment.Phase.Green_start >= odmc_gp.Displayed_start_time - 0.00001f;
                var endsInPeriod = secondSegment.Phase.Green_end <= odmc_gp.Displayed_end_time + 0.00001f;

                // In a period that does not wrap, both bounds must hold and the first phase must
                // start before the second one ends.
                if (odmc_gp.Displayed_start_time < odmc_gp.Displayed_end_time)
                {
                    if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end && startsInPeriod && endsInPeriod)
                        return true;
                }
                else if (firstSegment.Phase.Green_start < secondSegment.Phase.Green_end)
                {
                    // In a wrapping period (start ≥ end, as in 80 to 10 on a 90 s cycle), a pair
                    // that does not cross the boundary needs only one bound.
                    if (startsInPeriod || endsInPeriod)
                        return true;
                }
                else
                {
                    // A pair that crosses the boundary needs both bounds; first green start 85 and
                    // second green end 5 against period 80–10 gives 85 ≥ 80 and 5 ≤ 10, so they
                    // merge.
                    if (startsInPeriod && endsInPeriod)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the intergreen shown after a segment. It uses the given phase's yellow and
        /// all-red times and shifts the segment's and the next segment's change times by Offset. In
        /// the split case it also moves the segment itself.
        /// </summary>
        private List<SignalTimingBarSegment> AddInterGreenSegments(SignalTimingBarSegment segment, SignalTimingBarSegment nextSegment, Output_phase nextOutputPhase, double cycleTime, double extraTime)
        {
            var revt = nextOutputPhase.Phase.All_red_time;
            var dgt = segment.Phase.Displayed_green_time;
            var yt = nextOutputPhase.Phase.Yellow_time;
            var st = (segment.Phase.Change_time + Offset) % cycleTime;
            var ct = (nextSegment.Phase.Change_time + Offset) % cycleTime;
            if (ct == 0)
                ct = cycleTime;

            var result = new List<SignalTimingBarSegment>();

            // When the given phase's yellow plus all-red equals the segment phase's start
            // intergreen, separate yellow and red blocks are drawn. With st 40, yellow 3 and
            // all-red 2, that is yellow 40–43 and red 43–45, and the segment itself becomes 45 to
            // the next change time.
            if (yt + revt == segment.Phase.Start_intergreen)
            {
                var yellowEnd = st + yt;
                var redEnd = yellowEnd + revt;

                segment.Start = redEnd % cycleTime;
                segment.End = ct % cycleTime;

                // A zero yellow or zero all-red time leaves out its block instead of adding an
                // empty segment.
                if (yt > 0)
                {
                    result.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = st % cycleTime,
                        End = yellowEnd % cycleTime,
                        Type = SignalTimingBarSegmentType.Yellow,
                        Phase = segment.Phase
                    });
                }

                if (revt > 0)
                {
                    result.Add(new SignalTimingBarSegment(cycleTime, extraTime) { ShowStartLabel = false,
                        Start = yellowEnd % cycleTime,
                        End = redEnd % cycleTime,
                        Type = SignalTimingBarSegmentType.Red,
                        Phase = segment.Phase
                    });
                }

                // When the segment has no displayed green and the next phase has zero phase time,
                // both titles go on the next segment so the empty one shows no title.
                if (dgt == 0 && nextSegment.Phase.Phase_time == 0)
                {
                    nextSegment.Title = segment.Title + " " + nextSegment.Title;
                    segment.Title = "";
                }
            }
            else
            {
                // Otherwise one AveragedIntergreen block of the phase's start intergreen starts at
                // the shifted change time, and the segment keeps its position.
                var interGreen = segment.Phase.Start_intergreen;
                var interGreenEnd = (st + interGreen) % cycleTime;

                if (interGreen > 0)
                {
                    result.Add(new SignalTimingBarSegment(cycleTime, extraTime)
                    {
                        Start = st % cycleTime,
                        End = interGreenEnd % cycleTime,
                        Type = SignalTimingBarSegmentType.AveragedIntergreen,
                        Phase = segment.Phase
                    });
                }
            }

            return result;
        }
        
        /// <summary>
        /// Draws a vertical line at the reference phase start shifted by Offset, adds a second line
        /// in the extra-time area when that start falls within EXTRA_TIME, and labels the value.
        /// </summary>
        public void AddOffsetIndicator(Canvas targetCanvas, double cycleTime)
        {
            // With a 90 s cycle, a reference start of 25 and offset 80, refStart is 105 % 90 = 15,
            // which is about 88.6 px at 620 / 105 px per second.
            var refStart = (_referencePhaseStartTime + Offset) % cycleTime;
            var timeDist = BAR_WIDTH / (cycleTime + EXTRA_TIME);
            var refStartPx = (refStart % cycleTime) * timeDist;

            double indicatorFrom;
            double indicatorTo;

            // Without a reverse route the line spans the bar area only. With one, one route's line
            // reaches 10 px above and the other's down to 48, depending on the route direction and
            // which route this is.
            if (!_reverseRouteExists)
            {
                indicatorFrom = 0d;
                indicatorTo = 24d;
            }
            else if (routeNwSite.Route.Time_distance_direction != 1)
            {
                indicatorFrom = _isMainRoute ? -10d : 0d;
                indicatorTo = _isMainRoute ? 24d : 48d;
            }
            else
            {
                indicatorFrom = _isMainRoute ? 0d : -10d;
                indicatorTo = _isMainRoute ? 48d : 24d;
            }

            var indicatorFigure = new PathFigure() { StartPoint = new Point(refStartPx, indicatorFrom) };
            indicatorFigure.Segments.Add(new LineSegment(new Point(refStartPx, indicatorTo), true));

            // repeat the indicator in the extra time area of the bar
            var extraTimeFigure = new PathFigure();
            // A start within the first 15 s repeats one cycle later, for example 10 s on a 90 s
            // cycle is redrawn at 100 × 5.905 ≈ 590.5 px. Otherwise this figure stays empty and
            // draws nothing.
            if (refStart <= InteractiveSignalTimingBar.EXTRA_TIME)
            {
                var refStartPixeled = (refStart % cycleTime + cycleTime) * timeDist;
                extraTimeFigure.StartPoint = new Point(refStartPixeled, indicatorFrom);
                extraTimeFigure.Segments.Add(new LineSegment(new Point(refStartPixeled, indicatorTo), true));
            }

            var refIndicator = new System.Windows.Shapes.Path();
            refIndicator.Data = new PathGeometry(new PathFigure[] { indicatorFigure, extraTimeFigure });
            refIndicator.Stroke = Brushes.Black;
            refIndicator.StrokeThickness = 2;
            targetCanvas.Children.Add(refIndicator);

            // The label is left out only for the main route when a reverse route exists; F0 rounds
            // the shown value to whole seconds.
            if (!_isMainRoute || !_reverseRouteExists)
            {
                var label = new Label()
                {
                    Content = refStart.ToString("F0"),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    Padding = new Thickness(2, 0, 0, 6),
                    Margin = new Thickness(0.0),
                    FontSize = 10.0
                };
                Canvas.SetLeft(label, refStartPx);
                targetCanvas.Children.Add(label);
            }
        }

        /// <summary>
        /// Event handler for the mouse down event occuring in the bar.
        /// </summary>
        private void MouseDownHandler(object sender, RoutedEventArgs e)
        {
            // Capturing the mouse keeps move and up events coming to this bar while the pointer is
            // dragged outside it.
            CaptureMouse();
            _clicked = true;
            _clickXLocation = Mouse.GetPosition(null).X;
            _oldOffset = Offset;
        }

        /// <summary>
        /// Event handler for the mouse move event occuring in the bar.
        /// </summary>
        private void MouseMoveHandler(object sender, RoutedEventArgs e)
        {
            if (!_clicked)
                return;

            var cycleTime = routeNwSite.NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time;

            var currentMouseLocation = Mouse.GetPosition(null);

            // The pixel distance from the press becomes seconds through _pixelsPerSecond.
            var iDistancePx = currentMouseLocation.X - _clickXLocation;
            var iDistanceS = iDistancePx / _pixelsPerSecond;

            // At 5.905 px per second, a 59 px drag from offset 85 on a 90 s cycle gives (85 + 10)
            // % 90 = 5.
            var newOffset = (int)Math.Round((_oldOffset + iDistanceS) % cycleTime);
            if (newOffset != Offset)
            {
                // A negative remainder is wrapped into the cycle: −7 becomes 83. The parent
                // refreshes only when the rounded offset changes, so redraws happen in
                // whole-second steps.
                Offset = ((newOffset >= 0) ? newOffset : newOffset + cycleTime);
                _parent.RefreshBars(this);
            }
        }

        /// <summary>
        /// Event handler for the mouse up event occuring in the bar.
        /// </summary>
        private void MouseUpHandler(object sender, RoutedEventArgs e)
        {
            // Clearing the flag first makes any later move events do nothing until the next press.
            _clicked = false;
            ReleaseMouseCapture();
        }

        private void OnOffsetChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        #region Public properties
        /// <summary>
        /// Shift of this site's timings, wrapped into the cycle by the drag handler and applied
        /// modulo the cycle by every segment builder and the indicator.
        /// </summary>
        public int Offset
        {
            get { return (int)GetValue(OffsetProperty); }
            set { SetValue(OffsetProperty, value); }
        }
        /// <summary>
        /// Read again by RefreshBar and the drag handler on each call, so a new value takes effect
        /// at the next refresh or drag.
        /// </summary>
        public RouteNwSite routeNwSite { get; set; }
        /// <summary>
        /// Timing bar built by the last refresh; null when the grey or continuous green bar is
        /// shown instead.
        /// </summary>
        public SignalTimingBar Bar { get; private set; }
        #endregion
    }
}
