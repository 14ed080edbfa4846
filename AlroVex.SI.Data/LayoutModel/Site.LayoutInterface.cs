namespace AlroVex.SI.Data
{
    /// <summary>
    /// A site of the project is a site the layout drawing can be asked to draw.
    /// </summary>
    public partial class Site : AlroVex.SI.Data.LayoutModel.Interfaces.ISite
    {
    }
}
