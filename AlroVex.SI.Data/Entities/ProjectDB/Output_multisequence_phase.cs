namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_multisequence_phase
    {
    }
}
