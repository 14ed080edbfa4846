using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class Output_movement_vehicle_od_mc_gp : IOutput_movement_gp
    {
        /// <summary>
        /// The ID of the phase (of the sequence in use) in which the green period starts.
        /// </summary>
        public int Start_phase_id
        {
            get { return OutputPhaseIds.PhaseId(Output_movement_vehicle_od_mc?.Output_movement_vehicle_od?.Outputset, Start_phase); }
        }

        /// <summary>
        /// The ID of the phase (of the sequence in use) in which the green period ends.
        /// </summary>
        public int End_phase_id
        {
            get { return OutputPhaseIds.PhaseId(Output_movement_vehicle_od_mc?.Output_movement_vehicle_od?.Outputset, End_phase); }
        }

        /// <summary>
        /// The ID of the movement as the displays show it.
        /// </summary>
        public string MovementDisplayID
        {
            get { return Output_movement_vehicle_od_mc?.MovVehOD?.Display_od_id; }
        }
    }

    internal static class OutputPhaseIds
    {
        /// <summary>
        /// The ID of the phase at the position in the sequence in use; -1 when there is none.
        /// </summary>
        internal static int PhaseId(Outputset outputset, int position)
        {
            Output_phase phase = outputset?.CurrentOutputSequence?.Output_phases.FirstOrDefault(p => p.Position == position);
            return phase?.Phase == null ? -1 : phase.Phase.Entity.Phase_id;
        }
    }
}
