using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.Graphics.Layout.Site
{
    /// <summary>
    /// An arrow pointing up the drawing with an N above it, scaled to its Height.
    /// </summary>
    public class NorthArrow : Shape
    {
        public NorthArrow()
        {
            Fill = Brushes.Black;
            Stroke = Brushes.Black;
            StrokeThickness = 1.0;
            Stretch = Stretch.Uniform;
        }

        protected override Geometry DefiningGeometry
        {
            get
            {
                // Drawn in a 20 by 40 box: the letter N on top, the arrow below it.
                var geometry = new StreamGeometry();
                using (StreamGeometryContext context = geometry.Open())
                {
                    context.BeginFigure(new Point(6, 12), false, false);
                    context.LineTo(new Point(6, 2), true, false);
                    context.LineTo(new Point(14, 12), true, false);
                    context.LineTo(new Point(14, 2), true, false);

                    context.BeginFigure(new Point(10, 14), true, true);
                    context.LineTo(new Point(16, 26), true, false);
                    context.LineTo(new Point(11, 24), true, false);
                    context.LineTo(new Point(11, 40), true, false);
                    context.LineTo(new Point(9, 40), true, false);
                    context.LineTo(new Point(9, 24), true, false);
                    context.LineTo(new Point(4, 26), true, false);
                }
                geometry.Freeze();
                return geometry;
            }
        }
    }
}
