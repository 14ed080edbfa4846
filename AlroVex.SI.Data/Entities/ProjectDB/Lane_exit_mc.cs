using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Lane_exit_mc.
    /// </summary>
    public partial class Lane_exit_mc
    {
        public int Lane_exit_mc_id { get; set; }
        public int Lane_exit_id { get; set; }
        public int? Movement_class_id { get; set; }
        public int Spare_int_1 { get; set; }
        public int Spare_int_2 { get; set; }
        public int Spare_int_3 { get; set; }
        public int Spare_int_4 { get; set; }
        public int Spare_int_5 { get; set; }
        public float Spare_real_1 { get; set; }
        public float Spare_real_2 { get; set; }
        public float Spare_real_3 { get; set; }
        public float Spare_real_4 { get; set; }
        public float Spare_real_5 { get; set; }
        public virtual Lane_exit Lane_exit { get; set; }
        public virtual Movement_class Movement_class { get; set; }
    }
}
