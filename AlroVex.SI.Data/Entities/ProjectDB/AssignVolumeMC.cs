using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignVolumeMC
    {
        public int AssignVolumeMC_id { get; set; }
        public int VolumeBin_id { get; set; }
        public int MCClass { get; set; }
        public bool IsIncluded { get; set; }
        public bool IsUserClass { get; set; }
        public virtual AssignVolumeBin VolumeBin { get; set; }
    }
}
