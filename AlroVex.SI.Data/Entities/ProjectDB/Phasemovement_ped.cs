using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Phasemovement_ped.
    /// </summary>
    public partial class Phasemovement_ped
    {
        public int Phasemovement_ped_id { get; set; }
        public int Movement_ped_origin { get; set; }
        public int Movement_ped_stage_no { get; set; }
        public int Movement_ped_type { get; set; }
        public int Phase_id { get; set; }
        public bool Running { get; set; }
        public bool Terminates { get; set; }
        public bool Undetected { get; set; }
        public virtual Phase Phase { get; set; }
    }
}
