/*
 * Draws a small 8x8 white box with a black plus sign over an element, and adds itself to the given
 * adorner layer on construction. SetPosition moves the drawing and has the layer redraw it, and
 * Detach removes it.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Controls;

namespace AlroVex.SI.Classes
{
    public class CopyAdorner : Adorner
    {
        Rect _rect;
        Line _vertical, _horizontal;
        ContentPresenter contentPresenter;
        double left, top;
        Pen pen;

        AdornerLayer adornerLayer;

        public CopyAdorner(UIElement adornedElement, AdornerLayer adornerLayer) : base(adornedElement)
        {
            this.adornerLayer = adornerLayer;

            pen = new Pen(Brushes.Black, 1);
            pen.Freeze();

            _rect = new Rect();
            _rect.X = 0;
            _rect.Y = 0;
            _rect.Width = 8;
            _rect.Height = 8;            

            this.adornerLayer.Add(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Everything drawn until Pop is shifted by the offset, so the box and plus can use
            // fixed local coordinates from 0 to 8.
            drawingContext.PushTransform(new TranslateTransform(left, top));

            drawingContext.DrawRectangle(Brushes.White, pen, _rect);
            drawingContext.DrawLine(pen, new Point(2, 4), new Point(6, 4));
            drawingContext.DrawLine(pen, new Point(4, 2), new Point(4, 6));

            drawingContext.Pop();

            base.OnRender(drawingContext);
        }

        public void SetPosition(double left, double top)
        {
            // Offsets the box from the given point; for example, (100, 50) puts its corner at
            // (88.5, 68.5).
            this.left = left - 11.5;
            this.top = top + 18.5;

            if (adornerLayer != null)
            {
                // Makes OnRender run again with the new offset.
                adornerLayer.Update(AdornedElement);
            }
        }

        public void Detach()
        {
            adornerLayer.Remove(this);
        }
    }
}
