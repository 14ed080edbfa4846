/*
 * Edits one site volume bin in a dialog, covering its ID, leg geometries, movement definitions and
 * movement classes, while an in-memory Site built from the bin mirrors it for the movements slide
 * panel. When a bin is first assigned, the dialog snapshots the bin's linked sites and scenarios
 * and builds that Site; it is rebuilt, not edited, whenever geometry, movement existence or copied
 * setup data changes. Geometry changes arrive through the leg menu, where Unchecked records the
 * old value and Click validates and may restore it, or through the geometry combo box, where
 * SourceUpdated arms a flag that SelectionChanged consumes. Both paths then run UpdateBinMovements
 * and re-sync the two leg selectors. Saving is gated by DoValidateChanges, and the quick-input
 * button pushes the value behind the last focused movement-class control to other bins.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels.Site;
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Interop;

namespace AlroVex.SI.UI.Windows.SiteVolumeStoreWindows
{
    /// <summary>
    /// Interaction logic for SiteVolumeBinDataDialog.xaml
    /// </summary>
    public partial class SiteVolumeBinDataDialog : MasterVolumeStoreBasedDialog
    {
        /// <summary>
        /// Win32 window-long accessors from user32, used only by dialog_Loaded to change one bit of
        /// the window's value at index -16.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hwnd, int index, int value);

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hwnd, int index);

        /// <summary>
        /// Holds the in-memory Site used for previews; the setter is private and
        /// InitialiseInternalSite is its only writer, so each rebuild swaps in a new object.
        /// </summary>
        public static readonly DependencyProperty SiteInternalProperty = DependencyProperty.Register("SiteInternal", typeof(Site), typeof(SiteVolumeBinDataDialog), new UIPropertyMetadata(null));

        public Site SiteInternal
        {
            get { return (Site)this.GetValue(SiteInternalProperty); }
            private set { this.SetValue(SiteInternalProperty, value); }
        }

        /// <summary>
        /// Filled only when a bin is first assigned, as new collections copied from the bin's
        /// sorted lists, so later changes to the bin's links don't show here on their own.
        /// </summary>
        public static DependencyProperty SortedSitesProperty = DependencyProperty.Register("SortedSites", typeof(ObservableCollection<Site>), typeof(SiteVolumeBinDataDialog), null);

        public ObservableCollection<Site> SortedSites
        {
            get { return (ObservableCollection<Site>)this.GetValue(SortedSitesProperty); }
            set { this.SetValue(SortedSitesProperty, value); }
        }

        public static DependencyProperty SortedSiteScenariosProperty = DependencyProperty.Register("SortedSiteScenarios", typeof(ObservableCollection<SiteScenario>), typeof(SiteVolumeBinDataDialog), null);

        public ObservableCollection<SiteScenario> SortedSiteScenarios
        {
            get { return (ObservableCollection<SiteScenario>)this.GetValue(SortedSiteScenariosProperty); }
            set { this.SetValue(SortedSiteScenariosProperty, value); }
        }

        /// <summary>
        /// Leg geometry value read from the Tag of the leg menu item being unchecked;
        /// selectorLegItem_Click writes it back when a change fails validation, and -1 means
        /// nothing has been recorded.
        /// </summary>
        private int previous_leg_geometry;

        /// <summary>
        /// Sets up and initialises the dialog.
        /// </summary>
        public SiteVolumeBinDataDialog()
        {
            // Set before InitializeComponent so that any handler running during setup sees the -1
            // "nothing recorded" value.
            previous_leg_geometry = -1;
            InitializeComponent();

            this.WindowState = WindowState.Normal;
        }

        protected override void SiteVolumeBinPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            var oldBin = args.OldValue as SiteVolumeBin;
            var newBin = args.NewValue as SiteVolumeBin;

            // Acts only on the null-to-bin transition, so swapping one bin for another does not
            // rebuild the lists or the internal Site here.
            if (oldBin is null && newBin != null)
            {
                SortedSites = new ObservableCollection<Site>(SiteVolumeBin.SortedLinkedSites);
                SortedSiteScenarios = new ObservableCollection<SiteScenario>(SiteVolumeBin.SortedLinkedSiteScenarios);
                InitialiseInternalSite();
            }

            // The base call runs after the local setup, so SiteInternal and both sorted lists
            // already exist by then.
            base.SiteVolumeBinPropertyChanged(args);
        }

        private void InitialiseInternalSite() // This isn't the loaded Site - it is a copy in memory which may or may not be saved
        {
            // Builds a new Site from the model chosen by the user's model signature and from the
            // current bin; each call drops the previous SiteInternal.
            var internalSite = new Site(enumSIIntersectionTypes.Null, SIResourceManager.GetModel(UserSettingsManager.UserOptions.Model_signature), SiteVolumeBin, true);

            internalSite.Driveonleft = SiteVolumeBin.DriveOnLeft;
            internalSite.Units = SiteVolumeBin.Units;
            // The movement class is set to All rather than copied from the bin.
            internalSite.CurrentMC = Movement_class.All;
            internalSite.Volume_data_method = SiteVolumeBin.VolumeDataMethod;

            SiteInternal = internalSite;
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Reads the window value at index -16 from the native handle, which exists once the
            // window has loaded.
            long style = GetWindowLong(new WindowInteropHelper(this).Handle, -16);

            // Writes that value back with the 0x20000 bit cleared and all other bits kept; the
            // long result is narrowed to int for the call.
            SetWindowLong(new WindowInteropHelper(this).Handle, -16, (int)(style & ~0x20000));

            // Quick input starts disabled; QuickInputButton_GotFocus enables it only when a target
            // control sits on the same tab.
            this.IsQuickInputEnabled = false;
        }

        protected override bool DoValidateChanges()
        {
            // Checks run in order: blank ID, then missing movements, then the base checks, and the
            // first failure stops validation with its own message.
            if (this.SiteVolumeBin.ID == "")
            {
                ShowErrorMessage("Blank Site Volume Bin ID is not allowed.");

                return false;
            }

            if (!MovementsExistCheck()) return false;

            return base.DoValidateChanges();
        }

        private bool MovementsExistCheck()
        {
            // Stops at the first leg that traffic can enter (two-way or one-way approach) but that
            // has no visible vehicle movements, and brings the movement definitions tab forward so
            // the user lands on the problem.
            foreach (SiteVolumeLeg leg in SiteVolumeBin.SortedVolumeLegs)
            {
                if ((leg.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || leg.LegGeometry == (int)enumEditLegGeometry.EditOneWayApproachLeg) && leg.SortedVisibleVolVehODs.IsNullOrEmpty())
                {
                    tabitemMovementDefs.Focus();
                    MessageBox.Show(string.Format((Application.Current.TryFindResource("dialogtextMovementDefinitionsNoMovsVolumeBinMessage") as string), leg.OrientationName), string.Format((Application.Current.TryFindResource("dialogtextNoMovDefsVolumeBinError") as string), SiteVolumeBin.Name), MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
                }
            }

            return true;
        }

        protected override void DoAcceptChanges()
        {
            base.DoAcceptChanges();
        }

        private void UpdateBinMovements(SiteVolumeLeg leg)
        {
            // Walks every possible vehicle movement of every leg but changes only those whose
            // origin or destination is the given leg; pedestrian movements below are reset on all
            // legs.
            foreach (SiteVolumeLeg l1 in SiteVolumeBin.VolumeLegs)
            {
                foreach (SiteVolumeMovVehOD mov in l1.SortedPossibleVolVehODs)
                {
                    // The destination leg is found by matching its Orientation to the movement's
                    // Destination.
                    var l2 = SiteVolumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == mov.Destination);
                    if (l1 == leg || l2 == leg)
                    {
                        // An origin with no leg or with exit-only traffic can't start a movement,
                        // so the movement is switched off whatever the destination is.
                        if (l1.LegGeometry == (int)enumEditLegGeometry.EditNoLeg || l1.LegGeometry == (int)enumEditLegGeometry.EditOneWayExitLeg)
                        {
                            mov.Exists = false;
                            continue;
                        }

                        // A destination with no leg or with approach-only traffic can't receive a
                        // movement.
                        if (l2.LegGeometry == (int)enumEditLegGeometry.EditNoLeg || l2.LegGeometry == (int)enumEditLegGeometry.EditOneWayApproachLeg)
                        {
                            mov.Exists = false;
                            continue;
                        }

                        // Turns a movement on only when its origin accepts entering traffic, its
                        // destination accepts leaving traffic and the two legs differ. For
                        // example, two-way to one-way exit gives Exists true, while a movement
                        // from a leg back to itself keeps whatever value it had.
                        if ((l1.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || l1.LegGeometry == (int)enumEditLegGeometry.EditOneWayApproachLeg) &&
                            (l2.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || l2.LegGeometry == (int)enumEditLegGeometry.EditOneWayExitLeg) &&
                            l1 != l2)
                        {
                            mov.Exists = true;
                        }
                    }
                }

                // A pedestrian movement exists exactly when its leg exists, whatever that leg's
                // direction.
                foreach (SiteVolumeMovPed vruMov in l1.SortedPossibleVolPeds)
                {
                    vruMov.Exists = l1.LegGeometry != (int)enumEditLegGeometry.EditNoLeg;
                }
            }

            // Rebuilds the preview Site so it matches the new movement set.
            InitialiseInternalSite();

            // Points the bin's current leg at the first sorted leg that exists, or null when none
            // exists.
            SiteVolumeBin.CurrentLeg = SiteVolumeBin.SortedVolumeLegs.FirstOrDefault(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg);
        }

        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {
            base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);

            // Only changes to a movement's Exists property rebuild the preview Site and refresh
            // the slide panel; every other property update stops at the base handler.
            switch (propertyName)
            {
                case "Exists":
                    InitialiseInternalSite();
                    movementsSlidePanel.Refresh();
                    break;
                default:
                    break;
            }
        }

        private void UniqueIDButton_Click(object sender, RoutedEventArgs e)
        {
            // Generates unique IDs for the whole project before the dialog opens, so the dialog
            // can list them.
            SiteVolumeBin.VolumeBinFolder.Project.GenerateUniqueIDs(true);

            var idDialog = new ChangeDuplicateIDsDialog(SiteVolumeBin.VolumeBinFolder.Project)
            {
                Title = "Unique IDs",
                IconVisibility = Visibility.Collapsed
            };

            idDialog.ShowDialog();

            // The IDs are applied only when the dialog reports the default button value.
            if (idDialog.ButtonClicked == default)
            {
                AssignVolumeBin.VolumeBinFolder.Project.ChangeUniqueIDs(idDialog.AllIDs);
            }

            // Refreshes the note's Visibility binding, since it doesn't update by itself after the
            // IDs change.
            textBlockBinIDNote.GetBindingExpression(VisibilityProperty).UpdateTarget();
        }

        private void selectorLegItem_Click(object sender, RoutedEventArgs e)
        {
            // The intersection selector's index is kept so it can be restored at the end, whether
            // or not the change is accepted.
            var pos = selectorIntersection.SelectedIndex;
            bool valid = true;

            // Checks run in order, and only the first failing one shows its warning: a bin linked
            // to sites can't change legs, then at least one leg must admit traffic and one must
            // release it, then at least two legs must exist.
            if (SiteVolumeBin.LinkedSitesCount > 0)
            {
                valid = false;
                ShowWarningMessage(TryFindResource("msgboxtextWarningNoLinkedVolumeBin") as string);
            }

            if (valid && !SiteVolumeBin.VolumeLegs.Any(l => l.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || l.LegGeometry == (int)enumEditLegGeometry.EditOneWayApproachLeg))
            {
                valid = false;
                ShowWarningMessage(TryFindResource("msgboxtextWarningNoApproachLeg") as string);
            }

            if (valid && !SiteVolumeBin.VolumeLegs.Any(l => l.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || l.LegGeometry == (int)enumEditLegGeometry.EditOneWayExitLeg))
            {
                valid = false;
                ShowWarningMessage(TryFindResource("msgboxtextWarningNoExitLeg") as string);
            }

            if (valid)
            {
                string txt = "msgboxtextDeleteLegWarning";
                const int MIN_LEGS = 2;

                if (SiteVolumeBin.VolumeLegs.Count(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg) < MIN_LEGS)
                {
                    valid = false;
                    ShowWarningMessage(TryFindResource(txt) as string);
                }
            }

            if (valid)
            {
                // After a valid change, movements are recalculated for the selected leg before
                // both leg outlines are redrawn.
                UpdateBinMovements(selectorIntersection.SelectedItem as SiteVolumeLeg);
                selectorIntersection.RefreshOutlineLegs();

                var selectorindex = selectorLegMovementDefs.SelectedIndex;
                selectorLegMovementDefs.RefreshOutlineLegs();

                // If the leg shown in the movement definitions selector no longer exists, the
                // selection moves to the first existing leg, using that leg's Orientation as the
                // index; otherwise the old index is put back after the refresh.
                if (SiteVolumeBin.SortedVolumeLegs.ElementAt(selectorindex).LegGeometry == (int)enumEditLegGeometry.EditNoLeg)
                {
                    selectorLegMovementDefs.SelectedIndex = (int)SiteVolumeBin.SortedExistingVolumeLegs.FirstOrDefault(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg).Orientation;
                }
                else
                {
                    selectorLegMovementDefs.SelectedIndex = selectorindex;
                }

                DialogEdited = true;
            }
            else if (selectorIntersection.SelectedItem is SiteVolumeLeg leg && previous_leg_geometry != -1)
            {
                // A failed check restores the geometry recorded by selectorLegItem_Unchecked, but
                // only when one has been recorded.
                leg.LegGeometry = previous_leg_geometry;
            }

            selectorIntersection.SelectedIndex = pos;
        }

        private void selectorLegItem_Unchecked(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem item)) return;
            if (!(selectorIntersection.SelectedItem is SiteVolumeLeg)) return;
            // If the Tag isn't a number, TryParse stores 0 in previous_leg_geometry rather than
            // leaving it at -1.
            int.TryParse(item.Tag as string, out previous_leg_geometry);
        }

        private void comboboxLegGeometry_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Runs only after comboboxLegGeometry_SourceUpdated has set the flag. The flag is
            // cleared at once, so the SelectionChanged raised when a failed change puts back
            // e.RemovedItems[0] returns here early.
            if (!_comboboxLegGeometrySourceUpdated) return;

            _comboboxLegGeometrySourceUpdated = false;
            bool valid = true;

            // Same approach and exit checks as the leg menu, but without the linked-site and
            // two-leg rules.
            if (!SiteVolumeBin.VolumeLegs.Any(l => l.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || l.LegGeometry == (int)enumEditLegGeometry.EditOneWayApproachLeg))
            {
                valid = false;
                ShowWarningMessage(TryFindResource("msgboxtextWarningNoApproachLeg") as string);
            }

            if (valid && !SiteVolumeBin.VolumeLegs.Any(l => l.LegGeometry == (int)enumEditLegGeometry.EditTwoWayLeg || l.LegGeometry == (int)enumEditLegGeometry.EditOneWayExitLeg))
            {
                valid = false;
                ShowWarningMessage(TryFindResource("msgboxtextWarningNoExitLeg") as string);
            }

            // The accepted path matches selectorLegItem_Click, except that the dialog is marked
            // edited before the movements are updated.
            if (valid)
            {
                DialogEdited = true;

                UpdateBinMovements(selectorIntersection.SelectedItem as SiteVolumeLeg);
                selectorIntersection.RefreshOutlineLegs();

                var selectorindex = selectorLegMovementDefs.SelectedIndex;
                selectorLegMovementDefs.RefreshOutlineLegs();

                if (SiteVolumeBin.SortedVolumeLegs.ElementAt(selectorindex).LegGeometry == (int)enumEditLegGeometry.EditNoLeg)
                {
                    selectorLegMovementDefs.SelectedIndex = (int)SiteVolumeBin.SortedExistingVolumeLegs.FirstOrDefault(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg).Orientation;
                }
                else
                {
                    selectorLegMovementDefs.SelectedIndex = selectorindex;
                }
            }
            else
            {
                (sender as System.Windows.Controls.ComboBox).SelectedItem = e.RemovedItems[0];
            }
        }
        
        private void ShowWarningMessage(string msg)
        {
            // The caption comes from application-level resources, while ShowErrorMessage looks up
            // its caption starting from this window.
            MessageBox.Show(this, msg, (Application.Current.TryFindResource("msgboxtextWarningCaption") as string), MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        private bool _comboboxLegGeometrySourceUpdated = false; // Horrible hack due to source update passing through combobox event, readjusting index to 0

        private void comboboxLegGeometry_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            _comboboxLegGeometrySourceUpdated = true;
        }

        private void selectorLegMovementDefs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Both guards cover the time before a bin is assigned, when there is no internal Site
            // to sync.
            if (SiteInternal is null) return;
            if (SiteVolumeBin is null) return;

            // Maps the bin's current leg onto the internal Site's leg with the same Orientation,
            // or null when there is no such leg.
            SiteInternal.CurrentLeg = SiteInternal.Legs.FirstOrDefault(v => v.Orientation == SiteVolumeBin.CurrentLeg.Orientation);
        }

        private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        {
        }

        private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        {
        }

        private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        {
            // Hidden keeps the tips area's layout space reserved while it isn't shown.
            dialogtips_bd.Visibility = Visibility.Visible;
        }

        private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        {
            dialogtips_bd.Visibility = Visibility.Hidden;
        }

        private void MenuItemNoDisplay_Click(object sender, RoutedEventArgs e)
        {
            this.movementsSlidePanel.IsSelected = false;
        }

        /// <summary>
        /// Anchors the shared context menu to the button on the selected tab, testing the tabs in
        /// the listed order, with ButtonViewDisplays1 as the fallback when none of those four tabs
        /// is selected.
        /// </summary>
        private void ButtonViewDisplays_Click(object sender, RoutedEventArgs e)
        {
            (sender as System.Windows.Controls.Button).ContextMenu.PlacementTarget = tabitemSiteBinData.IsSelected ? ButtonViewDisplays0 : tabitemMovementClasses.IsSelected ? ButtonViewDisplays : tabitemLegGeometry.IsSelected ? ButtonViewDisplays2 : tabitemProperties.IsSelected ? ButtonViewDisplays3 : ButtonViewDisplays1;
            (sender as System.Windows.Controls.Button).ContextMenu.IsOpen = true;
        }

        private void MenuItemMovs_Click(object sender, RoutedEventArgs e)
        {
            this.movementsSlidePanel.IsSelected = true;
            // The panel is fitted to its content each time it is opened from this menu.
            this.movementsSlidePanel.zoomAndPanControl.ScaleToFit();
        }

        private void ODItem_GotFocus(object sender, RoutedEventArgs e)
        {
            // Acts only for controls bound to a vehicle origin-destination movement.
            if (!(((FrameworkElement)sender).DataContext is SiteVolumeMovVehOD mvod)) return;

            InitialiseInternalSite();

            // The internal Site is rebuilt first, so the lookup by origin and destination sees the
            // current movements; mov is null when the Site has no such movement.
            var mov = SiteInternal.SortedMovVehODs.FirstOrDefault(s => s.Origin == mvod.Origin && s.Destination == mvod.Destination);

            if (!mvod.Exists)
            {
                // A movement that doesn't exist clears the leg highlight before the movement is
                // selected.
                SiteInternal.CurrentLegItems_ForHighlight = null;
            }

            movementsSlidePanel.SelectedMovement = mov;
        }

        private void ODItem_LostFocus(object sender, RoutedEventArgs e)
        {
            // Clears the highlight and the selection together so the panel shows nothing selected
            // after focus leaves.
            SiteInternal.CurrentLegItems_ForHighlight = null;
            movementsSlidePanel.SelectedMovement = null;
        }

        /// <summary>
        /// The three filters split movement classes for three lists: classes whose inclusion isn't
        /// editable, editable non-user classes, and user classes. A user class whose inclusion
        /// isn't editable passes both the first and the third filter.
        /// </summary>
        private void cvsMovClasses_AlwaysIncluded_Filter(object sender, FilterEventArgs e)
        {
            SiteVolumeMC movClass = e.Item as SiteVolumeMC;
            e.Accepted = !movClass.Is_included_editable;
        }

        private void cvsMovClasses_Includable_Filter(object sender, FilterEventArgs e)
        {
            SiteVolumeMC movClass = e.Item as SiteVolumeMC;
            e.Accepted = movClass.Is_included_editable && !movClass.IsUserClass;
        }

        private void cvsMovClasses_UserClass_Filter(object sender, FilterEventArgs e)
        {
            SiteVolumeMC movClass = e.Item as SiteVolumeMC;
            e.Accepted = movClass.IsUserClass;
        }

        private void ShowErrorMessage(string msg)
        {
            MessageBox.Show(this, msg, (TryFindResource("msgboxtextErrorCaption") as string), MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void buttonSetupDataGeometry_Click(object sender, RoutedEventArgs e)
        {
            // Importing approach geometry is blocked in the copy dialog while the bin has linked
            // site scenarios.
            var copyDialog = new CopySetupDataDialog
            {
                Owner = this,
                IsImportGeometryApproachCheckBoxBlock = SiteVolumeBin.LinkedSiteScenariosCount > 0,
                SiteVolumeBin = SiteVolumeBin
            };

            copyDialog.ShowDialog();

            // Nothing is refreshed unless the copy dialog returns true.
            if (copyDialog.DialogResult != true) return;

            InitialiseInternalSite();
            selectorIntersection.RefreshOutlineLegs();

            // Re-selects the movement definitions leg by the same rule as the leg menu and combo
            // box paths.
            var selectorindex = selectorLegMovementDefs.SelectedIndex;
            selectorLegMovementDefs.RefreshOutlineLegs();

            if (SiteVolumeBin.SortedVolumeLegs.ElementAt(selectorindex).LegGeometry == (int)enumEditLegGeometry.EditNoLeg)
            {
                selectorLegMovementDefs.SelectedIndex = (int)SiteVolumeBin.SortedExistingVolumeLegs.FirstOrDefault(l => l.LegGeometry != (int)enumEditLegGeometry.EditNoLeg).Orientation;
            }
            else
            {
                selectorLegMovementDefs.SelectedIndex = selectorindex;
            }

            // Marks the dialog edited through the dependency property directly.
            SetValue(MasterDialog.DialogEditedProperty, true);
        }

        private void QuickInputButton_Click(object sender, RoutedEventArgs e)
        {
            string targetVariableName = "";
            object dataObject;
            SiteVolumeMC curMovClass;
            string paraName_ForDisplay = "";
            string msg = "";

            // Quick input works on the control that had focus before this button, not on the
            // button itself.
            if (PreviousFocusedControl == null) return;

            object dataContext = PreviousFocusedControl.DataContext;
            // A collection data context is reduced to the current item of its default view.
            dataObject = dataContext is IEnumerable ? CollectionViewSource.GetDefaultView(dataContext).CurrentItem : dataContext;

            if (dataObject == null) return;

            // Gets the binding path of the property that carries the control's value; a control of
            // any other type leaves the name empty, and the first matching case wins.
            switch (PreviousFocusedControl)
            {
                case CheckBox _:
                    targetVariableName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
                case ValidatedNumericBox _:
                    targetVariableName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;
                case ComboBox _:
                    targetVariableName = BindingOperations.GetBinding(PreviousFocusedControl, ComboBox.SelectedValueProperty).Path.Path;
                    break;
                case TextBox _:
                    targetVariableName = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                    break;
                case RadioButton _:
                    targetVariableName = BindingOperations.GetBinding(PreviousFocusedControl, ToggleButton.IsCheckedProperty).Path.Path;
                    break;
            }

            // Only movement-class rows can be applied to other bins.
            if (!(dataObject is SiteVolumeMC)) return;

            curMovClass = (SiteVolumeMC)dataObject;
            // The default message is the "apply current value" text; an IsIncluded target swaps it
            // for the "apply current setting" text.
            msg = TryFindResource("dialogtextQuickInput_ApplyCurrentValueTo") as string;

            switch (targetVariableName)
            {
                case "IsIncluded":
                    // Class numbers 7 to 12 show as User Class 1 to 6, so class 9 shows "User
                    // Class 3"; any other number uses the class's own display name.
                    switch (curMovClass.MCClass)
                    {
                        case 7:
                            paraName_ForDisplay = "User Class 1";
                            break;
                        case 8:
                            paraName_ForDisplay = "User Class 2";
                            break;
                        case 9:
                            paraName_ForDisplay = "User Class 3";
                            break;
                        case 10:
                            paraName_ForDisplay = "User Class 4";
                            break;
                        case 11:
                            paraName_ForDisplay = "User Class 5";
                            break;
                        case 12:
                            paraName_ForDisplay = "User Class 6";
                            break;
                        default:
                            paraName_ForDisplay = curMovClass.Name_ForDisplay;
                            break;
                    }
                    msg = TryFindResource("dialogtextQuickInput_ApplyCurrentSettingTo") as string;
                    break;
                case "Name":
                    // Name, ID and base class are pushed only from user classes; for any other
                    // class the click does nothing.
                    if (!curMovClass.IsUserClass) return;
                    paraName_ForDisplay = "Movement Class Name";
                    break;
                case "Display_id":
                    if (!curMovClass.IsUserClass) return;
                    paraName_ForDisplay = "Movement Class ID";
                    break;
                case "Base_class":
                    if (!curMovClass.IsUserClass) return;
                    paraName_ForDisplay = "Base Class";
                    break;
            }

            // The dialog gets the bin, TargetSetting 40, the display name and the message.
            QuickInputDialog quickInputWindow = new QuickInputDialog
            {
                SiteVolumeBin = SiteVolumeBin,
                TargetSetting = 40,
                ParaName_ForDisplay = paraName_ForDisplay,
                Message = msg,
                Owner = this
            };

            quickInputWindow.ShowDialog();

            // Both branches need the default TargetMCOption. The current-folder and all-folders
            // choices apply the property to the current class in those bins and store the row in
            // list_AllSiteBins under its binding path; any other choice changes nothing here.
            if (quickInputWindow.TargetOption == enumSIQuickInputTargetOptions.AllSitesCurrentFolder && quickInputWindow.TargetMCOption == default)
            {
                curMovClass.ApplyToAllSitevolumeBinsCurrentFolderCurrentMC(targetVariableName);
                MasterVolumeStoreBasedDialog.list_AllSiteBins[targetVariableName] = dataObject;
                return;
            }

            if (quickInputWindow.TargetOption == enumSIQuickInputTargetOptions.AllSites && quickInputWindow.TargetMCOption == default)
            {
                curMovClass.ApplyToAllSiteVolumeBinsAllFoldersCurrentMC(targetVariableName);
                MasterVolumeStoreBasedDialog.list_AllSiteBins[targetVariableName] = dataObject;
            }
        }

        private void QuickInputButton_GotFocus(object sender, RoutedEventArgs e)
        {
            // Quick input is enabled only when the previously focused control and this button
            // share the same nearest TabItem ancestor.
            if (PreviousFocusedControl != null && AlroVex.SI.UI.Extension.ExtensionMethods.FindAncestor<TabItem>(PreviousFocusedControl) == AlroVex.SI.UI.Extension.ExtensionMethods.FindAncestor<TabItem>(sender as System.Windows.Controls.Button))
            {
                IsQuickInputEnabled = true;
            }
            else
            {
                IsQuickInputEnabled = false;
            }
        }

        private void QuickInputButton_LostFocus(object sender, RoutedEventArgs e)
        {
            // The remembered control is dropped, so the next quick input needs a new focused
            // target.
            this.IsQuickInputEnabled = false;
            PreviousFocusedControl = null;
        }

        /// <summary>
        /// Handles subscriptions to PreviousFocusedControl property.
        /// </summary>
        /// <param name="args"></param>
        protected override void PreviousFocusedControlPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, so refreshQuickInputButton sees the new
            // PreviousFocusedControl.
            base.PreviousFocusedControlPropertyChanged(args);
            refreshQuickInputButton();
        }

        protected override void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_GotFocus(sender, e);
        }

        /// <summary>
        /// Accesses PreviousFocusedControl.
        /// </summary>
        private void refreshQuickInputButton()
        {
            if (PreviousFocusedControl == null)
            {
                return;
            }

            if (PreviousFocusedControl is System.Windows.Controls.RadioButton)
            {
                var temp = BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).Path.Path;
                return;
            }
            
            if (PreviousFocusedControl is System.Windows.Controls.CheckBox)
            {
                var temp = BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).Path.Path;
                return;
            }

            if (PreviousFocusedControl is ComboBox)
            {
                var temp = BindingOperations.GetBinding(PreviousFocusedControl, System.Windows.Controls.Primitives.Selector.SelectedValueProperty).Path.Path;
                return;
            }

            if (PreviousFocusedControl is ValidatedNumericBox)
            {
                var temp = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                return;
            }

            if (PreviousFocusedControl is TextBox)
            {
                var temp = BindingOperations.GetBinding(PreviousFocusedControl, TextBox.TextProperty).Path.Path;
                return;
            }
        }

        protected override void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            base.QuickInputTarget_LostFocus(sender, e);
        }

        private void MenuItemDefault_Click(object sender, RoutedEventArgs e)
        {
            // Toggles the slide panel, and fits its content when opening, as MenuItemMovs_Click
            // does.
            if (IsSlidePanelVisible)
            {
                movementsSlidePanel.IsSelected = false;
            }
            else
            {
                movementsSlidePanel.IsSelected = true;
                movementsSlidePanel.zoomAndPanControl.ScaleToFit();
            }
        }
    }
}
