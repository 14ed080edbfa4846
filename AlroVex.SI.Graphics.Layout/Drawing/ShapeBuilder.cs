using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Graphics.Layout.Coordinates;

namespace AlroVex.SI.Graphics.Layout.Drawing
{
    /// <summary>
    /// How the outline of a shape is drawn.
    /// </summary>
    public class LineStyle
    {
        public LineStyle(string name, Brush stroke, double thickness = 1.0, DoubleCollection dashArray = null)
        {
            Name = name;
            Stroke = stroke;
            Thickness = thickness;
            DashArray = dashArray;
        }

        public string Name { get; }

        public Brush Stroke { get; }

        public double Thickness { get; }

        public DoubleCollection DashArray { get; }
    }

    /// <summary>
    /// Draws a shape as a pen would, segment after segment from a start point: the segments make
    /// one filled outline (FillPath), and the stroked ones are drawn as lines in the line style of
    /// the moment (Lines). Angles are in degrees as AngleVector has them.
    /// </summary>
    public class ShapeBuilder : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty FillProperty = DependencyProperty.Register(nameof(Fill), typeof(Brush), typeof(ShapeBuilder),
            new PropertyMetadata(null, (d, e) => ((ShapeBuilder)d).FillPath.Fill = (Brush)e.NewValue));

        public static readonly DependencyProperty StrokeProperty = DependencyProperty.Register(nameof(Stroke), typeof(Brush), typeof(ShapeBuilder),
            new PropertyMetadata(null, (d, e) => ((ShapeBuilder)d).OnStrokeChanged((Brush)e.NewValue)));

        private readonly PathFigure fillFigure;
        private PathFigure lineFigure;
        private Point currentPoint;
        private double currentAngle;

        public ShapeBuilder(FrameworkElement owner, Point start, Brush fill, LineStyle lineStyle, string name = null)
        {
            Owner = owner;
            currentPoint = start;
            fillFigure = new PathFigure { StartPoint = start, IsClosed = true, IsFilled = true };
            FillPath = new Path { Data = new PathGeometry(new[] { fillFigure }), Tag = name };
            Fill = fill;
            StartNewLineStyle(lineStyle, name);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public FrameworkElement Owner { get; }

        public Brush Fill
        {
            get { return (Brush)GetValue(FillProperty); }
            set { SetValue(FillProperty, value); }
        }

        /// <summary>
        /// The brush of the lines.
        /// </summary>
        public Brush Stroke
        {
            get { return (Brush)GetValue(StrokeProperty); }
            set { SetValue(StrokeProperty, value); }
        }

        /// <summary>
        /// The filled outline of all the segments.
        /// </summary>
        public Path FillPath { get; }

        /// <summary>
        /// The stroked segments, one path per line style.
        /// </summary>
        public List<Path> Lines { get; } = new List<Path>();

        public Point CurrentPoint
        {
            get { return currentPoint; }
            private set
            {
                currentPoint = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentPoint)));
            }
        }

        /// <summary>
        /// The direction the pen is heading in at the current point.
        /// </summary>
        public double CurrentAngle
        {
            get { return currentAngle; }
            set
            {
                currentAngle = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurrentAngle)));
            }
        }

        /// <summary>
        /// Stroked segments from here on are drawn in the style given, as a line of their own.
        /// </summary>
        public void StartNewLineStyle(LineStyle style, string name)
        {
            lineFigure = null;
            if (style.Stroke != null && Stroke == null)
                Stroke = style.Stroke;
            Lines.Add(new Path
            {
                Data = new PathGeometry(),
                Stroke = style.Stroke ?? Stroke,
                StrokeThickness = style.Thickness,
                StrokeDashArray = style.DashArray,
                Tag = name,
            });
        }

        public void AddLine(Point to, bool isStroked = true, bool isSmoothJoin = false)
        {
            if (to != CurrentPoint)
                CurrentAngle = (to - CurrentPoint).ToAngleVector().Angle;
            Add(new LineSegment(to, isStroked) { IsSmoothJoin = isSmoothJoin }, to, isStroked);
        }

        /// <summary>
        /// An arc round the centre, of the radius given, from the current point to another.
        /// </summary>
        public void AddArcSegment(Point centre, double radius, bool isLargeArc, SweepDirection sweepDirection, Point to, bool isStroked, bool isSmoothJoin)
        {
            Add(new ArcSegment(to, new Size(radius, radius), 0.0, isLargeArc, sweepDirection, isStroked) { IsSmoothJoin = isSmoothJoin }, to, isStroked);
            // The arc leaves the end point at right angles to its radius there.
            double radial = (to - centre).ToAngleVector().Angle;
            CurrentAngle = radial + (sweepDirection == SweepDirection.Counterclockwise ? 90.0 : -90.0);
        }

        /// <summary>
        /// A curve from the current point, heading at the current angle, to the point given,
        /// arriving at the end angle.
        /// </summary>
        public void AddBezierSegment(Point to, double endAngle, bool isStroked, bool isSmoothJoin, string name = null)
        {
            AddBezierSegment(CurrentAngle, to, endAngle, isStroked, isSmoothJoin, name);
        }

        /// <summary>
        /// A curve from the current point, heading at the start angle, to the point given,
        /// arriving at the end angle.
        /// </summary>
        public void AddBezierSegment(double startAngle, Point to, double endAngle, bool isStroked, bool isSmoothJoin, string name = null)
        {
            double reach = (to - CurrentPoint).Length / 3.0;
            Point control1 = CurrentPoint + (Vector)new AngleVector(startAngle, reach);
            Point control2 = to - (Vector)new AngleVector(endAngle, reach);
            Add(new BezierSegment(control1, control2, to, isStroked) { IsSmoothJoin = isSmoothJoin }, to, isStroked);
            CurrentAngle = endAngle;
        }

        private void Add(PathSegment segment, Point to, bool isStroked)
        {
            fillFigure.Segments.Add(segment);
            if (isStroked)
            {
                if (lineFigure == null)
                {
                    lineFigure = new PathFigure { StartPoint = CurrentPoint, IsClosed = false, IsFilled = false };
                    ((PathGeometry)Lines[Lines.Count - 1].Data).Figures.Add(lineFigure);
                }
                lineFigure.Segments.Add(segment.CloneCurrentValue());
            }
            else
            {
                lineFigure = null;
            }
            CurrentPoint = to;
        }

        private void OnStrokeChanged(Brush stroke)
        {
            foreach (Path line in Lines)
                line.Stroke = stroke;
        }
    }
}
