using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneODMC
    {
        /// <summary>
        /// The movement class code of the cell (the class whose trips, in PCU tables its PCUs, the
        /// cell holds).
        /// </summary>
        public int MovementClassPCU
        {
            get { return MCClass; }
        }

        /// <summary>
        /// The row of the cell in the matrix: the place of its origin zone.
        /// </summary>
        public int Row
        {
            get { return MatrixZoneOD?.OriginZone?.Position ?? -1; }
        }

        /// <summary>
        /// The column of the cell in the matrix: the place of its destination zone.
        /// </summary>
        public int Column
        {
            get { return MatrixZoneOD?.DestinationZone?.Position ?? -1; }
        }

        public AssignZone OriginZone
        {
            get { return MatrixZoneOD?.OriginZone; }
        }

        public AssignZone DestinationZone
        {
            get { return MatrixZoneOD?.DestinationZone; }
        }

        /// <summary>
        /// True when the origin zone is placed in the network of a scheme that uses the zone group.
        /// </summary>
        public bool IsOriginAssignZone
        {
            get { return IsInSchemeNetwork(OriginZone); }
        }

        public bool IsDestinationAssignZone
        {
            get { return IsInSchemeNetwork(DestinationZone); }
        }

        private bool IsInSchemeNetwork(AssignZone zone)
        {
            AssignVolumeBin bin = MatrixZoneOD?.TripMatrix?.VolumeSet?.VolumeBin;
            return zone != null && bin != null && bin.LinkedAssignSchemes.SelectMany(s => s.SchemeZones).Any(z => z.Zone == zone && z.IsInAssignNetwork);
        }
    }
}
