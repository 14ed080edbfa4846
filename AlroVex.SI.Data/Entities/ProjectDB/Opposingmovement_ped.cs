using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Opposingmovement_ped.
    /// </summary>
    public partial class Opposingmovement_ped
    {
        public int Opposingmovement_ped_id { get; set; }
        public int Opposed_movement_vehicle_od_id { get; set; }
        public bool Opposing { get; set; }
        public int Opposingmovement_ped_origin { get; set; }
        public int Opposingmovement_ped_stage_no { get; set; }
        public int Opposingmovement_ped_type { get; set; }
        public float Proportionopposing { get; set; }
        [ForeignKey(nameof(Opposed_movement_vehicle_od_id))]
        public virtual Movement_vehicle_od Movement_vehicle_od { get; set; }
    }
}
