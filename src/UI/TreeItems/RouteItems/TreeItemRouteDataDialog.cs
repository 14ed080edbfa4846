using AlroVex.GUIResources.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows.NetworkWindows;
using System.Windows;

namespace AlroVex.SI.UI.TreeItems.RouteItems
{
    /// <summary>
    /// Creates A TreeItem for A <see cref="RouteDataWindow"/> dialog that inputs or outputs the data for the item at
    /// <see cref="RouteTreeItemId"/> as A <see cref="TreeItemControl"/>.
    /// </summary>
    internal class TreeItemRouteDataDialog : TreeItemRouteBase, ITreeItemDialogBase
    {
        /// <summary>
        /// Sets the tree header and icon for the route data entry.
        /// </summary>
        public TreeItemRouteDataDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleRouteData") as string;
            LeftSmallImage = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Route Input Dialogs/ROUTE INPUT_Route Data 19.svg");
        }

        /// <summary>
        /// Creates A window for the <see cref="RouteDataWindow"/>.
        /// </summary>
        public MasterSIProjectDBBasedDialog CreateDialog()
        {
            // Always opens; the route data dialog has no precondition here.
            return new RouteDataWindow();
        }
    }
}
