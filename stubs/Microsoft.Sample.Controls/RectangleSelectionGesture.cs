// Stand-in for Microsoft.Sample.Controls (no package registry here serves it): dragging out a
// rectangle on a VirtualCanvas, to zoom to it.
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Microsoft.Sample.Controls
{
    /// <summary>
    /// A left-button drag while the given modifier keys are held draws a rectangle; on release,
    /// with ZoomSelection set, the view zooms to fit it. Rectangles under 4 pixels a side are
    /// taken as clicks and do nothing.
    /// </summary>
    public class RectangleSelectionGesture
    {
        private readonly MapZoom _zoom;
        private readonly FrameworkElement _viewport;
        private readonly ModifierKeys _modifiers;
        private Point? _start;
        private SelectionAdorner _adorner;

        public RectangleSelectionGesture(FrameworkElement target, MapZoom zoom, ModifierKeys modifiers)
        {
            _zoom = zoom;
            _modifiers = modifiers;
            _viewport = MapZoom.ViewportOf(target);
            _viewport.PreviewMouseLeftButtonDown += Viewport_PreviewMouseLeftButtonDown;
            _viewport.PreviewMouseMove += Viewport_PreviewMouseMove;
            _viewport.PreviewMouseLeftButtonUp += Viewport_PreviewMouseLeftButtonUp;
        }

        public bool ZoomSelection { get; set; }

        private void Viewport_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((Keyboard.Modifiers & _modifiers) != _modifiers || _modifiers == ModifierKeys.None)
                return;

            _start = e.GetPosition(_viewport);
            _viewport.CaptureMouse();
            e.Handled = true;
        }

        private void Viewport_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (_start == null)
                return;

            if (_adorner == null)
            {
                _adorner = new SelectionAdorner(_viewport);
                AdornerLayer.GetAdornerLayer(_viewport)?.Add(_adorner);
            }

            _adorner.Selection = new Rect(_start.Value, e.GetPosition(_viewport));
            _adorner.InvalidateVisual();
        }

        private void Viewport_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_start == null)
                return;

            var selection = new Rect(_start.Value, e.GetPosition(_viewport));
            _start = null;
            _viewport.ReleaseMouseCapture();

            if (_adorner != null)
            {
                AdornerLayer.GetAdornerLayer(_viewport)?.Remove(_adorner);
                _adorner = null;
            }

            if (ZoomSelection && selection.Width >= 4 && selection.Height >= 4)
                _zoom.ZoomToRect(new Rect(_zoom.ToContent(selection.TopLeft), _zoom.ToContent(selection.BottomRight)));

            e.Handled = true;
        }

        private sealed class SelectionAdorner : Adorner
        {
            public SelectionAdorner(UIElement adornedElement)
                : base(adornedElement)
            {
                IsHitTestVisible = false;
            }

            public Rect Selection { get; set; }

            protected override void OnRender(DrawingContext drawingContext)
            {
                var fill = new SolidColorBrush(Color.FromArgb(0x30, 0x33, 0x99, 0xFF));
                drawingContext.DrawRectangle(fill, new Pen(SystemColors.HighlightBrush, 1), Selection);
            }
        }
    }
}
