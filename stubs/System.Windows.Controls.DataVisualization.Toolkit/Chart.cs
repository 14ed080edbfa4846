// Stand-in for the WPF charting toolkit (no package registry here serves it): a chart that plots
// its line series against its axes.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace System.Windows.Controls.DataVisualization.Charting
{
    /// <summary>
    /// The title goes on top, the y axes left and right of the plot (by their Location) and the
    /// first x axis below it. Each series is drawn as a line through its points in x order, with a
    /// marker at each point. With no explicit Height the chart is three quarters as high as wide.
    /// </summary>
    public class Chart : Control
    {
        private const double Gap = 4;

        private static readonly Size Unbounded = new Size(double.PositiveInfinity, double.PositiveInfinity);

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(object), typeof(Chart), new PropertyMetadata(null, (d, e) => ((Chart)d).InvalidatePlot()));

        private readonly Canvas _canvas = new Canvas();
        private readonly List<ContentPresenter> _presenters = new List<ContentPresenter>();
        private bool _isPlotDirty = true;
        private Size _plotSize;

        public Chart()
        {
            Axes = new ObservableCollection<LinearAxis>();
            Series = new ObservableCollection<LineSeries>();
            Axes.CollectionChanged += Axes_CollectionChanged;
            Series.CollectionChanged += (s, e) => InvalidatePlot();
            AddVisualChild(_canvas);
        }

        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public ObservableCollection<LinearAxis> Axes { get; }

        public ObservableCollection<LineSeries> Series { get; }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index) => _canvas;

        internal void InvalidatePlot()
        {
            _isPlotDirty = true;
            InvalidateArrange();
        }

        protected override Size MeasureOverride(Size constraint)
        {
            double width = double.IsInfinity(constraint.Width) ? 400 : constraint.Width;
            var size = new Size(width, Math.Min(constraint.Height, width * 0.75));
            _canvas.Measure(size);
            return size;
        }

        protected override Size ArrangeOverride(Size arrangeBounds)
        {
            if (_isPlotDirty || arrangeBounds != _plotSize)
            {
                _isPlotDirty = false;
                _plotSize = arrangeBounds;
                Plot(arrangeBounds);
            }

            _canvas.Arrange(new Rect(arrangeBounds));
            return arrangeBounds;
        }

        private void Axes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            foreach (LinearAxis axis in e.OldItems?.OfType<LinearAxis>() ?? Enumerable.Empty<LinearAxis>())
                axis.Owner = null;

            foreach (LinearAxis axis in Axes)
                axis.Owner = this;

            InvalidatePlot();
        }

        private void Plot(Size size)
        {
            foreach (ContentPresenter presenter in _presenters)
                presenter.Content = null;
            _presenters.Clear();
            _canvas.Children.Clear();

            Dictionary<LineSeries, List<Point>> points = Series.Distinct().ToDictionary(s => s, ReadPoints);
            LinearAxis xAxis = Axes.FirstOrDefault(a => a.Orientation == AxisOrientation.X);
            LinearAxis firstYAxis = Axes.FirstOrDefault(a => a.Orientation == AxisOrientation.Y);
            var scales = new Dictionary<object, Scale>();

            // A series with no y axis of its own is scaled on the first one.
            Scale ScaleOf(LinearAxis axis, AxisOrientation orientation)
            {
                object key = (object)axis ?? orientation;
                if (!scales.TryGetValue(key, out Scale scale))
                {
                    IEnumerable<double> values = orientation == AxisOrientation.X
                        ? points.Values.SelectMany(p => p).Select(p => p.X)
                        : points.Where(p => (p.Key.DependentRangeAxis ?? firstYAxis) == axis).SelectMany(p => p.Value).Select(p => p.Y);
                    scales[key] = scale = new Scale(axis, values.ToList(), orientation == AxisOrientation.X ? size.Width : size.Height);
                }

                return scale;
            }

            double top = Gap, bottom = size.Height - Gap, left = Gap, right = size.Width - Gap;

            if (Title != null)
            {
                ContentPresenter title = AddContent(Title, Foreground, FontSize * 1.3, null);
                Place(title, (size.Width - title.DesiredSize.Width) / 2, top);
                top += title.DesiredSize.Height + Gap;
            }

            List<AxisView> yViews = Axes.Where(a => a.Orientation == AxisOrientation.Y && a.Visibility == Visibility.Visible)
                .Select(a => new AxisView(this, a, ScaleOf(a, AxisOrientation.Y))).ToList();
            AxisView xView = xAxis?.Visibility == Visibility.Visible ? new AxisView(this, xAxis, ScaleOf(xAxis, AxisOrientation.X)) : null;

            foreach (AxisView view in yViews)
            {
                if (view.Axis.Location == AxisLocation.Right)
                {
                    right -= view.Extent;
                    view.Offset = right;
                }
                else
                {
                    view.Offset = left;
                    left += view.Extent;
                }
            }

            if (xView != null)
                bottom -= xView.Extent;

            var plot = new Rect(new Point(left, top), new Point(Math.Max(left, right), Math.Max(top, bottom)));
            var frame = new Rectangle { Width = plot.Width, Height = plot.Height, Stroke = Brushes.Gray };
            _canvas.Children.Add(frame);
            Place(frame, plot.Left, plot.Top);

            foreach (AxisView view in yViews)
            {
                bool isRight = view.Axis.Location == AxisLocation.Right;
                foreach ((double value, TextBlock label) in view.Labels)
                {
                    double y = plot.Bottom - view.Scale.Fraction(value) * plot.Height;
                    Place(label, isRight ? view.Offset + Gap : view.Offset + view.Extent - Gap - label.DesiredSize.Width, y - label.DesiredSize.Height / 2);
                    if (view.Axis.ShowGridLines)
                        AddGridLine(plot.Left, y, plot.Right, y);
                }

                if (view.Title != null)
                    Place(view.Title, isRight ? view.Offset + view.Extent - view.Title.DesiredSize.Width : view.Offset, plot.Top + (plot.Height - view.Title.DesiredSize.Height) / 2);
            }

            if (xView != null)
            {
                foreach ((double value, TextBlock label) in xView.Labels)
                {
                    double x = plot.Left + xView.Scale.Fraction(value) * plot.Width;
                    Place(label, x - label.DesiredSize.Width / 2, plot.Bottom + Gap);
                    if (xView.Axis.ShowGridLines)
                        AddGridLine(x, plot.Top, x, plot.Bottom);
                }

                if (xView.Title != null)
                    Place(xView.Title, plot.Left + (plot.Width - xView.Title.DesiredSize.Width) / 2, plot.Bottom + Gap + xView.LabelSize + Gap);
            }

            var area = new Canvas { Width = plot.Width, Height = plot.Height, ClipToBounds = true };
            _canvas.Children.Add(area);
            Place(area, plot.Left, plot.Top);
            Scale xScale = ScaleOf(xAxis, AxisOrientation.X);

            foreach ((LineSeries series, List<Point> seriesPoints) in points)
            {
                Scale yScale = ScaleOf(series.DependentRangeAxis ?? firstYAxis, AxisOrientation.Y);
                List<Point> mapped = seriesPoints
                    .Select(p => new Point(xScale.Fraction(p.X) * plot.Width, (1 - yScale.Fraction(p.Y)) * plot.Height)).ToList();
                Brush stroke = new LineDataPoint { Style = series.DataPointStyle }.Background ?? Foreground;
                area.Children.Add(new Polyline { Points = new PointCollection(mapped), Stroke = stroke, StrokeThickness = 2 });

                foreach (Point point in mapped)
                {
                    var marker = new LineDataPoint { Style = series.DataPointStyle };
                    area.Children.Add(marker);
                    marker.Measure(Unbounded);
                    Place(marker, point.X - marker.DesiredSize.Width / 2, point.Y - marker.DesiredSize.Height / 2);
                }
            }
        }

        private static List<Point> ReadPoints(LineSeries series)
        {
            var points = new List<Point>();
            foreach (object item in series.ItemsSource ?? Enumerable.Empty<object>())
            {
                double? x = ReadValue(item, series.IndependentValuePath);
                double? y = ReadValue(item, series.DependentValuePath);
                if (x.HasValue && y.HasValue)
                    points.Add(new Point(x.Value, y.Value));
            }

            return points.OrderBy(p => p.X).ToList();
        }

        /// <summary>
        /// Follows a dotted property path; a missing property or a null or non-finite value gives
        /// no point.
        /// </summary>
        private static double? ReadValue(object item, string path)
        {
            object value = item;
            foreach (string name in (path ?? string.Empty).Split('.', StringSplitOptions.RemoveEmptyEntries))
                value = value?.GetType().GetProperty(name)?.GetValue(value);

            if (value == null)
                return null;

            double number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return double.IsFinite(number) ? number : null;
        }

        private TextBlock AddText(string text, Brush foreground)
        {
            var textBlock = new TextBlock { Text = text, Foreground = foreground };
            _canvas.Children.Add(textBlock);
            textBlock.Measure(Unbounded);
            return textBlock;
        }

        private ContentPresenter AddContent(object content, Brush foreground, double fontSize, Transform layoutTransform)
        {
            var presenter = new ContentPresenter { Content = content, LayoutTransform = layoutTransform };
            TextElement.SetForeground(presenter, foreground);
            TextElement.SetFontSize(presenter, fontSize);
            _presenters.Add(presenter);
            _canvas.Children.Add(presenter);
            presenter.Measure(Unbounded);
            return presenter;
        }

        private void AddGridLine(double x1, double y1, double x2, double y2)
        {
            _canvas.Children.Insert(0, new Line { X1 = x1, Y1 = y1, X2 = x2, Y2 = y2, Stroke = Brushes.LightGray, StrokeThickness = 1 });
        }

        private static void Place(UIElement element, double left, double top)
        {
            Canvas.SetLeft(element, left);
            Canvas.SetTop(element, top);
        }

        /// <summary>
        /// The range and tick interval of an axis: the axis' own Minimum, Maximum and Interval where
        /// set, else the data's range widened to whole steps of 1, 2 or 5 times a power of ten,
        /// about one step per 50 pixels of the chart's size.
        /// </summary>
        private sealed class Scale
        {
            public Scale(LinearAxis axis, List<double> values, double length)
            {
                double minimum = axis?.Minimum ?? (values.Count > 0 ? values.Min() : 0);
                double maximum = axis?.Maximum ?? (values.Count > 0 ? values.Max() : 1);

                if (maximum <= minimum)
                {
                    if (axis?.Maximum == null)
                        maximum = minimum + 1;
                    else
                        minimum = maximum - 1;
                }

                double? interval = axis?.Interval;
                Interval = interval > 0 && (maximum - minimum) / interval <= 100
                    ? interval.Value
                    : NiceStep((maximum - minimum) / Math.Max(2, length / 50));
                Minimum = axis?.Minimum ?? Math.Floor(minimum / Interval) * Interval;
                Maximum = axis?.Maximum ?? Math.Ceiling(maximum / Interval) * Interval;
            }

            public double Minimum { get; }

            public double Maximum { get; }

            public double Interval { get; }

            /// <summary>
            /// The multiples of Interval from Minimum to Maximum.
            /// </summary>
            public IEnumerable<double> Ticks
            {
                get
                {
                    for (long k = (long)Math.Ceiling(Minimum / Interval - 1e-9); k * Interval <= Maximum + Interval * 1e-9; k++)
                        yield return Math.Round(k * Interval, 10);
                }
            }

            public double Fraction(double value) => (value - Minimum) / (Maximum - Minimum);

            private static double NiceStep(double rough)
            {
                double magnitude = Math.Pow(10, Math.Floor(Math.Log10(rough)));
                double residual = rough / magnitude;
                return (residual <= 1 ? 1 : residual <= 2 ? 2 : residual <= 5 ? 5 : 10) * magnitude;
            }
        }

        /// <summary>
        /// The labels and title of one axis; Extent is the width (y) or height (x) they take
        /// beside the plot, Offset where that band starts.
        /// </summary>
        private sealed class AxisView
        {
            public AxisView(Chart chart, LinearAxis axis, Scale scale)
            {
                Axis = axis;
                Scale = scale;
                Labels = scale.Ticks.Select(t => (t, chart.AddText(t.ToString(CultureInfo.CurrentCulture), axis.Foreground))).ToList();
                bool isY = axis.Orientation == AxisOrientation.Y;

                if (axis.Title != null)
                    Title = chart.AddContent(axis.Title, axis.Foreground, chart.FontSize, isY ? new RotateTransform(-90) : null);

                LabelSize = Labels.Select(l => isY ? l.Label.DesiredSize.Width : l.Label.DesiredSize.Height).DefaultIfEmpty(0).Max();
                double titleSize = Title == null ? 0 : (isY ? Title.DesiredSize.Width : Title.DesiredSize.Height) + Gap;
                Extent = LabelSize + Gap + titleSize;
            }

            public LinearAxis Axis { get; }

            public Scale Scale { get; }

            public List<(double Value, TextBlock Label)> Labels { get; }

            public ContentPresenter Title { get; }

            public double LabelSize { get; }

            public double Extent { get; }

            public double Offset { get; set; }
        }
    }
}
