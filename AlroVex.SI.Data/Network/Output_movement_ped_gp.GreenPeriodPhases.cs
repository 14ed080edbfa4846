namespace AlroVex.SI.Data
{
    public partial class Output_movement_ped_gp : IOutput_movement_gp
    {
        public int Start_phase_id
        {
            get { return OutputPhaseIds.PhaseId(Output_movement_ped?.Outputset, Start_phase); }
        }

        public int End_phase_id
        {
            get { return OutputPhaseIds.PhaseId(Output_movement_ped?.Outputset, End_phase); }
        }

        /// <summary>
        /// The ID of the movement as the displays show it.
        /// </summary>
        public string MovementDisplayID
        {
            get { return Output_movement_ped?.Movement_ped?.Display_id; }
        }
    }
}
