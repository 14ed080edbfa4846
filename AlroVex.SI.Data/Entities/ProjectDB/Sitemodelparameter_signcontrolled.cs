using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_signcontrolled.
    /// </summary>
    public partial class Sitemodelparameter_signcontrolled
    {
        public int Sitemodelparameter_signcontrolled_id { get; set; }
        public float ALPMAX { get; set; }
        public float ALPMIN { get; set; }
        public float BETMAX { get; set; }
        public float BETMIN { get; set; }
        public float Def_lane_width { get; set; }
        public float STPSPD { get; set; }
        public int Sitemodelparameter_id { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public virtual Sitemodelparameter Sitemodelparameter { get; set; }
    }
}
