/*
 * Parent tree item for network input. It builds an ordered list of child dialog items and shows or
 * hides two of them based on the current network. CreateChildTreeItems has to run before a
 * non-null Network is set. Otherwise the NetworkPropertyChanged override calls
 * RefreshItemsVisibility while its two stored child references are still null.
 * RefreshItemsVisibility applies the same rules the base class uses for those item types.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.UI.TreeItems.AssignItems;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.TreeItems.NetworkItems
{
    internal class TreeItemNetworkInput : TreeItemNetworkBase, ITreeItemParent
    {
        /// <summary>
        /// Held so RefreshItemsVisibility can reach these two children directly. Assigned only in
        /// CreateChildTreeItems.
        /// </summary>
        protected TreeItemSingleControllerPhasingTiming treeItemSingleControllerPhasingTiming { get; private set; }
        protected TreeItemNetworkDemandAndSensitivityAnalysisDialog treeItemNetworkDemandAndSensitivityAnalysisDialog { get; private set; }

        public TreeItemNetworkInput()
        {
            Header = Application.Current.TryFindResource("nodeNetworkInput") as string;
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base call rehooks network events and pushes the network to the children before
            // visibility is set here.
            base.NetworkPropertyChanged(args);

            if (Network != null)

                RefreshItemsVisibility();
        }

        /// <summary>
        /// Returns without change when no network is set, leaving the visibility from the base
        /// update.
        /// </summary>
        public void RefreshItemsVisibility()
        {
            if (Network == null)
                return;

            // Shown only for Acyclic networks.
            treeItemNetworkDemandAndSensitivityAnalysisDialog.Visibility = (Network.NetworkType == enumSINetworkTypes.Acyclic)

                ? Visibility.Visible

                : Visibility.Collapsed;

            // Shown only when HasValidCCGs is true.
            treeItemSingleControllerPhasingTiming.Visibility = Network.HasValidCCGs

                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public void CreateChildTreeItems()
        {
            //! Insert tree items in order
            Items.Add(new TreeItemNetworkDataDialog());
            Items.Add(new TreeItemNetworkScenariosDialog());
            Items.Add(new TreeItemDefineCCGsDialog());
            Items.Add(treeItemSingleControllerPhasingTiming = new TreeItemSingleControllerPhasingTiming());
            Items.Add(new TreeItemNetworkTimingDialog());
            Items.Add(treeItemNetworkDemandAndSensitivityAnalysisDialog = new TreeItemNetworkDemandAndSensitivityAnalysisDialog());
            Items.Add(new TreeItemAssignNetworkDialog());
            Items.Add(new TreeItemAssignDataDialog());
            Items.Add(new TreeItemAssignScenariosDialog()); 
            Items.Add(new TreeItemZonesDialog());
            Items.Add(new TreeItemUserRoutesDialog());
            Items.Add(new TreeItemGATripsDialog());
            Items.Add(new TreeItemReferenceVolumeDialog());

            //set normal font-weight for all child items
            for (int i = 0; i < Items.Count; i++)
            {
                // Children get normal font weight and the ItemTitleColorBrush resource as
                // foreground. The brush is null if the resource cannot be found.
                Control item = Items[i] as TreeItemBase;
                item.FontWeight = FontWeights.Normal;
                item.Foreground = TryFindResource("ItemTitleColorBrush") as Brush;
            }
        }
    }
}
