namespace AlroVex.SI.Data
{
    public partial class SiteVolumeMC
    {
    }
}
