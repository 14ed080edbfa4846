using System.Linq;

namespace AlroVex.SI.Data
{
    /// <summary>
    /// A movement of a critical path of the phase timing: a vehicle movement (Mov_type 1), a
    /// pedestrian movement (2) or a dummy movement (3).
    /// </summary>
    public partial class Output_phase_mov_timing_path_mov
    {
        private Outputset Outputset
        {
            get { return Output_phase_mov_timing_path?.Outputset; }
        }

        /// <summary>
        /// The green period output of the vehicle movement of the class.
        /// </summary>
        public Output_movement_vehicle_od_mc_gp OutputMovVehODMCGP
        {
            get
            {
                if (Mov_type != 1 || Outputset == null)
                    return null;
                return Outputset.Output_movement_vehicle_ods.Where(o => o.Entity.Origin == Origin && o.Entity.Destination == Destination)
                    .SelectMany(o => o.Output_movement_vehicle_od_mcs).Where(m => m.MC_class == MC_class)
                    .SelectMany(m => m.Output_movement_vehicle_od_mc_gps).FirstOrDefault(g => g.Start_phase == Start_phase);
            }
        }

        /// <summary>
        /// The green period output of the pedestrian movement.
        /// </summary>
        public Output_movement_ped_gp OutputMovPedGP
        {
            get
            {
                if (Mov_type != 2 || Outputset == null)
                    return null;
                return Outputset.Output_movement_peds.Where(o => o.Entity.Origin == Origin)
                    .SelectMany(o => o.Output_movement_ped_gps).FirstOrDefault(g => g.Start_phase == Start_phase);
            }
        }

        public string SiteDisplayID
        {
            get { return Outputset?.Site?.Name; }
        }

        public string MovementDisplayID
        {
            get
            {
                if (Mov_type == 1)
                    return OutputMovVehODMCGP?.Output_movement_vehicle_od_mc?.MovVehOD?.Display_od_id;
                return OutputMovPedGP?.Output_movement_ped?.Movement_ped?.Display_id;
            }
        }
    }
}
