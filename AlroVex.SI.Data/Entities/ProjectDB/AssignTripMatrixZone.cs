using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignTripMatrixZone
    {
        public int AssignTripMatrixZone_id { get; set; }
        public int TripMatrix_id { get; set; }
        public int? Zone_id { get; set; }
        public virtual AssignTripMatrix TripMatrix { get; set; }
        public virtual AssignZone Zone { get; set; }
        public virtual ICollection<AssignTripMatrixZoneMC> ZoneMCs { get; set; } = new HashSet<AssignTripMatrixZoneMC>();
    }
}
