using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_site_vehicle
    {
        public IEnumerable<Output_site_vehicle_mc> CurrentVersionOutputSiteVehicleMCs
        {
            get { return Output_site_vehicle_mcs.OrderBy(m => m.MC_class).ToList(); }
        }

        public bool Is_LOS_highlighted
        {
            get { return Outputset.IsWorseThanTarget(Outputset, Level_of_service); }
        }

        public bool IsQueueFromDownstream
        {
            get { return Outputset != null && Outputset.Output_legs.Any(l => l.IsQueueFromDownstream); }
        }

        public bool QueueConstraintApplied
        {
            get { return Outputset != null && Outputset.Output_legs.Any(l => l.QueueConstraintApplied); }
        }
    }
}
