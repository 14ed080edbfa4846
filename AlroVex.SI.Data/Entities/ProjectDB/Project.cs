using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Project.
    /// </summary>
    public partial class Project
    {
        public int Project_id { get; set; }
        public string Created_by { get; set; }
        public string Created_by_company { get; set; }
        public string Created_date_string { get; set; }
        public string Created_version { get; set; }
        public string Description { get; set; }
        public string Min_version_required { get; set; }
        public string Modified_by { get; set; }
        public string Modified_by_company { get; set; }
        public string Modified_date_string { get; set; }
        public string Modified_version { get; set; }
        public string Name { get; set; }
        public virtual ICollection<Analysis> Analyses { get; set; } = new HashSet<Analysis>();
        public virtual ICollection<NetworkFolder> NetworkFolders { get; set; } = new HashSet<NetworkFolder>();
        public virtual ICollection<Network> Networks { get; set; } = new HashSet<Network>();
        public virtual ICollection<Repository_model_custom> Repository_model_customs { get; set; } = new HashSet<Repository_model_custom>();
        public virtual ICollection<SIDiagnostic> SIDiagnostics { get; set; } = new HashSet<SIDiagnostic>();
        public virtual ICollection<SiteFolder> SiteFolders { get; set; } = new HashSet<SiteFolder>();
        public virtual ICollection<Site> Sites { get; set; } = new HashSet<Site>();
        public virtual ICollection<SiteVolumeBinFolder> SiteVolumeBinFolders { get; set; } = new HashSet<SiteVolumeBinFolder>();
        public virtual ICollection<AssignVolumeBinFolder> AssignVolumeBinFolders { get; set; } = new HashSet<AssignVolumeBinFolder>();
        public virtual ICollection<SIMap> SIMaps { get; set; } = new HashSet<SIMap>();
    }
}
