/*
 * Positions one leg item inside a WPF list by changing the Margin of its enclosing ListBoxItem
 * container each time the element renders. It draws no shapes of its own. OnRender reads the
 * Leg_item in DataContext and sorts it into one of three cases: a leg made only of island strips
 * and slip lanes, a single lane, or a walking lane or island. It then looks at the item's left and
 * right neighbours and copies the Margin of a named Path resource onto the matching container,
 * sometimes shifted left by 17.8. The container is found by climbing the visual tree with
 * FindAncestorListBoxItem, and for right-slip lanes the neighbouring container is reached through
 * FindAncestorLegItemSelector and GetNextSibling. Most dependency properties here only call
 * InvalidateVisual, so changing them re-runs this margin logic.
 */
using System;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Layout work here is a side effect of rendering. A container margin is updated only when WPF
    /// calls OnRender for this element, which InvalidateVisual schedules.
    /// </summary>
    public class LegItemSelectorElement2 : SelectorElement
    {
        // Dependency Propoerty Registrations ----------------------
        public static readonly DependencyProperty ShortLaneBrushProperty =
                DependencyProperty.Register("ShortLaneBrush", typeof(Brush), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(Brushes.Gray,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).ShortLaneBrushPropertyChanged(a))));
        /// <summary>
        /// This registration, and every other one with a PropertyChangedCallback, casts the sender
        /// with as and routes the change to a virtual instance handler. That handler only schedules
        /// a new render and does not inspect the old or new value.
        /// </summary>
        public static readonly DependencyProperty ShortLaneStrokeProperty =
                DependencyProperty.Register("ShortLaneStroke", typeof(Brush), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(Brushes.Black,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).ShortLaneStrokePropertyChanged(a))));
        /// <summary>
        /// The default outline thickness for short lanes is 1.0, while
        /// LaneDisciplineStrokeThickness below defaults to 0.5.
        /// </summary>
        public static readonly DependencyProperty ShortLaneStrokeThicknessProperty =
                DependencyProperty.Register("ShortLaneStrokeThickness", typeof(double), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(1.0,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).ShortLaneStrokeThicknessPropertyChanged(a))));
        public static readonly DependencyProperty ShortLaneStrokeLineJoinProperty =
                DependencyProperty.Register("ShortLaneStrokeLineJoin", typeof(PenLineJoin), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(PenLineJoin.Round,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).ShortLaneStrokeLineJoinPropertyChanged(a))));
        public static readonly DependencyProperty LaneDisciplineBrushProperty =
                DependencyProperty.Register("LaneDisciplineBrush", typeof(Brush), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(Brushes.Black,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).LaneDisciplineBrushPropertyChanged(a))));
        public static readonly DependencyProperty LaneDisciplineStrokeProperty =
                DependencyProperty.Register("LaneDisciplineStroke", typeof(Brush), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(Brushes.Black,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).LaneDisciplineStrokePropertyChanged(a))));
        public static readonly DependencyProperty LaneDisciplineStrokeThicknessProperty =
                DependencyProperty.Register("LaneDisciplineStrokeThickness", typeof(double), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(0.5,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).LaneDisciplineStrokeThicknessPropertyChanged(a))));
        public static readonly DependencyProperty LaneDisciplineStrokeLineJoinProperty =
                DependencyProperty.Register("LaneDisciplineStrokeLineJoin", typeof(PenLineJoin), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(PenLineJoin.Round,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).LaneDisciplineStrokeLineJoinPropertyChanged(a))));
        public static readonly DependencyProperty UnSelectedExitLaneFillProperty =
                DependencyProperty.Register("UnSelectedExitLaneFill", typeof(Brush), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(Brushes.LightGray,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).UnSelectedExitLaneFillPropertyChanged(a))));
        /// <summary>
        /// This property is registered without a change callback, so setting NormalLaneWidth does
        /// not invalidate the visual and does not by itself re-run the margin logic. The same holds
        /// for NormalLaneHeight below.
        /// </summary>
        public static readonly DependencyProperty NormalLaneWidthProperty =
                DependencyProperty.Register("NormalLaneWidth", typeof(double), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(20.5));
        public static readonly DependencyProperty NormalLaneHeightProperty =
                DependencyProperty.Register("NormalLaneHeight", typeof(double), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(60.5));
        /// <summary>
        /// LaneOffset defaults to 0.0 and, unlike NormalLaneWidth, schedules a re-render when it
        /// changes.
        /// </summary>
        public static readonly DependencyProperty LaneOffsetProperty =
                DependencyProperty.Register("LaneOffset", typeof(double), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(0.0,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).LaneOffsetPropertyChanged(a))));
        /// <summary>
        /// The default is false, and toggling it invalidates the visual in the same way as the
        /// brush properties.
        /// </summary>
        public static readonly DependencyProperty IsShowingCurrentMCDisciplineOnlyProperty =
                DependencyProperty.Register("IsShowingCurrentMCDisciplineOnly", typeof(bool), typeof(LegItemSelectorElement2),
                new UIPropertyMetadata(false,
                        new PropertyChangedCallback((o, a) => (o as LegItemSelectorElement2).IsShowingCurrentMCDisciplineOnlyPropertyChanged(a))));

        static LegItemSelectorElement2()
        {
            // Overriding DefaultStyleKey makes WPF look up the theme style keyed by this exact
            // type rather than the one for SelectorElement. Without it, the element would keep the
            // base class template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LegItemSelectorElement2), new FrameworkPropertyMetadata(typeof(LegItemSelectorElement2)));
        }

        // Properties -------------------------------------------------
        public Brush ShortLaneBrush
        {
            // This and the wrappers below only forward to GetValue and SetValue. WPF bindings and
            // XAML setters write the DependencyProperty directly, so any logic added to a wrapper
            // would be skipped by them.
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

        // Property changed callbacks -----------------------------------------------
        protected virtual void Segment0IDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Every handler in this block only calls InvalidateVisual, which queues another
            // OnRender pass. That pass recomputes the container margins from the current data, so
            // the handlers have no use for the event arguments.
            InvalidateVisual();
        }
        protected virtual void Segment1IDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void Segment2IDPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneNoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneDisplayTypePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ShortLaneBrushPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ShortLaneStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ShortLaneStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void ShortLaneStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneDisciplineBrushPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneDisciplineStrokePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneDisciplineStrokeThicknessPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneDisciplineStrokeLineJoinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void UnSelectedExitLaneFillPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void LaneOffsetPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }
        protected virtual void IsShowingCurrentMCDisciplineOnlyPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            InvalidateVisual();
        }

        // Rendering ----------------------------------------------------------
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Base rendering runs first; the rest of the method only changes container margins.
            base.OnRender(drawingContext);
            // When DataContext is null or not a Leg_item, segment is null and none of the three
            // branches below runs, so the container margin stays as it was.
            var segment = DataContext as Leg_item;

            // Leg made of islands and island lanes only ----------

            if (segment != null && segment.Leg != null && segment.Leg.SortedLegItems.All(s =>
                    (s.Type == enumSILegItemTypes.Lane || s.Type == enumSILegItemTypes.Island) &&
                    ((s.IsIsland && (s.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipRight || s.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipLeft)) ||
                     ((s.Lane != null) && (s.Lane.Type == 2 || s.Lane.Type == 3)))))
            {
                // This branch runs when every item of the leg is either an island shown as a left
                // or right strip or has a lane whose Type is 2 or 3; All also returns true for an
                // empty SortedLegItems. With depth 0 and maxDepth 5, the container search examines
                // at most six ancestors.
                var legItemContainer = FindAncestorListBoxItem(this, 0, 5);
                var leftSegment = segment.LeftAdjacentLegItem;
                // Without a container there is nothing to adjust, so rendering ends here.
                if (legItemContainer == null)
                {
                    return;
                }
                if (segment.Lane == null)
                {
                    // Each TryFindResource key here and below must resolve to a Path. If a key is
                    // missing or names a non-Path resource, the as-cast yields null and the
                    // .Margin access throws NullReferenceException. Only the Path's Margin is
                    // read, as a stored spacing value.
                    legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                    return;
                }

                // The current margin is saved so the two cases below can restore it after the
                // provisional exclusive right-slip margin has been applied.
                var originalMargin = legItemContainer.Margin;
                legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                // An item with no left neighbour keeps the margin it had before this pass.
                if (leftSegment == null)
                {
                    legItemContainer.Margin = originalMargin;
                    return;
                }
                // A right-slip lane that directly follows a left-slip lane also gets its earlier
                // margin back.
                if (leftSegment.Lane != null && leftSegment.Lane.LaneApproach.IsLeftSlip && segment.Lane.LaneApproach.IsRightSlip)
                {
                    legItemContainer.Margin = originalMargin;
                    return;
                }
                // When the left neighbour is not an island, the provisional exclusive right-slip
                // margin set above is kept.
                if (leftSegment.Type != enumSILegItemTypes.Island)
                {
                    return;
                }

                // Only an island strip on the left leads to the 17.8 shift. An island with another
                // display type, or a display type not named in the switch, leaves the provisional
                // margin in place.
                if (leftSegment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipRight)
                {
                    if (legItemContainer == null)
                    {
                        return;
                    }
                    switch (segment.DisplayType)
                    {
                        case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipRight:
                        case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipRight:
                            legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                            // The resource margin is reassigned with Left reduced by 17.8 and the
                            // other sides unchanged. For example, a resource Left of 30 becomes
                            // 12.2, and a Left of 10 becomes -7.8, which pulls the item over its
                            // left neighbour. Thickness is a struct, so a new value is built
                            // rather than editing Left in place.
                            legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                            break;
                        case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipRight:
                        case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipRight:
                            // Shared right-slip lanes use the shared resource as the base before
                            // the same 17.8 shift.
                            legItemContainer.Margin = (TryFindResource("pathLaneSharedSlipRight") as Path).Margin;
                            legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                            break;
                    }
                }
                else if (leftSegment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipLeft)
                {
                    if (legItemContainer == null)
                    {
                        return;
                    }
                    // This mirrors the right-strip case for an island strip on the left. It
                    // matches the left-slip display types, but the 17.8 is still taken from the
                    // Left side of the margin.
                    switch (segment.DisplayType)
                    {
                        case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipLeft:
                        case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipLeft:
                            legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipLeft") as Path).Margin;
                            legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                            break;
                        case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipLeft:
                        case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipLeft:
                            legItemContainer.Margin = (TryFindResource("pathLaneSharedSlipLeft") as Path).Margin;
                            legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                            break;
                    }
                }
            }

            // Lanes ----------

            else if (segment != null && segment.Type == enumSILegItemTypes.Lane)
            {
                // This lane branch is reached only when the all-slip check above failed.
                // segment.Lane is dereferenced without a null check, so a Lane-type item reaching
                // here must carry a Lane.
                var lane = segment.Lane;
                // Lanes of Type 2 or 3 are handled by slip direction. Any other lane that has a
                // leg gets the normal margin in the else branch below.
                if (lane.Type == 2 || lane.Type == 3)
                {
                    var leg = segment.Leg;
                    var leftSegment = segment.LeftAdjacentLegItem;
                    var rightSegment = segment.RightAdjacentLegItem;
                    // Without a leg, no margin is changed for a Type 2 or 3 lane.
                    if (leg == null)
                    {
                        return;
                    }

                    // A left-slip lane adjusts only its own container and looks only at its left
                    // neighbour. A right-slip lane adjusts the next item's container, and also its
                    // own when an island strip precedes it. A lane that is neither left nor right
                    // slip gets no margin change.
                    if (lane.LaneApproach.IsLeftSlip)
                    {
                        // A left-slip lane at the left edge has nothing to line up with, so it is
                        // left alone.
                        if (leftSegment == null)
                        {
                            return;
                        }
                        if (leftSegment.Type == enumSILegItemTypes.Lane)
                        {
                            var leftLane = leftSegment.Lane;
                            // When two Type 2 or 3 lanes sit side by side, this one takes the
                            // left-slip resource margin unshifted.
                            if (leftLane.Type == 2 || leftLane.Type == 3)
                            {
                                var legItemContainer = FindAncestorListBoxItem(this, 0, 5);
                                if (legItemContainer != null)
                                {
                                    switch (segment.DisplayType)
                                    {
                                        case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipLeft:
                                        case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipLeft:
                                            legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipLeft") as Path).Margin;
                                            break;
                                        case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipLeft:
                                        case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipLeft:
                                            legItemContainer.Margin = (TryFindResource("pathLaneSharedSlipLeft") as Path).Margin;
                                            break;
                                    }
                                }
                            }
                        }
                        else if (leftSegment.Type == enumSILegItemTypes.Island && leftSegment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipLeft)
                        {
                            // After a left island strip, the same left-slip resources are used but
                            // shifted left by 17.8, as in the all-slip branch.
                            var legItemContainer = FindAncestorListBoxItem(this, 0, 5);
                            if (legItemContainer != null)
                            {
                                switch (segment.DisplayType)
                                {
                                    case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipLeft:
                                    case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipLeft:
                                        legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipLeft") as Path).Margin;
                                        legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                                        break;
                                    case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipLeft:
                                    case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipLeft:
                                        legItemContainer.Margin = (TryFindResource("pathLaneSharedSlipLeft") as Path).Margin;
                                        legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                                        break;
                                }
                            }
                        }
                    }
                    else if (lane.LaneApproach.IsRightSlip)
                    {
                        // Adjust the next item to the right
                        if (rightSegment != null)
                        {
                            // A neighbouring Type 2 or 3 lane is moved using the margin chosen by
                            // this lane's display type, not by the neighbour's own display type.
                            if (rightSegment.Type == enumSILegItemTypes.Lane)
                            {
                                var rightLane = rightSegment.Lane;
                                if (rightLane.Type == 2 || rightLane.Type == 3)
                                {
                                    // The next container is found by going up to this item's
                                    // ListBoxItem, then up to the LegItemSelector2 that hosts it,
                                    // then taking the container at the following index. A null at
                                    // any step leaves nextLegItem null and nothing changes.
                                    var laneContainer = FindAncestorListBoxItem(this, 0, 5);
                                    var legItemSelector = laneContainer == null ? null : FindAncestorLegItemSelector(laneContainer);
                                    var nextLegItem = GetNextSibling(legItemSelector, laneContainer) as ListBoxItem;
                                    if (nextLegItem != null)
                                    {
                                        switch (segment.DisplayType)
                                        {
                                            case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipRight:
                                            case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipRight:
                                                nextLegItem.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                                                break;
                                            case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipRight:
                                            case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipRight:
                                                nextLegItem.Margin = (TryFindResource("pathLaneSharedSlipRight") as Path).Margin;
                                                break;
                                        }
                                    }
                                }
                            }
                            else if (rightSegment.Type == enumSILegItemTypes.Island && rightSegment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipRight)
                            {
                                // When the right neighbour is a right island strip, all four
                                // right-slip display types give it the island strip margin.
                                var laneContainer = FindAncestorListBoxItem(this, 0, 5);
                                var legItemSelector = laneContainer == null ? null : FindAncestorLegItemSelector(laneContainer);
                                var nextLegItem = GetNextSibling(legItemSelector, laneContainer) as ListBoxItem;
                                if (nextLegItem != null)
                                {
                                    switch (segment.DisplayType)
                                    {
                                        case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipRight:
                                        case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipRight:
                                        case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipRight:
                                        case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipRight:
                                            nextLegItem.Margin = (TryFindResource("pathIslandStripSlipRight") as Path).Margin;
                                            break;
                                    }
                                }
                            }
                        }

                        // Adjust this item when an island strip is on its left
                        if (leftSegment != null && leftSegment.Type == enumSILegItemTypes.Island && leftSegment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipRight)
                        {
                            // This can run after the right-neighbour adjustment in the same pass,
                            // so one right-slip lane may change two containers.
                            var legItemContainer = FindAncestorListBoxItem(this, 0, 5);
                            if (legItemContainer != null)
                            {
                                switch (segment.DisplayType)
                                {
                                    case enumSILegItemDisplayTypes.Lane_Exclusive_Hatched_SlipRight:
                                    case enumSILegItemDisplayTypes.Lane_Exclusive_NotHatched_SlipRight:
                                        legItemContainer.Margin = (TryFindResource("pathLaneExclusiveSlipRight") as Path).Margin;
                                        legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                                        break;
                                    case enumSILegItemDisplayTypes.Lane_Shared_Hatched_SlipRight:
                                    case enumSILegItemDisplayTypes.Lane_Shared_NotHatched_SlipRight:
                                        legItemContainer.Margin = (TryFindResource("pathLaneSharedSlipRight") as Path).Margin;
                                        legItemContainer.Margin = new Thickness(legItemContainer.Margin.Left - 17.8, legItemContainer.Margin.Top, legItemContainer.Margin.Right, legItemContainer.Margin.Bottom);
                                        break;
                                }
                            }
                        }
                    }
                }
                else if (segment.Leg != null)
                {
                    // Lanes whose Type is neither 2 nor 3 get the normal margin whenever a
                    // container is found.
                    var legItemContainer = FindAncestorListBoxItem(this, 0, 5);
                    if (legItemContainer != null)
                    {
                        legItemContainer.Margin = (TryFindResource("pathLaneNormal") as Path).Margin;
                    }
                }
            }

            // Walking lanes and islands ----------

            else if (segment != null && (segment.Type == enumSILegItemTypes.WalkingLane || segment.Type == enumSILegItemTypes.Island))
            {
                // Walking lanes and islands not caught by the all-slip branch are adjusted only
                // when they belong to a leg.
                if (segment.Leg == null)
                {
                    return;
                }
                var walkingLaneContainer = FindAncestorListBoxItem(this, 0, 5);
                if (walkingLaneContainer == null)
                {
                    return;
                }
                // An island strip takes the strip margin for its side. Every other island, and
                // every walking lane, takes the normal margin.
                if (segment.Type == enumSILegItemTypes.Island && segment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipLeft)
                {
                    walkingLaneContainer.Margin = (TryFindResource("pathIslandStripSlipLeft") as Path).Margin;
                }
                else if (segment.Type == enumSILegItemTypes.Island && segment.DisplayType == enumSILegItemDisplayTypes.Island_StripSlipRight)
                {
                    walkingLaneContainer.Margin = (TryFindResource("pathIslandStripSlipRight") as Path).Margin;
                }
                else
                {
                    walkingLaneContainer.Margin = (TryFindResource("pathLaneNormal") as Path).Margin;
                }
            }
        }

        /// <summary>
        /// This override only forwards to the base; no template parts are looked up here.
        /// </summary>
        protected override void OnTemplateChanged(ControlTemplate oldTemplate, ControlTemplate newTemplate)
        {
            base.OnTemplateChanged(oldTemplate, newTemplate);
        }

        /// <summary>
        /// Returns the nearest ListBoxItem ancestor. It checks the parent, then recurses with depth
        /// + 1 until depth reaches maxDepth, so with the defaults 0 and 5 it examines at most six
        /// ancestors. The while acts as an if, because each pass either returns or breaks.
        /// </summary>
        private ListBoxItem FindAncestorListBoxItem(DependencyObject obj, int depth = 0, int maxDepth = 5)
        {
            var parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is ListBoxItem)
                {
                    return parent as ListBoxItem;
                }
                // The depth test comes after the type test, so the ancestor at depth maxDepth is
                // still examined before the search gives up.
                if (depth >= maxDepth)
                {
                    break;
                }
                // The prefix increment passes depth + 1 to the next call; the local copy here is
                // not reused afterwards.
                return FindAncestorListBoxItem(parent, ++depth, maxDepth);
            }
            return null;
        }

        /// <summary>
        /// This uses the same walk as FindAncestorListBoxItem, but with maxDepth 10, so up to
        /// eleven ancestors are checked for a LegItemSelector2. The result serves as the
        /// ItemsControl in GetNextSibling.
        /// </summary>
        private LegItemSelector2 FindAncestorLegItemSelector(DependencyObject obj, int depth = 0, int maxDepth = 10)
        {
            var parent = VisualTreeHelper.GetParent(obj);
            while (parent != null)
            {
                if (parent is LegItemSelector2)
                {
                    return parent as LegItemSelector2;
                }
                if (depth >= maxDepth)
                {
                    break;
                }
                return FindAncestorLegItemSelector(parent, ++depth, maxDepth);
            }
            return null;
        }

        /// <summary>
        /// Returns the container at the index after sibling, found by a linear scan. It returns
        /// null when itemsControl is null, when sibling is not found, when sibling is the last
        /// item, or when the next item has no generated container. For example, with three items
        /// and sibling at index 1, found is set at i = 1 and the container at i = 2 is returned.
        /// </summary>
        private DependencyObject GetNextSibling(ItemsControl itemsControl, DependencyObject sibling)
        {
            if (itemsControl == null)
            {
                return null;
            }
            // Items.Count bounds the scan, so each call costs time linear in the number of items.
            var count = itemsControl.Items.Count;
            var found = false;
            for (var i = 0; i < count; i++)
            {
                // ContainerFromIndex returns null for an item whose container has not been
                // generated, and that null is passed on to the caller.
                var nextSibling = itemsControl.ItemContainerGenerator.ContainerFromIndex(i);
                if (found)
                {
                    return nextSibling;
                }
                // The comparison is by reference. found is set after the found check, so the
                // matching container itself is never returned.
                if (nextSibling == sibling)
                {
                    found = true;
                }
            }
            return null;
        }
    }
}
