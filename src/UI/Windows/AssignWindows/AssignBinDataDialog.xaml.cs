using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.ObjectModel;

using CommunityToolkit.Mvvm.Input;
using System.Linq;
using AlroVex.SI.UI.Extension;
using System.Windows.Interop;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignBinDataDialog : MasterVolumeStoreBasedDialog
    {
        private bool isZoneAddedToLinkedSchemes = false;
        private List<AssignZone> assignZonesAddedToLinkedSchemes = new List<AssignZone>();

        private List<AssignZone> _initialAssignZones = new List<AssignZone>();
        private List<AssignVolumeSet> _initialAssignVolumeSets = new List<AssignVolumeSet>();

        private const int GWL_STYLE = -16;
        private const int WS_MINIMIZEBOX = 0x20000;

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);
        //************************************************************************************************
        /// <summary>
        /// Stores the new Zone Command.
        /// </summary>
        private RelayCommand _newZoneCommand;

        /// <summary>
        /// Gets or sets the new Zone command.
        /// </summary>
        /// <value>The new Zone command.</value>
        public RelayCommand NewZoneCommand { get { return _newZoneCommand; } private set { _newZoneCommand = value; } }

        /// <summary>
        /// Creates a new Zone.
        /// </summary>
        /// <remarks>
        /// Gives the new Zone a unique ID before
        /// adding it to the current set of Zones
        /// </remarks>
        private void NewZoneExecuted()
        {
            AssignZone Zone = AssignVolumeBin.AddNewZoneWithIDOption(enumSIIDSuffixOptions.ParentheticalIncrement);
            // The validation list is static and shared by every ValidatedIDBox. The new ID has to
            // be registered here or a duplicate of it could pass validation.
            ValidatedIDBox.ZoneIDsCollection.Add(Zone.ID);
            // A new zone is tracked only when the bin has linked schemes. That tracking list is
            // the only set of zones that may be deleted while schemes are linked.
            if (AssignVolumeBin.LinkedAssignSchemes.Any())
            {
                assignZonesAddedToLinkedSchemes.Add(Zone);
                isZoneAddedToLinkedSchemes = true;
            }
            NotifyCanExecuteChangedForZoneCommands();
            DialogEdited = true;
        }

        /// <summary>
        /// Checks whether a new Zone can be added.
        /// </summary>
        /// <returns>True if OK.</returns>
        private bool NewZoneCanExecute()
        {
            // Zone count is capped at 50, so New is disabled once the bin holds 50 zones.
            return AssignVolumeBin == null ? false : AssignVolumeBin.ZonesCount < 50;
        }
        //***********************************************************************************
        /// <summary>
        /// Stores the clone Zone command.
        /// </summary>
        private RelayCommand _cloneZoneCommand;

        /// <summary>
        /// Gets or sets the clone zone command.
        /// </summary>
        /// <value>The clone Zone command.</value>
        public RelayCommand CloneZoneCommand { get { return _cloneZoneCommand; } private set { _cloneZoneCommand = value; } }

        /// <summary>
        /// Clones an existing Zone.
        /// </summary>
        /// <remarks>
        /// As for the <see cref="NewZoneExecuted()"/> method,
        /// ensures the copied Zone has a unique name by setting
        /// an appropriate suffix.
        /// </remarks>
        private void CloneZoneExecuted()
        {
            AssignZone copiedZone = null;
            foreach (object selectedItem in listbox_Zones.SelectedItems)
            {
                AssignZone item = selectedItem as AssignZone;
                // copiedZone is reset on every pass, so an item that is not an AssignZone adds a
                // fresh blank zone to the tracking list rather than the previous clone.
                copiedZone = new AssignZone();
                if (item != null)
                {
                    copiedZone = AssignVolumeBin.CloneZone(item, enumSINamingSuffixOptions.ParentheticalIncrement, (enumSIIDSuffixOptions)UserSettingsManager.UserOptions.ID_suffix_option, enumSINewItemPlacementOptions.Last, UserSettingsManager.UserOptions.ID_separator_option);
                    // The clone's ID is registered for the same reason as in NewZoneExecuted.
                    ValidatedIDBox.ZoneIDsCollection.Add(copiedZone.ID);
                }
                // Zones cloned while schemes are linked are tracked so that DeleteZoneCanExecute
                // can tell them apart from zones that already existed.
                if (AssignVolumeBin.LinkedAssignSchemes.Any())
                {
                    assignZonesAddedToLinkedSchemes.Add(copiedZone);
                    isZoneAddedToLinkedSchemes = true;
                }
            }
            NotifyCanExecuteChangedForZoneCommands();
            DialogEdited = true;
        }
        /// <summary>
        /// Checks whether the selected Zones can be cloned.
        /// </summary>
        /// <returns>True if OK.</returns>
        private bool CloneZoneCanExecute()
        {
            // The count after cloning may not exceed 50. With 48 zones, two selected zones can be
            // cloned but three cannot.
            return AssignVolumeBin !=null && listbox_Zones.SelectedItems != null && listbox_Zones.SelectedItems.Count != 0 
                && (AssignVolumeBin.ZonesCount + listbox_Zones.SelectedItems.Count <= 50);
        }
        //*******************************************************************************************

        /// <summary>
        /// Stores the delete Zone command.
        /// </summary>
        private RelayCommand _deleteZoneCommand;

        /// <summary>
        /// Gets or sets the delete Zone command.
        /// </summary>
        /// <value>The delete Zone command.</value>
        public RelayCommand DeleteZoneCommand { get { return _deleteZoneCommand; } private set { _deleteZoneCommand = value; } }

        /// <summary>
        /// Deletes the currently selected Zones.
        /// </summary>
        private void DeleteZoneExecuted()
        {
            // The selection is copied to a list first because DeleteZones changes the bound
            // collection, and that changes SelectedItems while it is being read.
            List<AssignZone> itemsToBeDeleted = (from z in listbox_Zones.SelectedItems.OfType<AssignZone>()
                                                 select z).ToList();
            foreach (var temp in itemsToBeDeleted)
            {
                // Each ID is removed from the shared validation list before the zones are deleted,
                // so the ID box stops treating those IDs as taken.
                ValidatedIDBox.ZoneIDsCollection.Remove(temp.ID);
            }
            AssignVolumeBin.DeleteZones(itemsToBeDeleted);
            if (AssignVolumeBin.LinkedAssignSchemes.Any())
            {
                // The tracking list is cleared only when every deleted zone was one added in this
                // session. Deleting any pre-existing zone leaves the list and the flag unchanged.
                if (itemsToBeDeleted.All(z => assignZonesAddedToLinkedSchemes.Contains(z)))
                {
                    assignZonesAddedToLinkedSchemes.Clear();
                    isZoneAddedToLinkedSchemes = false;
                }
            }
            NotifyCanExecuteChangedForZoneCommands();
            DialogEdited = true;
        }

        /// <summary>
        /// Checks whether command can be executed.
        /// </summary>
        /// <returns>True if OK.</returns>
        /// <remarks>
        /// The command can be executed only if the selections do not represent all
        /// available Zones.
        /// </remarks>
        private bool DeleteZoneCanExecute()
        {
            if (AssignVolumeBin == null) return false;
            if (listbox_Zones.SelectedItems == null) return false;
            if (listbox_Zones.SelectedItems.Count == 0)
                return false;
            // At least one zone must remain after deletion. With 4 zones, selecting 4 is refused
            // and selecting 3 is allowed.
            if (AssignVolumeBin.ZonesCount - listbox_Zones.SelectedItems.Count < 1) { return false; }
            if (AssignVolumeBin.LinkedAssignSchemes.Any())
            {
                var itemsToBeDeleted = (from z in listbox_Zones.SelectedItems.Cast<AssignZone>()
                                        where (z != null)
                                        select z).ToList();
                if (itemsToBeDeleted.Count <= 0)
                    return false;
                if (!itemsToBeDeleted.All(z => assignZonesAddedToLinkedSchemes.Contains(z)))
                {
                    return false;
                }
                // With linked schemes, deletion is allowed only when the selection is exactly the
                // set of zones added in this session, so zones that linked schemes already know
                // about are never removed here. Example: three zones added and all three selected
                // gives true; two of the three selected gives false.
                return itemsToBeDeleted.Count == assignZonesAddedToLinkedSchemes.Count;
            }
            return true;
        }
        //**************************************************************************************
        /// <summary>
        /// Stores the Move Zone Up Command.
        /// </summary>
        private RelayCommand _moveZoneUpCommand;

        /// <summary>
        /// Gets or sets the MoveZoneUp Command.
        /// </summary>
        /// <value>The MoveZoneUp command.</value>
        public RelayCommand MoveZoneUpCommand { get { return _moveZoneUpCommand; } private set { _moveZoneUpCommand = value; } }

        /// <summary>
        /// Moves selected Zones one position upwards.
        /// </summary>
        private void MoveZoneUpExecuted()
        {
            // Each selected zone moves one step in selection order. CanExecute has already ruled
            // out any zone at position 0.
            foreach (AssignZone zone in listbox_Zones.SelectedItems.OfType<AssignZone>())
                AssignVolumeBin.MoveZoneUp(zone);
            DialogEdited = true;
        }

        /// <summary>
        /// Checks whether command can be executed.
        /// </summary>
        /// <returns>True if OK.</returns>
        /// <remarks>
        /// The command can be executed only if no selected Zone is the first in
        /// the list of Zones.
        /// </remarks>
        private bool MoveZoneUpCanExecute()
        {
            if (AssignVolumeBin == null) return false;
            if (listbox_Zones.SelectedItems == null) return false;
            if (listbox_Zones.SelectedItems.Count == 0)
                return false;
            // Null entries are filtered out before the check. If nothing is left after filtering,
            // All returns true.
            return (from zone in listbox_Zones.SelectedItems.Cast<AssignZone>()
                    where (zone != null)
                    select zone).All(zone => (zone.Position > 0));
        }
        //***********************************************************************************
        /// <summary>
        /// Stores the MoveZoneDown Command.
        /// </summary>
        private RelayCommand _moveZoneDownCommand;

        /// <summary>
        /// Gets or sets the MoveZoneDown command.
        /// </summary>
        /// <value>The MoveZoneDown command.</value>
        public RelayCommand MoveZoneDownCommand { get { return _moveZoneDownCommand; } private set { _moveZoneDownCommand = value; } }

        /// <summary>
        /// Moves the selected Zone one position downwards.
        /// </summary>
        private void MoveZoneDownExecuted()
        {
            foreach (AssignZone zone in listbox_Zones.SelectedItems.OfType<AssignZone>().OrderByDescending(z => z.Position).ToList())
                AssignVolumeBin.MoveZoneDown(zone);
            DialogEdited = true;
        }

        /// <summary>
        /// Checks whether command can be executed.
        /// </summary>
        /// <returns>True if OK.</returns>
        /// <remarks>
        /// The command can be executed only if no selected Zone is the last in the
        /// list of Zones.
        /// </remarks>
        private bool MoveZoneDownCanExecute()
        {
            if (AssignVolumeBin == null) return false;
            if (listbox_Zones.SelectedItems == null) return false;
            if (listbox_Zones.SelectedItems.Count == 0)
                return false;
            // The last valid position is count minus one. With 5 zones it is 4, so a selected zone
            // at position 4 disables Down.
            int maxPosition = AssignVolumeBin.SortedZones.Count() - 1;
            return (from zone in listbox_Zones.SelectedItems.Cast<AssignZone>()
                    where (zone != null)
                    select zone).All(zone => (zone.Position < maxPosition));
        }
        //***********************************************************************************
        /// <summary>
        /// Gets the sorted networks.
        /// </summary>
        /// <value>The sorted networks.</value>
        public ObservableCollection<Network> SortedAssignNetworks
        {
            get { return (ObservableCollection<Network>)GetValue(SortedAssignNetworksProperty); }
            set { SetValue(SortedAssignNetworksProperty, value); }
        }

        /// <summary>
        /// Dependency Property for the <see cref="SortedAssignNetworksProperty "/> property.
        /// </summary>        
        public static DependencyProperty SortedAssignNetworksProperty = DependencyProperty.Register("SortedAssignNetworks",
                                                                                                         typeof(ObservableCollection<Network>),
                                                                                                         typeof(AssignBinDataDialog),
                                                                                                         new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets the sorted movement classes1.
        /// </summary>
        /// <value>The sorted movement classes1.</value>
        public ObservableCollection<AssignVolumeMC> SortedMovementClasses1
        {
            get { return (ObservableCollection<AssignVolumeMC>)@GetValue(SortedMovementClasses1Property); }
            set { @SetValue(SortedMovementClasses1Property, value); }
        }

        /// <summary>
        /// Dependency Property for the <see cref="SortedMovementClasses1Property "/> property.
        /// </summary>        
        public static DependencyProperty SortedMovementClasses1Property = DependencyProperty.Register("SortedMovementClasses1",
        																								 typeof(ObservableCollection<AssignVolumeMC>),
        																								 typeof(AssignBinDataDialog),
        																								 new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Gets the sorted movement classes2.
        /// </summary>
        /// <value>The sorted movement classes2.</value>
        public ObservableCollection<AssignVolumeMC> SortedMovementClasses2
        {
            get { return (ObservableCollection<AssignVolumeMC>)@GetValue(SortedMovementClasses2Property); }
            set { @SetValue(SortedMovementClasses2Property, value); }
        }

        /// <summary>
        /// Dependency Property for the <see cref="SortedMovementClasses2Property "/> property.
        /// </summary>        
        public static DependencyProperty SortedMovementClasses2Property = DependencyProperty.Register("SortedMovementClasses2",
        																								 typeof(ObservableCollection<AssignVolumeMC>),
        																								 typeof(AssignBinDataDialog),
        																								 new FrameworkPropertyMetadata(null));
        //******************************************************************************************

        public AssignBinDataDialog()
        {
            // Commands must exist before InitializeComponent because the XAML binds buttons to
            // them. Binding to a null command would leave those buttons without behaviour.
            InitialiseCommands();

            // Required to initialise variables
            InitializeComponent();
            WindowState = WindowState.Normal;
        }
        /// <summary>
        /// Initialises the commands.
        /// </summary>
        private void InitialiseCommands()
        {

            NewZoneCommand = new RelayCommand(NewZoneExecuted, NewZoneCanExecute);
            CloneZoneCommand = new RelayCommand(CloneZoneExecuted, CloneZoneCanExecute);
            DeleteZoneCommand = new RelayCommand(DeleteZoneExecuted, DeleteZoneCanExecute);
            MoveZoneUpCommand = new RelayCommand(MoveZoneUpExecuted, MoveZoneUpCanExecute);
            MoveZoneDownCommand = new RelayCommand(MoveZoneDownExecuted, MoveZoneDownCanExecute);
        }

        protected override void ProjectPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.ProjectPropertyChanged(args);
        }

        /// <summary>
        /// Reacts to the assignVolumeBin being changed.
        /// Stores the initial lists and, when a bin is first set, fills the
        /// network and movement class collections.
        /// </summary>
        /// <param name="args">event arguments</param>
        protected override void AssignVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            AssignVolumeBin _old = args.OldValue as AssignVolumeBin;
            AssignVolumeBin _new = args.NewValue as AssignVolumeBin;

            if (_new != null)
            {
                // A snapshot of the sets and zones is taken each time a bin is assigned, and
                // DoRejectChanges restores from it.
                InitialiseInitialLists();
            }
            // The movement class lists are built only on the first assignment. A later change from
            // one bin to another keeps the lists from the first bin.
            if (_old == null && _new != null)
            {
                SortedAssignNetworks = new ObservableCollection<Network>(AssignVolumeBin.SortedLinkedAssignSchemes.Select(s => s.Network));

                // Non-user classes go to the first list and user classes to the second, each
                // ordered by MCClass.
                var v2 = AssignVolumeBin.CurrentVersionVolumeMCs.Where(v => !v.IsUserClass).OrderBy(v => v.MCClass).ToList();
                List<AssignVolumeMC> v1 = AssignVolumeBin.CurrentVersionVolumeMCs.Where(v => v.IsUserClass).OrderBy(v => v.MCClass).ToList();
                SortedMovementClasses1 = new ObservableCollection<AssignVolumeMC>();
                SortedMovementClasses2 = new ObservableCollection<AssignVolumeMC>();
                foreach (var v in v2)
                {
                    SortedMovementClasses1.Add(v);
                }
                foreach (var v in v1)
                {
                    SortedMovementClasses2.Add(v);
                }
                // The included status is recorded in SortedVolumeMCs order.
                // UpdateMovementClassesStatus compares against it by index, so both must use the
                // same order.
                foreach (var mc in AssignVolumeBin.SortedVolumeMCs)
                {
                    originalMCClassesStatus.Add(mc.IsIncluded);
                }
            }
            NotifyCanExecuteChangedForZoneCommands();
            base.AssignVolumeBinPropertyChanged(args);
        }

        /// <summary>
        /// Stores the values of individual lists.
        /// </summary>
        private void InitialiseInitialLists()
        {
            _initialAssignVolumeSets.Clear();
            _initialAssignZones.Clear();

            // The snapshot holds the same object references, not copies. A change made to a zone's
            // own properties is therefore not undone by Cancel.
            foreach (var set in AssignVolumeBin.VolumeSets.ToList())
            {
                _initialAssignVolumeSets.Add(set);
            }

            foreach (var z in AssignVolumeBin.Zones.ToList())
            {
                _initialAssignZones.Add(z);
            }
        }

        /// <summary>
        /// Removes the minimize button, refreshes the movement class lists and fills the
        /// ID collections used for validation with the IDs of the volume sets and Zones.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            #region Remove Minimize Button
            // Get this window's handle
            IntPtr hwnd = new WindowInteropHelper(this).Handle;
            // change the style and remove the minimize button
            long style = GetWindowLong(hwnd, GWL_STYLE);
            // The style is read and written back with only the minimize bit cleared, so the other
            // window style bits are kept.
            SetWindowLong(hwnd, GWL_STYLE, (int)(style & ~WS_MINIMIZEBOX));
            IsQuickInputEnabled = false;
            // From this point the checkbox handlers react. Before it, Checked events raised while
            // the templates first bind are ignored.
            isJustOpened = false;
            #endregion
            // The lists are refreshed after isJustOpened is cleared.
            selectableMovClassListBox1.Refresh();
            selectableMovClassListBox2.Refresh();

            // Both validation lists are static, so they are cleared here to drop IDs left over
            // from any dialog opened earlier.
            if (ValidatedIDBox.AssignODVolumesCollection == null) ValidatedIDBox.AssignODVolumesCollection = new List<string>();
            else ValidatedIDBox.AssignODVolumesCollection.Clear();
            if (ValidatedIDBox.ZoneIDsCollection == null) ValidatedIDBox.ZoneIDsCollection = new List<string>();
            else ValidatedIDBox.ZoneIDsCollection.Clear();
            ValidatedIDBox.ClearPreviousText();
            if (AssignVolumeBin!=null)
            {
                if (AssignVolumeBin.SortedVolumeSets.Count() != 0)
                {
                    foreach (AssignVolumeSet set in AssignVolumeBin.SortedVolumeSets)
                    {
                        ValidatedIDBox.AssignODVolumesCollection.Add(set.ID);
                    }
                }
            }
            if (AssignVolumeBin != null && AssignVolumeBin.SortedZones != null)
            {
                if (AssignVolumeBin.SortedZones.Count() != 0)
                {
                    foreach (AssignZone zone in AssignVolumeBin.SortedZones)
                    {
                        ValidatedIDBox.ZoneIDsCollection.Add(zone.ID);
                    }
                }
            }
        }

        /// <summary>
        /// Generates new unique IDs without the list of specified IDs.
        /// </summary>
        private void UniqueIDButton_Click(object sender, RoutedEventArgs e)
        {
            // Duplicate IDs are computed across the whole project before the dialog is shown,
            // because that dialog lists them.
            AssignVolumeBin.VolumeBinFolder.Project.GenerateUniqueIDs(true);

            ChangeDuplicateIDsDialog changeDialog = new ChangeDuplicateIDsDialog(AssignVolumeBin.VolumeBinFolder.Project);
            changeDialog.Title = "Unique IDs";
            changeDialog.IconVisibility = Visibility.Collapsed;
            changeDialog.ShowDialog();

            if (changeDialog.ButtonClicked == Controls.GeneralPurposeModelDialog.DlgResults.YES)
            {
                // Renaming happens only when Update All is chosen. Closing the dialog any other
                // way leaves the IDs unchanged.
                AssignVolumeBin.VolumeBinFolder.Project.ChangeUniqueIDs(changeDialog.AllIDs);
            }

            textBlockBinIDNote.GetBindingExpression(VisibilityProperty).UpdateTarget();
        }
        /// <summary>
        /// Main Method for state-of-play movement class selection/unselection, after loading Project window, 
        /// calcualtte the checkboxIncluded_Checked will trigger.
        /// </summary>
        bool isJustOpened = true;
        private void checkboxIncluded_Checked(object sender, RoutedEventArgs e)
        {
           
            if (isJustOpened)
                return;
            UpdateMovementClassesStatus();
        }
        private void checkboxIncluded_Unchecked(object sender, RoutedEventArgs e)
        {

            if (isJustOpened)
                return;
            UpdateMovementClassesStatus();
        }

        /// <summary>
        /// Notifies changes for commands.
        /// </summary>
        private void NotifyCanExecuteChangedForZoneCommands()
        {
            NewZoneCommand.NotifyCanExecuteChanged();
            CloneZoneCommand.NotifyCanExecuteChanged();
            DeleteZoneCommand.NotifyCanExecuteChanged();
            MoveZoneUpCommand.NotifyCanExecuteChanged();
            MoveZoneDownCommand.NotifyCanExecuteChanged();
        }

        /// <summary>
        /// Checks if all changes are valid.
        /// </summary>
        /// <returns>True if OK.</returns>
        protected override bool DoValidateChanges()
        {
            // Only an exactly empty ID is rejected. An ID made of spaces passes.
            if (AssignVolumeBin.ID != "")
                return true;

            ShowErrorMessage("Blank Assign Bin ID is not allowed.");
            return false;
        }

        /// <summary>
        /// Rejects changes and sets the original values of VolumeSets. 
        /// This method is called when the Cancel option of the dialog
        /// is selected.
        /// </summary>
        protected override void DoRejectChanges()
        {
            if (AssignVolumeBin != null)
            {
                // Sets added during the session are deleted first. The list is then rebuilt from
                // the snapshot, in its original order.
                AssignVolumeBin.DeleteVolumeSets(AssignVolumeBin.VolumeSets.ToList().
                    Except(_initialAssignVolumeSets.ToList()).ToList());

                // Back-references are cleared before the list is emptied, so no set removed here
                // still points at this bin.
                foreach (AssignVolumeSet set in AssignVolumeBin.VolumeSets)
                    set.VolumeBin = null;

                AssignVolumeBin.VolumeSets.Clear();
                AssignVolumeBin.VolumeSets.TrimExcess();
                AssignVolumeBin.AddVolumeSets(_initialAssignVolumeSets);

                // Only the zones added in the dialog are deleted, and only the snapshot zones
                // deleted in it are added again (with what their delete took out); the edit
                // session's cancel then puts back the zones' order.
                AssignVolumeBin.DeleteZones(AssignVolumeBin.Zones.Except(_initialAssignZones).ToList());
                AssignVolumeBin.AddZones(_initialAssignZones.Except(AssignVolumeBin.Zones).ToList());
            }

            // The bin's own lists are restored before the base class rejects any remaining
            // changes.
            base.DoRejectChanges();
        }

        /// <summary>
        /// Accepts any changes and stores the current lists as the initial ones.
        /// </summary>
        /// <remarks>
        /// This method is required in case user changes some properties and clicks
        /// on Cancel button (therefore setting the edited flag to true)
        /// and then chooses NOT to cancel any changes.
        /// </remarks>
        protected override void DoAcceptChanges()
        {
            
            if (AssignVolumeBin != null)
            {
                // The trip matrix zones are brought in line with the zone list before the changes
                // are accepted.
                AssignVolumeBin.UpdateTripMatrixZones();
            }
            // When the only edits leave the scheme movement classes unchanged, the edit is
            // downgraded to a minor one.
            if (this.DialogEdited && !isSchemeMovementClassesModified)
            {
                base.DialogEdited = false;
                base.DialogEdited_Minor = true;
            }

            base.DoAcceptChanges();

            if (AssignVolumeBin != null)
            {
                bool? showDialog = base.DialogResult;
                // If the dialog is still open after accepting, the snapshot is taken again so that
                // a later Cancel returns to this accepted state.
                if (showDialog != true)
                {
                    InitialiseInitialLists();
                }
            }
        }

        /// <summary>
        /// Shows error messages
        /// </summary>
        /// <param name="msg">error message</param>
        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(this, msg, TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        /// <summary>
        /// Shows warning messages
        /// </summary>
        /// <param name="msg">warning message</param>
        /// <returns>True if the user confirms.</returns>
        private bool showWarningMessage(string msg)
        {
            return MessageBox.Show(msg, TryFindResource("msgboxtextWarningCaption") as string,
                                    MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.OK;
        }

        /// <summary>
        /// Methods to update class assignment status for movement classes.
        /// </summary>
        private bool isSchemeMovementClassesModified = false;
        List<bool> originalMCClassesStatus = new List<bool>();

        /// <summary>
        /// Checks whether the inclusion of movement classes differs from the
        /// status stored when the assign bin was set.
        /// </summary>
        private void UpdateMovementClassesStatus()
        {            
            int j = 0;
            bool _isSchemeMovementClassesModified = false;
            if (AssignVolumeBin == null) { return;}
            // Without linked schemes the flag is never recomputed, so it keeps whatever value it
            // already had.
            if (!AssignVolumeBin.LinkedAssignSchemes.Any()) { return; }
            foreach (var item in AssignVolumeBin.SortedVolumeMCs)
            {              
                if (originalMCClassesStatus[j] != item.IsIncluded)
                {
                    isSchemeMovementClassesModified = true;
                    _isSchemeMovementClassesModified = true;
                    break;
                }
                j++;
            }
            // The flag is cleared when no difference is found, so toggling a class back to its
            // original state counts as unmodified.
            if (!_isSchemeMovementClassesModified)
            {
                isSchemeMovementClassesModified = false;
            }
        }
        private void toggleButtonSelectZones_Click(object sender, RoutedEventArgs e)
        {
            // When nothing is selected or only some zones are, every zone is selected. Only a full
            // selection is cleared.
            if(listbox_Zones.SelectedItems.Count == 0)
            {
                listbox_Zones.SelectAll();
                return;
            }
            if (listbox_Zones.SelectedItems.Count != listbox_Zones.Items.Count)
            {
                listbox_Zones.SelectAll();
                return;
            }
            listbox_Zones.UnselectAll();
        }

        private void IncludeXbox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            //This code is here to force binding validation on basic
            //mouse down
            base.OnPreviewMouseDown(e);
            // Before a checkbox click changes the selection, every zone ID box is validated. If
            // any one fails, the click is swallowed and the selection stays as it was.
            foreach (ValidatedIDBox zoneIDBox in listbox_Zones.FindChildren<ValidatedIDBox>(10, 0))
            {
                BindingExpression be = zoneIDBox?.GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    if (!be.ValidateWithoutUpdate())
                    {
                        e.Handled = true;
                        return;
                    }
                }
            }
            e.Handled = false;
        }

        private void listbox_Zones_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Every zone command depends on the selection, so all of them are re-queried whenever
            // it changes.
            NotifyCanExecuteChangedForZoneCommands();
        }
    }
}
