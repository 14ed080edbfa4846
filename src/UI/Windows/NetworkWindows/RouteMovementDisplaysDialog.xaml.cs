/*
 * Lets the user pick which movement displays and movement classes go into route output, editing
 * user-settings items in place. Setting Routes builds MovementClassSource from the classes the
 * routes include. When the dialog loads, the settings are saved to a temporary file as a snapshot,
 * and DialogEdited starts false. Binding updates and select-all clicks set DialogEdited. Apply
 * accepts the edits and re-snapshots, OK accepts them on close, and any other close reloads the
 * snapshot if something was edited. Closing always deletes the temporary file.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.UI.UserSettings;



namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteMovementDisplaysDialog : GeneralPurposeModelDialog
    {

        #region Movement Display

        /// <summary>
        /// DialogEdited is true once anything has changed since the last snapshot; it enables Apply
        /// and decides whether accepting notifies listeners and whether rejecting reloads the file.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteMovementDisplaysDialog));

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// The snapshot path is allocated in dialog_Loaded, rewritten by Apply and deleted in
        /// dialog_Closed.
        /// </summary>
        string _tempXMLFilePath;

        public RouteMovementDisplaysDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each new Routes value rebuilds MovementClassSource through RoutesPropertyChanged; a
        /// later assignment replaces the whole collection, not its items.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes",
                   typeof(IEnumerable<Route>), typeof(RouteMovementDisplaysDialog),
           new UIPropertyMetadata((s, e) => ((RouteMovementDisplaysDialog)s).RoutesPropertyChanged(e)));

        /// <summary>
        /// Link to model.
        /// </summary>
        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        /// <summary>
        /// Called when model changes. 
        /// </summary>
        /// <param name="e"> Event argument.</param>
        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clearing Routes to null leaves the previous MovementClassSource in place.
            if (Routes is not null)
            {
            CreateMCSource();
            }
        }

        /// <summary>
        /// Creates the source for MovementClass Selection.
        /// </summary>	
        private void CreateMCSource()
        {
            // create movement class source for included MC selection
            var movementClassesInRoute = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 309);


            // The routes' class lists are merged, for example a route with option 1 giving {3,1}
            // and one with option 2 giving {1,5} become {1,3,5}.
            IEnumerable<int> includedRouteMovementClasses = null;

            foreach (var route in Routes)
            {
                IEnumerable<int> routeMovementClasses = null;

                // RouteSummaryOption chooses which included-class list of the route is used; any
                // value other than 1, 2 or 3 leaves it null.
                if (route.RouteSummaryOption == 2)
                    routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (route.RouteSummaryOption == 3)
                    routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                else if (route.RouteSummaryOption == 1)
                    routeMovementClasses = route.IncludedMCClassesWithAllMC;

                // The first route seeds the set, and each later route is unioned onto it.
                if (includedRouteMovementClasses != null)
                    includedRouteMovementClasses = includedRouteMovementClasses.Union(routeMovementClasses);
                else
                    includedRouteMovementClasses = routeMovementClasses;
            }

            includedRouteMovementClasses = includedRouteMovementClasses.Distinct().OrderBy(i => i);

            // These queries are deferred and run only when the ObservableCollection copies them,
            // so only report entries whose MC_class is in the merged set are kept.
            var movementClasses = movementClassesInRoute.Where(mc => includedRouteMovementClasses.Contains(mc.MC_class));
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(movementClasses);
        }

        /// <summary>
        /// The settings are saved before any edit so that RejectChanges can restore them; this
        /// relies on Routes having been set earlier so that MovementClassSource exists.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshMovementDisplaySelection(); 
            RefreshMovementClassesSelection();
            // Starting unedited keeps Apply disabled and lets a cancel without edits skip the
            // reload.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // Only OK sets DialogResult to true; Cancel and closing the window another way both
            // fall through to RejectChanges.
            bool? dialogResult = DialogResult;

            if (dialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }

            // The file is deleted after Accept or Reject, because RejectChanges may still read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Each read returns the settings manager's own list, so ticking an item changes user
        /// settings at once; that is why a snapshot is needed to undo.
        /// </summary>
        public IEnumerable<Options_MovementDisplay> MovementDisplaySource
        {
            get { return UserSettingsManager.SortedOptions_MovementDisplays_visible; }
        }

        //------------------------------------------------------------------------------
        // Command Handling
        //------------------------------------------------------------------------------

        #region Command Handling

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // A failed validation leaves DialogResult unset, so the dialog stays open for
            // correction.
            if (ValidateChanges() == false) return;

            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Apply commits the edits, then overwrites the snapshot, so a later Cancel reverts only to
        /// the applied state.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Apply is enabled only while there are unsaved edits.
        /// </summary>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        #endregion Command Handling

        /// <summary>
        /// The settings are flagged modified and listeners notified only when something was edited;
        /// the flag is then cleared either way.
        /// </summary>
        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;

                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Reloading the snapshot undoes in-place edits to the setting items; without edits the
        /// reload is skipped.
        /// </summary>
        private void RejectChanges()
        {

            if (DialogEdited)
            {
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        /// <summary>
        /// Any binding write-back into a source marks the dialog edited.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        /// <summary>
        /// Check that the data is valid - if not then alert the user and allow them to correct the data (do not close the dialog)
        /// </summary>
        private bool ValidateChanges()
        {
            // The displays are checked first, and each list needs at least one selected item; an
            // empty list also fails, because All is true for an empty sequence.
            if (MovementDisplaySource.All(md => md.IsSelected_Route == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            else if (MovementClassSource.All(mc => mc.IsSelected == false))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string,
                                TryFindResource("dialogOutputNoSelectionErrorCaption") as string,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Turns the select-all box to a definite state after a click: false becomes true, an
        /// indeterminate null becomes false, and true is left as it is.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            var selectAllChecked = selectAllChkbox.IsChecked;
            var uncheck = false;
            if (selectAllChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
            else if (selectAllChecked == null) // reset intermediate state to false
            {
                selectAllChkbox.IsChecked = uncheck;
            }
        }

        private void RefreshMovementDisplaySelection()
        {
            // Three-state summary of the display choices: all selected gives true, none gives
            // false, a mix gives null; an empty source gives true.
            if (MovementDisplaySource.All(o => o.IsSelected_Route == true))
            {
                checkboxSelectAllMovementDisplays.IsChecked = true;
            }
            else if (MovementDisplaySource.All(o => o.IsSelected_Route == false))
            {
                checkboxSelectAllMovementDisplays.IsChecked = false;
            }
            else
            {
                checkboxSelectAllMovementDisplays.IsChecked = null;
            }

        }

        /// <summary>
        /// After a single item is ticked, the select-all box is recomputed to match.
        /// </summary>
        private void MovementDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementDisplaySelection();
        }

        private void checkboxSelectAllMovementDisplays_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChk = checkboxSelectAllMovementDisplays;

            ChangeSelectAllCheckBoxIsChecked(selectAllChk);

            // After ChangeSelectAllCheckBoxIsChecked, only true selects every item; false clears
            // them all.
            bool value = selectAllChk.IsChecked == true;

            foreach (Options_MovementDisplay item in MovementDisplaySource)
                item.IsSelected_Route = value;

            DialogEdited = true; //because the local property DialogEdited will not be updated on the MovementDisplaySourceChange - as the property MovementDisplaySource because the ObservableCollectionwon't raise the set event if the collection has been changed only the items inside (https://docs.microsoft.com/en-us/dotnet/api/system.collections.objectmodel.observablecollection-1?view=netframework-4.8)
        }

        #endregion Movement Display

        #region Movement Classes

        /// <summary>
        /// The movement-class list is built by CreateMCSource and is held as a dependency property
        /// so the list control's binding picks up a new collection.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>),
                                        typeof(RouteMovementDisplaysDialog));

        /// <summary>
        /// Binds to the control to create the source of MovementClass selection.
        /// </summary>
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }

        /// <summary>
        /// Same tri-state rule as RefreshMovementDisplaySelection, applied to IsSelected of the
        /// movement classes.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            if (MovementClassSource.All(o => o.IsSelected == true))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (MovementClassSource.All(o => o.IsSelected == false))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else
            {
                checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChk = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(selectAllChk);

            // The select-all state is resolved first, then copied to every movement class item.
            bool value = selectAllChk.IsChecked == true;

            foreach (Options_StandardReportMC item in MovementClassSource)
                item.IsSelected = value;

            DialogEdited = true; //because the local property DialogEdited will not be updated on the MovementClassSouceChange - as the property MovementClassSource because the ObservableCollectionwon't raise the set event if the collection has been changed only the items inside (https://docs.microsoft.com/en-us/dotnet/api/system.collections.objectmodel.observablecollection-1?view=netframework-4.8)
        }

        #endregion Movement Classes

    }
}
