using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignVolumeBin
    {
        public int AssignVolumeBin_id { get; set; }
        public int VolumeBinFolder_id { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public int Position { get; set; }
        public int BinType { get; set; }
        public int Units { get; set; }
        public string Created_date_string { get; set; }
        public string Created_version { get; set; }
        public string Created_by { get; set; }
        public string Created_by_company { get; set; }
        public string Modified_date_string { get; set; }
        public string Modified_version { get; set; }
        public string Modified_by { get; set; }
        public string Modified_by_company { get; set; }
        public bool DriveOnLeft { get; set; }
        public virtual AssignVolumeBinFolder VolumeBinFolder { get; set; }
        public virtual ICollection<AssignZone> Zones { get; set; } = new HashSet<AssignZone>();
        public virtual ICollection<AssignVolumeSet> VolumeSets { get; set; } = new HashSet<AssignVolumeSet>();
        public virtual ICollection<AssignVolumeMC> VolumeMCs { get; set; } = new HashSet<AssignVolumeMC>();
        public virtual ICollection<AssignZoneODSelection> ODSelections { get; set; } = new HashSet<AssignZoneODSelection>();
        public virtual ICollection<AssignScheme> AssignSchemes { get; set; } = new HashSet<AssignScheme>();
    }
}
