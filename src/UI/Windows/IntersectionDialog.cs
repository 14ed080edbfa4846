using System.Collections.Generic;
using System.Linq;
using Mock = AlroVex.SI.Graphics.Layout.Test.Mock;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Main intersection analysis dialog
    /// </summary>
    public partial class IntersectionDialog : MasterSiteBasedDialog
    {
        #region --- Layout ---

        /// <summary>
        /// Copies the approach lanes and the islands beside them into the layout leg items.
        /// </summary>
        /// <param name="leg">The leg.</param>
        /// <param name="legItems">The layout leg items to add to.</param>
        private void CopyLayoutApproach(AlroVex.SI.Data.Leg leg, List<Mock.Leg_item> legItems)
        {
            // Sorting by position makes index neighbours physical neighbours, which the island
            // test relies on.
            var orderedLegItems = leg.Leg_items
                .OrderBy(li => li.Position)
                .ToArray();

            //Loop through the leg items in position order.
            for (int i = 0; i < orderedLegItems.Length; i++)
            {
                //Get the current leg item.
                var current = orderedLegItems[i];

                //Add the approach lanes.
                if (current.IsLane && current.Lane.IsApproachLane)
                {
                    legItems.Add(GetLayoutLegItem(current));
                }

                //Add an island that lies beside an approach lane.
                if (current.IsIsland)
                {
                    // With drive-on-left the island is kept only when the next item in position
                    // order is an approach lane; otherwise only when the previous one is, so the
                    // same island can match on one side and not the other.
                    if (Site.Driveonleft)
                    {
                        // The bounds check stops the look-ahead at the last item; an island at
                        // either end of the leg is skipped when its neighbour would lie off the
                        // end.
                        if (i < orderedLegItems.Length - 1
                            && orderedLegItems[i + 1].IsLane && orderedLegItems[i + 1].Lane.IsApproachLane)
                        {
                            legItems.Add(GetLayoutLegItem(current));
                        }
                    }
                    else if (i > 0
                        && orderedLegItems[i - 1].IsLane && orderedLegItems[i - 1].Lane.IsApproachLane)
                    {
                        legItems.Add(GetLayoutLegItem(current));
                    }
                }
            }
        }
        #endregion
    }
}
