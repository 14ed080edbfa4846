using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Sensitivity_group.
    /// </summary>
    public partial class Sensitivity_group
    {
        public int Sensitivity_group_id { get; set; }
        public int Analysis_id { get; set; }
        public float Constant_factor { get; set; }
        public int Groupno { get; set; }
        public float Increment { get; set; }
        public bool Is_constant_factor_applied { get; set; }
        public float Lower { get; set; }
        public int Selected_parameter { get; set; }
        public float Upper { get; set; }
        public virtual Analysis Analysis { get; set; }
    }
}
