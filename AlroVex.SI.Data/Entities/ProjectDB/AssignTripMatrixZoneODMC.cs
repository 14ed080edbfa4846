using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignTripMatrixZoneODMC
    {
        public int AssignTripMatrixZoneODMC_id { get; set; }
        public int MatrixZoneOD_id { get; set; }
        public int MCClass { get; set; }
        public float Volume { get; set; }
        public float RouteVolume { get; set; }
        public float RouteVolumeGrowthRate { get; set; }
        public virtual AssignTripMatrixZoneOD MatrixZoneOD { get; set; }
    }
}
