// Stand-in for Microsoft.Sample.Controls (no package registry here serves it): zooming of a
// VirtualCanvas' content, by the mouse wheel and by ZoomIn/ZoomOut.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Microsoft.Sample.Controls
{
    /// <summary>
    /// Works on the ScaleTransform and TranslateTransform in the target's RenderTransform (a
    /// VirtualCanvas' ContentCanvas); mouse input comes from the target's parent, the viewport.
    /// Every zoom keeps one point of the viewport over the same content: the pointer for the
    /// wheel, the viewport's centre for ZoomIn and ZoomOut. One wheel notch zooms by 1.2.
    /// </summary>
    public class MapZoom
    {
        private const double WheelFactor = 1.2;

        private DispatcherTimer _timer;

        public MapZoom(FrameworkElement target)
        {
            var transform = (TransformGroup)target.RenderTransform;
            Scale = transform.Children.OfType<ScaleTransform>().First();
            Translate = transform.Children.OfType<TranslateTransform>().First();
            Viewport = ViewportOf(target);
            Viewport.MouseWheel += Viewport_MouseWheel;
        }

        internal FrameworkElement Viewport { get; }

        internal ScaleTransform Scale { get; }

        internal TranslateTransform Translate { get; }

        /// <summary>
        /// Multiplies the scale by factor, spread over the given time.
        /// </summary>
        public void ZoomIn(double factor, int milliseconds) => Animate(factor, milliseconds);

        /// <summary>
        /// Divides the scale by factor, spread over the given time.
        /// </summary>
        public void ZoomOut(double factor, int milliseconds) => Animate(1 / factor, milliseconds);

        internal static FrameworkElement ViewportOf(FrameworkElement target)
        {
            return target.Parent as FrameworkElement ?? VisualTreeHelper.GetParent(target) as FrameworkElement ?? target;
        }

        internal Point ToContent(Point viewportPoint)
        {
            return new Point((viewportPoint.X - Translate.X) / Scale.ScaleX, (viewportPoint.Y - Translate.Y) / Scale.ScaleY);
        }

        /// <summary>
        /// Sets the scale, keeping the content under viewportPoint where it is. The translation is
        /// worked out from the scale as it stands after any Changed handler has limited it.
        /// </summary>
        internal void ZoomAt(Point viewportPoint, double scale)
        {
            Point content = ToContent(viewportPoint);
            Scale.ScaleX = Scale.ScaleY = scale;
            Translate.X = viewportPoint.X - content.X * Scale.ScaleX;
            Translate.Y = viewportPoint.Y - content.Y * Scale.ScaleY;
        }

        /// <summary>
        /// Fits the content rectangle into the viewport, centred.
        /// </summary>
        internal void ZoomToRect(Rect content)
        {
            Scale.ScaleX = Scale.ScaleY = Math.Min(Viewport.ActualWidth / content.Width, Viewport.ActualHeight / content.Height);
            Translate.X = (Viewport.ActualWidth - content.Width * Scale.ScaleX) / 2 - content.X * Scale.ScaleX;
            Translate.Y = (Viewport.ActualHeight - content.Height * Scale.ScaleY) / 2 - content.Y * Scale.ScaleY;
        }

        private void Viewport_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            _timer?.Stop();
            ZoomAt(e.GetPosition(Viewport), Scale.ScaleX * Math.Pow(WheelFactor, e.Delta / 120.0));
            e.Handled = true;
        }

        private void Animate(double factor, int milliseconds)
        {
            _timer?.Stop();
            var centre = new Point(Viewport.ActualWidth / 2, Viewport.ActualHeight / 2);
            double from = Scale.ScaleX;

            if (milliseconds <= 0)
            {
                ZoomAt(centre, from * factor);
                return;
            }

            DateTime start = DateTime.Now;
            _timer = new DispatcherTimer(TimeSpan.FromMilliseconds(15), DispatcherPriority.Render, (s, e) =>
            {
                double progress = Math.Min(1, (DateTime.Now - start).TotalMilliseconds / milliseconds);
                ZoomAt(centre, from * Math.Pow(factor, progress));
                if (progress >= 1)
                    ((DispatcherTimer)s).Stop();
            }, Viewport.Dispatcher);
        }
    }
}
