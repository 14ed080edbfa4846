using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Flowscale.
    /// </summary>
    public partial class Flowscale
    {
        public int Flowscale_id { get; set; }
        public int Analysis_id { get; set; }
        public float Constant_factor { get; set; }
        public bool Is_constant_factor_applied { get; set; }
        public float Lower { get; set; }
        public int Target { get; set; }
        public float Upper { get; set; }
        public virtual Analysis Analysis { get; set; }
    }
}
