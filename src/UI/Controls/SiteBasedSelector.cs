/*
 * A Selector control built around a Site object, with four dependency properties that control how
 * the site's outline is painted: fill brush, stroke brush, stroke thickness and line-join style.
 * The static constructor points the default style key at this type, so the theme style declared
 * for SiteBasedSelector provides its look. Each outline property change calls InvalidateVisual, so
 * the next render uses the new value. A change to Site goes to a virtual hook that derived classes
 * can override.
 */
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls;

public class SiteBasedSelector : Selector
{
    /// <summary>
    /// The Site this selector is based on. A change calls SitePropertyChanged on the instance.
    /// </summary>
    public static readonly DependencyProperty SiteProperty
            = DependencyProperty.Register(nameof(Site), typeof(Site), typeof(SiteBasedSelector),
                                          new UIPropertyMetadata(null, SitePropertyChanged));
    /// <summary>
    /// The default fill is white. The default stroke below is black, 0.5 units thick with round
    /// joins, which gives a thin dark outline on a light fill.
    /// </summary>
    public static readonly DependencyProperty SiteOutlineFillProperty
            = DependencyProperty.Register(nameof(SiteOutlineFill), typeof(Brush), typeof(SiteBasedSelector),
                                          new UIPropertyMetadata(Brushes.White, SiteOutlineFillPropertyChanged));
    public static readonly DependencyProperty SiteOutlineStrokeProperty
            = DependencyProperty.Register(nameof(SiteOutlineStroke), typeof(Brush), typeof(SiteBasedSelector),
                                          new UIPropertyMetadata(Brushes.Black, SiteOutlineStrokePropertyChanged));
    public static readonly DependencyProperty SiteOutlineStrokeThicknessProperty
            = DependencyProperty.Register(nameof(SiteOutlineStrokeThickness), typeof(double), typeof(SiteBasedSelector),
                                          new UIPropertyMetadata(0.5d, SiteOutlineStrokeThicknessPropertyChanged));
    /// <summary>
    /// Round joins smooth the corners where outline segments meet. Miter or Bevel would give sharp
    /// or cut corners.
    /// </summary>
    public static readonly DependencyProperty SiteOutlineStrokeLineJoinProperty
            = DependencyProperty.Register(nameof(SiteOutlineStrokeLineJoin), typeof(PenLineJoin), typeof(SiteBasedSelector),
                                          new UIPropertyMetadata(PenLineJoin.Round, SiteOutlineStrokeLineJoinPropertyChanged));

    /// <summary>
    /// Each static callback forwards to the virtual handler of the same name. The `as` cast
    /// succeeds because the properties are registered only for SiteBasedSelector.
    /// </summary>
    private static void SitePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SiteBasedSelector).SitePropertyChanged(args);
    private static void SiteOutlineFillPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SiteBasedSelector).SiteOutlineFillPropertyChanged(args);
    private static void SiteOutlineStrokePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SiteBasedSelector).SiteOutlineStrokePropertyChanged(args);
    private static void SiteOutlineStrokeThicknessPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SiteBasedSelector).SiteOutlineStrokeThicknessPropertyChanged(args);
    private static void SiteOutlineStrokeLineJoinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as SiteBasedSelector).SiteOutlineStrokeLineJoinPropertyChanged(args);

    /// <summary>
    /// Without this override the control would keep the Selector default style key and would not
    /// pick up a style keyed to SiteBasedSelector.
    /// </summary>
    static SiteBasedSelector()
        => DefaultStyleKeyProperty.OverrideMetadata(typeof(SiteBasedSelector), new FrameworkPropertyMetadata(typeof(SiteBasedSelector)));

    public Site Site
    {
        get => (Site)GetValue(SiteProperty);
        set => SetValue(SiteProperty, value);
    }

    public Brush SiteOutlineFill
    {
        get => (Brush)GetValue(SiteOutlineFillProperty);
        set => SetValue(SiteOutlineFillProperty, value);
    }

    public Brush SiteOutlineStroke
    {
        get => (Brush)GetValue(SiteOutlineStrokeProperty);
        set => SetValue(SiteOutlineStrokeProperty, value);
    }

    public double SiteOutlineStrokeThickness
    {
        get => (double)GetValue(SiteOutlineStrokeThicknessProperty);
        set => SetValue(SiteOutlineStrokeThicknessProperty, value);
    }

    public PenLineJoin SiteOutlineStrokeLineJoin
    {
        get => (PenLineJoin)GetValue(SiteOutlineStrokeLineJoinProperty);
        set => SetValue(SiteOutlineStrokeLineJoinProperty, value);
    }

    /// <summary>
    /// Left empty here. Subclasses can override it to rebuild anything that depends on the new
    /// Site.
    /// </summary>
    protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {

    }

    /// <summary>
    /// A new fill brush takes effect only after a fresh render pass, so the control invalidates its
    /// visual.
    /// </summary>
    protected virtual void SiteOutlineFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        => InvalidateVisual();

    protected virtual void SiteOutlineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        => InvalidateVisual();

    /// <summary>
    /// A new stroke width changes how the outline is drawn, so the control invalidates its visual
    /// to repaint with it.
    /// </summary>
    protected virtual void SiteOutlineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        => InvalidateVisual();

    protected virtual void SiteOutlineStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        => InvalidateVisual();
}
