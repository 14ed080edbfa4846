using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class OutputAssignODPerformance
    {
        public IEnumerable<OutputAssignODPerformanceMC> CurrentVersionOutputAssignODPerformanceMCs
        {
            get { return OutputAssignODPerformanceMCs.OrderBy(m => m.MC_class).ToList(); }
        }
    }

    /// <summary>
    /// The columns of the assignment performance outputs by their performance ID.
    /// </summary>
    internal static class OutputAssignPerformance
    {
        internal static object Field(int performanceId, float flow, float flowAssigned, float flowFixed, float degSatn, float speed,
            float distance, float travelTime, float controlDelay, float stoplineDelay, float cost, float fuel, float co2, float hc, float co, float nox)
        {
            switch (performanceId)
            {
                case 1: return flow;
                case 2: return flowAssigned;
                case 3: return flowFixed;
                case 4: return degSatn;
                case 6: return speed;
                case 7: return distance;
                case 8: return travelTime;
                case 9: return controlDelay;
                case 10: return stoplineDelay;
                case 11: return cost;
                case 12: return fuel;
                case 13: return co2;
                case 14: return hc;
                case 15: return co;
                case 16: return nox;
                default: return null;
            }
        }
    }
}
