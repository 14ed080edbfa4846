// Stand-in for the ZoomAndPanControl of the ZoomAndPan sample library (no package registry here
// serves it): shows its content scaled and moved, fits it to the view, zooms with the mouse wheel
// and pans with a left-button drag.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ZoomAndPan {
    public class ZoomAndPanControl : ContentControl {
        private readonly ScaleTransform _scale = new ScaleTransform();
        private readonly TranslateTransform _translate = new TranslateTransform();
        private ContentPresenter _presenter;
        private MouseHandlingMode _mouseHandlingMode;
        private Point _lastMousePosition;

        public ZoomAndPanControl() {
            // The content sits on a canvas, which measures it at its natural size, and is drawn
            // through the control's scale and offset, clipped to the control.
            var presenter = new FrameworkElementFactory(typeof(ContentPresenter), "PART_Content");
            var transform = new TransformGroup();
            transform.Children.Add(_scale);
            transform.Children.Add(_translate);
            presenter.SetValue(RenderTransformProperty, transform);
            var canvas = new FrameworkElementFactory(typeof(Canvas));
            canvas.AppendChild(presenter);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(ClipToBoundsProperty, true);
            border.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            border.AppendChild(canvas);
            Template = new ControlTemplate(typeof(ZoomAndPanControl)) { VisualTree = border };
        }

        public override void OnApplyTemplate() {
            base.OnApplyTemplate();
            _presenter = GetTemplateChild("PART_Content") as ContentPresenter;
        }

        /// <summary>
        /// Scales the content to fill the control without cropping, centred.
        /// </summary>
        public void ScaleToFit() {
            UpdateLayout();
            if (_presenter == null || ActualWidth <= 0 || ActualHeight <= 0)
                return;
            Size size = _presenter.DesiredSize;
            if (size.Width <= 0 || size.Height <= 0)
                return;
            double scale = Math.Min(ActualWidth / size.Width, ActualHeight / size.Height);
            _scale.ScaleX = _scale.ScaleY = scale;
            _translate.X = (ActualWidth - size.Width * scale) / 2;
            _translate.Y = (ActualHeight - size.Height * scale) / 2;
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e) {
            base.OnMouseWheel(e);
            // The point under the pointer stays where it is.
            Point position = e.GetPosition(this);
            double factor = e.Delta > 0 ? 1.1 : 1 / 1.1;
            _translate.X = position.X - (position.X - _translate.X) * factor;
            _translate.Y = position.Y - (position.Y - _translate.Y) * factor;
            _scale.ScaleX = _scale.ScaleY = _scale.ScaleX * factor;
            e.Handled = true;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonDown(e);
            if (e.Handled)
                return;
            _mouseHandlingMode = MouseHandlingMode.Panning;
            _lastMousePosition = e.GetPosition(this);
            CaptureMouse();
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            base.OnMouseMove(e);
            if (_mouseHandlingMode != MouseHandlingMode.Panning)
                return;
            Point position = e.GetPosition(this);
            _translate.X += position.X - _lastMousePosition.X;
            _translate.Y += position.Y - _lastMousePosition.Y;
            _lastMousePosition = position;
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
            base.OnMouseLeftButtonUp(e);
            if (_mouseHandlingMode != MouseHandlingMode.Panning)
                return;
            _mouseHandlingMode = MouseHandlingMode.None;
            ReleaseMouseCapture();
        }
    }
}
