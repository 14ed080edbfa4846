/*
 * A WPF modal dialog where the user picks movement classes, display route options and
 * origin–destination zone pairs for an output, then commits or rolls back those choices in the
 * user settings. Setting AssignSchemes rebuilds the movement-class list from the schemes' included
 * classes, replaces the pair collections and queues a checkbox sync on the dispatcher. On load the
 * current settings are saved to a temp file, Apply saves it again, and closing without a true
 * DialogResult reloads it if anything was edited. Each pair's selection is a bool flag in
 * ListOfODDicts, and the pair, group and select-all checkboxes are recomputed from those flags
 * after each click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using System.Windows.Input;
using System.Data;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System.Windows.Data;
using System.Linq;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    /// <summary>
    /// Interaction logic for ODPathDemandsOutputDialog.xaml
    /// </summary>
    public partial class ODPathDemandsOutputDialog : GeneralPurposeModelDialog
    {
        #region DependencyProperties

        /// <summary>
        /// Set to true by any notified binding update and by the select-all and group clicks, and
        /// cleared on load, accept and reject. It enables Apply, lets RejectChanges reload the
        /// snapshot, and lets AcceptChanges mark the settings as modified.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(ODPathDemandsOutputDialog));

        /// <summary>
        /// The change callback forwards to AssignSchemesPropertyChanged, so assigning a new scheme
        /// set rebuilds the movement classes and the pair lists.
        /// </summary>
        public static readonly DependencyProperty AssignSchemesProperty = DependencyProperty.Register("AssignSchemes", typeof(IEnumerable<AssignScheme>), typeof(ODPathDemandsOutputDialog), new UIPropertyMetadata(null, (s, e) =>
        {
            ((ODPathDemandsOutputDialog)s).AssignSchemesPropertyChanged(e);
        }));

        /// <summary>
        /// Each dictionary maps pairs to their selection flag. Counting and flag-setting code looks
        /// through every dictionary, while SetZoneODPairsCheckboxes uses the first dictionary that
        /// contains a pair.
        /// </summary>
        public static readonly DependencyProperty ListOfODDictsProperty = DependencyProperty.Register("ListOfODDicts", typeof(List<Dictionary<OutputAssignOD, bool>>), typeof(ODPathDemandsOutputDialog));
       
        public List<Dictionary<OutputAssignOD, bool>> ListOfODDicts { get => (List<Dictionary<OutputAssignOD, bool>>)GetValue(ListOfODDictsProperty); set => SetValue(ListOfODDictsProperty, value); }

        public IEnumerable<AssignScheme> AssignSchemes { get => (IEnumerable<AssignScheme>)GetValue(AssignSchemesProperty); set => SetValue(AssignSchemesProperty, value); }

        public bool DialogEdited { get => (bool)GetValue(DialogEditedProperty); set => SetValue(DialogEditedProperty, value); }

        /// <summary>
        /// Filled by CreateMCSource. ValidateChanges requires at least one entry with IsSelected
        /// set.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(ODPathDemandsOutputDialog));

        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); set => SetValue(MovementClassSourceProperty, value); }
        
        /// <summary>
        /// Checkboxes are matched to these pairs by DataContext reference, and the overall
        /// select-all state compares the count of true flags with this list's Count.
        /// </summary>
        public static DependencyProperty ZoneODPairsProperty = DependencyProperty.Register("ZoneODPairs", typeof(IList<OutputAssignOD>), typeof(ODPathDemandsOutputDialog));

        public IList<OutputAssignOD> ZoneODPairs { get => (IList<OutputAssignOD>)GetValue(ZoneODPairsProperty); set => SetValue(ZoneODPairsProperty, value); }
        #endregion

        #region Properties
        #region Movement classes

        /// <summary>
        /// Read straight from the settings manager on each access. ValidateChanges requires at
        /// least one option with IsSelected_Demand set.
        /// </summary>
        public IEnumerable<Options_AssignDisplayRouteOptions> AssignDisplayRouteOptionsSource => UserSettingsManager.SortedOptions_AssignDisplayRouteOptions;

        #endregion

        #region AssignSchemeZone pairs

        /// <summary>
        /// A null scheme set empties the current pair list and flag dictionaries in place and skips
        /// rebuilding. Any other value rebuilds the movement classes first and then the pairs.
        /// </summary>
        private void AssignSchemesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue as IEnumerable<AssignScheme>;

            if (newValue == null)
            {
                ZoneODPairs.Clear();
                this.ListOfODDicts.Clear();
                return;                               
            }

            CreateMCSource();
            CreateZoneODPairs();
        }
        #endregion

        #endregion

        #region Constructor   
        /// <summary>
        /// Allocated on load to hold the settings snapshot that RejectChanges reloads, and deleted
        /// when the dialog closes.
        /// </summary>
        private string _tempXMLFilePath = default(string);

        public ODPathDemandsOutputDialog()
        {

            InitializeComponent();
        }

        private void UpdateDialogTitle()
        {
            var title = (string)FindResource("dialogtextDesireLinesTitle");
        }

        private void CreateMCSource()
        {
            // Collects the distinct MCClass values across every scheme's volume bin, then puts
            // class 0 at the front so it always passes the filter below; for example, schemes with
            // classes {1,3} and {3,4} give [0,1,3,4].
            var includedSchemeMovementClasses = AssignSchemes.SelectMany(s => s.VolumeBin.SortedIncludedVolumeMCs).Select(m => m.MCClass).Distinct().ToList();
            includedSchemeMovementClasses.Insert(0, 0);

            // Keeps the standard report options with ReportID 412 whose MC_class is in that list,
            // ordered by MC_class. These are the settings manager's own objects, so toggling
            // IsSelected acts on them directly, which is why Cancel relies on the temp-file
            // snapshot.
            var allMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 412).OrderBy(mc => mc.MC_class).Where(mc => includedSchemeMovementClasses.Contains(mc.MC_class)).ToList(); ;

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(allMCs);
        }
        private void CreateZoneODPairs()
        {
            //Retrieve old selection
            string oriID = null, oriName = null, destID = null, destName = null;

            // The first pair's origin and destination IDs and names are captured, and every key in
            // every dictionary with the same four values is flagged true. Matching is by value,
            // not by reference.
            if (!ZoneODPairs.IsNullOrEmpty())
            {
                var firstPair = ZoneODPairs.FirstOrDefault();
                oriID = firstPair.OriginSchemeZone.Zone.ID;
                oriName = firstPair.OriginSchemeZone.Zone.Name;
                destID = firstPair.DestinationSchemeZone.Zone.ID;
                destName = firstPair.DestinationSchemeZone.Zone.Name;
                foreach (var item in ListOfODDicts)
                {
                    foreach (var O in item.Keys)
                    {
                        if (O.OriginSchemeZone.Zone.Name == oriName && O.DestinationSchemeZone.Zone.Name == destName && O.OriginSchemeZone.Zone.ID == oriID && O.DestinationSchemeZone.Zone.ID == destID)
                        {
                            ListOfODDicts[ListOfODDicts.IndexOf(item)][O] = true;
                        }                    
                    }
                }
            }
            // Both collections are replaced with new empty lists. The checkbox sync is queued at
            // Loaded priority so it runs after the list box has generated its item containers.
            ZoneODPairs = new List<OutputAssignOD>();
            ListOfODDicts = new List<Dictionary<OutputAssignOD, bool>>();

            //Refresh UI
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                SetZoneODPairsCheckboxes();
            }), System.Windows.Threading.DispatcherPriority.Loaded);
        }

        #endregion

        #region Event handlers
        #region Dialog

        /// <summary>
        /// Snapshots the settings before any edit so Cancel can restore them, syncs both select-all
        /// checkboxes, and resets DialogEdited last so the dialog starts unedited.
        /// </summary>
        private void dialog_loaded(object sender, RoutedEventArgs e)
        {
            // Save current Settings
            this._tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(this._tempXMLFilePath);
            RefreshAllZoneODPairsCheckBoxSelection();
            RefreshMovementClassesSelection();
            // Dialog is not edited until the user changes anything.
            DialogEdited = false;
        }

        /// <summary>
        /// Only a true DialogResult accepts. False, and null when the window is closed without OK
        /// or Cancel, both fall to the default branch and reject.
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {
            // When the form is closed without accepting the changes, the original settings are restored.
            switch (this.DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                default:
                    RejectChanges();
                    break;
            }

            // Clean up of the temp file for the form
            TempFilesManager.DeleteTransitoryTempFile(this._tempXMLFilePath);
        }
        /// <summary>
        /// Setting DialogResult closes the modal window, and dialog_Closed then accepts. When
        /// validation fails the dialog stays open.
        /// </summary>
        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges())
            {
                this.DialogResult = true;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        /// <summary>
        /// Commits the changes and takes a fresh snapshot, so a later Cancel rolls back only the
        /// edits made after this Apply.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            // Save the changes to the temp settings file, to allow cancelling further changes.
            UserSettingsManager.SaveDataToUserFile(this._tempXMLFilePath);
        }

        /// <summary>
        /// Apply stays disabled until an edit has occurred since the last accept or reject.
        /// </summary>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void SaveZoneODPairsSelection()
        {
           
        }

        /// <summary>
        /// The settings are marked modified only when an edit happened since the last save.
        /// Clearing DialogEdited afterwards disables Apply again.
        /// </summary>
        private void AcceptChanges()
        {
            // Any change to the dialog made after last save will make the UserSetting modified
            if (DialogEdited == true)
            {
                UserSettingsManager.UserSetting.IsModified = true;
            }
            SaveZoneODPairsSelection();

            // The dialog is not edited when the settings are saved.
            DialogEdited = false;
        }

        /// <summary>
        /// The snapshot is reloaded only when something was edited, which avoids a reload when
        /// nothing changed.
        /// </summary>
        private void RejectChanges()
        {
            // Any change to the dialog made after last save will be rejected
            if (DialogEdited == true)
            {
                UserSettingsManager.LoadDataFromUserFile(this._tempXMLFilePath);
            }

            // The dialog is not edited when the settings are reloaded
            DialogEdited = false;
        }
        /// <summary>
        /// Raised by bindings that notify on source update anywhere in the dialog, so any bound
        /// edit counts as a change.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // The dialog is edited when anything changes.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // Fails when the OD select-all checkbox is exactly false (no pair flagged), though a
            // mixed state passes. It also fails when no movement class is selected or no route
            // option has demand selected, and an empty movement-class list fails too, since All
            // over an empty sequence is true.
            if (this.checkboxSelectAllODPairs.IsChecked == false || MovementClassSource.All(mc => !mc.IsSelected) || AssignDisplayRouteOptionsSource.All(mc => !mc.IsSelected_Demand))
            {
                // Message about the lack of classes and the mandatory nature of their declaration
                MessageBox.Show(base.TryFindResource("dialogOutputNoSelectionErrorText") as string, base.TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

                // As a consequence, the changes are rejected, the form continues active to allow new changes
                return false;
            }
            return true;
        }

        /// <summary>
        /// Changes the state of the SelectAll checkbox after it has been clicked
        /// </summary>
        /// <param name="selectAllChkbox">SelectAll checkbox to update</param>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {            
            // Null becomes false and false becomes true, while true is left as is. After this call
            // the box is never indeterminate, so callers can read IsChecked == true as a plain
            // bool.
            switch (selectAllChkbox.IsChecked)
            {
                // An undetermined SelectAll is cleared,
                case null:
                    selectAllChkbox.IsChecked = false;
                    break;

                // an unchecked SelectAll becomes checked.
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;
            }
        }
        #endregion

        #region MovementClass selection

        /// <summary>
        /// The select-all box shows true when every class is selected, false when none is, and null
        /// for a mix. An empty list gives true because the first All test succeeds.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource != null)
            {
                if (MovementClassSource.All(o => o.IsSelected))
                    checkboxSelectAllMovementClasses.IsChecked = true;
                else if (MovementClassSource.All(o => !o.IsSelected))
                    checkboxSelectAllMovementClasses.IsChecked = false;
                else
                    checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }
        /// <summary>
        /// After the select-all state is normalised, that state is pushed onto every movement class
        /// and counts as an edit.
        /// </summary>
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked(this.checkboxSelectAllMovementClasses);
            var isChecked = this.checkboxSelectAllMovementClasses.IsChecked == true;
            foreach (var mc in MovementClassSource)
            {
                mc.IsSelected = isChecked; 
            }
            DialogEdited = true; 
        }
        #endregion

        #region AssignSchemeZone pairs

        /// <summary>
        /// Matches pairs by origin and destination zone ID and name, so every equal-valued pair key
        /// in every dictionary takes the clicked box's state, not only the same instance.
        /// </summary>
        private void RefreshZoneODPairsSelection(object sender)
        {
            switch (sender)
            {
                case CheckBox s:
                    var isChecked = s.IsChecked;
                    if (s.DataContext is OutputAssignOD z)
                    {                                                
                        var oriID = z.OriginSchemeZone.Zone.ID;
                        var oriName = z.OriginSchemeZone.Zone.Name;
                        var destID = z.DestinationSchemeZone.Zone.ID;
                        var destName = z.DestinationSchemeZone.Zone.Name;
                        foreach (var item in ListOfODDicts)
                        {
                            foreach (var O in item.Keys)
                            {
                                if (O.OriginSchemeZone.Zone.Name == oriName && O.DestinationSchemeZone.Zone.Name == destName && O.OriginSchemeZone.Zone.ID == oriID && O.DestinationSchemeZone.Zone.ID == destID)
                                {
                                    ListOfODDicts[ListOfODDicts.IndexOf(item)][O] = isChecked.Value;
                                }
                            }
                        }
                    }
                    break;
             }
        }
        private void RefreshGroupZoneODPairsSelection(object sender)
        {
            switch (sender)
            {
                // Only pair checkboxes are handled here, and group header boxes fall through. A
                // pair's group is made up of the pairs sharing the same OriginSchemeZone
                // reference.
                case CheckBox s when s.Name == "ZoneODPairCheckbox":
                    int count = 0;
                    var isChecked = s.IsChecked;
                    if (s.DataContext is OutputAssignOD z && ZoneODPairs != null)
                    {
                        // This query is deferred and runs again in Count() below. True flags are
                        // counted across all dictionaries, so a group of 3 pairs with 2 flagged
                        // makes the header indeterminate.
                        var oriFiltered = ZoneODPairs.Where(x => x.OriginSchemeZone == z.OriginSchemeZone);
                        foreach (var item in oriFiltered)
                        {
                            foreach (var dic in ListOfODDicts)
                            {
                                if (dic.ContainsKey(item))
                                {
                                    if (dic[item])
                                    {
                                        count++;
                                    }
                                }
                            }
                        }
                        // The header checkbox is found through the enclosing GroupItem in the
                        // visual tree instead of through data.
                        var parentGroup = s.FindAncestor<GroupItem>();
                        var parentGroupCheckbox = parentGroup.FindChild<CheckBox>("groupCheckBox");
                        if (count == oriFiltered.Count())
                        {
                            parentGroupCheckbox.IsChecked = true;
                        }
                        else if (count == 0)
                        {
                            parentGroupCheckbox.IsChecked = false;
                        }
                        else
                        {
                            parentGroupCheckbox.IsChecked = null;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// The flags are updated first so that the group and overall recounts read the new state.
        /// </summary>
        private void ZoneODPairCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshZoneODPairsSelection(sender);
            RefreshGroupZoneODPairsSelection(sender);
            RefreshAllZoneODPairsCheckBoxSelection();
        }
        /// <summary>
        /// The overall box is true when the true-flag count equals the pair count, false at zero,
        /// and null in between. Equality is tested first, so an empty pair list gives true.
        /// </summary>
        private void RefreshAllZoneODPairsCheckBoxSelection()
        {
            int count = 0;
            if (ZoneODPairs != null)
            {
                foreach (var z in ZoneODPairs)
                {
                    foreach (var dic in ListOfODDicts)
                    {
                        if (dic.ContainsKey(z))
                        {
                            if (dic[z])
                            {
                                count++;
                            }
                        }
                    }
                }
                if (count == ZoneODPairs.Count)
                {
                    checkboxSelectAllODPairs.IsChecked = true;
                }
                else if (count == 0)
                {
                    checkboxSelectAllODPairs.IsChecked = false;
                }
                else
                {
                    checkboxSelectAllODPairs.IsChecked = null;
                }
            }
        }

        /// <summary>
        /// Sets every key in every dictionary to the normalised select-all state, then pushes the
        /// flags back onto the visible checkboxes.
        /// </summary>
        private void checkboxSelectAllODPairs_Click(object sender, RoutedEventArgs e)
        {
            #region Class selection

            ChangeSelectAllCheckBoxIsChecked(this.checkboxSelectAllODPairs);
            var isChecked = this.checkboxSelectAllODPairs.IsChecked == true;
            foreach (var item in ListOfODDicts)
            {
                foreach (var O in item.Keys)
                {
                    item[O] = isChecked;
                }
            }
            SetZoneODPairsCheckboxes();
            DialogEdited = true;

            #endregion
        }

        /// <summary>
        /// Handles clicks bubbling up from the list box, and only a group header checkbox is acted
        /// on. Its DataContext is the CollectionViewGroup, whose Items are that origin's pairs.
        /// </summary>
        private void lbZoneODPairs_Click(object sender, RoutedEventArgs e)
        {
            switch (e.OriginalSource)
            {
                case CheckBox s when s.Name == "groupCheckBox":
                    ChangeSelectAllCheckBoxIsChecked(s);
                    var parentGroup = s.DataContext as CollectionViewGroup;
                    var isChecked = false;
                    // If the CheckBox clicked is the one at the group row (the CheckBox at the Expander Header)
                    if(s.IsChecked == true)
                    {
                        isChecked = true;
                    }
                    // Sets all the items in the group as selected or deselected
                    foreach (var item in parentGroup.Items) 
                    {
                        var z = (OutputAssignOD)item;
                        foreach (var c in ListOfODDicts)
                        {
                            // The indexer setter also adds the pair to any dictionary that does
                            // not yet contain it.
                            c[z] = isChecked;
                        }
                    }
                    // Sets all the CheckBoxes to the same IsChecked state as well as the CheckBox Headers
                    SetZoneODPairsCheckboxes();
                    RefreshGroupZoneODPairsSelection(s);
                    // After the checkboxes are synced, the overall select-all box is recomputed so
                    // it reflects the group change.
                    RefreshAllZoneODPairsCheckBoxSelection();

                    DialogEdited = true;
                    break;
            }
        }

        /// <summary>
        /// Pair checkboxes are gathered from the generated container of each list box item. For
        /// this reason the method is queued at Loaded priority after the pair lists are rebuilt.
        /// </summary>
        private void SetZoneODPairsCheckboxes()
        {
			//ZoneODPair CheckBoxes of every ListBoxItem
            var lbControls = new List<CheckBox>();
            foreach (var zoneODPairGroup in this.lbZoneODPairs.Items)
            {
                var zoneODPairCheckboxes = ((ListBoxItem)this.lbZoneODPairs.ItemContainerGenerator.ContainerFromItem(zoneODPairGroup))
                    .FindChildren<CheckBox>(10, 0)
                    .Where(c => c.Name == "ZoneODPairCheckbox")
                    .ToList();
                lbControls.AddRange(zoneODPairCheckboxes);
            }

            //ZoneODPair CheckBoxes
            foreach (var odPair in ZoneODPairs)
            {
                // The checkbox whose DataContext is this exact pair instance is used. Its state
                // comes from the first dictionary that contains the pair.
                var odPairCheckbox = lbControls.FirstOrDefault(m => m.DataContext == odPair);
                if (odPairCheckbox != null)
                {
                    foreach (var dic in ListOfODDicts)
                    {
                        if (dic.ContainsKey(odPair))
                        {
                            if (dic[odPair] == true)
                            {
                                odPairCheckbox.IsChecked = true;
                            }
                            else
                            {
                                odPairCheckbox.IsChecked = false;
                            }
                            break;
                        }
                    }
                }
                // Runs for each pair so every group header is recomputed. A null checkbox matches
                // no case in the switch and is ignored.
                RefreshGroupZoneODPairsSelection(odPairCheckbox);
            }
        }
        #endregion
        #endregion
    }
}
