using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkCCG
    {
        public int NetworkCCG_id { get; set; }
        public int CoordinatedOption { get; set; }
        public bool IsReference { get; set; }
        public bool IsSelected { get; set; }
        public bool Is_multi_sequence_enabled { get; set; }
        public string Name { get; set; }
        public string NetworkCCGID { get; set; }
        public int Network_id { get; set; }
        public int Offset { get; set; }
        public int Position { get; set; }
        public int Signal_analysis_method { get; set; }
        public int Variable_seq_perf_measure_1 { get; set; }
        public int Variable_seq_perf_measure_2 { get; set; }
        public int Variable_seq_perf_measure_3 { get; set; }
        public int Variable_seq_perf_measure_4 { get; set; }
        public int Variable_seq_perf_measure_5 { get; set; }
        public bool SYS_DELETED { get; set; }
        public virtual Network Network { get; set; }
        public virtual ICollection<NetworkSite> NetworkSites { get; set; } = new HashSet<NetworkSite>();
        public virtual ICollection<Sequence> Sequences { get; set; } = new HashSet<Sequence>();

        /// <summary>
        /// The key of the record (the previous version of the model named it so).
        /// </summary>
        public int ID => NetworkCCG_id;

        public int KeyValue => NetworkCCG_id;
    }
}
