namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A tab manager split into two panes; ActiveTabManagerIndex is the pane commands act on
    /// (0 the horizontal pane, 1 the vertical one).
    /// </summary>
    public class SplitTabManager : TabManager
    {
        public int ActiveTabManagerIndex { get; set; }
    }

    /// <summary>
    /// The horizontal pane of a split tab manager.
    /// </summary>
    public class SplitViewHorz
    {
    }

    /// <summary>
    /// The vertical pane of a split tab manager.
    /// </summary>
    public class SplitViewVert
    {
    }
}
