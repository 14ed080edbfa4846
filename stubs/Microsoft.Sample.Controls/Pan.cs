// Stand-in for Microsoft.Sample.Controls (no package registry here serves it): moving a
// VirtualCanvas' content by dragging it with the left mouse button.
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Sample.Controls
{
    /// <summary>
    /// A drag with no modifier key held moves the content with the pointer. The drag starts only
    /// past the system drag distance, so a click stays a click.
    /// </summary>
    public class Pan
    {
        private readonly MapZoom _zoom;
        private readonly FrameworkElement _viewport;
        private Point? _last;
        private bool _isDragging;

        public Pan(FrameworkElement target, MapZoom zoom)
        {
            _zoom = zoom;
            _viewport = MapZoom.ViewportOf(target);
            _viewport.MouseLeftButtonDown += Viewport_MouseLeftButtonDown;
            _viewport.MouseMove += Viewport_MouseMove;
            _viewport.MouseLeftButtonUp += Viewport_MouseLeftButtonUp;
        }

        private void Viewport_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _last = Keyboard.Modifiers == ModifierKeys.None ? e.GetPosition(_viewport) : null;
        }

        private void Viewport_MouseMove(object sender, MouseEventArgs e)
        {
            if (_last == null || e.LeftButton != MouseButtonState.Pressed)
                return;

            Point position = e.GetPosition(_viewport);
            Vector moved = position - _last.Value;

            if (!_isDragging)
            {
                if (System.Math.Abs(moved.X) < SystemParameters.MinimumHorizontalDragDistance
                    && System.Math.Abs(moved.Y) < SystemParameters.MinimumVerticalDragDistance)
                    return;

                _isDragging = true;
                _viewport.CaptureMouse();
            }

            _zoom.Translate.X += moved.X;
            _zoom.Translate.Y += moved.Y;
            _last = position;
        }

        private void Viewport_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (_isDragging)
                _viewport.ReleaseMouseCapture();

            _isDragging = false;
            _last = null;
        }
    }
}
