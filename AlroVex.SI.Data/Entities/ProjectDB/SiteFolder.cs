using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a SiteFolder.
    /// </summary>
    public partial class SiteFolder
    {
        public int SiteFolder_id { get; set; }
        public bool IsExpanded { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public int Project_id { get; set; }
        public virtual Project Project { get; set; }
        public virtual ICollection<Site> Sites { get; set; } = new HashSet<Site>();
    }
}
