using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class AssignZone
    {
        public int AssignZone_id { get; set; }
        public int VolumeBin_id { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Title { get; set; }
        public int Position { get; set; }
        public string Type { get; set; }
        public bool CanGenerateDesireLines { get; set; }
        public bool CanAttractDesireLines { get; set; }
        public virtual AssignVolumeBin VolumeBin { get; set; }
    }
}
