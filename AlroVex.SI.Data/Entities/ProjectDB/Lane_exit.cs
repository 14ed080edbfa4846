using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_exit.
    /// </summary>
    public partial class Lane_exit
    {
        public int Lane_exit_id { get; set; }
        public bool Is_merge_applied { get; set; }
        public int Lane_id { get; set; }
        public int Merge_type { get; set; }
        public virtual Lane Lane { get; set; }
        public virtual ICollection<Lane_exit_mc> Lane_exit_mcs { get; set; } = new HashSet<Lane_exit_mc>();
        public virtual ICollection<Lane_exit_merge_param> Lane_exit_merge_params { get; set; } = new HashSet<Lane_exit_merge_param>();
    }
}
