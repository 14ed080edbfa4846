namespace AlroVex.SI.Graphics.Layout.Site
{
    /// <summary>
    /// A site the layout drawing can be asked to draw: a site of the project or a test site.
    /// </summary>
    public interface ISite
    {
    }
}

namespace AlroVex.SI.Data
{
    public partial class Site : AlroVex.SI.Graphics.Layout.Site.ISite
    {
    }
}
