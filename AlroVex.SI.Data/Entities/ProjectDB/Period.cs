using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Period.
    /// </summary>
    public partial class Period
    {
        public int Period_id { get; set; }
        public virtual ICollection<Output_leg_person> Output_leg_persons { get; set; } = new HashSet<Output_leg_person>();
        public virtual ICollection<Output_leg> Output_legs { get; set; } = new HashSet<Output_leg>();
        public virtual ICollection<Output_movement_ped> Output_movement_peds { get; set; } = new HashSet<Output_movement_ped>();
        public virtual ICollection<Output_movement_person_od> Output_movement_person_ods { get; set; } = new HashSet<Output_movement_person_od>();
        public virtual ICollection<Output_movement_vehicle_od> Output_movement_vehicle_ods { get; set; } = new HashSet<Output_movement_vehicle_od>();
        public virtual ICollection<Output_phase_mov_timing_path> Output_phase_mov_timing_paths { get; set; } = new HashSet<Output_phase_mov_timing_path>();
        public virtual ICollection<Output_sequence> Output_sequences { get; set; } = new HashSet<Output_sequence>();
    }
}
