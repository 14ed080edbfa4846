/*
 * Builds the geometry and the canvas position of a slanted arrow drawn between a short or
 * segmented lane and the lane named by its first segment's overflow merge number. A WPF
 * multi-binding passes in the lane, the target Path and the two selectors. Convert then walks the
 * leg's sorted items to measure how many exit lanes and how much group spacing lie between the two
 * lanes. It sizes and tilts a triangle-plus-shaft arrow to match and moves the Path on its Canvas
 * as a side effect. When a precondition fails, the binding gets Binding.DoNothing and keeps its
 * current value.
 */
namespace AlroVex.SI.UI.Classes
{
    using AlroVex.SI.Data;
    using AlroVex.SI.Resources;
    using AlroVex.SI.UI.Controls;
    using AlroVex.SI.UI.Extension;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Shapes;

    /// <summary>
    /// The bound values are read by index, so the order of the multi-binding's sources matters.
    /// </summary>
    public class OverflowArrowExitLaneScaleAndAngleConvertor : IMultiValueConverter
    {
        /// <summary>
        /// Reads values[1] as the Lane, values[3] as the Path to position, and values[4] and
        /// values[5] as the selectors. A value of the wrong type becomes null through "as", but an
        /// array with fewer than six entries throws.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            Lane lane = values[1] as Lane;

            Path path = values[3] as Path;
            LegItemSelector legItemSelector = values[4] as LegItemSelector;
            LegItemSelector2 legItemSelector2 = values[5] as LegItemSelector2;
            // Canvas.Top given to the Path. It stays 0 unless the selector shows a horizontal
            // scroll bar, in which case it becomes -7.
            int offsetForPrimaryArrows = 0;
            double cumGap = 0;
            ScrollViewer legItemSelectorScrollViewer = null;
            // MergeGapBetween uses the difference between these two widths, 78.62 - 25 = 53.62, as
            // the extra distance that a group boundary adds.
            double exitArrowsShapeSpace = 25;
            double intersectionIconFrameworkWidthAndSpace = 78.62;
            double multipleMergeCumOffset = 0;

