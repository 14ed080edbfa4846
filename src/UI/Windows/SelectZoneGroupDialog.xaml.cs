/*
 * Lets the user pick an AssignVolumeBin (a zone group) from the project's bin folders, which are
 * shown in a tree. Loading the dialog or changing the selected network rebuilds the list of bins
 * that match that network and picks the first one by Position. The tree's selection is then synced
 * to SelectedZoneGroup, either when the child containers of the first top-level item finish
 * generating or after the select command runs. On load, native calls also change the dialog
 * window's style.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;


namespace AlroVex.SI.UI.Windows
{

    /// <summary>Interaction logic for SelectZoneGroupDialog.xaml</summary>
    public partial class SelectZoneGroupDialog : MasterAssignBasedDialog
    {
        #region Dependency Properties

        /// <summary>Dependency property for SelectedZoneGroup</summary>
        public static DependencyProperty SelectedZoneGroupProperty = DependencyProperty.Register("SelectedZoneGroup", typeof(AssignVolumeBin), typeof(SelectZoneGroupDialog));

        /// <summary>Dependency property for ZoneGroupFolders</summary>
        public static DependencyProperty ZoneGroupFoldersProperty = DependencyProperty.Register("ZoneGroupFolders", typeof(List<AssignVolumeBinFolder>), typeof(SelectZoneGroupDialog));

        #endregion


        #region Commands

        /// <summary>Command to select a zone group</summary>
        public static readonly RoutedUICommand SelectZoneGroupCommand = new RoutedUICommand("Select Zone Group", "SelectZoneGroup", typeof(SelectZoneGroupDialog));

        #endregion

        #region Native methods

        /// <summary>
        /// These two imports read and write the 32-bit style value of a window handle. In the shown
        /// code only dialog_Loaded uses them.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        #endregion

        #region Public properties

        /// <summary>Folder of volume bins</summary>
        internal List<AssignVolumeBinFolder> ZoneGroupFolders { get { return (List<AssignVolumeBinFolder>)GetValue(ZoneGroupFoldersProperty); } set { SetValue(ZoneGroupFoldersProperty, value); } }

        /// <summary>Dialog's selected zone group</summary>
        internal AssignVolumeBin SelectedZoneGroup { get { return (AssignVolumeBin)GetValue(SelectedZoneGroupProperty); } set { SetValue(SelectedZoneGroupProperty, value); } }

        /// <summary>IEnumerable of network O-D Assign volume bins</summary>
        internal IEnumerable<AssignVolumeBin> AssignODVolumeBins { get { return (IEnumerable<AssignVolumeBin>)GetValue(AssignODVolumeBinsProperty); } set { SetValue(AssignODVolumeBinsProperty, value); } }

        /// <summary>Dependency property for AssignODVolumeBinsProperty</summary>
        public static DependencyProperty AssignODVolumeBinsProperty = DependencyProperty.Register("AssignODVolumeBins", typeof(IEnumerable<AssignVolumeBin>), typeof(SelectZoneGroupDialog));

        #endregion

        #region Constructors

        // constructor
        public SelectZoneGroupDialog()
        {
            ShowApplyButton = false;
            ShowProcessButton = false;
            InitializeComponent();
        }


        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // hide the minimise button of dialog
            var hwnd = new WindowInteropHelper(this).Handle;
            // The int result widens into a long. The mask clears one bit, and the unchecked cast
            // truncates the value back to 32 bits, so a set sign bit cannot overflow.
            long exStyle = GetWindowLong(hwnd, -16);
            SetWindowLong(hwnd, -16, unchecked((int)(exStyle & ~0x00020000)));

            // Runs after the window handle exists, so the tree's top-level containers can already
            // be looked up.
            LoadZoneGroupFolders();
        }


        /// <summary>
        /// Rebuilds the list so that its DriveOnLeft and Units filter follows the newly selected
        /// network.
        /// </summary>
        protected override void SelectedNetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            LoadZoneGroupFolders();
        }


        #endregion


        #region Event handlers

        private void LoadZoneGroupFolders()
        {
            // Flattens every folder's bins into one lazy sequence. The ToList calls below
            // materialise it once, in ascending Position order.
            var zoneGroups = Project.AssignVolumeBinFolders.SelectMany(v => v.VolumeBins);
            // With a network, for example one with DriveOnLeft true, only bins with DriveOnLeft
            // true and equal Units remain. Without a network, only null entries are dropped.
            if (SelectedNetwork != null)
                AssignODVolumeBins = zoneGroups
                    .Where(v => v != null && v.DriveOnLeft == SelectedNetwork.DriveOnLeft && v.Units == SelectedNetwork.Units)
                    .OrderBy(s => s.Position).ToList();
            else
                AssignODVolumeBins = zoneGroups.Where(v => v != null).OrderBy(s => s.Position).ToList();

            // If the list is empty, SelectedZoneGroup keeps its previous value and no tree
            // selection is attempted.
            if (AssignODVolumeBins.FirstOrDefault() == null)
                return;

            SelectedZoneGroup = AssignODVolumeBins.FirstOrDefault();

            // ContainerFromIndex returns null until the tree has generated its first item. In that
            // case no handler is attached.
            if (treeViewZoneGroupList.ItemContainerGenerator.ContainerFromIndex(0) is TreeViewItem tvi)
                tvi.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
        }


        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // The handler acts only when the first top-level item's children are generated.
            // Earlier status changes are ignored.
            if (((TreeViewItem)treeViewZoneGroupList.ItemContainerGenerator.ContainerFromIndex(0)).ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return;
            
            IterateAndSelectTreeViewItemZoneGroup();
        }

        private void commandSelectZoneGroup_Executed(object sender, ExecutedRoutedEventArgs e)
        {

            // The command source is taken to be a Grid inside a data template. Its
            // ContentPresenter's Content is the bound item, so only clicks on a bin change the
            // selection.
            if (e.OriginalSource is Grid grid && grid.TemplatedParent is ContentPresenter copy)
            {
                if (copy.Content is AssignVolumeBin bin)
                    SelectedZoneGroup = bin;

                IterateAndSelectTreeViewItemZoneGroup();
            }
        }

        /// <summary>
        /// Searches each realised top-level item for a child container that holds
        /// SelectedZoneGroup. It selects the first match and stops. Top-level items whose
        /// containers are not yet generated are skipped, so nothing is selected if no match is
        /// realised.
        /// </summary>
        private void IterateAndSelectTreeViewItemZoneGroup()
        {
            TreeViewItem tmpTreeViewItem;
            for (int i = 0; i < treeViewZoneGroupList.Items.Count; i++)
            {
                //Locate the first-level tree view item
                if (treeViewZoneGroupList.ItemContainerGenerator.ContainerFromIndex(i) is TreeViewItem tvi)
                {
                    tmpTreeViewItem = tvi.ItemContainerGenerator.ContainerFromItem(SelectedZoneGroup) as TreeViewItem;
                }

                else
                    continue;
                
                if (tmpTreeViewItem == null)
                    continue;

                tmpTreeViewItem.IsSelected = true;
                    return;
            }
        }

        private void commandSelectZoneGroup_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // The command is always enabled.
            e.CanExecute = true;
        }


        private void TreeViewZoneGroupList_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
        }

        #endregion
    }
}
