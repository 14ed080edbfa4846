using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Designlife.
    /// </summary>
    public partial class Designlife
    {
        public int Designlife_id { get; set; }
        public int Analysis_id { get; set; }
        public int Target { get; set; }
        public int Growth_model { get; set; }
        public float Years { get; set; }
        public float Constant_num_years { get; set; }
        public bool Is_constant_num_years_applied { get; set; }
        public virtual Analysis Analysis { get; set; }
    }
}
