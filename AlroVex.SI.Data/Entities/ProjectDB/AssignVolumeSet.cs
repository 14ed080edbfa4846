using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignVolumeSet
    {
        public int AssignVolumeSet_id { get; set; }
        public int VolumeBin_id { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public int Position { get; set; }
        public int UnitTimeForVolumes { get; set; }
        public float HoursPerYear { get; set; }
        public bool IsSelectedForODReport { get; set; }
        public float PeakFlowFactor { get; set; }
        public int PeakFlowPeriod { get; set; } = 15;
        public string Title { get; set; }
        public virtual AssignVolumeBin VolumeBin { get; set; }
        public virtual ICollection<AssignTripMatrix> TripMatrices { get; set; } = new HashSet<AssignTripMatrix>();
    }
}
