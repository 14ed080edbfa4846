using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// A tab item of an assignment scheme, found by its route (TabItemsManager.GetAssignSchemeTab).
    /// </summary>
    public class AssignSchemeTabItem : RouteBasedTabItem
    {
    }
}
