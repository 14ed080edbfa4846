namespace AlroVex.SI.Data
{
    public partial class Model_phasemovement_vehicle
    {
    }
}
