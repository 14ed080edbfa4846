/*
 * Keeps a Network and a Route on each tree item and passes both down to the child items. Setting
 * Network unhooks the old network's PropertyChanged event and hooks the new one. It then calls
 * UpdateTreeItems, which copies Network to child network items, gives child assign items the
 * network's AssignScheme, and sets this item's visibility. Later NetworkType or AssignScheme
 * changes on the network rerun that update. Setting Route copies it only to child network items.
 * Each child's own change handler repeats the copy, so a value set on the top item reaches the
 * whole tree.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.TreeItems.AssignItems;
using AlroVex.SI.UI.Windows.NetworkWindows;
using AlroVex.GUIResources.Classes;

namespace AlroVex.SI.UI.TreeItems.NetworkItems
{
    public class TreeItemNetworkBase : TreeItemBase
    {
        /// <summary>
        /// Default is null. Changes go through the static callback to the virtual instance method,
        /// so subclasses such as TreeItemNetworkInput can add their own work.
        /// </summary>
        public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register("Network",
            typeof(Network), typeof(TreeItemNetworkBase), new UIPropertyMetadata(null, NetworkPropertyChanged));

        public Network Network
        {
            get => (Network)GetValue(NetworkProperty);
            set => SetValue(NetworkProperty, value);
        }
        private static void NetworkPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as TreeItemNetworkBase).NetworkPropertyChanged(args);
        }

        public static readonly DependencyProperty RouteProperty = DependencyProperty.Register("Route",
            typeof(Route), typeof(TreeItemNetworkBase), new UIPropertyMetadata(null, RoutePropertyChanged));
        public Route Route
        {
            get => (Route)GetValue(RouteProperty);
            set => SetValue(RouteProperty, value);
        }

        private static void RoutePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as TreeItemNetworkBase).RoutePropertyChanged(args);
        }

        protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Unhooking the old network stops it from calling back into this item once a different
            // network is set.
            if (args.OldValue is Network networkOld)

                networkOld.PropertyChanged -= Network_PropertyChanged;

            if (args.NewValue is Network  networkNew)

                networkNew.PropertyChanged += Network_PropertyChanged;

            // This pushes the new network to the children and also recomputes visibility:
            // collapsed with no network, and visible otherwise. The single-controller item shows
            // only when HasValidCCGs is true, and the demand-and-sensitivity item only for Acyclic
            // networks.
            UpdateTreeItems();
        }

        // Update the items available to the user in the master tree items window
        private void UpdateTreeItems()
        {
            // ItemsSource is used when bound, otherwise Items. OfType skips entries that are not
            // tree items.
            IEnumerable items = ItemsSource ?? Items;

            if (items != null)
            {
                foreach (TreeItemNetworkBase treeItem in items.OfType<TreeItemNetworkBase>())

                    treeItem.Network = Network;

                // Assign items get null when no network is set.
                foreach (TreeItemAssignBase treeItem in items.OfType<TreeItemAssignBase>())

                    treeItem.AssignScheme = Network?.AssignScheme;
            }

            // Update visibility

            if (Network == null)
                Visibility = Visibility.Collapsed;
            else if (this is TreeItemSingleControllerPhasingTiming)
                if (Network.HasValidCCGs) 
                    Visibility = Visibility.Visible;
                else Visibility = Visibility.Collapsed;
            else if (this is TreeItemNetworkDemandAndSensitivityAnalysisDialog)
                if (Network.NetworkType == enumSINetworkTypes.Acyclic) 
                    Visibility = Visibility.Visible;
                else 
                    Visibility = Visibility.Collapsed;
            else
                Visibility = Visibility.Visible;
        }

        private void Network_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only NetworkType and AssignScheme changes rerun UpdateTreeItems; other property
            // names are ignored.
            switch(e.PropertyName)
            {
                case nameof(Network.NetworkType):
                    OnNetworkTypeChanged();
                    break;

                case nameof(Network.AssignScheme):
                    OnNetworkTypeChanged();
                    break;

                default:
                    return;
            }
        }

        private void OnNetworkTypeChanged()
        {
            UpdateTreeItems();
        }

        // Route is a DependencyProperty and so does not chain down the tree view.
        // The following code passes the Route value on to the child items.
        protected virtual void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Only TreeItemNetworkBase children receive the Route. Assign and other children are
            // left alone, and Route does not affect visibility.
            IEnumerable items = ItemsSource ?? Items;

            if (items == null)
                return;

            // Update Route property of the child elements
            foreach (TreeItemNetworkBase treeItem in (items.OfType<TreeItemNetworkBase>()))

                treeItem.Route = Route;
        }
    }
}
