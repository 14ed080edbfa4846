namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_phase_mov_timing_path
    {
    }
}
