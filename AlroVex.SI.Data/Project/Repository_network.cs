namespace AlroVex.SI.Data
{
    public partial class Repository_network
    {
    }
}
