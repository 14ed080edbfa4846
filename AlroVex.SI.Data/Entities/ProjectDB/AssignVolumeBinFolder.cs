using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignVolumeBinFolder
    {
        public int AssignVolumeBinFolder_id { get; set; }
        public int Project_id { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsExpanded { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<AssignVolumeBin> VolumeBins { get; set; } = new HashSet<AssignVolumeBin>();
    }
}
