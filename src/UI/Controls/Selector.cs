/*
 * A WPF control that holds a list of items, a set of styling properties for selected, unselected
 * and unselectable items, and mouse handling that maps clicks to child SelectorElement controls.
 * Left and right presses are checked by point hit testing in the preview phase. A left press
 * raises a bubbling clicked event whose source is the nearest SelectorElement, and a right press
 * opens that element's context menu. The mouse wheel, MoveToNext and MoveToPrevious step the
 * current item of the default collection view of SelectableItems, wrapping at both ends through
 * DoSelectionChange. Static helpers climb the visual tree to the owning Selector, crossing from a
 * context menu to its PlacementTarget when needed.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace AlroVex.SI.UI.Controls
{
  /// <summary>
  /// Derived controls change behavior by overriding the protected virtual change handlers,
  /// OnSelectorElementClicked and DoSelectionChange. Code inside the visual tree reaches its
  /// instance through the static GetParentSelector helpers.
  /// </summary>
  public class Selector : Control
  {
    #region Properties

    /// <summary>
    /// Each static callback casts the changed object to Selector and forwards to the instance
    /// method of the same name. Because those instance methods are virtual, a subclass reacts to a
    /// property change by overriding one of them instead of registering new metadata.
    /// </summary>
    private static void IsEditorPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).IsEditorPropertyChanged(args); }
    private static void CornerRadiusPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).CornerRadiusPropertyChanged(args); }
    private static void SelectableItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectableItemsPropertyChanged(args); }
    private static void UnSelectableItemsPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemsPropertyChanged(args); }
    private static void SelectedItemBrushPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectedItemBrushPropertyChanged(args); }
    private static void UnSelectedItemBrushPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectedItemBrushPropertyChanged(args); }
    private static void UnSelectableItemBrushPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemBrushPropertyChanged(args); }
    private static void SelectedItemStrokePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectedItemStrokePropertyChanged(args); }
    private static void UnSelectedItemStrokePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectedItemStrokePropertyChanged(args); }
    private static void UnSelectableItemStrokePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemStrokePropertyChanged(args); }
    private static void SelectedItemStrokeThicknessPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectedItemStrokeThicknessPropertyChanged(args); }
    private static void UnSelectedItemStrokeThicknessPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectedItemStrokeThicknessPropertyChanged(args); }
    private static void UnSelectableItemStrokeThicknessPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemStrokeThicknessPropertyChanged(args); }
    private static void SelectedItemStrokeLineJoinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectedItemStrokeLineJoinPropertyChanged(args); }
    private static void UnSelectedItemStrokeLineJoinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectedItemStrokeLineJoinPropertyChanged(args); }
    private static void UnSelectableItemStrokeLineJoinPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemStrokeLineJoinPropertyChanged(args); }
    private static void SelectedItemBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectedItemBitmapEffectPropertyChanged(args); }
    private static void UnSelectedItemBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectedItemBitmapEffectPropertyChanged(args); }
    private static void UnSelectableItemBitmapEffectPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemBitmapEffectPropertyChanged(args); }
    private static void SelectedItemOpacityPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).SelectedItemOpacityPropertyChanged(args); }
    private static void UnSelectedItemOpacityPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectedItemOpacityPropertyChanged(args); }
    private static void UnSelectableItemOpacityPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) { (obj as Selector).UnSelectableItemOpacityPropertyChanged(args); }

    /// <summary>
    /// The default style key makes the theme style keyed on typeof(Selector) apply. A subclass that
    /// does not override DefaultStyleKey again inherits this metadata and looks up the same style.
    /// BorderThickness defaults to 1 on every side for this type only.
    /// </summary>
    static Selector() {
      DefaultStyleKeyProperty.OverrideMetadata(typeof(Selector), new FrameworkPropertyMetadata(typeof(Selector)));
      BorderThicknessProperty.OverrideMetadata(typeof(Selector), new FrameworkPropertyMetadata(new Thickness(1)));
    }

    /// <summary>
    /// Returns true only for a loaded Selector outside the designer whose SelectableItems is set.
    /// Any other sender, null included, fails the type test and throws instead of returning false.
    /// </summary>
    public static bool CanExecuteCheck(object sender)
    {
      if (!(sender is Selector))
        throw new System.Exception("Invalid Type");
      Selector selector = sender as Selector;
      if (DesignerProperties.GetIsInDesignMode(selector) || !selector.IsLoaded)
        return false;
      return (selector.SelectableItems != null);
    }

    /// <summary>
    /// The search starts with the given visual itself, so passing a Selector returns it unchanged.
    /// It returns the first Selector of any subclass, or null once the root is passed.
    /// </summary>
    public static Selector GetParentSelector(DependencyObject visual) { while ((visual != null) && !(visual is Selector)) { visual = VisualTreeHelper.GetParent(visual); } return visual as Selector; }

    /// <summary>
    /// The match is on the exact runtime type, so a control derived from typeSelector is passed
    /// over. For example, asking for typeof(Selector) skips a derived selector and keeps climbing
    /// toward an outer plain Selector, returning null if none exists.
    /// </summary>
    public static Selector GetParentSelector(DependencyObject visual, System.Type typeSelector)
    {
      while ((visual != null) && !(((visual is Selector) && (visual.GetType() == typeSelector))))
      {
        visual = VisualTreeHelper.GetParent(visual);
      }
      return (visual as Selector);
    }

    /// <summary>
    /// A ContextMenu is shown in its own popup tree, so climbing from a menu item never reaches the
    /// Selector directly. The walk goes up to the ContextMenu, then restarts from its
    /// PlacementTarget in the main tree.
    /// </summary>
    public static Selector GetParentSelectorFromMenuItem(System.Windows.Controls.MenuItem menuitem, System.Type typeSelector)
    {
      DependencyObject parent = menuitem;
      while (parent != null) {
        // The first ContextMenu found decides the result. With a PlacementTarget, the search goes
        // on from there with the exact-type overload. Without one, the loop breaks and null is
        // returned rather than climbing further.
        if (parent is System.Windows.Controls.ContextMenu) {
          System.Windows.Controls.ContextMenu contextmenu = parent as System.Windows.Controls.ContextMenu;
          if (contextmenu != null) {
            if (contextmenu.PlacementTarget != null) {
              return GetParentSelector(contextmenu.PlacementTarget, typeSelector);
            }
            break;
          }
        }
        parent = VisualTreeHelper.GetParent(parent);
      }
      return null;
    }


    public bool IsEditor
    {
      get { return (bool)GetValue(IsEditorProperty); }
      set { SetValue(IsEditorProperty, value); }
    }
    /// <summary>
    /// Defaults to false. A change only calls InvalidateVisual, so rendering code that reads the
    /// flag picks up the new value on the next render.
    /// </summary>
    public static readonly DependencyProperty IsEditorProperty = DependencyProperty.Register("IsEditor", typeof(bool), typeof(Selector), new UIPropertyMetadata(false, IsEditorPropertyChanged));


    public CornerRadius CornerRadius
    {
      get { return (CornerRadius)GetValue(CornerRadiusProperty); }
      set { SetValue(CornerRadiusProperty, value); }
    }
    /// <summary>
    /// Defaults to 3 on every corner. Each change rewrites CornerRadiusHeader and
    /// CornerRadiusContent from it, so values set directly on those two are replaced on the next
    /// change to this property.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(Selector), new UIPropertyMetadata(new CornerRadius(3), CornerRadiusPropertyChanged));


    public CornerRadius CornerRadiusHeader
    {
      get { return (CornerRadius)GetValue(CornerRadiusHeaderProperty); }
      set { SetValue(CornerRadiusHeaderProperty, value); }
    }
    /// <summary>
    /// These defaults equal what CornerRadiusPropertyChanged would derive from the default radius
    /// of 3. That matters because the change callback does not run for a default value, so the
    /// header and content radii start consistent without it. The content default follows below.
    /// </summary>
    public static readonly DependencyProperty CornerRadiusHeaderProperty = DependencyProperty.Register("CornerRadiusHeader", typeof(CornerRadius), typeof(Selector), new UIPropertyMetadata(new CornerRadius(3, 3, 0, 0)));


    public CornerRadius CornerRadiusContent
    {
      get { return (CornerRadius)GetValue(CornerRadiusContentProperty); }
      set { SetValue(CornerRadiusContentProperty, value); }
    }
    public static readonly DependencyProperty CornerRadiusContentProperty = DependencyProperty.Register("CornerRadiusContent", typeof(CornerRadius), typeof(Selector), new UIPropertyMetadata(new CornerRadius(0, 0, 3, 3)));


    public string Title
    {
      get { return (string)GetValue(TitleProperty); }
      set { SetValue(TitleProperty, value); }
    }
    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(Selector), new UIPropertyMetadata(string.Empty));


    public DataTemplate ContentTemplate
    {
      get { return (DataTemplate)GetValue(ContentTemplateProperty); }
      set { SetValue(ContentTemplateProperty, value); }
    }
    public static readonly DependencyProperty ContentTemplateProperty = DependencyProperty.Register("ContentTemplate", typeof(DataTemplate), typeof(Selector), new UIPropertyMetadata(null));


    public ItemsControl HeaderButtons
    {
      get { return (ItemsControl)GetValue(HeaderButtonsProperty); }
      set { SetValue(HeaderButtonsProperty, value); }
    }
    public static readonly DependencyProperty HeaderButtonsProperty = DependencyProperty.Register("HeaderButtons", typeof(ItemsControl), typeof(Selector), new UIPropertyMetadata(null));


    /// <summary>
    /// Source for the default collection view that the wheel and the MoveTo methods navigate. WPF
    /// shares the default view among all bindings to the same collection, so moving the current
    /// item here moves it for them too. When this is null, GetDefaultView returns null and
    /// navigation does nothing, and CanExecuteCheck returns false.
    /// </summary>
    public System.Collections.IEnumerable SelectableItems
    {
      get { return (System.Collections.IEnumerable)GetValue(SelectableItemsProperty); }
      set { SetValue(SelectableItemsProperty, value); }
    }
    public static readonly DependencyProperty SelectableItemsProperty = DependencyProperty.Register("SelectableItems", typeof(System.Collections.IEnumerable), typeof(Selector), new UIPropertyMetadata(null, SelectableItemsPropertyChanged));

    /// <summary>
    /// A bubbling routed event with plain RoutedEventArgs. Handlers attach through AddHandler on
    /// the registered field, and that field is also how it is raised.
    /// </summary>
    public event RoutedEventHandler SelectableItemsAddDelete
    {
      add { AddHandler(SelectableItemsAddDeleteEvent, value); }
      remove { RemoveHandler(SelectableItemsAddDeleteEvent, value); }
    }
    public static readonly RoutedEvent SelectableItemsAddDeleteEvent = EventManager.RegisterRoutedEvent("SelectableItemsAddDelete", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Selector));


    public System.Collections.IEnumerable UnSelectableItems
    {
      get { return (System.Collections.IEnumerable)GetValue(UnSelectableItemsProperty); }
      set { SetValue(UnSelectableItemsProperty, value); }
    }
    /// <summary>
    /// The change hook for this property is empty in this class. Setting it only stores the value
    /// for templates, bindings or subclasses to read.
    /// </summary>
    public static readonly DependencyProperty UnSelectableItemsProperty = DependencyProperty.Register("UnSelectableItems", typeof(System.Collections.IEnumerable), typeof(Selector), new UIPropertyMetadata(null, UnSelectableItemsPropertyChanged));


    /// <summary>
    /// The brush, stroke, stroke thickness, line join, bitmap effect and opacity properties come in
    /// three groups: selected, unselected and unselectable items. Every change in these groups only
    /// calls InvalidateVisual, so the control renders again with the new value. A default instance
    /// given in metadata is one object shared by every Selector that keeps the default.
    /// </summary>
    public Brush SelectedItemBrush
    {
      get { return (Brush)GetValue(SelectedItemBrushProperty); }
      set { SetValue(SelectedItemBrushProperty, value); }
    }
    public static readonly DependencyProperty SelectedItemBrushProperty = DependencyProperty.Register("SelectedItemBrush", typeof(Brush), typeof(Selector), new UIPropertyMetadata(new SolidColorBrush(Colors.Red), SelectedItemBrushPropertyChanged));


    public Brush UnSelectedItemBrush
    {
      get { return (Brush)GetValue(UnSelectedItemBrushProperty); }
      set { SetValue(UnSelectedItemBrushProperty, value); }
    }
    public static readonly DependencyProperty UnSelectedItemBrushProperty = DependencyProperty.Register("UnSelectedItemBrush", typeof(Brush), typeof(Selector), new UIPropertyMetadata(new SolidColorBrush(Colors.LightGray), UnSelectedItemBrushPropertyChanged));


    public Brush UnSelectableItemBrush
    {
      get { return (Brush)GetValue(UnSelectableItemBrushProperty); }
      set { SetValue(UnSelectableItemBrushProperty, value); }
    }
    public static readonly DependencyProperty UnSelectableItemBrushProperty = DependencyProperty.Register("UnSelectableItemBrush", typeof(Brush), typeof(Selector), new UIPropertyMetadata(new SolidColorBrush(Colors.LightGray), UnSelectableItemBrushPropertyChanged));


    public Brush SelectedItemStroke
    {
      get { return (Brush)GetValue(SelectedItemStrokeProperty); }
      set { SetValue(SelectedItemStrokeProperty, value); }
    }
    public static readonly DependencyProperty SelectedItemStrokeProperty = DependencyProperty.Register("SelectedItemStroke", typeof(Brush), typeof(Selector), new UIPropertyMetadata(new SolidColorBrush(Colors.Black), SelectedItemStrokePropertyChanged));


    public Brush UnSelectedItemStroke
    {
      get { return (Brush)GetValue(UnSelectedItemStrokeProperty); }
      set { SetValue(UnSelectedItemStrokeProperty, value); }
    }
    public static readonly DependencyProperty UnSelectedItemStrokeProperty = DependencyProperty.Register("UnSelectedItemStroke", typeof(Brush), typeof(Selector), new UIPropertyMetadata(new SolidColorBrush(Colors.Black), UnSelectedItemStrokePropertyChanged));


    public Brush UnSelectableItemStroke
    {
      get { return (Brush)GetValue(UnSelectableItemStrokeProperty); }
      set { SetValue(UnSelectableItemStrokeProperty, value); }
    }
    public static readonly DependencyProperty UnSelectableItemStrokeProperty = DependencyProperty.Register("UnSelectableItemStroke", typeof(Brush), typeof(Selector), new UIPropertyMetadata(new SolidColorBrush(Colors.Black), UnSelectableItemStrokePropertyChanged));


    public double SelectedItemStrokeThickness
    {
      get { return (double)GetValue(SelectedItemStrokeThicknessProperty); }
      set { SetValue(SelectedItemStrokeThicknessProperty, value); }
    }
    public static readonly DependencyProperty SelectedItemStrokeThicknessProperty = DependencyProperty.Register("SelectedItemStrokeThickness", typeof(double), typeof(Selector), new UIPropertyMetadata(0.5, SelectedItemStrokeThicknessPropertyChanged));


    public double UnSelectedItemStrokeThickness
    {
      get { return (double)GetValue(UnSelectedItemStrokeThicknessProperty); }
      set { SetValue(UnSelectedItemStrokeThicknessProperty, value); }
    }
    public static readonly DependencyProperty UnSelectedItemStrokeThicknessProperty = DependencyProperty.Register("UnSelectedItemStrokeThickness", typeof(double), typeof(Selector), new UIPropertyMetadata(0.5, UnSelectedItemStrokeThicknessPropertyChanged));


    public double UnSelectableItemStrokeThickness
    {
      get { return (double)GetValue(UnSelectableItemStrokeThicknessProperty); }
      set { SetValue(UnSelectableItemStrokeThicknessProperty, value); }
    }
    public static readonly DependencyProperty UnSelectableItemStrokeThicknessProperty = DependencyProperty.Register("UnSelectableItemStrokeThickness", typeof(double), typeof(Selector), new UIPropertyMetadata(0.5, UnSelectableItemStrokeThicknessPropertyChanged));


    public PenLineJoin SelectedItemStrokeLineJoin
    {
      get { return (PenLineJoin)GetValue(SelectedItemStrokeLineJoinProperty); }
      set { SetValue(SelectedItemStrokeLineJoinProperty, value); }
    }
    public static readonly DependencyProperty SelectedItemStrokeLineJoinProperty = DependencyProperty.Register("SelectedItemStrokeLineJoin", typeof(PenLineJoin), typeof(Selector), new UIPropertyMetadata(PenLineJoin.Round, SelectedItemStrokeLineJoinPropertyChanged));


    public PenLineJoin UnSelectedItemStrokeLineJoin
    {
      get { return (PenLineJoin)GetValue(UnSelectedItemStrokeLineJoinProperty); }
      set { SetValue(UnSelectedItemStrokeLineJoinProperty, value); }
    }
    public static readonly DependencyProperty UnSelectedItemStrokeLineJoinProperty = DependencyProperty.Register("UnSelectedItemStrokeLineJoin", typeof(PenLineJoin), typeof(Selector), new UIPropertyMetadata(PenLineJoin.Round, UnSelectedItemStrokeLineJoinPropertyChanged));


    public PenLineJoin UnSelectableItemStrokeLineJoin
    {
      get { return (PenLineJoin)GetValue(UnSelectableItemStrokeLineJoinProperty); }
      set { SetValue(UnSelectableItemStrokeLineJoinProperty, value); }
    }
    public static readonly DependencyProperty UnSelectableItemStrokeLineJoinProperty = DependencyProperty.Register("UnSelectableItemStrokeLineJoin", typeof(PenLineJoin), typeof(Selector), new UIPropertyMetadata(PenLineJoin.Round, UnSelectableItemStrokeLineJoinPropertyChanged));


    public BitmapEffect SelectedItemBitmapEffect
    {
      get { return (BitmapEffect)GetValue(SelectedItemBitmapEffectProperty); }
      set { SetValue(SelectedItemBitmapEffectProperty, value); }
    }
    public static readonly DependencyProperty SelectedItemBitmapEffectProperty = DependencyProperty.Register("SelectedItemBitmapEffect", typeof(BitmapEffect), typeof(Selector), new UIPropertyMetadata(null, SelectedItemBitmapEffectPropertyChanged));


    public BitmapEffect UnSelectedItemBitmapEffect
    {
      get { return (BitmapEffect)GetValue(UnSelectedItemBitmapEffectProperty); }
      set { SetValue(UnSelectedItemBitmapEffectProperty, value); }
    }
    public static readonly DependencyProperty UnSelectedItemBitmapEffectProperty = DependencyProperty.Register("UnSelectedItemBitmapEffect", typeof(BitmapEffect), typeof(Selector), new UIPropertyMetadata(null, UnSelectedItemBitmapEffectPropertyChanged));


    public BitmapEffect UnSelectableItemBitmapEffect
    {
      get { return (BitmapEffect)GetValue(UnSelectableItemBitmapEffectProperty); }
      set { SetValue(UnSelectableItemBitmapEffectProperty, value); }
    }
    public static readonly DependencyProperty UnSelectableItemBitmapEffectProperty = DependencyProperty.Register("UnSelectableItemBitmapEffect", typeof(BitmapEffect), typeof(Selector), new UIPropertyMetadata(null, UnSelectableItemBitmapEffectPropertyChanged));


    /// <summary>
    /// The CLR wrapper is named SelectedItemBitmapOpacity, but the property is registered as
    /// SelectedItemOpacity under the field SelectedItemOpacityProperty. Code that calls GetValue or
    /// SetValue, and XAML that refers to the registered name, must use SelectedItemOpacity.
    /// </summary>
    public double SelectedItemBitmapOpacity
    {
      get { return (double)GetValue(SelectedItemOpacityProperty); }
      set { SetValue(SelectedItemOpacityProperty, value); }
    }
    public static readonly DependencyProperty SelectedItemOpacityProperty = DependencyProperty.Register("SelectedItemOpacity", typeof(double), typeof(Selector), new UIPropertyMetadata(1.0, SelectedItemOpacityPropertyChanged));


    public double UnSelectedItemOpacity
    {
      get { return (double)GetValue(UnSelectedItemOpacityProperty); }
      set { SetValue(UnSelectedItemOpacityProperty, value); }
    }
    public static readonly DependencyProperty UnSelectedItemOpacityProperty = DependencyProperty.Register("UnSelectedItemOpacity", typeof(double), typeof(Selector), new UIPropertyMetadata(1.0, UnSelectedItemOpacityPropertyChanged));


    public double UnSelectableItemOpacity
    {
      get { return (double)GetValue(UnSelectableItemOpacityProperty); }
      set { SetValue(UnSelectableItemOpacityProperty, value); }
    }
    /// <summary>
    /// Unselectable items default to half opacity, while the selected and unselected groups default
    /// to 1.0.
    /// </summary>
    public static readonly DependencyProperty UnSelectableItemOpacityProperty = DependencyProperty.Register("UnSelectableItemOpacity", typeof(double), typeof(Selector), new UIPropertyMetadata(0.5, UnSelectableItemOpacityPropertyChanged));

    /// <summary>
    /// The wrapper name SelectorItemClicked differs from the registered name SelectorElementClicked
    /// and its field SelectorElementClickedEvent. The event is raised from the left-press hit test
    /// with the clicked SelectorElement as the event source.
    /// </summary>
    public event RoutedEventHandler SelectorItemClicked
    {
      add { AddHandler(SelectorElementClickedEvent, value); }
      remove { RemoveHandler(SelectorElementClickedEvent, value); }
    }
    public static readonly RoutedEvent SelectorElementClickedEvent = EventManager.RegisterRoutedEvent("SelectorElementClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(Selector));


    /// <summary>
    /// The item count is found by enumerating the whole source on every call. OfType&lt;object&gt;
    /// drops null entries, and a filter on the view is not applied. Either of these makes the count
    /// differ from the number of items the view holds, which DoSelectionChange depends on for its
    /// wrap at the last position.
    /// </summary>
    public void MoveToNext()
    {
      var view = CollectionViewSource.GetDefaultView(SelectableItems);
      if (view != null)
        DoSelectionChange(view, SelectableItems.OfType<object>().Count(), true);
    }

    /// <summary>
    /// Same as MoveToNext in the backward direction. Position 0 wraps to the last item of the view.
    /// </summary>
    public void MoveToPrevious()
    {
      var view = CollectionViewSource.GetDefaultView(SelectableItems);
      if (view != null)
        DoSelectionChange(view, SelectableItems.OfType<object>().Count(), false);
    }

    /// <summary>
    /// The climb starts at the parent, so a hit visual that is itself a SelectorElement is not
    /// returned. Its nearest SelectorElement ancestor is returned instead, or null when the root is
    /// reached.
    /// </summary>
    protected DependencyObject GetSelectorElementParent(DependencyObject ob)
    {
      do
      {
        ob = VisualTreeHelper.GetParent(ob);
      }
      while ((ob != null) && !(ob is SelectorElement));
      return ob;
    }

    /// <summary>
    /// A point hit test reports visuals from the topmost down, so this callback sees the front-most
    /// visual under the cursor first. It returns Continue to keep looking deeper, and Stop once an
    /// event is raised, so one press raises at most one clicked event.
    /// </summary>
    private HitTestResultBehavior HitTestResultLeftClick(HitTestResult result)
    {
      if (result.VisualHit is FrameworkElement)
      {
        FrameworkElement element = result.VisualHit as FrameworkElement;
        // Visuals that are hidden, not hit-test visible or without a Tag are passed over, and the
        // search moves to the next visual under the point. Only a tagged visual can select its
        // enclosing SelectorElement.
        if (element.IsVisible && (element.Tag != null) && element.IsHitTestVisible)
        {
          DependencyObject parent = GetSelectorElementParent(result.VisualHit);
          if (parent != null)
          {
            // The args carry the SelectorElement as their source instead of the hit visual, so
            // handlers learn which element was clicked from the source. The mouse event itself is
            // not marked handled.
            OnSelectorElementClicked(new RoutedEventArgs(SelectorElementClickedEvent, parent));
            return HitTestResultBehavior.Stop;
          }
        }
      }
      return HitTestResultBehavior.Continue;
    }

    /// <summary>
    /// Uses the same tagged-visual test as the left-press callback. On a match it opens the
    /// SelectorElement's context menu instead of raising an event.
    /// </summary>
    private HitTestResultBehavior HitTestResultRightClick(HitTestResult result)
    {
      if (result.VisualHit is FrameworkElement)
      {
        FrameworkElement element = result.VisualHit as FrameworkElement;
        if (element.IsVisible && (element.Tag != null) && element.IsHitTestVisible)
        {
          DependencyObject parent = GetSelectorElementParent(result.VisualHit);
          if (parent != null)
          {
            SelectorElement selectorelement = parent as SelectorElement;
            if ((selectorelement.ContextMenu != null) && (!selectorelement.ContextMenu.IsOpen))
            {
              // Setting PlacementTarget to the element lets GetParentSelectorFromMenuItem climb
              // from a clicked menu item back to this Selector. The IsOpen check keeps a second
              // right press from reopening a menu that is already showing.
              selectorelement.ContextMenu.PlacementTarget = selectorelement;
              selectorelement.ContextMenu.IsOpen = true;
            }
            // The search stops at the first tagged SelectorElement even when it has no context
            // menu or its menu is already open, so elements deeper under the point are never
            // tried.
            return HitTestResultBehavior.Stop;
          }
        }
      }
      return HitTestResultBehavior.Continue;
    }

    /// <summary>
    /// Returning Continue for every target lets the hit test visit the whole subtree under the
    /// point. This private filter, not DoHitTestFilter, is what both press handlers pass to
    /// VisualTreeHelper.HitTest.
    /// </summary>
    private HitTestFilterBehavior HitTestFilter(DependencyObject potentialHitTestTarget)
    {
      return HitTestFilterBehavior.Continue;
    }


    /// <summary>
    /// The event is raised on this Selector with the SelectorElement already set as its source, and
    /// it bubbles up from here. An override that does not call the base stops the event from being
    /// raised.
    /// </summary>
    protected virtual void OnSelectorElementClicked(RoutedEventArgs e) { RaiseEvent(e); }
    protected virtual HitTestFilterBehavior DoHitTestFilter(DependencyObject potentialHitTestTarget) { return HitTestFilterBehavior.Continue; }
    protected virtual void IsEditorPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }

    /// <summary>
    /// The header takes the top corners and the content takes the bottom corners of the overall
    /// radius. For example, CornerRadius(5, 6, 7, 8) gives a header of (5, 6, 0, 0) and content of
    /// (0, 0, 7, 8). The CornerRadius constructor order is top-left, top-right, bottom-right,
    /// bottom-left.
    /// </summary>
    protected virtual void CornerRadiusPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
      CornerRadiusHeader = new CornerRadius(CornerRadius.TopLeft, CornerRadius.TopRight, 0, 0);
      CornerRadiusContent = new CornerRadius(0, 0, CornerRadius.BottomRight, CornerRadius.BottomLeft);
    }

    /// <summary>
    /// Empty hooks, so changing either item collection has no effect here beyond storing it.
    /// Subclasses override them to react.
    /// </summary>
    protected virtual void SelectableItemsPropertyChanged(DependencyPropertyChangedEventArgs args) { }
    protected virtual void UnSelectableItemsPropertyChanged(DependencyPropertyChangedEventArgs args) { }

    /// <summary>
    /// Each styling change only asks for a new render. An override that skips the base must call
    /// InvalidateVisual itself, or the old look stays on screen.
    /// </summary>
    protected virtual void SelectedItemBrushPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectedItemBrushPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectableItemBrushPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void SelectedItemBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectedItemBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectableItemBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void SelectedItemStrokePropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectedItemStrokePropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectableItemStrokePropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void SelectedItemStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectedItemStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectableItemStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void SelectedItemStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectedItemStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectableItemStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void SelectedItemOpacityPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectedItemOpacityPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }
    protected virtual void UnSelectableItemOpacityPropertyChanged(DependencyPropertyChangedEventArgs args) { InvalidateVisual(); }

    /// <summary>
    /// Wraps at both ends instead of stopping. The movenext flag picks the direction: true steps
    /// toward the end, and false steps toward position 0. Callers pass the item count in
    /// viewlength, so it must equal the number of items the view holds, or the wrap at the last
    /// position is never taken.
    /// </summary>
    protected virtual void DoSelectionChange(ICollectionView view, int viewlength, bool movenext)
    {
      if (!movenext)
      {
        // When movenext is false, the current position steps back by one, and position 0 wraps to
        // the last item. With 4 items, 0 becomes 3 and 2 becomes 1.
        if (view.CurrentPosition == 0)
          view.MoveCurrentToLast();
        else
          view.MoveCurrentToPrevious();
      }
      else
      {
        // When movenext is true, the current position steps forward by one, and the last position
        // wraps to the first. With 4 items, 3 becomes 0. A position of -1 (before the first item)
        // is not the last position, so it moves to 0.
        if (view.CurrentPosition == (viewlength - 1))
          view.MoveCurrentToFirst();
        else
          view.MoveCurrentToNext();
      }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// The preview event tunnels down from the root, so this hit test runs and raises the clicked
    /// event before any descendant sees the press. The point is taken in this control's coordinates
    /// because the hit test starts at this control.
    /// </summary>
    protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
    {
      base.OnPreviewMouseLeftButtonDown(e);
      Point pt = e.GetPosition(this);
      VisualTreeHelper.HitTest(this, HitTestFilter, HitTestResultLeftClick, new PointHitTestParameters(pt));
    }

    /// <summary>
    /// Runs the right-press hit test, which can open a SelectorElement's context menu during the
    /// tunnel phase, before child controls get the press.
    /// </summary>
    protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
    {
      base.OnPreviewMouseRightButtonDown(e);
      Point pt = e.GetPosition(this);
      VisualTreeHelper.HitTest(this, HitTestFilter, HitTestResultRightClick, new PointHitTestParameters(pt));
    }


    protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
    {
      base.OnMouseRightButtonDown(e);
    }

    /// <summary>
    /// A positive Delta, from turning the wheel away from the user, moves to the next item. A zero
    /// or negative Delta moves to the previous one. For example, a Delta of 120 moves from position
    /// 3 of 4 items back to 0. The event is not marked handled, so it keeps routing after the
    /// selection moves.
    /// </summary>
    protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
    {
      base.OnPreviewMouseWheel(e);
      var view = CollectionViewSource.GetDefaultView(SelectableItems);
      if (view != null)
        DoSelectionChange(view, SelectableItems.OfType<object>().Count(), (e.Delta > 0));
    }
    #endregion
  }
}
