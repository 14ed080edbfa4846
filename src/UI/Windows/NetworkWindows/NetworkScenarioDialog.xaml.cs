/*
 * Lets the user edit a network's scenarios: create, clone, delete and reorder custom scenarios,
 * and pick which site scenario each network site uses. When Network is assigned,
 * NetworkPropertyChanged snapshots the scenario order and each scenario's site-scenario links. If
 * DialogEdited is set, DoRejectChanges replays that snapshot. The default and custom selections
 * are kept mutually exclusive by their change callbacks, and SelectedNetworkScenario is synced
 * from them when the tab changes. Reordering, by drag-drop or by the move commands, renumbers
 * Position from 1 in list order through UpdatePositions.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Data;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using GongSolutions.Wpf.DragDrop;

using System.Runtime.InteropServices;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class NetworkScenarioDialog : MasterNetworkBasedDialog, IDropTarget
    {
        #region commands
        /// <summary>
        /// Each command is served by an Executed/CanExecute handler pair further down. The first
        /// argument is the display text and the second is the command name.
        /// </summary>
        public static readonly RoutedUICommand NewNetworkScenarioCommand = new RoutedUICommand("Create New Network Scenario", "NewNetworkScenario", typeof(NetworkScenarioDialog));
        public static readonly RoutedUICommand DeleteNetworkScenarioCommand = new RoutedUICommand("Delete Network Scenario", "DeleteNetworkScenario", typeof(NetworkScenarioDialog));
        public static readonly RoutedUICommand CloneNetworkScenarioCommand = new RoutedUICommand("Clone Network Scenario", "CloneNetworkScenario", typeof(NetworkScenarioDialog));
        public static readonly RoutedUICommand MoveUpNetworkScenarioCommand = new RoutedUICommand("Move Up Network Scenario", "MoveUpNetworkScenario", typeof(NetworkScenarioDialog));
        public static readonly RoutedUICommand MoveDownNetworkScenarioCommand = new RoutedUICommand("Move Down Network Scenario", "MoveDownNetworkScenario", typeof(NetworkScenarioDialog));
        #endregion

        #region cached results for cancelling
        /// <summary>
        /// Holds the order of Network.Scenarios when the snapshot was taken. It holds the same
        /// scenario instances, not copies, so it restores membership and order but not edits made
        /// to a scenario's own properties.
        /// </summary>
        private List<NetworkScenario> _initialNetworkScenarioList;
        /// <summary>
        /// Maps each snapshot scenario to its NetworkSiteScenario rows, paired with the
        /// SiteScenario each row pointed at. DoRejectChanges looks rows up by the scenario
        /// instances in _initialNetworkScenarioList.
        /// </summary>
        Dictionary<NetworkScenario, List<(NetworkSiteScenario, SiteScenario)>> _initialNetworkSiteScenarioLists;
        #endregion

        #region DependencyProperties
        /// <summary>
        /// Scenario shown on the site-scenarios tab and passed to quick input.
        /// TabControl_SelectionChanged copies it to or from the default/custom pair.
        /// </summary>
        public NetworkScenario SelectedNetworkScenario
        {
            get => (NetworkScenario)GetValue(SelectedNetworkScenarioProperty);
            set => SetValue(SelectedNetworkScenarioProperty, value);
        }
        public static DependencyProperty SelectedNetworkScenarioProperty = DependencyProperty.Register("SelectedNetworkScenario", typeof(NetworkScenario), typeof(NetworkScenarioDialog));

        public NetworkScenario SelectedDefaultScenario
        {
            get => (NetworkScenario)GetValue(SelectedDefaultScenarioProperty);
            set => SetValue(SelectedDefaultScenarioProperty, value);
        }
        public static DependencyProperty SelectedDefaultScenarioProperty = DependencyProperty.Register("SelectedDefaultScenario", typeof(NetworkScenario), typeof(NetworkScenarioDialog),
            new PropertyMetadata((s, e) => ((NetworkScenarioDialog)s).SelectedDefaultScenarioChanged(e)));
        /// <summary>
        /// Setting a default selection clears the custom one. Together with
        /// SelectedCustomScenarioChanged, this means at most one of the two is non-null.
        /// </summary>
        private void SelectedDefaultScenarioChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
                SelectedCustomScenario = null;
        }

        public NetworkScenario SelectedCustomScenario
        {
            get => (NetworkScenario)GetValue(SelectedCustomScenarioProperty);
            set => SetValue(SelectedCustomScenarioProperty, value);
        }
        public static DependencyProperty SelectedCustomScenarioProperty = DependencyProperty.Register("SelectedCustomScenario", typeof(NetworkScenario), typeof(NetworkScenarioDialog),
            new PropertyMetadata((s, e) => ((NetworkScenarioDialog)s).SelectedCustomScenarioChanged(e)));
        /// <summary>
        /// When the custom selection is cleared and no default is selected, this falls back to the
        /// first entry of Network.Scenarios. Example: deleting the last custom scenario can leave
        /// SelectedCustomScenario null, and this then selects the first scenario instead of leaving
        /// nothing selected.
        /// </summary>
        private void SelectedCustomScenarioChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null)
            {
                SelectedDefaultScenario = null;
                return;
            }
            if (SelectedDefaultScenario != null) return;
            if (Network == null) return;
            SelectedDefaultScenario = Network.Scenarios.FirstOrDefault();
        }
        #endregion DependencyProperties


        #region constructor
        public NetworkScenarioDialog()
        {
            // Set before InitializeComponent, so the field already holds -1 when any handler wired
            // in XAML runs.
            previousSelectionIndex = -1;
            InitializeComponent();
        }
        #endregion

        #region protected methods

        /// <summary>
        /// An existing selection is kept. Otherwise the network's own selected scenario is taken.
        /// The snapshot is then retaken, so a later cancel returns to the state at the time this
        /// network was assigned.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
            if (Network == null)
                return;
            if (SelectedNetworkScenario == null)
                SelectedNetworkScenario = Network.SelectedNetworkScenario;
            InitiateCachedDataForCancel();
        }

        /// <summary>
        /// Empties the previous lists before replacing them. The ToList copies keep later edits to
        /// Network.Scenarios or NetworkSiteScenarios from changing the snapshot. Only the
        /// collections are copied; the scenario and row objects themselves are shared with the live
        /// data.
        /// </summary>
        private void InitiateCachedDataForCancel()
        {
            if (this._initialNetworkScenarioList != null)
            {
                this._initialNetworkScenarioList.Clear();
                this._initialNetworkScenarioList.TrimExcess();
            }
            this._initialNetworkScenarioList = new List<NetworkScenario>();
            if (this._initialNetworkSiteScenarioLists != null)
            {
                foreach (var initialNetworkSiteScenarioList in this._initialNetworkSiteScenarioLists.Values)
                {
                    initialNetworkSiteScenarioList.Clear();
                    initialNetworkSiteScenarioList.TrimExcess();
                }
            }
            this._initialNetworkSiteScenarioLists = new Dictionary<NetworkScenario, List<(NetworkSiteScenario, SiteScenario)>>();
            foreach (NetworkScenario networkScenario in Network.Scenarios.ToList<NetworkScenario>())
            {
                this._initialNetworkScenarioList.Add(networkScenario);
                this._initialNetworkSiteScenarioLists.Add(networkScenario, new List<(NetworkSiteScenario, SiteScenario)>());
                foreach (NetworkSiteScenario networkSiteScenario in networkScenario.NetworkSiteScenarios.ToList<NetworkSiteScenario>())
                {
                    this._initialNetworkSiteScenarioLists[networkScenario].Add((networkSiteScenario, networkSiteScenario.SiteScenario));
                }
            }
        }

        /// <summary>
        /// When DialogResult isn't true, the dialog stays open after accepting. The snapshot is
        /// then retaken so that a later cancel returns to the accepted state, not to the state at
        /// opening.
        /// </summary>
        protected override void DoAcceptChanges()
        {
            base.DoAcceptChanges();
            if (Network == null)
                return;
            if (DialogResult != true)
                this.InitiateCachedDataForCancel();
        }

        /// <summary>
        /// Throws if there is no ProjectContext. Restoration runs only when DialogEdited is set. It
        /// detaches every current scenario, clears the collection, re-adds the snapshot scenarios
        /// in their saved order through AddScenario, and re-links each saved row. Scenarios created
        /// during the session are detached and not re-added.
        /// </summary>
        protected override void DoRejectChanges()
        {
            if (ProjectContext == null)
                throw new InvalidOperationException();
            if(DialogEdited)
            {
                // Clearing Network first leaves scenarios that are not in the snapshot detached
                // from the network.
                foreach (NetworkScenario networkScenario1 in Network.Scenarios)
                    networkScenario1.Network = null;
                Network.Scenarios.Clear();
                Network.Scenarios.TrimExcess();
                foreach (NetworkScenario scenario in this._initialNetworkScenarioList)
                {
                    Network.AddScenario(scenario);
                    // Each scenario's current rows are detached and its list emptied. The saved
                    // rows are then re-pointed at the scenario and at their saved SiteScenario
                    // through their setters; nothing here adds them to the list directly.
                    foreach (NetworkSiteScenario networkSiteScenario in scenario.NetworkSiteScenarios)
                        networkSiteScenario.NetworkScenario = null;
                    scenario.NetworkSiteScenarios.Clear();
                    scenario.NetworkSiteScenarios.TrimExcess();
                    List<(NetworkSiteScenario, SiteScenario)> tupleList = this._initialNetworkSiteScenarioLists[scenario];
                    foreach ((NetworkSiteScenario NetworkSiteScenario, SiteScenario SiteScenario) valueTuple in tupleList)
                    {
                        valueTuple.NetworkSiteScenario.NetworkScenario = scenario;
                        valueTuple.NetworkSiteScenario.SiteScenario = valueTuple.SiteScenario;
                    }
                }
            }
            base.DoRejectChanges();
        }
        #endregion


        #region IDropTarget Member
        /// <summary>
        /// Allows a Move with an insert adorner in only two cases: a custom NetworkScenario dragged
        /// within a NetworkScenario collection, or a NetworkSiteScenario dragged within a
        /// site-scenario collection. Every other case, including dragging a non-custom scenario,
        /// falls through to DragDropEffects.None.
        /// </summary>
        public void DragOver(IDropInfo dropInfo)
        {
            switch (dropInfo.TargetCollection)
            {
                case ObservableCollection<NetworkScenario> _:
                    switch (dropInfo.Data)
                    {
                        case NetworkScenario _:
                            switch ((dropInfo.Data as NetworkScenario).VolumeType)
                            {
                                case enumSINetworkScenarioVolumeTypes.Custom:
                                    dropInfo.Effects = DragDropEffects.Move;
                                    dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                                    return;
                            }
                            break;
                    }
                    break;
                case ObservableCollection<NetworkSiteScenario> _:
                    switch (dropInfo.Data)
                    {
                        case NetworkSiteScenario _:
                            dropInfo.Effects = DragDropEffects.Move;
                            dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
                            return;
                    }
                    break;
            }
            dropInfo.Effects = DragDropEffects.None;
        }


        public void Drop(IDropInfo dropInfo)
        {
            if (dropInfo.Data is NetworkScenario && dropInfo.TargetCollection is ObservableCollection<NetworkScenario>)
            {
                NetworkScenario data1 = (NetworkScenario)dropInfo.Data;
                ObservableCollection<NetworkScenario> destination = (ObservableCollection<NetworkScenario>)dropInfo.TargetCollection;
                // InsertIndex counts gaps between items and is clamped to the range 0..Count.
                // ObservableCollection.Move takes the final index after the item is removed, so
                // gaps beyond the old slot are reduced by one. Example: in A,B,C,D, dragging A
                // from 0 to gap 3 gives Move(0,2), which yields B,C,A,D. Gaps 0 and 1 for A leave
                // the list unchanged.
                int insertIndex = dropInfo.InsertIndex;
                if (insertIndex < 0)
                    insertIndex = 0;
                else if (insertIndex > destination.Count)
                    insertIndex = destination.Count;
                int oldPosition = destination.IndexOf(data1);
                if (oldPosition != -1 && oldPosition != insertIndex && oldPosition + 1 != insertIndex)
                    destination.Move(oldPosition, insertIndex > oldPosition + 1 ? insertIndex - 1 : insertIndex);
                // Renumbers and marks the dialog edited even when no move happened.
                this.UpdatePositions(destination);
                return;
            }
            if (dropInfo.Data is NetworkSiteScenario && dropInfo.TargetCollection is ObservableCollection<NetworkSiteScenario>)
            {
                NetworkSiteScenario data2 = (NetworkSiteScenario)dropInfo.Data;
                ObservableCollection<NetworkSiteScenario> networkSiteScenarios = (ObservableCollection<NetworkSiteScenario>)dropInfo.TargetCollection;
                // The index is first shifted back by one when the drop lands before the target
                // item, then clamped and adjusted like the scenario case. Example: in A,B,C,D,
                // dragging A with InsertIndex 3 and no before-flag gives Move(0,2), which yields
                // B,C,A,D.
                int index1 = dropInfo.InsertPosition.HasFlag(RelativeInsertPosition.BeforeTargetItem) ? dropInfo.InsertIndex - 1 : dropInfo.InsertIndex;
                if (index1 < 0)
                    index1 = 0;
                else if (index1 > networkSiteScenarios.Count)
                    index1 = networkSiteScenarios.Count;
                int num = networkSiteScenarios.IndexOf(data2);
                if (num == -1 || num == index1)
                    return;
                networkSiteScenarios.Move(num, index1 > num ? index1 - 1 : index1);
            }
        }

        /// <summary>
        /// Writes 1-based positions in collection order, so three items get 1, 2 and 3. It then
        /// refreshes the sorted view and sets DialogEdited, so cancel will restore the snapshot.
        /// </summary>
        private void UpdatePositions(ObservableCollection<NetworkScenario> collection)
        {
            int i;
            for (i = 0; i < collection.Count; ++i)
                collection[i].Position = i + 1;
            Network.NotifySortedNetworkScenariosChanged();
            DialogEdited = true;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Style bit that dialog_Loaded clears, which removes the window's minimize button.
        /// </summary>
        private const int WS_MINIMIZEBOX = 0x20000;

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The window handle exists by the time Loaded fires. The style value is read, the
            // minimize-box bit is cleared, and the value is written back at the same index.
            nint handle = new System.Windows.Interop.WindowInteropHelper(this).Handle;
            long num1 = GetWindowLong(handle, -16);
            SetWindowLong(handle, -16, (int)(num1 & ~WS_MINIMIZEBOX));
            // Expects the control template to contain a Grid named rootGrid with at least two
            // columns. The first column fills the remaining space and the second is fixed at 5
            // pixels.
            Grid grid1 = (Grid)this.Template.FindName("rootGrid", this);
            grid1.ColumnDefinitions[0].Width = new GridLength(1.0, GridUnitType.Star);
            grid1.ColumnDefinitions[1].Width = new GridLength(5.0, GridUnitType.Pixel);
            IsQuickInputEnabled = false;
            // The ID list is reused or created, then refilled with the IDs of the current sorted
            // scenarios. New or cloned IDs are later checked against exactly this network's
            // scenarios.
            if (ValidatedIDBox.NetworkScenarioIDsCollection != null)
                ValidatedIDBox.NetworkScenarioIDsCollection.Clear();
            else
                ValidatedIDBox.NetworkScenarioIDsCollection = new List<string>();
            ValidatedIDBox.ClearPreviousText();
            if (Network.SortedNetworkScenarios != null && Network.SortedNetworkScenarios.Count() != 0)
            {
                SelectedNetworkScenario = Network.SelectedNetworkScenario;
                foreach (NetworkScenario networkScenario1 in Network.SortedNetworkScenarios)
                    ValidatedIDBox.NetworkScenarioIDsCollection.Add(networkScenario1.ID);
            }
            // SelectedNetworkScenario was set before Loaded, by NetworkPropertyChanged or just
            // above (every network has its default scenario).
            if (SelectedNetworkScenario.VolumeType == enumSINetworkScenarioVolumeTypes.Custom)
                SelectedCustomScenario = SelectedNetworkScenario;
            else
                SelectedDefaultScenario = SelectedNetworkScenario;
        }
        /// <summary>
        /// Validation always passes, so accepting never stops here.
        /// </summary>
        protected override bool DoValidateChanges()
        {
            return true;
        }

        /// <summary>
        /// Creates a scenario using the user's ID-suffix option and registers its ID for
        /// validation. The new scenario is not selected.
        /// </summary>
        private void commandCreateNewNetworkScenario_Executed(
          object sender,
          ExecutedRoutedEventArgs e)
        {
            NetworkScenario networkScenario = Network.CreateNetworkScenario(null, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option);
            ValidatedIDBox.NetworkScenarioIDsCollection.Add(networkScenario.ID);
            Network.NotifySortedNetworkScenariosChanged();
            DialogEdited = true;
        }

        private void commandCreateNewNetworkScenario_CanExecute(
          object sender,
          CanExecuteRoutedEventArgs e)
        {
            // Enabled only once a network with a sorted scenario list is present.
            e.CanExecute = Network != null && Network.SortedNetworkScenarios != null;
        }

        private void commandDeleteNetworkScenario_Executed(
          object sender,
          ExecutedRoutedEventArgs e)
        {
            // Analyse and Position are read before deletion, because they decide what gets
            // selected next. By default the next selection is the scenario at Position 1; if more
            // than one custom scenario exists, it is the one just before the deleted one. Example:
            // deleting Position 3 selects Position 2. Deleting Position 1 gives 0, which takes the
            // default branch and looks up Position 0.
            NetworkScenario networkScenarioToDelete = SelectedCustomScenario;
            bool analyse = SelectedCustomScenario.Analyse;
            int position = networkScenarioToDelete.Position;
            int newposition = 1;
            if (Network.SortedCustomNetworkScenariosCollection.Count<NetworkScenario>() > 1 && position > 0)
                newposition = position - 1;
            List<NetworkScenario> networkScenarioList = new List<NetworkScenario>();
            networkScenarioList.Add(networkScenarioToDelete);
            Network.DeleteNetworkScenarios(networkScenarioList);
            // The IDs are read from the local list after deletion and removed from the validation
            // list.
            foreach (NetworkScenario scenario in networkScenarioList)
                ValidatedIDBox.NetworkScenarioIDsCollection.Remove(scenario.ID);
            if (newposition > 0)
                SelectedCustomScenario = Network.SortedNetworkScenarios.FirstOrDefault<NetworkScenario>(m => m.Position == newposition);
            else
                SelectedDefaultScenario = Network.SortedNetworkScenarios.FirstOrDefault<NetworkScenario>(m => m.Position == newposition);
            // When the deleted scenario was flagged for analysis, the flag moves to the newly
            // selected scenario and is cleared on all the others.
            if (analyse)
            {
                foreach (NetworkScenario current in Network.SortedNetworkScenarios)
                {
                    if (current == (SelectedCustomScenario ?? SelectedDefaultScenario))
                        current.Analyse = true;
                    else
                        current.Analyse = false;
                }
            }

            Network.NotifySortedNetworkScenariosChanged();
            DialogEdited = true;
        }

        private void commandDeleteNetworkScenario_CanExecute(
          object sender,
          CanExecuteRoutedEventArgs e)
        {
            // Deletion needs a custom selection. A default scenario can't be deleted.
            e.CanExecute = Network != null && SelectedDefaultScenario == null && SelectedCustomScenario != null;
        }

        private void commandCloneNetworkScenario_Executed(
          object sender,
          ExecutedRoutedEventArgs e)
        {
            // Clones whichever selection is set, using the user's naming, ID-suffix and placement
            // options and the default separator. Afterwards the clone alone is flagged for
            // analysis and becomes the custom selection.
            NetworkScenario networkScenario = SelectedCustomScenario ?? SelectedDefaultScenario;
            NetworkScenario newScenario = Network.CloneNetworkScenario(networkScenario, (enumSINamingSuffixOptions)UserSettingsManager.UserOptions.Naming_suffix_option, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option, (enumSINewItemPlacementOptions)UserSettingsManager.UserOptions.New_item_placement_option, default(enumSIIDSeparatorOptions));
            Network.NotifySortedNetworkScenariosChanged();
            foreach (NetworkScenario current in Network.SortedNetworkScenarios)
            {
                if (current == newScenario)
                    current.Analyse = true;
                else
                    current.Analyse = false;
            }
            Network.NotifySortedNetworkScenariosChanged();
            ValidatedIDBox.NetworkScenarioIDsCollection.Add(newScenario.ID);
            SelectedCustomScenario = newScenario;
            DialogEdited = true;
        }
        private void commandCloneNetworkScenario_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Enabled when either a custom or a default scenario is selected.
            e.CanExecute = Network != null && (SelectedCustomScenario != null || SelectedDefaultScenario != null);
        }

        private void commandMoveUpNetworkScenario_Executed(
          object sender,
          ExecutedRoutedEventArgs e)
        {
            // While moved is true, both combobox SelectionChanged handlers return early. This
            // stops selection changes raised as rows rearrange from writing SiteScenario values.
            // CanExecute's Position > 1 keeps index - 1 at 0 or above, because UpdatePositions
            // numbers items as index + 1.
            this.moved = true;
            ObservableCollection<NetworkScenario> source = this.customScenarioGrid.ItemsSource as ObservableCollection<NetworkScenario>;
            int index = source.IndexOf(SelectedCustomScenario);
            source.Move(index, index - 1);
            this.UpdatePositions(source);
            this.moved = false;
        }

        private void commandMoveUpNetworkScenario_CanExecute(
          object sender,
          CanExecuteRoutedEventArgs e)
        {
            // Position > 1 means the scenario isn't first in the custom list, given the 1-based
            // numbering from UpdatePositions.
            e.CanExecute = this.Network != null && SelectedCustomScenario != null && SelectedCustomScenario.Position > 1;
        }

        private void commandMoveDownNetworkScenario_Executed(
          object sender,
          ExecutedRoutedEventArgs e)
        {
            this.moved = true;
            // The selection is captured and set again after the move and renumbering. This keeps
            // the moved scenario selected even if the grid's selection shifts during Move.
            NetworkScenario selectedCustomScenario = SelectedCustomScenario;
            ObservableCollection<NetworkScenario> source = this.customScenarioGrid.ItemsSource as ObservableCollection<NetworkScenario>;
            int index = source.IndexOf(SelectedCustomScenario);
            source.Move(index, index + 1);
            this.UpdatePositions(source);
            SelectedCustomScenario = selectedCustomScenario;
            this.moved = false;
        }

        private void commandMoveDownNetworkScenario_CanExecute(
          object sender,
          CanExecuteRoutedEventArgs e)
        {
            // Compares against the count of all sorted scenarios, default ones included, minus
            // one. Example: with 4 sorted scenarios, Position must be below 3.
            e.CanExecute = this.Network != null && SelectedCustomScenario != null && SelectedCustomScenario.Position < Network.SortedNetworkScenarios.Count() - 1;
        }

        private void Combobox_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// While true, the next SelectionChanged from either scenario combobox is ignored. The flag
        /// is cleared after a deferred dispatch.
        /// </summary>
        private bool itemSourceChanged;

        private void comboboxVolumeList_SelectionChanged(
          object sender,
          SelectionChangedEventArgs e)
        {
            // The sender's DataContext is the row's NetworkSiteScenario. It receives the chosen
            // SiteScenario unless a skip flag is set. An empty or non-SiteScenario selection
            // leaves the row unchanged.
            NetworkSiteScenario networkSiteScenario = (sender as ComboBox).DataContext as NetworkSiteScenario;
            if (this.itemSourceChanged)
            {
                // The reset is queued at Loaded priority, so the other SelectionChanged events
                // raised in the same pass are skipped too before the flag clears.
                base.Dispatcher.BeginInvoke(new Action(() => this.itemSourceChanged = false), DispatcherPriority.Loaded);
                return;
            }
            if (this.moved)
                return;
            object addedItem = e.AddedItems.Count > 0 ? e.AddedItems[0] : null;
            if (addedItem is SiteScenario)
                networkSiteScenario.SiteScenario = addedItem as SiteScenario;
            this.moved = false;
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is enabled only if the last focused field sits in the same TabItem as
            // the button. A field focused on another tab therefore doesn't enable it.
            IsQuickInputEnabled = this.PreviousFocusedControl != null
                && this.PreviousFocusedControl.FindAncestor<TabItem>() == (sender as Button).FindAncestor<TabItem>();
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving the button clears the target, so quick input needs a field to be focused
            // again.
            IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        protected override void PreviousFocusedControlPropertyChanged(
          DependencyPropertyChangedEventArgs args)
        {
            base.PreviousFocusedControlPropertyChanged(args);
        }

        /// <summary>
        /// Keyboard focus reaching anything inside a list item selects that item, so the row being
        /// edited becomes the selected one.
        /// </summary>
        private void SelectCurrentItem(object sender, KeyboardFocusChangedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }

        private void comboboxScenarioList_SelectionChanged(
          object sender,
          SelectionChangedEventArgs e)
        {
            // The DataContext is a whole NetworkScenario. The chosen site scenario is applied by
            // ID to every site row of that scenario. Sites with no scenario of that ID get null.
            NetworkScenario networkScenario = (sender as ComboBox).DataContext as NetworkScenario;
            if (this.itemSourceChanged)
            {
                base.Dispatcher.BeginInvoke(new Action(() => this.itemSourceChanged = false), DispatcherPriority.Loaded);
                return;
            }
            if (this.moved)
                return;
            if (e.AddedItems.Count > 0)
            {
                string scenarioID = (e.AddedItems[0] as SiteScenario)?.ID ?? "";
                foreach (NetworkSiteScenario current in networkScenario.NetworkSiteScenarios)
                    current.SiteScenario = current.NetworkSite.Site.Scenarios.FirstOrDefault<SiteScenario>(s => s.ID == scenarioID);
            }
            this.moved = false;
        }

        private void SiteScenario_SelectionChanged(
          object sender,
          SelectionChangedEventArgs e)
        {
            // Refreshes the sorted view so the lists showing scenarios reflect the new
            // site-scenario choice.
            this.Network.NotifySortedNetworkScenariosChanged();
        }

        private void DataGrid_SelectionChanged(
          object sender,
          SelectionChangedEventArgs e)
        {
        }

        private void DataGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A mouse press inside a CheckBox in the grid checks it if unchecked; this handler
            // never unchecks it. Marking the event handled stops the grid from processing the same
            // press.
            CheckBox ancestor = (e.OriginalSource as DependencyObject).FindAncestor<CheckBox>();
            if (ancestor == null)
                return;
            if (!ancestor.IsChecked.Value)
                ancestor.IsChecked = true;
            e.Handled = true;
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged bubbles up from inner selectors such as comboboxes and grids, so
            // only the TabControl's own tab change is handled here. Entering the scenario tab maps
            // SelectedNetworkScenario into the custom/default pair. Entering the site tab takes
            // whichever of the pair is set.
            if (!(e.Source is TabControl))
                return;
            IsQuickInputEnabled = false;
            if (this.tabitemNetworkScenario.IsSelected)
            {
                if (SelectedNetworkScenario.VolumeType == enumSINetworkScenarioVolumeTypes.Custom)
                    SelectedCustomScenario = SelectedNetworkScenario;
                else
                    SelectedDefaultScenario = SelectedNetworkScenario;
            }
            else if (this.tabItemSiteScenarios.IsSelected)
            {
                SelectedNetworkScenario = SelectedCustomScenario ?? SelectedDefaultScenario;
            }
        }

        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            string paraName = "";
            if (this.PreviousFocusedControl == null)
                return;
            // The target row is the last focused control's DataContext. When that DataContext is a
            // collection, the current item of its default view is used instead.
            object targetObject = this.PreviousFocusedControl.DataContext is IEnumerable
                ? CollectionViewSource.GetDefaultView(this.PreviousFocusedControl.DataContext).CurrentItem
                : this.PreviousFocusedControl.DataContext;
            // Only a ComboBox whose SelectedItem is bound to the path SiteScenario continues.
            // Every other control leaves paraName unmatched, and the method returns.
            if (this.PreviousFocusedControl is ComboBox)
                paraName = BindingOperations.GetBinding(this.PreviousFocusedControl, Selector.SelectedItemProperty).Path.Path;
            if (paraName != nameof(SiteScenario))
                return;
            // Opens the quick-input dialog modally for the selected scenario.
            new QuickInputDialog
            {
                NetworkScenario = SelectedNetworkScenario,
                TargetSetting = 39,
                ParaName_ForDisplay = base.TryFindResource("dialogtextNetworkScenarioSiteScenarioQuickInput") as string,
                Message = base.TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string,
                Owner = this
            }.ShowDialog();
            // After the dialog closes, whatever its result, custom scenarios get the target row's
            // site scenario copied by ID to every site. Sites without a matching ID keep their
            // current choice.
            if (SelectedNetworkScenario.VolumeType != enumSINetworkScenarioVolumeTypes.Custom)
                return;
            foreach (NetworkSiteScenario current in SelectedNetworkScenario.NetworkSiteScenarios)
            {
                NetworkSite networkSite = current.NetworkSite;
                if ((targetObject as NetworkSiteScenario).SiteScenario == null)
                    continue;
                SiteScenario siteScenario = networkSite.Site.Scenarios.FirstOrDefault<SiteScenario>(s => s.ID == (targetObject as NetworkSiteScenario).SiteScenario.ID);
                if (siteScenario != null)
                    current.SiteScenario = siteScenario;
            }
        }
        #endregion

        #region style & flags & helpers
        /// <summary>
        /// Set to -1 in the constructor.
        /// </summary>
        private int previousSelectionIndex;
        /// <summary>
        /// True only while a move command runs. The scenario comboboxes check it and return early.
        /// </summary>
        private bool moved;
        #endregion
    }
}
