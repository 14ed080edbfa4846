using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignODRoutePerformance
    {
        public IEnumerable<OutputAssignODRoutePerformanceMC> CurrentVersionOutputAssignODRoutePerformanceMCs
        {
            get { return OutputAssignODRoutePerformanceMCs.OrderBy(m => m.MC_class).ToList(); }
        }

        public object GetFieldByAssignODPerformanceIDUsingOutputSet(int performanceId)
        {
            return OutputAssignPerformance.Field(performanceId, Flow_total, Flow_total_assigned, Flow_total_fixed, Deg_satn, Travel_speed,
                Travel_distance_average, Travel_time_average, Delay_control_average, Delay_stopline_average, Operating_cost_average,
                Fuel_consumption_average, Carbon_dioxide_average, Hydrocarbons_average, Carbon_monoxide_average, Nox_average);
        }
    }
}
