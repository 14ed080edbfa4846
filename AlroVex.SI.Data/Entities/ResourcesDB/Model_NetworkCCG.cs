namespace AlroVex.SI.Entities.ResourcesDB
{
    /// <summary>
    /// Stored record of the resource database: Model_NetworkCCG.
    /// </summary>
    public partial class Model_NetworkCCG
    {
        public int CoordinatedOption { get; set; }
        public bool Is_multi_sequence_enabled { get; set; }
        public int Model_NetworkCCG_id { get; set; }
        public int Model_id { get; set; }
        public int Offset { get; set; }
        public int Signal_analysis_method { get; set; }
        public int Variable_seq_perf_measure_1 { get; set; }
        public int Variable_seq_perf_measure_2 { get; set; }
        public int Variable_seq_perf_measure_3 { get; set; }
        public int Variable_seq_perf_measure_4 { get; set; }
        public int Variable_seq_perf_measure_5 { get; set; }
        public Model Model { get; set; }
    }
}
