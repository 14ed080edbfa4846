using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Graphics.Layout.Coordinates;

namespace AlroVex.SI.Graphics.Layout.Network
{
    /// <summary>
    /// A line from (X1, Y1) to (X2, Y2) with an arrow head at its end. With StartAngle and
    /// EndAngle set it curves, leaving its start along StartAngle and arriving at its end against
    /// EndAngle: each is the direction out of its end, as a leg points out of its site.
    /// </summary>
    public class ArrowLine : Shape, INotifyPropertyChanged
    {
        public static readonly DependencyProperty X1Property = Register(nameof(X1), 0.0);
        public static readonly DependencyProperty Y1Property = Register(nameof(Y1), 0.0);
        public static readonly DependencyProperty X2Property = Register(nameof(X2), 0.0);
        public static readonly DependencyProperty Y2Property = Register(nameof(Y2), 0.0);
        public static readonly DependencyProperty StartAngleProperty = Register(nameof(StartAngle), double.NaN);
        public static readonly DependencyProperty EndAngleProperty = Register(nameof(EndAngle), double.NaN);
        public static readonly DependencyProperty HeadWidthProperty = Register(nameof(HeadWidth), 8.0);
        public static readonly DependencyProperty HeadHeightProperty = Register(nameof(HeadHeight), 4.0);
        public static readonly DependencyProperty StraightLengthProperty = Register(nameof(StraightLength), 0.0);

