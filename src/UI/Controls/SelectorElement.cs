/*
 * A WPF control that exposes its appearance as dependency properties: fill and stroke brushes,
 * stroke thickness, line join, text, text rotation, text brush, and a clipping switch. Every
 * property except TextRotation has a change callback. Each callback goes through a static
 * forwarder to a virtual instance method that invalidates the visual, so OnRender runs again.
 * Among these values, OnRender reads only CanvasClipping. When clipping is on and the control's
 * single visual child is a Canvas, DoClipping rebuilds that canvas's Clip from its visible
 * children tagged "clip".
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    public class SelectorElement : Control
    {
        /// <summary>
        /// Identifiers created once in the static constructor. Each one backs the CLR wrapper
        /// property of the same name below.
        /// </summary>
        public static readonly DependencyProperty SelectorElementBrushProperty;
        public static readonly DependencyProperty SelectorElementStrokeProperty;
        public static readonly DependencyProperty SelectorElementStrokeThicknessProperty;
        public static readonly DependencyProperty SelectorElementStrokeLineJoinProperty;
        public static readonly DependencyProperty TextProperty;
        public static readonly DependencyProperty TextRotationProperty;
        public static readonly DependencyProperty TextBrushProperty;
        public static readonly DependencyProperty CanvasClippingProperty;

        /// <summary>
        /// Defaults are a gray fill, a black stroke 0.5 thick, round line joins, empty text,
        /// rotation 0, a gray text brush and clipping off.
        /// </summary>
        static SelectorElement()
        {
            SelectorElementBrushProperty = DependencyProperty.Register(
                "SelectorElementBrush", typeof(Brush), typeof(SelectorElement),
                new UIPropertyMetadata(Brushes.Gray, SelectorElementBrushPropertyChanged));
            SelectorElementStrokeProperty = DependencyProperty.Register(
                "SelectorElementStroke", typeof(Brush), typeof(SelectorElement),
                new UIPropertyMetadata(Brushes.Black, SelectorElementStrokePropertyChanged));
            SelectorElementStrokeThicknessProperty = DependencyProperty.Register(
                "SelectorElementStrokeThickness", typeof(double), typeof(SelectorElement),
                new UIPropertyMetadata(0.5, SelectorElementStrokeThicknessPropertyChanged));
            SelectorElementStrokeLineJoinProperty = DependencyProperty.Register(
                "SelectorElementStrokeLineJoin", typeof(PenLineJoin), typeof(SelectorElement),
                new UIPropertyMetadata(PenLineJoin.Round, SelectorElementStrokeLineJoinPropertyChanged));
            TextProperty = DependencyProperty.Register(
                "Text", typeof(string), typeof(SelectorElement),
                new UIPropertyMetadata(string.Empty, TextPropertyChanged));
            // No changed callback is registered here, so changing TextRotation does not invalidate
            // the visual through this class.
            TextRotationProperty = DependencyProperty.Register(
                "TextRotation", typeof(int), typeof(SelectorElement),
                new UIPropertyMetadata(0));
            TextBrushProperty = DependencyProperty.Register(
                "TextBrush", typeof(Brush), typeof(SelectorElement),
                new UIPropertyMetadata(Brushes.Gray, TextBrushPropertyChanged));
            CanvasClippingProperty = DependencyProperty.Register(
                "CanvasClipping", typeof(bool), typeof(SelectorElement),
                new UIPropertyMetadata(false, CanvasClippingPropertyChanged));
        }

        /// <summary>
        /// Static callbacks are what the property metadata accepts. Each one casts the sender with
        /// as and calls the matching instance method.
        /// </summary>
        private static void SelectorElementBrushPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).SelectorElementBrushPropertyChanged(args);
        private static void SelectorElementStrokePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).SelectorElementStrokePropertyChanged(args);
        private static void SelectorElementStrokeThicknessPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).SelectorElementStrokeThicknessPropertyChanged(args);
        private static void SelectorElementStrokeLineJoinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).SelectorElementStrokeLineJoinPropertyChanged(args);
        private static void TextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).TextPropertyChanged(args);
        private static void TextBrushPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).TextBrushPropertyChanged(args);
        private static void CanvasClippingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SelectorElement).CanvasClippingPropertyChanged(args);

        /// <summary>
        /// These are virtual so a derived control can react to one property. The base versions only
        /// call InvalidateVisual, which schedules OnRender and therefore a fresh clip.
        /// </summary>
        protected virtual void SelectorElementBrushPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();
        protected virtual void SelectorElementStrokePropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();
        protected virtual void SelectorElementStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();
        protected virtual void SelectorElementStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();
        protected virtual void TextPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();
        protected virtual void TextBrushPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();
        protected virtual void CanvasClippingPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        public Brush SelectorElementBrush { get => (Brush)GetValue(SelectorElementBrushProperty); set => SetValue(SelectorElementBrushProperty, value); }
        public Brush SelectorElementStroke { get => (Brush)GetValue(SelectorElementStrokeProperty); set => SetValue(SelectorElementStrokeProperty, value); }
        public double SelectorElementStrokeThickness { get => (double)GetValue(SelectorElementStrokeThicknessProperty); set => SetValue(SelectorElementStrokeThicknessProperty, value); }
        public PenLineJoin SelectorElementStrokeLineJoin { get => (PenLineJoin)GetValue(SelectorElementStrokeLineJoinProperty); set => SetValue(SelectorElementStrokeLineJoinProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        /// <summary>
        /// Only a getter is exposed, so the value can be changed only through TextRotationProperty,
        /// for example with SetValue, a binding or a style.
        /// </summary>
        public int TextRotation { get => (int)GetValue(TextRotationProperty); }
        public Brush TextBrush { get => (Brush)GetValue(TextBrushProperty); set => SetValue(TextBrushProperty, value); }
        public bool CanvasClipping { get => (bool)GetValue(CanvasClippingProperty); set => SetValue(CanvasClippingProperty, value); }

        /// <summary>
        /// Replaces the Clip of the template's root Canvas with the union of the shapes marked for
        /// clipping. It returns without touching anything when CanvasClipping is false.
        /// </summary>
        protected virtual void DoClipping()
        {
            if (!CanvasClipping)
            {
                return;
            }

            try
            {
                // Clipping needs exactly one direct visual child, which must be a Canvas. With no
                // applied template, or a different root, the existing clip is left as it is.
                if (VisualTreeHelper.GetChildrenCount(this) != 1)
                {
                    return;
                }

                if (VisualTreeHelper.GetChild(this, 0) is not Canvas canvas)
                {
                    return;
                }

                // A new geometry is assigned before any children are examined, so each render
                // discards the previous clip. If no child qualifies, the canvas is clipped by an
                // empty geometry and nothing inside it shows.
                PathGeometry pathGeometry = new();
                canvas.Clip = pathGeometry;

                // Only children that are Visible and whose Tag is the string "clip" contribute.
                // Collapsed or hidden markers drop out on the next render.
                foreach (var child in canvas.Children.OfType<UIElement>().Where(i => i.Visibility == Visibility.Visible && (string)(i as FrameworkElement).Tag == "clip"))
                {
                    if (child is Rectangle)
                    {
                        // Position comes from the attached Canvas.Left and Canvas.Top, and size
                        // from DesiredSize. For example, Left 10, Top 5 and a desired size of
                        // 40x20 give Rect(10, 5, 40, 20). PathGeometry's default EvenOdd fill rule
                        // makes areas where two clip shapes overlap fall outside the clip.
                        pathGeometry.AddGeometry(new RectangleGeometry(new Rect((double)child.GetValue(Canvas.LeftProperty), (double)child.GetValue(Canvas.TopProperty), child.DesiredSize.Width, child.DesiredSize.Height)));
                    }
                    else if (child is Path)
                    {
                        // The path's Data is cloned before it is added, so the clip is built from
                        // a copy rather than the path's own geometry object.
                        pathGeometry.AddGeometry((child as Path).Data.Clone());
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Base rendering runs first, then the clip is recomputed. Every InvalidateVisual from the
        /// property callbacks therefore also refreshes the clip.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            base.OnRender(drawingContext);
            DoClipping();
        }
    }
}
