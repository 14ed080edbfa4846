using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Mc_accel_param.
    /// </summary>
    public partial class Mc_accel_param
    {
        public int Mc_accel_param_id { get; set; }
        public float Distance { get; set; }
        public int Movement_class_id { get; set; }
        public int Parameter { get; set; }
        public float Rate { get; set; }
        public virtual Movement_class Movement_class { get; set; }
    }
}
