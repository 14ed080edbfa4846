/*
 * Resizes lane and island Path shapes inside a StackPanel as a side effect of a WPF multi-binding
 * conversion, then returns the width of the first bound Path. Convert reads the leg items from the
 * selector's ItemsSource and finds descendant Paths by their Tag. For each leg item it picks fixed
 * widths from its IsIsland/IsLane flag and its DisplayType. Paths are paired with leg items by
 * DataContext reference, so each item resizes at most one Path from each Tag group. ConvertBack is
 * unsupported, so values only flow from the sources to the target.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Classes
{
    public class PathLaneWidthConvertor : IMultiValueConverter
    {

        /// <summary>
        /// Runs on every update of the multi-binding. Expects values[0] to be a Path, values[1] a
        /// StackPanel and values[3] a LegItemSelector2 with a non-null ItemsSource. If a value is
        /// missing or has another type, the as-cast yields null and the method throws
        /// NullReferenceException.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            var crossingToResize = values[0] as Path;
            var dataGrid = values[3] as LegItemSelector2;

            var stackPanel = values[1] as StackPanel;

            // Paths are split into two groups by exact string Tag, "101" and "102". A Path whose
            // Tag is a non-string object makes the cast throw once the filter runs. Both Where
            // clauses are deferred, so each FirstOrDefault below enumerates the FindChildren
            // result again instead of reading a stored list.
            var allLanePaths = stackPanel.FindChildren<Path>(5, 0).Where(p => (string)p.Tag == "101");
            var allIslandPaths = stackPanel.FindChildren<Path>(5, 0).Where(p => (string)p.Tag == "102");
            var selectedLegItems = new List<Leg_item>();
            // Every item in ItemsSource is copied, not only selected rows. An item that is not a
            // Leg_item is added as null and fails on the first property read below.
            foreach (var item in dataGrid.ItemsSource)
            {
                selectedLegItems.Add(item as Leg_item);
            }
            for (int i = 0; i < selectedLegItems.Count(); i++)
            {

                var selectedItem = selectedLegItems[i];

                // Branches are tested in order and only the first match applies, so the island
                // checks win over the lane checks. An item whose flag and DisplayType match no
                // branch leaves its Paths untouched. Widths by case: Line_Normal island 10,
                // Island_Normal 79, Line_Thick lane 25 and 26, Lane_Normal or Lane_Short 78.62,
                // and Lane_Slip or Lane_Continuous 77.62 and 78.62.
                if (selectedItem.IsIsland && selectedItem.DisplayType == enumSILegItemDisplayTypes.Line_Normal)
                {
                    // Matching uses reference equality on DataContext. FirstOrDefault takes only
                    // the first Path in the group that is bound to this item.
                    var pathHorizontalTopNeareLane = allLanePaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalTopNeareLane != null)
                    {
                        // WPF replaces RenderSize on the next arrange pass, so the Width set below
                        // is the change that lasts. Clearing the Width binding first leaves 10 as
                        // a plain local value, with no binding left to update or overwrite it.
                        pathHorizontalTopNeareLane.RenderSize = new System.Windows.Size(10, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalTopNeareLane, Path.WidthProperty);
                        pathHorizontalTopNeareLane.Width = 10;
                        // Requests a new render so the changed width is drawn.
                        pathHorizontalTopNeareLane.InvalidateVisual();
                    }
                    var pathHorizontalTopFarLane = allIslandPaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalTopFarLane != null)
                    {
                        pathHorizontalTopFarLane.RenderSize = new System.Windows.Size(10, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalTopFarLane, Path.WidthProperty);
                        pathHorizontalTopFarLane.Width = 10;
                        pathHorizontalTopFarLane.InvalidateVisual();
                    }
                }
                else if (selectedItem.IsIsland && selectedItem.DisplayType == enumSILegItemDisplayTypes.Island_Normal)
                {
                    var pathHorizontalLane = allLanePaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalLane != null)
                    {
                        // Island_Normal uses the same clear-then-set sequence, with width 79 for
                        // both Tag groups.
                        pathHorizontalLane.RenderSize = new System.Windows.Size(79, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalLane, Path.WidthProperty);
                        pathHorizontalLane.Width = 79;
                        pathHorizontalLane.InvalidateVisual();
                    }
                    var pathHorizontalIsland = allIslandPaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalIsland != null)
                    {
                        pathHorizontalIsland.RenderSize = new System.Windows.Size(79, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalIsland, Path.WidthProperty);
                        pathHorizontalIsland.Width = 79;
                        pathHorizontalIsland.InvalidateVisual();
                    }
                }
                //Lane selected
                else if (selectedItem.IsLane && selectedItem.DisplayType == enumSILegItemDisplayTypes.Line_Thick)
                {
                    var pathHorizontalCentreMedianMarker = allLanePaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalCentreMedianMarker != null)
                    {
                        pathHorizontalCentreMedianMarker.RenderSize = new System.Windows.Size(25, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalCentreMedianMarker, Path.WidthProperty);
                        pathHorizontalCentreMedianMarker.Width = 25;
                        pathHorizontalCentreMedianMarker.InvalidateVisual();
                    }
                    var pathHorizontalMedianIsland = allIslandPaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalMedianIsland != null)
                    {
                        // The "102" Path gets 26, one unit wider than the 25 given to the "101"
                        // Path above.
                        pathHorizontalMedianIsland.RenderSize = new System.Windows.Size(26, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalMedianIsland, Path.WidthProperty);
                        pathHorizontalMedianIsland.Width = 26;
                        pathHorizontalMedianIsland.InvalidateVisual();
                    }
                }
                else if (selectedItem.IsLane && (selectedItem.DisplayType == enumSILegItemDisplayTypes.Lane_Normal || selectedItem.DisplayType == enumSILegItemDisplayTypes.Lane_Short))
                {
                    var pathHorizontalTopLane = allLanePaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalTopLane != null)
                    {
                        pathHorizontalTopLane.RenderSize = new System.Windows.Size(78.62, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalTopLane, Path.WidthProperty);
                        pathHorizontalTopLane.Width = 78.62;
                        pathHorizontalTopLane.InvalidateVisual();
                    }
                    var pathHorizontalTopLaneIsland = allIslandPaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalTopLaneIsland != null)
                    {
                        pathHorizontalTopLaneIsland.RenderSize = new System.Windows.Size(78.62, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalTopLaneIsland, Path.WidthProperty);
                        pathHorizontalTopLaneIsland.Width = 78.62;
                        pathHorizontalTopLaneIsland.InvalidateVisual();
                    }
                }
                else if (selectedItem.IsLane && (selectedItem.DisplayType == enumSILegItemDisplayTypes.Lane_Slip || selectedItem.DisplayType == enumSILegItemDisplayTypes.Lane_Continuous))
                {
                    var pathHorizontalTopIsland = allLanePaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalTopIsland != null)
                    {
                        // In this case the two groups differ: 77.62 for the "101" Path here and
                        // 78.62 for the "102" Path below.
                        pathHorizontalTopIsland.RenderSize = new System.Windows.Size(77.62, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalTopIsland, Path.WidthProperty);
                        pathHorizontalTopIsland.Width = 77.62;
                        pathHorizontalTopIsland.InvalidateVisual();
                    }
                    var pathHorizontalBottomIsland = allIslandPaths.FirstOrDefault(p => p.DataContext == selectedItem);
                    if (pathHorizontalBottomIsland != null)
                    {
                        pathHorizontalBottomIsland.RenderSize = new System.Windows.Size(78.62, 112);
                        System.Windows.Data.BindingOperations.ClearBinding(pathHorizontalBottomIsland, Path.WidthProperty);
                        pathHorizontalBottomIsland.Width = 78.62;
                        pathHorizontalBottomIsland.InvalidateVisual();
                    }
                }

            }

            // Repaints the container once, after all the per-item changes are done.
            stackPanel.InvalidateVisual();
            // The bound result is the Width of values[0], which this method does not change. The
            // resizing above is only a side effect, so the target property ends up equal to that
            // Path's current width.
            return crossingToResize.Width;

        }

        /// <summary>
        /// Throws on every call, so a binding that uses this converter must not write target values
        /// back to its sources.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
