using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class OutputAssignScheme
    {
        public int OutputAssignScheme_id { get; set; }
        public int AssignScheme_id { get; set; }
        public string GeneratedByVersion { get; set; }
        public string ProcessingTimestampString { get; set; }
        public float Duality_gap { get; set; }
        public int Number_iterations { get; set; }
        public int UE_iterations { get; set; }
        public virtual AssignScheme AssignScheme { get; set; }
        public virtual ICollection<OutputAssignOD> OutputAssignODs { get; set; } = new HashSet<OutputAssignOD>();
        public virtual ICollection<OutputAssignConvergeHistoryRecord> OutputAssignConvergeHistoryRecords { get; set; } = new HashSet<OutputAssignConvergeHistoryRecord>();
    }
}
