using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignTripMatrixZoneOD
    {
        public int AssignTripMatrixZoneOD_id { get; set; }
        public int TripMatrix_id { get; set; }
        public int? OriginZone_id { get; set; }
        public int? DestinationZone_id { get; set; }
        public virtual AssignTripMatrix TripMatrix { get; set; }
        public virtual AssignZone OriginZone { get; set; }
        public virtual AssignZone DestinationZone { get; set; }
        public virtual ICollection<AssignTripMatrixZoneODMC> MatrixZoneODMCs { get; set; } = new HashSet<AssignTripMatrixZoneODMC>();
    }
}
