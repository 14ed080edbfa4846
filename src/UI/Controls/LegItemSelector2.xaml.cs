/*
 * A WPF selector control built on SelectorBase that holds the look and size settings for drawing
 * short lanes and lane disciplines on a canvas, and changes how selection moves through its items.
 * Outside editor mode (IsEditor false) the four Move overrides step only through Leg_item entries
 * that have a Lane, and MoveToNext and MoveToPrevious wrap around at the ends; in editor mode each
 * one hands off to the SelectorBase version. Most appearance and size properties have a change
 * callback that calls InvalidateVisual, so a new value leads to a redraw.
 * HorizontalScrollBarShifted, IsShowingCurrentMCDisciplineOnly, LaneDisciplineComboboxSelectedItem
 * and IsGeometryEditable have no callback and only store their value.
 */
namespace AlroVex.SI.UI.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Linq;

    using AlroVex.SI.Data;

    /// <summary>
    /// Uses the lookless control pattern: the static constructor points the default style key at
    /// this type, so its template comes from a style keyed to LegItemSelector2.
    /// </summary>
    public class LegItemSelector2 : SelectorBase
    {
        /// <summary>
        /// The lane of the selected leg item; null while no lane item is selected.
        /// </summary>
        public Lane Lane => (SelectedItem as Leg_item)?.Lane;

        /// <summary>
        /// Registered without a change callback, so setting it stores the flag and causes no redraw
        /// from this class; default is false.
        /// </summary>
        public static readonly DependencyProperty HorizontalScrollBarShiftedProperty =
            DependencyProperty.Register(
                "HorizontalScrollBarShifted",
                typeof(bool),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to true. The callback casts the sender with as, which works because WPF only
        /// raises it for LegItemSelector2 instances or subclasses, the registered owner type.
        /// </summary>
        public static readonly DependencyProperty ShowByODProperty =
            DependencyProperty.Register(
                "ShowByOD",
                typeof(bool),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(true, (o, a) => (o as LegItemSelector2).ShowByODPropertyChanged(a)));

        /// <summary>
        /// First of four short-lane drawing settings (fill, stroke, thickness, line join). Each one
        /// redraws through its own virtual callback; default fill is gray.
        /// </summary>
        public static readonly DependencyProperty ShortLaneFillProperty =
            DependencyProperty.Register(
                "ShortLaneFill",
                typeof(Brush),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    Brushes.Gray,
                    (o, a) => (o as LegItemSelector2).ShortLaneFillPropertyChanged(a)));

        /// <summary>
        /// Defaults to a transparent stroke, so short-lane outlines draw nothing visible until a
        /// brush is set.
        /// </summary>
        public static readonly DependencyProperty ShortLaneStrokeProperty =
            DependencyProperty.Register(
                "ShortLaneStroke",
                typeof(Brush),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    Brushes.Transparent,
                    (o, a) => (o as LegItemSelector2).ShortLaneStrokePropertyChanged(a)));

        /// <summary>
        /// Stroke thickness in device-independent units, default 1.0; only shows when
        /// ShortLaneStroke is not transparent.
        /// </summary>
        public static readonly DependencyProperty ShortLaneStrokeThicknessProperty =
            DependencyProperty.Register(
                "ShortLaneStrokeThickness",
                typeof(double),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    1.0,
                    (o, a) => (o as LegItemSelector2).ShortLaneStrokeThicknessPropertyChanged(a)));

        /// <summary>
        /// Round is the default join, so corners of short-lane outlines come out rounded.
        /// </summary>
        public static readonly DependencyProperty ShortLaneStrokeLineJoinProperty =
            DependencyProperty.Register(
                "ShortLaneStrokeLineJoin",
                typeof(PenLineJoin),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    PenLineJoin.Round,
                    (o, a) => (o as LegItemSelector2).ShortLaneStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// First of four lane-discipline drawing settings, mirroring the short-lane group; fill and
        /// stroke both default to black.
        /// </summary>
        public static readonly DependencyProperty LaneDisciplineFillProperty =
            DependencyProperty.Register(
                "LaneDisciplineFill",
                typeof(Brush),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    Brushes.Black,
                    (o, a) => (o as LegItemSelector2).LaneDisciplineFillPropertyChanged(a)));

        public static readonly DependencyProperty LaneDisciplineStrokeProperty =
            DependencyProperty.Register(
                "LaneDisciplineStroke",
                typeof(Brush),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    Brushes.Black,
                    (o, a) => (o as LegItemSelector2).LaneDisciplineStrokePropertyChanged(a)));

        public static readonly DependencyProperty LaneDisciplineStrokeThicknessProperty =
            DependencyProperty.Register(
                "LaneDisciplineStrokeThickness",
                typeof(double),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    1.0,
                    (o, a) => (o as LegItemSelector2).LaneDisciplineStrokeThicknessPropertyChanged(a)));

        public static readonly DependencyProperty LaneDisciplineStrokeLineJoinProperty =
            DependencyProperty.Register(
                "LaneDisciplineStrokeLineJoin",
                typeof(PenLineJoin),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    PenLineJoin.Round,
                    (o, a) => (o as LegItemSelector2).LaneDisciplineStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// Canvas size defaults to 450 by 77 device-independent units; a change to either dimension
        /// redraws the control through its callback.
        /// </summary>
        public static readonly DependencyProperty CanvasWidthProperty =
            DependencyProperty.Register(
                "CanvasWidth",
                typeof(double),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    450.0,
                    (o, a) => (o as LegItemSelector2).CanvasWidthPropertyChanged(a)));

        public static readonly DependencyProperty CanvasHeightProperty =
            DependencyProperty.Register(
                "CanvasHeight",
                typeof(double),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(
                    77.0,
                    (o, a) => (o as LegItemSelector2).CanvasHeightPropertyChanged(a)));

        /// <summary>
        /// No change callback: changing it from here does not redraw the control.
        /// </summary>
        public static readonly DependencyProperty IsShowingCurrentMCDisciplineOnlyProperty =
            DependencyProperty.Register(
                "IsShowingCurrentMCDisciplineOnly",
                typeof(bool),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Typed as string and registered without a callback, so setting it neither validates nor
        /// redraws.
        /// </summary>
        public static readonly DependencyProperty LaneDisciplineComboboxSelectedItemProperty =
            DependencyProperty.Register(
                "LaneDisciplineComboboxSelectedItem",
                typeof(string),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(""));

        /// <summary>
        /// Defaults to false; like the other callback-less properties it only stores its value.
        /// </summary>
        public static readonly DependencyProperty IsGeometryEditableProperty =
            DependencyProperty.Register(
                "IsGeometryEditable",
                typeof(bool),
                typeof(LegItemSelector2),
                new UIPropertyMetadata(false));
        
        /// <summary>
        /// These CLR wrappers only forward to GetValue and SetValue. XAML bindings and styles read
        /// and write the dependency property directly, so logic added to a setter here would be
        /// skipped; put it in the change callbacks instead.
        /// </summary>
        public bool HorizontalScrollBarShifted
        {
            get { return (bool)GetValue(HorizontalScrollBarShiftedProperty); }
            set { SetValue(HorizontalScrollBarShiftedProperty, value); }
        }

        public bool ShowByOD
        {
            get { return (bool)GetValue(ShowByODProperty); }
            set { SetValue(ShowByODProperty, value); }
        }

        public Brush ShortLaneFill
        {
            get { return (Brush)GetValue(ShortLaneFillProperty); }
            set { SetValue(ShortLaneFillProperty, value); }
        }

        public Brush ShortLaneStroke
        {
            get { return (Brush)GetValue(ShortLaneStrokeProperty); }
            set { SetValue(ShortLaneStrokeProperty, value); }
        }

        public double ShortLaneStrokeThickness
        {
            get { return (double)GetValue(ShortLaneStrokeThicknessProperty); }
            set { SetValue(ShortLaneStrokeThicknessProperty, value); }
        }

        public PenLineJoin ShortLaneStrokeLineJoin
        {
            get { return (PenLineJoin)GetValue(ShortLaneStrokeLineJoinProperty); }
            set { SetValue(ShortLaneStrokeLineJoinProperty, value); }
        }

        public Brush LaneDisciplineFill
        {
            get { return (Brush)GetValue(LaneDisciplineFillProperty); }
            set { SetValue(LaneDisciplineFillProperty, value); }
        }

        public Brush LaneDisciplineStroke
        {
            get { return (Brush)GetValue(LaneDisciplineStrokeProperty); }
            set { SetValue(LaneDisciplineStrokeProperty, value); }
        }

        public double LaneDisciplineStrokeThickness
        {
            get { return (double)GetValue(LaneDisciplineStrokeThicknessProperty); }
            set { SetValue(LaneDisciplineStrokeThicknessProperty, value); }
        }

        public PenLineJoin LaneDisciplineStrokeLineJoin
        {
            get { return (PenLineJoin)GetValue(LaneDisciplineStrokeLineJoinProperty); }
            set { SetValue(LaneDisciplineStrokeLineJoinProperty, value); }
        }

        public double CanvasWidth
        {
            get { return (double)GetValue(CanvasWidthProperty); }
            set { SetValue(CanvasWidthProperty, value); }
        }

        public double CanvasHeight
        {
            get { return (double)GetValue(CanvasHeightProperty); }
            set { SetValue(CanvasHeightProperty, value); }
        }

        public bool IsShowingCurrentMCDisciplineOnly
        {
            get { return (bool)GetValue(IsShowingCurrentMCDisciplineOnlyProperty); }
            set { SetValue(IsShowingCurrentMCDisciplineOnlyProperty, value); }
        }

        public bool IsGeometryEditable
        {
            get { return (bool)GetValue(IsGeometryEditableProperty); }
            set { SetValue(IsGeometryEditableProperty, value); }
        }

        public string LaneDisciplineComboboxSelectedItem
        {
            get { return (string)GetValue(LaneDisciplineComboboxSelectedItemProperty); }
            set { SetValue(LaneDisciplineComboboxSelectedItemProperty, value); }
        }

        /// <summary>
        /// Does nothing beyond the base constructor; the template and default values come from the
        /// registered style and property metadata.
        /// </summary>
        public LegItemSelector2()
        {
        }

        static LegItemSelector2()
        {
            // Without this override the control would take its base type's default style and not
            // the template defined for LegItemSelector2.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegItemSelector2), new FrameworkPropertyMetadata(typeof(LegItemSelector2)));
        }

        /// <summary>
        /// Moves selection forward among lane items only. Example: items at Position 1 (lane), 2
        /// (no lane), 3 (lane), 5 (lane). From 3 it goes to 5; from 5 nothing is greater, so it
        /// wraps to 1. From 2 (itself laneless) it goes to 3. With no selection, or one that is not
        /// a Leg_item, it does nothing.
        /// </summary>
        public override void MoveToNext()
        {
            if (!IsEditor)
            {
                var currentItem = this.SelectedItem as Leg_item;
                if (currentItem == null)
                    return;

                // Deferred query: it is enumerated again by each FirstOrDefault call below, so the
                // items are filtered afresh each time.
                var laneItems = base.Items
                    .OfType<Leg_item>()
                    .Where(i => i.Lane != null);
                // Takes the first match in Items order, not the smallest Position, so the step is
                // only "next" when Items are already sorted by Position.
                var nextLaneItem = laneItems.FirstOrDefault(i => i.Position > currentItem.Position)
                    ?? laneItems.FirstOrDefault();

                // Null only when no item has a lane; the selection then stays as it is.
                if (nextLaneItem != null)
                    this.SelectedItem = nextLaneItem;

                // Returning here keeps base.MoveToNext from also running in non-editor mode.
                return;
            }

            base.MoveToNext();
        }

        /// <summary>
        /// Mirror of MoveToNext going backward. With lane items at Positions 1, 3 and 5, from 3 it
        /// selects 1; from 1 nothing is smaller, so it wraps to 5. It takes the last smaller match
        /// in Items order.
        /// </summary>
        public override void MoveToPrevious()
        {
            if (!IsEditor)
            {
                var currentItem = this.SelectedItem as Leg_item;
                if (currentItem == null)
                    return;

                var laneItems = base.Items
                    .OfType<Leg_item>()
                    .Where(i => i.Lane != null);
                var previousLaneItem = laneItems.LastOrDefault(i => i.Position < currentItem.Position)
                    ?? laneItems.LastOrDefault();
                                
                if (previousLaneItem != null)
                    this.SelectedItem = previousLaneItem;

                return;
            }

            base.MoveToPrevious();
        }

        /// <summary>
        /// Outside editor mode First() needs at least one Leg_item with a lane; with none it throws
        /// InvalidOperationException rather than leaving the selection alone as MoveToNext does.
        /// </summary>
        public override void MoveToFirst()
        {
            if (!IsEditor)
                this.SelectedItem =
                    base.Items
                        .OfType<Leg_item>()
                        .Where(i => i.Lane != null)
                        .First();

            else
                base.MoveToFirst();
        }

        /// <summary>
        /// Same precondition as MoveToFirst: Last() throws InvalidOperationException when no item
        /// has a lane. It selects the last lane item in Items order.
        /// </summary>
        public override void MoveToLast()
        {
            if (!IsEditor)
                this.SelectedItem =
                    base.Items
                        .OfType<Leg_item>()
                        .Where(i => i.Lane != null)
                        .Last();

            else
                base.MoveToLast();
        }

        /// <summary>
        /// Each property callback below only calls InvalidateVisual, which schedules a new layout
        /// and render pass so the control redraws with the current property values. They are
        /// virtual so a subclass can do more work on a change.
        /// </summary>
        protected virtual void ShowByODPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void ShortLaneFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void ShortLaneStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void ShortLaneStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void ShortLaneStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void LaneDisciplineFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void LaneDisciplineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void LaneDisciplineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        protected virtual void LaneDisciplineStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Same redraw path for size: the next render pass picks up the new canvas width.
        /// </summary>
        protected virtual void CanvasWidthPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }

        /// <summary>
        /// Same redraw path for the new canvas height.
        /// </summary>
        protected virtual void CanvasHeightPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            this.InvalidateVisual();
        }
    }
}
