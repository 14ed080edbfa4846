using System.Collections.Generic;

namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_vehicle_od_platoon
    {
        public int Output_movement_vehicle_od_platoon_id { get; set; }
        public float Arrival_flow { get; set; }
        public float Departure_flow { get; set; }
        public int Output_movement_vehicle_od_id { get; set; }
        public int Step { get; set; }
        public virtual Output_movement_vehicle_od Output_movement_vehicle_od { get; set; }
    }
}
