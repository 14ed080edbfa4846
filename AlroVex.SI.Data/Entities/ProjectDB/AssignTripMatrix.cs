using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignTripMatrix
    {
        public int AssignTripMatrix_id { get; set; }
        public int VolumeSet_id { get; set; }
        public int FlowScaleGrowthRateApplyOption { get; set; }
        public float FurnessMethodPercentageStoppingCondition { get; set; }
        public int FurnessMethodMaximumStoppingIterations { get; set; }
        public virtual AssignVolumeSet VolumeSet { get; set; }
        public virtual ICollection<AssignTripMatrixZone> MatrixZones { get; set; } = new HashSet<AssignTripMatrixZone>();
        public virtual ICollection<AssignTripMatrixZoneOD> MatrixZoneODs { get; set; } = new HashSet<AssignTripMatrixZoneOD>();
    }
}
