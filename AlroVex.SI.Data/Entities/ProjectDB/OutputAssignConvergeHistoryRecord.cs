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
        public float Travel_time_change { get; set; }
        public float Route_flow_change { get; set; }
        public float Movement_flow_change { get; set; }
        public virtual OutputAssignScheme OutputAssignScheme { get; set; }
    }
}
