/*
 * Edits the route midblock flow report settings held by UserSettingsManager, with a movement-class
 * list built from the routes given in Routes. On load, all user settings are saved to a temporary
 * file; edits set DialogEdited; Apply commits and saves a new snapshot; closing accepts or reloads
 * the snapshot depending on DialogResult, then deletes the file.
 */
using Common;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteMidblockFlowsDialog : GeneralPurposeModelDialog
    {
        #region Dependency properties

        /// <summary>
        /// True while there are uncommitted edits; enables Apply and decides whether AcceptChanges
        /// and RejectChanges do anything.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteMidblockFlowsDialog), null);
        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }


        /// <summary>
        /// Assigning Routes rebuilds MovementClassSource through the change callback.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(RouteMidblockFlowsDialog), new UIPropertyMetadata(null, (s, e) => { ((RouteMidblockFlowsDialog)s).RoutesPropertyChanged(e); }));
        public IEnumerable<Route> Routes
        {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>), typeof(RouteMidblockFlowsDialog), null);
        public System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC> MovementClassSource
        {
            get => (System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty);
            set => SetValue(MovementClassSourceProperty, value);
        }

        /// <summary>
        /// Filled once on first read from the sorted display options; later reads return the same
        /// list.
        /// </summary>
        private List<Options_StandardReport> _DisplayOptionSource;
        public List<Options_StandardReport> DisplayOptionSource
        {
            get
            {
                if (_DisplayOptionSource == null)
                    _DisplayOptionSource = UserSettingsManager.SortedRouteMidblockFlowDisplayOptions.ToList();

                return _DisplayOptionSource;
            }
        }

        /// <summary>
        /// Keeps the report-308 movement-class options whose MC_class appears in any route's
        /// included classes. Example: route A gives {1,2} and route B gives {2,5}, so the union is
        /// {1,2,5} and an option for class 3 is dropped.
        /// </summary>
        private void CreateMCSource()
        {// Creates the ObservableCollection on which the UI will be based.

            // Gets all MChCs:
            IEnumerable<Options_StandardReportMC> included_MChC = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 308);

            // Null means no route has been read yet, so the first route's set is taken as it is
            // instead of being united with an empty start.
            IEnumerable<int> includedRouteMovementClasses = null;
            foreach (Route rt in Routes)
            {
                // Gets the included movement classes from each Route:
                IEnumerable<int> mcs;

                // The route's summary option chooses which of its movement-class sets counts: 1
                // all classes, 2 by approach, 3 by site.
                switch (rt.RouteSummaryOption)
                {
                    case 1:
                        mcs = rt.IncludedMCClassesWithAllMC;
                        break;
                    case 2:
                        mcs = rt.IncludedMCClassesWithAllMC_OutputOptionApproach;
                        break;
                    case 3:
                        mcs = rt.IncludedMCClassesWithAllMC_OutputOptionSite;
                        break;
                    default:
                        mcs = null;
                        break;
                }

                if (includedRouteMovementClasses == null)
                    includedRouteMovementClasses = mcs;
                else
                    includedRouteMovementClasses = includedRouteMovementClasses.Union(mcs);
            }

            // Keeps only MChCs whose movement classes are included in the Routes:
            includedRouteMovementClasses = includedRouteMovementClasses.Distinct().OrderBy(i => i);
            // Deferred query; it is only evaluated when the ObservableCollection below copies it.
            IEnumerable<Options_StandardReportMC> result = included_MChC.Where(mc => includedRouteMovementClasses.Contains(mc.MC_class));

            MovementClassSource = new System.Collections.ObjectModel.ObservableCollection<Options_StandardReportMC>(result);
        }

        #endregion

        public RouteMidblockFlowsDialog()
        {
            InitializeComponent();
        }

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {// Note this is only called when the Routes actually change.
            // A null Routes leaves the existing MovementClassSource in place.
            if (Routes != null) CreateMCSource();
        }

        #region Dialog event event handlers

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Snapshot of every user setting taken before any edit, so that RejectChanges can
            // restore it.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            // Makes the select-all box match the loaded selections; MovementClassSource must
            // already be built, so Routes has to be set before the dialog loads.
            RefreshCheckboxSelectAllMovementClasses();

            DialogEdited = false;
        }

        private void dialog_Closed(object sender, EventArgs e)
        {
            // A null result, as when the window is closed without OK or Cancel, reaches default
            // and rejects.
            switch (base.DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                case false:
                default:
                    RejectChanges();
                    break;
            }

            // Deleted only after RejectChanges, which may still need to read the snapshot.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges())
                DialogResult = true;
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        /// <summary>
        /// Commits, then saves a new snapshot, so a later Cancel only undoes edits made after this
        /// Apply.
        /// </summary>
        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        #endregion

        #region History management

        private string _tempXMLFilePath;

        private void AcceptChanges()
        {
            // Marks the settings as modified and notifies listeners of the changed movement-class
            // options; it runs only when something was edited.
            Action p = delegate
            {
                UserSettingsManager.UserSetting.IsModified = true;

                // Propagate changes to individual route flow settings:
                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            };

            if (DialogEdited)
                p();

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            // Reloads the snapshot only if something changed; otherwise no file is read.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }

        #endregion

        /// <summary>
        /// Any value that a binding writes back into its source counts as an edit.
        /// </summary>
        private void dialog_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        /// <summary>
        /// Both lists need at least one selected entry and share the same error text; an empty
        /// MovementClassSource fails, because All is true on an empty sequence.
        /// </summary>
        private bool ValidateChanges()
        {
            if (DisplayOptionSource.All(d => !d.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(System.Windows.Controls.CheckBox selectAllChkbox)
        {
            // Normalises the state that the click left: unchecked becomes checked, checked stays
            // checked, and indeterminate (null) becomes unchecked.
            switch (selectAllChkbox.IsChecked.GetValueOrDefault())
            {
                case false when selectAllChkbox.IsChecked.HasValue:
                    selectAllChkbox.IsChecked = true;
                    break;
                case true when selectAllChkbox.IsChecked.HasValue:
                    break;
                default:
                    selectAllChkbox.IsChecked = false;
                    break;
            }
        }

        private void RefreshCheckboxSelectAllMovementClasses()
        {
            // Three states: all selected gives checked, none gives unchecked, a mix gives
            // indeterminate (default is null). An empty collection gives checked.
            if (MovementClassSource.All(o => o.IsSelected)) // MovMCs checkboxes are all checked
                checkboxSelectAllMovementClasses.IsChecked = true;
            else if (MovementClassSource.All(o => !o.IsSelected))
                checkboxSelectAllMovementClasses.IsChecked = false;
            else
                checkboxSelectAllMovementClasses.IsChecked = default;
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshCheckboxSelectAllMovementClasses();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            // After normalisation IsChecked is true or false, so every movement class receives
            // that value.
            bool isSelected = selectAllChkbox.IsChecked.GetValueOrDefault();
            foreach (Options_StandardReportMC mc in MovementClassSource) mc.IsSelected = isSelected;

            // Set here because the selections were changed in code rather than through a binding.
            DialogEdited = true;
        }
    }
}
