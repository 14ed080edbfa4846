using System;
using System.Windows;
using System.Windows.Data;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// Multi-binding converter: values[0] is expected to be a Leg_item and values[1] a Lane; any
    /// other shape yields Collapsed.
    /// </summary>
    public class OverflowArrowVisibilityConvertor : IMultiValueConverter
    {
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
			if (values[0] is Leg_item leg && leg.Lane != null && values[1] is Lane lane)
			{
				// Both lanes must be on the same side (approach or exit), and the target lane must
				// be short or segmented, or no arrow is drawn.
				if (!((leg.Lane.IsApproachLane && lane.IsApproachLane) ||
					  (leg.Lane.IsExitLane && lane.IsExitLane)) ||
					!lane.isShortOrSegmented)
					return Visibility.Collapsed;

				// Must show arrow on the main merge lane when the merge is overflowing.
				if (leg.Lane == lane &&
					leg.Lane.isShortOrSegmented)
					return Visibility.Visible;

				if (leg.Lane.isShortOrSegmented)
				{
					// The merge lane number is offset by one to compare against the display lane
					// number.
					if (leg.Lane.Laneno_ForDisplay == lane.Segment1.Overflow_merge_lane_num_1 + 1)
						return Visibility.Visible;
					return Visibility.Collapsed;
				}

				// Must show arrow on the overflow lane when the approach is overflowing.
				if (leg.Lane.IsApproachLane &&
					leg.Lane.IsOverflowLane &&
					leg.Lane != lane &&
					leg.Lane.Laneno_ForDisplay == lane.Segment1.Overflow_merge_lane_num_1 + 1)
					return Visibility.Visible;

				// Must show arrow on the corresponding overflow lane when the exit is overflowing.
				if (leg.Lane.IsExitLane &&
					leg.Lane.IsExitOverflowLane &&
					leg.Lane != lane &&
					leg.Lane.Laneno_ForDisplay == lane.Segment1.Overflow_merge_lane_num_1 + 1)
					return Visibility.Visible;
			}
			// Also reached when no rule matched or inputs had the wrong type.
			return Visibility.Collapsed;
		}
        
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // One-way binding only.
            throw new NotSupportedException();
        }
    }
}
