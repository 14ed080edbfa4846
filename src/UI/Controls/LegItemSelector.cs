/*
 * A WPF selector control, built on SelectorBase, that picks among the Leg_item entries in its
 * Items collection. The static constructor ties it to a theme style keyed by its own type. Nine of
 * its dependency properties (ShowByOD, the short-lane and lane-discipline brushes, stroke
 * thicknesses and line joins, and the canvas size) each have their own change callback, and each
 * callback only calls InvalidateVisual so a new value is redrawn. When IsEditor is true,
 * navigation is handled by the base class. Otherwise navigation steps only among leg items that
 * have a Lane, comparing their Position values and wrapping around at either end.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Control for selecting a leg item.
    /// </summary>
    public class LegItemSelector : SelectorBase
    {
        /// <summary>
        /// The lane of the selected leg item; null while no lane item is selected.
        /// </summary>
        public Lane Lane => (SelectedItem as Leg_item)?.Lane;


        #region Public properties and fields ==================================================================

        #region Dependency properties -----------------------------------------------------------------------

        /// <summary>
        /// Defaults to true. Changing it only triggers a redraw through ShowByODPropertyChanged.
        /// </summary>
        public bool ShowByOD
        {
            get { return (bool)GetValue(ShowByODProperty); }
            set { SetValue(ShowByODProperty, value); }
        }
        /// <summary>
        /// Each registration's change lambda casts the sender with "as" and forwards to an instance
        /// method, so derived classes can override the reaction to a property change.
        /// </summary>
        public static readonly DependencyProperty ShowByODProperty =
            DependencyProperty.Register("ShowByOD",
                                        typeof(bool), typeof(LegItemSelector),
                                        new UIPropertyMetadata(true, (o, a) => (o as LegItemSelector).ShowByODPropertyChanged(a)));

        /// <summary>
        /// Defaults to Brushes.Gray.
        /// </summary>
        public Brush ShortLaneFill
        {
            get { return (Brush)GetValue(ShortLaneFillProperty); }
            set { SetValue(ShortLaneFillProperty, value); }
        }
        public static readonly DependencyProperty ShortLaneFillProperty =
            DependencyProperty.Register("ShortLaneFill",
                                        typeof(Brush), typeof(LegItemSelector),
                                        new UIPropertyMetadata(Brushes.Gray, (o, a) => (o as LegItemSelector).ShortLaneFillPropertyChanged(a)));

        /// <summary>
        /// Defaults to Brushes.Transparent, so the outline is invisible until a visible brush is
        /// assigned, whatever ShortLaneStrokeThickness is.
        /// </summary>
        public Brush ShortLaneStroke
        {
            get { return (Brush)GetValue(ShortLaneStrokeProperty); }
            set { SetValue(ShortLaneStrokeProperty, value); }
        }
        public static readonly DependencyProperty ShortLaneStrokeProperty =
            DependencyProperty.Register("ShortLaneStroke",
                                        typeof(Brush), typeof(LegItemSelector),
                                        new UIPropertyMetadata(Brushes.Transparent, (o, a) => (o as LegItemSelector).ShortLaneStrokePropertyChanged(a)));

        /// <summary>
        /// Defaults to 1.0. The value is not validated or coerced here.
        /// </summary>
        public double ShortLaneStrokeThickness
        {
            get { return (double)GetValue(ShortLaneStrokeThicknessProperty); }
            set { SetValue(ShortLaneStrokeThicknessProperty, value); }
        }
        public static readonly DependencyProperty ShortLaneStrokeThicknessProperty =
            DependencyProperty.Register("ShortLaneStrokeThickness",
                                        typeof(double), typeof(LegItemSelector),
                                        new UIPropertyMetadata(1.0, (o, a) => (o as LegItemSelector).ShortLaneStrokeThicknessPropertyChanged(a)));

        /// <summary>
        /// Defaults to PenLineJoin.Round.
        /// </summary>
        public PenLineJoin ShortLaneStrokeLineJoin
        {
            get { return (PenLineJoin)GetValue(ShortLaneStrokeLineJoinProperty); }
            set { SetValue(ShortLaneStrokeLineJoinProperty, value); }
        }
        public static readonly DependencyProperty ShortLaneStrokeLineJoinProperty =
            DependencyProperty.Register("ShortLaneStrokeLineJoin",
                                        typeof(PenLineJoin), typeof(LegItemSelector),
                                        new UIPropertyMetadata(PenLineJoin.Round, (o, a) => (o as LegItemSelector).ShortLaneStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// The fill and the stroke (below) both default to Brushes.Black.
        /// </summary>
        public Brush LaneDisciplineFill
        {
            get { return (Brush)GetValue(LaneDisciplineFillProperty); }
            set { SetValue(LaneDisciplineFillProperty, value); }
        }
        public static readonly DependencyProperty LaneDisciplineFillProperty =
            DependencyProperty.Register("LaneDisciplineFill",
                                        typeof(Brush), typeof(LegItemSelector),
                                        new UIPropertyMetadata(Brushes.Black, (o, a) => (o as LegItemSelector).LaneDisciplineFillPropertyChanged(a)));

        public Brush LaneDisciplineStroke
        {
            get { return (Brush)GetValue(LaneDisciplineStrokeProperty); }
            set { SetValue(LaneDisciplineStrokeProperty, value); }
        }
        public static readonly DependencyProperty LaneDisciplineStrokeProperty =
            DependencyProperty.Register("LaneDisciplineStroke",
                                        typeof(Brush), typeof(LegItemSelector),
                                        new UIPropertyMetadata(Brushes.Black, (o, a) => (o as LegItemSelector).LaneDisciplineStrokePropertyChanged(a)));

        /// <summary>
        /// Defaults to 1.0, the same as the short-lane thickness.
        /// </summary>
        public double LaneDisciplineStrokeThickness
        {
            get { return (double)GetValue(LaneDisciplineStrokeThicknessProperty); }
            set { SetValue(LaneDisciplineStrokeThicknessProperty, value); }
        }
        public static readonly DependencyProperty LaneDisciplineStrokeThicknessProperty =
            DependencyProperty.Register("LaneDisciplineStrokeThickness",
                                        typeof(double), typeof(LegItemSelector),
                                        new UIPropertyMetadata(1.0, (o, a) => (o as LegItemSelector).LaneDisciplineStrokeThicknessPropertyChanged(a)));

        /// <summary>
        /// Defaults to PenLineJoin.Round.
        /// </summary>
        public PenLineJoin LaneDisciplineStrokeLineJoin
        {
            get { return (PenLineJoin)GetValue(LaneDisciplineStrokeLineJoinProperty); }
            set { SetValue(LaneDisciplineStrokeLineJoinProperty, value); }
        }
        public static readonly DependencyProperty LaneDisciplineStrokeLineJoinProperty =
            DependencyProperty.Register("LaneDisciplineStrokeLineJoin",
                                        typeof(PenLineJoin), typeof(LegItemSelector),
                                        new UIPropertyMetadata(PenLineJoin.Round, (o, a) => (o as LegItemSelector).LaneDisciplineStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// Defaults to 450.0. As with every property here, a change only invalidates the visual and
        /// does not itself resize the control.
        /// </summary>
        public double CanvasWidth
        {
            get { return (double)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }
        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register("CanvasWidth",
                                        typeof(double), typeof(LegItemSelector),
                                        new UIPropertyMetadata(450.0, (o, a) => (o as LegItemSelector).CanvasWidthPropertyChanged(a)));

        /// <summary>
        /// Defaults to 77.0.
        /// </summary>
        public double CanvasHeight
        {
            get { return (double)GetValue(CanvasHeightProperty); }
            set { SetValue(CanvasHeightProperty, value); }
        }
        public static readonly DependencyProperty CanvasHeightProperty =
            DependencyProperty.Register("CanvasHeight",
                                        typeof(double), typeof(LegItemSelector),
                                        new UIPropertyMetadata(77.0, (o, a) => (o as LegItemSelector).CanvasHeightPropertyChanged(a)));

        /// <summary>
        /// Registered without a change callback, so setting it causes no redraw from this class. It
        /// defaults to false.
        /// </summary>
        public bool IsShowingCurrentMCDisciplineOnly
        {
            get { return (bool)GetValue(IsShowingCurrentMCDisciplineOnlyProperty); }
            set { SetValue(IsShowingCurrentMCDisciplineOnlyProperty, value); }
        }
        public static readonly DependencyProperty IsShowingCurrentMCDisciplineOnlyProperty =
            DependencyProperty.Register("IsShowingCurrentMCDisciplineOnly", typeof(bool), typeof(LegItemSelector),
                                        new UIPropertyMetadata(false));

        /// <summary>
        /// Also registered without a callback and defaulting to false. This class does not read it.
        /// </summary>
        public bool IsGeometryEditable
        {
            get { return (bool)GetValue(IsGeometryEditableProperty); }
            set { SetValue(IsGeometryEditableProperty, value); }
        }
        public static readonly DependencyProperty IsGeometryEditableProperty =
            DependencyProperty.Register("IsGeometryEditable", typeof(bool), typeof(LegItemSelector),
                                        new UIPropertyMetadata(false));

        #endregion // Dependency properties .................................................................

        #region Constructor ---------------------------------------------------------------------------------

        static LegItemSelector()
        {
            // Overriding the default style key makes WPF look up the theme style keyed by
            // LegItemSelector instead of the one for SelectorBase. Without it, the control would
            // render with the base class template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegItemSelector), new FrameworkPropertyMetadata(typeof(LegItemSelector)));
        }
        #endregion // Constructor ............................................................................

        #region Methods -------------------------------------------------------------------------------------

        /// <summary>
        /// Moves to the next item.
        /// </summary>
        public override void MoveToNext()
        {
            // In editor mode, all four Move methods defer to SelectorBase and skip the lane
            // filtering below.
            if (this.IsEditor)
            {
                base.MoveToNext();
            }
            else
            {
                // If nothing is selected, or the selection is not a Leg_item, the method does
                // nothing. It never makes an initial selection.
                var currentItem = this.SelectedItem as Leg_item;

                if (currentItem != null)
                {
                    // This deferred query skips leg items without a Lane. It may be enumerated
                    // twice on the next line, once for each FirstOrDefault.
                    var legItems = Items.OfType<Leg_item>().Where(i => i.Lane != null);
                    // This takes the first item in collection order whose Position is greater than
                    // the current one, so it lands on the adjacent Position only if Items is
                    // ordered by Position. Example with lane items at Positions 1, 3, 5: from 3 it
                    // goes to 5. From 5 nothing is greater, so it wraps to the first item, 1. The
                    // current item's own Position is used even if that item has no Lane.
                    var newItem = legItems.FirstOrDefault(i => i.Position > currentItem.Position) ?? legItems.FirstOrDefault();

                    // This is null only when no leg item has a Lane, in which case the selection
                    // stays unchanged.
                    if (newItem != null)
                        this.SelectedItem = newItem;
                }
            }
        }

        /// <summary>
        /// Moves to the previous item.
        /// </summary>
        public override void MoveToPrevious()
        {
            if (this.IsEditor)
            {
                base.MoveToPrevious();
            }
            else
            {
                var currentItem = this.SelectedItem as Leg_item;

                if (currentItem != null)
                {
                    var legItems = Items.OfType<Leg_item>().Where(i => i.Lane != null);
                    // This mirrors MoveToNext using LastOrDefault. With lane items at Positions 1,
                    // 3, 5 in that order, from 5 it goes to 3, and from 1 nothing is lower, so it
                    // wraps to the last item, 5.
                    var newItem = legItems.LastOrDefault(i => i.Position < currentItem.Position) ?? legItems.LastOrDefault();

                    if (newItem != null)
                        this.SelectedItem = newItem;

                }
            }
        }

        /// <summary>
        /// Moves to the first item.
        /// </summary>
        public override void MoveToFirst()
        {
            // Outside editor mode, this picks the first lane-bearing Leg_item in collection order,
            // not the one with the lowest Position. If there is none, SelectedItem is reassigned
            // its own current value, which may be null.
            if (this.IsEditor)
                base.MoveToFirst();
            else
                this.SelectedItem = Items.OfType<Leg_item>().FirstOrDefault(i => i.Lane != null) ?? this.SelectedItem;
        }

        /// <summary>
        /// Moves to the last item.
        /// </summary>
        public override void MoveToLast()
        {
            // The same as MoveToFirst but from the end: it takes the last lane-bearing Leg_item in
            // collection order, or else keeps the current selection.
            if (this.IsEditor)
                base.MoveToLast();
            else
                this.SelectedItem = Items.OfType<Leg_item>().LastOrDefault(i => i.Lane != null) ?? this.SelectedItem;
        }

        #endregion // Methods ................................................................................

        /// <summary>
        /// The empty body does not call base.OnPreviewMouseWheel, so any preview wheel handling in
        /// the base classes is skipped for this control. The event is not marked handled, so it
        /// keeps routing.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
        }

        #region Dependency property changed callbacks -------------------------------------------------------

        /// <summary>
        /// Like every change callback below, this ignores the old and new values in args and just
        /// calls InvalidateVisual so WPF renders the control again. Because the callbacks are
        /// virtual, a derived class can add work, and should call base to keep the redraw.
        /// </summary>
        protected virtual void ShowByODPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the short-lane fill changes.
        /// </summary>
        protected virtual void ShortLaneFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the short-lane outline brush changes.
        /// </summary>
        protected virtual void ShortLaneStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the short-lane outline thickness changes.
        /// </summary>
        protected virtual void ShortLaneStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the short-lane corner join style changes.
        /// </summary>
        protected virtual void ShortLaneStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the lane-discipline fill changes.
        /// </summary>
        protected virtual void LaneDisciplineFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the lane-discipline outline brush changes.
        /// </summary>
        protected virtual void LaneDisciplineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the lane-discipline outline thickness changes.
        /// </summary>
        protected virtual void LaneDisciplineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after the lane-discipline corner join style changes.
        /// </summary>
        protected virtual void LaneDisciplineStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after CanvasWidth changes. The new width is not pushed into Width or into any
        /// layout size here.
        /// </summary>
        protected virtual void CanvasWidthPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Redraws after CanvasHeight changes, handled the same way as the width.
        /// </summary>
        protected virtual void CanvasHeightPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        #endregion // Dependency property changed callbacks ..................................................

        #endregion
    }
}
