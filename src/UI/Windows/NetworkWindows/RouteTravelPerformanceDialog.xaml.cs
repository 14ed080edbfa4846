/*
 * Lets the user choose which movement classes to include for the given routes, editing the shared
 * user settings in place and rolling them back on cancel. Assigning Routes builds
 * MovementClassSource from the settings entries with ReportID 303 whose class occurs in at least
 * one route. On load the current settings are saved to a temporary file. Apply commits and
 * re-saves that snapshot, OK commits, and Cancel or any other close reloads the snapshot if
 * anything was edited. A tri-state select-all checkbox mirrors the per-class selections and, when
 * clicked, sets every class except class 0.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Linq;
using System.Windows.Data;

namespace AlroVex.SI.UI.Windows.NetworkWindows
{
    public partial class RouteTravelPerformanceDialog : GeneralPurposeModelDialog
    {
        /// <summary>
        /// Set when a binding writes back to its source or when select-all changes classes, and
        /// cleared by each load, accept and reject. It enables Apply and decides whether accepting
        /// notifies and rejecting reloads.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteTravelPerformanceDialog), null);
        public bool DialogEdited { get { return (bool)GetValue(DialogEditedProperty); } set { SetValue(DialogEditedProperty, value); } }
        /// <summary>
        /// Assigning a non-null value rebuilds MovementClassSource through RoutesPropertyChanged;
        /// assigning null leaves the previous list in place.
        /// </summary>
        public static readonly DependencyProperty RoutesProperty = DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(RouteTravelPerformanceDialog), new UIPropertyMetadata(null, (s, e) => ((RouteTravelPerformanceDialog)s).RoutesPropertyChanged(e)));
        public IEnumerable<Route> Routes { get { return (IEnumerable<Route>)GetValue(RoutesProperty); } set { SetValue(RoutesProperty, value); } }
        public static readonly DependencyProperty MovementClassSourceProperty = DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(RouteTravelPerformanceDialog), null);
        public ObservableCollection<Options_StandardReportMC> MovementClassSource { get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); } set { SetValue(MovementClassSourceProperty, value); } }


        private void CreateMCSource()
        {
            // Example: routes offering classes {0, 2} and {2, 5} give {0, 2, 5}; settings entries
            // for classes 0, 1 and 2 then yield 0 and 2, in the settings list's order, since the
            // sort affects only this lookup sequence.
            var includedRouteMovementClasses = Routes.SelectMany(s => s.MCClassesWithAllMC_ExistInAllPath).Distinct().OrderBy(i => i);
            var filteredMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 303)
                .Where(mc => includedRouteMovementClasses.Contains(mc.MC_class));

            // The collection holds the same entry objects as the settings list, so ticking a class
            // changes the user settings directly; RejectChanges undoes that by reloading the
            // snapshot.
            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(filteredMCs);

            // Class 0 starts selected each time the list is rebuilt.
            MovementClassSource.FirstOrDefault(m => m.MC_class==0).IsSelected = true;
        }

        /// <summary>
        /// Holds the settings snapshot taken on load and refreshed by Apply; read by RejectChanges
        /// and deleted when the dialog closes.
        /// </summary>
        private string _tempXMLFilePath;

        public RouteTravelPerformanceDialog()
        {
            InitializeComponent();
        }

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Routes != null)
            {
                CreateMCSource();
            }
        }

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // Written before any edit so that Cancel can restore the settings as they were when
            // the dialog opened.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

            RefreshMovementClassesSelection();

            // Starts unedited, so Apply is disabled and closing without changes neither notifies
            // nor reloads.
            DialogEdited = false;
        }

        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // A null result, as when the window is closed without OK or Cancel, falls to the
            // default branch and rolls back.
            switch (DialogResult)
            {
                case true:
                    AcceptChanges();
                    break;
                case false:
                default:
                    RejectChanges();
                    break;
            }

            // Deleted only after RejectChanges, which may still need to read it.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }

        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (ValidateChanges())
            {
                DialogResult = true;
            }
        }

        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            AcceptChanges();
            // Re-snapshots after committing so a later Cancel reverts only to the applied state,
            // not to the state on load.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }

        private void commandApply_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = DialogEdited;
        }

        private void AcceptChanges()
        {
            if (DialogEdited)
            {
                // The entries were already edited in place, so committing only marks the settings
                // modified and notifies listeners, and does so only when something changed.
                UserSettingsManager.UserSetting.IsModified = true;

                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();
            }

            DialogEdited = false;
        }

        private void RejectChanges()
        {
            if (DialogEdited)
            {
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);                
            }

            DialogEdited = false;
        }

        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            DialogEdited = true;
        }

        private bool ValidateChanges()
        {
            // An empty list also passes this test, so OK is refused when there are no classes at
            // all.
            if (MovementClassSource.All(mc => !mc.IsSelected))
            {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);

                return false;
            }

            return true;
        }

        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox)
        {
            if (selectAllChkbox.IsChecked == null)
            {
                selectAllChkbox.IsChecked = false;
            }
            else if (selectAllChkbox.IsChecked == false)
            {
                selectAllChkbox.IsChecked = true;
            }
        }

        private void RefreshMovementClassesSelection()
        {
            // Example: with three classes of which one is selected, neither test holds and the box
            // shows the indeterminate state. An empty list counts as all selected.
            if (MovementClassSource.All(o => o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = true;
                return;
            }
            if (MovementClassSource.All(o => !o.IsSelected))
            {
                checkboxSelectAllMovementClasses.IsChecked = false;
                return;
            }
            checkboxSelectAllMovementClasses.IsChecked = null;
          
        }

        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e)
        {
            RefreshMovementClassesSelection();
        }

        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e)
        {
            var selectAllChkbox = checkboxSelectAllMovementClasses;
            // A click on an unchecked box moves it to checked. A click on a checked box moves it
            // to null, which this call turns to unchecked. From the indeterminate state a click
            // lands on unchecked, and this call forces it on, so from a mixed state the first click
            // selects every class.
            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);
            var newValue = false;
            var isChecked = selectAllChkbox.IsChecked;

            if (isChecked == true)
            {
                newValue = true;
            }

            foreach (var mc in MovementClassSource)
            {
                // Class 0 keeps its own state; select-all and clear-all touch only the other
                // classes.
                if (mc.MC_class == 0)
                {
                    continue;
                }
                mc.IsSelected = newValue;
            }

            // Set here because these changes are made in code and raise no binding source update.
            DialogEdited = true;
        }
    }
}
