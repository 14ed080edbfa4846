/*
 * Extends Site with a lookup of the analysis-level-1 result target, a freeway-axis test for sites
 * flagged IsSPUI, and an update of pedestrian Opposing flags for zebra crossings. The update takes
 * the first leg with a nonzero PedMainCrossingType and changes only vehicle origin-destination
 * entries that start or end at that leg.
 */
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace AlroVex.SI.Convert.SIP.DataV9
{
    public partial class Site : INotifyPropertyChanging, INotifyPropertyChanged
    {
        public Result_target ResultTarget_DemandSensitivity
        {
            get
            {

                // Yields null when no target has Analysis_level 1, and only the first match
                // counts.
                return
                    Result_targets
                    .Where(r => r.Analysis_level == 1)
                    .FirstOrDefault();
            }
        }


        public bool CheckFreewayAligned(int orientation)
        {
            if (!IsSPUI)
            {
                return false;
            }

            if (orientation == Freeway_orientation)
            {
                return true;
            }

            // The opposite orientation is four steps away on an eight-step scale, so orientation 6
            // gives (6+4)%8 = 2 and matches a Freeway_orientation of 2.
            return (orientation + 4) % 8 == Freeway_orientation;
        }

        public void CheckZebraCrossingPriorityData( ref bool hasDataChanged)
        {
            var main = new
            {
                leg = Legs.FirstOrDefault(l=>l.PedMainCrossingType != 0)
            };

            // Without a main crossing leg or the zebra flag, nothing changes and hasDataChanged
            // keeps its incoming value.
            if (main.leg == null || !IsZebraCrossing)
                return;

            var subTotal = new
                {
                    hasApproachLaneOnStage2 = main.leg.HasApproachLaneOnStage2Crossing,
                };

            foreach (var o in Movement_vehicle_ods)
            {
                if (o.Origin != main.leg.Orientation && o.Destination != main.leg.Orientation)
                    continue;

                foreach (var m6 in o.Opposingmovement_peds.Where(m => m.Destination == 6))
                {
                    m6.Opposing = true;
                    // The flag is set on every assignment, even when Opposing already held that
                    // value, and is never reset to false.
                    hasDataChanged = true;
                }

                // Entries starting at the main leg update destinations 9 and 8, while those only
                // ending there update destination 1.
                if (o.Origin == main.leg.Orientation)
                {
                    foreach (var m9 in o.Opposingmovement_peds.Where(m => m.Destination == 9))
                    {
                        m9.Opposing = true;
                        hasDataChanged = true;
                    }

                    foreach (var m8 in o.Opposingmovement_peds.Where(m => m.Destination == 8))
                    {
                        m8.Opposing = subTotal.hasApproachLaneOnStage2;
                        hasDataChanged = true;

                    }
                }
                else
                    foreach (var m1 in o.Opposingmovement_peds.Where(m => m.Destination == 1))
                    {
                        m1.Opposing = true;
                        hasDataChanged = true;
                    }
            }
        }
    }
}
