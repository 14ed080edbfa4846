/*
 * Hosts a WPF canvas that shows a route's signal timing bars, plus bars for an automatically
 * reversed copy of the route, and draws green bands between coordinated sites. A change to Route
 * or MCClass rebuilds everything in a fixed order: clone the reverse route, place the bars, grey
 * out pairs that are continuous in both directions, find the cycle time, then draw. RefreshBars is
 * the redraw path. When a bar's offset changes, it copies that offset to bars for the same site or
 * CCG and then redraws the bands. ApplyOffsets writes the main-route bar offsets back into the
 * network's sites, CCGs and sequences. Subclasses decide the vertical layout and the drawing
 * order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Drawing;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// Abstract so that each diagram direction can supply its own bar ordering, Y positions and
/// borders, while this class keeps the shared build, redraw and write-back logic.
/// </summary>
public abstract class InteractiveOffsetCanvas : Canvas
{
    public const double MIN_BAR_SEPARATION = 105;
    public const double CANVAS_BOTTOM_PADDING = 75;
    public const double REVERSE_ROUTE_OFFSET = -25;

    /// <summary>
    /// Registered in the static constructor. A change to either property calls SetUpRouteButtons,
    /// so assigning either one rebuilds the canvas.
    /// </summary>
    public static DependencyProperty RouteProperty;
    public static DependencyProperty MCClassProperty;

    /// <summary>
    /// Filled by FindMainBarYPositions with one Y value per main-route site. Reverse bars reuse
    /// these values in mirrored order.
    /// </summary>
    List<double> MainBarYPositions_backingfield;
    Route reverseroute_backingfield;
    /// <summary>
    /// Main-route bars in draw order. The reverse list is laid out so that main index i and reverse
    /// index Count-i-1 refer to the same physical site.
    /// </summary>
    List<InteractiveSignalTimingBar> _routeButtons;
    List<InteractiveSignalTimingBar> _reverseRouteButtons;
    /// <summary>
    /// Largest cycle time among the route's effectively coordinated signal sites, or 0 when there
    /// are none. Every wrap and shift in AddBands uses it.
    /// </summary>
    int _cycleTime;

    static InteractiveOffsetCanvas()
    {
        RouteProperty = DependencyProperty.Register(
            "Route",
            typeof(Route),
            typeof(InteractiveOffsetCanvas),
            new PropertyMetadata((s, e) => ((InteractiveOffsetCanvas)s).OnRouteChanged(e)));

        MCClassProperty = DependencyProperty.Register(
            "MCClass",
            typeof(int),
            typeof(InteractiveOffsetCanvas),
            new PropertyMetadata((s, e) => ((InteractiveOffsetCanvas)s).OnMCClassChanged(e)));
    }

    /// <summary>
    /// The lists are created before any property is set, because the change callbacks rebuild
    /// through them. MCClass is changed from the int default of 0 while Route is still null, so
    /// that callback only clears Children and returns. Setting Route afterwards then triggers the
    /// real build.
    /// </summary>
    protected InteractiveOffsetCanvas(Route route)
    {
        _routeButtons = [];
        _reverseRouteButtons = [];
        MCClass = 1;

        Route = route;
    }

    public Route Route
    {
        get => (Route)GetValue(RouteProperty);
        set => SetValue(RouteProperty, value);
    }

    public int MCClass
    {
        get => (int)GetValue(MCClassProperty);
        set => SetValue(MCClassProperty, value);
    }

    public List<double> MainBarYPositions
    {
        get => MainBarYPositions_backingfield;
        set => MainBarYPositions_backingfield = value;
    }

    public Route ReverseRoute
    {
        get => reverseroute_backingfield;
        private set => reverseroute_backingfield = value;
    }

    /// <summary>
    /// Direction values Up, LeftToRight and RightToLeft, and any value not listed, give the Up
    /// layout. Only Down gives the Down layout.
    /// </summary>
    public static InteractiveOffsetCanvas CreateInteractiveOffsetCanvas(Route route)
    {
        var timedistancediagramdirection = (TimeDistanceDiagramDirection)route.Time_distance_direction;

        switch (timedistancediagramdirection)
        {
            case TimeDistanceDiagramDirection.Up:
            case TimeDistanceDiagramDirection.LeftToRight:
            case TimeDistanceDiagramDirection.RightToLeft:
                return new InteractiveOffsetCanvasMainUp(route);
            case TimeDistanceDiagramDirection.Down:
                return new InteractiveOffsetCanvasMainDown(route);
        }

        return new InteractiveOffsetCanvasMainUp(route);
    }

    /// <summary>
    /// Removes the reverse clone from its network. SetUpRouteButtons adds that clone, so the owner
    /// should call this when discarding the canvas.
    /// </summary>
    public void CleanUp()
    {
        if (ReverseRoute != null)
        {
            DeleteRoute(ReverseRoute);
        }
    }

    public abstract IEnumerable<RouteNwSite> GetRouteSitesInDrawOrder(Route route);

    protected abstract void FindMainBarYPositions();

    protected abstract double GetBarOffset(bool isMainRoute);

    protected abstract void SetBorderThickness(Button button, bool isMainRoute, RouteNwSite routeNwSite);

    void OnRouteChanged(DependencyPropertyChangedEventArgs e)
    {
        SetUpRouteButtons();
    }

    void OnMCClassChanged(DependencyPropertyChangedEventArgs e)
    {
        SetUpRouteButtons();
    }

    /// <summary>
    /// Does nothing for a route whose Network is null.
    /// </summary>
    void DeleteRoute(Route route)
    {
        if (route.Network != null)
        {
            route.Network.DeleteRoutes(new[] { route }, true, false);
        }
    }

    /// <summary>
    /// Clears the canvas and any previous reverse clone before rebuilding. It stops early, leaving
    /// empty bar lists, when Route is null, when the network has no output, or when no entry in the
    /// route's class list equals MCClass. The FirstOrDefault comparison with 0 also stops the build
    /// when MCClass itself is 0.
    /// </summary>
    void SetUpRouteButtons()
    {
        Children.Clear();

        if (Route == null)
        {
            return;
        }

        if (ReverseRoute != null)
        {
            DeleteRoute(ReverseRoute);
        }

        _routeButtons.Clear();
        _reverseRouteButtons.Clear();

        if (!Route.Network.HasNetworkOutput)
        {
            return;
        }

        if (Route.MCClasses_ExistWithVolumeInAllPath.
                Where(m => m == MCClass).
                FirstOrDefault() == 0)
        {
            return;
        }

        // The reverse clone is kept only if it also carries volume for MCClass. If the clone is
        // unusable or cloning throws, the canvas shows just the main route.
        try
        {
            ReverseRoute = Route.CloneReverse();

            if (ReverseRoute.MCClasses_ExistWithVolumeInAllPath.
                    Where(m => m == MCClass).
                    FirstOrDefault() == 0)
            {
                DeleteRoute(ReverseRoute);
                ReverseRoute = null;
            }
        }
        catch
        {
            ReverseRoute = null;
        }

        // Must run before any bars are added, because AddRouteButtons indexes MainBarYPositions.
        // Height uses the last Y value plus the bottom padding, so the list must not be empty
        // here.
        FindMainBarYPositions();

        if (ReverseRoute != null)
        {
            AddRouteButtons(ReverseRoute, false);
        }

        Width = 626;
        Height = MainBarYPositions.Last() + CANVAS_BOTTOM_PADDING;

        AddRouteButtons(Route, true);

        if (ReverseRoute != null)
        {
            // Runs only with a reverse route, because it indexes both bar lists together.
            DisableContinuousSignalisedButtons();
        }

        // The cycle time is computed before RefreshBars, because AddBands wraps and shifts bands
        // by it.
        UpdateCycleTime();

        RefreshBars(null);
    }

    /// <summary>
    /// Builds one bar per site in the subclass's draw order. Each bar's top is a main Y position
    /// plus the subclass offset for the main or reverse route.
    /// </summary>
    void AddRouteButtons(Route route, bool isMainRoute)
    {
        var routeNwSites = GetRouteSitesInDrawOrder(route);
        var barOffset = GetBarOffset(isMainRoute);

        var position = 0;

        foreach (var routeNwSite in routeNwSites)
        {
            var bar = new InteractiveSignalTimingBar(routeNwSite, this, MCClass, isMainRoute, ReverseRoute != null);
            Canvas.SetLeft(bar, 0);

            if (isMainRoute)
            {
                Canvas.SetTop(bar, MainBarYPositions[position] + barOffset);
            }
            else
            {
                // Reverse sites are placed in mirrored order so they line up with the same
                // physical site. With 4 sites, reverse position 0 uses Y index 3, and position 3
                // uses Y index 0.
                Canvas.SetTop(bar, MainBarYPositions[routeNwSites.Count() - position - 1] + barOffset);
            }

            SetBorderThickness(bar, isMainRoute, routeNwSite);

            if (isMainRoute)
            {
                _routeButtons.Add(bar);
            }
            else
            {
                _reverseRouteButtons.Add(bar);
            }

            position++;
        }
    }

    /// <summary>
    /// Main bar i and reverse bar Count-i-1 are the same site in opposite directions. For example,
    /// with 5 main bars, i=1 pairs with reverse index 3. A pair gets the disabled style only when
    /// both directions are continuous for MCClass.
    /// </summary>
    void DisableContinuousSignalisedButtons()
    {
        var i = 0;

        while (i < _routeButtons.Count())
        {
            if (_routeButtons[i].routeNwSite.IsRouteSiteODMCContinuous(MCClass)
                && _reverseRouteButtons[_routeButtons.Count() - i - 1].routeNwSite.IsRouteSiteODMCContinuous(MCClass))
            {
                _routeButtons[i].Style = Application.Current.Resources["InteractiveOffsetsDisabledButton"] as Style;
                _reverseRouteButtons[_routeButtons.Count() - i - 1].Style = Application.Current.Resources["InteractiveOffsetsDisabledButton"] as Style;
            }

            i++;
        }
    }

    /// <summary>
    /// A null caller just redraws. With a caller, every bar on the same network site, or on a site
    /// sharing the caller's non-null CCG id, takes the caller's offset before it refreshes. The
    /// children are cleared and re-added with the bars first, so the bands added afterwards sit on
    /// top. Reverse bands are drawn before main bands.
    /// </summary>
    public void RefreshBars(InteractiveSignalTimingBar caller)
    {
        Children.Clear();

        foreach (var bar in _routeButtons)
        {
            if (caller != null)
            {
                if (bar.routeNwSite.NetworkSite == caller.routeNwSite.NetworkSite)
                {
                    bar.Offset = caller.Offset;
                }
                else if (caller.routeNwSite.NetworkSite.NetworkCCG_id != null
                    && caller.routeNwSite.NetworkSite.NetworkCCG_id == bar.routeNwSite.NetworkSite.NetworkCCG_id)
                {
                    bar.Offset = caller.Offset;
                }
            }

            bar.RefreshBar();

            Children.Add(bar);
        }

        foreach (var bar in _reverseRouteButtons)
        {
            if (caller != null)
            {
                if (bar.routeNwSite.NetworkSite == caller.routeNwSite.NetworkSite)
                {
                    bar.Offset = caller.Offset;
                }
                else if (caller.routeNwSite.NetworkSite.NetworkCCG_id != null
                    && caller.routeNwSite.NetworkSite.NetworkCCG_id == bar.routeNwSite.NetworkSite.NetworkCCG_id)
                {
                    bar.Offset = caller.Offset;
                }
            }

            bar.RefreshBar();

            Children.Add(bar);
        }

        if (ReverseRoute != null)
        {
            AddBands(ReverseRoute, false);
        }

        AddBands(Route, true);

        // The cast expects this canvas to sit inside a StackPanel whose own parent is a
        // StackPanel. That outer panel is invalidated so it repaints.
        if (Parent != null)
        {
            ((StackPanel)((StackPanel)Parent).Parent).InvalidateVisual();
        }
    }

    /// <summary>
    /// Works in two passes. The first pass computes green bands per site from consecutive
    /// coordinated sites and stores them in routeBands. The second pass turns each site's bands
    /// into filled shapes joining its bar to the next signalised bar.
    /// </summary>
    void AddBands(Route route, bool isMainRoute)
    {
        var buttons = isMainRoute ? _routeButtons : _reverseRouteButtons;

        // The number of effectively coordinated CCGs on the route. A value of 0 lets two
        // coordinated sites count as linked without CCG coordination.
        var ccgCount = route.SortedCCG_Distinct.Count() > 0
            ? route.SortedCCG_Distinct.Count(c => c.IsEffectiveCoordinated)
            : 0;

        var routeSiteOutputs = route.SortedRouteNwSites.ToArray();

        var routeBands = new Dictionary<RouteNwSite, List<TimeDistanceGreenBand>>();
        routeSiteOutputs.ToList().ForEach(rs => routeBands.Add(rs, new List<TimeDistanceGreenBand>()));

        // Single requires exactly one output OD matching the site's origin and destination, and
        // throws otherwise. SingleOrDefault yields null when that OD has no current-version entry
        // for MCClass.
        var outputs = routeSiteOutputs.ToDictionary(
            rs => rs,
            rs => rs.NetworkSite.SiteOutputset.Output_movement_vehicle_ods.
                Single(o_od => o_od.Origin == rs.Origin && o_od.Destination == rs.Destination).
                CurrentVersionOutputMovementVehicleODMCs.
                SingleOrDefault(o_od_mc => o_od_mc.MC_class == MCClass));

        var coordinatedSites = routeSiteOutputs.
            Where(rs => rs.NetworkSite.IsEffectiveCoordinated && !rs.IsRouteSiteODMCContinuous(MCClass)).
            ToArray();

        // Walks adjacent pairs of coordinated, non-continuous sites. With N such sites there are
        // N-1 pairs, and no bands are computed for fewer than 2.
        for (var routeSiteIndex = 0; routeSiteIndex < coordinatedSites.Length - 1; routeSiteIndex++)
        {
            var signals = coordinatedSites[routeSiteIndex];
            var nextCoordinatedSite = coordinatedSites[routeSiteIndex + 1];

            // These are the sites just before and just after the current site in the sorted route,
            // or null at either end.
            var antePredecessor = routeSiteOutputs.ElementAtOrDefault(Array.IndexOf(routeSiteOutputs, signals) - 1);
            var predecessor = routeSiteOutputs.ElementAtOrDefault(Array.IndexOf(routeSiteOutputs, signals) + 1);

            // When the following site is not signalised, or is continuous for MCClass, the pair is
            // processed only if that site is continuous. When the following site is signalised and
            // not continuous, the pair is processed only if the two sites are linked through site
            // or CCG coordination.
            if (!predecessor.NetworkSite.Site.IsSignals || predecessor.IsRouteSiteODMCContinuous(MCClass))
            {
                if (!predecessor.IsRouteSiteODMCContinuous(MCClass))
                {
                    continue;
                }
            }
            else
            {
                var isLinked =
                    (predecessor.NetworkSite.IsEffectiveCoordinated
                     && signals.NetworkSite.IsEffectiveCoordinated
                     && (signals.NetworkSite.NetworkCCG?.IsEffectiveCoordinated == true || ccgCount == 0))
                    || (predecessor.NetworkSite.NetworkCCG == null
                        && signals.NetworkSite.NetworkCCG != null
                        && signals.NetworkSite.NetworkCCG.IsEffectiveCoordinated
                        && predecessor.NetworkSite.IsEffectiveCoordinated)
                    || (signals.NetworkSite.NetworkCCG == null
                        && predecessor.NetworkSite.NetworkCCG != null
                        && predecessor.NetworkSite.NetworkCCG.IsEffectiveCoordinated
                        && signals.NetworkSite.IsEffectiveCoordinated)
                    || (signals.NetworkSite.NetworkCCG != null
                        && predecessor.NetworkSite.NetworkCCG != null
                        && predecessor.NetworkSite.NetworkCCG != signals.NetworkSite.NetworkCCG
                        && predecessor.NetworkSite.NetworkCCG.IsEffectiveCoordinated
                        && signals.NetworkSite.NetworkCCG.IsEffectiveCoordinated);

                if (!isLinked)
                {
                    continue;
                }
            }

            // Travel time to the next coordinated site, plus the stopline travel times of the
            // continuous sites that directly follow this one. For example, 12 s plus continuous
            // sites of 8 s and 5 s gives 25 s.
            double nextStrandTravelTime = outputs[nextCoordinatedSite].Travel_time_stopline_total;

            var continuousSites = routeSiteOutputs.
                Skip(Array.IndexOf(routeSiteOutputs, signals) + 1).
                TakeWhile(rs => rs.IsRouteSiteODMCContinuous(MCClass));

            if (continuousSites.Any())
            {
                nextStrandTravelTime += continuousSites.Sum(rs => outputs[rs].Travel_time_stopline_total);
            }

            // Green boxes on this site's bar, with duplicates that share the same start and end
            // kept only once.
            var boxesAtEachEnd = buttons.First(stb => stb.routeNwSite == signals).Bar.Boxes.
                Where(p => p.Item1.Type == SignalTimingBarSegmentType.Green).
                GroupBy(p => (p.Item1.Start, p.Item1.End)).
                Select(g => g.First());

            foreach (var box in boxesAtEachEnd)
            {
                var seg = box.Item1;

                var thisOutputBandStart = seg.Start;
                var thisOutputBandEnd = seg.End;

                // Brings the green end into the range (start, start+cycle]. With a 90 s cycle,
                // start 10 and end 120 become end 30, while start 80 and end 20 become end 110.
                while (thisOutputBandEnd > thisOutputBandStart + _cycleTime)
                {
                    thisOutputBandEnd -= _cycleTime;
                }

                while (thisOutputBandEnd < thisOutputBandStart)
                {
                    thisOutputBandEnd += _cycleTime;
                }

                var nextOutputBandStart = thisOutputBandStart + nextStrandTravelTime;
                var nextOutputBandEnd = thisOutputBandEnd + nextStrandTravelTime;

                var greenBands = routeBands[signals];
                var previousBands = antePredecessor == null
                    ? new List<TimeDistanceGreenBand>()
                    : routeBands[antePredecessor];

                // When secondary platoons are shown, the full green at this site is always added
                // as a secondary band, whatever arrives from upstream.
                if (Route.ShowSecondaryPlatoons)
                {
                    greenBands.Add(new TimeDistanceGreenBand(
                        thisOutputBandStart,
                        thisOutputBandEnd,
                        nextOutputBandStart,
                        nextOutputBandEnd,
                        true));
                }

                // The first pair, or a site with no upstream bands, gets a primary band covering
                // its whole green. Otherwise the primary bands come from the platoons arriving
                // from the previous site's bands.
                if (routeSiteIndex == 0 || !previousBands.Any())
                {
                    greenBands.Add(new TimeDistanceGreenBand(
                        thisOutputBandStart,
                        thisOutputBandEnd,
                        nextOutputBandStart,
                        nextOutputBandEnd,
                        false));

                    continue;
                }

                foreach (var timeDistanceGreenBand in previousBands.Where(b => !b.IsSecondaryPlatoon))
                {
                    // The incoming platoon start is passed to MakeInRange together with a
                    // one-cycle window ending at this green's end. Its width is kept equal to the
                    // upstream band's width.
                    var incomingBandStart = SignalTimingBar.MakeInRange(
                        timeDistanceGreenBand.NextGreenStart,
                        thisOutputBandEnd - _cycleTime,
                        thisOutputBandEnd,
                        _cycleTime);
                    var incomingBandEnd =
                        incomingBandStart +
                        (timeDistanceGreenBand.NextGreenEnd -
                         timeDistanceGreenBand.NextGreenStart);

                    double bandStart;
                    double bandEnd;

                    // A green phase lasting the whole cycle passes the upstream band through
                    // unchanged. Otherwise the band is clipped to this green, so an incoming 30–70
                    // against a green of 20–50 gives 30–50.
                    if (seg.PhaseTime == _cycleTime)
                    {
                        bandStart = timeDistanceGreenBand.NextGreenStart;
                        bandEnd = timeDistanceGreenBand.NextGreenStart +
                                  (timeDistanceGreenBand.NextGreenEnd - timeDistanceGreenBand.NextGreenStart);
                    }
                    else
                    {
                        bandStart = incomingBandStart <= thisOutputBandStart ? thisOutputBandStart : incomingBandStart;
                        bandEnd = incomingBandEnd >= thisOutputBandEnd ? thisOutputBandEnd : incomingBandEnd;
                    }

                    greenBands.Add(new TimeDistanceGreenBand(
                        bandStart,
                        bandEnd,
                        bandStart + nextStrandTravelTime,
                        bandEnd + nextStrandTravelTime,
                        false));
                }
            }
        }

        // The second pass skips sites that are not effectively coordinated, sites continuous for
        // MCClass, and sites in a non-coordinated CCG when the route has another site outside that
        // CCG. It also skips sites with no later non-continuous signalised site to draw towards.
        for (var routeSiteInnerIndex = 0; routeSiteInnerIndex < routeSiteOutputs.Count(); routeSiteInnerIndex++)
        {
            var routeSite = routeSiteOutputs.ElementAt(routeSiteInnerIndex);

            if (!routeSite.NetworkSite.IsEffectiveCoordinated)
            {
                continue;
            }

            if (routeSite.IsRouteSiteODMCContinuous(MCClass))
            {
                continue;
            }

            if (routeSite.NetworkSite.NetworkCCG != null
                && !routeSite.NetworkSite.NetworkCCG.IsEffectiveCoordinated
                && routeSite.Route.SortedRouteNwSites.Any(
                    rs => rs != routeSite && rs.NetworkSite.NetworkCCG != routeSite.NetworkSite.NetworkCCG))
            {
                continue;
            }

            var nextSignals = routeSiteOutputs.
                Skip(routeSiteInnerIndex + 1).
                FirstOrDefault(rs => rs.NetworkSite.Site.IsSignals && !rs.IsRouteSiteODMCContinuous(MCClass));

            if (nextSignals == null)
            {
                continue;
            }

            var nextSignalisedSiteTravelTime = outputs[nextSignals].Travel_time_stopline_total;
            var greenBands = routeBands[routeSite];

            SolidColorBrush fillBrush;

            // Main-route bands are green and reverse bands are steel blue. The fill is made
            // fainter while secondary platoons are shown, so the overlapping bands stay readable.
            if (isMainRoute)
            {
                fillBrush = Route.ShowSecondaryPlatoons
                    ? new SolidColorBrush(Color.FromArgb(50, 76, 181, 76))
                    : new SolidColorBrush(Color.FromArgb(100, 76, 181, 76));
            }
            else
            {
                fillBrush = Route.ShowSecondaryPlatoons
                    ? new SolidColorBrush(Color.FromArgb(25, 70, 130, 180))
                    : new SolidColorBrush(Color.FromArgb(50, 70, 130, 180));
            }

            var thisBar = buttons.First(stb => stb.routeNwSite == routeSite).Bar;
            var nextButton = buttons.FirstOrDefault(b => b.routeNwSite == nextSignals);

            if (nextButton == null || nextButton.Bar == null)
            {
                continue;
            }

            var nextBar = nextButton.Bar;

            // If either bar has no boxes, AddBands returns at this point. Any sites still to come
            // in this pass are then left without shapes.
            if (!thisBar.boxes.Any() || !nextBar.boxes.Any())
            {
                return;
            }

            foreach (var band in greenBands)
            {
                SolidColorBrush lineBrush;

                if (isMainRoute)
                {
                    lineBrush = band.IsSecondaryPlatoon
                        ? new SolidColorBrush(Color.FromArgb(64, 0, 128, 0))
                        : Brushes.Green;
                }
                else
                {
                    lineBrush = band.IsSecondaryPlatoon
                        ? new SolidColorBrush(Color.FromArgb(128, 70, 130, 180))
                        : Brushes.SteelBlue;
                }

                // Bands with zero or negative width are not drawn.
                if (!(band.GreenEnd > band.GreenStart))
                {
                    continue;
                }

                AddGreenBandShape(thisBar, nextBar, band, fillBrush, lineBrush, 0,
                    "greenFill_" + routeSite.NetworkSite.Site.Intersectionid + "_" + band.GreenStart.ToString());

                // A band that runs past the cycle end at the next signal is drawn again shifted
                // back one cycle. With a 90 s cycle, a GreenStart of 80 and 20 s of travel reach
                // 100, so a copy is drawn 90 s earlier.
                if (band.GreenStart + nextSignalisedSiteTravelTime > _cycleTime
                    || band.GreenEnd + nextSignalisedSiteTravelTime > _cycleTime)
                {
                    AddGreenBandShape(thisBar, nextBar, band, fillBrush, lineBrush, -_cycleTime,
                        "greenFill_" + routeSite.NetworkSite.Site.Intersectionid);
                }

                // Bands starting in the first 15 s are drawn again one cycle later, so they also
                // show at the right-hand end of the bars.
                if (band.GreenStart < 15)
                {
                    AddGreenBandShape(thisBar, nextBar, band, fillBrush, lineBrush, _cycleTime,
                        "greenFill_" + routeSite.NetworkSite.Site.Intersectionid);
                }
            }
        }

        // Builds a four-sided shape: this bar's green start, the next bar's start, the next bar's
        // end, and this bar's green end, each shifted by the given amount. The lines and the fill
        // are added to Children with hit testing off, so clicks still reach the bars.
        void AddGreenBandShape(SignalTimingBar thisBar, SignalTimingBar nextBar, TimeDistanceGreenBand band,
            Brush fillBrush, Brush lineBrush, double shift, string name)
        {
            // The canvas is measured and arranged first, so that TransformToAncestor returns real
            // positions for bars that were just added.
            Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Arrange(new Rect(0, 0, DesiredSize.Width, DesiredSize.Height));

            var rectTopLeft = thisBar.Boxes.First().Item2.TransformToAncestor(this).Transform(new Point(0, 10) + new Vector(thisBar.GetCoordinateFromSecond(band.GreenStart + shift), 0));
            var nextRectTopLeft = nextBar.Boxes.First().Item2.TransformToAncestor(this).Transform(new Point(0, 10) + new Vector(nextBar.GetCoordinateFromSecond(band.NextGreenStart + shift), 0));
            var rectTopRight = thisBar.Boxes.First().Item2.TransformToAncestor(this).Transform(new Point(0, 10) + new Vector(thisBar.GetCoordinateFromSecond(band.GreenEnd + shift), 0));
            var nextTopRight = nextBar.Boxes.First().Item2.TransformToAncestor(this).Transform(new Point(0, 10) + new Vector(nextBar.GetCoordinateFromSecond(band.NextGreenEnd + shift), 0));

            var shapeBuilder = new ShapeBuilder(this, rectTopLeft, fillBrush, new LineStyle("", lineBrush, 1), name);
            shapeBuilder.AddLine(nextRectTopLeft, true, true);
            shapeBuilder.AddLine(nextTopRight, false, true);
            shapeBuilder.AddLine(rectTopRight, true, true);

            shapeBuilder.Lines.ToList().ForEach(l =>
            {
                l.IsHitTestVisible = false;
                Children.Add(l);
            });

            shapeBuilder.FillPath.IsHitTestVisible = false;

            Children.Add(shapeBuilder.FillPath);
        }
    }

    /// <summary>
    /// Enumerable.Max throws InvalidOperationException when no site is a coordinated signal. That
    /// case is caught and leaves the cycle time at 0.
    /// </summary>
    void UpdateCycleTime()
    {
        var routeSites = Route.SortedRouteNwSites.ToArray();

        try
        {
            _cycleTime = routeSites.
                Where(rs => rs.NetworkSite.Site.IsSignals && rs.NetworkSite.IsEffectiveCoordinated).
                Max(rs => rs.NetworkSite.SiteOutputset.CurrentOutputSequence.Cycle_time);
        }
        catch (InvalidOperationException)
        {
            _cycleTime = 0;
        }
    }

    /// <summary>
    /// Only main-route bars are written back. Each coordinated signal site gets the offset
    /// (NwSiteOffset + bar offset) modulo its own cycle time, and so does its CCG when it has one.
    /// For example, 70 + 40 with a 90 s cycle gives 20. The network cycle time is then taken from
    /// the first bar's site.
    /// </summary>
    public void ApplyOffsets()
    {
        if (_routeButtons.Count == 0)
        {
            return;
        }

        foreach (var bar in _routeButtons)
        {
            var networkSite = bar.routeNwSite.NetworkSite;

            if (!networkSite.Site.IsSignals)
            {
                continue;
            }

            if (!networkSite.IsEffectiveCoordinated)
            {
                continue;
            }

            var cycleTime = networkSite.SiteOutputset.CurrentOutputSequence.Cycle_time;

            if (networkSite.NetworkCCG != null)
            {
                networkSite.NetworkCCG.Offset = (networkSite.SiteOutputset.NwSiteOffset + bar.Offset) % cycleTime;
            }

            networkSite.IsOffsetCalculated = false;
            networkSite.Offset = (networkSite.SiteOutputset.NwSiteOffset + bar.Offset) % cycleTime;
            networkSite.Network.SignalOffsetOption = 1;
        }

        var firstSite = _routeButtons.First().routeNwSite.NetworkSite;
        firstSite.Network.NetworkCycleTime = firstSite.SiteOutputset.CurrentOutputSequence.Cycle_time;
        firstSite.Network.Cycle_time_option = 2;
        Route.Network.SitePhaseTimeOption = 1;

        // For each coordinated signal site, the current output sequence is marked selected and
        // every other sequence is deselected. A selected sequence whose Cycle_time_option is not
        // yet 3 gets it set to 3, and its phase times are copied from the output phases. A site in
        // a CCG then copies its data to every site in that CCG.
        foreach (var bar in _routeButtons)
        {
            var newBarsite = bar.routeNwSite.NetworkSite;

            if (!newBarsite.Site.IsSignals)
            {
                continue;
            }

            if (!newBarsite.IsEffectiveCoordinated)
            {
                continue;
            }

            var thisCurrentOutputsequence = newBarsite.SiteOutputset.CurrentOutputSequence;
            var thisCurrentSequence = thisCurrentOutputsequence.Sequence;

            // Sites in a CCG take their sequences from the network site, and the others take them
            // from the site itself.
            IEnumerable<Sequence> currentDownSequences = newBarsite.NetworkCCG != null
                ? newBarsite.Sequences.ToList()
                : newBarsite.Site.SiteSequences;

            foreach (var sequence in currentDownSequences)
            {
                if (sequence != thisCurrentSequence)
                {
                    sequence.Is_selected = false;

                    continue;
                }

                sequence.Is_selected = true;

                if (sequence.Cycle_time_option == 3)
                {
                    continue;
                }

                sequence.Cycle_time_option = 3;

                foreach (var de in thisCurrentOutputsequence.SortedOutputPhases)
                {
                    if (de.Phase == null)
                    {
                        continue;
                    }

                    de.Phase.Phase_time = de.Phase_time;
                    de.Phase.Phase_frequency_user = false;
                }
            }

            if (newBarsite.NetworkCCG != null)
            {
                newBarsite.NetworkCCG.CopySequenceAndPhaseDataToAllSites(newBarsite);
            }
        }
    }
}
