/*
 * A dialog for choosing movement classes and approach displays for a set of routes, with OK, Apply
 * and Cancel. On load, the current user settings are written to a temporary file as a snapshot.
 * Binding updates and select-all clicks set DialogEdited. Apply marks the settings modified and
 * takes a new snapshot. On close, only a true DialogResult keeps the changes; any other result
 * reloads the snapshot if unapplied edits exist. The temp file is then deleted. The movement class
 * list is rebuilt each time Routes is set to a non-null value.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteApproachDisplaysDialog : GeneralPurposeModelDialog
    {

        #region Dependency properties stuff

        #region DialogEdited property

        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteApproachDisplaysDialog));

        public bool DialogEdited
        {
            get => (bool)GetValue(DialogEditedProperty);
            set => SetValue(DialogEditedProperty, value);
        }

        #endregion

        #region Routes property

        /// <summary>
        /// Each change runs RoutesPropertyChanged, which rebuilds MovementClassSource from the new
        /// routes.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty =
            DependencyProperty.Register("Sites", typeof(IEnumerable<Route>), typeof(RouteApproachDisplaysDialog),
                new UIPropertyMetadata(propertyChangedCallback: (s, e) => ((RouteApproachDisplaysDialog)s).RoutesPropertyChanged(e)));
        public IEnumerable<Route> Routes
        {
            get => (IEnumerable<Route>)GetValue(RoutesProperty);
            set => SetValue(RoutesProperty, value);
        }
        
        #endregion

        #region MovementClassSource property

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register(nameof(MovementClassSource), typeof(ObservableCollection<Options_StandardReportMC>), typeof(RouteApproachDisplaysDialog));
        public ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get => (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }
        


        #endregion

        #region ApproachDisplaySource property

        /// <summary>
        /// This is a plain getter read on every access, so selection toggles write straight into
        /// the settings manager's own option objects.
        /// </summary>
        public IEnumerable<Options_ApproachDisplay> ApproachDisplaySource => UserSettingsManager.SortedOptions_ApproachDisplays_visible;
        #endregion

        #endregion


        public RouteApproachDisplaysDialog()
        {
            InitializeComponent();
        }

        #region Dependency property methods

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Routes leaves MovementClassSource at its previous value.
            if (Routes is null)
                return;

            CreateMCSource();
        }

        private void CreateMCSource()
        {
            // This is the union of classes across all routes. For example, routes with {1,2} and
            // {2,3} give {1,2,3}. The query is lazy, so each Contains call below re-enumerates it.
            var includedRouteMovementClasses = Routes.SelectMany(s => s.IncludedMCClassesWithAllMC)
                .Distinct().OrderBy(i => i);
            // The result keeps the order of Options_StandardReportMCs, not the sorted class order,
            // and includes only entries whose ReportID is 304.
            var sortedMCs = UserSettingsManager.Options_StandardReportMCs
                .Where(mc => mc.ReportID == 304) // calc-report ones only
                .Where(mc => includedRouteMovementClasses.Contains(mc.MC_class));

            // The collection holds the settings objects themselves, so IsSelected changes apply to
            // the live settings.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(sortedMCs);
        }

        #endregion

        #region Dialog stuff

        private string _tempXMLFilePath;

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot must be taken before any edit so that RejectChanges can restore it on
            // cancel.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
            // This sets the select-all checkbox's three-state value to match the current approach
            // display selection.
            RefreshApproachDisplaySelection();
            // Starting unedited keeps Apply disabled and makes a plain Cancel a no-op.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // If dialog result: true, accept changes
            // Otherwise, reject changes

            switch (base.DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;

                // Both false and null results land here, including a window closed without OK or
                // Cancel.
                default:
                    RejectChanges();
                    break;
            }

            // The file is deleted only after the switch, because RejectChanges may still read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        #endregion

        #region OK, Apply, Cancel commands

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // On failure, ValidateChanges has already shown the message and the dialog stays open.
            if (ValidateChanges())
                base.DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) => base.DialogResult = false;

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // The snapshot is refreshed, so a later Cancel reverts only to the applied state.
            // AcceptChanges has cleared DialogEdited, so Cancel without further edits does
            // nothing.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        /// <summary>
        /// Apply is enabled only while unapplied edits exist.
        /// </summary>
        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = DialogEdited;

        private void AcceptChanges()
        {
            // if the user edited the dialog, this is synchronized with the data model
            if (DialogEdited)
                UserSettingsManager.UserSetting.IsModified = true;

            // Clearing the flag means the same edits are not reported again on a later close.
            DialogEdited = false;
        }

        private void RejectChanges()
        {
            // if dialog not edited (e.g. "Apply" not clicked), there's nothing to do
            if (!DialogEdited)
                return;

            // This restores every setting to the last snapshot, from load or from the latest
            // Apply.
            UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);
            DialogEdited = false;
        }

        #endregion

        #region Content-changed handler and validation

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // Any binding in the dialog that raises SourceUpdated counts as an edit. It is not
            // compared with the previous value.
            DialogEdited = true;
        }

        /// <summary>
        /// Perform validation: at least one movement class and at least one approach display selected.
        /// </summary>
        private bool ValidateChanges()
        {
            // An empty movement class list also fails here, since All is true on an empty
            // sequence.
            if (MovementClassSource.All(mc => !mc.IsSelected)) // check at least one checkbox selected
            {
                MessageBox.Show((TryFindResource("dialogOutputNoSelectionErrorText") as string)!,
                                (TryFindResource("dialogOutputNoSelectionErrorCaption") as string)!,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            // Both checks show the same message resources.
            if (ApproachDisplaySource.All(a => !a.IsSelected_Route))
            {
                MessageBox.Show((TryFindResource("dialogOutputNoSelectionErrorText") as string)!,
                                (TryFindResource("dialogOutputNoSelectionErrorCaption") as string)!,
                                MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Settles the state the select-all checkbox was toggled into: indeterminate becomes unchecked, unchecked becomes checked.
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            // A true state is left as it is.
            switch (selectAllChkbox.IsChecked)
            {
                case false:
                    selectAllChkbox.IsChecked = true;
                    break;

                case null:
                    selectAllChkbox.IsChecked = false;
                    break;
            }
        }

        private void RefreshApproachDisplaySelection()
        {
            // An empty list counts as all selected and gives a checked box. A mix of selected and
            // unselected gives the indeterminate state.
            if (ApproachDisplaySource.All(o => o.IsSelected_Route))
                checkboxSelectAllApproachDisplays.IsChecked = true;
            else if (ApproachDisplaySource.All(o => !o.IsSelected_Route))
                checkboxSelectAllApproachDisplays.IsChecked = false;
            else
                checkboxSelectAllApproachDisplays.IsChecked = null;
        }

        private void ApproachDisplayCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshApproachDisplaySelection();
        }

        private void checkboxSelectAllApproachDisplays_Click(object sender, RoutedEventArgs e)
        {
            var ctl = checkboxSelectAllApproachDisplays;
            ChangeSelectAllCheckBoxIsChecked(ctl);
            // After the switch the state is true or false; the ?? only satisfies the nullable
            // type.
            bool newState = ctl.IsChecked ?? false;

            foreach (var approachDisplay in ApproachDisplaySource)
            {
                approachDisplay.IsSelected_Route = newState;
            }

            // These values are set in code rather than through a binding, so the edit flag is set
            // here directly.
            DialogEdited = true;
        }
    }
}
