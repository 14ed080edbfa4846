/*
 * Draws a vertical arrow with a head at each end as one closed outline traced through a
 * ShapeBuilder, then fills it and adds it to the inherited inner container. Refresh clears old
 * children and rebuilds everything. Once the outline line loads, it resets the outer container's
 * margin from the bounds of the traced points.
 */
using System.Linq;
using System.Windows;
using System.Windows.Media;

using AlroVex.SI.Graphics.Layout.Drawing;

namespace AlroVex.SI.UI.Controls
{
    internal class DoubleHeadedArrow : Arrow
    {

        /// <summary>
        /// Distance from the top tip to the bottom tip, set only by the constructor.
        /// </summary>
        private double length;

        public DoubleHeadedArrow(double length)
          : base() => this.length = length;

        public override void Refresh()
        {

            innerContainer.Children.Clear();

            // The top head's tip is centred at y=0 and its base lies at ArrowHeadLength. The stem
            // corners sit half the stem width either side of the centre: head width 10 and stem 4
            // give x=3 and x=7.
            var topTip = new Point(ArrowHeadWidth / 2d, 0d);
            var topBase = new Point(0d, ArrowHeadLength);
            var topCorner = new Point(ArrowHeadWidth, ArrowHeadLength);
            var topStemLeft = new Point((ArrowHeadWidth - arrowStemWidth) / 2d, ArrowHeadLength);
            var topStemRight = new Point((ArrowHeadWidth + arrowStemWidth) / 2d, ArrowHeadLength);

            // The bottom head mirrors the top one, measured up from length.
            var bottomTip = new Point(ArrowHeadWidth / 2d, length);
            var bottomBase = new Point(0d, length - ArrowHeadLength);
            var bottomCorner = new Point(ArrowHeadWidth, length - ArrowHeadLength);
            var bottomStemLeft = new Point((ArrowHeadWidth - arrowStemWidth) / 2d, length - ArrowHeadLength);
            var bottomStemRight = new Point((ArrowHeadWidth + arrowStemWidth) / 2d, length - ArrowHeadLength);

            var points = new System.Collections.Generic.List<Point>();
            var sb = new ShapeBuilder(this, topBase, System.Windows.Media.Brushes.Gray, new LineStyle("", System.Windows.Media.Brushes.Black));
            // Records each point the builder moves to, for the bounds computed once the line
            // loads.
            sb.PropertyChanged += (o, e) =>
            { if (e.PropertyName == "CurrentPoint") points.Add(sb.CurrentPoint); };

            // The trace runs from topBase down the left stem, around the bottom head, up the right
            // stem and around the top head back to topBase, closing the polygon.
            sb.AddLine(topStemLeft);
            sb.AddLine(bottomStemLeft);
            sb.AddLine(bottomBase);
            sb.AddLine(bottomTip);
            sb.AddLine(bottomCorner);
            sb.AddLine(bottomStemRight);
            sb.AddLine(topStemRight);
            sb.AddLine(topCorner);
            sb.AddLine(topTip);
            sb.AddLine(topBase);

            sb.Lines.ToList().ForEach(l => innerContainer.Children.Add(l));
            // Single throws unless the builder produced exactly one line.
            var line = sb.Lines.Single();

            var fillPath = sb.FillPath;
            fillPath.Fill = UnselectedBrush;
            innerContainer.Children.Add(fillPath);
            innerContainer.LayoutTransform = contentTransform;
            UpdateMargins();

            innerContainer.Measure(new Size(100, 100));
            innerContainer.UpdateLayout();
            container.Margin = new Thickness(0);

            line.Loaded += (s, e) =>
            {
                var points2 = points.Select(p => line.TranslatePoint(p, container));
                // NaN coordinates leave the margin at the zero set above.
                if (points2.Any(p => double.IsNaN(p.X) || double.IsNaN(p.Y))) return;
                double left = points2.Min(p => p.X);
                double top = points2.Min(p => p.Y);
                double right = points2.Max(p => p.X);
                double bottom = points2.Max(p => p.Y);
                // Negating left and top moves the traced bounds to the container's origin.
                container.Margin = new Thickness(
                    -left,
                    -top,
                    right - container.ActualWidth,
                    bottom - container.ActualHeight);
            };

            UpdateEffect();

        }

    }

}
