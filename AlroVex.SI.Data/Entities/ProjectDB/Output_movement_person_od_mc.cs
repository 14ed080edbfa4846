namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class Output_movement_person_od_mc
    {
    }
}
