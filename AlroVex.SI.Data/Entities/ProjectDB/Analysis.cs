using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Analysis.
    /// </summary>
    public partial class Analysis
    {
        public int Analysis_id { get; set; }
        public int Analysis_option { get; set; }
        public int? Network_id { get; set; }
        public int Project_id { get; set; }
        public int Selected_sensitivity_groupno { get; set; }
        public int? Site_id { get; set; }
        public virtual Network Network { get; set; }
        public virtual Project Project { get; set; }
        public virtual Site Site { get; set; }
        public virtual ICollection<Designlife> Designlifes { get; set; } = new HashSet<Designlife>();
        public virtual ICollection<Flowscale> Flowscales { get; set; } = new HashSet<Flowscale>();
        public virtual ICollection<Output_analysis_design_life> Output_analysis_design_lifes { get; set; } = new HashSet<Output_analysis_design_life>();
        public virtual ICollection<Output_analysis_flow_scale> Output_analysis_flow_scales { get; set; } = new HashSet<Output_analysis_flow_scale>();
        public virtual ICollection<Output_analysis_sensitivity> Output_analysis_sensitivities { get; set; } = new HashSet<Output_analysis_sensitivity>();
        public virtual ICollection<Output_graph_tuple> Output_graph_tuples { get; set; } = new HashSet<Output_graph_tuple>();
        public virtual ICollection<Output_leg_person> Output_leg_persons { get; set; } = new HashSet<Output_leg_person>();
        public virtual ICollection<Output_leg> Output_legs { get; set; } = new HashSet<Output_leg>();
        public virtual ICollection<Output_movement_ped> Output_movement_peds { get; set; } = new HashSet<Output_movement_ped>();
        public virtual ICollection<Output_movement_person_od> Output_movement_person_ods { get; set; } = new HashSet<Output_movement_person_od>();
        public virtual ICollection<Output_movement_vehicle_od> Output_movement_vehicle_ods { get; set; } = new HashSet<Output_movement_vehicle_od>();
        public virtual ICollection<Output_phase_mov_timing_path> Output_phase_mov_timing_paths { get; set; } = new HashSet<Output_phase_mov_timing_path>();
        public virtual ICollection<Output_sequence> Output_sequences { get; set; } = new HashSet<Output_sequence>();
        public virtual ICollection<Sensitivity_group> Sensitivity_groups { get; set; } = new HashSet<Sensitivity_group>();
    }
}
