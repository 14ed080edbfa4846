/*
 * A WPF control that holds five dependency properties: an Exists flag, an integer
 * LocalDestination, fill and stroke brushes, and a stroke thickness. The static constructor
 * registers them with the defaults false, 0, Gray, Black and 1.0. Each change callback only calls
 * InvalidateVisual, so any change to any of the five asks WPF to render the control again. The
 * static constructor also re-keys the default style to ODArrow, so the control's look comes from a
 * theme style targeting this type.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    public class ODArrow : Control
    {
        public static readonly DependencyProperty ExistsProperty;

        public static readonly DependencyProperty LocalDestinationProperty;

        public static readonly DependencyProperty ODArrowFillProperty;

        public static readonly DependencyProperty ODArrowStrokeProperty;

        public static readonly DependencyProperty ODArrowStrokeThicknessProperty;

        static ODArrow()
        {
            // Each callback casts the sender to ODArrow and forwards to a protected virtual
            // instance handler, so subclasses can override how a change is handled.
            ExistsProperty = DependencyProperty.Register("Exists", typeof(bool), typeof(ODArrow),
                new UIPropertyMetadata(false, (s, e) => ((ODArrow)s).ExistsPropertyChanged(e)));

            LocalDestinationProperty = DependencyProperty.Register("LocalDestination", typeof(int), typeof(ODArrow),
                new UIPropertyMetadata(0, (s, e) => ((ODArrow)s).LocalDestinationPropertyChanged(e)));

            ODArrowFillProperty = DependencyProperty.Register("ODArrowFill", typeof(Brush), typeof(ODArrow),
                new UIPropertyMetadata(Brushes.Gray, (s, e) => ((ODArrow)s).ODArrowFillPropertyChanged(e)));

            ODArrowStrokeProperty = DependencyProperty.Register("ODArrowStroke", typeof(Brush), typeof(ODArrow),
                new UIPropertyMetadata(Brushes.Black, (s, e) => ((ODArrow)s).ODArrowStrokePropertyChanged(e)));

            ODArrowStrokeThicknessProperty = DependencyProperty.Register("ODArrowStrokeThickness", typeof(double), typeof(ODArrow),
                new UIPropertyMetadata(1.0, (s, e) => ((ODArrow)s).ODArrowStrokeThicknessPropertyChanged(e)));

            // Without this override, WPF would look up Control's default style instead of one
            // keyed on typeof(ODArrow).
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ODArrow), new FrameworkPropertyMetadata(typeof(ODArrow)));
        }

        /// <summary>
        /// These wrappers only call GetValue and SetValue; bindings, styles and animations go to
        /// the registered property directly, so logic added here would be bypassed.
        /// </summary>
        public bool Exists
        {
            get { return (bool)GetValue(ExistsProperty); }
            set { SetValue(ExistsProperty, value); }
        }

        public int LocalDestination
        {
            get { return (int)GetValue(LocalDestinationProperty); }
            set { SetValue(LocalDestinationProperty, value); }
        }

        public Brush ODArrowFill
        {
            get { return (Brush)GetValue(ODArrowFillProperty); }
            set { SetValue(ODArrowFillProperty, value); }
        }

        public Brush ODArrowStroke
        {
            get { return (Brush)GetValue(ODArrowStrokeProperty); }
            set { SetValue(ODArrowStrokeProperty, value); }
        }

        public double ODArrowStrokeThickness
        {
            get { return (double)GetValue(ODArrowStrokeThicknessProperty); }
            set { SetValue(ODArrowStrokeThicknessProperty, value); }
        }

        /// <summary>
        /// The args are ignored; an override that does not call the base method will not trigger
        /// the redraw.
        /// </summary>
        protected virtual void ExistsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LocalDestinationPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ODArrowFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ODArrowStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ODArrowStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
    }
}
