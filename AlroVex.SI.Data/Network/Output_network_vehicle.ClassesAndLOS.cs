using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_network_vehicle
    {
        public IEnumerable<Output_network_vehicle_mc> CurrentVersionOutputNetworkVehicleMCs
        {
            get { return Output_network_vehicle_mcs.OrderBy(m => m.MC_class).ToList(); }
        }

        public bool Is_LOS_highlighted
        {
            get
            {
                int target = NetworkOutput?.Network?.LOSTarget ?? 0;
                return target > 0 && LevelOfService > target;
            }
        }
    }
}