        public static readonly DependencyProperty FillHeadProperty = DependencyProperty.Register(nameof(FillHead), typeof(bool), typeof(ArrowLine),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

        protected static DependencyProperty Register(string name, double defaultValue)
        {
            return DependencyProperty.Register(name, typeof(double), typeof(ArrowLine),
                new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsRender));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double X1 { get { return (double)GetValue(X1Property); } set { SetValue(X1Property, value); } }
        public double Y1 { get { return (double)GetValue(Y1Property); } set { SetValue(Y1Property, value); } }
        public double X2 { get { return (double)GetValue(X2Property); } set { SetValue(X2Property, value); } }
        public double Y2 { get { return (double)GetValue(Y2Property); } set { SetValue(Y2Property, value); } }

        /// <summary>
        /// Direction in degrees the line leaves its start in; NaN for a straight line.
        /// </summary>
        public double StartAngle { get { return (double)GetValue(StartAngleProperty); } set { SetValue(StartAngleProperty, value); } }

        /// <summary>
        /// Direction in degrees out of the line's end, the opposite of the one it arrives in; NaN
        /// for a straight line.
        /// </summary>
        public double EndAngle { get { return (double)GetValue(EndAngleProperty); } set { SetValue(EndAngleProperty, value); } }

        /// <summary>
        /// Length of the arrow head along the line.
        /// </summary>
        public double HeadWidth { get { return (double)GetValue(HeadWidthProperty); } set { SetValue(HeadWidthProperty, value); } }

        /// <summary>
        /// Half the width of the arrow head across the line.
        /// </summary>
        public double HeadHeight { get { return (double)GetValue(HeadHeightProperty); } set { SetValue(HeadHeightProperty, value); } }

        public bool FillHead { get { return (bool)GetValue(FillHeadProperty); } set { SetValue(FillHeadProperty, value); } }

        /// <summary>
        /// How far a curved line runs along its start and end angles before it bends; 0 bends over
        /// a third of its length.
        /// </summary>
        public double StraightLength { get { return (double)GetValue(StraightLengthProperty); } set { SetValue(StraightLengthProperty, value); } }

        /// <summary>
        /// How far before the end of the line TextPoint lies; 0 puts it half way.
        /// </summary>
        public double TextPointDistFromEnd { get; set; }

        /// <summary>
        /// Where a label of the line goes, worked out by the last DrawCalc.
        /// </summary>
        public Point TextPoint { get; private set; }

        /// <summary>
        /// The direction of the line at TextPoint in degrees clockwise from up, as a RotateTransform
        /// turns a shape pointing up onto the line, worked out by the last DrawCalc.
        /// </summary>
        public double TextPointAngle { get; private set; }

        /// <summary>
        /// The box around the line and its head, in the coordinates of the line's canvas (the
        /// network displays widen their layout bounds by it).
        /// </summary>
        public Rect Bounds => DefiningGeometry.Bounds;

        protected Point StartPoint => new Point(X1, Y1);

        protected Point EndPoint => new Point(X2, Y2);

        protected override Geometry DefiningGeometry
        {
            get
            {
                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                    DrawCalc(context, null);
                geometry.Freeze();
                return geometry;
            }
        }

        /// <summary>
        /// Draws the line and head into the context when one is given, puts the outline of the
        /// head into headPoints when they are given, and sets TextPoint and TextPointAngle.
        /// </summary>
        public void DrawCalc(StreamGeometryContext context, PointCollection headPoints)
        {
            Point start = LineStart();
            Point end = LineEnd();
            Vector arrival;
            Point control1 = start, control2 = end;
            bool curved = !double.IsNaN(StartAngle) && !double.IsNaN(EndAngle);
            double length = (end - start).Length;

            if (curved)
            {
                double arm = StraightLength > 0 ? StraightLength : length / 3.0;
                control1 = start + (Vector)new AngleVector(StartAngle, arm);
                control2 = end + (Vector)new AngleVector(EndAngle, arm);
                arrival = -(Vector)new AngleVector(EndAngle, 1.0);
            }
            else
            {
                arrival = end - start;
                if (arrival.Length > 0)
                    arrival.Normalize();
            }

            Vector across = new Vector(-arrival.Y, arrival.X);
            Point headBase = end - HeadWidth * arrival;
            Point headLeft = headBase + HeadHeight * across;
            Point headRight = headBase - HeadHeight * across;

            double t = length > 0 && TextPointDistFromEnd > 0 ? Math.Max(0.0, 1.0 - TextPointDistFromEnd / length) : 0.5;
            TextPoint = curved ? Bezier(start, control1, control2, end, t) : start + t * (end - start);
            Vector along = curved ? (1 - t) * (1 - t) * (control1 - start) + 2 * (1 - t) * t * (control2 - control1) + t * t * (end - control2) : end - start;
            TextPointAngle = 180.0 - along.ToAngleVector().Angle;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextPoint)));
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TextPointAngle)));

            if (headPoints != null)
            {
                headPoints.Clear();
                headPoints.Add(headLeft);
                headPoints.Add(end);
                headPoints.Add(headRight);
            }

            if (context != null)
            {
                context.BeginFigure(start, false, false);
                if (curved)
                    context.BezierTo(control1, control2, headBase, true, true);
                else
                    context.LineTo(headBase, true, true);
                context.BeginFigure(headLeft, FillHead, true);
                context.LineTo(end, true, true);
                context.LineTo(headRight, true, true);
            }
        }

        protected virtual Point LineStart() => StartPoint;

        protected virtual Point LineEnd() => EndPoint;

        private static Point Bezier(Point p0, Point p1, Point p2, Point p3, double t)
        {
            double u = 1.0 - t;
            return new Point(
                u * u * u * p0.X + 3 * u * u * t * p1.X + 3 * u * t * t * p2.X + t * t * t * p3.X,
                u * u * u * p0.Y + 3 * u * u * t * p1.Y + 3 * u * t * t * p2.Y + t * t * t * p3.Y);
        }
    }

    /// <summary>
    /// An arrow line drawn beside the line between its points, shifted sideways by Offset (to the
    /// right of the direction of travel for a positive offset).
    /// </summary>
    public class OffsetArrowLine : ArrowLine
    {
        public static readonly DependencyProperty OffsetProperty = Register(nameof(Offset), 0.0);

        public double Offset { get { return (double)GetValue(OffsetProperty); } set { SetValue(OffsetProperty, value); } }

        private Vector Shift()
        {
            Vector along = EndPoint - StartPoint;
            if (along.Length == 0)
                return new Vector();
            along.Normalize();
            return Offset * new Vector(-along.Y, along.X);
        }

        protected override Point LineStart() => StartPoint + Shift();

        protected override Point LineEnd() => EndPoint + Shift();
    }

    /// <summary>
    /// An arrow line that can be hit with the mouse within HitBoxWidth of it, however thin it is
    /// drawn.
    /// </summary>
    public class AdjustableHitBoxArrowLine : ArrowLine
    {
        public static readonly DependencyProperty HitBoxWidthProperty = Register(nameof(HitBoxWidth), 10.0);

        public double HitBoxWidth { get { return (double)GetValue(HitBoxWidthProperty); } set { SetValue(HitBoxWidthProperty, value); } }

        protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
        {
            if (DefiningGeometry.StrokeContains(new Pen(Brushes.Black, Math.Max(HitBoxWidth, StrokeThickness)), hitTestParameters.HitPoint))
                return new PointHitTestResult(this, hitTestParameters.HitPoint);
            return base.HitTestCore(hitTestParameters);
        }
    }
}
