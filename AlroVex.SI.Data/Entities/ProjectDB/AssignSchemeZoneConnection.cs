using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignSchemeZoneConnection
    {
        public int AssignSchemeZoneConnection_id { get; set; }
        public int SchemeZone_id { get; set; }
        public int? NetworkLeg_id { get; set; }
        public float Angle { get; set; }
        public float ApproachX { get; set; }
        public float ApproachY { get; set; }
        public float ExitX { get; set; }
        public float ExitY { get; set; }
        public virtual AssignSchemeZone SchemeZone { get; set; }
        public virtual NetworkLeg NetworkLeg { get; set; }
    }
}
