namespace AlroVex.SI.Data
{
    public partial class Model_phase
    {
    }
}
