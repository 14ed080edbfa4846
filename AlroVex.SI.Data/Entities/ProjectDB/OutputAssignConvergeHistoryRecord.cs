using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class OutputAssignConvergeHistoryRecord
    {
        public int OutputAssignConvergeHistoryRecord_id { get; set; }
        public int OutputAssignScheme_id { get; set; }
        public int Iteration { get; set; }
        public float Duality_gap { get; set; }
        public float Consistency_index { get; set; }
        public float Total_trip_cost_change_pct { get; set; }
        public float Maximum_route_change { get; set; }
        public float Maximum_movement_change { get; set; }
        public virtual OutputAssignScheme OutputAssignScheme { get; set; }
    }
}
