// Stand-in for the WPF charting toolkit (no package registry here serves it): a numeric axis of a
// Chart, drawn by the chart with its tick labels, grid lines and title.
namespace System.Windows.Controls.DataVisualization.Charting
{
    public enum AxisOrientation
    {
        X,
        Y
    }

    /// <summary>
    /// The side of the plot a y axis is drawn on; an x axis is drawn below it.
    /// </summary>
    public enum AxisLocation
    {
        Left,
        Right,
        Bottom
    }

    /// <summary>
    /// A null Minimum, Maximum or Interval is worked out from the data of the series on the axis.
    /// The labels take the axis' Foreground; a hidden axis is not drawn.
    /// </summary>
    public class LinearAxis : Control
    {
        public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(
            nameof(Orientation), typeof(AxisOrientation), typeof(LinearAxis), new PropertyMetadata(AxisOrientation.X));

        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register(
            nameof(Location), typeof(AxisLocation), typeof(LinearAxis), new PropertyMetadata(AxisLocation.Left));

        public static readonly DependencyProperty ShowGridLinesProperty = DependencyProperty.Register(
            nameof(ShowGridLines), typeof(bool), typeof(LinearAxis), new PropertyMetadata(false));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title), typeof(object), typeof(LinearAxis));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            nameof(Minimum), typeof(double?), typeof(LinearAxis));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            nameof(Maximum), typeof(double?), typeof(LinearAxis));

        public static readonly DependencyProperty IntervalProperty = DependencyProperty.Register(
            nameof(Interval), typeof(double?), typeof(LinearAxis));

        public AxisOrientation Orientation
        {
            get { return (AxisOrientation)GetValue(OrientationProperty); }
            set { SetValue(OrientationProperty, value); }
        }

        public AxisLocation Location
        {
            get { return (AxisLocation)GetValue(LocationProperty); }
            set { SetValue(LocationProperty, value); }
        }

        public bool ShowGridLines
        {
            get { return (bool)GetValue(ShowGridLinesProperty); }
            set { SetValue(ShowGridLinesProperty, value); }
        }

        /// <summary>
        /// A string or an element (a TextBlock) shown beside the axis.
        /// </summary>
        public object Title
        {
            get { return GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        public double? Minimum
        {
            get { return (double?)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double? Maximum
        {
            get { return (double?)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double? Interval
        {
            get { return (double?)GetValue(IntervalProperty); }
            set { SetValue(IntervalProperty, value); }
        }

        /// <summary>
        /// The chart whose Axes hold this axis.
        /// </summary>
        internal Chart Owner { get; set; }

        /// <summary>
        /// Any change (range, title, colour, visibility) redraws the owning chart.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            Owner?.InvalidatePlot();
        }
    }
}
