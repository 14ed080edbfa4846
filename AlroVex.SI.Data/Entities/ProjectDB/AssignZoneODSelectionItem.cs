using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignZoneODSelectionItem
    {
        public int AssignZoneODSelectionItem_id { get; set; }
        public int AssignZoneODSelection_id { get; set; }
        public int? OriginZone_id { get; set; }
        public int? DestinationZone_id { get; set; }
        public bool IsSelected { get; set; }
        public virtual AssignZoneODSelection AssignZoneODSelection { get; set; }
        public virtual AssignZone OriginZone { get; set; }
        public virtual AssignZone DestinationZone { get; set; }
    }
}
