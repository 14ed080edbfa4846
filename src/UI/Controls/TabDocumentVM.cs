namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The data context a report viewer (<see cref="FlowDocumentScrollViewerEnhanced"/>) starts with,
    /// so the context menus built from it have one before a report is shown.
    /// </summary>
    public class TabDocumentVM
    {
    }
}
