namespace AlroVex.SI.Data.LayoutModel.Interfaces
{
    /// <summary>
    /// The site as the layout drawing reads it.
    /// </summary>
    public interface ISite
    {
    }
}
