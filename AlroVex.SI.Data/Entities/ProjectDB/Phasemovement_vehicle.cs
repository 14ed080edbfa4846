using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Phasemovement_vehicle.
    /// </summary>
    public partial class Phasemovement_vehicle
    {
        public int Phasemovement_vehicle_id { get; set; }
        public bool Is_red_arrow_drop_off_enabled { get; set; }
        public int MC_class { get; set; }
        public int Movement_vehicle_destination { get; set; }
        public int Movement_vehicle_origin { get; set; }
        public int Phase_id { get; set; }
        public int Red_arrow_drop_off { get; set; }
        public bool Running { get; set; }
        public bool Terminates { get; set; }
        public bool Undetected { get; set; }
        public bool Is_early_cutoff { get; set; }
        public float Early_cutoff { get; set; }
        public bool Is_late_start { get; set; }
        public float Late_start { get; set; }
        public virtual Phase Phase { get; set; }
    }
}
