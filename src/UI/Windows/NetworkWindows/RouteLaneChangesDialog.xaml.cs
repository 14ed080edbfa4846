/*
 * Lets the user tick which report movement classes to show, offering only the classes that the
 * given routes use. Setting Routes builds MovementClassSource, and it must be set before Loaded
 * runs, because Loaded reads that list. Loaded saves the shared user settings to a temporary file
 * as a snapshot. After that, bound edits or select-all clicks set DialogEdited. Apply or OK
 * commits by flagging the settings as modified and notifying listeners, while any other close
 * reloads the snapshot if the dialog was edited. The snapshot file is deleted on close.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.ConstrainedExecution;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteLaneChangesDialog : GeneralPurposeModelDialog
    {

        #region Fields and properties

        /// <summary>
        /// Snapshot file path: Loaded allocates it, Apply overwrites it, RejectChanges reloads from
        /// it and Closed deletes it.
        /// </summary>
        private string _tempXMLFilePath;

        /// <summary>
        /// Set by source updates and select-all clicks, and cleared by load, accept and reject. It
        /// decides whether Apply is enabled and whether accept or reject do any work.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteLaneChangesDialog), null);
        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        /// <summary>
        /// Each non-null assignment rebuilds MovementClassSource. A null assignment is ignored, so
        /// the previous list stays.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty =
            DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(RouteLaneChangesDialog), new UIPropertyMetadata(null, (s, e) => ((RouteLaneChangesDialog)s).RoutesPropertyChanged(e)));

        public IEnumerable<Route> Routes
        {
            get => (IEnumerable<Route>)GetValue(RoutesProperty);
            set => SetValue(RoutesProperty, value);
        }

        /// <summary>
        /// Holds the same objects as UserSettingsManager.Options_StandardReportMCs, not copies, so
        /// ticking a box changes the shared settings at once. That is why cancelling must reload
        /// the snapshot.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(RouteLaneChangesDialog));

        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }

        #endregion

        #region Constructor

        public RouteLaneChangesDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Builds the union of movement classes used by all routes, then keeps the report-310
        /// options whose MC_class is in it. Example: route A with option 1 yields {1,2} and route B
        /// with option 3 yields {2,5}. The union is {1,2,5}, so an option with MC_class 3 is
        /// dropped.
        /// </summary>
        private void CreateMCSource()
        {
            var filteredMovementClasses = from mc in UserSettingsManager.Options_StandardReportMCs
                                          where mc.ReportID == 310
                                          select mc;

            IEnumerable<int> includedRouteMovementClasses = null;

            foreach (Route route in Routes)
            {
                IEnumerable<int> routeMovementClasses = null;

                // RouteSummaryOption chooses which of the route's included-class sets counts: 1
                // for all, 2 for approach output, 3 for site output.
                if (route.RouteSummaryOption == 1)
                    routeMovementClasses = route.IncludedMCClassesWithAllMC;
                else if (route.RouteSummaryOption == 2)
                    routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                else if (route.RouteSummaryOption == 3)
                    routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;

                // The first route seeds the accumulator, and each later route is unioned into it.
                if (includedRouteMovementClasses != null)
                    includedRouteMovementClasses = includedRouteMovementClasses.Union(routeMovementClasses);
                else
                    includedRouteMovementClasses = routeMovementClasses;
            }

            // Create a unique list - only items that have a nominated Route
            includedRouteMovementClasses = includedRouteMovementClasses.Distinct().OrderBy(i => i);

            // Limit to the items used by this calculation
            var filteredOutputs = filteredMovementClasses.Where(o => includedRouteMovementClasses.Contains(o.MC_class));

            // Now set the data source and re-populate the tickbox selection
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(filteredOutputs);
        }

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Routes != null)
            {
                CreateMCSource();
            }
        }

        private void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // Taken before any edit, so RejectChanges can restore exactly what the dialog opened
            // with.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshMovementClassesSelection();

            // Starts unedited, so Apply stays disabled until the user changes something.
            DialogEdited = false;
        }

        #endregion

        #region Terminating

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // Any result other than true, including null from closing the window directly, rolls
            // the changes back.
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();

            // Deleted only after RejectChanges, which may still need to read the file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);

        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // The dialog stays open when no movement class is ticked.
            if (!ValidateChanges())
                return;

            DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Commits, then re-snapshots, so a later Cancel reverts only the edits made after this
            // Apply.
            AcceptChanges();

            //save to temp xml file
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        #endregion

        #region Implementation

        private void AcceptChanges()
        {
            // Does nothing when nothing changed, so unedited settings are not flagged as modified
            // and listeners are not notified.
            if (!DialogEdited)
                return;

            UserSettingsManager.UserSetting.IsModified = true;
            UserSettingsManager.NotifyOptions_StandardReportMCsChanged();

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Without edits the live settings still match the snapshot, so no reload is
                // needed.
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            // Any binding transfer into a source object counts as an edit.
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // All returns true on an empty list, so an empty source also fails validation.
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                System.Windows.MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        /***********************************************************************/
        /* MovementClass list */

        /// <summary>
        /// This method deals with the fact that when the Select All checkbox is clicked it changes to a third state (indeterminate/null) which we don't want to see - we just want it to toggle between checked and unchecked.  This fix isn't entirely stable, but we haven't been able to do any better
        /// </summary>
        /// <param name="selectAllChkbox"></param>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // Maps null to false and false to true, and leaves true unchanged.
            if (selectAllChkbox.IsChecked == null)
            {
                selectAllChkbox.IsChecked = false;
            }
            else if (selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
        }

        /// <summary>
        /// This helper method sets the select all checkbox to checked, unchecked or indeterminate according to the current movement class selection.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {
            // An empty source counts as all selected and shows the box as checked. A mixed
            // selection shows the indeterminate state.
            if (MovementClassSource.All(o => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (MovementClassSource.All(o => !o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
            }
            else
            {
                checkboxSelectAllMovementClasses.IsChecked = null;
            }

        }

        /// <summary>
        /// Incldues additional functionality to be called by the individual MovementClasses checkboxes
        /// </summary>
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        /// <summary>
        /// Selects or deselects all movement classes to match the select all checkbox.
        /// </summary>
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            // Every class is selected only when the box ends up checked. The unchecked and null
            // states both deselect everything.
            bool flag = false;
            if (selectAllChkbox.IsChecked == true)
            {
                flag = true;
            }

            foreach (var mc in MovementClassSource)
            {
                mc.IsSelected = flag;
            }
            // Set explicitly because the loop changes the items directly, not through a binding.
            DialogEdited = true;
        }

        #endregion

    }
}
