/*
 * The base selector for vehicle movements, holding two bitmap effects, one for slip movements and
 * one for continuous movements. Each property's static callback forwards to a protected virtual
 * method that calls InvalidateVisual, so swapping an effect redraws the selector.
 * MovementOpposingSelector builds on this class.
 */
using System.Windows;
using System.Windows.Media.Effects;

using CommunityToolkit.Mvvm.Messaging;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls; 

public class MovementVehicleLTRSelector : SiteBasedSelector {

    /// <summary>
    /// Both effects default to null. Nothing coerces or validates them, so any BitmapEffect, or
    /// none, is accepted.
    /// </summary>
    public static readonly DependencyProperty SlipMovementBitmapEffectProperty = DependencyProperty.Register(nameof(SlipMovementBitmapEffect), typeof(BitmapEffect), typeof(MovementVehicleLTRSelector),
        new UIPropertyMetadata(null, SlipMovementBitmapEffectPropertyChanged));
    public static readonly DependencyProperty ContinuousMovementBitmapEffectProperty = DependencyProperty.Register(nameof(ContinuousMovementBitmapEffect), typeof(BitmapEffect), typeof(MovementVehicleLTRSelector),
        new UIPropertyMetadata(null, ContinuousMovementBitmapEffectPropertyChanged));

    private static void SlipMovementBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
        (obj as MovementVehicleLTRSelector).SlipMovementBitmapEffectPropertyChanged(args);
    }

    private static void ContinuousMovementBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
        (obj as MovementVehicleLTRSelector).ContinuousMovementBitmapEffectPropertyChanged(args);
    }

    /// <summary>
    /// Overrides should keep the InvalidateVisual call. Without it, a new effect would not appear
    /// until something else caused a redraw.
    /// </summary>
    protected virtual void SlipMovementBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) {

        InvalidateVisual();

    }

    protected virtual void ContinuousMovementBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) {

        InvalidateVisual();

    }

    public BitmapEffect SlipMovementBitmapEffect {
        get => (BitmapEffect)GetValue(SlipMovementBitmapEffectProperty);
        set => SetValue(SlipMovementBitmapEffectProperty, value);
    }

    public BitmapEffect ContinuousMovementBitmapEffect {
        get => (BitmapEffect)GetValue(ContinuousMovementBitmapEffectProperty);
        set => SetValue(ContinuousMovementBitmapEffectProperty, value);
    }

    /// <summary>
    /// Points the default style key at this type, so the theme style defined for
    /// MovementVehicleLTRSelector is applied instead of the SiteBasedSelector style.
    /// </summary>
    static MovementVehicleLTRSelector() {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementVehicleLTRSelector), new FrameworkPropertyMetadata(typeof(MovementVehicleLTRSelector)));
    }

    public MovementVehicleLTRSelector() { }

}
