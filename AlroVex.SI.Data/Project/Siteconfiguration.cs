namespace AlroVex.SI.Data
{
    public partial class Siteconfiguration
    {
    }
}
