/*
 * Defines a selector element whose four styled values, two integers and two bitmap effects, are
 * stored as WPF dependency properties. Each property registers a static change callback that
 * forwards to a protected virtual instance method, and the base version of each of these methods
 * only calls InvalidateVisual. As a result, setting any of these properties through its wrapper, a
 * binding or a style schedules a fresh render. The static constructor points the default style key
 * at this type, so a theme style keyed on it is applied instead of the base class's.
 */
using System.Windows;
using System.Windows.Media.Effects;

namespace AlroVex.SI.UI.Controls
{
    public class MovementVehicleLTR : MovementSelectorElement
    {
        /// <summary>
        /// The integer defaults to 0, and any int is accepted because no validation callback is
        /// registered.
        /// </summary>
        public static readonly DependencyProperty TurnDesignationProperty = DependencyProperty.Register("TurnDesignation", typeof(int), typeof(MovementVehicleLTR),
            new UIPropertyMetadata(0, TurnDesignationPropertyChanged));

        public static readonly DependencyProperty MovementTypeProperty = DependencyProperty.Register("MovementType", typeof(int), typeof(MovementVehicleLTR),
            new UIPropertyMetadata(0, MovementTypePropertyChanged));

        /// <summary>
        /// Defaults to null, so no effect applies until one is assigned.
        /// </summary>
        public static readonly DependencyProperty SlipLaneBitmapEffectProperty = DependencyProperty.Register("SlipLaneBitmapEffect", typeof(BitmapEffect), typeof(MovementVehicleLTR),
            new UIPropertyMetadata(null, SlipLaneBitmapEffectPropertyChanged));

        public static readonly DependencyProperty ContinuousLaneBitmapEffectProperty = DependencyProperty.Register("ContinuousLaneBitmapEffect", typeof(BitmapEffect), typeof(MovementVehicleLTR), 
            new UIPropertyMetadata(null, ContinuousLaneBitmapEffectPropertyChanged));

        /// <summary>
        /// Runs once before the type is first used; without this override, instances would keep
        /// resolving the style keyed on the inherited default key.
        /// </summary>
        static MovementVehicleLTR()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementVehicleLTR), 
            new FrameworkPropertyMetadata(typeof(MovementVehicleLTR)));
        }

        /// <summary>
        /// The registration API requires static callbacks; each one casts the sender back to this
        /// type and dispatches to the matching virtual, so a subclass can react to one property
        /// without touching the others.
        /// </summary>
        private static void TurnDesignationPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as MovementVehicleLTR).TurnDesignationPropertyChanged(args); }
        private static void MovementTypePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as MovementVehicleLTR).MovementTypePropertyChanged(args); }
        private static void SlipLaneBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as MovementVehicleLTR).SlipLaneBitmapEffectPropertyChanged(args); }
        private static void ContinuousLaneBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as MovementVehicleLTR).ContinuousLaneBitmapEffectPropertyChanged(args); }

        /// <summary>
        /// An override that does not call base skips this InvalidateVisual call, and changing the
        /// property would then no longer trigger a redraw.
        /// </summary>
        protected virtual void TurnDesignationPropertyChanged(DependencyPropertyChangedEventArgs args) { base.InvalidateVisual(); }
        protected virtual void MovementTypePropertyChanged(DependencyPropertyChangedEventArgs args) { base.InvalidateVisual(); }
        protected virtual void SlipLaneBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) { base.InvalidateVisual(); }
        protected virtual void ContinuousLaneBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) { base.InvalidateVisual(); }

        /// <summary>
        /// The wrappers only call GetValue and SetValue, so bindings and styles that bypass them
        /// still raise the change callbacks; assigning a value equal to the current effective value
        /// raises none.
        /// </summary>
        public int TurnDesignation
        {
            get { return (int)GetValue(TurnDesignationProperty); }
            set { SetValue(TurnDesignationProperty, value); }
        }

        public int MovementType
        {
            get { return (int)GetValue(MovementTypeProperty); }
            set { SetValue(MovementTypeProperty, value); }
        }

        public BitmapEffect SlipLaneBitmapEffect
        {
            get { return (BitmapEffect)GetValue(SlipLaneBitmapEffectProperty); }
            set { SetValue(SlipLaneBitmapEffectProperty, value); }
        }

        public BitmapEffect ContinuousLaneBitmapEffect
        {
            get { return (BitmapEffect)GetValue(ContinuousLaneBitmapEffectProperty); }
            set { SetValue(ContinuousLaneBitmapEffectProperty, value); }
        }
    }
}
