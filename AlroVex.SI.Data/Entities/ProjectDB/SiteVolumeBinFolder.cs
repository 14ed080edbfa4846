using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a folder of the site volume store.
    /// </summary>
    public partial class SiteVolumeBinFolder
    {
        public int SiteVolumeBinFolder_id { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public bool IsExpanded { get; set; }
        public int Project_id { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<SiteVolumeBin> SiteVolumeBins { get; set; } = new HashSet<SiteVolumeBin>();
    }
}
