using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Result_target.
    /// </summary>
    public partial class Result_target
    {
        public int Result_target_id { get; set; }
        public int Analysis_level { get; set; }
        public int Lane_origin { get; set; }
        public int Laneno { get; set; }
        public int Leg_origin { get; set; }
        public int MC_class { get; set; }
        public int Option { get; set; }
        public int Pedmov_option { get; set; }
        public int Pedmov_origin { get; set; }
        public int Pedmov_stage_no { get; set; }
        public int Pedmov_type { get; set; }
        public int Site_id { get; set; }
        public int Vehmov_dest { get; set; }
        public int Vehmov_origin { get; set; }
        public virtual Site Site { get; set; }
    }
}
