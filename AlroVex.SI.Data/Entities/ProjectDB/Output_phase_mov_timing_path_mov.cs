using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_phase_mov_timing_path_mov
    {
        public int Output_phase_mov_timing_path_mov_id { get; set; }
        public int Destination { get; set; }
        public int Dummy_phase_original_position { get; set; }
        public int Green_time { get; set; }
        public int Greenperiod { get; set; }
        public int MC_class { get; set; }
        public int Mov_type { get; set; }
        public int Origin { get; set; }
        public int Output_phase_mov_timing_path_id { get; set; }
        public int Ped_stage_no { get; set; }
        public int Ped_type { get; set; }
        public int Position { get; set; }
        public bool Critical_mov { get; set; }
        public float Eff_green { get; set; }
        public float Reqd_time { get; set; }
        public int Start_phase { get; set; }
        public int End_phase { get; set; }
        public int MaxGreenPeriod { get; set; }
        public virtual Output_phase_mov_timing_path Output_phase_mov_timing_path { get; set; }
    }
}
