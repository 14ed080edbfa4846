/*
 * Draws a schematic plan of an intersection or roundabout on a WPF canvas from a Site and its
 * legs. Most property-change callbacks lead to Refresh, which clears the canvas and rebuilds every
 * shape. One ShapeBuilder traces the shared road outline leg by leg, and separate builders draw
 * each approach and exit lane and the stop or give-way lines. Optional arrows, metering icons, a
 * roundabout island and a centre panel with icon and text are added on top. Colours are bound back
 * to this control's brush properties, so LineBrush, BorderBrush and IslandBrush recolour without a
 * rebuild. When road names or orientations are shown, the canvas grows and its contents shift to
 * make room for labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Drawing;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using Data = AlroVex.SI.Data;
using SiteExtension = AlroVex.SI.Graphics.Layout.Site.Extension;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Simple intersection site viewer.
    /// </summary>
    public class SimpleSite : Canvas
    {
        /// <summary>
        /// One converter instance is shared by all SimpleSite controls. Refresh calls it directly
        /// to turn the site type and subtype into the centre icon.
        /// </summary>
        static SitetypeToImageSourceConverter siteImageConverter = new SitetypeToImageSourceConverter();

        /// <summary>
        /// Assigns the public static DependencyProperty fields declared further down; the static
        /// constructor runs before any instance uses them. Defaults set here are LaneWidth 10, Size
        /// 200, ShowRoadNames false, ShowOrientations false, ShowSiteTypeIcon true and
        /// ShowVolumeBinIcon false. The brushes, Site, Text and ShowLegArrows get the type
        /// defaults.
        /// </summary>
        static SimpleSite()
        {
            // Register properties

            LaneWidthProperty = DependencyProperty.Register(
                "LaneWidth",
                typeof(double),
                typeof(SimpleSite),
                new PropertyMetadata(
                    10.0,
                    new PropertyChangedCallback(
                        (s, e) =>
                            ((SimpleSite)s).OnLaneWidthChanged(e)
            ))
            );

            // Size is the side of the square drawing area, before any label band is added. Every
            // position in Refresh is derived from it and from LaneWidth.
            SizeProperty = DependencyProperty.Register(
                "Size",
                typeof(double),
                typeof(SimpleSite),
                new PropertyMetadata(
                    200.0,
                    new PropertyChangedCallback(
                        (s, e) =>
                            ((SimpleSite)s).OnSizeChanged(e)
            ))
            );

            // LineBrush, BorderBrush and IslandBrush have no change callback. The shapes bind to
            // them, so a new brush shows without redrawing.
            LineBrushProperty = DependencyProperty.Register(
                "LineBrush",
                typeof(Brush),
                typeof(SimpleSite)
            );

            RoadBrushProperty = DependencyProperty.Register(
                "RoadBrush",
                typeof(Brush),
                typeof(SimpleSite),
                new PropertyMetadata(
                    new PropertyChangedCallback(
                        (s, e) =>
                            ((SimpleSite)s).OnRoadBrushChanged(e)
            ))
            );

            BorderBrushProperty = DependencyProperty.Register(
                "BorderBrush",
                typeof(Brush),
                typeof(SimpleSite)
            );

            IslandBrushProperty = DependencyProperty.Register(
                "IslandBrush",
                typeof(Brush),
                typeof(SimpleSite)
            );

            SiteProperty = DependencyProperty.Register(
                 "Site",
                 typeof(SI.Data.Site),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnSiteChanged(e)
             ))
             );

            // SiteVolumeBin shares the Site callback, so it redraws under the same non-null and
            // changed-value test.
            SiteVolumeBinProperty = DependencyProperty.Register(
                 "SiteVolumeBin",
                 typeof(SI.Data.SiteVolumeBin),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnSiteChanged(e)
             ))
             );

            TextProperty = DependencyProperty.Register(
                 "Text",
                 typeof(string),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnTextChanged(e)
             ))
             );

            RotationProperty = DependencyProperty.Register(
                 "Rotation",
                 typeof(int),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnRotationChanged(e)
             ))
             );

            ShowRoadNamesProperty = DependencyProperty.Register(
                 "ShowRoadNames",
                 typeof(bool),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     false,
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnShowRoadNamesChanged(e)
             ))
             );

            ShowOrientationsProperty = DependencyProperty.Register(
                 "ShowOrientations",
                 typeof(bool),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     false,
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnShowOrientationsChanged(e)
             ))
             );

            ShowLegArrowsProperty = DependencyProperty.Register(
                 "ShowLegArrows",
                 typeof(bool),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).OnShowLegArrowsChanged(e)
             ))
             );

            ShowSiteTypeIconProperty = DependencyProperty.Register(
                 "ShowSiteTypeIcon",
                 typeof(bool),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     true,
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).ShowSiteTypeIconChanged(e)
             ))
             );

            // Toggling the volume-bin icon reuses the site-type-icon handler, since both only need
            // a full Refresh.
            ShowVolumeBinIconProperty = DependencyProperty.Register(
                 "ShowVolumeBinIcon",
                 typeof(bool),
                 typeof(SimpleSite),
                 new PropertyMetadata(
                     false,
                     new PropertyChangedCallback(
                         (s, e) =>
                             ((SimpleSite)s).ShowSiteTypeIconChanged(e)
             ))
             );
        }

        /// <summary>
        /// Sets up an empty canvas of Size by Size. Nothing is drawn until a property callback
        /// triggers Refresh, which also replaces the rectangle added here.
        /// </summary>
        public SimpleSite() : base()
        {
            // Initialise
            this.Background = Brushes.Transparent;
            // Assigning locally here overrides the null registered default, so the roundabout
            // island is white unless a caller sets another brush.
            this.IslandBrush = Brushes.White;

            // Add a background rectangle
            var background = new System.Windows.Shapes.Rectangle() { Width = this.Size, Height = this.Size };
            // Binding rather than copying keeps the rectangle's fill in step with later changes to
            // Background.
            background.SetBinding(
                System.Windows.Shapes.Path.FillProperty,
                new System.Windows.Data.Binding("Background") { Source = this }
            );
            Canvas.SetLeft(background, 0);
            Canvas.SetTop(background, 0);
            System.Windows.Controls.Panel.SetZIndex(background, 0);
            Children.Add(background);

            // Gives the canvas an explicit size so layout reserves room for it. With the default
            // Size this is 200 by 200.
            this.Width = this.Size;
            this.Height = this.Size;
        }

        /// <summary>
        /// Sets LaneWidth after the default construction. Its change callback then runs Refresh
        /// with whatever Site is set at that point.
        /// </summary>
        public SimpleSite(double laneWidth) : this()
        {
            this.LaneWidth = laneWidth;
        }

        // Configurable dependency properties.

        public double LaneWidth
        {
            get { return (double)GetValue(LaneWidthProperty); }
            set { SetValue(LaneWidthProperty, value); }
        }

        /// <summary>
        /// A new lane width changes every derived radius and offset, so the whole drawing is
        /// rebuilt.
        /// </summary>
        private void OnLaneWidthChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public double Size
        {
            get { return (double)GetValue(SizeProperty); }
            set { SetValue(SizeProperty, value); }
        }

        private void OnSizeChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public Brush LineBrush
        {
            get { return (Brush)GetValue(LineBrushProperty); }
            set { SetValue(LineBrushProperty, value); }
        }

        public Brush RoadBrush
        {
            get { return (Brush)GetValue(RoadBrushProperty); }
            set { SetValue(RoadBrushProperty, value); }
        }

        private void OnRoadBrushChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public Brush BorderBrush
        {
            get { return (Brush)GetValue(BorderBrushProperty); }
            set { SetValue(BorderBrushProperty, value); }
        }

        public Brush IslandBrush
        {
            get { return (Brush)GetValue(IslandBrushProperty); }
            set { SetValue(IslandBrushProperty, value); }
        }

        public SI.Data.Site Site
        {
            get { return (SI.Data.Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        public SI.Data.SiteVolumeBin SiteVolumeBin
        {
            get { return (SI.Data.SiteVolumeBin)GetValue(SiteVolumeBinProperty); }
            set { SetValue(SiteVolumeBinProperty, value); }
        }

        /// <summary>
        /// Redraws only when the new value is non-null and is a different object. Clearing Site to
        /// null therefore leaves the last drawing in place.
        /// </summary>
        private void OnSiteChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && e.OldValue != e.NewValue)
                this.Refresh();
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Null is mapped to an empty string before comparing, so the two are treated alike when
        /// deciding whether to redraw.
        /// </summary>
        private void OnTextChanged(DependencyPropertyChangedEventArgs e)
        {
            if ((e.OldValue ?? "") != (e.NewValue ?? ""))
                this.Refresh();
        }

        /// <summary>
        /// Site rotation in intervals of 45 degrees.
        /// </summary>
        public int Rotation
        {
            get { return 0; }
            set { SetValue(RotationProperty, value); }
        }

        private void OnRotationChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public bool ShowRoadNames
        {
            get { return (bool)GetValue(ShowRoadNamesProperty); }
            set { SetValue(ShowRoadNamesProperty, value); }
        }

        private void OnShowRoadNamesChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public bool ShowOrientations
        {
            get { return (bool)GetValue(ShowOrientationsProperty); }
            set { SetValue(ShowOrientationsProperty, value); }
        }

        private void OnShowOrientationsChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public bool ShowLegArrows
        {
            get { return (bool)GetValue(ShowLegArrowsProperty); }
            set { SetValue(ShowLegArrowsProperty, value); }
        }

        private void OnShowLegArrowsChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public bool ShowSiteTypeIcon
        {
            get { return (bool)GetValue(ShowSiteTypeIconProperty); }
            set { SetValue(ShowSiteTypeIconProperty, value); }
        }

        private void ShowSiteTypeIconChanged(DependencyPropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        public bool ShowVolumeBinIcon
        {
            get { return (bool)GetValue(ShowVolumeBinIconProperty); }
            set { SetValue(ShowVolumeBinIconProperty, value); }
        }

        // Layout

        private StackPanel centrePanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Wraps centrePanel and is sized and placed in Refresh as a square over the middle of the
        /// junction. Because it is a Border, the label-band shift moves it through Canvas.Left and
        /// Top rather than a render transform.
        /// </summary>
        private Border centrePanelContainer = new Border();

        /// <summary>
        /// These are assigned in the static constructor rather than at declaration.
        /// </summary>
        public static DependencyProperty LaneWidthProperty;
        public static DependencyProperty SizeProperty;
        public static DependencyProperty LineBrushProperty;
        public static DependencyProperty RoadBrushProperty;
        public static DependencyProperty BorderBrushProperty;
        public static DependencyProperty IslandBrushProperty;
        public static DependencyProperty SiteProperty;
        public static DependencyProperty SiteVolumeBinProperty;
        public static DependencyProperty TextProperty;
        public static DependencyProperty RotationProperty;
        public static DependencyProperty ShowRoadNamesProperty;
        public static DependencyProperty ShowOrientationsProperty;
        public static DependencyProperty ShowLegArrowsProperty;
        public static DependencyProperty ShowSiteTypeIconProperty;
        public static DependencyProperty ShowVolumeBinIconProperty;

        #region Constant stop line setback distance (needed for drawing)
        /// <summary>
        /// Distance outward from a leg's start point at which lane shapes and stop or give-way
        /// lines begin. It leaves a gap of 3 units between the junction body and the line.
        /// </summary>
        public const double STOPLINE_SETBACK = 3;
        #endregion


        /// <summary>
        /// Rebuilds the whole drawing from the current property values. Children are cleared first,
        /// then shapes are added with explicit Z indexes: background 0, road outline 1, lane
        /// rectangles 2, stop lines and island 3, centre panel and icon 4, arrows 10000. It returns
        /// after drawing only the bordered background when Site is null or has no legs.
        /// </summary>
        internal void Refresh()
        {
            // Initialise

            this.Children.Clear();
            // centrePanel and its container are fields reused across refreshes, so their old
            // children must be removed before new ones are added.
            this.centrePanel.Children.Clear();
            this.centrePanelContainer.Child = this.centrePanel;

            // Add background rectangle so that the canvas resizes correctly, add border
            var background = new System.Windows.Shapes.Rectangle()
            {
                Width = this.Size,
                Height = this.Size,
                Stroke = Brushes.LightGray,
                StrokeThickness = .5
            };
            // The Stroke set in the initialiser is replaced by this binding, so the border follows
            // BorderBrush.
            background.SetBinding(
                System.Windows.Shapes.Path.StrokeProperty,
                new System.Windows.Data.Binding("BorderBrush") { Source = this }
            );
            Canvas.SetLeft(background, 0);
            Canvas.SetTop(background, 0);
            System.Windows.Controls.Panel.SetZIndex(background, 0);
            Children.Add(background);
            // The fill is bound after the rectangle is already a child. Later, the roundabout
            // island copies this fill before its own IslandBrush binding applies.
            background.SetBinding(
                System.Windows.Shapes.Path.FillProperty,
                new System.Windows.Data.Binding("Background") { Source = this }
            );

            // Depth of the label band added on each side when names or orientations are shown.
            // With Size 200 the canvas becomes 240 by 240.
            double roadNameHeight = 20;

            // The background is added before these early returns, so an empty site still shows a
            // bordered square.
            if (this.Site == null)
                return;

            if (this.Site.Legs.Count() == 0)
                return;

            // Unit vectors for every leg orientation
            var legDirections = new Dictionary<enumSILegOrientations, UnitVectorSet>();
            // Builds direction vectors for all eight orientations, spaced 45 degrees apart,
            // whether or not a leg uses them. The drive-on-left flag is passed in so the approach
            // and exit sides can follow the driving side.
            for (int i = 0; i < 8; i++)
            {
                var legOrientation = (enumSILegOrientations)i;
                legDirections[legOrientation] = new UnitVectorSet(SiteExtension.Angle(legOrientation), this.Site.Driveonleft);
            }

            // Define all the shapes

            // First the island
            const double halfLegAngle = Math.PI / 8; // half of the 45 degree angle between neighbouring legs
            // Distance from the centre to where each leg starts, chosen so that a point LaneWidth
            // to either side lies on the bisector between neighbouring 45-degree legs. With
            // LaneWidth 10 this is 10 / tan(22.5°) ≈ 24.14.
            double circleRadius = 1 / Math.Tan(halfLegAngle) * this.LaneWidth;
            // Distance from the centre to a leg's side corners, so the roundabout arcs pass
            // exactly through them. For LaneWidth 10 this is √(24.14² + 10²) ≈ 26.13.
            double centreRadius = Math.Sqrt(Math.Pow(circleRadius, 2) + Math.Pow(this.LaneWidth, 2));
            // Despite the name, this is used as the length of each lane rectangle, from the leg
            // start to the canvas edge. For Size 200 and LaneWidth 10 it is 100 − 24.14 ≈ 75.86.
            var centreX = this.Size / 2 - circleRadius;
            // The island is one lane width inside the leg start radius. For LaneWidth 10 it is
            // (24.14 − 10) × 2 ≈ 28.28 across.
            var islandZoneDiameter = (circleRadius - this.LaneWidth) * 2;

            // Centre of the Size by Size square. Every leg position is an offset from this point.
            Point centre = new Point(this.Size / 2, this.Size / 2);

            // Add building blocks

            var orderedLegs = this.Site.Legs.OrderBy(l => SI.Data.Site.LegRemap(l.Orientation, this.Rotation * 45));
            // Legs are drawn in remapped orientation order, and tracing starts from the last one.
            // This makes the first connection in the loop run from the last leg to the first and
            // close the outline.
            var lastLeg = orderedLegs.Last();
            var previousOrientation = SI.Data.Site.LegRemap(lastLeg.Orientation, this.Rotation * 45);
            var previousDirections = legDirections[previousOrientation];
            var lastLegStartPoint = centre + previousDirections.Outwards * circleRadius;
            var previousStartPoint = lastLegStartPoint + previousDirections.CounterClockwise * this.LaneWidth;
            bool previousNoApproach = lastLeg.NumApproachLanes == 0;
            bool previousNoExit = lastLeg.NumExitLanes == 0;

            ShapeBuilder roadBuilder;
            // The counterclockwise side of the previous leg is open unless it lacks exit lanes on
            // a drive-on-left site or approach lanes on a drive-on-right site. When open, the
            // outline starts at that side's inner corner; otherwise it starts at the leg start
            // point on the centre line.
            if (!(this.Site.Driveonleft && previousNoExit) && !(!this.Site.Driveonleft && previousNoApproach))
                roadBuilder = new ShapeBuilder(this, previousStartPoint, RoadBrush, new LineStyle("", this.LineBrush, 1.0), "intersectionBuilder");
            else
                roadBuilder = new ShapeBuilder(this, lastLegStartPoint, RoadBrush, new LineStyle("", this.LineBrush, 1.0), "intersectionBuilder");

            // Fill and stroke are bound after construction, so later RoadBrush or LineBrush
            // changes reach the outline without a rebuild.
            System.Windows.Data.BindingOperations.SetBinding(
                roadBuilder,
                ShapeBuilder.FillProperty,
                new System.Windows.Data.Binding("RoadBrush") { Source = this }
            );

            System.Windows.Data.BindingOperations.SetBinding(
                roadBuilder,
                ShapeBuilder.StrokeProperty,
                new System.Windows.Data.Binding("LineBrush") { Source = this }
            );

            // Draw stop lines on top - these are draws last so the stopLineBuilder doesn't need to record all points visited by the roadBuilder
            var stopLineBuilder = new ShapeBuilder(this, default(Point), Brushes.Transparent, new LineStyle("", this.LineBrush, 2), "stopLineBuilder");
            System.Windows.Data.BindingOperations.SetBinding(
                stopLineBuilder,
                ShapeBuilder.StrokeProperty,
                new System.Windows.Data.Binding("LineBrush") { Source = this }
            );

            // Do road builder
            var roadContainers = new List<UIElement>();

            // For each leg, the outline first connects from the previous leg to this leg's
            // clockwise side, then crosses to its counterclockwise side. The leg's approach and
            // exit lane rectangles, arrows and metering icon are added separately into
            // roadContainers or Children.
            foreach (var leg in orderedLegs)
            {
                // Legs with zero approach or zero exit lanes are drawn as one-sided roads, with
                // that half left out.
                bool noApproach = leg.NumApproachLanes == 0;
                bool noExit = leg.NumExitLanes == 0;
                var orientation = SI.Data.Site.LegRemap(leg.Orientation, this.Rotation * 45);
                var directions = legDirections[orientation];
                var legStart = centre + directions.Outwards * circleRadius;
                var clockwiseInner = legStart + directions.Clockwise * this.LaneWidth;
                // A closed corner means this leg's clockwise side has no road: no approach lanes
                // when driving on the left, or no exit lanes when driving on the right. The
                // outline then turns at the leg start instead of the clockwise corner.
                bool closedCorner = (this.Site.Driveonleft && noApproach) || (!this.Site.Driveonleft && noExit);

                // Connect the previous leg to this one
                if (this.Site.IsRoundaboutVariant)
                {
                    // On roundabout variants, neighbouring legs are joined by a counterclockwise
                    // arc of radius centreRadius around the centre, ending at this leg's clockwise
                    // corner.
                    roadBuilder.AddArcSegment(centre, centreRadius, false, SweepDirection.Counterclockwise, clockwiseInner, true, true);

                    // With a closed corner, the arc continues past the clockwise corner to the
                    // stop line setback point on the centre line, so the ring meets the single
                    // remaining lane there.
                    if (closedCorner)
                        roadBuilder.AddArcSegment(centre, centreRadius, false, SweepDirection.Counterclockwise, legStart + STOPLINE_SETBACK * directions.Outwards, true, true);
                }
                else
                {
                    // When MovementTurn reports more than 1 between the previous leg and this one,
                    // the gap is bridged with a short inward line and a Bezier curve. Otherwise
                    // the previous leg's edge runs straight to this leg's clockwise corner.
                    if (SiteExtension.MovementTurn(previousOrientation, orientation) > 1)
                    {
                        // The inward step of LaneWidth/√2, about 7.07 for LaneWidth 10, is taken
                        // only when the previous leg's counterclockwise side is open, matching the
                        // start point chosen before the loop.
                        if (!(this.Site.Driveonleft && previousNoExit) && !(!this.Site.Driveonleft && previousNoApproach))
                            roadBuilder.AddLine(previousStartPoint + this.LaneWidth / Math.Sqrt(2) * previousDirections.Inwards, true, true);

                        // The Bezier leaves along the previous leg's inward direction and arrives
                        // along this leg's outward direction, giving a rounded corner between
                        // non-adjacent legs.
                        double startAngle = AngleVectorExtensions.ToAngleVector(previousDirections.Inwards).Angle;
                        double endAngle = AngleVectorExtensions.ToAngleVector(directions.Outwards).Angle;

                        // With a closed corner the curve ends on the leg's centre line. Otherwise
                        // it ends one diagonal step inside the clockwise corner.
                        if (closedCorner)
                            roadBuilder.AddBezierSegment(startAngle, legStart, endAngle, true, true, null);
                        else
                            roadBuilder.AddBezierSegment(startAngle, clockwiseInner + this.LaneWidth / Math.Sqrt(2) * directions.Inwards, endAngle, true, true, null);
                    }

                    // Closes the open corner by a straight line to the clockwise corner. A closed
                    // corner is already at the leg start.
                    if (!closedCorner)
                        roadBuilder.AddLine(clockwiseInner, true, true);
                }

                var counterClockwiseInner = legStart + directions.CounterClockwise * this.LaneWidth;
                // Crosses the leg mouth to the centre line. The first flag is the closed-corner
                // flag, so this segment is flagged only when the clockwise side is absent.
                roadBuilder.AddLine(legStart, closedCorner, true);

                // Extends across to the counterclockwise corner only when that side carries lanes,
                // using the same driving-side test that chose the outline's start point.
                if (!(this.Site.Driveonleft && noExit) && !(!this.Site.Driveonleft && noApproach))
                    roadBuilder.AddLine(counterClockwiseInner, false, true);

                // On roundabouts whose counterclockwise side is absent, the outline also reaches
                // out to the stop line setback, mirroring the closed-corner arc on the clockwise
                // side.
                if (this.Site.IsRoundaboutVariant && ((this.Site.Driveonleft && noExit) || (!this.Site.Driveonleft && noApproach)))
                    roadBuilder.AddLine(legStart + STOPLINE_SETBACK * directions.Outwards, false, true);

                // Everything in this block concerns the approach side: the control line, the lane
                // rectangle, the inbound arrow and the metering icon.
                if (!noApproach)
                {
                    // Stop or give way line
                    var approachControl = (enumSIApproachControl)leg.Approach_control;
                    bool giveWay;
                    // Give-way, yield and merge give a dashed line, while stop and signals give a
                    // solid one. Roundabout control and any other value are dashed only on
                    // roundabout variants.
                    switch (approachControl)
                    {
                        case enumSIApproachControl.GiveWay:
                        case enumSIApproachControl.Yield:
                        case enumSIApproachControl.Merge:
                            giveWay = true;
                            break;
                        case enumSIApproachControl.Stop:
                        case enumSIApproachControl.Signals:
                            giveWay = false;
                            break;
                        case enumSIApproachControl.Roundabout:
                        default:
                            giveWay = this.Site.IsRoundaboutVariant;
                            break;
                    }

                    // The style name combines the leg orientation and the line type, so each leg's
                    // line is kept as its own styled run in the stop line builder.
                    if (giveWay)
                        stopLineBuilder.StartNewLineStyle(new LineStyle("", stopLineBuilder.Stroke, 2, new DoubleCollection() { 3, 3 }), leg.Orientation.ToString() + " Give Way Line");
                    else
                        stopLineBuilder.StartNewLineStyle(new LineStyle("", stopLineBuilder.Stroke, 2), leg.Orientation.ToString() + " Stop Line");

                    // The line is skipped when any approach lane has Control_type 4.
                    if (leg.ApproachLanes.All(l => l.Control_type != 4))
                    {
                        stopLineBuilder.AddLine(legStart + STOPLINE_SETBACK * directions.Outwards, false, true);
                        // The line spans one lane width on the approach side at the setback. Its
                        // first flag is false for Continuous control, so that leg gets no visible
                        // line stroke.
                        stopLineBuilder.AddLine(legStart + STOPLINE_SETBACK * directions.Outwards + directions.TowardsApproach * this.LaneWidth, approachControl != enumSIApproachControl.Continuous, true);
                    }

                    // Approach lane
                    var laneBuilder = new ShapeBuilder(this, legStart + STOPLINE_SETBACK * directions.Outwards, RoadBrush, new LineStyle("", this.LineBrush, 1.0), "laneBuilder");
                    System.Windows.Data.BindingOperations.SetBinding(
                        laneBuilder,
                        ShapeBuilder.FillProperty,
                        new System.Windows.Data.Binding("RoadBrush") { Source = this }
                    );
                    System.Windows.Data.BindingOperations.SetBinding(
                        laneBuilder,
                        ShapeBuilder.StrokeProperty,
                        new System.Windows.Data.Binding("LineBrush") { Source = this }
                    );
                    // Traces a closed rectangle LaneWidth wide and centreX long, starting at the
                    // setback. The long edges are flagged true and the ends false. The final edge
                    // along the centre line is flagged only when there is no exit lane beside it.
                    laneBuilder.AddLine(legStart + centreX * directions.Outwards, true, true);
                    laneBuilder.AddLine(legStart + centreX * directions.Outwards + this.LaneWidth * directions.TowardsApproach, false, true);
                    laneBuilder.AddLine(legStart + this.LaneWidth * directions.TowardsApproach, true, true);
                    laneBuilder.AddLine(legStart, false, true);
                    laneBuilder.AddLine(legStart + STOPLINE_SETBACK * directions.Outwards, noExit, true);
                    // The lane shapes go into roadContainers instead of Children, so they can be
                    // added later above the road outline at Z index 2.
                    roadContainers.Add(laneBuilder.FillPath);
                    roadContainers.AddRange(laneBuilder.Lines.Cast<UIElement>());

                    // The approach arrow runs from 0.6 to 0.25 of the lane length, pointing toward
                    // the junction. With the defaults that is from about 45.5 to 19.0 units beyond
                    // the leg start, centred in the lane.
                    if (this.ShowLegArrows)
                    {
                        var arrowStart = legStart + centreX * 0.6 * directions.Outwards + directions.TowardsApproach * (this.LaneWidth / 2);
                        var arrowEnd = legStart + centreX * 0.25 * directions.Outwards + directions.TowardsApproach * (this.LaneWidth / 2);
                        // Head angles are turned by −45° for each orientation step, and StartAngle
                        // and EndAngle here are swapped relative to the exit arrow.
                        var approachArrow = new ArrowLine()
                        {
                            StrokeThickness = 2,
                            HeadWidth = 3,
                            HeadHeight = 2,
                            FillHead = true,
                            X1 = arrowStart.X,
                            Y1 = arrowStart.Y,
                            X2 = arrowEnd.X,
                            Y2 = arrowEnd.Y,
                            StartAngle = (int)orientation * -45,
                            EndAngle = 180 + (int)orientation * -45
                        };
                        // A very high Z index keeps arrows above every road, lane and line shape.
                        System.Windows.Controls.Panel.SetZIndex(approachArrow, 10000);
                        System.Windows.Data.BindingOperations.SetBinding(
                            approachArrow,
                            Shape.FillProperty,
                            new System.Windows.Data.Binding("LineBrush") { Source = this }
                        );
                        System.Windows.Data.BindingOperations.SetBinding(
                            approachArrow,
                            Shape.StrokeProperty,
                            new System.Windows.Data.Binding("LineBrush") { Source = this }
                        );
                        Children.Add(approachArrow);
                    }

                    // Metering signal or detector
                    if (leg.Site.IsRoundaboutMetered)
                    {
                        // A signal icon is used when the leg is metered. A detector icon is used
                        // only when the leg is not metered but is controlling. Otherwise nothing
                        // is drawn.
                        Path meteringPath = null;

                        // Icons are resource paths looked up on the main window and cloned, so
                        // each leg gets its own instance. A missing resource leaves meteringPath
                        // null and skips the icon.
                        if (leg.LegRoundabout.Is_metered)
                            meteringPath = VisualExtensions.Clone((Path)Application.Current.MainWindow.TryFindResource("pathMeteringSignal"));
                        else if (leg.LegRoundabout.Is_controlling)
                            meteringPath = VisualExtensions.Clone((Path)Application.Current.MainWindow.TryFindResource("pathMeteringDetector"));

                        if (meteringPath != null)
                        {
                            // The 25 by 25 container is shifted by −12.5 in both axes so its
                            // Canvas position marks its centre. It is then turned by −45° per
                            // orientation step to line up with the leg.
                            var meteringContainer = new Border()
                            {
                                Width = 25,
                                Height = 25,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                HorizontalAlignment = HorizontalAlignment.Center
                            };
                            meteringContainer.RenderTransform = new TransformGroup()
                            {
                                Children = new TransformCollection()
                                {
                                    new TranslateTransform(-12.5, -12.5),
                                    new RotateTransform((int)orientation * -45)
                                }
                            };
                            meteringContainer.Child = new Viewbox() { Width = 25, Height = 25 };
                            meteringContainer.Child = meteringPath;
                            System.ComponentModel.DependencyPropertyDescriptor
                                .FromProperty(UIElement.RenderTransformProperty, typeof(Border))
                                .AddValueChanged(meteringContainer, MeteringPathContainerRenderTransformChanged);

                            // Places the icon at the outer end of the lane, beside the approach
                            // lane with a 2-unit gap past its half width of 12.5. It is also
                            // pulled 12.5 toward the junction.
                            var meteringPos = legStart + centreX * directions.Outwards + (this.LaneWidth + 12.5 + 2) * directions.TowardsApproach + 12.5 * directions.Inwards;
                            Canvas.SetLeft(meteringContainer, meteringPos.X);
                            Canvas.SetTop(meteringContainer, meteringPos.Y);
                            Children.Add(meteringContainer);
                        }
                    }
                }

                // Exit lane rectangle, mirrored to the exit side with TowardsExit. The final edge
                // is flagged only when there is no approach lane beside it.
                if (!noExit)
                {
                    // Exit lane
                    var exitLaneBuilder = new ShapeBuilder(this, legStart + STOPLINE_SETBACK * directions.Outwards, RoadBrush, new LineStyle("", this.LineBrush, 1.0), "exitLaneBuilder");
                    System.Windows.Data.BindingOperations.SetBinding(
                        exitLaneBuilder,
                        ShapeBuilder.FillProperty,
                        new System.Windows.Data.Binding("RoadBrush") { Source = this }
                    );
                    System.Windows.Data.BindingOperations.SetBinding(
                        exitLaneBuilder,
                        ShapeBuilder.StrokeProperty,
                        new System.Windows.Data.Binding("LineBrush") { Source = this }
                    );
                    exitLaneBuilder.AddLine(legStart + centreX * directions.Outwards, true, true);
                    exitLaneBuilder.AddLine(legStart + centreX * directions.Outwards + this.LaneWidth * directions.TowardsExit, false, true);
                    exitLaneBuilder.AddLine(legStart + this.LaneWidth * directions.TowardsExit, true, true);
                    exitLaneBuilder.AddLine(legStart, false, true);
                    exitLaneBuilder.AddLine(legStart + STOPLINE_SETBACK * directions.Outwards, noApproach, true);
                    roadContainers.Add(exitLaneBuilder.FillPath);
                    roadContainers.AddRange(exitLaneBuilder.Lines.Cast<UIElement>());

                    if (this.ShowLegArrows)
                    {
                        // The exit arrow runs from 0.25 to 0.6 of the lane length, pointing away
                        // from the junction, and its head angles are reversed compared with the
                        // approach arrow.
                        var arrowStart = legStart + centreX * 0.25 * directions.Outwards + directions.TowardsExit * (this.LaneWidth / 2);
                        var arrowEnd = legStart + centreX * 0.6 * directions.Outwards + directions.TowardsExit * (this.LaneWidth / 2);
                        var exitArrow = new ArrowLine()
                        {
                            StrokeThickness = 2,
                            HeadWidth = 3,
                            HeadHeight = 2,
                            FillHead = true,
                            X1 = arrowStart.X,
                            Y1 = arrowStart.Y,
                            X2 = arrowEnd.X,
                            Y2 = arrowEnd.Y,
                            StartAngle = 180 + (int)orientation * -45,
                            EndAngle = (int)orientation * -45
                        };
                        System.Windows.Controls.Panel.SetZIndex(exitArrow, 10000);
                        System.Windows.Data.BindingOperations.SetBinding(
                            exitArrow,
                            Shape.FillProperty,
                            new System.Windows.Data.Binding("LineBrush") { Source = this }
                        );
                        System.Windows.Data.BindingOperations.SetBinding(
                            exitArrow,
                            Shape.StrokeProperty,
                            new System.Windows.Data.Binding("LineBrush") { Source = this }
                        );
                        Children.Add(exitArrow);
                    }
                }

                // Carries this leg's state forward so the next iteration can connect from this
                // leg's counterclockwise side.
                previousNoApproach = noApproach;
                previousNoExit = noExit;
                previousDirections = directions;
                previousOrientation = orientation;
                // Recomputes the counterclockwise corner, LaneWidth from the leg start, matching
                // how the corner was derived for the last leg before the loop.
                previousStartPoint = centre + previousDirections.Outwards * circleRadius + previousDirections.CounterClockwise * this.LaneWidth;
            }

            // The island is drawn only on roundabout variants, centred with its diameter of 2 ×
            // (circleRadius − LaneWidth).
            if (this.Site.IsRoundaboutVariant)
            {
                var centreZone = new Ellipse()
                {
                    Width = islandZoneDiameter,
                    Height = islandZoneDiameter,
                    StrokeThickness = 1,
                    Fill = background.Fill
                };

                centreZone.SetBinding(
                    Path.StrokeProperty,
                    new System.Windows.Data.Binding("LineBrush") { Source = this }
                );

                centreZone.SetBinding(
                    Path.FillProperty,
                    new System.Windows.Data.Binding("IslandBrush") { Source = this }
                );

                // With the defaults the island's top-left corner is (200 − 28.28) / 2 ≈ 85.86 in
                // both axes.
                var centreZonePos = (this.Size - islandZoneDiameter) / 2;
                Canvas.SetLeft(centreZone, centreZonePos);
                Canvas.SetTop(centreZone, centreZonePos);
                Canvas.SetZIndex(centreZone, 3);
                Children.Add(centreZone);
            }

            // Site type icon
            if (this.ShowSiteTypeIcon)
            {
                // The icon is LaneWidth square, and the converter receives the type and subtype
                // together as a value array.
                var siteImage = new Image() { Width = this.LaneWidth, Height = this.LaneWidth };
                var siteTypes = new object[] { this.Site.Sitetype, this.Site.Sitesubtype };
                // The converter parameter is 0 when ShowVolumeBinIcon is set and null otherwise,
                // so the two flags together select which image the converter returns.
                siteImage.Source = this.ShowVolumeBinIcon
                    ? siteImageConverter.Convert(siteTypes, typeof(ImageSource), 0, System.Globalization.CultureInfo.CurrentCulture) as ImageSource
                    : siteImageConverter.Convert(siteTypes, typeof(ImageSource), null, System.Globalization.CultureInfo.CurrentCulture) as ImageSource;
                System.Windows.Controls.Panel.SetZIndex(siteImage, 4);

                this.centrePanel.Children.Add(siteImage);
            }

            // Centre text
            var centreDiameter = this.Site.IsRoundaboutVariant ? islandZoneDiameter : circleRadius * 2;

            // The centre area is the island on roundabouts and the full leg-start circle
            // otherwise, 2 × 24.14 ≈ 48.28 for LaneWidth 10. Longer text is cut with an ellipsis
            // at that width, and empty or null text collapses the block.
            var centreText = new TextBlock()
            {
                Text = Text,
                FontFamily = new FontFamily("Verdana"),
                FontWeight = FontWeight.FromOpenTypeWeight(600),
                FontSize = 12,
                MaxWidth = centreDiameter,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                Background = Brushes.White,
                Padding = new Thickness(0),
                Visibility = string.IsNullOrEmpty(Text) ? Visibility.Collapsed : Visibility.Visible,
                VerticalAlignment = VerticalAlignment.Center
            };
            centreText.SetBinding(
                TextBlock.ForegroundProperty,
                new System.Windows.Data.Binding("LineBrush") { Source = this }
            );
            this.centrePanel.Children.Add(centreText);

            this.centrePanelContainer.Width = centreDiameter;
            this.centrePanelContainer.Height = centreDiameter;
            Canvas.SetLeft(this.centrePanelContainer, (this.Size - centreDiameter) / 2);
            Canvas.SetTop(this.centrePanelContainer, (this.Size - centreDiameter) / 2);
            System.Windows.Controls.Panel.SetZIndex(this.centrePanelContainer, 4);
            Children.Add(this.centrePanelContainer);

            // Add the road shapes
            var roadFill = roadBuilder.FillPath;
            // The outline and stop lines are added only after every leg has been traced, because
            // the builders keep adding segments throughout the loop.
            var roadLines = roadBuilder.Lines;
            var stopLines = stopLineBuilder.Lines;
            System.Windows.Controls.Panel.SetZIndex(roadFill, 1);
            roadLines.ToList().ForEach(l => System.Windows.Controls.Panel.SetZIndex(l, 1));
            stopLines.ToList().ForEach(l => System.Windows.Controls.Panel.SetZIndex(l, 3));
            Children.Add(roadFill);
            roadLines.ToList().ForEach(l => Children.Add(l));

            foreach (var roadContainer in roadContainers)
            {
                System.Windows.Controls.Panel.SetZIndex(roadContainer, 2);
                Children.Add(roadContainer);
            }

            stopLines.ToList().ForEach(l => Children.Add(l));

            // The label band is made by enlarging the canvas by roadNameHeight on each side and
            // shifting all existing content by that amount.
            if (this.ShowRoadNames || this.ShowOrientations)
            {
                this.Width = this.Size + 2 * roadNameHeight;
                this.Height = this.Size + 2 * roadNameHeight;

                // Non-Border children are shifted with a render transform. Borders, which are the
                // centre panel and metering containers, are moved through Canvas.Left and Top
                // instead, so their own render transforms, such as the metering rotation, are
                // kept.
                Children.Cast<UIElement>().Where(e => !(e is Border)).ToList().ForEach(e => e.RenderTransform = new TranslateTransform(roadNameHeight, roadNameHeight));
                Children.Cast<UIElement>().Where(e => e is Border).ToList().ForEach(e => Canvas.SetLeft(e, Canvas.GetLeft(e) + roadNameHeight));
                Children.Cast<UIElement>().Where(e => e is Border).ToList().ForEach(e => Canvas.SetTop(e, Canvas.GetTop(e) + roadNameHeight));

                // Labels are added after the shift, so each position below adds roadNameHeight
                // itself.
                foreach (var leg in Site.Legs)
                {
                    // Directions here come straight from the leg's orientation, while the road
                    // drawing uses orientations passed through LegRemap.
                    var unitVectors = legDirections[leg.Orientation];

                    // Labels sit halfway across the band. For a straight leg with Size 200 that is
                    // 110 units from the centre, 10 past the square's edge.
                    var pos = centre + (this.Size + roadNameHeight) / 2 * unitVectors.Outwards;

                    // Narrow labels where a neighbouring leg could overlap
                    bool hasAdjacentLeg = leg.Site.Legs.Any(l => (int)l.Orientation == ((int)leg.Orientation + 7) % 8)
                        || leg.Site.Legs.Any(l => (int)l.Orientation == ((int)leg.Orientation + 1) % 8);

                    // Road name or orientation name
                    var orientation = new TextBlock() { Width = hasAdjacentLeg ? 90 : 210, TextAlignment = TextAlignment.Center, VerticalAlignment = VerticalAlignment.Center, Background = Brushes.Transparent, FontSize = 12 };
                    // Width is set explicitly, so DesiredSize.Width comes out as 90 or 210 and is
                    // known before any text is bound. Labels beside an orientation one step either
                    // way (mod 8) get the narrow width.
                    orientation.Measure(new Size(1000, 1000));

                    if (this.ShowRoadNames)
                    {
                        orientation.SetBinding(
                            TextBlock.TextProperty,
                            new System.Windows.Data.Binding("Name") { Source = leg }
                        );
                    }
                    else if (this.ShowOrientations)
                    {
                        orientation.SetBinding(
                            TextBlock.TextProperty,
                            new System.Windows.Data.Binding("OrientationShortName") { Source = leg }
                        );
                    }

                    // Road names take precedence when both flags are set; otherwise the
                    // orientation short name is shown.
                    var nameContainer = new Border() { Child = orientation, Height = roadNameHeight };

                    var transforms = new TransformGroup();
                    // Centres the label on its position before any rotation, using the measured
                    // width and the band height.
                    transforms.Children.Add(new TranslateTransform(-orientation.DesiredSize.Width / 2, -roadNameHeight / 2));

                    if (this.ShowRoadNames)
                    {
                        // Only road names are rotated to run along their road. North and South
                        // stay level, East and West turn −90°, NorthEast and SouthWest −45°, and
                        // SouthEast and NorthWest 45°.
                        int angle = 0;

                        switch (leg.Orientation)
                        {
                            case enumSILegOrientations.NorthEast:
                            case enumSILegOrientations.SouthWest:
                                angle = -45;
                                break;
                            case enumSILegOrientations.East:
                            case enumSILegOrientations.West:
                                angle = -90;
                                break;
                            case enumSILegOrientations.SouthEast:
                            case enumSILegOrientations.NorthWest:
                                angle = 45;
                                break;
                        }

                        transforms.Children.Add(new RotateTransform(angle));
                    }

                    nameContainer.RenderTransform = transforms;
                    // Adds roadNameHeight because this Border was created after the earlier shift.
                    Canvas.SetLeft(nameContainer, pos.X + roadNameHeight);
                    Canvas.SetTop(nameContainer, pos.Y + roadNameHeight);
                    Children.Add(nameContainer);
                }
            }
            else
            {
                // Without labels the canvas returns to Size by Size, and any render transforms on
                // non-Border children are cleared.
                this.Width = this.Size;
                this.Height = this.Size;

                Children.Cast<UIElement>().Where(e => !(e is Border)).ToList().ForEach(e => e.RenderTransform = null);
            }
        }

        private void MeteringPathContainerRenderTransformChanged(object sender, EventArgs e)
        {
        }
    }
}
