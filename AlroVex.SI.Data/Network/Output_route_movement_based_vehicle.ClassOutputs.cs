using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_route_movement_based_vehicle
    {
        public IEnumerable<Output_route_movement_based_vehicle_mc> CurrentVersionOutputRouteMovementBasedVehicleMCs
        {
            get { return Output_route_movement_based_vehicle_mcs.OrderBy(m => m.MC_class).ToList(); }
        }
    }
}
