namespace AlroVex.SI.Data
{
    public partial class AssignTripMatrixZoneODMC
    {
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
    }
}
