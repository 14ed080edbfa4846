// Stand-in for Microsoft.Sample.Controls (no package registry here serves it): scrolling a
// VirtualCanvas' content while the middle mouse button is held.
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace Microsoft.Sample.Controls
{
    /// <summary>
    /// While the middle button is held the view scrolls towards the pointer, every 30 ms by a
    /// tenth of the pointer's distance from where the button was pressed.
    /// </summary>
    public class AutoScroll
    {
        private readonly MapZoom _zoom;
        private readonly FrameworkElement _viewport;
        private readonly DispatcherTimer _timer;
        private Point _origin;
        private Point _current;

        public AutoScroll(FrameworkElement target, MapZoom zoom)
        {
            _zoom = zoom;
            _viewport = MapZoom.ViewportOf(target);
            _timer = new DispatcherTimer(DispatcherPriority.Normal, _viewport.Dispatcher) { Interval = TimeSpan.FromMilliseconds(30) };
            _timer.Tick += Timer_Tick;
            _viewport.MouseDown += Viewport_MouseDown;
            _viewport.MouseMove += Viewport_MouseMove;
            _viewport.MouseUp += Viewport_MouseUp;
        }

        private void Viewport_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Middle)
                return;

            _origin = _current = e.GetPosition(_viewport);
            _viewport.CaptureMouse();
            _timer.Start();
            e.Handled = true;
        }

        private void Viewport_MouseMove(object sender, MouseEventArgs e)
        {
            if (_timer.IsEnabled)
                _current = e.GetPosition(_viewport);
        }

        private void Viewport_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Middle || !_timer.IsEnabled)
                return;

            _timer.Stop();
            _viewport.ReleaseMouseCapture();
            e.Handled = true;
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            Vector offset = _current - _origin;
            _zoom.Translate.X -= offset.X / 10;
            _zoom.Translate.Y -= offset.Y / 10;
        }
    }
}
