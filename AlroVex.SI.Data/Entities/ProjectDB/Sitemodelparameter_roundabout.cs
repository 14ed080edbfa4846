using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sitemodelparameter_roundabout.
    /// </summary>
    public partial class Sitemodelparameter_roundabout
    {
        public int Sitemodelparameter_roundabout_id { get; set; }
        public float ABMAX { get; set; }
        public float ABMIN { get; set; }
        public float ALPMAX { get; set; }
        public float ALPMIN { get; set; }
        public float ALPMIN_multi_lane { get; set; }
        public float ALPMIN_single_lane { get; set; }
        public float BETMAX { get; set; }
        public float BETMIN { get; set; }
        public float Def_lane_width { get; set; }
        public float Rou_max_neg_spd { get; set; }
        public int Sitemodelparameter_id { get; set; }
        public float Xp { get; set; }
        public float Xp_uninterrupted { get; set; }
        public virtual Sitemodelparameter Sitemodelparameter { get; set; }
    }
}
