/*
 * Defines a selector element with an integer destination and a drive-side flag, both held as WPF
 * dependency properties. Changes flow from static callbacks to protected virtual hooks, whose base
 * versions only invalidate the visual so the element re-renders. The static constructor makes the
 * element use the style keyed on its own type.
 */
using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    public class MovementVehicleOD : MovementSelectorElement
    {
        public static readonly DependencyProperty LocalDestinationProperty = DependencyProperty.Register("LocalDestination", typeof(int), typeof(MovementVehicleOD),
            new UIPropertyMetadata(0, LocalDestinationPropertyChanged));

        /// <summary>
        /// Defaults to true, so an element that never sets this property reports left-hand driving.
        /// </summary>
        public static readonly DependencyProperty DriveOnLeftProperty = DependencyProperty.Register("DriveOnLeft", typeof(bool), typeof(MovementVehicleOD),
            new UIPropertyMetadata(true, DriveOnLeftPropertyChanged));

        static MovementVehicleOD()
        {
            DefaultStyleKeyProperty.OverrideMetadata( typeof(MovementVehicleOD),
            new FrameworkPropertyMetadata(typeof(MovementVehicleOD)));
        }

        /// <summary>
        /// These forward to the instance virtuals; a subclass that overrides them without calling
        /// base loses the automatic redraw.
        /// </summary>
        private static void LocalDestinationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as MovementVehicleOD).LocalDestinationPropertyChanged(args); }
        private static void DriveOnLeftPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as MovementVehicleOD).DriveOnLeftPropertyChanged(args); }

        protected virtual void LocalDestinationPropertyChanged(DependencyPropertyChangedEventArgs args) { base.InvalidateVisual(); }
        protected virtual void DriveOnLeftPropertyChanged(DependencyPropertyChangedEventArgs args) { base.InvalidateVisual(); }

        /// <summary>
        /// The wrappers only read and write the stored value; the change callback fires only when
        /// the effective value actually changes.
        /// </summary>
        public int LocalDestination
        {
            get { return (int)GetValue(LocalDestinationProperty); }
            set { SetValue(LocalDestinationProperty, value); }
        }

        public bool DriveOnLeft
        {
            get { return (bool)GetValue(DriveOnLeftProperty); }
            set { SetValue(DriveOnLeftProperty, value); }
        }
    }
}
