namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_site.
    /// </summary>
    public partial class Model_site
    {
        public string Category { get; set; }
        public string Costunit { get; set; }
        public bool Driveonleft { get; set; }
        public int Freeway_orientation { get; set; }
        public bool Hcm { get; set; }
        public bool Is_multi_sequence_enabled { get; set; }
        public int Model_id { get; set; }
        public int Model_site_id { get; set; }
        public bool Nzrule { get; set; }
        public int Peakflowperiod { get; set; }
        public string Resource_intersectionid { get; set; }
        public float Rou_controlling_detector_setback_dist { get; set; }
        public int Rou_controlling_leg_orientation { get; set; }
        public float Rou_metered_end_gain { get; set; }
        public int Rou_metered_leg_orientation { get; set; }
        public float Rou_metered_start_loss { get; set; }
        public float Rou_stopline_setback_dist { get; set; }
        public int Signal_analysis_method { get; set; }
        public int Units { get; set; }
        public int Unittimeforvolumes { get; set; }
        public int Variable_seq_perf_measure_1 { get; set; }
        public int Variable_seq_perf_measure_2 { get; set; }
        public int Variable_seq_perf_measure_3 { get; set; }
        public int Variable_seq_perf_measure_4 { get; set; }
        public int Variable_seq_perf_measure_5 { get; set; }
        public int Volume_data_method { get; set; }
        public Model Model { get; set; }
    }
}
