using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_phase_mov_timing_path
    {
        public int Output_phase_mov_timing_path_id { get; set; }
        public int Outputset_id { get; set; }
        public int Position { get; set; }
        public virtual Outputset Outputset { get; set; }
        public virtual ICollection<Output_phase_mov_timing_path_mov> Output_phase_mov_timing_path_movs { get; set; } = new HashSet<Output_phase_mov_timing_path_mov>();
    }
}
