/*
 * Builds the exit side of a leg as a list of Mock.Leg_item entries and fills in missing lane
 * movement destinations. CopyLayoutExit copies an existing leg's exit lanes, plus any island
 * beside one, on the side set by Site.Driveonleft. NewLayoutExit appends two default full-length
 * exit lanes. FixLayoutDisciplines copies destinations across lane approaches that have no
 * movements. Each method changes the caller's list in place.
 */
using System.Collections.Generic; 
using System.Linq;
using System.Windows;
using Microsoft.Win32;
using System; 
using AlroVex.SI.Data;
using Mock = AlroVex.SI.Graphics.Layout.Test.Mock;
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using static AlroVex.SI.UI.Controls.MasterSiteBasedDialog;
using Window = System.Windows.Window;


namespace AlroVex.SI.UI.Windows;
 /// <summary>
/// Interaction logic for IntersectionDialog.xaml
/// </summary>
public partial class IntersectionDialog : MasterSiteBasedDialog
{
    private void CopyLayoutExit(Leg leg, List<Mock.Leg_item> legItems)
    {
        // Position order makes array neighbours road neighbours, which the island checks below
        // rely on.
        var items = leg.Leg_items.OrderBy(li => { return li.Position; }).ToArray();
        for (int i = 0; i < items.Length; i++)
        {
            var li = items[i];
            if (li.IsLane && li.Lane.IsExitLane)
                legItems.Add(GetLayoutLegItem(li));

            if (!li.IsIsland)
                continue;

            // With left-hand driving, an island is kept when the item before it is an exit lane;
            // otherwise the item after it must be. Each item is added on its own turn, so position
            // order survives: with right-hand driving, [island, exit lane] yields the island, then
            // the lane.
            if (Site.Driveonleft)
            {
                if (i > 0 && items[i - 1].IsLane && items[i - 1].Lane.IsExitLane)
                    legItems.Add(GetLayoutLegItem(li));
            }
            else if (i < items.Length - 1 && items[i + 1].IsLane && items[i + 1].Lane.IsExitLane)
                legItems.Add(GetLayoutLegItem(li));
        }
    }
    private static void NewLayoutExit(List<Mock.Leg_item> legItems, float defaultLaneWidth)
    {
        // Count is read before AddRange, so an empty list gets positions 0 and 1.
        legItems.AddRange(new[]
        {

            Mock.Leg_item.FullLengthExitLane(legItems.Count, defaultLaneWidth),
            Mock.Leg_item.FullLengthExitLane(legItems.Count + 1, defaultLaneWidth)
        });
    }

    /// <summary>
    /// Each pass carries the last movement destination of the most recent lane that has movements
    /// into later lanes with none. The second pass, run in the opposite direction, fills lanes the
    /// first pass could not reach. With destinations [none, A, none, B, none], left-hand driving
    /// gives [A, A, A, B, B] and right-hand driving gives [A, A, B, B, B]. Items without a lane or
    /// approach are skipped without resetting the carried value.
    /// </summary>
    private void FixLayoutDisciplines(List<Mock.Leg_item> legItems)
    {
        if (Site.Driveonleft)
        {
            enumSILegOrientations? previousDestination = null;
            for (var i = 0; i < legItems.Count; i++)
            {
                var li = legItems[i];
                if (li.Lane == null)
                    continue;

                if (li.Lane.LaneApproach == null)
                    continue;

                if (li.Lane.LaneApproach.Lane_approach_movements.Any())
                    previousDestination = li.Lane.LaneApproach.Lane_approach_movements.Last().Destination;
                else if (previousDestination != null)
                    li.Lane.LaneApproach.Lane_approach_movements = new[] { new Mock.Lane_approach_movement(previousDestination.Value) };
            }

            enumSILegOrientations? nextDestination = null;
            for (var j = legItems.Count - 1; j >= 0; j--)
            {
                var destination = legItems[j];
                if (destination.Lane == null)
                    continue;

                if (destination.Lane.LaneApproach == null)
                    continue;

                if (destination.Lane.LaneApproach.Lane_approach_movements.Any())
                    nextDestination = destination.Lane.LaneApproach.Lane_approach_movements.Last().Destination;
                else if (nextDestination != null)
                    destination.Lane.LaneApproach.Lane_approach_movements = new[] { new Mock.Lane_approach_movement(nextDestination.Value) };
            }
        }
        else
        {
            enumSILegOrientations? previousDestination = null;
            for (var j = legItems.Count - 1; j >= 0; j--)
            {
                var destination = legItems[j];
                if (destination.Lane == null)
                    continue;

                if (destination.Lane.LaneApproach == null)
                    continue;

                if (destination.Lane.LaneApproach.Lane_approach_movements.Any())
                    previousDestination = destination.Lane.LaneApproach.Lane_approach_movements.Last().Destination;
                else if (previousDestination != null)
                    destination.Lane.LaneApproach.Lane_approach_movements = new[] { new Mock.Lane_approach_movement(previousDestination.Value) };
            }

            enumSILegOrientations? nextDestination = null;
            for (var i = 0; i < legItems.Count; i++)
            {
                var li = legItems[i];
                if (li.Lane == null)
                    continue;

                if (li.Lane.LaneApproach == null)
                    continue;

                if (li.Lane.LaneApproach.Lane_approach_movements.Any())
                    nextDestination = li.Lane.LaneApproach.Lane_approach_movements.Last().Destination;
                else if (nextDestination != null)
                    li.Lane.LaneApproach.Lane_approach_movements = new[] { new Mock.Lane_approach_movement(nextDestination.Value) };
            }
        }
    }
}
