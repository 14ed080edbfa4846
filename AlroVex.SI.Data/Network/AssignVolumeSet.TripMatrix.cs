using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class AssignVolumeSet
    {
        /// <summary>
        /// The trip matrix of the volume set (made when missing).
        /// </summary>
        public AssignTripMatrix TripMatrix
        {
            get
            {
                AssignTripMatrix matrix = TripMatrices.FirstOrDefault();
                if (matrix == null)
                {
                    matrix = new AssignTripMatrix();
                    matrix.VolumeSet = this;
                }
                return matrix;
            }
        }
    }
}
