/*
 * A selector element for a pedestrian movement whose drawing depends on two integers, Stage and
 * MovementDisplayType. Changing either one, whether set directly or through a binding, invalidates
 * the visual, so the element is rendered again with the new value.
 */
using System.Windows;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls; 

public class MovementPed : MovementSelectorElement {

    /// <summary>
    /// Both properties default to 0. Their change callbacks run only when a new value differs from
    /// the previous one.
    /// </summary>
    public static readonly DependencyProperty StageProperty = DependencyProperty.Register(nameof(Stage), typeof(int), typeof(MovementPed),
        new UIPropertyMetadata(0, StagePropertyChanged));
    public static readonly DependencyProperty MovementDisplayTypeProperty = DependencyProperty.Register(nameof(MovementDisplayType), typeof(int), typeof(MovementPed),
        new UIPropertyMetadata(0, MovementDisplayTypePropertyChanged));

    private static void StagePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
        (obj as MovementPed).StagePropertyChanged(args);
    }

    private static void MovementDisplayTypePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
        (obj as MovementPed).MovementDisplayTypePropertyChanged(args);
    }

    /// <summary>
    /// Virtual so a subclass can add work. An override should keep the InvalidateVisual call, or
    /// the element will keep showing the old stage.
    /// </summary>
    protected virtual void StagePropertyChanged(DependencyPropertyChangedEventArgs args) {

        InvalidateVisual();

    }

    protected virtual void MovementDisplayTypePropertyChanged(DependencyPropertyChangedEventArgs args) {

        InvalidateVisual();

    }

    public int Stage {
        get => (int)GetValue(StageProperty);
        set => SetValue(StageProperty, value);
    }

    public int MovementDisplayType {
        get => (int)GetValue(MovementDisplayTypeProperty);
        set => SetValue(MovementDisplayTypeProperty, value);
    }

    /// <summary>
    /// Makes WPF look up the theme style keyed by MovementPed rather than by its base element type.
    /// </summary>
    static MovementPed() {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(MovementPed), new FrameworkPropertyMetadata(typeof(MovementPed)));
    }

    public MovementPed() { }

}
