/*
 * Chooses the brush for an overflow arrow: blue unless the lane it points from carries no
 * movements, which makes it gray. Convert reads four bound values by position and returns blue
 * early for any selector other than the second overflow selector, for non-approach lanes and for
 * mismatched lanes. It then checks movements either across all included movement classes, when the
 * outbound label equals the all-classes resource string, or for the current class only.
 * HasMovement does the per-class scan.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Classes;

public class OverflowArrowColorConvertor : IMultiValueConverter
{
	public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
	{
		// Inputs are positional: leg item, approach lane, outbound label, originating selector; a
		// value of the wrong type becomes null and yields blue.
		Leg_item leg = values[0] as Leg_item;
		var approachLane = values[1] as Lane;
		var outboundLaneLabelOTN = values[2] as string;
		var legorigin = values[3] as LegItemSelector2;

        string allMovementClassesStr = Application.Current.TryFindResource("stringAllMovementClasses") as string;

        // only the second overflow selector is evaluated
        if (legorigin != null && legorigin.Name != "selectorOverflowArrow2")
            return Brushes.Blue;

        if (leg == null || leg.Lane == null || approachLane == null || outboundLaneLabelOTN == null)
            return Brushes.Blue;

        if (!leg.Lane.IsApproachLane || !approachLane.IsApproachLane)
            return Brushes.Blue;

        // Unless the leg's lane is this short approach lane itself, the leg lane's display number
        // must be one past the approach's first overflow merge lane number (merge lane 2 matches
        // display lane 3); a non-short leg lane must also be a separate overflow lane.
        if (!(leg.Lane.isShortOrSegmented && leg.Lane == approachLane))
        {
            if (leg.Lane.isShortOrSegmented)
            {
                if (leg.Lane.Laneno_ForDisplay != approachLane.Segment1.Overflow_merge_lane_num_1 + 1)
                    return Brushes.Blue;
            }
            else if (!leg.Lane.IsOverflowLane
                || leg.Lane == approachLane
                || leg.Lane.Laneno_ForDisplay != approachLane.Segment1.Overflow_merge_lane_num_1 + 1)
            {
                return Brushes.Blue;
            }
        }

        if (outboundLaneLabelOTN == allMovementClassesStr)
        {
            // short lane: blue only if it carries a movement in any included movement class
            if (leg.Lane.isShortOrSegmented && leg.Lane == approachLane)
                return HasMovement(leg, leg.Lane) ? Brushes.Blue : Brushes.Gray;

            // A non-short approach lane stays blue even with no movements.
            if (HasMovement(leg, approachLane) || !approachLane.isShortOrSegmented)
                return Brushes.Blue;

            return Brushes.Gray;
        }

        // short lane without movement for the current movement class
        if (approachLane.isShortOrSegmented
            && approachLane.LaneApproach.SortedPossibleLaneApproachMovements_CurrentMC != null
            && approachLane.LaneApproach.SortedPossibleLaneApproachMovements_CurrentMC.Count() == 0)
            return Brushes.Gray;

        return Brushes.Blue;
	}

	private static bool HasMovement(Leg_item leg, Lane lane)
	{
        // Stops at the first movement class with any movement; with no included classes the result
        // is false.
        foreach (var m in leg.Leg.Site.IncludedMovementClasses)
        {
            if (lane.LaneApproach.GetSortedLaneApproachMovbyMC(m).ToList().Count != 0)
                return true;
        }

        return false;
	}

	public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
	{
		throw new NotSupportedException();
	}
}
