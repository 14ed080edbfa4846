using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// The trip matrix of an O-D volume set: a row and column for each zone and, for each pair of
    /// zones, the volume of each movement class.
    /// </summary>
    public partial class AssignTripMatrix
    {
        public IEnumerable<AssignTripMatrixZone> SortedMatrixZones
        {
            get { return MatrixZones.Where(z => z.Zone != null).OrderBy(z => z.Zone.Position).ToList(); }
        }

        /// <summary>
        /// The O-D cells by origin, then destination.
        /// </summary>
        public IEnumerable<AssignTripMatrixZoneOD> SortedZoneODs
        {
            get
            {
                return MatrixZoneODs.Where(o => o.OriginZone != null && o.DestinationZone != null)
                    .OrderBy(o => o.OriginZone.Position).ThenBy(o => o.DestinationZone.Position).ToList();
            }
        }

        /// <summary>
        /// Makes the matrix hold exactly the zones given, with a cell for each pair of them and a
        /// volume for each class in each cell; the volumes already there stay.
        /// </summary>
        internal void UpdateZones(List<AssignZone> zones, List<int> mcClasses)
        {
            foreach (AssignTripMatrixZone matrixZone in MatrixZones.Where(z => !zones.Contains(z.Zone)).ToList())
                DeleteMatrixZone(matrixZone);
            foreach (AssignTripMatrixZoneOD od in MatrixZoneODs.Where(o => !zones.Contains(o.OriginZone) || !zones.Contains(o.DestinationZone)).ToList())
                DeleteZoneOD(od);
            foreach (AssignZone zone in zones)
            {
                AssignTripMatrixZone matrixZone = MatrixZones.FirstOrDefault(z => z.Zone == zone);
                if (matrixZone == null)
                {
                    matrixZone = new AssignTripMatrixZone { Zone = zone };
                    matrixZone.TripMatrix = this;
                }
                foreach (int mcClass in mcClasses.Where(c => !matrixZone.ZoneMCs.Any(m => m.MCClass == c)))
                    new AssignTripMatrixZoneMC { MCClass = mcClass }.MatrixZone = matrixZone;
            }
            foreach (AssignZone origin in zones)
            {
                foreach (AssignZone destination in zones)
                {
                    AssignTripMatrixZoneOD od = MatrixZoneODs.FirstOrDefault(o => o.OriginZone == origin && o.DestinationZone == destination);
                    if (od == null)
                    {
                        od = new AssignTripMatrixZoneOD { OriginZone = origin, DestinationZone = destination };
                        od.TripMatrix = this;
                    }
                    foreach (int mcClass in mcClasses.Where(c => !od.MatrixZoneODMCs.Any(m => m.MCClass == c)))
                        new AssignTripMatrixZoneODMC { MCClass = mcClass }.MatrixZoneOD = od;
                }
            }
        }

        public void DeleteZoneOD(AssignTripMatrixZoneOD od)
        {
            od.TripMatrix = null;
        }

        public void DeleteMatrixZone(AssignTripMatrixZone matrixZone)
        {
            matrixZone.TripMatrix = null;
        }
    }
}
