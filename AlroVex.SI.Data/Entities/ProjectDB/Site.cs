using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Site.
    /// </summary>
    public partial class Site
    {
        public int Site_id { get; set; }
        public string Category { get; set; }
        public string Costunit { get; set; }
        public string Created_by { get; set; }
        public string Created_by_company { get; set; }
        public int Created_by_license_ID { get; set; }
        public int Created_by_license_category { get; set; }
        public int Created_by_license_expiry_type { get; set; }
        public int Created_by_license_level { get; set; }
        public int Created_by_license_type { get; set; }
        public int Created_by_source_app_type { get; set; }
        public string Created_date_string { get; set; }
        public string Created_version { get; set; }
        public string Description { get; set; }
        public int DiagnosticStatus { get; set; }
        public bool Driveonleft { get; set; }
        public int Freeway_orientation { get; set; }
        public bool Hcm { get; set; }
        public string Intersectionid { get; set; }
        public bool IsIncludedInProjectSummary { get; set; }
        public bool Is_multi_sequence_enabled { get; set; }
        public bool Is_ped_in_volume_display { get; set; }
        public bool Isusermodel { get; set; }
        public string Modelsignature { get; set; }
        public string Modified_by { get; set; }
        public string Modified_by_company { get; set; }
        public int Modified_by_license_ID { get; set; }
        public int Modified_by_license_category { get; set; }
        public int Modified_by_license_expiry_type { get; set; }
        public int Modified_by_license_level { get; set; }
        public int Modified_by_license_type { get; set; }
        public int Modified_by_source_app_type { get; set; }
        public string Modified_date_string { get; set; }
        public string Modified_version { get; set; }
        public string Name { get; set; }
        public bool Nzrule { get; set; }
        public int Peakflowperiod { get; set; }
        public int Position { get; set; }
        public int Project_id { get; set; }
        public float Rou_controlling_detector_setback_dist { get; set; }
        public int Rou_metered_end_gain { get; set; }
        public int Rou_metered_start_loss { get; set; }
        public float Rou_stopline_setback_dist { get; set; }
        public int Signal_analysis_method { get; set; }
        public int? SiteFolder_id { get; set; }
        public int Sitecontroltype { get; set; }
        public int Sitetype { get; set; }
        public int Spare_int_1 { get; set; }
        public int Spare_int_2 { get; set; }
        public int Spare_int_3 { get; set; }
        public int Spare_int_4 { get; set; }
        public int Spare_int_5 { get; set; }
        public float Spare_real_1 { get; set; }
        public float Spare_real_2 { get; set; }
        public float Spare_real_3 { get; set; }
        public float Spare_real_4 { get; set; }
        public float Spare_real_5 { get; set; }
        public string Title { get; set; }
        public int Units { get; set; }
        public int Unittimeforvolumes { get; set; }
        public int Variable_seq_perf_measure_1 { get; set; }
        public int Variable_seq_perf_measure_2 { get; set; }
        public int Variable_seq_perf_measure_3 { get; set; }
        public int Variable_seq_perf_measure_4 { get; set; }
        public int Variable_seq_perf_measure_5 { get; set; }
        public int Volume_data_method { get; set; }
        public int Sitesubtype { get; set; }
        public int? MapCoordinate_id { get; set; }
        public virtual MapCoordinate MapCoordinate { get; set; }
        public virtual Project Project { get; set; }
        public virtual SiteFolder SiteFolder { get; set; }
        public virtual ICollection<Analysis> Analyses { get; set; } = new HashSet<Analysis>();
        public virtual ICollection<Gapacceptance_specific_app> Gapacceptance_specific_apps { get; set; } = new HashSet<Gapacceptance_specific_app>();
        public virtual ICollection<Leg> Legs { get; set; } = new HashSet<Leg>();
        public virtual ICollection<Movement_class> Movement_classes { get; set; } = new HashSet<Movement_class>();
        public virtual ICollection<Movement_ped> Movement_peds { get; set; } = new HashSet<Movement_ped>();
        public virtual ICollection<Movement_vehicle_od> Movement_vehicle_ods { get; set; } = new HashSet<Movement_vehicle_od>();
        public virtual ICollection<NetworkSite> NetworkSites { get; set; } = new HashSet<NetworkSite>();
        public virtual ICollection<Output_site_meteredroundabout> Output_site_meteredroundabouts { get; set; } = new HashSet<Output_site_meteredroundabout>();
        public virtual ICollection<Output_site_pedestrian_annual> Output_site_pedestrian_annuals { get; set; } = new HashSet<Output_site_pedestrian_annual>();
        public virtual ICollection<Output_site_pedestrian> Output_site_pedestrians { get; set; } = new HashSet<Output_site_pedestrian>();
        public virtual ICollection<Output_site_person_annual> Output_site_person_annuals { get; set; } = new HashSet<Output_site_person_annual>();
        public virtual ICollection<Output_site_person> Output_site_persons { get; set; } = new HashSet<Output_site_person>();
        public virtual ICollection<Output_site_route> Output_site_routes { get; set; } = new HashSet<Output_site_route>();
        public virtual ICollection<Output_site_vehicle_annual> Output_site_vehicle_annuals { get; set; } = new HashSet<Output_site_vehicle_annual>();
        public virtual ICollection<Output_site_vehicle> Output_site_vehicles { get; set; } = new HashSet<Output_site_vehicle>();
        public virtual ICollection<Result_target> Result_targets { get; set; } = new HashSet<Result_target>();
        public virtual ICollection<SIDiagnostic> SIDiagnostics { get; set; } = new HashSet<SIDiagnostic>();
        public virtual ICollection<SiteScenario> SiteScenarios { get; set; } = new HashSet<SiteScenario>();
        public virtual ICollection<Outputset> Outputsets { get; set; } = new HashSet<Outputset>();
        public virtual ICollection<Sequence> Sequences { get; set; } = new HashSet<Sequence>();
        public virtual ICollection<Site_modelsetting> Site_modelsettings { get; set; } = new HashSet<Site_modelsetting>();
        public virtual ICollection<Sitemodelparameter> Sitemodelparameters { get; set; } = new HashSet<Sitemodelparameter>();
        public virtual ICollection<Twoway_signcontrol_adj_geometry_control> Twoway_signcontrol_adj_geometry_controls { get; set; } = new HashSet<Twoway_signcontrol_adj_geometry_control>();
        public virtual ICollection<Twoway_signcontrol_adj_major_num_lane> Twoway_signcontrol_adj_major_num_lanes { get; set; } = new HashSet<Twoway_signcontrol_adj_major_num_lane>();
    }
}
