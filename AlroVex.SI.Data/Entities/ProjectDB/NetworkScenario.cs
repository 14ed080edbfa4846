namespace AlroVex.SI.Entities.ProjectDB
{
    public partial class NetworkScenario
    {
    }
}
