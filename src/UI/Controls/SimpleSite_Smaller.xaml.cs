/*
 * Draws a fixed-size sketch of a Site's intersection or roundabout on a Canvas, and rebuilds every
 * child element from scratch in Refresh. Most dependency property change callbacks end in Refresh.
 * Refresh reads Site, LaneWidth and Size and sets up eight direction vectors around the canvas
 * centre. It then walks the legs in orientation order to trace one closed road outline, and adds
 * lane strips, stop or give-way lines, arrows and metering symbols for each leg. LineBrush,
 * BorderBrush and IslandBrush have no change callbacks; the shapes take them through bindings to
 * this control. DisableRefreshWhileInitializing suppresses drawing until RefreshDisplay is called
 * after the flag is cleared.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using static AlroVex.SI.Data.Site;
using AlroVex.SI.UI.Classes;
using System.ComponentModel;
using AlroVex.SI.Resources;
using SiteExtension = AlroVex.SI.Graphics.Layout.Site.Extension;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Refresh owns all children of this Canvas: each call removes them and adds a new set, so
    /// elements added from outside are lost on the next redraw.
    /// </summary>
    public class SimpleSite_Smaller : Canvas
    {
        /// <summary>
        /// One converter instance is shared by every control; Refresh passes it the site type and
        /// subtype to choose the centre icon.
        /// </summary>
        private static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// Defaults are 10 for the lane width and 200 for the square drawing size. Both values feed
        /// every coordinate in Refresh, so changing either one redraws.
        /// </summary>
        public static DependencyProperty LaneWidthProperty = DependencyProperty.Register("LaneWidth", typeof(double), typeof(SimpleSite_Smaller), new PropertyMetadata(10d, (s, e) => ((SimpleSite_Smaller)s).OnLaneWidthChanged(e)));
        public static DependencyProperty SizeProperty = DependencyProperty.Register("Size", typeof(double), typeof(SimpleSite_Smaller), new PropertyMetadata(200d, (s, e) => ((SimpleSite_Smaller)s).OnSizeChanged(e)));
        public const double STOPLINE_SETBACK = 1d;

        /// <summary>
        /// Outlines, stop lines, arrows, the island edge and the centre text are all bound to this
        /// brush, so a new brush recolours them without a redraw.
        /// </summary>
        public static DependencyProperty LineBrushProperty = DependencyProperty.Register("LineBrush"
            , typeof(System.Windows.Media.Brush)
            , typeof(SimpleSite_Smaller)
            , null
            );

        /// <summary>
        /// Unlike the other brushes, a RoadBrush change triggers a full redraw, although the road
        /// fills are also bound to it.
        /// </summary>
        public static DependencyProperty RoadBrushProperty = DependencyProperty.Register("RoadBrush"
            , typeof(System.Windows.Media.Brush)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata((s, e) => ((SimpleSite_Smaller)s).OnRoadBrushChanged(e))
            );

        /// <summary>
        /// Bound to the stroke of the background frame on each Refresh; a null brush leaves the
        /// frame with no visible outline.
        /// </summary>
        public static DependencyProperty BorderBrushProperty = DependencyProperty.Register("BorderBrush"
          , typeof(System.Windows.Media.Brush)
          , typeof(SimpleSite_Smaller)
          , null
          );

        /// <summary>
        /// Fill of the central roundabout island; the constructor sets it to white.
        /// </summary>
        public static DependencyProperty IslandBrushProperty = DependencyProperty.Register("IslandBrush"
            , typeof(System.Windows.Media.Brush)
            , typeof(SimpleSite_Smaller)
            , null
            );

        public static DependencyProperty SiteProperty = DependencyProperty.Register("Site"
            , typeof(Site)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata((s, e) => ((SimpleSite_Smaller)s).OnSiteChanged(e))
            );

        public static DependencyProperty TextProperty = DependencyProperty.Register("Text"
            , typeof(string)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata((s, e) => ((SimpleSite_Smaller)s).OnTextChanged(e))
            );


        public static DependencyProperty RotationProperty = DependencyProperty.Register("Rotation"
            , typeof(System.Int32)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata((s, e) => ((SimpleSite_Smaller)s).OnRotationChanged(e))
            );

        public static DependencyProperty ShowRoadNamesProperty = DependencyProperty.Register("ShowRoadNames"
            , typeof(bool)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata(false, (s, e) => ((SimpleSite_Smaller)s).OnShowRoadNamesChanged(e))
            );

        public static DependencyProperty ShowOrientationsProperty = DependencyProperty.Register("ShowOrientations"
           , typeof(bool)
           , typeof(SimpleSite_Smaller)
           , new PropertyMetadata(false, (s, e) => ((SimpleSite_Smaller)s).OnShowOrientationsChanged(e))
           );

        public static DependencyProperty ShowLegArrowsProperty = DependencyProperty.Register("ShowLegArrows"
          , typeof(bool)
          , typeof(SimpleSite_Smaller)
          , new PropertyMetadata((s, e) => ((SimpleSite_Smaller)s).OnShowLegArrowsChanged(e))
          );

        public static DependencyProperty ShowSiteTypeIconProperty = DependencyProperty.Register("ShowSiteTypeIcon"
            , typeof(bool)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata(true, (s, e) => ((SimpleSite_Smaller)s).ShowSiteTypeIconChanged(e))
            );
        /// <summary>
        /// This flag has no change callback, so clearing it does not redraw; callers follow it with
        /// RefreshDisplay.
        /// </summary>
        public static DependencyProperty DisableRefreshWhileInitializingProperty = DependencyProperty.Register("DisableRefreshWhileInitializing"
            , typeof(bool)
            , typeof(SimpleSite_Smaller)
            , new PropertyMetadata(false)
            );

        /// <summary>
        /// The centre panel stacks the site type icon above the Text label. Its container is
        /// re-centred and added again on every Refresh.
        /// </summary>
        Border centrePanelContainer;
        StackPanel centrePanel;

        public SimpleSite_Smaller()
        {
            centrePanel = new StackPanel { Orientation = Orientation.Vertical, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
            centrePanelContainer = new Border();

            Background = Brushes.Transparent;
            IslandBrush = Brushes.White;
            // This rectangle remains only until the first Refresh clears Children and adds a
            // framed background in its place.
            Rectangle background = new Rectangle
            {
                Width = Size
                , Height = Size
            };
            // Binding to Background, rather than copying the value, keeps the fill in step when
            // Background changes later.
            background.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("Background") { Source = this });
            Canvas.SetLeft(background, 0);
            Canvas.SetTop(background, 0);
            Canvas.SetZIndex(background, 0);
            this.Children.Add(background);

            //canvas width and height need to match the control size in order for the canvas to
            //not go beyond the bounds of the control.
            this.Width = Size;
            this.Height = Size;
        }
        public SimpleSite_Smaller(double laneWidth) : this()
        {
            LaneWidth = laneWidth;
        }

        public double LaneWidth
        {
            get { return (double)GetValue(LaneWidthProperty); }
            set { SetValue(LaneWidthProperty, value); }
        }
        private void OnLaneWidthChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }
        private void OnSizeChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        public System.Windows.Media.Brush LineBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public System.Windows.Media.Brush RoadBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(RoadBrushProperty); }
            set { SetValue(RoadBrushProperty, value); }
        }
        private void OnRoadBrushChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        public System.Windows.Media.Brush BorderBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public System.Windows.Media.Brush IslandBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(IslandBrushProperty); }
            set { SetValue(IslandBrushProperty, value); }
        }

        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }
        /// <summary>
        /// Refresh runs only for a new non-null Site, so clearing Site leaves the last drawing on
        /// the canvas until something else refreshes.
        /// </summary>
        private void OnSiteChanged(DependencyPropertyChangedEventArgs e) { if (e.OldValue != e.NewValue && e.NewValue != null) Refresh(); }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Null and empty strings count as equal, so swapping one for the other does not redraw.
        /// </summary>
        private void OnTextChanged(DependencyPropertyChangedEventArgs e) { if ((e.OldValue ?? "") != (e.NewValue ?? "")) Refresh(); }

        public int Rotation
        {
            // The getter yields 0 whatever was set, so every LegRemap call in Refresh receives an
            // offset of Rotation * 45 = 0. Setting a value still triggers a redraw through
            // OnRotationChanged.
            get { return 0; }
            set { SetValue(RotationProperty, value); }
        }
        private void OnRotationChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        public bool ShowRoadNames
        {
            get { return (bool)GetValue(ShowRoadNamesProperty); }
            set { SetValue(ShowRoadNamesProperty, value); }
        }

        private void OnShowRoadNamesChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        public bool ShowOrientations
        {
            get { return (bool)GetValue(ShowOrientationsProperty); }
            set { SetValue(ShowOrientationsProperty, value); }
        }

        private void OnShowOrientationsChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        public bool ShowLegArrows
        {
            get { return (bool)GetValue(ShowLegArrowsProperty); }
            set { SetValue(ShowLegArrowsProperty, value); }
        }

        public bool ShowSiteTypeIcon
        {
            get { return (bool)GetValue(ShowSiteTypeIconProperty); }
            set { SetValue(ShowSiteTypeIconProperty, value); }
        }

        public bool DisableRefreshWhileInitializing
        {
            get { return (bool)GetValue(DisableRefreshWhileInitializingProperty); }
            set { SetValue(DisableRefreshWhileInitializingProperty, value); }
        }

        private void OnShowLegArrowsChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        private void ShowSiteTypeIconChanged(DependencyPropertyChangedEventArgs e) { Refresh(); }

        /// <summary>
        /// Public way to force a redraw, for example after DisableRefreshWhileInitializing has been
        /// cleared.
        /// </summary>
        public void RefreshDisplay() { Refresh(); }

        internal void Refresh()
        {
            const double roadNameHeight = 20;

            // Returns before anything is cleared, so the existing drawing stays on screen while
            // the flag is set.
            if (DisableRefreshWhileInitializing)
                return;

            Children.Clear();

            centrePanel.Children.Clear();
            // The same panel object is reattached to its container on each pass after its old icon
            // and label have been removed.
            centrePanelContainer.Child = centrePanel;

            // The LightGray stroke is replaced by the BorderBrush binding below, because a binding
            // supersedes a local value.
            var background = new Rectangle
            {
                Width = Size
                , Height = Size
                , Stroke = Brushes.LightGray
                , StrokeThickness = 0.5
            };
            background.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding("BorderBrush") { Source = this });
            Canvas.SetLeft(background, 0);
            Canvas.SetTop(background, 0);
            Canvas.SetZIndex(background, 0);            
            Children.Add(background);

            background.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("Background") { Source = this });

            // With no Site, only the empty framed background remains.
            if (Site == null)
                return;

            // Vectors for all eight orientations are built by casting 0 to 7. Driveonleft is
            // passed to UnitVectorSet, so the approach and exit sides it reports depend on the
            // site's traffic side. A leg whose orientation lies outside this range has no entry in
            // the dictionary.
            var unitVectors = new Dictionary<enumSILegOrientations, UnitVectorSet>();
            for (int i = 0; i < 8; i++)
            {
                var direction = (enumSILegOrientations)i;
                unitVectors[direction] = new UnitVectorSet(SiteExtension.Angle(direction), Site.Driveonleft);
            }

            // k is the distance from the centre to where each leg starts. LaneWidth·cot(π/8) is
            // the distance at which two points, each offset one lane width sideways from rays 45°
            // apart, meet on their bisector; the 0.8 factor draws the legs 20% nearer. Example:
            // with LaneWidth 10, cot(22.5°)≈2.414, so k≈19.31.
            var k = 1 / Math.Tan(Math.PI / 8) * LaneWidth * 0.8;
            // q is the distance from the centre to a leg corner, which lies k outwards and
            // LaneWidth sideways. It is the radius of the roundabout arcs, so each arc passes
            // through the corners: sqrt(19.31²+10²)≈21.75.
            var q = Math.Sqrt(Math.Pow(k, 2) + Math.Pow(LaneWidth, 2));
            // Length of each leg from its start at k to the canvas edge at Size/2; with Size 200
            // this is 100−19.31≈80.69.
            var CentreOffset = (Size / 2) - k;
            // Island diameter, the circle inside the leg starts less one lane: 2·(19.31−10)≈18.63.
            var id = 2 * (k - LaneWidth);
            // Canvas centre, (100,100) for Size 200.
            var outerCentreSpace = new Point(Size / 2, Size / 2);

            // Legs are sorted by orientation so the outline is traced around the centre in that
            // order. Last() throws on a site with no legs, so Site needs at least one leg here.
            var orderedLegs = Site.Legs.OrderBy(l => LegRemap(l.Orientation, Rotation * 45));
            // The last leg acts as predecessor of the first, so the outline closes on itself;
            // these values are overwritten at the end of each loop pass.
            var lastLeg = orderedLegs.Last();
            var lastLegOrientation = LegRemap(lastLeg.Orientation, Rotation * 45);
            var lastLegVectors = unitVectors[lastLegOrientation];
            var lastLegOutwards = outerCentreSpace + lastLegVectors.Outwards * k;
            var lastLegCounterClockwise = lastLegOutwards + lastLegVectors.CounterClockwise * LaneWidth;
            var lastLegNoApproachLanes = lastLeg.NumApproachLanes == 0;
            var lastLegNoExitLanes = lastLeg.NumExitLanes == 0;

            ShapeBuilder intersectionBuilder;
            // The outline starts at the last leg's counter-clockwise corner. It starts at the
            // leg's centre-line point instead when that side is empty, which means no exit lanes
            // on left-hand traffic or no approach lanes on right-hand traffic, the same test used
            // inside the loop.
            if (!(Site.Driveonleft && lastLegNoExitLanes) && !(!Site.Driveonleft && lastLegNoApproachLanes))
                intersectionBuilder = new ShapeBuilder(this, lastLegCounterClockwise, RoadBrush, new LineStyle("", LineBrush, 1), "intersectionBuilder");
            else
                intersectionBuilder = new ShapeBuilder(this, lastLegOutwards, RoadBrush, new LineStyle("", LineBrush, 1), "intersectionBuilder");

            // Transparent fill: only the stroked lines of this builder are used. Each approach leg
            // opens a new named line style on it before adding its line.
            var stopLineBuilder = new ShapeBuilder(this, new Point(), Brushes.Transparent, new LineStyle("", LineBrush, 2), "stopLineBuilder");
            System.Windows.Data.BindingOperations.SetBinding(intersectionBuilder, ShapeBuilder.FillProperty, new System.Windows.Data.Binding("RoadBrush") { Source = this });
            System.Windows.Data.BindingOperations.SetBinding(intersectionBuilder, ShapeBuilder.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });
            System.Windows.Data.BindingOperations.SetBinding(stopLineBuilder, ShapeBuilder.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

            // Lane strips are gathered here and added after the outline, with ZIndex 2, so they
            // sit above the road fill.
            var laneElements = new List<UIElement>();

            foreach (var leg in orderedLegs)
            {
                var noApproachLanes = leg.NumApproachLanes == 0;
                var noExitLanes = leg.NumExitLanes == 0;
                var legOrientation = LegRemap(leg.Orientation, Rotation * 45);
                var orientation = unitVectors[legOrientation];
                var outwards = outerCentreSpace + orientation.Outwards * k;
                var clockwise = outwards + orientation.Clockwise * LaneWidth;

                if (Site.IsRoundaboutVariant)
                {
                    // On roundabouts the outline arcs on the circle of radius q around the centre,
                    // counter-clockwise, from the previous point to this leg's clockwise corner.
                    intersectionBuilder.AddArcSegment(outerCentreSpace, q, false, SweepDirection.Counterclockwise, clockwise, true, true);

                    // If the clockwise side is empty, the arc continues on to one unit past the
                    // leg start.
                    if ((Site.Driveonleft && noApproachLanes) || (!Site.Driveonleft && noExitLanes))
                        intersectionBuilder.AddArcSegment(outerCentreSpace, q, false, SweepDirection.Counterclockwise, outwards + (0 + 1) * orientation.Outwards, true, true);
                }
                else
                {
                    // When MovementTurn from the previous leg to this one exceeds 1, the outline
                    // runs diagonally inward from the previous counter-clockwise corner by
                    // LaneWidth/√2 (≈7.07 for 10). A Bezier curve then reaches this leg, either
                    // just inward of its clockwise corner or at its start point if that side is
                    // empty. Otherwise the corners join with a straight line.
                    if (SiteExtension.MovementTurn(lastLegOrientation, legOrientation) > 1)
                    {
                        if (!(Site.Driveonleft && lastLegNoExitLanes) && !(!Site.Driveonleft && lastLegNoApproachLanes))
                            intersectionBuilder.AddLine(lastLegCounterClockwise + LaneWidth / Math.Sqrt(2) * lastLegVectors.Inwards, true, true);

                        if ((Site.Driveonleft && noApproachLanes) || (!Site.Driveonleft && noExitLanes))
                            intersectionBuilder.AddBezierSegment(lastLegVectors.Inwards.ToAngleVector().Angle, outwards, orientation.Outwards.ToAngleVector().Angle, true, true);
                        else
                            intersectionBuilder.AddBezierSegment(lastLegVectors.Inwards.ToAngleVector().Angle, clockwise + LaneWidth / Math.Sqrt(2) * orientation.Inwards, orientation.Outwards.ToAngleVector().Angle, true, true);
                    }

                    // The clockwise corner is reached only when the clockwise side has lanes.
                    if (!(Site.Driveonleft && noApproachLanes) && !(!Site.Driveonleft && noExitLanes))
                        intersectionBuilder.AddLine(clockwise, true, true);
                }

                var counterClockwise = outwards + orientation.CounterClockwise * LaneWidth;

                // The outline passes through the leg's start point; the second argument is true
                // only when the clockwise side is empty.
                intersectionBuilder.AddLine(outwards, (Site.Driveonleft && noApproachLanes) || (!Site.Driveonleft && noExitLanes), true);

                // If the counter-clockwise side is empty, roundabouts extend one unit outward.
                // Otherwise the outline goes to the counter-clockwise corner, which the next leg
                // reuses as its starting corner.
                if ((Site.Driveonleft && noExitLanes) || (!Site.Driveonleft && noApproachLanes))
                {
                    if (Site.IsRoundaboutVariant)
                        intersectionBuilder.AddLine(outwards + (0 + 1) * orientation.Outwards, false, true);
                }
                else
                {
                    intersectionBuilder.AddLine(counterClockwise, false, true);
                }

                if (!noApproachLanes)
                {
                    bool giveWay;
                    // Control codes 2, 5 and 6 give way and codes 3 and 7 stop. Any other code
                    // gives way only on roundabout variants. Give-way lines are dashed 3 on and 3
                    // off.
                    switch (leg.Approach_control)
                    {
                        case 2:
                        case 5:
                        case 6:
                            giveWay = true;
                            break;
                        case 3:
                        case 7:
                            giveWay = false;
                            break;
                        default:
                            giveWay = Site.IsRoundaboutVariant;
                            break;
                    }

                    if (giveWay)
                        stopLineBuilder.StartNewLineStyle(new LineStyle("", stopLineBuilder.Stroke, 2, new DoubleCollection { 3, 3 }), $"{leg.Orientation} Give Way Line");
                    else
                        stopLineBuilder.StartNewLineStyle(new LineStyle("", stopLineBuilder.Stroke, 2), $"{leg.Orientation} Stop Line");

                    // The line is skipped when any approach lane has Control_type 4; an empty
                    // ApproachLanes still draws it, since All is true for no items. It crosses one
                    // lane width at one unit beyond the leg start, and its second flag is false
                    // only for Approach_control 1.
                    if (leg.ApproachLanes.All(l => l.Control_type != 4))
                    {
                        stopLineBuilder.AddLine(outwards + (0 + 1) * orientation.Outwards, false, true);
                        stopLineBuilder.AddLine(outwards + (0 + 1) * orientation.Outwards + orientation.TowardsApproach * LaneWidth, !(leg.Approach_control == 1), true);
                    }

                    // Closed rectangle one lane wide, running from one unit past the leg start out
                    // to CentreOffset. Since k + CentreOffset = Size/2 (19.31+80.69=100), it ends
                    // on the canvas edge. The final flag is true only when the leg has no exit
                    // lanes.
                    ShapeBuilder lane1Builder = new ShapeBuilder(this, outwards + (0 + 1) * orientation.Outwards, RoadBrush, new LineStyle("", LineBrush, 1), "laneBuilder");
                    System.Windows.Data.BindingOperations.SetBinding(lane1Builder, ShapeBuilder.FillProperty, new System.Windows.Data.Binding("RoadBrush") { Source = this });
                    System.Windows.Data.BindingOperations.SetBinding(lane1Builder, ShapeBuilder.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

                    lane1Builder.AddLine(outwards + CentreOffset * orientation.Outwards, true, true);
                    lane1Builder.AddLine(outwards + CentreOffset * orientation.Outwards + LaneWidth * orientation.TowardsApproach, false, true);
                    lane1Builder.AddLine(outwards + LaneWidth * orientation.TowardsApproach, true, true);
                    lane1Builder.AddLine(outwards, false, true);
                    lane1Builder.AddLine(outwards + (0 + 1) * orientation.Outwards, noExitLanes, true);

                    laneElements.Add(lane1Builder.FillPath);
                    laneElements.AddRange(lane1Builder.Lines.Cast<UIElement>());

                    if (ShowLegArrows)
                    {
                        // The approach arrow runs from 60% to 25% of CentreOffset past the leg
                        // start (about 48.4 to 20.2 for Size 200), centred across the lane and
                        // pointing toward the centre. ZIndex 10000 keeps it above every shape.
                        var arrowPoint = outwards + CentreOffset * 0.6 * orientation.Outwards + orientation.TowardsApproach * (LaneWidth / 2);
                        var arrowPoint2 = outwards + CentreOffset * 0.25 * orientation.Outwards + orientation.TowardsApproach * (LaneWidth / 2);
                        var newArrowLine = new ArrowLine()
                        {
                            StrokeThickness = 2,
                            HeadWidth = 3,
                            HeadHeight = 2,
                            FillHead = true,
                            X1 = arrowPoint.X,
                            Y1 = arrowPoint.Y,
                            X2 = arrowPoint2.X,
                            Y2 = arrowPoint2.Y,
                            StartAngle = (int)legOrientation * -45,
                            EndAngle = 180 + (int)legOrientation * -45
                        };
                        Panel.SetZIndex(newArrowLine, 10000);
                        newArrowLine.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

                        newArrowLine.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

                        Children.Add(newArrowLine);
                    }

                    // Metered legs get the signal symbol and controlling legs the detector symbol,
                    // both looked up by key in the main window's resources; other legs get none.
                    if (leg.Site.IsRoundaboutMetered)
                    {
                        Path meteringPath = null;

                        if (leg.LegRoundabout.Is_metered)
                            meteringPath = ((Path)Application.Current.MainWindow.TryFindResource("pathMeteringSignal")).Clone();
                        else if (leg.LegRoundabout.Is_controlling)
                            meteringPath = ((Path)Application.Current.MainWindow.TryFindResource("pathMeteringDetector")).Clone();

                        if (meteringPath != null)
                        {
                            // The container is 25×25. The transform first moves it back by half
                            // its size (12.5) so its centre sits at its Canvas position, then
                            // rotates it with the leg by −45° for each orientation step.
                            Border meteringPathContainer = new Border { Width = 25, Height = 25, VerticalAlignment = VerticalAlignment.Bottom, HorizontalAlignment = HorizontalAlignment.Center };

                            meteringPathContainer.RenderTransform = new TransformGroup { Children = new System.Windows.Media.TransformCollection { new TranslateTransform(-25d / 2, -25d / 2), new RotateTransform((int)legOrientation * -45) } };

                            meteringPathContainer.Child = meteringPath;

                            var pd = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(RenderTransformProperty, typeof(Border));
                            // Registers MeteringPathContainerRenderTransformChanged for changes to
                            // this container's RenderTransform.
                            pd.AddValueChanged(meteringPathContainer, MeteringPathContainerRenderTransformChanged);

                            // Places the symbol at the outer end of the leg, beside the approach
                            // lane: LaneWidth plus half the symbol plus a 2-unit gap sideways, and
                            // 12.5 back inward, so its centre lies half its size inside the canvas
                            // edge.
                            var source = outwards + CentreOffset * orientation.Outwards + (LaneWidth + 12.5 + 2) * orientation.TowardsApproach + 12.5 * orientation.Inwards;
                            Canvas.SetLeft(meteringPathContainer, source.X);
                            Canvas.SetTop(meteringPathContainer, source.Y);

                            Children.Add(meteringPathContainer);
                        }
                    }
                }

                if (!noExitLanes)
                {
                    // The exit strip mirrors the approach strip on the TowardsExit side; its final
                    // flag is true only when the leg has no approach lanes.
                    ShapeBuilder roadAreaBuilder = new ShapeBuilder(this, outwards + (0 + 1) * orientation.Outwards, RoadBrush, new LineStyle("", LineBrush, 1), "exitLaneBuilder");
                    System.Windows.Data.BindingOperations.SetBinding(roadAreaBuilder, ShapeBuilder.FillProperty, new System.Windows.Data.Binding("RoadBrush") { Source = this });
                    System.Windows.Data.BindingOperations.SetBinding(roadAreaBuilder, ShapeBuilder.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

                    roadAreaBuilder.AddLine(outwards + CentreOffset * orientation.Outwards, true, true);
                    roadAreaBuilder.AddLine(outwards + CentreOffset * orientation.Outwards + LaneWidth * orientation.TowardsExit, false, true);
                    roadAreaBuilder.AddLine(outwards + LaneWidth * orientation.TowardsExit, true, true);
                    roadAreaBuilder.AddLine(outwards, false, true);
                    roadAreaBuilder.AddLine(outwards + (0 + 1) * orientation.Outwards, noApproachLanes, true);

                    laneElements.Add(roadAreaBuilder.FillPath);
                    laneElements.AddRange(roadAreaBuilder.Lines.Cast<UIElement>());

                    if (ShowLegArrows)
                    {
                        // The exit arrow is reversed, running from 25% to 60% of CentreOffset, so
                        // it points away from the centre.
                        var arrowPoint = outwards + CentreOffset * 0.25 * orientation.Outwards + orientation.TowardsExit * (LaneWidth / 2);
                        var arrowPoint2 = outwards + CentreOffset * 0.6 * orientation.Outwards + orientation.TowardsExit * (LaneWidth / 2);
                        var newArrowLine = new ArrowLine()
                        {
                            StrokeThickness = 2,
                            HeadWidth = 3,
                            HeadHeight = 2,
                            FillHead = true,
                            X1 = arrowPoint.X,
                            Y1 = arrowPoint.Y,
                            X2 = arrowPoint2.X,
                            Y2 = arrowPoint2.Y,
                            StartAngle = 180 + (int)legOrientation * -45,
                            EndAngle = (int)legOrientation * -45
                        };
                        Panel.SetZIndex(newArrowLine, 10000);
                        newArrowLine.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

                        newArrowLine.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

                        Children.Add(newArrowLine);
                    }
                }

                // Carries this leg's state forward as the predecessor of the next leg.
                lastLegNoApproachLanes = noApproachLanes;
                lastLegNoExitLanes = noExitLanes;
                lastLegVectors = orientation;
                lastLegOrientation = legOrientation;
                lastLegCounterClockwise = counterClockwise;
            }

            if (Site.IsRoundaboutVariant)
            {
                // The island is centred with offset (Size−id)/2, for example (200−18.63)/2≈90.69.
                // The Fill copied from the background is replaced by the IslandBrush binding
                // below.
                var island = new Ellipse
                {
                    Width = id,
                    Height = id,
                    StrokeThickness = 1,
                    Fill = background.Fill
                };
                island.SetBinding(Shape.StrokeProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });
                island.SetBinding(Shape.FillProperty, new System.Windows.Data.Binding("IslandBrush") { Source = this });
                var islandOffset = (Size - id) / 2;
                Canvas.SetLeft(island, islandOffset);
                Canvas.SetTop(island, islandOffset);
                Panel.SetZIndex(island, 3);
                Children.Add(island);
            }

            if (ShowSiteTypeIcon)
            {
                // The icon is one lane width square and is added first, so it sits above the label
                // in the vertical panel.
                var siteImage = new System.Windows.Controls.Image
                {
                    Width = LaneWidth,
                    Height = LaneWidth
                };
                siteImage.Source = siteImageConverter.Convert(new object[] { Site.Sitetype, Site.Sitesubtype }, typeof(ImageSource), null, CultureInfo.CurrentCulture) as ImageSource;

                Panel.SetZIndex(siteImage, 4);
                centrePanel.Children.Add(siteImage);
            }

            // The centre label width is the island diameter on roundabouts and 2k otherwise, plus
            // 25%: about 23.3 or 48.3 for LaneWidth 10.
            double roadNameMaxWidth = Site.IsRoundaboutVariant ? id : k * 2;
            roadNameMaxWidth *= 1.25;

            // Single line trimmed with an ellipsis; the label is collapsed when Text is null or
            // empty.
            var textControl = new TextBlock
            {
                Text = Text,
                FontFamily = new FontFamily("Verdana"),
                FontWeight = FontWeight.FromOpenTypeWeight(600),
                FontSize = 12,
                MaxWidth = roadNameMaxWidth,
                TextWrapping = System.Windows.TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Background = Brushes.White,
                Padding = new Thickness(0),
                Visibility = string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible,
                VerticalAlignment = VerticalAlignment.Center,
            };                        
            
            textControl.SetBinding(TextBlock.ForegroundProperty, new System.Windows.Data.Binding("LineBrush") { Source = this });

            centrePanel.Children.Add(textControl);

            // A square container of the same width, centred on the canvas, above everything except
            // the arrows.
            centrePanelContainer.Width = roadNameMaxWidth;
            centrePanelContainer.Height = roadNameMaxWidth;
            Canvas.SetLeft(centrePanelContainer, (Size - roadNameMaxWidth) / 2);
            Canvas.SetTop(centrePanelContainer, (Size - roadNameMaxWidth) / 2);
            Canvas.SetZIndex(centrePanelContainer, 5);
            Children.Add(centrePanelContainer);

            var fill = intersectionBuilder.FillPath;

            var linesBuilder = intersectionBuilder.Lines;
            var rotatableLinesBuilder = stopLineBuilder.Lines;

            // Road fill and outline sit at ZIndex 1, below the lane strips (2) and stop lines (3).
            Panel.SetZIndex(fill, 1);
            linesBuilder.ForEach(l => { Canvas.SetZIndex(l, 1); });
            rotatableLinesBuilder.ForEach(l => { Canvas.SetZIndex(l, 3); });

            this.Children.Add(fill);
            linesBuilder.ForEach(l => { Children.Add(l); });

            foreach (var element in laneElements)
            {
                Panel.SetZIndex(element, 2);
                Children.Add(element);
            }

            rotatableLinesBuilder.ForEach(l => { Children.Add(l); });

            if (ShowRoadNames || ShowOrientations)
            {
                // Road names need a 20-unit margin on each side, so the canvas grows (240 for Size
                // 200). Non-Border children are shifted by a TranslateTransform. Borders are moved
                // through Canvas.Left and Top instead, because metering containers carry their
                // rotation in RenderTransform and replacing it would lose that rotation.
                this.Width = Size + roadNameHeight * 2;
                this.Height = Size + roadNameHeight * 2;

                Children.Cast<UIElement>().Where(e => !(e is Border)).ToList().ForEach(e => e.RenderTransform = new TranslateTransform(roadNameHeight, roadNameHeight));
                Children.Cast<UIElement>().Where(e => e is Border).ToList().ForEach(e => Canvas.SetLeft(e, Canvas.GetLeft(e) + roadNameHeight));
                Children.Cast<UIElement>().Where(e => e is Border).ToList().ForEach(e => Canvas.SetTop(e, Canvas.GetTop(e) + roadNameHeight));

                foreach (var leg in Site.Legs)
                {
                    // Names use the leg's own orientation, without LegRemap.
                    var legVectors = unitVectors[leg.Orientation];
                    // Puts the label in the middle of the margin band, (200+20)/2 = 110 from the
                    // centre; the extra 20 is added when it is placed.
                    var roadNamePosition = outerCentreSpace + (Size + roadNameHeight) / 2 * legVectors.Outwards;

                    // (o+7)%8 is the previous orientation, wrapping 0 to 7, and (o+1)%8 is the
                    // next. A neighbour 45° away narrows the label to 90; otherwise it may use
                    // 210.
                    var hasAdjacentLeg = leg.Site.Legs.Any(l => (int)l.Orientation == ((int)leg.Orientation + 7) % 8)
                        || leg.Site.Legs.Any(l => (int)l.Orientation == ((int)leg.Orientation + 1) % 8);

                    var roadNameText = new TextBlock
                    {
                        Width = hasAdjacentLeg ? 90 : 210,
                        TextAlignment = TextAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        Background = Brushes.Transparent,
                        FontSize = 12
                    };
                    // Measured before the text is bound. With a fixed Width, DesiredSize.Width
                    // equals that width, so the translation below centres the box by −45 or −105.
                    roadNameText.Measure(new System.Windows.Size(1000, 1000));

                    // ShowRoadNames takes precedence; orientation short names are shown only when
                    // names are off.
                    if (ShowRoadNames)
                        roadNameText.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("Name") { Source = leg });
                    else if (ShowOrientations)
                        roadNameText.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("OrientationShortName") { Source = leg });

                    var roadNameContainer = new Border
                    {
                        Child = roadNameText,
                        Height = roadNameHeight
                    };

                    var roadNameTransform = new TransformGroup();
                    roadNameTransform.Children.Add(new TranslateTransform(-(roadNameText.DesiredSize.Width / 2), -roadNameHeight / 2));

                    // Only road names are rotated to follow their leg; orientation labels stay
                    // horizontal. North and South legs keep angle 0.
                    if (ShowRoadNames)
                    {
                        var roadNameAngle = 0;
                        switch (leg.Orientation)
                        {
                            case enumSILegOrientations.NorthEast:
                            case enumSILegOrientations.SouthWest:
                                roadNameAngle = -45;
                                break;
                            case enumSILegOrientations.East:
                            case enumSILegOrientations.West:
                                roadNameAngle = -90;
                                break;
                            case enumSILegOrientations.SouthEast:
                            case enumSILegOrientations.NorthWest:
                                roadNameAngle = 45;
                                break;
                        }
                        roadNameTransform.Children.Add(new RotateTransform(roadNameAngle));
                    }

                    roadNameContainer.RenderTransform = roadNameTransform;
                    Canvas.SetLeft(roadNameContainer, roadNamePosition.X + roadNameHeight);
                    Canvas.SetTop(roadNameContainer, roadNamePosition.Y + roadNameHeight);
                    Children.Add(roadNameContainer);
                }
            }
            else
            {
                // Without a margin, restore the plain size and drop the translations from
                // non-Border children.
                this.Width = Size;
                this.Height = Size;

                foreach (var l in Children.Cast<UIElement>().Where(e => !(e is Border)).ToList())
                {
                    l.RenderTransform = null;
                }
            }
        }

        /// <summary>
        /// Called for RenderTransform changes on each metering container, through the
        /// DependencyPropertyDescriptor registration in Refresh.
        /// </summary>
        private void MeteringPathContainerRenderTransformChanged(object sender, EventArgs e)
        {
        }
    }
}
