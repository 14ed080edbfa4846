using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Linq;
using System.Collections.Generic;
using AlroVex.SI.UI.UserSettings;
using AlroVex.SI.UI.Controls;
using System.Collections.ObjectModel;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Windows.NetworkWindows {
    /// <summary>
    /// Interaction logic for RouteTimeDistanceDialog.xaml
    /// </summary>
    public partial class RouteTimeDistanceDialog : GeneralPurposeModelDialog {

        private string _tempXMLFilePath;


        #region Dependency properties

        public static readonly DependencyProperty DialogEditedProperty =
            DependencyProperty.Register("DialogEdited", typeof(bool), typeof(RouteTimeDistanceDialog), null);

        public bool DialogEdited {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }

        public static readonly DependencyProperty RoutesProperty =
            DependencyProperty.Register("Routes", typeof(IEnumerable<Route>), typeof(RouteTimeDistanceDialog), new UIPropertyMetadata(null, (s, e) => ((RouteTimeDistanceDialog)s).RoutesPropertyChanged(e)));

        public IEnumerable<Route> Routes {
            get { return (IEnumerable<Route>)GetValue(RoutesProperty); }
            set { SetValue(RoutesProperty, value); }
        }

        public static readonly DependencyProperty MovementClassSourceProperty =
            DependencyProperty.Register("MovementClassSource", typeof(ObservableCollection<Options_StandardReportMC>), typeof(RouteTimeDistanceDialog), null);

        public ObservableCollection<Options_StandardReportMC> MovementClassSource {
            get { return (ObservableCollection<Options_StandardReportMC>)GetValue(MovementClassSourceProperty); }
            set { SetValue(MovementClassSourceProperty, value); }
        }



        #endregion



        public RouteTimeDistanceDialog() {
            InitializeComponent();
        }



        private void CreateMCSource() {


            // The Movement Classes selection of this dialog has to be for the standard mc list, so we define a source here with the standard data. We use Where to clone so it isn't a reference copied

            var standardMCs = UserSettingsManager.Options_StandardReportMCs.Where(mc => mc.ReportID == 306);


            // We then filter the mcs further to only include realistically usable ones, those taken from the available flows in all paths. The mcs that are available in all paths

            var includedTotalRouteMovementClasses = Routes.First().MCClasses_ExistInAllPath;


            var routeIndex = 0;

            // The first route seeds the set, so the loop skips index 0 and intersects the rest.
            // With routes offering {A,B,C}, {B,C} and {C,D}, only C remains. Routes must hold at
            // least one item, or First() throws.
            foreach (var route in Routes) {
                if (routeIndex != 0) {
                    includedTotalRouteMovementClasses = includedTotalRouteMovementClasses.Intersect(route.MCClasses_ExistInAllPath);
                }
                routeIndex++;
            }



            // Keeps only the standard report classes whose MC_class appears in every route, so
            // each listed class is reported for all chosen routes. The query runs when the
            // collection is built, after the intersection chain is complete.
            var filteredMCs = standardMCs.Where(mc => includedTotalRouteMovementClasses.Contains(mc.MC_class));


            // We lastly create an observable collection from the list to make the UI added and removeable

            MovementClassSource = new ObservableCollection<Options_StandardReportMC>(filteredMCs);



        }



        #region Handling dependency properties changes

        private void RoutesPropertyChanged(DependencyPropertyChangedEventArgs e) {

           

            if (Routes != null) {

                CreateMCSource();


            }




        }


        #endregion


        #region Window loading and closing


        /// <summary>
        /// The snapshot is written before any edit can reach the settings, so a later cancel
        /// reloads exactly the state the dialog opened with.
        /// </summary>
        private void dialog_Loaded(object sender, RoutedEventArgs e) {


            // In order to cancel changes, save data to a temp file


            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();

            // Apply writes to this same file again, so a later cancel only undoes changes made
            // after the last Apply.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);


            // Refresh Movement Classes selection

            RefreshMovementClassesSelection();


            // Now, browse changes in the options are counted from user choices on this dialog

            DialogEdited = false;
        }

        private void dialog_Closed(object sender,EventArgs e)
        {
            if (DialogResult == true)
            {
                AcceptChanges();
            }
            else
            {
                RejectChanges();
            }
            // Runs after accept or reject, since RejectChanges still reads this file. Any close
            // other than OK, including the window's close button, takes the reject path.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }


        #endregion



        #region CommandBindings stuff



        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e) {


            // OK is refused while no class is selected, leaving the dialog open. Cancel has no
            // such check.
            if (!ValidateChanges())
            {
                return;
            }

            DialogResult = true;

        }


        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e) {

            DialogResult = false;

        }

        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e) {
            AcceptChanges();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);

        }



        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Apply stays disabled until a bound value changes or select-all is clicked, and
            // AcceptChanges clears the flag again.
            e.CanExecute = DialogEdited;
        }



        #endregion




        #region Accept/reject changes methods
        /// <summary>
        /// Keeps changes made on the options dialog, and copies these settings to all scenarios
        /// </summary>
        private void AcceptChanges() {


            // Settings are flagged modified and listeners notified only when something was edited,
            // so an OK with no edits raises no change.
            if (DialogEdited) {

                UserSettingsManager.UserSetting.IsModified = true;


                UserSettingsManager.NotifyOptions_StandardReportMCsChanged();

            }

            DialogEdited = false;

        }

        /// <summary>
        /// Discards any changes made sin the moment the options dialog was shown
        /// </summary>
        private void RejectChanges() {

                // Cancelling this scenario requires reverting all values on the options screen

                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);


            DialogEdited = false;
        }


        /// <summary>
        /// Changes detected in dialog due to the .NET binding system
        /// This in theory should be fired each time a control's value is changed
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e) {
            // Fires for bindings marked NotifyOnSourceUpdated, which the class checkbox template
            // sets on IsSelected.
            DialogEdited = true;
        }


        private bool ValidateChanges() {

            // An empty source also counts as no selection, because All returns true on an empty
            // sequence, so OK cannot succeed when the routes share no classes.
            var noSelection = MovementClassSource.All(mc => !mc.IsSelected);

            if (noSelection) {
                MessageBox.Show(TryFindResource("dialogOutputNoSelectionErrorText") as string, TryFindResource("dialogOutputNoSelectionErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }

            return true;
        }

        #endregion

        #region Controls
        /// <summary>
        /// Changes the value of the "Select all" checkbox depending on the selected value
        /// </summary>
        private void ChangeSelectAllCheckBoxIsChecked(CheckBox selectAllChkbox) {

            if (selectAllChkbox.IsChecked == false) {

                selectAllChkbox.IsChecked = true;

            }
            else if (selectAllChkbox.IsChecked == null) {

                selectAllChkbox.IsChecked = false;

            }

        }
        /// <summary>
        /// Updates Select all checkbox state according to the state of the rest
        /// </summary>
        private void RefreshMovementClassesSelection() {

            // If all check boxes are checked

            if (MovementClassSource.All(o => o.IsSelected == true)) {

                checkboxSelectAllMovementClasses.IsChecked = true;
                return;

            } // If all check boxes are clear

            else if (MovementClassSource.All(o => o.IsSelected == false)) {

                checkboxSelectAllMovementClasses.IsChecked = false;
                return;


            } // If some check boxes are checked, but not all

            else {

                // Null is the three-state indeterminate value, shown when only some classes are
                // selected.
                checkboxSelectAllMovementClasses.IsChecked = null;
                return;

            }

        }

        /// <summary>
        /// Movement class is selected, check can assign analysis to the lane
        /// </summary>
        private void MovementClassCheckbox_Click(object sender, RoutedEventArgs e) {
           
            RefreshMovementClassesSelection();
        }

        /// <summary>
        /// Selects all the movement classes when the user clicks on the select all checkbox
        /// </summary>
        private void checkboxSelectAllMovementClasses_Click(object sender, RoutedEventArgs e) {
            var selectAllChkbox = checkboxSelectAllMovementClasses;

            ChangeSelectAllCheckBoxIsChecked(selectAllChkbox);

            bool value = false;

            if (selectAllChkbox.IsChecked == true) {
                value = true;
            }
            else {
                value = false;
            }
            // Loop through all the movement classes of the list

            foreach (var mc in MovementClassSource) {
                mc.IsSelected = value;
               
               
            }

            // Setting IsSelected in code raises no SourceUpdated event, so the edit flag is set
            // here by hand.
            DialogEdited = true;
        }
        #endregion
    }
}
