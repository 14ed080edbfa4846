using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Outputset
    {
        public int Outputset_id { get; set; }
        public int Analysis_method { get; set; }
        public int Analysis_method_flag { get; set; }
        public string GeneratedByVersion { get; set; }
        public string GeneratedTime_string { get; set; }
        public int? Network_id { get; set; }
        public int NwSiteOffset { get; set; }
        public int NwSite_SignalPlatoonMode { get; set; }
        public int SIDRUNMessageType { get; set; }
        public int Site_id { get; set; }
        public int TWSC_calib_adjusted { get; set; }
        public int? AssignScheme_id { get; set; }
        public int? DBNetwork_id { get; set; }
        public int? DBSite_id { get; set; }
        public virtual Network DBNetwork { get; set; }
        public virtual Site DBSite { get; set; }
        public virtual AssignScheme AssignScheme { get; set; }
        public virtual ICollection<Output_detailedtable> Output_detailedtables { get; set; } = new HashSet<Output_detailedtable>();
        public virtual ICollection<Output_graph_tuple> Output_graph_tuples { get; set; } = new HashSet<Output_graph_tuple>();
        public virtual ICollection<Output_leg_person> Output_leg_persons { get; set; } = new HashSet<Output_leg_person>();
        public virtual ICollection<Output_leg> Output_legs { get; set; } = new HashSet<Output_leg>();
        public virtual ICollection<Output_movement_ped> Output_movement_peds { get; set; } = new HashSet<Output_movement_ped>();
        public virtual ICollection<Output_movement_person_od> Output_movement_person_ods { get; set; } = new HashSet<Output_movement_person_od>();
        public virtual ICollection<Output_movement_vehicle_od> Output_movement_vehicle_ods { get; set; } = new HashSet<Output_movement_vehicle_od>();
        public virtual ICollection<Output_multisequence_analysis> Output_multisequence_analyses { get; set; } = new HashSet<Output_multisequence_analysis>();
        public virtual ICollection<Output_phase_mov_timing_path> Output_phase_mov_timing_paths { get; set; } = new HashSet<Output_phase_mov_timing_path>();
        public virtual ICollection<Output_sequence> Output_sequences { get; set; } = new HashSet<Output_sequence>();
        public virtual ICollection<Output_site_meteredroundabout> Output_site_meteredroundabouts { get; set; } = new HashSet<Output_site_meteredroundabout>();
        public virtual ICollection<Output_site_pedestrian_annual> Output_site_pedestrian_annuals { get; set; } = new HashSet<Output_site_pedestrian_annual>();
        public virtual ICollection<Output_site_pedestrian> Output_site_pedestrians { get; set; } = new HashSet<Output_site_pedestrian>();
        public virtual ICollection<Output_site_person_annual> Output_site_person_annuals { get; set; } = new HashSet<Output_site_person_annual>();
        public virtual ICollection<Output_site_person> Output_site_persons { get; set; } = new HashSet<Output_site_person>();
        public virtual ICollection<Output_site_route> Output_site_routes { get; set; } = new HashSet<Output_site_route>();
        public virtual ICollection<Output_site_vehicle> Output_site_vehicles { get; set; } = new HashSet<Output_site_vehicle>();
        public virtual ICollection<Output_analysis_design_life> Output_analysis_design_lifes { get; set; } = new HashSet<Output_analysis_design_life>();
        public virtual ICollection<Output_analysis_flow_scale> Output_analysis_flow_scales { get; set; } = new HashSet<Output_analysis_flow_scale>();
        public virtual ICollection<Output_analysis_sensitivity> Output_analysis_sensitivities { get; set; } = new HashSet<Output_analysis_sensitivity>();
        public virtual ICollection<Output_site_vehicle_annual> Output_site_vehicle_annuals { get; set; } = new HashSet<Output_site_vehicle_annual>();
    }
}
