using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignSchemeZone
    {
        public int AssignSchemeZone_id { get; set; }
        public int AssignScheme_id { get; set; }
        public int? Zone_id { get; set; }
        public int? NetworkSite_id { get; set; }
        public float LayoutX { get; set; }
        public float LayoutY { get; set; }
        public int ZIndex { get; set; }
        public int Number { get; set; }
        public virtual AssignScheme AssignScheme { get; set; }
        public virtual AssignZone Zone { get; set; }
        public virtual NetworkSite NetworkSite { get; set; }
        public virtual ICollection<AssignSchemeZoneConnection> ZoneConnections { get; set; } = new HashSet<AssignSchemeZoneConnection>();
    }
}