            // The scroll viewer is looked up only when both selectors are bound. It is reused
            // below to choose the margin formula, so with either selector missing the
            // non-scrolling formulas apply.
            if (legItemSelector != null && legItemSelector2 != null)
            {
                legItemSelectorScrollViewer = ExtensionMethods.FindChildren<ScrollViewer>(legItemSelector, 3, 0).FirstOrDefault();
                if (legItemSelectorScrollViewer != null && legItemSelectorScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                {
                    offsetForPrimaryArrows = -7;
                }
            }

            // Only short or segmented lanes attached to a leg get an arrow. Everything else falls
            // through to Binding.DoNothing at the end.
            if (lane != null && lane.isShortOrSegmented && lane.Leg != null)
            {
                // Arrow head: a triangle 6 wide and 8 tall, with its tip at (3, 0) and its base on
                // y = 8.
                PathFigure pathFigure = new PathFigure
                {
                    StartPoint = new System.Windows.Point(3, 0),
                    Segments = new PathSegmentCollection
                    {
                    new LineSegment { Point = new System.Windows.Point(6, 8) },
                    new LineSegment { Point = new System.Windows.Point(0, 8) },
                    new LineSegment { Point = new System.Windows.Point(3, 0) },
                    },
                    IsClosed = false
                };

                PathFigureCollection pathFigureCollection = new PathFigureCollection();
                pathFigureCollection.Add(pathFigure);

                PathGeometry arrowGeometry = new PathGeometry
                {
                    Figures = pathFigureCollection
                };


                // Shaft about 2 wide, hanging from the head's base at y = 8 down to y = 37.5667,
                // so its unscaled length is 29.5667, the constant used by the length and scale
                // formulas below. It is stored in headGeometry, which is the geometry that
                // receives the ScaleTransform.
                PathFigure shaft = new PathFigure
                {
                    StartPoint = new System.Windows.Point(3.98932, 8),
                    Segments = new PathSegmentCollection
                    {
                    new LineSegment { Point = new System.Windows.Point(3.98932, 24.8409) },
                    new LineSegment { Point = new System.Windows.Point(3.99982, 24.8409) },
                    new LineSegment { Point = new System.Windows.Point(3.99982, 37.5667) },
                    new LineSegment { Point = new System.Windows.Point(1.99982, 37.5667) },
                    new LineSegment { Point = new System.Windows.Point(1.99982, 32.7536) },
                    new LineSegment { Point = new System.Windows.Point(1.98932, 32.7536) },
                    new LineSegment { Point = new System.Windows.Point(1.98932, 8) },
                    },
                    IsClosed = false
                };

                PathFigureCollection headCollection = new PathFigureCollection();
                headCollection.Add(shaft);

                PathGeometry headGeometry = new PathGeometry
                {
                    Figures = headCollection
                };

                List<Leg_item> lanesAndIslands = lane.Leg.SortedLegItems.Where(l => l.IsIsland || l.IsLane).ToList();
                List<Leg_item> lanesOnly = lane.Leg.SortedLegItems.Where(l => l.IsLane).ToList();
                // islandCount is taken from the unsorted Leg_items, while the loops below walk
                // SortedLegItems.
                int islandCount = lane.Leg.Leg_items.Count(l => l.IsIsland);

                int thisLaneNo = lane.Laneno_ForDisplay;
                // The stored merge lane number is shifted by one before being compared with
                // display lane numbers. With no first segment, or a stored value of -1, it becomes
                // 0 and nothing is drawn.
                int mergeExitNum = lane.Segment1.Exists ? lane.Segment1.Overflow_merge_lane_num_1 + 1 : 0;

                // An arrow that would point at its own lane has nothing to draw.
                if (mergeExitNum == 0 || mergeExitNum == thisLaneNo)
                {
                    return Binding.DoNothing;
                }

                // Finds the positions, among lanes only, of the first and last exit lanes numbered
                // either as this lane or as the merge target. Example: matches at indices 2 and 4
                // give a span of 2. With a single match lastExitIndex stays 0, so the difference
                // is zero or negative and Math.Max clamps the span to 1.
                int firstExitIndex = 0;
                int lastExitIndex = 0;
                bool exitFound = false;
                int laneIndex = 0;
                foreach (Leg_item laneItem in lanesOnly)
                {
                    if (IsMergingExitLane(laneItem, thisLaneNo, mergeExitNum))
                    {
                        if (!exitFound)
                        {
                            firstExitIndex = laneIndex;
                            exitFound = true;
                        }
                        else
                        {
                            lastExitIndex = laneIndex;
                        }
                    }
                    laneIndex++;
                }
                int exitLaneSpan = Math.Max(1, lastExitIndex - firstExitIndex);

                // Sums the extra spacing between consecutive items, starting after the first
                // merging exit lane and ending with the next one. If there is no second match, the
                // sum runs to the end of the leg. prevMergerElement is never null when
                // MergeGapBetween is called, because accumulation starts only after the first
                // match has been stored.
                bool firstMergeExitFound = false;
                Leg_item prevMergerElement = null;
                Leg_item currentMergerElement = null;
                foreach (Leg_item legItem in lane.Leg.SortedLegItems)
                {
                    prevMergerElement = currentMergerElement;
                    bool isMergingExitLane = IsMergingExitLane(legItem, thisLaneNo, mergeExitNum);
                    if (!firstMergeExitFound)
                    {
                        if (isMergingExitLane)
                        {
                            firstMergeExitFound = true;
                            currentMergerElement = legItem;
                        }
                        continue;
                    }

                    currentMergerElement = legItem;
                    multipleMergeCumOffset += MergeGapBetween(prevMergerElement, currentMergerElement, intersectionIconFrameworkWidthAndSpace, exitArrowsShapeSpace);
                    if (isMergingExitLane)
                    {
                        break;
                    }
                }

                // Here the merge target has the higher display number. The else branch mirrors
                // this case with a positive tilt and a different rotation pivot.
                if (mergeExitNum > thisLaneNo)
                {
                    int itemIndex = 0;
                    int mergeLaneIndex = -1;
                    int thisLaneIndex = -1;
                    int horizontalOverflowIndex = 0;
                    int overflowIslandCount = 0;
                    int exitArrowVerticalOverflowIndex = 0;
                    int verticalOverflowIndex = 0;
                    int exitArrowAdjacentOverflowIndex = 0;
                    // Classifies each island by whether this lane or the merge lane has already
                    // been passed; once thisLaneIndex is set, that case wins. Approach lanes are
                    // skipped but still advance itemIndex, so the index keeps matching positions
                    // in lanesAndIslands for IsBesideExitArrow. Islands met after the merge lane
                    // but before this lane also add to overflowIslandCount, which lengthens the
                    // arrow by 10 each.
                    foreach (Leg_item legItem in lanesAndIslands)
                    {
                        if (legItem.IsLane && legItem.Lane.IsApproachLane)
                        {
                            itemIndex++;
                            continue;
                        }

                        if (legItem.IsLane && legItem.Lane.Laneno_ForDisplay == mergeExitNum)
                        {
                            mergeLaneIndex = itemIndex;
                        }
                        else if (legItem.IsLane && legItem.Lane.Laneno_ForDisplay == thisLaneNo)
                        {
                            thisLaneIndex = itemIndex;
                        }

                        if (legItem.IsIsland)
                        {
                            bool besideArrow = IsBesideExitArrow(lanesAndIslands, itemIndex);
                            if (thisLaneIndex != -1)
                            {
                                if (besideArrow)
                                    exitArrowAdjacentOverflowIndex++;
                                else
                                    verticalOverflowIndex++;
                            }
                            else if (mergeLaneIndex != -1)
                            {
                                if (besideArrow)
                                    exitArrowAdjacentOverflowIndex++;
                                else
                                    horizontalOverflowIndex++;
                                overflowIslandCount++;
                            }
                            else
                            {
                                if (besideArrow)
                                    exitArrowAdjacentOverflowIndex++;
                                else
                                    exitArrowVerticalOverflowIndex++;
                            }
                        }

                        itemIndex++;
                    }

                    // 0.3490658503988659 rad is 20 degrees, so lateralOffset, about -12.85, is the
                    // sideways reach of a full 37.5667 arrow tilted by -20 degrees.
                    int arrowHeadWidth = 6;
                    int arrowHeadHeight = 8;
                    double arrowLength = 37.5667;
                    double lateralOffset = Math.Sin(-0.3490658503988659) * arrowLength;

                    // Span 1 gives 0.6, span 2 gives 1.3 and span 3 gives 2.0: that is 0.6 per
                    // lane plus 0.1 per lane beyond the first.
                    double scaleY = exitLaneSpan == 1 ? 0.6 * exitLaneSpan : 0.6 * exitLaneSpan + 0.1 * (exitLaneSpan - 1);
                    // Adds the scaled shaft, 8 per unit of scale above 0.6, 10 per overflow island
                    // and the merge gaps. Example: span 2 with no islands or gaps gives 38.437 +
                    // 5.6 = 44.037.
                    arrowLength = 29.5667 * scaleY + 8 * (scaleY - 0.6) + overflowIslandCount * 10 + multipleMergeCumOffset;
                    double AngleInDegreesLateralOffset = -20;

                    // A longer arrow is tilted less, so its sideways reach stays at lateralOffset:
                    // for 44.037, asin(-12.85 / 44.037) is about -17 degrees. arrowLength is never
                    // below about 17.74 here, which exceeds 12.85, so the asin argument stays
                    // inside -1..1.
                    if (scaleY > 0.6 || multipleMergeCumOffset > 0)
                    {
                        AngleInDegreesLateralOffset = Math.Asin(lateralOffset / arrowLength) * 180 / Math.PI;
                    }
                    // Rescales so the 29.5667 shaft becomes arrowLength long, for example 44.037 /
                    // 29.5667 ≈ 1.489. Overflow islands alone rescale the shaft but leave the -20
                    // degree default tilt unchanged.
                    if (scaleY > 0.6 || overflowIslandCount > 0 || multipleMergeCumOffset > 0)
                    {
                        scaleY = arrowLength / 29.5667;
                    }

                    // Halves the shaft's width around x = 3 and stretches it about y = 8, so it
                    // grows away from the head whose base lies on that line. The head triangle
                    // itself is not scaled.
                    headGeometry.Transform = new ScaleTransform(0.5, scaleY, arrowHeadWidth / 2, arrowHeadHeight);

                    // Union of the head and the scaled shaft, rotated about the origin to 270
                    // degrees plus the tilt.
                    CombinedGeometry exitStub = new CombinedGeometry
                    {
                        Geometry1 = arrowGeometry,
                        Geometry2 = headGeometry,
                        GeometryCombineMode = GeometryCombineMode.Union,
                        Transform = new RotateTransform(270 + (+AngleInDegreesLateralOffset), 0, 0)
                    };

                    // Positioning writes attached Canvas properties on the bound Path, so this
                    // converter changes layout as well as returning a geometry.
                    if (path != null)
                    {
                        // Both formulas start with the horizontal projection of the shaft's growth
                        // beyond scale 0.6, which is 0 for an unstretched arrow. Example: scaleY
                        // 1.489 at about 17 degrees gives about -25.15, so with the scroll bar
                        // visible and no islands the left offset is about -48.15. Without a scroll
                        // bar, each island outside the exit-arrow vertical and adjacent counters
                        // adds 9.
                        double pathMarginOffset = 0;
                        if (legItemSelectorScrollViewer != null && legItemSelectorScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                        {
                            pathMarginOffset = (Math.Cos(Math.Abs(AngleInDegreesLateralOffset) * System.Math.PI / 180) * (-29.5667 * (scaleY - 0.6))) - 23 - 15 * (exitArrowVerticalOverflowIndex > 0 ? exitArrowVerticalOverflowIndex : 0) - 15 * (horizontalOverflowIndex > 0 ? horizontalOverflowIndex : 0);
                        }
                        else
                        {
                            pathMarginOffset = (Math.Cos(Math.Abs(AngleInDegreesLateralOffset) * System.Math.PI / 180) * (-29.5667 * (scaleY - 0.6))) - 23 + 9 * (islandCount - exitArrowVerticalOverflowIndex - exitArrowAdjacentOverflowIndex) - 8 * (exitArrowVerticalOverflowIndex > 0 ? exitArrowVerticalOverflowIndex : 0) - 16 * (horizontalOverflowIndex > 0 ? horizontalOverflowIndex : 0) - (verticalOverflowIndex > 0 ? verticalOverflowIndex : 0) + cumGap;
                        }

                        Canvas.SetLeft(path, pathMarginOffset);
                        Canvas.SetTop(path, offsetForPrimaryArrows);
                    }

                    return exitStub;
                }
                else
                {
                    // Mirrors the classification above. Islands beside the exit arrow count as
                    // vertical overflow. Islands met after this lane but before the merge lane
                    // also lengthen the arrow. Islands before both lanes that are not beside the
                    // arrow count as horizontal overflow. Islands after the merge lane that are
                    // not beside the arrow are not counted at all.
                    int itemIndex = 0;
                    int mergeLaneIndex = -1;
                    int thisLaneIndex = -1;
                    int overflowIslandCount = 0;
                    int exitArrowHorizontalOverflowIndex = 0;
                    int verticalOverflowIndex = 0;
                    foreach (Leg_item legItem in lanesAndIslands)
                    {
                        if (legItem.IsLane && legItem.Lane.IsApproachLane)
                        {
                            itemIndex++;
                            continue;
                        }

                        if (legItem.IsLane && legItem.Lane.Laneno_ForDisplay == mergeExitNum)
                        {
                            mergeLaneIndex = itemIndex;
                        }
                        else if (legItem.IsLane && legItem.Lane.Laneno_ForDisplay == thisLaneNo)
                        {
                            thisLaneIndex = itemIndex;
                        }

                        if (legItem.IsIsland)
                        {
                            bool besideArrow = IsBesideExitArrow(lanesAndIslands, itemIndex);
                            if (mergeLaneIndex != -1)
                            {
                                if (besideArrow)
                                    verticalOverflowIndex++;
                            }
                            else if (thisLaneIndex != -1)
                            {
                                if (besideArrow)
                                    verticalOverflowIndex++;
                                overflowIslandCount++;
                            }
                            else
                            {
                                if (besideArrow)
                                    verticalOverflowIndex++;
                                else
                                    exitArrowHorizontalOverflowIndex++;
                            }
                        }

                        itemIndex++;
                    }

                    int arrowHeadWidth = 6;
                    int arrowHeadHeight = 8;
                    double arrowLength = 37.5667;
                    // The angle is +20 degrees here, so lateralOffset is about +12.85 and the tilt
                    // mirrors the other branch.
                    double lateralOffset = Math.Sin(0.3490658503988659) * arrowLength;

                    double scaleY = exitLaneSpan == 1 ? 0.6 * exitLaneSpan : 0.6 * exitLaneSpan + 0.1 * (exitLaneSpan - 1);
                    arrowLength = 29.5667 * scaleY + 8 * (scaleY - 0.6) + overflowIslandCount * 10 + multipleMergeCumOffset;
                    double AngleInDegreesArterialOffset = 20;

                    if (scaleY > 0.6 || multipleMergeCumOffset > 0)
                    {
                        AngleInDegreesArterialOffset = Math.Asin(lateralOffset / arrowLength) * 180 / Math.PI;
                    }
                    if (scaleY > 0.6 || overflowIslandCount > 0 || multipleMergeCumOffset > 0)
                    {
                        scaleY = arrowLength / 29.5667;
                    }

                    // The group holds only the scale. It reaches headGeometry through Geometry2,
                    // since both refer to the same object.
                    TransformGroup transformGroupOtherArrows = new TransformGroup();
                    transformGroupOtherArrows.Children.Add(new ScaleTransform(0.5, scaleY, arrowHeadWidth / 2, arrowHeadHeight));

                    CombinedGeometry arrowWithHead = new CombinedGeometry();

                    arrowWithHead.Geometry1 = arrowGeometry;
                    arrowWithHead.Geometry2 = headGeometry;
                    arrowWithHead.Geometry2.Transform = transformGroupOtherArrows;
                    arrowWithHead.GeometryCombineMode = GeometryCombineMode.Union;
                    // Rotates to 90 degrees plus the tilt about (3, 18.78335), the midpoint of the
                    // unscaled 37.5667 arrow's axis.
                    arrowWithHead.Transform = new RotateTransform(90 + AngleInDegreesArterialOffset, arrowHeadWidth / 2, 18.78335);

                    if (path != null)
                    {
                        // No projection term is used in this branch. With a scroll bar, each
                        // horizontal overflow island shifts the arrow left by 15. Otherwise each
                        // remaining island adds 9 and each horizontal overflow island subtracts 8.
                        double pathExitMarginOffset = 0;
                        if (legItemSelectorScrollViewer != null && legItemSelectorScrollViewer.ComputedHorizontalScrollBarVisibility == Visibility.Visible)
                        {
                            pathExitMarginOffset = -(15 * (exitArrowHorizontalOverflowIndex > 0 ? exitArrowHorizontalOverflowIndex : 0));
                        }
                        else
                        {
                            pathExitMarginOffset = 9 * (islandCount - exitArrowHorizontalOverflowIndex - verticalOverflowIndex) - 8 * (exitArrowHorizontalOverflowIndex > 0 ? exitArrowHorizontalOverflowIndex : 0) + cumGap;
                        }

                        Canvas.SetLeft(path, pathExitMarginOffset);
                        Canvas.SetTop(path, offsetForPrimaryArrows);
                    }
                    return arrowWithHead;
                }

            }
            // Reached for lanes that are not short or segmented, or that have no leg.
            return Binding.DoNothing;
        }

        /// <summary>
        /// Conversion is one-way: turning a geometry back into the bound values throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// True for an exit lane whose display number is either end of the overflow, meaning this
        /// lane or the merge target.
        /// </summary>
        private static bool IsMergingExitLane(Leg_item legItem, int thisLaneNo, int mergeExitNum)
        {
            return legItem.IsLane
                && (legItem.Lane.Laneno_ForDisplay == thisLaneNo || legItem.Lane.Laneno_ForDisplay == mergeExitNum)
                && legItem.Lane.IsExitLane;
        }

        /// <summary>
        /// An island counts as beside the exit arrow when the next item is an approach slip lane,
        /// or when the previous item is a lane whose display type ends a group. The bounds checks
        /// mean the first and last items test only one neighbour.
        /// </summary>
        private static bool IsBesideExitArrow(List<Leg_item> items, int index)
        {
            if (index != items.Count - 1 && items[index + 1].IsLane && items[index + 1].Lane.IsApproachLane && items[index + 1].Lane.IsSlipLane)
            {
                return true;
            }
            return index > 0 && items[index - 1].IsLane && IsGroupEndType(items[index - 1].DisplayType);
        }

        /// <summary>
        /// Extra spacing when moving from previousItem to currentItem. It is 53.62 where a group
        /// starts after a plain lane or ends before one, 53.62 + 10 = 63.62 where an island is
        /// followed by a plain lane, and 0 otherwise. Neither argument may be null.
        /// </summary>
        private static double MergeGapBetween(Leg_item previousItem, Leg_item currentItem, double intersectionIconFrameworkWidthAndSpace, double exitArrowsShapeSpace)
        {
            if (IsGroupStartType(currentItem.DisplayType) && IsPlainLaneType(previousItem.DisplayType))
            {
                return intersectionIconFrameworkWidthAndSpace - exitArrowsShapeSpace;
            }
            if (IsGroupEndType(previousItem.DisplayType) && IsPlainLaneType(currentItem.DisplayType))
            {
                return intersectionIconFrameworkWidthAndSpace - exitArrowsShapeSpace;
            }
            if (previousItem.DisplayType == enumSILegItemDisplayTypes.ISLAND && IsPlainLaneType(currentItem.DisplayType))
            {
                return intersectionIconFrameworkWidthAndSpace - exitArrowsShapeSpace + exitArrowsShapeSpace / 2.5;
            }
            return 0;
        }

        /// <summary>
        /// Only APPROACH and EXIT count as plain lanes.
        /// </summary>
        private static bool IsPlainLaneType(enumSILegItemDisplayTypes displayType)
        {
            return displayType == enumSILegItemDisplayTypes.APPROACH
                || displayType == enumSILegItemDisplayTypes.EXIT;
        }

        /// <summary>
        /// Left-hand slip, segment and short display types, treated as the start of a group.
        /// </summary>
        private static bool IsGroupStartType(enumSILegItemDisplayTypes displayType)
        {
            return displayType == enumSILegItemDisplayTypes.SLIP_APPROACH_LEFT
                || displayType == enumSILegItemDisplayTypes.SLIP_EXIT_LEFT
                || displayType == enumSILegItemDisplayTypes.SEGMENT_LEFT
                || displayType == enumSILegItemDisplayTypes.SHORT_LEFT;
        }

        /// <summary>
        /// Right-hand slip, segment and short display types, treated as the end of a group.
        /// </summary>
        private static bool IsGroupEndType(enumSILegItemDisplayTypes displayType)
        {
            return displayType == enumSILegItemDisplayTypes.SLIP_APPROACH_RIGHT
                || displayType == enumSILegItemDisplayTypes.SLIP_EXIT_RIGHT
                || displayType == enumSILegItemDisplayTypes.SEGMENT_RIGHT
                || displayType == enumSILegItemDisplayTypes.SHORT_RIGHT;
        }
    }
}
