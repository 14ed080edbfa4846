using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace AlroVex.SI.Entities.ProjectDB
{
    /// <summary>
    /// Stored record of a Opposingmovement_vehicle.
    /// </summary>
    public partial class Opposingmovement_vehicle
    {
        public int Opposingmovement_vehicle_id { get; set; }
        public int Opposed_movement_vehicle_od_id { get; set; }
        public bool Opposing { get; set; }
        public int Opposingmovement_vehicle_destination { get; set; }
        public int Opposingmovement_vehicle_origin { get; set; }
        public float Proportionopposing { get; set; }
        [ForeignKey(nameof(Opposed_movement_vehicle_od_id))]
        public virtual Movement_vehicle_od Movement_vehicle_od { get; set; }
    }
}
