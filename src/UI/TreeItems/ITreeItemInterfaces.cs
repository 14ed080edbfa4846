/*
 * Tree items opt in to building a dialog, a tab item or their own child items through these
 * single-method interfaces.
 */
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TreeItems
{
    public interface ITreeItemDialogBase
    {
        MasterSIProjectDBBasedDialog CreateDialog();
    }

    internal interface ITreeItemParent
    {
        void CreateChildTreeItems();
    }

    public interface ITreeItemTabBase
    {
        TabItemBase CreateTabItem();
    }
}
