// Stand-in for the signal timing bar drawing (part of the program's renderer, which is not
// rebuilt): it draws each segment of the cycle as a plain coloured box along a time axis, with
// the optional titles and labels, and keeps the boxes for the green band drawing. The time
// arithmetic (MakeInRange, GetCoordinateFromSecond) is real.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    public class SignalTimingBar : Canvas
    {
        private const double TitleHeight = 16;
        private const double BoxHeight = 20;
        private const double LabelHeight = 14;

        /// <summary>
        /// Each drawn box with its segment; the box element spans the whole bar, so a point on it
        /// at GetCoordinateFromSecond(t) is the bar's point of second t.
        /// </summary>
        internal readonly List<Tuple<SignalTimingBarSegment, FrameworkElement>> boxes = new List<Tuple<SignalTimingBarSegment, FrameworkElement>>();

        public string Title { get; set; }

        public bool ShowTitle { get; set; } = true;

        public bool ShowSegmentTitles { get; set; } = true;

        public bool ShowCycleTime { get; set; } = true;

        public bool ShowSegmentDurationLabels { get; set; } = true;

        /// <summary>
        /// Draws the bar turned a quarter turn clockwise.
        /// </summary>
        public bool IsRotated { get; set; }

        public bool PhaseArrowsEnabled { get; set; } = true;

        /// <summary>
        /// Marks the first segment as the reference phase.
        /// </summary>
        public bool ReferencePhaseDrawn { get; set; }

        /// <summary>
        /// Intergreen boxes are drawn as outlines only.
        /// </summary>
        public bool TransparentIntergreen { get; set; }

        public double CycleTime { get; set; }

        /// <summary>
        /// Seconds of the next cycle drawn after the cycle's end.
        /// </summary>
        public double ExtraTime { get; set; }

        public List<SignalTimingBarSegment> Segments { get; set; } = new List<SignalTimingBarSegment>();

        public List<Tuple<SignalTimingBarSegment, FrameworkElement>> Boxes => boxes;

        /// <summary>
        /// Brings a time into the range min..max by whole steps (a cycle): with a 90 s cycle,
        /// -70 becomes 20 and 105 becomes 15.
        /// </summary>
        public static double MakeInRange(double value, double min, double max, double step)
        {
            if (step <= 0)
                return value;
            while (value < min)
                value += step;
            while (value > max)
                value -= step;
            return value;
        }

        /// <summary>
        /// The arrow drawn at the start of a phase.
        /// </summary>
        public static Canvas CreateArrow(bool bold)
        {
            var arrow = new SignalTimingBarArrow(bold);
            var canvas = new Canvas { Width = arrow.ArmWidth * 2, Height = arrow.ArrowHeight, RenderTransform = arrow.RenderTransform };
            arrow.RenderTransform = null;
            canvas.Children.Add(arrow);
            return canvas;
        }

        /// <summary>
        /// The distance from the bar's left end to second t of the cycle.
        /// </summary>
        public double GetCoordinateFromSecond(double second)
        {
            double total = CycleTime + ExtraTime;
            return total > 0 ? second * BarWidth / total : 0;
        }

        private double BarWidth => double.IsNaN(Width) ? ActualWidth : Width;

        protected override Size MeasureOverride(Size constraint)
        {
            Draw();
            base.MeasureOverride(constraint);
            double height = BoxHeight + (ShowTitle ? TitleHeight : 0) + (ShowSegmentTitles ? LabelHeight : 0) + LabelHeight;
            return new Size(BarWidth, height);
        }

        private void Draw()
        {
            Children.Clear();
            boxes.Clear();
            LayoutTransform = IsRotated ? new RotateTransform(90) : null;

            double top = 0;
            if (ShowTitle && !string.IsNullOrEmpty(Title))
            {
                AddText(Title, 0, top, FontWeights.Bold);
                top += TitleHeight;
            }
            double labelTop = top;
            if (ShowSegmentTitles)
                top += LabelHeight;

            double total = CycleTime + ExtraTime;
            bool first = true;
            foreach (SignalTimingBarSegment segment in Segments ?? new List<SignalTimingBarSegment>())
            {
                // A segment is drawn in this cycle and again where the next cycle shows in the
                // extra time; a segment running past the end wraps to the start.
                for (double shift = -CycleTime; shift <= CycleTime; shift += Math.Max(CycleTime, 1))
                {
                    double start = Math.Max(0, segment.Start + shift);
                    double end = Math.Min(total, segment.Start + segment.Length + shift);
                    if (end <= start)
                        continue;

                    var box = new Canvas { Width = BarWidth, Height = BoxHeight };
                    bool intergreen = segment.Type == SignalTimingBarSegmentType.Yellow || segment.Type == SignalTimingBarSegmentType.AveragedIntergreen || segment.Type == SignalTimingBarSegmentType.SlipLaneIntergreen;
                    var rectangle = new Rectangle
                    {
                        Width = GetCoordinateFromSecond(end - start),
                        Height = BoxHeight,
                        Fill = TransparentIntergreen && intergreen ? Brushes.Transparent : FillOf(segment.Type),
                        Stroke = Brushes.Black,
                        StrokeThickness = 0.5,
                    };
                    SetLeft(rectangle, GetCoordinateFromSecond(start));
                    box.Children.Add(rectangle);
                    SetTop(box, top);
                    Children.Add(box);
                    boxes.Add(Tuple.Create(segment, (FrameworkElement)box));

                    double x = GetCoordinateFromSecond(start);
                    if (ShowSegmentTitles && !string.IsNullOrEmpty(segment.Title))
                        AddText(segment.Title + (first && ReferencePhaseDrawn ? " (Ref)" : ""), x, labelTop, FontWeights.Normal);
                    if (ShowSegmentDurationLabels)
                        AddText(Format(segment.Length), x + 2, top + 3, FontWeights.Normal);
                    if (segment.ShowStartLabel)
                        AddText(Format(segment.Start), x, top + BoxHeight, FontWeights.Normal);
                    if (segment.ForceDrawArrow || (PhaseArrowsEnabled && segment.Type == SignalTimingBarSegmentType.Green))
                    {
                        Canvas arrow = CreateArrow(false);
                        SetLeft(arrow, x);
                        SetTop(arrow, top + BoxHeight / 4);
                        Children.Add(arrow);
                    }
                    first = false;
                }
            }

            if (ShowCycleTime)
                AddText("C = " + Format(CycleTime), GetCoordinateFromSecond(CycleTime), top + BoxHeight, FontWeights.Bold);
        }

        private void AddText(string text, double left, double top, FontWeight weight)
        {
            var textBlock = new TextBlock { Text = text, FontSize = 9, FontWeight = weight };
            SetLeft(textBlock, left);
            SetTop(textBlock, top);
            Children.Add(textBlock);
        }

        private static string Format(double seconds) => Math.Round(seconds, 1).ToString(CultureInfo.CurrentCulture);

        private static Brush FillOf(SignalTimingBarSegmentType type)
        {
            switch (type)
            {
                case SignalTimingBarSegmentType.Green: return Brushes.LimeGreen;
                case SignalTimingBarSegmentType.Yellow: return Brushes.Gold;
                case SignalTimingBarSegmentType.Red: return Brushes.Red;
                case SignalTimingBarSegmentType.FlashingRed: return Brushes.IndianRed;
                case SignalTimingBarSegmentType.FlashingRedClearance2: return Brushes.LightCoral;
                case SignalTimingBarSegmentType.AveragedIntergreen: return Brushes.Orange;
                case SignalTimingBarSegmentType.SlipLaneIntergreen: return Brushes.Khaki;
                case SignalTimingBarSegmentType.SlipLaneRed: return Brushes.DarkRed;
                default: return Brushes.LightGray;
            }
        }
    }
}
