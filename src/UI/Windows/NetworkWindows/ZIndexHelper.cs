namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The Z order level shared by the configuration windows: the window that builds a
    /// configuration sets it, and the connection controls drawn after take it.
    /// </summary>
    public class ZIndexHelper
    {
        public static ZIndexHelper Instance { get; } = new ZIndexHelper();

        public int ZIndex { get; set; }
    }
}
