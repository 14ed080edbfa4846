/*
 * Tree item for the network demand and sensitivity analysis dialog. It sets its header from an
 * application resource and an SVG icon, and CreateDialog builds a new dialog on each call. Its
 * visibility is set from outside: the base UpdateTreeItems and TreeItemNetworkInput show it only
 * for Acyclic networks.
 */
using System.Windows;
using AlroVex.SI.UI.Windows.NetworkWindows;

namespace AlroVex.SI.UI.TreeItems.NetworkItems
{
    internal class TreeItemNetworkDemandAndSensitivityAnalysisDialog : TreeItemNetworkBase, ITreeItemDialogBase
    {
        public TreeItemNetworkDemandAndSensitivityAnalysisDialog()
        {
            Header = Application.Current.TryFindResource("dialogTitleNetworkDemandAndSensitivityAnalysisDialog") as string;
            LeftSmallImage = GUIResources.Classes.SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Input Dialogs/NETWORK INPUT_Network Demand & Sensitivity 19.svg");
        }

        #region ITreeItemDialogBase Members

        public UI.Controls.MasterSIProjectDBBasedDialog CreateDialog()
        {
            return new NetworkDemandAndSensitivityAnalysisDialog();
        }
        #endregion
    }
}
