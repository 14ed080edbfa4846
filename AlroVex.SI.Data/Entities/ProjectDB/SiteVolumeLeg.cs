using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a leg of a volume bin.
    /// </summary>
    public partial class SiteVolumeLeg
    {
        public int SiteVolumeLeg_id { get; set; }
        public int Orientation { get; set; }
        public string Name { get; set; }
        public int LegGeometry { get; set; }
        public int SiteVolumeBin_id { get; set; }
        public int PedMainCrossingVolumeOption { get; set; }
        public virtual SiteVolumeBin SiteVolumeBin { get; set; }
    }
}
