/*
 * A ListBox-derived control that steps its selection forwards and backwards through its items,
 * wrapping at either end, and exposes styling values for selected and unselected items, corner
 * radii and header content as dependency properties. Mouse-wheel input feeds into the same
 * MoveToNext and MoveToPrevious methods that callers can invoke directly. Most styling properties
 * share one change path: the registered callback casts the sender to SelectorBase and calls a
 * virtual handler that invalidates the visual. CornerRadius is different, because its handler
 * splits the value into separate header and content radii so the two parts can be rounded
 * independently.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;


namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Selector controls allow users to navigate forwards and backwards a list of items.
    /// </summary>
    public class SelectorBase() : ListBox
    {

        #region Data members

        /// <summary>
        /// Each callback lambda forwards to a protected virtual handler on the changed instance, so
        /// subclasses can change the reaction to a property change without re-registering the
        /// property. The red brush given here is one object that serves as the default for every
        /// instance that never sets this property.
        /// </summary>
        public static readonly DependencyProperty SelectedItemFillProperty = DependencyProperty.Register("SelectedItemFill",typeof(Brush),typeof(SelectorBase),new UIPropertyMetadata(new SolidColorBrush(Colors.Red), (o, a) => (o as SelectorBase).SelectedItemFillPropertyChanged(a)));

        public static readonly DependencyProperty SelectedItemStrokeProperty = DependencyProperty.Register("SelectedItemStroke", typeof(Brush), typeof(SelectorBase), new UIPropertyMetadata(new SolidColorBrush(Colors.Black), (o, a) => (o as SelectorBase).SelectedItemStrokePropertyChanged(a)));

        public static readonly DependencyProperty SelectedItemStrokeThicknessProperty = DependencyProperty.Register("SelectedItemStrokeThickness", typeof(double), typeof(SelectorBase), new UIPropertyMetadata(1.0, (o, a) => (o as SelectorBase).SelectedItemStrokeThicknessPropertyChanged(a)));

        public static readonly DependencyProperty SelectedItemStrokeLineJoinProperty = DependencyProperty.Register("SelectedItemStrokeLineJoin", typeof(PenLineJoin), typeof(SelectorBase), new UIPropertyMetadata(PenLineJoin.Round, (o, a) => (o as SelectorBase).SelectedItemStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// A null default means no effect is applied to selected items until one is set.
        /// </summary>
        public static readonly DependencyProperty SelectedItemBitmapEffectProperty = DependencyProperty.Register("SelectedItemBitmapEffect", typeof(BitmapEffect), typeof(SelectorBase), new UIPropertyMetadata(null, (o, a) => (o as SelectorBase).SelectedItemBitmapEffectPropertyChanged(a)));

        public static readonly DependencyProperty UnSelectedItemFillProperty = DependencyProperty.Register("UnSelectedItemFill", typeof(Brush), typeof(SelectorBase), new UIPropertyMetadata(new SolidColorBrush(Colors.LightGray), (o, a) => (o as SelectorBase).UnSelectedItemFillPropertyChanged(a)));

        public static readonly DependencyProperty UnSelectedItemStrokeProperty = DependencyProperty.Register("UnSelectedItemStroke", typeof(Brush), typeof(SelectorBase), new UIPropertyMetadata(new SolidColorBrush(Colors.Black), (o, a) => (o as SelectorBase).UnSelectedItemStrokePropertyChanged(a)));

        public static readonly DependencyProperty UnSelectedItemStrokeThicknessProperty = DependencyProperty.Register("UnSelectedItemStrokeThickness", typeof(double), typeof(SelectorBase), new UIPropertyMetadata(1.0, (o, a) => (o as SelectorBase).UnSelectedItemStrokeThicknessPropertyChanged(a)));

        public static readonly DependencyProperty UnSelectedItemStrokeLineJoinProperty = DependencyProperty.Register("UnSelectedItemStrokeLineJoin", typeof(PenLineJoin), typeof(SelectorBase), new UIPropertyMetadata(PenLineJoin.Round, (o, a) => (o as SelectorBase).UnSelectedItemStrokeLineJoinPropertyChanged(a)));

        public static readonly DependencyProperty UnSelectedItemBitmapEffectProperty = DependencyProperty.Register("UnSelectedItemBitmapEffect", typeof(BitmapEffect), typeof(SelectorBase), new UIPropertyMetadata(null, (o, a) => (o as SelectorBase).UnSelectedItemBitmapEffectPropertyChanged(a)));

        /// <summary>
        /// Changing this value rewrites CornerRadiusHeader and CornerRadiusContent through
        /// CornerRadiusPropertyChanged. The default of 3 on all corners matches the header and
        /// content defaults below, so the three agree even before any change.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty = DependencyProperty.Register("CornerRadius", typeof(CornerRadius), typeof(SelectorBase), new UIPropertyMetadata(new CornerRadius(3), (o, a) => (o as SelectorBase).CornerRadiusPropertyChanged(a)));

        /// <summary>
        /// Holds only the top corners and has no change callback. CornerRadiusPropertyChanged also
        /// writes it, so a value set here directly is replaced whenever CornerRadius later changes.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusHeaderProperty = DependencyProperty.Register("CornerRadiusHeader", typeof(CornerRadius), typeof(SelectorBase), new UIPropertyMetadata(new CornerRadius(3, 3, 0, 0)));

        /// <summary>
        /// Counterpart of CornerRadiusHeader holding only the bottom corners, and it is overwritten
        /// in the same way when CornerRadius changes.
        /// </summary>
        public static readonly DependencyProperty CornerRadiusContentProperty = DependencyProperty.Register("CornerRadiusContent", typeof(CornerRadius), typeof(SelectorBase), new UIPropertyMetadata(new CornerRadius(0, 0, 3, 3)));

        public static readonly DependencyProperty IsEditorProperty = DependencyProperty.Register("IsEditor", typeof(bool), typeof(SelectorBase), new UIPropertyMetadata(false, (o, a) => (o as SelectorBase).IsEditorPropertyChanged(a)));

        /// <summary>
        /// Title and HeaderButtons have no change callback and only store values for whatever binds
        /// to them.
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(SelectorBase), new UIPropertyMetadata(null));

        public static readonly DependencyProperty HeaderButtonsProperty = DependencyProperty.Register("HeaderButtons", typeof(ItemsControl), typeof(SelectorBase), new UIPropertyMetadata(null));

        #endregion


        #region Constructors

        /// <summary>
        /// Points the default style key at SelectorBase, so WPF resolves the theme style keyed by
        /// this type rather than the inherited ListBox style.
        /// </summary>
        static SelectorBase() => DefaultStyleKeyProperty.OverrideMetadata(typeof(SelectorBase), new FrameworkPropertyMetadata(typeof(SelectorBase)));

        #endregion

        #region Properties

        #region SelectedItemFill

        /// <summary>
        /// Like every wrapper below, this only reads and writes the dependency property; bindings,
        /// styles and animations set the property without passing through the setter, so change
        /// logic belongs in the matching handler, not here.
        /// </summary>
        public Brush SelectedItemFill { get => (Brush)GetValue(SelectedItemFillProperty); set => SetValue(SelectedItemFillProperty, value); }

        #endregion

        #region SelectedItemStroke

        public Brush SelectedItemStroke { get => (Brush)GetValue(SelectedItemStrokeProperty); set => SetValue(SelectedItemStrokeProperty, value); }

        #endregion

        #region SelectedItemStrokeThickness

        public double SelectedItemStrokeThickness { get => (double)GetValue(SelectedItemStrokeThicknessProperty); set => SetValue(SelectedItemStrokeThicknessProperty, value); }

        #endregion

        #region SelectedItemStrokeLineJoin

        public PenLineJoin SelectedItemStrokeLineJoin { get => (PenLineJoin)GetValue(SelectedItemStrokeLineJoinProperty); set => SetValue(SelectedItemStrokeLineJoinProperty, value); }

        #endregion

        #region SelectedItemBitmapEffect

        public BitmapEffect SelectedItemBitmapEffect { get => (BitmapEffect)GetValue(SelectedItemBitmapEffectProperty); set => SetValue(SelectedItemBitmapEffectProperty, value); }

        #endregion

        #region UnSelectedItemFill

        public Brush UnSelectedItemFill { get => (Brush)GetValue(UnSelectedItemFillProperty); set => SetValue(UnSelectedItemFillProperty, value); }

        #endregion

        #region UnSelectedItemStroke

        public Brush UnSelectedItemStroke { get => (Brush)GetValue(UnSelectedItemStrokeProperty); set => SetValue(UnSelectedItemStrokeProperty, value); }

        #endregion

        #region UnSelectedItemStrokeThickness

        public double UnSelectedItemStrokeThickness { get => (double)GetValue(UnSelectedItemStrokeThicknessProperty); set => SetValue(UnSelectedItemStrokeThicknessProperty, value); }

        #endregion

        #region UnSelectedItemStrokeLineJoin

        public PenLineJoin UnSelectedItemStrokeLineJoin { get => (PenLineJoin)GetValue(UnSelectedItemStrokeLineJoinProperty); set => SetValue(UnSelectedItemStrokeLineJoinProperty, value); }

        #endregion

        #region UnSelectedItemBitmapEffect

        public BitmapEffect UnSelectedItemBitmapEffect { get => (BitmapEffect)GetValue(UnSelectedItemBitmapEffectProperty); set => SetValue(UnSelectedItemBitmapEffectProperty, value); }

        #endregion

        #region CornerRadius

        public CornerRadius CornerRadius { get => (CornerRadius)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }

        #endregion

        #region CornerRadiusHeader

        public CornerRadius CornerRadiusHeader { get => (CornerRadius)GetValue(CornerRadiusHeaderProperty); set => SetValue(CornerRadiusHeaderProperty, value); }

        #endregion

        #region CornerRadiusContent

        public CornerRadius CornerRadiusContent { get => (CornerRadius)GetValue(CornerRadiusContentProperty); set => SetValue(CornerRadiusContentProperty, value); }

        #endregion

        #region IsEditor

        public bool IsEditor { get => (bool)GetValue(IsEditorProperty); set => SetValue(IsEditorProperty, value); }

        #endregion

        #region Title

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }

        #endregion

        #region HeaderButtons

        public ItemsControl HeaderButtons { get => (ItemsControl)GetValue(HeaderButtonsProperty); set => SetValue(HeaderButtonsProperty, value); }

        #endregion
        #endregion


        #region Public methods

        /// <summary>
        /// Advances the selection by one, wrapping from the last item back to the first, and does
        /// nothing when the list is empty.
        /// </summary>
        public virtual void MoveToNext()
        {
            if (Items is not null && Items.Count > 0)
            {
                // No selection (-1) and the last index both map to 0. With 3 items: index 1
                // becomes 2, index 2 becomes 0, and -1 becomes 0.
                SelectedIndex = SelectedIndex < 0 || SelectedIndex >= Items.Count - 1 ? 0 : SelectedIndex + 1;
            }
        }

        public virtual void MoveToPrevious()
        {
            if (Items is not null && Items.Count > 0)
            {
                // No selection (-1) and the first index both wrap to the last item. With 3 items:
                // index 0 becomes 2, -1 becomes 2, and 2 becomes 1.
                SelectedIndex = SelectedIndex <= 0 ? Items.Count - 1 : SelectedIndex - 1;
            }
        }

        public virtual void MoveToFirst()
        {
            // The empty-list guard keeps index 0 from being assigned when there is nothing to
            // select.
            if (Items is not null && Items.Count > 0)
            {
                SelectedIndex = 0;
            }
        }

        public virtual void MoveToLast()
        {
            if (Items is not null && Items.Count > 0)
            {
                // With 4 items this selects index 3.
                SelectedIndex = Items.Count - 1;
            }
        }


        #endregion


        #region Protected methods

        /// <summary>
        /// Each of these handlers ignores its argument and only requests a new render pass, so
        /// overriding one lets a subclass react to that single property.
        /// </summary>
        protected virtual void SelectedItemFillPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void SelectedItemStrokePropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void SelectedItemStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void SelectedItemStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void SelectedItemBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void UnSelectedItemFillPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void UnSelectedItemStrokePropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void UnSelectedItemStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void UnSelectedItemStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        protected virtual void UnSelectedItemBitmapEffectPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        /// <summary>
        /// Splits the combined radius into a top-only value for the header and a bottom-only value
        /// for the content. Example: CornerRadius (5,6,7,8) gives header (5,6,0,0) and content
        /// (0,0,7,8).
        /// </summary>
        protected virtual void CornerRadiusPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CornerRadiusHeader = new CornerRadius(CornerRadius.TopLeft, CornerRadius.TopRight, 0, 0);
            // CornerRadius takes its corners in the order top-left, top-right, bottom-right,
            // bottom-left, so the bottom values go in the last two positions in that order.
            CornerRadiusContent = new CornerRadius(0, 0, CornerRadius.BottomRight, CornerRadius.BottomLeft);
        }

        protected virtual void IsEditorPropertyChanged(DependencyPropertyChangedEventArgs args) => InvalidateVisual();

        /// <summary>
        /// The wheel event is not marked handled here, so routing continues after the selection
        /// moves.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            // A positive delta moves forward, while negative deltas and zero move back. For
            // example, Delta 120 calls MoveToNext and Delta -120 calls MoveToPrevious.
            if (e.Delta <= 0)
            {
                MoveToPrevious();
                // The early return keeps a single wheel notch from moving the selection twice.
                return;
            }

            MoveToNext();
        }

        #endregion
    }
}
