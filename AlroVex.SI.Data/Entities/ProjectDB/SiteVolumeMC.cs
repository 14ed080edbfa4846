using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a movement class of a volume bin.
    /// </summary>
    public partial class SiteVolumeMC
    {
        public int SiteVolumeMC_id { get; set; }
        public int MCClass { get; set; }
        public string Name { get; set; }
        public string Display_id { get; set; }
        public bool IsIncluded { get; set; }
        public bool IsUserClass { get; set; }
        public int SiteVolumeBin_id { get; set; }
        public virtual SiteVolumeBin SiteVolumeBin { get; set; }
    }
}
