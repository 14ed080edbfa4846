using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_awsc.
    /// </summary>
    public partial class Sitemodelparameter_awsc
    {
        public int Sitemodelparameter_awsc_id { get; set; }
        public float Def_lane_width { get; set; }
        public int Sitemodelparameter_id { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public virtual Sitemodelparameter Sitemodelparameter { get; set; }
    }
}
