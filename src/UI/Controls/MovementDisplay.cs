using System.Windows;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Represents a movement display control.
    /// </summary>
    /// <remarks>The control inherits from the base <see cref="Display"/> class and redraws itself whenever
    /// <see cref="MovementDisplayInfo"/> changes. Its default style is keyed to its own type.</remarks>
    public class MovementDisplay : Display
    {
        /// <summary>
        /// Registered with a null default, so MovementDisplayInfo is null until set; the changed
        /// callback runs only when the stored value actually differs, so assigning the same
        /// instance again does not redraw.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register(
            nameof(MovementDisplayInfo),
            typeof(Res_movementdisplay),
            typeof(MovementDisplay),
            new UIPropertyMetadata(null, MovementDisplayInfoPropertyChanged));

        static MovementDisplay()
        {
            // Without this override the control would pick up the base Display style instead of a
            // theme style keyed to MovementDisplay.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementDisplay), new FrameworkPropertyMetadata(typeof(MovementDisplay)));
        }

        protected virtual void MovementDisplayInfoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        /// <summary>
        /// WPF requires a static callback; it forwards to the virtual instance handler so derived
        /// displays can override the redraw behaviour.
        /// </summary>
        private static void MovementDisplayInfoPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as MovementDisplay)?.MovementDisplayInfoPropertyChanged(args);
        }

        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }
    }
}
