namespace AlroVex.SI.Data
{
    public partial class HAP2015
    {
    }
}
