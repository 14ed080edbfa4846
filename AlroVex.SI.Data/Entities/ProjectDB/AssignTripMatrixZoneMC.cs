using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignTripMatrixZoneMC
    {
        public int AssignTripMatrixZoneMC_id { get; set; }
        public int MatrixZone_id { get; set; }
        public int MCClass { get; set; }
        public float GenerationGrowthRate { get; set; }
        public float AttractionGrowthRate { get; set; }
        public float GenerationFlowScale { get; set; } = 100f;
        public float AttractionFlowScale { get; set; } = 100f;
        public virtual AssignTripMatrixZone MatrixZone { get; set; }
    }
}
