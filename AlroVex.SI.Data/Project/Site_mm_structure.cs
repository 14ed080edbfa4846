namespace AlroVex.SI.Data
{
    public partial class Site_mm_structure
    {
    }
}
