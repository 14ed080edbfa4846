/*
 * Dialog for picking one network from a tree in which networks are grouped under folders. When it
 * loads, it strips the minimize box from its native window, then fits the tree to the current
 * selection. If nothing with a folder is selected, the first network in NetworkListItems becomes
 * the selection. Otherwise only that network's folder stays expanded and usable. Later tree clicks
 * write back to SelectedNetwork, and choosing anything that is not a network also disposes the
 * network layout.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Runtime.InteropServices;
using System.Windows.Interop;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for SelectNetworkWindow.xaml
    /// </summary>
    public partial class SelectNetworkWindow : MasterAssignBasedDialog
    {
        #region Win32 window style
        /// <summary>
        /// Native style accessors, used together in dialog_Loaded for a read-modify-write of the
        /// window style.
        /// </summary>
        [DllImport("user32.dll")] internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [DllImport("user32.dll")] internal static extern int GetWindowLong(IntPtr hwnd, int index);
        #endregion

        #region Constructors

        public SelectNetworkWindow()
        {
            InitializeComponent();
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// No default is given, so the value is null until a caller or binding supplies the
        /// networks; UpdateFolderAndNetworkState reads it.
        /// </summary>
        public static DependencyProperty NetworkListItemsProperty =
            DependencyProperty.Register("NetworkListItems", typeof(IEnumerable<Network>), typeof(SelectNetworkWindow),
                new FrameworkPropertyMetadata(
                    (s, e) => ((SelectNetworkWindow)s).NetworkListItemsPropertyChanged(e)
            ));

        public IEnumerable<Network> NetworkListItems
        {
            get { return (IEnumerable<Network>)GetValue(NetworkListItemsProperty); }
            set { SetValue(NetworkListItemsProperty, value); }
        }

        private void NetworkListItemsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {}

        /// <summary>
        /// Registered without metadata, so the value stays null until set.
        /// </summary>
        public static DependencyProperty AssignNetworkNameProperty =
            DependencyProperty.Register("AssignNetworkName", typeof(string), typeof(SelectNetworkWindow));

        public string AssignNetworkName
        {
            get { return (string)GetValue(AssignNetworkNameProperty); }
            set { SetValue(AssignNetworkNameProperty, value); }
        }

        public static DependencyProperty AssignNetworkIDProperty =
            DependencyProperty.Register("AssignNetworkID", typeof(string), typeof(SelectNetworkWindow));

        public string AssignNetworkID
        {
            get { return (string)GetValue(AssignNetworkIDProperty); }
            set { SetValue(AssignNetworkIDProperty, value); }
        }

        #endregion

        #region Event procedures

        #region Initialisation

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Remove the minimize box from the window
            var hwnd = new WindowInteropHelper(this).Handle;
            var windowStyle = GetWindowLong(hwnd, -16);    // Get window style
            // Clearing only the one bit with AND-NOT keeps every other style flag as it was read.
            SetWindowLong(hwnd, -16, windowStyle & ~0x00020000);    // WS_MINIMIZEBOX, constant value = 0x00020000

            // This runs after the window handle exists and the tree has been generated, so the
            // tree items can be looked up here.
            UpdateFolderAndNetworkState();
        }

        #endregion

        #region Other event procedures

        /// <summary>
        /// With networks in folders A and B and the selection in B, folder A is collapsed and
        /// disabled along with each of its networks, and B is expanded and enabled. Networks in an
        /// enabled folder keep their current state.
        /// </summary>
        private void UpdateFolderAndNetworkState()
        {
            var selectedFolder = SelectedNetwork?.NetworkFolder;

            foreach (var folder in treeViewNetworkList.Items)
            {
                var treeViewFolderItem = treeViewNetworkList.FindTviFromObjectRecursive(folder);

                // With no selected folder, the first pass picks the first network, selects its
                // tree item and returns, so no folder is expanded or disabled.
                if (selectedFolder is null)
                {
                    var selectedNetwork = NetworkListItems.FirstOrDefault();
                    SelectedNetwork = selectedNetwork;
                    var treeViewNetworkItem = treeViewNetworkList.FindTviFromObjectRecursive(selectedNetwork);
                    if (treeViewNetworkItem is not null)
                        treeViewNetworkItem.IsSelected = true;
                    return;
                }

                // A tree entry that is not a CollectionViewGroup never matches, so it ends up
                // collapsed and disabled.
                var isSelectedFolder = selectedFolder == (folder as CollectionViewGroup)?.Name;
                treeViewFolderItem.IsExpanded = isSelectedFolder;
                treeViewFolderItem.IsEnabled = isSelectedFolder;

                foreach (var item in treeViewFolderItem.Items)
                {
                    var treeViewNetworkItem = treeViewNetworkList.FindTviFromObjectRecursive(item);
                    if (!treeViewFolderItem.IsEnabled)    // Folder disabled?
                        treeViewNetworkItem.IsEnabled = false;
                }
            }
        }

        private void TreeViewNetworkList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Folder nodes and a cleared selection fall through to the else branch.
            if (e.NewValue is Network selectedNetwork)
            {
                SelectedNetwork = selectedNetwork;
            }
            else
            {
                SelectedNetwork = null;
                networkLayoutFlowDoc.DisposeNetworkLayout();
            }
        }

        #endregion

        #endregion
    }
}
