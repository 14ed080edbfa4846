/*
 * A WPF lane element that, each time it renders, reads the Leg_item in its DataContext and changes
 * the Margin of the ListBoxItem that holds it, or of the next ListBoxItem in the enclosing
 * LegItemSelector. The margins are copied from Path resources looked up by key. Items next to a
 * matching island strip get an extra 17.8 taken off the left margin. Brush, stroke and offset
 * dependency properties invalidate the visual when they change, which makes OnRender run again and
 * redo the margin logic. Small recursive helpers walk up the visual tree to find the containers,
 * and an index scan finds the next item container.
 */
using GongSolutions.Wpf.DragDrop.Utilities;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Shapes;
using Path = System.Windows.Shapes.Path;
using System.Security.RightsManagement;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Keeps no instance fields. Its state is the dependency properties below plus the DataContext,
    /// so any re-render repeats the margin decisions from current data.
    /// </summary>
    public class LegItemSelectorElement : SelectorElement
    {
        #region Dependency properties

        /// <summary>
        /// Defaults to a gray brush. Like most properties here, its change callback only calls
        /// InvalidateVisual, so a new value takes effect on the next OnRender pass.
        /// </summary>
        public static readonly DependencyProperty ShortLaneBrushProperty =
            DependencyProperty.Register(nameof(ShortLaneBrush), typeof(Brush), typeof(LegItemSelectorElement), new UIPropertyMetadata(Brushes.Gray,
                (o, a) => (o as LegItemSelectorElement).ShortLaneBrushPropertyChanged(a)));

        public static readonly DependencyProperty ShortLaneStrokeProperty =
            DependencyProperty.Register(nameof(ShortLaneStroke), typeof(Brush), typeof(LegItemSelectorElement), new UIPropertyMetadata(Brushes.Black,
                (o, a) => (o as LegItemSelectorElement).ShortLaneStrokePropertyChanged(a)));

        /// <summary>
        /// The default thickness is 1.0. The value is a plain double with no coercion or validation
        /// callback, so any double the caller sets is stored as is.
        /// </summary>
        public static readonly DependencyProperty ShortLaneStrokeThicknessProperty =
            DependencyProperty.Register(nameof(ShortLaneStrokeThickness), typeof(double), typeof(LegItemSelectorElement), new UIPropertyMetadata(1.0,
                (o, a) => (o as LegItemSelectorElement).ShortLaneStrokeThicknessPropertyChanged(a)));

        public static readonly DependencyProperty ShortLaneStrokeLineJoinProperty =
            DependencyProperty.Register(nameof(ShortLaneStrokeLineJoin), typeof(PenLineJoin), typeof(LegItemSelectorElement), new UIPropertyMetadata(PenLineJoin.Round,
                (o, a) => (o as LegItemSelectorElement).ShortLaneStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// The LaneDiscipline brush and stroke both default to black, and its stroke thickness
        /// defaults to 0.5, half the ShortLane default.
        /// </summary>
        public static readonly DependencyProperty LaneDisciplineBrushProperty =
            DependencyProperty.Register(nameof(LaneDisciplineBrush), typeof(Brush), typeof(LegItemSelectorElement), new UIPropertyMetadata(Brushes.Black,
                (o, a) => (o as LegItemSelectorElement).LaneDisciplineBrushPropertyChanged(a)));

        public static readonly DependencyProperty LaneDisciplineStrokeProperty =
            DependencyProperty.Register(nameof(LaneDisciplineStroke), typeof(Brush), typeof(LegItemSelectorElement), new UIPropertyMetadata(Brushes.Black,
                (o, a) => (o as LegItemSelectorElement).LaneDisciplineStrokePropertyChanged(a)));

        public static readonly DependencyProperty LaneDisciplineStrokeThicknessProperty =
            DependencyProperty.Register(nameof(LaneDisciplineStrokeThickness), typeof(double), typeof(LegItemSelectorElement), new UIPropertyMetadata(0.5,
                (o, a) => (o as LegItemSelectorElement).LaneDisciplineStrokeThicknessPropertyChanged(a)));

        public static readonly DependencyProperty LaneDisciplineStrokeLineJoinProperty =
            DependencyProperty.Register(nameof(LaneDisciplineStrokeLineJoin), typeof(PenLineJoin), typeof(LegItemSelectorElement), new UIPropertyMetadata(PenLineJoin.Round,
                (o, a) => (o as LegItemSelectorElement).LaneDisciplineStrokeLineJoinPropertyChanged(a)));

        /// <summary>
        /// Registered under a string literal instead of nameof, so renaming a wrapper would not
        /// update this name. The default is LightGray, and a change invalidates the visual.
        /// </summary>
        public static readonly DependencyProperty UnSelectedExitLaneFillProperty =
            DependencyProperty.Register("UnSelectedExitLaneFill", typeof(Brush), typeof(LegItemSelectorElement), new UIPropertyMetadata(Brushes.LightGray,
                (o, a) => (o as LegItemSelectorElement).UnSelectedExitLaneFillPropertyChanged(a)));

        /// <summary>
        /// Registered without a change callback, unlike the brush properties. Setting
        /// NormalLaneWidth or NormalLaneHeight does not by itself cause a re-render.
        /// </summary>
        public static readonly DependencyProperty NormalLaneWidthProperty =
            DependencyProperty.Register(nameof(NormalLaneWidth), typeof(double), typeof(LegItemSelectorElement), new UIPropertyMetadata(20.5));

        public static readonly DependencyProperty NormalLaneHeightProperty =
            DependencyProperty.Register(nameof(NormalLaneHeight), typeof(double), typeof(LegItemSelectorElement), new UIPropertyMetadata(60.5));

        /// <summary>
        /// Defaults to 0.0. A change re-renders the element through LaneOffsetPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty LaneOffsetProperty =
            DependencyProperty.Register(nameof(LaneOffset), typeof(double), typeof(LegItemSelectorElement), new UIPropertyMetadata(0.0,
                (o, a) => (o as LegItemSelectorElement).LaneOffsetPropertyChanged(a)));

        /// <summary>
        /// Defaults to false. Toggling it invalidates the visual so OnRender runs again.
        /// </summary>
        public static readonly DependencyProperty IsShowingCurrentMCDisciplineOnlyProperty =
            DependencyProperty.Register(nameof(IsShowingCurrentMCDisciplineOnly), typeof(bool), typeof(LegItemSelectorElement), new UIPropertyMetadata(false,
                (o, a) => (o as LegItemSelectorElement).IsShowingCurrentMCDisciplineOnlyPropertyChanged(a)));



        #region CLR properties

        /// <summary>
        /// The CLR wrappers only forward to GetValue and SetValue. Bindings, styles and the change
        /// callbacks therefore see the same values whether code or XAML sets them.
        /// </summary>
        public Brush ShortLaneBrush
        {
            get { return (Brush)GetValue(ShortLaneBrushProperty); }
            set { SetValue(ShortLaneBrushProperty, value); }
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

        public Brush LaneDisciplineBrush
        {
            get { return (Brush)GetValue(LaneDisciplineBrushProperty); }
            set { SetValue(LaneDisciplineBrushProperty, value); }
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

        /// <summary>
        /// Changing this does not trigger InvalidateVisual, because its registration has no
        /// callback.
        /// </summary>
        public double NormalLaneWidth
        {
            get { return (double)GetValue(NormalLaneWidthProperty); }
            set { SetValue(NormalLaneWidthProperty, value); }
        }

        public double NormalLaneHeight
        {
            get { return (double)GetValue(NormalLaneHeightProperty); }
            set { SetValue(NormalLaneHeightProperty, value); }
        }

        public double LaneOffset
        {
            get { return (double)GetValue(LaneOffsetProperty); }
            set { SetValue(LaneOffsetProperty, value); }
        }

        public bool IsShowingCurrentMCDisciplineOnly
        {
            get { return (bool)GetValue(IsShowingCurrentMCDisciplineOnlyProperty); }
            set { SetValue(IsShowingCurrentMCDisciplineOnlyProperty, value); }
        }
        #endregion
        #endregion

        #region Dependency property callbacks

        /// <summary>
        /// Each callback in this region only asks WPF to re-render. They are protected virtual, so
        /// a subclass override that skips the base call loses that re-render and the margin update
        /// OnRender performs.
        /// </summary>
        protected virtual void Segment0IDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void Segment1IDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void Segment2IDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void LaneNoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void LaneDisplayTypePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        /// <summary>
        /// Called from the ShortLaneBrush registration through the static lambda, which casts the
        /// sender back to this type.
        /// </summary>
        protected virtual void ShortLaneBrushPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void ShortLaneStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void ShortLaneStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void ShortLaneStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void LaneDisciplineBrushPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void LaneDisciplineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void LaneDisciplineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        protected virtual void LaneDisciplineStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        /// <summary>
        /// Invoked for the UnSelectedExitLaneFill property even though it was registered by string
        /// name.
        /// </summary>
        protected virtual void UnSelectedExitLaneFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        /// <summary>
        /// A new LaneOffset only causes a new render here; no layout value is recomputed in the
        /// callback itself.
        /// </summary>
        protected virtual void LaneOffsetPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }

        /// <summary>
        /// Like the others, it lets OnRender re-read the DataContext with the new flag in place.
        /// </summary>
        protected virtual void IsShowingCurrentMCDisciplineOnlyPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.InvalidateVisual();
        }


        #endregion

        #region Root canvas methods

/// <summary>
/// Overriding DefaultStyleKey makes WPF look for a theme style keyed by this type, not the base
/// SelectorElement style, when applying templates.
/// </summary>
static LegItemSelectorElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegItemSelectorElement), new FrameworkPropertyMetadata(typeof(LegItemSelectorElement)));

        }

        /// <summary>
        /// Draws nothing of its own beyond the base class, and uses the render pass to set
        /// container margins. There are three cases. In the first, every item in the leg is a slip
        /// lane or a slip island strip. In the second, the item is a lane. In the third, it is a
        /// hard shoulder or an island strip. Any other data, including a null or non-Leg_item
        /// DataContext, leaves every margin unchanged.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            Leg_item legItem;
            Leg_item legItemLeft;
            Leg_item legItemRight;
            Lane lane;
            Lane laneLeft;
            Lane laneRight;
            ListBoxItem legItemElementRight;
            ListBoxItem currentListBoxItem;
            Thickness currentListBoxItemMargin;

            // Base rendering runs first, so anything the base class draws is unaffected by the
            // margin changes that follow.
            base.OnRender(drawingContext);

            // Yields null when the DataContext is not a Leg_item. Every branch below checks for
            // null, so such an element renders without touching any margin.
            legItem = DataContext as Leg_item;

            // Leg made up of slip lanes and island strips only
            if (legItem != null && legItem.Leg != null && legItem.Leg.SortedLegItems.All(p =>
                    (p.Type == enumSILegItemTypes.Lane || p.Type == enumSILegItemTypes.IslandStrip) &&
                    ((p.IsIsland && (p.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipRight || p.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipLeft)) ||
                     (p.Lane != null && (p.Lane.Type == 2 || p.Lane.Type == 3)))))
            {
                // This branch applies only when every SortedLegItems entry is a Lane or
                // IslandStrip that is either an island with a slip display type or has a lane of
                // Type 2 or 3. It always returns at its end, so the general lane logic below never
                // runs for such legs.
                currentListBoxItem = FindAncestorListBoxItem(this);
                legItemLeft = legItem.LeftAdjacentLegItem;

                // With no enclosing ListBoxItem within six visual levels there is nothing to
                // position, so the branch ends.
                if (currentListBoxItem == null)
                    return;

                // An item without a lane, such as an island strip, takes the exclusive right-slip
                // margin and stops there.
                if (legItem.Lane == null)
                {
                    currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                    return;
                }

                // The existing margin is saved before being overwritten, so the two cases below
                // can put it back.
                currentListBoxItemMargin = currentListBoxItem.Margin;
                // Set before the neighbour checks. Any later early return that does not restore
                // the saved margin, such as a left neighbour that is not an island strip, leaves
                // this exclusive right-slip margin in place.
                currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;

                // The leftmost item in the leg keeps the margin it had before this render.
                if (legItemLeft == null)
                {
                    currentListBoxItem.Margin = currentListBoxItemMargin;
                    return;
                }

                // A right slip lane next to a left slip lane keeps its margin
                if (legItemLeft.Lane != null && legItemLeft.Lane.LaneApproach.IsLeftSlip && legItem.Lane.LaneApproach.IsRightSlip)
                {
                    // A right slip lane directly to the right of a left slip lane also keeps its
                    // earlier margin.
                    currentListBoxItem.Margin = currentListBoxItemMargin;
                    return;
                }

                // A left neighbour that is a lane, or any non-island type, leaves the exclusive
                // right-slip margin set above.
                if (legItemLeft.Type != enumSILegItemTypes.IslandStrip)
                    return;

                // Only right-slip lanes next to a right-slip island strip get the shifted margin.
                // Other display types fall through the switch and keep the exclusive right-slip
                // margin.
                if (legItemLeft.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipRight)
                {
                    if (currentListBoxItem == null)
                        return;

                    switch (legItem.DisplayType)
                    {
                        case enumSILegItemDisplayTypes.LaneExclusiveSlipRight:
                        case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipRight:

                            currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                            // The margin is copied from the resource, then its Left is reduced by
                            // 17.8 while Top, Right and Bottom stay. For example, a resource
                            // margin of (10, 0, 0, 0) gives (-7.8, 0, 0, 0).
                            currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                            break;

                        case enumSILegItemDisplayTypes.LaneSharedSlipRight:
                        case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipRight:

                            currentListBoxItem.Margin = (TryFindResource("pathLaneSharedSlipRight") as Path).Margin;
                            currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                            break;
                    }
                }
                else if (legItemLeft.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipLeft)
                {
                    // The mirror case, a left-slip lane next to a left-slip island strip, uses the
                    // left-slip resources with the same 17.8 left shift.
                    if (currentListBoxItem == null)
                        return;

                    switch (legItem.DisplayType)
                    {
                        case enumSILegItemDisplayTypes.LaneExclusiveSlipLeft:
                        case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipLeft:

                            currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipLeft") as Path).Margin;
                            currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                            break;

                        case enumSILegItemDisplayTypes.LaneSharedSlipLeft:
                        case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipLeft:

                            currentListBoxItem.Margin = (TryFindResource("pathLaneSharedSlipLeft") as Path).Margin;
                            currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                            break;
                    }
                }

                // Ends the all-slip branch, whatever margin it has left.
                return;
            }

            // From here the leg has at least one item that is not a slip element, and only the
            // current item's own type decides what happens.
            if (legItem != null && legItem.Type == enumSILegItemTypes.Lane)
            {
                lane = legItem.Lane;

                // A lane whose Type is neither 2 nor 3 gets the normal lane margin and no
                // neighbour checks. This needs a Leg, and an ancestor ListBoxItem found within six
                // levels.
                if (lane.Type != 2 && lane.Type != 3)
                {
                    if (legItem.Leg == null)
                        return;

                    currentListBoxItem = FindAncestorListBoxItem(this);

                    if (currentListBoxItem != null)
                        currentListBoxItem.Margin = (TryFindResource("pathLaneNormal") as Path).Margin;
                    return;
                }

                // The neighbours are read before the Leg null check, but they are only used after
                // it.
                legItemLeft = legItem.LeftAdjacentLegItem;
                legItemRight = legItem.RightAdjacentLegItem;

                if (legItem.Leg == null)
                    return;

                // Left-slip lanes only ever change their own container, and this block always
                // returns, so the right-slip code below never runs for them.
                if (lane.LaneApproach.IsLeftSlip)
                {
                    if (legItemLeft == null)
                        return;

                    // Next to another Type 2 or 3 lane, the left-slip resource margin is used as
                    // is, with no shift. A lane neighbour of any other type leaves the margin
                    // alone.
                    if (legItemLeft.Type == enumSILegItemTypes.Lane)
                    {
                        laneLeft = legItemLeft.Lane;

                        if (laneLeft.Type != 2 && laneLeft.Type != 3)
                            return;

                        currentListBoxItem = FindAncestorListBoxItem(this);

                        if (currentListBoxItem == null)
                            return;

                        // Display types that are not one of the four left-slip variants match no
                        // case and leave the margin unchanged.
                        switch (legItem.DisplayType)
                        {
                            case enumSILegItemDisplayTypes.LaneExclusiveSlipLeft:
                            case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipLeft:

                                currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipLeft") as Path).Margin;
                                break;

                            case enumSILegItemDisplayTypes.LaneSharedSlipLeft:
                            case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipLeft:

                                currentListBoxItem.Margin = (TryFindResource("pathLaneSharedSlipLeft") as Path).Margin;
                                break;
                        }
                    }
                    else if (legItemLeft.Type == enumSILegItemTypes.IslandStrip && legItemLeft.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipLeft)
                    {
                        // Next to a left-slip island strip, the same resources are used but
                        // shifted 17.8 further left, as in the all-slip branch.
                        currentListBoxItem = FindAncestorListBoxItem(this);

                        if (currentListBoxItem == null)
                            return;

                        switch (legItem.DisplayType)
                        {
                            case enumSILegItemDisplayTypes.LaneExclusiveSlipLeft:
                            case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipLeft:

                                currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipLeft") as Path).Margin;
                                currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                                break;

                            case enumSILegItemDisplayTypes.LaneSharedSlipLeft:
                            case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipLeft:

                                currentListBoxItem.Margin = (TryFindResource("pathLaneSharedSlipLeft") as Path).Margin;
                                currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                                break;
                        }
                    }

                    // This return is the only exit from the left-slip block, including when
                    // nothing matched.
                    return;
                }

                // Lanes that are Type 2 or 3 but neither left-slip nor right-slip get no margin
                // change.
                if (!lane.LaneApproach.IsRightSlip)
                    return;

                // Align the element to the right
                if (legItemRight != null)
                {
                    // For a right-slip lane, the container of the next item in the selector is
                    // adjusted, not this element's own container. That next item may be bound to
                    // the right neighbour.
                    if (legItemRight.Type == enumSILegItemTypes.Lane)
                    {
                        laneRight = legItemRight.Lane;

                        if (laneRight.Type == 2 || laneRight.Type == 3)
                        {
                            currentListBoxItem = FindAncestorListBoxItem(this);
                            // Goes up to the LegItemSelector and takes the container after this
                            // one by index. It is null if this is the last item, if the container
                            // is not generated, or if no selector is found within eleven levels.
                            legItemElementRight = currentListBoxItem == null ? null : GetNextSibling(FindAncestorLegItemSelector(currentListBoxItem), currentListBoxItem) as ListBoxItem;

                            if (legItemElementRight != null)
                            {
                                switch (legItem.DisplayType)
                                {
                                    case enumSILegItemDisplayTypes.LaneExclusiveSlipRight:
                                    case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipRight:

                                        // The right neighbour's container takes this lane's
                                        // right-slip resource margin, exclusive or shared
                                        // according to this lane's own display type.
                                        legItemElementRight.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                                        break;

                                    case enumSILegItemDisplayTypes.LaneSharedSlipRight:
                                    case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipRight:

                                        legItemElementRight.Margin = (TryFindResource("pathLaneSharedSlipRight") as Path).Margin;
                                        break;
                                }
                            }
                        }
                    }
                    else if (legItemRight.Type == enumSILegItemTypes.IslandStrip && legItemRight.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipRight)
                    {
                        currentListBoxItem = FindAncestorListBoxItem(this);
                        // With a right-slip island strip on the right, the next container gets the
                        // island strip margin for any of the four right-slip display types of this
                        // lane.
                        legItemElementRight = currentListBoxItem == null ? null : GetNextSibling(FindAncestorLegItemSelector(currentListBoxItem), currentListBoxItem) as ListBoxItem;

                        if (legItemElementRight != null)
                        {
                            switch (legItem.DisplayType)
                            {
                                case enumSILegItemDisplayTypes.LaneExclusiveSlipRight:
                                case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipRight:
                                case enumSILegItemDisplayTypes.LaneSharedSlipRight:
                                case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipRight:

                                    // One resource serves all four right-slip cases, because the
                                    // margin depends on the neighbour being an island strip.
                                    legItemElementRight.Margin = (TryFindResource("pathIslandStripSlipRight") as Path).Margin;
                                    break;
                            }
                        }
                    }
                }

                // After the right neighbour is handled, this element's own container may still
                // need shifting if a right-slip island strip is on its left.
                if (legItemLeft == null)
                    return;

                // Any other left neighbour leaves this element's own margin as it was.
                if (legItemLeft.Type != enumSILegItemTypes.IslandStrip || legItemLeft.DisplayType != enumSILegItemDisplayTypes.IslandStripSlipRight)
                    return;

                currentListBoxItem = FindAncestorListBoxItem(this);

                if (currentListBoxItem == null)
                    return;

                // Uses the same exclusive or shared split and 17.8 left shift as the left-slip
                // island case, but with right-slip resources.
                switch (legItem.DisplayType)
                {
                    case enumSILegItemDisplayTypes.LaneExclusiveSlipRight:
                    case enumSILegItemDisplayTypes.LaneFreeLeftShortExclusiveSlipRight:

                        currentListBoxItem.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                        // The shift is applied to the freshly copied resource margin, not the
                        // previous one, so repeated renders do not add up. A resource Left of 17.8
                        // always ends at 0.
                        currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                        break;

                    case enumSILegItemDisplayTypes.LaneSharedSlipRight:
                    case enumSILegItemDisplayTypes.LaneFreeLeftShortSharedSlipRight:

                        currentListBoxItem.Margin = (TryFindResource("pathLaneSharedSlipRight") as Path).Margin;
                        currentListBoxItem.Margin = new Thickness(currentListBoxItem.Margin.Left - 17.8, currentListBoxItem.Margin.Top, currentListBoxItem.Margin.Right, currentListBoxItem.Margin.Bottom);
                        break;
                }
            }
            else if (legItem != null && (legItem.Type == enumSILegItemTypes.HardShoulder || legItem.Type == enumSILegItemTypes.IslandStrip))
            {
                // Hard shoulders and island strips outside an all-slip leg choose their margin
                // only from their own display type. A left-slip or right-slip island strip gets
                // its own resource, and everything else gets the normal lane margin.
                if (legItem.Leg == null)
                    return;

                currentListBoxItem = FindAncestorListBoxItem(this);

                if (currentListBoxItem == null)
                    return;

                // A hard shoulder never matches the two island tests, so it always takes the
                // pathLaneNormal margin.
                if (legItem.Type == enumSILegItemTypes.IslandStrip && legItem.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipLeft)
                    currentListBoxItem.Margin = (TryFindResource("pathIslandStripSlipLeft") as Path).Margin;
                else if (legItem.Type == enumSILegItemTypes.IslandStrip && legItem.DisplayType == enumSILegItemDisplayTypes.IslandStripSlipRight)
                    currentListBoxItem.Margin = (TryFindResource("pathIslandStripSlipRight") as Path).Margin;
                else
                    currentListBoxItem.Margin = (TryFindResource("pathLaneNormal") as Path).Margin;
            }
        }

        /// <summary>
        /// Recursively checks visual parents. The depth check comes after the type test, so with
        /// maxDepth 5 up to six ancestor levels are examined before giving up with null.
        /// </summary>
        private ListBoxItem FindAncestorListBoxItem(DependencyObject obj, int depth = 0, int maxDepth = 5)
        {
            var parent = VisualTreeHelper.GetParent(obj);

            if (parent == null)
                return null;

            if (parent is ListBoxItem)
                return parent as ListBoxItem;

            // Returns null at the depth limit, and also earlier when the tree root is reached, so
            // callers treat null as no container found.
            if (depth >= maxDepth)
                return null;
            else
                return FindAncestorListBoxItem(parent, depth + 1, maxDepth);
        }

        /// <summary>
        /// Same walk as FindAncestorListBoxItem, but with maxDepth 10, so up to eleven levels. The
        /// result is used as the ItemsControl whose item containers are scanned.
        /// </summary>
        private LegItemSelector FindAncestorLegItemSelector(DependencyObject obj, int depth = 0, int maxDepth = 10)
        {
            var parent = VisualTreeHelper.GetParent(obj);

            if (parent == null)
                return null;

            if (parent is LegItemSelector)
                return parent as LegItemSelector;

            if (depth >= maxDepth)
                return null;
            else
                return FindAncestorLegItemSelector(parent, depth + 1, maxDepth);
        }


        /// <summary>
        /// Scans item indexes in order and returns the container at the index right after the one
        /// equal to the given sibling. It returns null if the control is null, if the sibling is
        /// not found, or if the sibling is last.
        /// </summary>
        private DependencyObject GetNextSibling(ItemsControl itemsControl, DependencyObject sibling)
        {
            if (itemsControl == null)
                return null;

            int count = itemsControl.Items.Count;
            bool siblingFound = false;
            int i = 0;

            // The loop has no condition of its own. The i >= count check inside is the only way
            // out when no next container is returned.
            for (i = 0;; i++)
            {
                if (i >= count)
                {
                    return null;
                }

                // ItemContainerGenerator returns null for items whose container has not been
                // generated. A null here never matches the sibling, and it is returned as is when
                // it follows the sibling.
                DependencyObject container = itemsControl.ItemContainerGenerator.ContainerFromIndex(i);

                // The check comes before the comparison, so the iteration after the match returns
                // that next index's container.
                if (siblingFound)
                {
                    return container;
                }

                if (container == sibling)
                {
                    siblingFound = true;
                }
            }
        }

        /// <summary>
        /// Only defers to the base class. A template change adds no margin handling here beyond
        /// whatever re-render follows.
        /// </summary>
        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
        }

        #endregion
    }
}
