using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The list box of the phasing dialogs' phase lists (a drag-and-drop target for reordering the
    /// phases, see DragDropHelper).
    /// </summary>
    public class ListBoxEx : ListBox
    {
    }
}
