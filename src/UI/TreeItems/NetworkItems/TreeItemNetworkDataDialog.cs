/*
 * Tree item for the network data dialog. Its constructor takes the header text from an application
 * resource and loads an SVG icon, and CreateDialog returns a new NetworkDataWindow on each call.
 */
using System.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.TreeItems.NetworkItems
{
    internal class TreeItemNetworkDataDialog : TreeItemNetworkBase, ITreeItemDialogBase
    {
        public TreeItemNetworkDataDialog()
        {
            // TryFindResource gives null for a missing key, so the as-cast leaves Header null
            // instead of throwing.
            Header = Application.Current.TryFindResource("dialogTitleNetworkData") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Data 19.svg");
        }

        #region ITreeItemDialogBase Members

        public UI.Controls.MasterSIProjectDBBasedDialog CreateDialog()
        {
            return new NetworkDataWindow();
        }
        #endregion
    }
}
