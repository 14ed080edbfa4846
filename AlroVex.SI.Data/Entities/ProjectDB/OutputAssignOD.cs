using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class OutputAssignOD
    {
        public int OutputAssignOD_id { get; set; }
        public int OutputAssignScheme_id { get; set; }
        public int Origin_Zone_Number { get; set; }
        public int Destination_Zone_Number { get; set; }
        public bool Calc_exists { get; set; }
        public virtual OutputAssignScheme OutputAssignScheme { get; set; }
        public virtual ICollection<OutputAssignODPerformance> OutputAssignODPerformances { get; set; } = new HashSet<OutputAssignODPerformance>();
        public virtual ICollection<OutputAssignODRoute> OutputAssignODRoutes { get; set; } = new HashSet<OutputAssignODRoute>();
    }
}
