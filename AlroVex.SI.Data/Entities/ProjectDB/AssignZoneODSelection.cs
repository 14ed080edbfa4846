using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignZoneODSelection
    {
        public int AssignZoneODSelection_id { get; set; }
        public int VolumeBin_id { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public int ODSelectionType { get; set; }
        public bool IsSelected { get; set; }
        public bool IsDefaultAllZonesOD { get; set; }
        public virtual AssignVolumeBin VolumeBin { get; set; }
        public virtual ICollection<AssignZoneODSelectionItem> AssignZoneODSelectionItems { get; set; } = new HashSet<AssignZoneODSelectionItem>();
    }
}
