/*
 * Extends the vehicle selector with two collections of opposing movements, one for pedestrians and
 * one for vehicles. Each property's static change callback casts the sender and forwards to a
 * protected virtual method. That method does nothing at this level, so a subclass reacts to a new
 * collection by overriding it. Click handling is passed unchanged to the base selector.
 */
using System.Collections;
using System.Windows;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls; 

public class MovementOpposingSelector : MovementVehicleLTRSelector {

    public static readonly DependencyProperty MovementPedsOpposingProperty = DependencyProperty.Register(nameof(MovementPedsOpposing), typeof(IEnumerable), typeof(MovementOpposingSelector),
        new UIPropertyMetadata(null, MovementPedsOpposingPropertyChanged));
    public static readonly DependencyProperty MovementVehiclesOpposingProperty = DependencyProperty.Register(nameof(MovementVehiclesOpposing), typeof(IEnumerable), typeof(MovementOpposingSelector),
        new UIPropertyMetadata(null, MovementVehiclesOpposingPropertyChanged));

    /// <summary>
    /// WPF calls this only for objects that own the registration, that is MovementOpposingSelector
    /// or a subclass, so the cast targets the right type.
    /// </summary>
    private static void MovementPedsOpposingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
        (obj as MovementOpposingSelector).MovementPedsOpposingPropertyChanged(args);
    }

    private static void MovementVehiclesOpposingPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
        (obj as MovementOpposingSelector).MovementVehiclesOpposingPropertyChanged(args);
    }

    public IEnumerable MovementPedsOpposing {
        get => (IEnumerable)GetValue(MovementPedsOpposingProperty);
        set => SetValue(MovementPedsOpposingProperty, value);
    }

    public IEnumerable MovementVehiclesOpposing {
        get => (IEnumerable)GetValue(MovementVehiclesOpposingProperty);
        set => SetValue(MovementVehiclesOpposingProperty, value);
    }

    protected override void OnSelectorElementClicked(RoutedEventArgs e) {

        base.OnSelectorElementClicked(e);

    }

    /// <summary>
    /// Empty here. Overrides receive both the old and the new collection through args.
    /// </summary>
    protected virtual void MovementPedsOpposingPropertyChanged(DependencyPropertyChangedEventArgs args) {
    }

    protected virtual void MovementVehiclesOpposingPropertyChanged(DependencyPropertyChangedEventArgs args) {
    }

    /// <summary>
    /// Gives this subclass its own default style key instead of inheriting the vehicle selector's
    /// style.
    /// </summary>
    static MovementOpposingSelector() {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementOpposingSelector), new FrameworkPropertyMetadata(typeof(MovementOpposingSelector)));
    }

    public MovementOpposingSelector() { }

}
