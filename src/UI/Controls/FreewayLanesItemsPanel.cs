/*
 * A Canvas-based items panel with two dependency properties: IsTwoWay, whose changes ask for a new
 * arrange pass, and LanesListBox, the ListBox whose data the panel follows. Setting LanesListBox
 * stores the default collection view of that list's ItemsSource and subscribes to the list's
 * DataContextChanged. After that, each non-null data context replaces the stored view. Any change
 * to the new view's collection asks for the panel to be redrawn.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls;

public class FreewayLanesItemsPanel : Canvas
{
    public static readonly DependencyProperty IsTwoWayProperty
            = DependencyProperty.Register(nameof(IsTwoWay), typeof(bool), typeof(FreewayLanesItemsPanel),
                                          new UIPropertyMetadata(false, IsTwoWayPropertyChanged));
    public static readonly DependencyProperty LanesListBoxProperty
            = DependencyProperty.Register(nameof(LanesListBox), typeof(ListBox), typeof(FreewayLanesItemsPanel),
                                          new UIPropertyMetadata(null, LanesListBoxPropertyChanged));

    /// <summary>
    /// Holds the view the panel watches. It starts as the view of the list's ItemsSource and is
    /// then replaced by the view of each non-null data context the list receives.
    /// </summary>
    private ICollectionView _view;

    /// <summary>
    /// These static callbacks are registered only on this class's properties, so the sender is
    /// always a FreewayLanesItemsPanel. They pass the change on to the virtual instance handlers.
    /// </summary>
    private static void IsTwoWayPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as FreewayLanesItemsPanel).IsTwoWayPropertyChanged(args);
    private static void LanesListBoxPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as FreewayLanesItemsPanel).LanesListBoxPropertyChanged(args);

    public bool IsTwoWay
    {
        get => (bool)GetValue(IsTwoWayProperty);
        set => SetValue(IsTwoWayProperty, value);
    }

    public ListBox LanesListBox
    {
        get => (ListBox)GetValue(LanesListBoxProperty);
        set => SetValue(LanesListBoxProperty, value);
    }

    protected virtual void IsTwoWayPropertyChanged(DependencyPropertyChangedEventArgs args)
        => InvalidateArrange();

    protected virtual void LanesListBoxPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        // If the new value is null or not a ListBox, the stored view and all handlers stay as they
        // were.
        if (args.NewValue is ListBox listBox)
        {
            _view = System.Windows.Data.CollectionViewSource.GetDefaultView(listBox.ItemsSource);
            listBox.DataContextChanged += LanesCanvas_DataContextChanged;
        }
    }

    private void LanesCanvas_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // A null data context is ignored, so the view of the last non-null context stays in place.
        if (e.NewValue != null)
        {
            _view = System.Windows.Data.CollectionViewSource.GetDefaultView(e.NewValue);
            _view.CollectionChanged += _view_CollectionChanged;
        }
    }

    private void _view_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        => InvalidateVisual();

    /// <summary>
    /// Gives back the offered size unchanged as the panel's final size.
    /// </summary>
    protected override Size ArrangeOverride(Size arrangeSize)
    {
        var count = InternalChildren.Count;

        return arrangeSize;
    }
}
