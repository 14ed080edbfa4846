/*
 * Lets the user tick which movement classes are shown, listing only the ReportID 311 options whose
 * class appears in the classes of the given routes. On load, the user settings are saved to a
 * temporary file as a snapshot. Edits set DialogEdited. Apply commits the edits and takes a new
 * snapshot, and closing either commits (OK) or reloads the snapshot. The tri-state select-all
 * checkbox mirrors the list, and clicking it sets every item.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls;
using System.Linq;
using AlroVex.SI.Data;
using System;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    /// <summary>
    /// Interaction logic for RouteLaneFlowsDialog.xaml
    /// </summary>
    public partial class RouteLaneFlowsDialog : GeneralPurposeModelDialog
    {
        #region Fields and Properties

        /// <summary>
        /// Path of the snapshot file written on load and on each Apply. RejectChanges reloads it,
        /// and dialog_Closed deletes it.
        /// </summary>
        private string _tempXMLFilePath;

        /// <summary>
        /// Set true when a binding writes back or select-all is clicked. It enables Apply and
        /// decides whether Accept notifies and Reject reloads.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteLaneFlowsDialog), null);
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        /// <summary>
        /// Setting Routes rebuilds MovementClassSource through RoutesPropertyChanged. Routes must
        /// be set before Loaded, because dialog_Loaded reads MovementClassSource.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes",
            typeof(IEnumerable<Route>), typeof(RouteLaneFlowsDialog), new UIPropertyMetadata(null, (s, e) => ((RouteLaneFlowsDialog)s).RoutesPropertyChanged(e)));
        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        /// <summary>
        /// The options the checkboxes bind to, taken from
        /// UserSettingsManager.Options_StandardReportMCs.
        /// </summary>
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(RouteLaneFlowsDialog), null);
        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); set => SetValue(MovementClassSourceProperty, value); }

        #endregion

        #region Constructors

        public RouteLaneFlowsDialog()
        {
            InitializeComponent();
        }

        #endregion

        #region Functions
        /// <summary>
        /// Each route contributes the class list chosen by its RouteSummaryOption (1, 2 or 3), and
        /// the lists are unioned. For example, a route on option 1 giving {1,2} and one on option 3
        /// giving {2,5} yield {1,2,5}, so only options with MC_class 1, 2 or 5 are listed.
        /// </summary>
        private void CreateMCSource()
        {
            var mcs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 311);

            IEnumerable<int> includedRouteMovementClasses = null;
            foreach (var route in Routes)
            {
                IEnumerable<int> routeMovementClasses = null;
                switch (route.RouteSummaryOption)
                {
                    case 1:
                        routeMovementClasses = route.IncludedMCClassesWithAllMC;
                        break;
                    case 2:
                        routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionApproach;
                        break;
                    case 3:
                        routeMovementClasses = route.IncludedMCClassesWithAllMC_OutputOptionSite;
                        break;
                }

                // The first route seeds the set and each later route is unioned in. Union,
                // Distinct and OrderBy are lazy, so IsIncluded re-runs the whole chain for every
                // option tested.
                if (includedRouteMovementClasses == null)
                    includedRouteMovementClasses = routeMovementClasses;
                else
                    includedRouteMovementClasses = includedRouteMovementClasses.Union(routeMovementClasses);
            }

            includedRouteMovementClasses = includedRouteMovementClasses.Distinct().OrderBy(i => i);

            // The collection keeps the order of the settings list, not the sorted class numbers.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(from mc in mcs where IsIncluded(mc) select mc);

            bool IsIncluded(Options_StandardReportMC mc)
            {
                return includedRouteMovementClasses.Contains(mc.MC_class);
            }
        }

        /// <summary>
        /// A null Routes leaves the current MovementClassSource in place.
        /// </summary>
        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Routes != null)
                CreateMCSource();
        }

        #endregion

        #region Handler functions

        /// <summary>
        /// The snapshot is taken before any edit, so Cancel can restore it. DialogEdited is reset
        /// last so the dialog opens as unedited.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshMovementClassesSelection();

            DialogEdited = false;
        }

        /// <summary>
        /// OK commits the edits. Any other close, including Cancel, reloads the snapshot, which
        /// undoes edits made since the last Apply but not the Apply itself. The temp file is
        /// removed either way.
        /// </summary>
        private void dialog_Closed(object sender, EventArgs e)
        {
            if (DialogResult == true)
                AcceptChanges();
            else
                RejectChanges();
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!ValidateChanges())
                return; // Don't close the dialog if no movement class is selected

            DialogResult = true; // Close dialog and set the dialog result
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false; // Close dialog and set the dialog result
        }

        /// <summary>
        /// Re-saving the snapshot after committing makes a later Cancel revert only the edits made
        /// after this Apply.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();

            // Save changes to XML file
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        /// <summary>
        /// No values are copied here. The settings are flagged as modified and listeners are
        /// notified only when there are pending edits.
        /// </summary>
        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // Set updated flag
                UserSettingsManager.UserSetting.IsModified = true;

                // Update main system
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            // Reset DialogEdited property
            DialogEdited = false;
        }

        /// <summary>
        /// The reload happens only when something was edited, which skips a needless file read.
        /// </summary>
        private void RejectChanges()
        {
            if (DialogEdited)
            {
                // Reload settings
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            }

            // Reset DialogEdited property
            DialogEdited = false;
        }

        /// <summary>
        /// Any binding that writes back to its source and raises SourceUpdated marks the dialog
        /// edited.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // All is true on an empty list, so OK is also refused when no options are listed.
            if (MovementClassSource.All((mc) => !mc.IsSelected)) // All unticked
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Maps the state after the click: indeterminate becomes unchecked, unchecked becomes
        /// checked, and checked stays checked.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (!selectAllChkbox.IsChecked.HasValue)
            {
                selectAllChkbox.IsChecked = false;
            }
            else if(selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
        }

        /// <summary>
        /// Shows checked when every item is selected, unchecked when none are, and indeterminate
        /// when the selection is mixed. An empty list shows checked.
        /// </summary>
        private void RefreshMovementClassesSelection()
        {            
            if (MovementClassSource.All((o) => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
            }
            else if (MovementClassSource.All((o) => !o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
            }            
            else
            {
                checkboxSelectAllMovementClasses.IsChecked = null;
            }
        }

        /// <summary>
        /// Keeps the select-all summary in step after a single item is toggled.
        /// </summary>
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            ChangeSelectAllCheckBoxIsChecked((CheckBox)sender);
            // Only a true state selects the items. False, and null which the normalizing step has
            // already removed, clear them.
            bool val = checkboxSelectAllMovementClasses.IsChecked == true;

            foreach (var x in MovementClassSource)
                x.IsSelected = val;
            // Setting IsSelected from code does not raise SourceUpdated, so the edit is flagged
            // here directly.
            DialogEdited = true;
        }

        #endregion
    }
}
